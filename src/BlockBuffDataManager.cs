/*
 * Defines the block buff table and its row type. Each row stores ids of move, match, eliminate,
 * explode, turn and effect data. ParseCSV resolves those ids through the singleton managers of
 * those tables, so those tables must be loaded before this one is parsed. CopyDataFrom fills an
 * existing row from another and copies the nested data through each part's own CopyDataFrom.
 */
using PelviRio;

namespace Garvibex
{
    public class BlockBuffDataManager : GameDataBase<BlockBuffData>
    {
        private BlockBuffDataManager()
        {
        }

        private static BlockBuffDataManager m_Instance = new BlockBuffDataManager();

        /// <summary>
        /// Reports whether the id is a loaded key, so callers can check before a lookup.
        /// </summary>
        public bool ContainsKey(int id)
        {
            if (m_DataList.ContainsKey(id))
            {
                return true;
            }
            return false;
        }

        public static BlockBuffDataManager Instance
        {
            get { return m_Instance; }
        }
    }

    public class BlockBuffData : CSVData
    {
        string m_description;
        string m_prefab;
        string m_name;
        string m_editorName;
        /// <summary>
        /// Raw ids read from the table, used only in ParseCSV to fetch the nested objects below.
        /// </summary>
        int m_moveDataID;
        int m_matchDataID;
        int m_eliminateDataID;
        int m_explodeDataID;
        bool m_canCollect;
        int m_turnDataID;
        bool m_relocate;
        int m_score;
        int m_targetScore;
        bool m_canUseFan;
        int m_fxID;
        CoreMoveData m_moveData;
        CoreMatchData m_matchData;
        CoreEliminateData m_eliminateData;
        CoreExplodeData m_explodeData;
        CoreTurnData m_turnData;
        BlockEffectData m_effectData;

        /// <summary>
        /// Gives a new row empty strings and fresh nested objects, so CopyDataFrom can write into
        /// them before any parse.
        /// </summary>
        public BlockBuffData()
        {
            m_prefab = string.Empty;
            m_name = string.Empty;
            m_editorName = string.Empty;

            m_description = string.Empty;
            m_editorName = string.Empty;
            m_canCollect = false;
            m_relocate = false;

            m_moveData = new CoreMoveData();
            m_matchData = new CoreMatchData();
            m_eliminateData = new CoreEliminateData();
            m_explodeData = new CoreExplodeData();
            m_turnData = new CoreTurnData();
            m_effectData = new BlockEffectData();
        }

        public string Prefab
        {
            get { return m_prefab; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string EditorName
        {
            get { return m_editorName; }
        }

        public CoreMoveData MoveData
        {
            get { return m_moveData; }
        }

        public CoreMatchData MatchData
        {
            get { return m_matchData; }
        }

        public CoreEliminateData EliminateData
        {
            get { return m_eliminateData; }
        }

        public CoreExplodeData ExplodeData
        {
            get { return m_explodeData; }
            // Lets a caller swap in another explode object; later CopyDataFrom calls write into
            // that object.
            set { m_explodeData = value; }
        }

        public CoreTurnData TurnData
        {
            get { return m_turnData; }
        }

        public bool CanCollect
        {
            get { return m_canCollect; }
        }

        public bool Relocate
        {
            get { return m_relocate; }
        }

        public int Score
        {
            get { return m_score; }
        }

        public int TargetScore
        {
            get { return m_targetScore; }
        }

        public bool CanUseFan
        {
            get { return m_canUseFan; }
        }

        public BlockEffectData EffectData
        {
            get { return m_effectData; }
        }

        /// <summary>
        /// Reads the columns in this fixed order, then looks up each nested part by its id; always
        /// returns true.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;

            CSVUtility csv = new CSVUtility(ItemData);

            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_prefab = csv.GetString;
            m_name = csv.GetString;
            m_editorName = csv.GetString;

            m_moveDataID = csv.GetInt;
            m_matchDataID = csv.GetInt;
            m_eliminateDataID = csv.GetInt;
            m_explodeDataID = csv.GetInt;
            m_canCollect = csv.GetBool;
            m_turnDataID = csv.GetInt;
            m_relocate = csv.GetBool;
            m_score = csv.GetInt;
            m_targetScore = csv.GetInt;
            m_canUseFan = csv.GetBool;
            m_fxID = csv.GetInt;

            // Whatever each manager's GetData returns replaces the object made in the constructor.
            m_moveData = MoveDataManager.Instance.GetData(m_moveDataID);
            m_matchData = MatchDataManager.Instance.GetData(m_matchDataID);
            m_eliminateData = EliminateDataManager.Instance.GetData(m_eliminateDataID);
            m_explodeData = ExplodeDataManager.Instance.GetData(m_explodeDataID);
            m_turnData = TurnDataManager.Instance.GetData(m_turnDataID);
            m_effectData = BlockEffectDataManager.Instance.GetData(m_fxID);

            return result;
        }

        /// <summary>
        /// Copies the scalar fields and fills this row's own nested objects from the source's
        /// rather than taking the source's references. This row's nested objects must be non-null.
        /// If this row came from ParseCSV, they are the objects GetData returned.
        /// </summary>
        public void CopyDataFrom(BlockBuffData data)
        {
            m_prefab = data.Prefab;
            m_moveData.CopyDataFrom(data.MoveData);
            m_matchData.CopyDataFrom(data.MatchData);
            m_eliminateData.CopyDataFrom(data.EliminateData);
            m_explodeData.CopyDataFrom(data.ExplodeData);
            m_turnData.CopyDataFrom(data.TurnData);
            m_effectData.CopyDataFrom(data.EffectData);
            m_Id = data.Id;
            m_name = data.Name;
            m_editorName = data.EditorName;
            m_canCollect = data.CanCollect;
            m_relocate = data.Relocate;
            m_score = data.Score;
            m_targetScore = data.TargetScore;
            m_canUseFan = data.CanUseFan;
        }
    }
}

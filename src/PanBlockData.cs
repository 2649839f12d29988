using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A floor tile: its sprite, how it is removed (jam layers), whether a block may stand on it,
    /// and its scores. Columns: Id, Description, Name, EliminateDataID, EffectID, CanPlaceBlock,
    /// Score, TargetScore.
    /// </summary>
    public class PanBlockData : CSVData
    {
        string m_description;
        string m_name = string.Empty;
        int m_eliminateDataID;
        int m_effectID;
        bool m_canPlaceBlock;
        int m_score;
        int m_targetScore;
        CoreEliminateData m_eliminateData = new CoreEliminateData();
        BlockEffectData m_effectData = new BlockEffectData();

        public string Name
        {
            get { return m_name; }
        }

        public CoreEliminateData EliminateData
        {
            get { return m_eliminateData; }
        }

        public BlockEffectData EffectData
        {
            get { return m_effectData; }
        }

        public bool CanPlaceBlock
        {
            get { return m_canPlaceBlock; }
        }

        public int Score
        {
            get { return m_score; }
        }

        public int TargetScore
        {
            get { return m_targetScore; }
        }

        /// <summary>
        /// The eliminate and effect tables must be loaded first; ids they lack give empty records.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_name = csv.GetString;
            m_eliminateDataID = csv.GetInt;
            m_effectID = csv.GetInt;
            m_canPlaceBlock = csv.GetBool;
            m_score = csv.GetInt;
            m_targetScore = csv.GetInt;

            m_eliminateData = EliminateDataManager.Instance.GetSafeData(m_eliminateDataID);
            m_effectData = BlockEffectDataManager.Instance.GetSafeData(m_effectID);
            return true;
        }

        public void CopyDataFrom(PanBlockData data)
        {
            m_Id = data.Id;
            m_name = data.Name;
            m_eliminateData = new CoreEliminateData();
            m_eliminateData.CopyDataFrom(data.EliminateData);
            m_effectData = new BlockEffectData();
            m_effectData.CopyDataFrom(data.EffectData);
            m_canPlaceBlock = data.CanPlaceBlock;
            m_score = data.Score;
            m_targetScore = data.TargetScore;
        }
    }
}

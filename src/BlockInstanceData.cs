/*
 * Describes one kind of board block. ParseCSV reads a table row column by column, then fetches ten
 * behaviour and effect sub-records from the matching data managers by the ids it just read.
 * CopyDataFrom fills this instance from another one: it copies plain values and gives this
 * instance new sub-record objects filled from the source's, so it holds none of the source's
 * sub-record objects. A few properties have setters for changes after loading, and GetAddSubImage
 * builds the badge sprite name from its base name and AddArg.
 */
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// One kind of block. Behaviour sub-records are resolved by id from their tables while
    /// parsing, so those tables load first. A block keeps its own copy (CopyDataFrom copies into
    /// its own sub-records), because the game changes life, names and colours per block.
    /// Columns: Id, Description, Prefab, Name, EditorName, MoveDataID, MatchDataID,
    /// EliminateDataID, ExplodeDataID, TurnDataID, BlockTriggerDataID, AutoMoveDataID, EffectID,
    /// FlyCharEffectID, HitCharEffectID, CanCollect, Relocate, CanTrigger, CanPlayEmotion,
    /// ExplodeNear, ExplodeDown, ExpTime, Score, TargetScore, BlockCollectID, AddType, AddArg,
    /// AniName, ChooseHalo, ChooseFX, FallFx, MaskName, AddSubImage.
    /// </summary>
    public class BlockInstanceData : CSVData
    {
        /// <summary>
        /// Parsed and copied by CopyDataFrom, but no property exposes it.
        /// </summary>
        string m_description;
        string m_prefab;
        string m_name;
        string m_editorName;
        /// <summary>
        /// Table ids for the seven behaviour sub-records and three effect records; ParseCSV uses
        /// them only to fetch those records, and CopyDataFrom does not copy them.
        /// </summary>
        int m_moveDataID;
        int m_matchDataID;
        int m_eliminateDataID;
        int m_explodeDataID;
        int m_turnDataID;
        int m_blockTriggerDataID;
        int m_autoMoveDataID;
        int m_effectID;
        int m_flyCharEffectID;
        int m_hitCharEffectID;
        bool m_canCollect;
        bool m_relocate;
        bool m_canTrigger;
        bool m_canPlayEmotion;
        bool m_explodeNear;
        bool m_explodeDown;
        /// <summary>
        /// The block's own time column, separate from the ExpTime of its effect record.
        /// </summary>
        float m_expTime;
        int m_score;
        int m_targetScore;
        int m_blockCollectID;
        /// <summary>
        /// None means the block shows no add badge; see GetAddSubImage.
        /// </summary>
        AddType m_addType;
        int m_addArg;
        string m_aniName;
        string m_chooseHalo;
        string m_chooseFX;
        string m_fallFx;
        string m_maskName;
        /// <summary>
        /// Base sprite name of the add badge; GetAddSubImage appends an underscore and AddArg.
        /// </summary>
        string m_addSubImage;

        /// <summary>
        /// Before ParseCSV these are the constructor's fresh objects; after ParseCSV, whatever
        /// GetSafeData returned for each id; after CopyDataFrom, new objects held by this instance
        /// alone.
        /// </summary>
        CoreMoveData m_moveData;
        CoreMatchData m_matchData;
        CoreEliminateData m_eliminateData;
        CoreExplodeData m_explodeData;
        CoreTurnData m_turnData;
        CoreBlockTriggerData m_blockTriggerData;
        CoreAutoMoveData m_autoMoveData;
        /// <summary>
        /// Three effect slots from the same BlockEffectDataManager table, picked by three separate
        /// id columns.
        /// </summary>
        BlockEffectData m_effectData;
        BlockEffectData m_flyCharEffectData;
        BlockEffectData m_hitCharEffectData;

        /// <summary>
        /// Sub-records start as fresh objects so CopyDataFrom can copy into them.
        /// </summary>
        public BlockInstanceData()
        {
            // Strings start empty, not null, so their properties and GetAddSubImage's emptiness
            // test behave the same before any parse or copy.
            m_description = string.Empty;
            m_prefab = string.Empty;
            m_name = string.Empty;
            m_editorName = string.Empty;
            m_aniName = string.Empty;
            m_chooseHalo = string.Empty;
            m_chooseFX = string.Empty;
            m_fallFx = string.Empty;
            m_maskName = string.Empty;
            m_addSubImage = string.Empty;

            // Sub-records are non-null from the start; ParseCSV and CopyDataFrom both replace
            // these objects rather than filling them.
            m_moveData = new CoreMoveData();
            m_matchData = new CoreMatchData();
            m_eliminateData = new CoreEliminateData();
            m_explodeData = new CoreExplodeData();
            m_turnData = new CoreTurnData();
            m_blockTriggerData = new CoreBlockTriggerData();
            m_autoMoveData = new CoreAutoMoveData();
            m_effectData = new BlockEffectData();
            m_flyCharEffectData = new BlockEffectData();
            m_hitCharEffectData = new BlockEffectData();
        }

        public string Prefab
        {
            get { return m_prefab; }
        }

        public string Name
        {
            get { return m_name; }
            // Settable; CopyDataFrom takes whatever name the source holds at that moment.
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
        }

        public CoreTurnData TurnData
        {
            get { return m_turnData; }
        }

        public CoreBlockTriggerData BlockTriggerData
        {
            get { return m_blockTriggerData; }
        }

        public CoreAutoMoveData AutoMoveData
        {
            get { return m_autoMoveData; }
        }

        public BlockEffectData EffectData
        {
            get { return m_effectData; }
        }

        public BlockEffectData BlockFlyCharEffectData
        {
            get { return m_flyCharEffectData; }
        }

        public BlockEffectData BlockHitCharEffectData
        {
            get { return m_hitCharEffectData; }
        }

        public bool CanCollect
        {
            get { return m_canCollect; }
        }

        public bool Relocate
        {
            get { return m_relocate; }
        }

        public bool CanTrigger
        {
            get { return m_canTrigger; }
        }

        public bool CanPlayEmotion
        {
            get { return m_canPlayEmotion; }
        }

        public bool ExplodeNear
        {
            get { return m_explodeNear; }
        }

        public bool ExplodeDown
        {
            get { return m_explodeDown; }
        }

        public float ExpTime
        {
            get { return m_expTime; }
        }

        public int Score
        {
            get { return m_score; }
        }

        public int TargetScore
        {
            get { return m_targetScore; }
        }

        public int BlockCollectID
        {
            get { return m_blockCollectID; }
            // Loaded from the BlockCollectID column and settable afterwards; CopyDataFrom copies
            // its current value.
            set { m_blockCollectID = value; }
        }

        public AddType AddType
        {
            get { return m_addType; }
        }

        public int AddArg
        {
            get { return m_addArg; }
            // Changing it changes the sprite name GetAddSubImage returns.
            set { m_addArg = value; }
        }

        public string AniName
        {
            get { return m_aniName; }
            // Settable like Name; CopyDataFrom copies its current value.
            set { m_aniName = value; }
        }

        public string ChooseHalo
        {
            get { return m_chooseHalo; }
        }

        public string ChooseFX
        {
            get { return m_chooseFX; }
        }

        public string FallFx
        {
            get { return m_fallFx; }
        }

        public string MaskName
        {
            get { return m_maskName; }
        }

        /// <summary>
        /// Sprite of the "+N" badge of an add-move or add-time block, named after the amount;
        /// empty when the block has none.
        /// </summary>
        public string GetAddSubImage()
        {
            // Either no add type or no base sprite name gives an empty string; AddArg is not
            // checked, so an amount of 0 still yields a name.
            if (m_addType == AddType.None || string.IsNullOrEmpty(m_addSubImage))
            {
                return string.Empty;
            }
            // Example: base name "plus" with AddArg 3 gives "plus_3".
            return string.Format("{0}_{1}", m_addSubImage, m_addArg);
        }

        /// <summary>
        /// Column order matters. Ids missing from their table give empty sub-records.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            // Each getter consumes the next column, so these reads must follow the column order in
            // the summary; inserting or dropping one shifts every later field.
            CSVUtility csv = new CSVUtility(ItemData);

            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_prefab = csv.GetString;
            m_name = csv.GetString;
            m_editorName = csv.GetString;
            // The seven behaviour ids come before the three effect ids, the same order as the
            // lookups below.
            m_moveDataID = csv.GetInt;
            m_matchDataID = csv.GetInt;
            m_eliminateDataID = csv.GetInt;
            m_explodeDataID = csv.GetInt;
            m_turnDataID = csv.GetInt;
            m_blockTriggerDataID = csv.GetInt;
            m_autoMoveDataID = csv.GetInt;
            m_effectID = csv.GetInt;
            m_flyCharEffectID = csv.GetInt;
            m_hitCharEffectID = csv.GetInt;
            m_canCollect = csv.GetBool;
            m_relocate = csv.GetBool;
            m_canTrigger = csv.GetBool;
            m_canPlayEmotion = csv.GetBool;
            m_explodeNear = csv.GetBool;
            m_explodeDown = csv.GetBool;
            m_expTime = csv.GetFloat;
            m_score = csv.GetInt;
            m_targetScore = csv.GetInt;
            m_blockCollectID = csv.GetInt;
            // Integer column cast straight to AddType, so any number in the table becomes the
            // stored value.
            m_addType = (AddType)csv.GetInt;
            m_addArg = csv.GetInt;
            m_aniName = csv.GetString;
            m_chooseHalo = csv.GetString;
            m_chooseFX = csv.GetString;
            m_fallFx = csv.GetString;
            m_maskName = csv.GetString;
            m_addSubImage = csv.GetString;

            // Lookups come after all columns are read because they need the ids; each one replaces
            // the constructor's object with what GetSafeData returns.
            m_moveData = MoveDataManager.Instance.GetSafeData(m_moveDataID);
            m_matchData = MatchDataManager.Instance.GetSafeData(m_matchDataID);
            m_eliminateData = EliminateDataManager.Instance.GetSafeData(m_eliminateDataID);
            m_explodeData = ExplodeDataManager.Instance.GetSafeData(m_explodeDataID);
            m_turnData = TurnDataManager.Instance.GetSafeData(m_turnDataID);
            m_blockTriggerData = BlockTriggerDataManager.Instance.GetSafeData(m_blockTriggerDataID);
            m_autoMoveData = AutoMoveDataManager.Instance.GetSafeData(m_autoMoveDataID);
            m_effectData = BlockEffectDataManager.Instance.GetSafeData(m_effectID);
            m_flyCharEffectData = BlockEffectDataManager.Instance.GetSafeData(m_flyCharEffectID);
            m_hitCharEffectData = BlockEffectDataManager.Instance.GetSafeData(m_hitCharEffectID);

            // Always returns true; this method rejects no row itself.
            return true;
        }

        /// <summary>
        /// Copies field by field into this instance's own sub-records, so a block never shares
        /// them with the table.
        /// </summary>
        public void CopyDataFrom(BlockInstanceData data)
        {
            // data must not be null; this first access would throw NullReferenceException.
            m_Id = data.Id;
            // Read straight from the private fields because description and badge sprite have no
            // public getter; the same class may reach another instance's private fields.
            m_description = data.m_description;
            m_prefab = data.Prefab;
            m_name = data.Name;
            m_editorName = data.EditorName;
            m_canCollect = data.CanCollect;
            m_relocate = data.Relocate;
            m_canTrigger = data.CanTrigger;
            m_canPlayEmotion = data.CanPlayEmotion;
            m_explodeNear = data.ExplodeNear;
            m_explodeDown = data.ExplodeDown;
            m_expTime = data.ExpTime;
            m_score = data.Score;
            m_targetScore = data.TargetScore;
            // Settable values such as BlockCollectID and AddArg are copied as they stand now,
            // including any changes made after loading.
            m_blockCollectID = data.BlockCollectID;
            m_addType = data.AddType;
            m_addArg = data.AddArg;
            m_aniName = data.AniName;
            m_chooseHalo = data.ChooseHalo;
            m_chooseFX = data.ChooseFX;
            m_fallFx = data.FallFx;
            m_maskName = data.MaskName;
            m_addSubImage = data.m_addSubImage;

            // Each sub-record is a new object filled by its own CopyDataFrom, so this block never
            // holds the source's sub-record objects.
            m_moveData = new CoreMoveData();
            m_moveData.CopyDataFrom(data.MoveData);
            m_matchData = new CoreMatchData();
            m_matchData.CopyDataFrom(data.MatchData);
            m_eliminateData = new CoreEliminateData();
            m_eliminateData.CopyDataFrom(data.EliminateData);
            m_explodeData = new CoreExplodeData();
            m_explodeData.CopyDataFrom(data.ExplodeData);
            m_turnData = new CoreTurnData();
            m_turnData.CopyDataFrom(data.TurnData);
            m_blockTriggerData = new CoreBlockTriggerData();
            m_blockTriggerData.CopyDataFrom(data.BlockTriggerData);
            m_autoMoveData = new CoreAutoMoveData();
            m_autoMoveData.CopyDataFrom(data.AutoMoveData);
            // BlockEffectData.CopyDataFrom copies the id, a new list of removal names, both times
            // and the explode name; it leaves the description out.
            m_effectData = new BlockEffectData();
            m_effectData.CopyDataFrom(data.EffectData);
            m_flyCharEffectData = new BlockEffectData();
            m_flyCharEffectData.CopyDataFrom(data.BlockFlyCharEffectData);
            m_hitCharEffectData = new BlockEffectData();
            m_hitCharEffectData.CopyDataFrom(data.BlockHitCharEffectData);
        }
    }
}

/*
 * Answers level-table queries: which levels are unlocked, how they group into slots, how many
 * slots each scene has, and random wanted-level picks. LevelDataManager is a singleton over the
 * rows in m_DataList and fills several caches lazily: the grouped id list (rebuilt when the unlock
 * id changes), per-scene slot counts and per-scene wanted ids. High levels that share a LevelPool
 * count as one slot in both grouping and counting. LevelData parses one CSV row by position;
 * CollectData and CoordinateData parse nested cells, and BlockLimitData counts down a remaining
 * amount.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class LevelDataManager : GameDataBase<LevelData>
    {
        /// <summary>
        /// Cached groups of level ids. Each inner list is one slot: either a single Normal level or
        /// every High level of one pool. It stays null until first built.
        /// </summary>
        List<List<int>> m_DataIdList = null;
        /// <summary>
        /// Unlock id that m_DataIdList was built for; passing a different id to GetDataIdList
        /// forces a rebuild.
        /// </summary>
        int m_ListUnLockLevel = 0;

        /// <summary>
        /// Wanted level ids keyed by scene, filled once by RandomWantedLevel.
        /// </summary>
        Dictionary<LevelScene, List<int>> m_WantedLevel = new Dictionary<LevelScene, List<int>>();

        /// <summary>
        /// Slot counts per scene, filled once by GetLevelCountByScene.
        /// </summary>
        Dictionary<LevelScene, int> m_LevelCountInScene = new Dictionary<LevelScene, int>();

        LevelDataManager() { }
        private static LevelDataManager m_Instance = new LevelDataManager();
        public static LevelDataManager Instance { get { return m_Instance; } }

        /// <summary>
        /// Refreshes the grouped cache against the user's current unlock id before counting. The
        /// result is the number of slots, with a whole High pool counting as one.
        /// </summary>
        public int GetLevelCount()
        {
            int count = 0;

            //防止修复账号
            GetDataIdList(Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevelId);

            if (m_DataIdList != null)
            {
                count = m_DataIdList.Count;
            }
            return count;
        }

        /// <summary>
        /// Rebuilds only when no cache exists or UnLockLevel differs from the last call; otherwise
        /// it returns the same list object. When an unlock record exists, it keeps levels with id
        /// above 150000 whose scene is at or below the record's UnLockLevelScene. Without a record
        /// it keeps every id above 150000, whatever its scene.
        /// </summary>
        public List<List<int>> GetDataIdList(int UnLockLevel)
        {
            if (m_DataIdList == null || m_ListUnLockLevel != UnLockLevel)
            {
                UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(UnLockLevel);
                bool isdebug = false;
                m_ListUnLockLevel = UnLockLevel;

                if (data != null && !isdebug)
                {
                    m_DataIdList = new List<List<int>>();
                    // A Normal level becomes a one-element group. The first High level met adds
                    // its whole pool, so later members of that pool are found by the Contains scan
                    // and skipped. For example, High levels 150201 and 150202 in pool 4 yield one
                    // group [150201, 150202]. Rows of other types are left out.
                    foreach (KeyValuePair<int, CSVData> item in m_DataList)
                    {
                        LevelData levelData = (LevelData)(item.Value);
                        if (levelData.Id > 150000
                            && levelData.LevelScene <= data.UnLockLevelScene)
                        {
                            List<int> templist = new List<int>();
                            bool IsAdd = false;

                            for (int i = 0; i < m_DataIdList.Count; i++)
                            {
                                if (m_DataIdList[i].Contains(levelData.Id))
                                {
                                    IsAdd = true;
                                    break;
                                }
                            }

                            if (!IsAdd)
                            {
                                if (levelData.LevelType == LevelType.Normal)
                                {
                                    templist.Add(levelData.Id);
                                    m_DataIdList.Add(templist);
                                }
                                else if (levelData.LevelType == LevelType.High)
                                {
                                    // The pool list is not filtered by scene or by the 150000
                                    // threshold, so it holds every High level of that pool.
                                    m_DataIdList.Add(GetAllHighLevelByPool(levelData.LevelPool));
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_DataIdList = new List<List<int>>();
                    foreach (KeyValuePair<int, CSVData> item in m_DataList)
                    {
                        LevelData levelData = (LevelData)(item.Value);
                        if (levelData.Id > 150000)
                        {
                            List<int> templist = new List<int>();
                            bool IsAdd = false;

                            for (int i = 0; i < m_DataIdList.Count; i++)
                            {
                                if (m_DataIdList[i].Contains(levelData.Id))
                                {
                                    IsAdd = true;
                                    break;
                                }
                            }

                            if (!IsAdd)
                            {
                                if (levelData.LevelType == LevelType.Normal)
                                {
                                    templist.Add(levelData.Id);
                                    m_DataIdList.Add(templist);
                                }
                                else if (levelData.LevelType == LevelType.High)
                                {
                                    m_DataIdList.Add(GetAllHighLevelByPool(levelData.LevelPool));
                                }
                            }
                        }
                    }
                }
            }
            return m_DataIdList;
        }

        /// <summary>
        /// Collects the ids of every High row whose LevelPool equals PoolId, across all scenes.
        /// Returns an empty list when none match.
        /// </summary>
        public List<int> GetAllHighLevelByPool(int PoolId)
        {
            List<int> IdList = new List<int>();
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                LevelData levelData = (LevelData)(item.Value);
                if (levelData.LevelType == LevelType.High && levelData.LevelPool == PoolId)
                {
                    IdList.Add(levelData.Id);
                }
            }
            return IdList;
        }

        /// <summary>
        /// Derives the board index from LevelPanID, subtracting 100000 when the value is above it:
        /// 100012 gives 12, while 37 stays 37. A missing row gives 0, and a negative result is
        /// logged and clamped to 0.
        /// </summary>
        public int GetLevelIndex(int levelid)
        {
            int index = 0;
            LevelData data = GetData(levelid);

            if (data != null)
            {
                if (data.LevelPanID > 100000)
                {
                    index = data.LevelPanID - 100000;
                }
                else
                {
                    index = data.LevelPanID;
                }
            }

            if (index < 0)
            {
                Debug.LogWarning(string.Format("getlevelindex error!,levelid:{0}", levelid));
                index = 0;
            }

            return index;
        }

        /// <summary>
        /// Returns the lowest-id level in the scene on which the user has fewer than three stars.
        /// Returns 0 when the scene has no such level; 0 also marks "nothing picked yet" during the
        /// scan.
        /// </summary>
        public int GetFirstNot3StarLevelInLevelScene(LevelScene scene)
        {
            int levelid = 0;
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                LevelData levelData = (LevelData)(item.Value);
                int starcount = Singleton<UserDataManager>.Instance.UserLevelData.GetStarByLevelId(item.Key);

                if (levelData.LevelScene == scene && starcount < 3)
                {
                    if (levelid > levelData.Id || levelid == 0)
                    {
                        levelid = item.Key;
                    }
                }
            }
            return levelid;
        }

        /// <summary>
        /// Returns the first row whose GameUtility.GetLevelByLevelId value equals index, or 0 if
        /// none does. Which row is first follows m_DataList's enumeration order.
        /// </summary>
        public int GetLevelIdByIndex(int index)
        {
            int levelid = 0;
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                if (GameUtility.GetLevelByLevelId(item.Key) == index)
                {
                    levelid = item.Key;
                    break;
                }
            }
            return levelid;
        }

        //根据第index个依次寻找，第i列，有1--n个关卡，难度1--n
        public List<int> GetLevelIdsByIndex(int index)
        {
            // Stops at the first row matching index. A Normal level gives a one-id list and a High
            // level gives its whole pool. Any other type gives an empty list, even if later rows
            // also match.
            List<int> retIds = new List<int>();
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                LevelData levelData = (LevelData)(item.Value);
                if (GameUtility.GetLevelByLevelId(item.Key) == index)
                {
                    if (levelData.LevelType == LevelType.Normal)
                    {
                        retIds.Add(item.Key);
                    }
                    else if (levelData.LevelType == LevelType.High)
                    {
                        retIds = GetAllHighLevelByPool(levelData.LevelPool);
                    }
                    break;
                }
            }
            return retIds;
        }

        /// <summary>
        /// Counts slots per scene once and caches the result, so later table changes are not seen.
        /// An empty table leaves the cache empty, so every call rebuilds it and returns 0.
        /// </summary>
        public int GetLevelCountByScene(LevelScene scene)
        {
            int retCount = 0;
            if (m_LevelCountInScene.Count == 0)
            {
                // Pools already counted, per scene; only scenes that have High levels get an
                // entry.
                Dictionary<LevelScene, List<int>> LevelPoolInScene = new Dictionary<LevelScene, List<int>>();
                foreach (KeyValuePair<int, CSVData> item in m_DataList)
                {
                    LevelData levelData = (LevelData)(item.Value);
                    if (levelData.LevelType == LevelType.High && !LevelPoolInScene.ContainsKey(levelData.LevelScene))
                    {
                        LevelPoolInScene[levelData.LevelScene] = new List<int>();
                    }

                    // The first row seen for a scene sets its count to 1, whatever its type. After
                    // that, each Normal row adds one, a High row adds one only for a pool not yet
                    // seen in that scene, and other types add nothing. Example: Normal A, Normal
                    // B, then two High rows in pool 2 give a count of 3.
                    if (m_LevelCountInScene.ContainsKey(levelData.LevelScene))
                    {
                        if (levelData.LevelType == LevelType.Normal)
                        {
                            m_LevelCountInScene[levelData.LevelScene]++;
                        }
                        else if (levelData.LevelType == LevelType.High && !LevelPoolInScene[levelData.LevelScene].Contains(levelData.LevelPool))
                        {
                            m_LevelCountInScene[levelData.LevelScene]++;
                        }
                    }
                    else
                    {
                        m_LevelCountInScene[levelData.LevelScene] = 1;
                    }

                    // Recording the pool after the count step is what stops a second High row of
                    // the same pool from adding again.
                    if (levelData.LevelType == LevelType.High)
                    {
                        if (LevelPoolInScene.ContainsKey(levelData.LevelScene))
                        {
                            LevelPoolInScene[levelData.LevelScene].Add(levelData.LevelPool);
                        }
                        else if (!LevelPoolInScene[levelData.LevelScene].Contains(levelData.LevelPool))
                        {
                            LevelPoolInScene[levelData.LevelScene].Add(levelData.LevelPool);
                        }
                    }
                }
            }

            if (m_LevelCountInScene.ContainsKey(scene))
            {
                retCount = m_LevelCountInScene[scene];
            }

            return retCount;
        }

        //随机一个已解锁的悬赏，只下降关卡
        public int RandomWantedLevel()
        {
            int levelid = 0;
            // Built once from every Wanted row, grouped by scene.
            if (m_WantedLevel.Count == 0)
            {
                foreach (KeyValuePair<int, CSVData> item in m_DataList)
                {
                    LevelData levelData = (LevelData)(item.Value);
                    if (levelData.LevelType == LevelType.Wanted)
                    {
                        if (m_WantedLevel.ContainsKey(levelData.LevelScene))
                        {
                            m_WantedLevel[levelData.LevelScene].Add(levelData.Id);
                        }
                        else
                        {
                            List<int> levelIds = new List<int>();
                            levelIds.Add(levelData.Id);
                            m_WantedLevel[levelData.LevelScene] = levelIds;
                        }
                    }
                }
            }

            // Searches from the user's current scene downward for the nearest scene with wanted
            // levels, and picks one of them at random. Scene values at or below 0 are never
            // checked. At scene 4, with wanted levels only in scenes 1 and 3, the pick comes from
            // scene 3. Returns 0 when no scene qualifies.
            if (m_WantedLevel.Count > 0)
            {
                LevelScene scene = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelScene;
                for (int i = (int)scene; i > 0; --i)
                {
                    LevelScene scenetemp = (LevelScene)i;
                    if (m_WantedLevel.ContainsKey(scenetemp))
                    {
                        List<int> levelids = m_WantedLevel[scenetemp];
                        int randomIndex = MathUtility.GetIntRandom(levelids.Count);
                        // The bound check keeps the index in range; if it fails, the loop still
                        // stops and 0 is returned.
                        if (randomIndex < levelids.Count)
                        {
                            levelid = levelids[randomIndex];
                        }
                        break;
                    }
                }
            }
            return levelid;
        }
    }


    /// <summary>
    /// One row of the level table, holding the limits, goals, star score thresholds and enemy
    /// references for a single level.
    /// </summary>
    public class LevelData : CSVData
    {
        private string m_LevelName = string.Empty;
        private string m_LevelLand = string.Empty;
        private LevelScene m_LevelScene;
        private LevelType m_LevelType;
        private int m_LevelPool = 0;
        private int m_LevelCost = 0;
        private LimitType m_LimitType = LimitType.move;
        private int m_LimitValue = 0;
        private bool m_NeedKillEnemy = false;

        private List<CollectData> m_CollectTarget = new List<CollectData>();

        private int m_Star1Score = 0;
        private int m_Star2Score = 0;
        private int m_Star3Score = 0;

        /// <summary>
        /// Raw enemy ids from the CSV. ParseCSV treats them as wanted-task ids for Wanted levels
        /// and as plain ids otherwise.
        /// </summary>
        private List<int> m_Enemy = new List<int>();

        //悬赏任务
        private List<WantedData> m_WantedEnemyList = new List<WantedData>();

        /// <summary>
        /// Exposed as Enemy; stays 0 when the row lists no enemies.
        /// </summary>
        private int m_NormalEnemy = 0;

        private string m_LevelIcon = string.Empty;
        private string m_LevelDes = string.Empty;

        private int m_CashCount = 0;
        private int m_levelPanID = 0;

        private string m_TargetText = string.Empty;

        private List<int> m_RageCost = new List<int>();

        private int m_EnergyDamage = 0;

        private int m_ColorCount = 0;

        private string m_LevelStrategy = string.Empty;

        private List<CoordinateData> m_avoidCoords = new List<CoordinateData>();

        private int m_maxMoleCount = 0;

        public LevelData() { }

        public string LevelName { get { return m_LevelName; } }
        public string LevelLand { get { return m_LevelLand; } }
        public LevelScene LevelScene { get { return m_LevelScene; } }
        public LevelType LevelType { get { return m_LevelType; } }
        public int LevelPool { get { return m_LevelPool; } }
        public int LevelCost { get { return m_LevelCost; } }
        public LimitType LimitType { get { return m_LimitType; } }
        public int LimitValue { get { return m_LimitValue; } }
        public bool NeedKillEnemy { get { return m_NeedKillEnemy; } }
        public List<CollectData> CollectTarget { get { return m_CollectTarget; } }
        public int Star1Score { get { return m_Star1Score; } }
        public int Star2Score { get { return m_Star2Score; } }
        public int Star3Score { get { return m_Star3Score; } }
        public List<WantedData> WantedEnemyList { get { return m_WantedEnemyList; } }
        public int Enemy { get { return m_NormalEnemy; } }
        public string LevelIcon { get { return m_LevelIcon; } }
        public string LevelDes { get { return m_LevelDes; } }
        public int CashCount {get {return m_CashCount;}}
        public int LevelPanID { get { return m_levelPanID; } }

        public string TargetText { get { return m_TargetText; } }

        public List<int> RageConst { get { return m_RageCost; } }

        public int EnergyDamage { get { return m_EnergyDamage; } }

        public int ColorCount { get { return m_ColorCount; } }

        public string LevelStrategy { get { return m_LevelStrategy; } }

        public List<CoordinateData> AvoidCoords { get { return m_avoidCoords; } }

        public int MaxMoleCount { get { return m_maxMoleCount; } }

        /// <summary>
        /// Reads columns strictly in this order, starting with the id, so the CSV layout must
        /// match. Adding a column means adding a read at the same position.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;  //读取成功
            CSVUtility csvutility = new CSVUtility(ItemData);

            m_Id = csvutility.GetInt;

            m_LevelName = csvutility.GetString;
            m_LevelLand = csvutility.GetString;
            m_LevelScene = (LevelScene)csvutility.GetInt;
            m_LevelType = (LevelType)csvutility.GetInt;
            m_LevelPool = csvutility.GetInt;
            m_LevelCost = csvutility.GetInt;
            m_LimitType = (LimitType)csvutility.GetInt;
            m_LimitValue = csvutility.GetInt;
            m_NeedKillEnemy = csvutility.GetBool;
            m_CollectTarget = csvutility.GetListT<CollectData>();
            m_Star1Score = csvutility.GetInt;
            m_Star2Score = csvutility.GetInt;
            m_Star3Score = csvutility.GetInt;
            m_Enemy = csvutility.GetIntList;
            m_LevelIcon = csvutility.GetString;
            m_LevelDes = csvutility.GetString;
            m_CashCount = csvutility.GetInt;
            m_levelPanID = csvutility.GetInt;

            m_TargetText = csvutility.GetString;
            m_RageCost = csvutility.GetIntList;
            m_EnergyDamage = csvutility.GetInt;
            m_ColorCount = csvutility.GetInt;
            m_LevelStrategy = csvutility.GetString;
            m_avoidCoords = csvutility.GetListT<CoordinateData>();
            m_maxMoleCount = csvutility.GetInt;

            // For a Wanted level, each id is resolved through WantedDataManager.GetSafeData and
            // Enemy becomes the first entry's CharacterId. For other types, Enemy is simply the
            // first raw id.
            if (m_Enemy.Count > 0)
            {
                if (m_LevelType == LevelType.Wanted)
                {
                    for (int i = 0; i < m_Enemy.Count; ++i)
                    {
                        m_WantedEnemyList.Add(WantedDataManager.Instance.GetSafeData(m_Enemy[i]));
                    }
                    m_NormalEnemy = m_WantedEnemyList[0].CharacterId;
                }
                else
                {
                    m_NormalEnemy = m_Enemy[0];
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Parses one collection goal from a nested cell: a CollectType value, then a count.
    /// </summary>
    public class CollectData : CSVData
    {
        public CollectData() { }

        private CollectType m_Type;
        private int m_Count;
        public CollectType Type { get { return m_Type; } }
        public int Count { get { return m_Count; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;  //读取成功
            CSVUtility csvutility = new CSVUtility(ItemData);

            m_Type = (CollectType)csvutility.GetInt;
            m_Count = csvutility.GetInt;

            return ret;
        }
    }

    /// <summary>
    /// Parses one x, y pair from a nested cell into a Coordinate.
    /// </summary>
    public class CoordinateData : CSVData
    {
        private Coordinate m_coord;

        public CoordinateData() { }

        public Coordinate Coord { get { return m_coord; } }

        public override bool ParseCSV(string[] itemData)
        {
            CSVUtility csvutility = new CSVUtility(itemData);

            var x = csvutility.GetInt;
            var y = csvutility.GetInt;

            m_coord = new Coordinate(x, y);

            return true;
        }
    }

    /// <summary>
    /// Tracks the remaining amount of one collection type; it is built through its constructor
    /// rather than parsed from CSV.
    /// </summary>
    public class BlockLimitData
    {
        private CollectType m_Type;
        private int m_Count;

        public BlockLimitData(CollectType type, int count)
        {
            m_Type = type;
            m_Count = count;
        }

        public CollectType Type { get { return m_Type; } }
        public int Count { get { return m_Count; } }

        public void Collect()
        {
            m_Count--;
        }

        /// <summary>
        /// Subtracts with no floor, so the count can go below zero: 3 followed by Collect(5) leaves
        /// -2.
        /// </summary>
        public void Collect(int count)
        {
            m_Count -= count;
        }

        /// <summary>
        /// Complete once the remaining count is zero or less.
        /// </summary>
        public bool LimitComplete()
        {
            bool ret = true;
            if (m_Count > 0)
            {
                ret = false;
            }
            return ret;
        }

    }
}

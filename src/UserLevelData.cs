/*
 * Keeps the player's level progress: the best record per level id, the furthest cleared level, the
 * unlock stage counter, a fail count, friend icons per unlock stage and the set of levels already
 * started. ReadFromFile and WriteToFile move all of it to and from one JSON object. After loading,
 * the max-unlock flag is recomputed and the GameManager's current level is set to the next level
 * to play. SetAndSaveLevelRecord is the path for a finished level: it merges the result into the
 * best record, moves the furthest level forward on a first clear past it, and on any improvement
 * reports the score and saves. Most other methods are lookups and totals over the stored records.
 */
using System;
namespace Garvibex
{
    using PelviRio;
    using CodeStage.AntiCheat.ObscuredTypes;
    using System.Collections.Generic;
    using Garvibex.UI;
    public class UserLevelData : IUserData
    {
        /// <summary>
        /// JSON keys for each saved field.
        /// </summary>
        private static readonly ObscuredString LEVELSKEY = "levels";
        private static readonly ObscuredString CURRENTLVKEY = "currentLevel";
        private static readonly ObscuredString UNLOCKLEVELKEY = "unlocklevelid";
        private static readonly ObscuredString UNLOCKDATAKEY = "unlockdata";
        private static readonly ObscuredString FAILCOUNTKEY = "fail";
        private static readonly ObscuredString HADSTARTLEVELKEY = "hadstart";

        /// <summary>
        /// Best records keyed by level id.
        /// </summary>
        private Dictionary<int, LevelRecord> m_Levels = new Dictionary<int, LevelRecord>();

        /// <summary>
        /// Level id of the furthest level cleared, or 0 before any; CurrentLevelNext, ResetLevel
        /// and PassAllLevel move it.
        /// </summary>
        private ObscuredInt m_currentLevel = 0;

        public ObscuredInt CurrentLevel
        {
            get { return m_currentLevel; }
            set { m_currentLevel = value; }
        }

        /// <summary>
        /// Turns the stored level id into its position in the level order; Progress and most
        /// comparisons use this index rather than the raw id.
        /// </summary>
        public int CurrentLevelIndex
        {
            get 
            {
                return GameUtility.GetLevelByLevelId(m_currentLevel);
            }
        }

        public LevelScene CurrentLevelScene
        {
            get
            {
                LevelData data = LevelDataManager.Instance.GetSafeData(m_currentLevel);
                return data.LevelScene;
            }
        }

        
        /// <summary>
        /// The unlock stage reached; it starts at 1, both here and in ClearData.
        /// </summary>
        private ObscuredInt m_UnLockLevelId = 1;

        /// <summary>
        /// Unlock records keyed by unlock id; AddUnLockFriend fills them.
        /// </summary>
        private Dictionary<int, LevelUnLock> m_UnLockData = new Dictionary<int, LevelUnLock>();

        /// <summary>
        /// Ids of levels started at least once; FirstStartLevel checks Contains before adding, so
        /// an id appears only once.
        /// </summary>
        private List<ObscuredInt> m_HadStartLevel = new List<ObscuredInt>();

        public int UnLockLevelId
        {
            get { return m_UnLockLevelId; }
        }

        /// <summary>
        /// The next stage to try, for example 4 when the reached stage is 3; UnLockLevel,
        /// RefreshIsMaxUnLock and CanUnLockType look it up.
        /// </summary>
        public int TryUnLockLevel
        {
            get
            {
                return ((int)m_UnLockLevelId + 1);
            }
        }

        public int Progress
        {
            get
            {
                return CurrentLevelIndex;
            }
        }

        private bool m_IsUnLockLevelMax = false;
        /// <summary>
        /// 是否解锁到最大Level
        /// </summary>
        public bool IsUnLockLevelMax
        {
            get { return m_IsUnLockLevelMax; }
        }

        private ObscuredInt m_FailCount;
        /// <summary>
        /// 失败次数
        /// </summary>
        public int FailCount
        {
            get { return m_FailCount; }
        }

        /// <summary>
        /// Starts true and is set true again when a first clear moves the furthest level forward;
        /// this class sets it false only through the setter.
        /// </summary>
        private bool m_LevelIsDirty = true;

        public bool LevelIsDirty
        {
            get { return m_LevelIsDirty; }
            set { m_LevelIsDirty = value; }
        }

        public bool ReadFromFile(SimpleJson.JsonObject data)
        {
            ClearData();

            // The scalar reads ignore their results, so a missing key does not stop the rest from
            // loading.
            JsonUtility.TryGetInt(data, CURRENTLVKEY, out m_currentLevel, 0);

            JsonUtility.TryGetInt(data, UNLOCKLEVELKEY, out m_UnLockLevelId, 0);

            JsonUtility.TryGetInt(data, FAILCOUNTKEY, out m_FailCount, 0);

            JsonUtility.AnalysisIntList(data, HADSTARTLEVELKEY, m_HadStartLevel);

            object obj;
            if (data.TryGetValue(LEVELSKEY, out obj))
            {
                List<object> levels = (List<object>)obj;
                if (levels.Count != 0)
                {
                    for (int i = 0; i < levels.Count; i++)
                    {
                        SimpleJson.JsonObject jsonData = (SimpleJson.JsonObject)levels[i];
                        LevelRecord record = new LevelRecord();
                        record.ReadFromFile(jsonData);

                        // Records that come back with id 0 are dropped; every other id must be
                        // unique in the saved array, because Dictionary.Add throws on a repeated
                        // key.
                        if (record.ID != 0)
                        {
                            m_Levels.Add(record.ID, record);
                        }
                    }
                }
            }

            object unlockobj = null;
            data.TryGetValue(UNLOCKDATAKEY, out unlockobj);
            if (unlockobj != null)
            {
                List<object> listdata = (List<object>)unlockobj;
                for (int i = 0; i < listdata.Count; i++)
                {
                    SimpleJson.JsonObject jsonData = (SimpleJson.JsonObject)listdata[i];
                    LevelUnLock record = new LevelUnLock();
                    record.ReadFromFile(jsonData);

                    // The indexer is used here, so a repeated unlock id keeps the last record
                    // read.
                    m_UnLockData[record.UnLockId] = record;
                }
            }

            // These run last because both depend on the unlock stage and the current level that
            // were just loaded.
            RefreshIsMaxUnLock();
            RefreshGameManagerCurrentLevel();

            // Always returns true, whatever keys were missing.
            return true;
        }

        public void WriteToFile(SimpleJson.JsonObject data)
        {
            data.Add(CURRENTLVKEY, (int)m_currentLevel);
            data.Add(UNLOCKLEVELKEY, (int)m_UnLockLevelId);
            data.Add(FAILCOUNTKEY, (int)m_FailCount);

            SimpleJson.JsonArray jsonArray = new SimpleJson.JsonArray();
            foreach(KeyValuePair<int,LevelRecord> kvp in m_Levels)
            {
                SimpleJson.JsonObject jsonData = new SimpleJson.JsonObject();
                kvp.Value.WriteToFile(jsonData);

                jsonArray.Add(jsonData);
            }
            data.Add(LEVELSKEY, jsonArray);

            SimpleJson.JsonArray jsonUnLockData = new SimpleJson.JsonArray();
            foreach (KeyValuePair<int, LevelUnLock> kvp in m_UnLockData)
            {
                SimpleJson.JsonObject jsonData = new SimpleJson.JsonObject();
                kvp.Value.WriteToFile(jsonData);

                jsonUnLockData.Add(jsonData);
            }
            data.Add(UNLOCKDATAKEY, jsonUnLockData);

            // The started-level list goes into a JSON array under its own key, matching
            // AnalysisIntList in ReadFromFile.
            data.Add(HADSTARTLEVELKEY, JsonUtility.AddListToJsonArray(m_HadStartLevel));
        }

        public void ClearData()
        {
            m_Levels.Clear();
            m_currentLevel = 0;
            // Stage resets to 1, not 0; the max-unlock flag and the dirty flag are left as they
            // were.
            m_UnLockLevelId = 1;
            m_FailCount = 0;
            m_UnLockData.Clear();
            m_HadStartLevel.Clear();
        }
        
        /// <summary>
        /// Returns only the stars newly earned. For example, a stored star count of 1 with a new
        /// result of 3 returns 2. Score and stars are raised independently, so a higher score with
        /// fewer stars keeps the old star count.
        /// </summary>
        public int SetAndSaveLevelRecord(int id, int Score, int Star)
        {
            int GotStar = 0;
            bool NewRecord = false;

            if (m_Levels.ContainsKey(id))
            {
                LevelRecord record = m_Levels[id];

                if (Score > record.Score)
                {
                    record.Score = Score;
                    NewRecord = true;
                }

                if (Star > record.Star)
                {
                    GotStar = Star - record.Star;
                    record.Star = Star;
                    NewRecord = true;
                }

                m_Levels[id] = record;
            }
            else
            {
                // On a first record every star counts as new.
                GotStar = Star;
                LevelRecord record = new LevelRecord();
                record.ID = id;
                record.Score = Score;
                record.Star = Star;

                m_Levels[id] = record;
                NewRecord = true;
                // The furthest level moves only when this level's index is past the current one,
                // so clearing an earlier level that had no record just adds the record.
                if (CurrentLevelIndex < GameUtility.GetLevelByLevelId(id))
                {
                    m_LevelIsDirty = true;
                    CurrentLevelNext(id);
                    PlatFormManager.Instance.ReportLevelChange();
                    GameAnalysisManager.Instance.SendFirstFinishLevel(id);
                    GameAnalysisManager.Instance.SendMaxLevelProcesssEvent(id);
                }
            }

            if (NewRecord)
            {
                // The score goes to the server only when the user has a UDID and 0 < Score <
                // MaxScore. The progress and star total sent are read after any advance above.
                if (UserDataManager.Instance.UserInfoData.HadUDID() && Score > 0 && Score < GameUtility.MaxScore)
                {
                    UpdateScoreCmd cmd = new UpdateScoreCmd();
                    cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                    cmd.Score = Score.ToString();
                    cmd.LevelId = id.ToString();
                    cmd.Progress = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
                    cmd.TotalStar = GetALLStarCount();
                    NetworkManager.Instance.Send(cmd);
                }
                // Saved on any improvement, even when the score was not sent.
                UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
                GameUIManager.Instance.RefreshNewMask(NewMaskType.StarQuest);
            }

            return GotStar;
        }

        public void RefreshGameManagerCurrentLevel()
        {
            if(m_currentLevel != 0)
            {
                // A level id that is not in the level table is replaced with the fixed id 150001
                // before the next step.
                LevelData data = LevelDataManager.Instance.GetData(m_currentLevel);
                if (data == null)
                {
                    //最大关了
                    m_currentLevel = 150001;
                }

                // At the last index the GameManager gets the furthest cleared level itself;
                // otherwise it gets the id at the next index, for example index 6 when index 5 is
                // cleared.
                if(IsCurrentMaxLevel())
                {
                    GameManager.Instance.CurrentLevel = m_currentLevel;
                }
                else
                {
                    int nextIndex = CurrentLevelIndex + 1;
                    GameManager.Instance.CurrentLevel = LevelDataManager.Instance.GetLevelIdByIndex(nextIndex);
                }
            }
            else
            {
                // With no level cleared, the fixed id 150001 is used.
                GameManager.Instance.CurrentLevel = 150001;
            }
        }

        /// <summary>
        /// Resets the fail count, saves and raises the new-level flag; it always returns true.
        /// </summary>
        public bool CurrentLevelNext(int levelid)
        {
            bool NewLevel = true;
            GameManager.Instance.HadNewLevel = true;
            m_currentLevel = levelid;
            m_FailCount = 0;
            UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
            GameUIManager.Instance.RefreshNewMask(NewMaskType.CharLvUp);

            return NewLevel;
        }

        /// <summary>
        /// Normal levels add their own stars. High levels are counted once per pool, using the pool
        /// list: the first High record met adds GetMaxStarInLevelList over all of that pool's High
        /// ids. Other level types and ids missing from the table add nothing.
        /// </summary>
        public int GetLevelSceneStarCount(LevelScene scene)
        {
            int Count = 0;
            List<int> pool = new List<int>(); 
            foreach (KeyValuePair<int,LevelRecord> kvp in m_Levels)
            {
                LevelData data = LevelDataManager.Instance.GetData(kvp.Key);
                if(data != null && data.LevelScene == scene)
                {
                    if(data.LevelType == LevelType.Normal)
                    {
                        Count += kvp.Value.Star;
                    }
                    else if(data.LevelType == LevelType.High && !pool.Contains(data.LevelPool))
                    {
                        pool.Add(data.LevelPool);
                        List<int> highids = LevelDataManager.Instance.GetAllHighLevelByPool(data.LevelPool);
                        Count += GameUtility.GetMaxStarInLevelList(highids);
                    }
                }
            }
            return Count;
        }

        /// <summary>
        /// Gives 0 for a level with no record.
        /// </summary>
        public int GetStarByLevelId(int levelid)
        {
            int Star = 0;
            if (m_Levels.ContainsKey(levelid))
            {
                Star = m_Levels[levelid].Star;
            }
            return Star;
        }

        public List<int> GetUnLockFriend(int unlockid)
        {
            // Returns a copy, so changes the caller makes do not reach the stored list.
            List<int> FriendID = new List<int>();
            if ( m_UnLockData.ContainsKey(unlockid))
            {
                FriendID.AddRange(m_UnLockData[unlockid].UnLockFriendIconIndex);
            }
            return FriendID;
        }

        /// <summary>
        /// Same counting as GetLevelSceneStarCount but over every scene; SetAndSaveLevelRecord
        /// sends this total with the score.
        /// </summary>
        public int GetALLStarCount()
        {
            int Count = 0;
            List<int> pool = new List<int>();
            foreach (KeyValuePair<int, LevelRecord> kvp in m_Levels)
            {
                LevelData data = LevelDataManager.Instance.GetData(kvp.Key);
                if (data != null)
                {
                    if (data.LevelType == LevelType.Normal)
                    {
                        Count += kvp.Value.Star;
                    }
                    else if (data.LevelType == LevelType.High && !pool.Contains(data.LevelPool))
                    {
                        pool.Add(data.LevelPool);
                        List<int> highids = LevelDataManager.Instance.GetAllHighLevelByPool(data.LevelPool);
                        Count += GameUtility.GetMaxStarInLevelList(highids);
                    }
                }
            }
            return Count;
        }

        /// <summary>
        /// Moves forward only when the next stage exists, then refreshes the max flag, saves and
        /// fires the unlock event; at the last stage it does nothing.
        /// </summary>
        public void UnLockLevel()
        {
            UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(TryUnLockLevel);
            if (data != null)
            {
                m_UnLockLevelId += 1;
                RefreshIsMaxUnLock();
                UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
                EventSystem.Instance.FireUnLockLevelEvent(this, null);
            }
        }

        /// <summary>
        /// Compares level indexes, so any level at or before the furthest index counts as passed
        /// even without a record.
        /// </summary>
        public bool IsLevelPass(int levelid)
        {
            bool pass = false;

            if(CurrentLevelIndex >= GameUtility.GetLevelByLevelId(levelid))
            {
                pass = true;
            }

            return pass;
        }

        private void RefreshIsMaxUnLock()
        {
            UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(TryUnLockLevel);
            if(data != null)
            {
                m_IsUnLockLevelMax = false; 
            }
            else
            {
                m_IsUnLockLevelMax = true;
            }
        }

        /// <summary>
        /// Ignored when the unlock id has no stage data; the same icon can be added more than once.
        /// </summary>
        public void AddUnLockFriend(int IconIndex,int unlocklevel)
        {
            if(UnLockLevelDataManager.Instance.GetData(unlocklevel) != null)
            {
                if(m_UnLockData.ContainsKey(unlocklevel))
                {
                    m_UnLockData[unlocklevel].UnLockFriendIconIndex.Add(IconIndex);
                }
                else
                {
                    List<int> temp = new List<int>();
                    temp.Add(IconIndex);
                    m_UnLockData[unlocklevel] = new LevelUnLock(unlocklevel, temp);
                }
            }
        }

        public bool IsCurrentMaxLevel()
        {
            bool Max = false;
            // True once the furthest index reaches the level count.
            if(CurrentLevelIndex >= LevelDataManager.Instance.GetLevelCount())
            {
                Max = true;
            }
            return Max;
        }

        public int LastLevelIndexNow()
        {
            return LevelDataManager.Instance.GetLevelCount();
        }

        /// <summary>
        /// Gives None unless the player is at the last level and a next stage exists.
        /// </summary>
        public UnLockType CanUnLockType()
        {
            UnLockType unlocktype = UnLockType.None;
            if(IsCurrentMaxLevel())
            {
                UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(TryUnLockLevel);
                if (data != null)
                {
                    unlocktype = data.UnLockType;
                }
            }
            return unlocktype;
        }

        public int GetScoreByLevelid(int levelid)
        {
            int Score = 0;
            if (m_Levels.ContainsKey(levelid))
            {
                Score = m_Levels[levelid].Score;
            }
            return Score;
        }

        /// <summary>
        /// Walks level indexes 1 through level. Each index below the last with any levels tries one
        /// stage unlock while the furthest level is at the max. Levels with no record get 3 stars
        /// and their Star3Score; existing records are kept. The furthest level ends at the last
        /// filled id, and the data is saved once at the end.
        /// </summary>
        public void ResetLevel(int level)
        {
            for (int i = 1; i <= level; i++)
            {
                List<int> ids = LevelDataManager.Instance.GetLevelIdsByIndex(i);
                // IsCurrentMaxLevel reads m_currentLevel, which this loop changes as records are
                // filled.
                if(i < level && ids.Count > 0 && IsCurrentMaxLevel())
                {
                    UnLockLevel();
                }

                for (int j = 0; j < ids.Count; j++)
                {
                    if (!m_Levels.ContainsKey(ids[j]))
                    {
                        LevelData data = LevelDataManager.Instance.GetData(ids[j]);
                        if (data != null)
                        {
                            LevelRecord temp = new LevelRecord();
                            temp.ID = data.Id;
                            temp.Score = data.Star3Score;
                            temp.Star = 3;
                            m_Levels[data.Id] = temp;
                            m_currentLevel = data.Id;
                        }
                    }
                }
            }
            UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
        }

        public void PassAllLevel()
        {
            List<LevelData> alllevel = LevelDataManager.Instance.GetAllData();
            for (int i = 0; i < alllevel.Count; i++)
            {
                // Every non-Wanted level is overwritten with 3 stars; the furthest level becomes
                // the largest such id.
                if (alllevel[i].LevelType != LevelType.Wanted)
                {
                    LevelRecord temp = new LevelRecord();
                    temp.ID = alllevel[i].Id;
                    temp.Score = alllevel[i].Star3Score;
                    temp.Star = 3;
                    m_Levels[alllevel[i].Id] = temp;
                    if (m_currentLevel < alllevel[i].Id)
                    {
                        m_currentLevel = alllevel[i].Id;
                    }
                }
            }
            // The stage is set to the number of unlock entries.
            m_UnLockLevelId = UnLockLevelDataManager.Instance.GetAllData().Count;
            UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
        }

        /// <summary>
        /// Only changes the count in memory; it is not saved here.
        /// </summary>
        public void IncreaseFailCount()
        {
            m_FailCount++;
        }

        public void FirstStartLevel(int levelid)
        {
            if (!m_HadStartLevel.Contains(levelid))
            {
                m_HadStartLevel.Add(levelid);
            }
        }

        public bool IsLevelStartFirst(int levelid)
        {
            return !(m_HadStartLevel.Contains(levelid));
        }
    }
}

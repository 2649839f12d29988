/*
 * Keeps the player's info block in memory, fills it from a JSON object in ReadFromFile and writes
 * it back in WriteToFile, under the obscured key names declared below. Most mutators persist
 * straight away through the private Save, which asks UserDataManager to write the whole InfoData
 * block. Counters that belong to one day are wiped by CheckTime when TimeManager reports a new day
 * against the stored stamp, so the daily accessors and setters call it before touching them. The
 * divination card and the ming fruit instead expire by their own stamps. Rank and friend scores
 * live only in memory caches keyed by level id: a miss sends a fetch command and returns null
 * until SetFriendsScore or SetRank store the answer.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// 玩家基本信息: identity, settings, tutorials, daily counters (tasks, store, temporary items,
    /// high levels, wanted), sign-in and share state, divination card, friends, world tree and the
    /// energy timer. The daily counters start over on the first call of a new day (CheckTime).
    /// </summary>
    public class UserInfoData : IUserData
    {
        #region FIELDS

        /// <summary>
        /// JSON key names of the saved block; changing one makes values saved under the old name
        /// unreadable on the next load.
        /// </summary>
        private static readonly ObscuredString UDIDKEY = "udid";
        private static readonly ObscuredString NAMEKEY = "name";
        private static readonly ObscuredString ICONKEY = "icon";
        private static readonly ObscuredString SOCIALTYPEKEY = "socialtype";
        private static readonly ObscuredString SOCIALUDIDKEY = "socialudid";
        private static readonly ObscuredString MUSICKEY = "music";
        private static readonly ObscuredString AUDIOKEY = "audio";
        private static readonly ObscuredString PUSHKEY = "push";
        private static readonly ObscuredString TUTORIALKEY = "tutorial";
        private static readonly ObscuredString CDKEYKEY = "cdkey";
        private static readonly ObscuredString PASSLEVEL1KEY = "passlevel1";
        private static readonly ObscuredString ENERGYTIMEKEY = "energytime";
        private static readonly ObscuredString ENERGYSECKEY = "energysec";
        private static readonly ObscuredString DAYKEY = "day";
        private static readonly ObscuredString DAILYTASKKEY = "dailytask";
        private static readonly ObscuredString DAILYREWARDKEY = "dailyreward";
        private static readonly ObscuredString SEVENDAYTODAYKEY = "sevendaytoday";
        private static readonly ObscuredString SHAREDKEY = "shared";
        private static readonly ObscuredString CASHBUYKEY = "cashbuy";
        private static readonly ObscuredString CASHRANDOMKEY = "cashrandom";
        private static readonly ObscuredString HADCASHRANDOMKEY = "hadcashrandom";
        private static readonly ObscuredString TEMPITEMKEY = "tempitem";
        private static readonly ObscuredString HIGHLEVELKEY = "highlevel";
        private static readonly ObscuredString WANTEDSCOREKEY = "wantedscore";
        private static readonly ObscuredString WANTEDBUYKEY = "wantedbuy";
        private static readonly ObscuredString WANTEDSTARTKEY = "wantedstart";
        private static readonly ObscuredString WANTEDBEATKEY = "wantedbeat";
        private static readonly ObscuredString DIVCARDIDKEY = "divcard";
        private static readonly ObscuredString DIVCARDCOUNTKEY = "divcount";
        private static readonly ObscuredString DIVCARDTIMEKEY = "divtime";
        private static readonly ObscuredString FRIENDSKEY = "friends";
        /// <summary>
        /// These three repeat the top-level names but are only looked up inside each friend's own
        /// object, so they do not clash with the player's udid, name and icon.
        /// </summary>
        private static readonly ObscuredString FRIENDUDIDKEY = "udid";
        private static readonly ObscuredString FRIENDNAMEKEY = "name";
        private static readonly ObscuredString FRIENDICONKEY = "icon";
        private static readonly ObscuredString WORLDTREEKEY = "worldtree";
        private static readonly ObscuredString MINGFRUITKEY = "mingfruit";

        /// <summary>
        /// Level id used for the wanted mode in both rank caches, beside the numeric level ids such
        /// as "12", so it shares those dictionaries.
        /// </summary>
        private static readonly string WANTEDRANKKEY = "Wanted";

        //身份
        private ObscuredString m_UDID = string.Empty;
        private ObscuredString m_Name = string.Empty;
        private ObscuredInt m_IconIndex = 0;
        private SocialType m_SocialType = SocialType.None;
        private ObscuredString m_SocialUDID = string.Empty;
        private Sprite m_SocialPortrait;

        //设置
        private ObscuredBool m_IsMusicOpen = true;
        private ObscuredBool m_IsAudioOpen = true;
        private ObscuredBool m_IsAppPushOpen = true;

        //引导,激活码,首通奖励
        private List<ObscuredInt> m_CompleteTutorial = new List<ObscuredInt>();
        private ObscuredBool m_HadCDKEY = false;
        private ObscuredBool m_HadGetPassLevel1Reward = false;

        //体力计时
        private ObscuredString m_OnEnergyReplyTime = string.Empty;
        private ObscuredInt m_OnEnergyLastReplySec = 0;

        //每日数据,新的一天清空
        private ObscuredString m_DayTime = string.Empty;
        /// <summary>
        /// DailyTaskType as int to the number of times that task was done today.
        /// </summary>
        private Dictionary<ObscuredInt, ObscuredInt> m_DailyTaskCount = new Dictionary<ObscuredInt, ObscuredInt>();
        /// <summary>
        /// Ids of the daily task rows whose reward was taken today.
        /// </summary>
        private List<ObscuredInt> m_DailyTaskReward = new List<ObscuredInt>();
        private ObscuredBool m_HadGetSevenDayRewardToday = false;
        private ObscuredBool m_HadGetSharedReward = false;
        /// <summary>
        /// Diamond-store row id to the count bought today.
        /// </summary>
        private Dictionary<ObscuredInt, ObscuredInt> m_CashItemBuyCount = new Dictionary<ObscuredInt, ObscuredInt>();
        private List<ObscuredInt> m_CashStoreRandomItem = new List<ObscuredInt>();
        private ObscuredBool m_HadRandomCashStore = false;
        /// <summary>
        /// Battle item id to the free uses left today; filled by SetDivCard and spent by
        /// UseTempItem.
        /// </summary>
        private Dictionary<ObscuredInt, ObscuredInt> m_TempItemCount = new Dictionary<ObscuredInt, ObscuredInt>();
        /// <summary>
        /// High level pool to the runs started today.
        /// </summary>
        private Dictionary<ObscuredInt, ObscuredInt> m_HighLevelStartTime = new Dictionary<ObscuredInt, ObscuredInt>();
        private ObscuredInt m_WantedBuyTime = 0;
        private ObscuredInt m_WantedStartTime = 0;

        //悬赏
        private ObscuredInt m_WantedScore = 0;
        /// <summary>
        /// -1 is the value after ClearData and the load default when the key is missing.
        /// </summary>
        private ObscuredInt m_WantedBeatIndex = -1;

        //占卜卡(当天)
        private ObscuredInt m_DivCardItemId = 0;
        private ObscuredInt m_DivCardCount = 0;
        private ObscuredString m_DivCardTime = string.Empty;

        //好友
        private List<FriendInfo> m_Friends = new List<FriendInfo>();

        //世界树
        private List<WorldTreePlantData> m_WorldTreePlant = new List<WorldTreePlantData>();
        private ObscuredString m_MingFruitTime = string.Empty;

        //排行缓存(不存档)
        private Dictionary<string, List<FriendScore>> m_FriendsScore = new Dictionary<string, List<FriendScore>>();
        private Dictionary<string, List<UserScore>> m_Rank = new Dictionary<string, List<UserScore>>();

        #endregion

        #region PROPERTY

        public ObscuredString UDID
        {
            get { return m_UDID; }
            set { m_UDID = value; }
        }

        public ObscuredString Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public ObscuredInt IconIndex
        {
            get { return m_IconIndex; }
            set { m_IconIndex = value; }
        }

        public SocialType Socialtype
        {
            get { return m_SocialType; }
            set { m_SocialType = value; }
        }

        public string SocialUDID
        {
            get { return m_SocialUDID; }
            // A null is stored as empty so HadSocialUDID and GetSocialUserID keep working on a
            // string.
            set { m_SocialUDID = value ?? string.Empty; }
        }

        /// <summary>
        /// The portrait fetched from the social account; not saved.
        /// </summary>
        public Sprite SocialPortrait
        {
            get { return m_SocialPortrait; }
            set { m_SocialPortrait = value; }
        }

        public bool IsMusicOpen
        {
            // Setting a flag here only changes memory; it reaches the file with the next Save of
            // this block.
            get { return m_IsMusicOpen; }
            set { m_IsMusicOpen = value; }
        }

        public bool IsAudioOpen
        {
            get { return m_IsAudioOpen; }
            set { m_IsAudioOpen = value; }
        }

        public bool IsAppPushOpen
        {
            get { return m_IsAppPushOpen; }
            set { m_IsAppPushOpen = value; }
        }

        public bool HadGetPassLevel1Reward
        {
            get { return m_HadGetPassLevel1Reward; }
            set { m_HadGetPassLevel1Reward = value; }
        }

        public bool HadGetSevenDayRewardToady
        {
            get
            {
                // CheckTime runs before the read so a flag left from an earlier day comes back
                // false.
                CheckTime();
                return m_HadGetSevenDayRewardToday;
            }
            set
            {
                // Checking before the write matters: a value stored on a stale day would be wiped
                // by the next CheckTime and lost.
                CheckTime();
                m_HadGetSevenDayRewardToday = value;
            }
        }

        public bool HadRandomCashStore
        {
            get
            {
                CheckTime();
                return m_HadRandomCashStore;
            }
            set
            {
                CheckTime();
                m_HadRandomCashStore = value;
            }
        }

        /// <summary>
        /// Stamp of the last save of the energy timer.
        /// </summary>
        public string OnEnergyReplyTime
        {
            get { return m_OnEnergyReplyTime; }
            set { m_OnEnergyReplyTime = value ?? string.Empty; }
        }

        /// <summary>
        /// Seconds that were left to the next energy point at that save.
        /// </summary>
        public int OnEnergyLastReplySec
        {
            get { return m_OnEnergyLastReplySec; }
            set { m_OnEnergyLastReplySec = value; }
        }

        public int WantedScore
        {
            get { return m_WantedScore; }
            set { m_WantedScore = value; }
        }

        /// <summary>
        /// Wanted attempts bought today.
        /// </summary>
        public int WantedBuyTime
        {
            get
            {
                CheckTime();
                return m_WantedBuyTime;
            }
            set
            {
                CheckTime();
                m_WantedBuyTime = value;
            }
        }

        /// <summary>
        /// Wanted runs started today.
        /// </summary>
        public int WantedStartTime
        {
            get
            {
                CheckTime();
                return m_WantedStartTime;
            }
            set
            {
                CheckTime();
                m_WantedStartTime = value;
            }
        }

        public int WantedBeatIndex
        {
            get { return m_WantedBeatIndex; }
            set { m_WantedBeatIndex = value; }
        }

        public int Progress
        {
            // The number of distinct tutorials done, since CompleteTutorial never adds an id
            // twice.
            get { return m_CompleteTutorial.Count; }
        }

        #endregion

        #region IUserData

        public bool ReadFromFile(JsonObject data)
        {
            // Resets every field first, which also empties the lists and dictionaries that the
            // Analysis calls fill.
            ClearData();
            // The enum and the social id are read through obscured temporaries and then converted
            // into their fields.
            ObscuredInt socialType;
            ObscuredString socialUDID;
            JsonUtility.TryGetString(data, UDIDKEY, out m_UDID);
            JsonUtility.TryGetString(data, NAMEKEY, out m_Name);
            JsonUtility.TryGetInt(data, ICONKEY, out m_IconIndex, 0);
            JsonUtility.TryGetInt(data, SOCIALTYPEKEY, out socialType, 0);
            m_SocialType = (SocialType)(int)socialType;
            JsonUtility.TryGetString(data, SOCIALUDIDKEY, out socialUDID);
            m_SocialUDID = socialUDID;
            // An out argument is assigned even when the key is missing, so the default of true set
            // by ClearData would be lost; these three settings put it back when the read fails.
            if (!JsonUtility.TryGetBool(data, MUSICKEY, out m_IsMusicOpen)) m_IsMusicOpen = true;
            if (!JsonUtility.TryGetBool(data, AUDIOKEY, out m_IsAudioOpen)) m_IsAudioOpen = true;
            if (!JsonUtility.TryGetBool(data, PUSHKEY, out m_IsAppPushOpen)) m_IsAppPushOpen = true;
            JsonUtility.AnalysisIntList(data, TUTORIALKEY, m_CompleteTutorial);
            JsonUtility.TryGetBool(data, CDKEYKEY, out m_HadCDKEY);
            JsonUtility.TryGetBool(data, PASSLEVEL1KEY, out m_HadGetPassLevel1Reward);
            JsonUtility.TryGetString(data, ENERGYTIMEKEY, out m_OnEnergyReplyTime);
            // The last argument is the value used for a missing key and matches the ClearData
            // default, e.g. -1 for the beat index below.
            JsonUtility.TryGetInt(data, ENERGYSECKEY, out m_OnEnergyLastReplySec, 0);

            // The daily data is loaded with its day stamp as saved; if the stamp is from an
            // earlier day, the first CheckTime after loading clears it.
            JsonUtility.TryGetString(data, DAYKEY, out m_DayTime);
            JsonUtility.AnalysisIntDic(data, DAILYTASKKEY, m_DailyTaskCount);
            JsonUtility.AnalysisIntList(data, DAILYREWARDKEY, m_DailyTaskReward);
            JsonUtility.TryGetBool(data, SEVENDAYTODAYKEY, out m_HadGetSevenDayRewardToday);
            JsonUtility.TryGetBool(data, SHAREDKEY, out m_HadGetSharedReward);
            JsonUtility.AnalysisIntDic(data, CASHBUYKEY, m_CashItemBuyCount);
            JsonUtility.AnalysisIntList(data, CASHRANDOMKEY, m_CashStoreRandomItem);
            JsonUtility.TryGetBool(data, HADCASHRANDOMKEY, out m_HadRandomCashStore);
            JsonUtility.AnalysisIntDic(data, TEMPITEMKEY, m_TempItemCount);
            JsonUtility.AnalysisIntDic(data, HIGHLEVELKEY, m_HighLevelStartTime);
            JsonUtility.TryGetInt(data, WANTEDBUYKEY, out m_WantedBuyTime, 0);
            JsonUtility.TryGetInt(data, WANTEDSTARTKEY, out m_WantedStartTime, 0);

            JsonUtility.TryGetInt(data, WANTEDSCOREKEY, out m_WantedScore, 0);
            JsonUtility.TryGetInt(data, WANTEDBEATKEY, out m_WantedBeatIndex, -1);

            JsonUtility.TryGetInt(data, DIVCARDIDKEY, out m_DivCardItemId, 0);
            JsonUtility.TryGetInt(data, DIVCARDCOUNTKEY, out m_DivCardCount, 0);
            JsonUtility.TryGetString(data, DIVCARDTIMEKEY, out m_DivCardTime);

            object obj;
            // Entries of the friend array that are not JSON objects are skipped.
            if (data.TryGetValue(FRIENDSKEY, out obj) && obj is List<object>)
            {
                List<object> friends = (List<object>)obj;
                for (int i = 0; i < friends.Count; i++)
                {
                    JsonObject friendObj = friends[i] as JsonObject;
                    if (friendObj != null)
                    {
                        FriendInfo info = new FriendInfo();
                        ObscuredString name;
                        JsonUtility.TryGetString(friendObj, FRIENDUDIDKEY, out info.UDID);
                        // The name goes through a temporary because FriendInfo.Name is assigned,
                        // not passed as an out argument like the UDID and icon.
                        JsonUtility.TryGetString(friendObj, FRIENDNAMEKEY, out name);
                        info.Name = name;
                        JsonUtility.TryGetInt(friendObj, FRIENDICONKEY, out info.IconIndex, 0);
                        m_Friends.Add(info);
                    }
                }
            }

            if (data.TryGetValue(WORLDTREEKEY, out obj) && obj is List<object>)
            {
                List<object> plants = (List<object>)obj;
                for (int i = 0; i < plants.Count; i++)
                {
                    JsonObject plantObj = plants[i] as JsonObject;
                    // A plant is kept only when its own ReadFromFile accepts the object; others
                    // are dropped from the list.
                    WorldTreePlantData plant = new WorldTreePlantData();
                    if (plantObj != null && plant.ReadFromFile(plantObj))
                    {
                        m_WorldTreePlant.Add(plant);
                    }
                }
            }
            JsonUtility.TryGetString(data, MINGFRUITKEY, out m_MingFruitTime);
            // Returns true for any input; missing or malformed parts just leave their defaults.
            return true;
        }

        /// <summary>
        /// Entries are added, not assigned, so data should not already hold these keys. Obscured
        /// values are cast to plain types so the JSON holds readable values.
        /// </summary>
        public void WriteToFile(JsonObject data)
        {
            data.Add(UDIDKEY, (string)m_UDID);
            data.Add(NAMEKEY, (string)m_Name);
            data.Add(ICONKEY, (int)m_IconIndex);
            data.Add(SOCIALTYPEKEY, (int)m_SocialType);
            data.Add(SOCIALUDIDKEY, (string)m_SocialUDID);
            data.Add(MUSICKEY, (bool)m_IsMusicOpen);
            data.Add(AUDIOKEY, (bool)m_IsAudioOpen);
            data.Add(PUSHKEY, (bool)m_IsAppPushOpen);
            data.Add(TUTORIALKEY, JsonUtility.AddListToJsonArray(m_CompleteTutorial));
            data.Add(CDKEYKEY, (bool)m_HadCDKEY);
            data.Add(PASSLEVEL1KEY, (bool)m_HadGetPassLevel1Reward);
            data.Add(ENERGYTIMEKEY, (string)m_OnEnergyReplyTime);
            data.Add(ENERGYSECKEY, (int)m_OnEnergyLastReplySec);

            // No CheckTime here: counters from a past day are saved with their old stamp and
            // cleared on the next daily access.
            data.Add(DAYKEY, (string)m_DayTime);
            data.Add(DAILYTASKKEY, JsonUtility.AddDicToJsonObject(m_DailyTaskCount));
            data.Add(DAILYREWARDKEY, JsonUtility.AddListToJsonArray(m_DailyTaskReward));
            data.Add(SEVENDAYTODAYKEY, (bool)m_HadGetSevenDayRewardToday);
            data.Add(SHAREDKEY, (bool)m_HadGetSharedReward);
            data.Add(CASHBUYKEY, JsonUtility.AddDicToJsonObject(m_CashItemBuyCount));
            data.Add(CASHRANDOMKEY, JsonUtility.AddListToJsonArray(m_CashStoreRandomItem));
            data.Add(HADCASHRANDOMKEY, (bool)m_HadRandomCashStore);
            data.Add(TEMPITEMKEY, JsonUtility.AddDicToJsonObject(m_TempItemCount));
            data.Add(HIGHLEVELKEY, JsonUtility.AddDicToJsonObject(m_HighLevelStartTime));
            data.Add(WANTEDBUYKEY, (int)m_WantedBuyTime);
            data.Add(WANTEDSTARTKEY, (int)m_WantedStartTime);

            data.Add(WANTEDSCOREKEY, (int)m_WantedScore);
            data.Add(WANTEDBEATKEY, (int)m_WantedBeatIndex);

            data.Add(DIVCARDIDKEY, (int)m_DivCardItemId);
            data.Add(DIVCARDCOUNTKEY, (int)m_DivCardCount);
            data.Add(DIVCARDTIMEKEY, (string)m_DivCardTime);

            JsonArray friends = new JsonArray();
            for (int i = 0; i < m_Friends.Count; i++)
            {
                JsonObject friendObj = new JsonObject();
                friendObj.Add(FRIENDUDIDKEY, (string)m_Friends[i].UDID);
                // A friend with a null name is written as an empty string.
                friendObj.Add(FRIENDNAMEKEY, m_Friends[i].Name ?? string.Empty);
                friendObj.Add(FRIENDICONKEY, (int)m_Friends[i].IconIndex);
                friends.Add(friendObj);
            }
            data.Add(FRIENDSKEY, friends);

            JsonArray plants = new JsonArray();
            for (int i = 0; i < m_WorldTreePlant.Count; i++)
            {
                // Each plant serialises itself through the generic object helper, the counterpart
                // of its ReadFromFile used in loading.
                plants.Add(JsonUtility.AddTToJsonObject(m_WorldTreePlant[i]));
            }
            data.Add(WORLDTREEKEY, plants);
            data.Add(MINGFRUITKEY, (string)m_MingFruitTime);
        }

        public void ClearData()
        {
            // Brings every field back to a new player's state, including the unsaved portrait and
            // both score caches; it does not save.
            m_UDID = string.Empty;
            m_Name = string.Empty;
            m_IconIndex = 0;
            m_SocialType = SocialType.None;
            m_SocialUDID = string.Empty;
            m_SocialPortrait = null;
            m_IsMusicOpen = true;
            m_IsAudioOpen = true;
            m_IsAppPushOpen = true;
            m_CompleteTutorial.Clear();
            m_HadCDKEY = false;
            m_HadGetPassLevel1Reward = false;
            m_OnEnergyReplyTime = string.Empty;
            m_OnEnergyLastReplySec = 0;
            m_DayTime = string.Empty;
            // ClearDailyData leaves the day stamp alone, so it is emptied separately above.
            ClearDailyData();
            m_WantedScore = 0;
            m_WantedBeatIndex = -1;
            m_DivCardItemId = 0;
            m_DivCardCount = 0;
            m_DivCardTime = string.Empty;
            m_Friends.Clear();
            m_WorldTreePlant.Clear();
            m_MingFruitTime = string.Empty;
            m_FriendsScore.Clear();
            m_Rank.Clear();
        }

        #endregion

        #region Identity

        public bool HadUDID()
        {
            return !string.IsNullOrEmpty(m_UDID);
        }

        public bool HadSocialUDID()
        {
            return !string.IsNullOrEmpty(m_SocialUDID);
        }

        /// <summary>
        /// The social account as the server keys it: login type and account id.
        /// </summary>
        public string GetSocialUserID()
        {
            // For example, a social type whose int value is 2 and the account id "abc" give
            // "2_abc".
            return string.Format("{0}_{1}", (int)m_SocialType, (string)m_SocialUDID);
        }

        /// <summary>
        /// Stamp of the moment the device (the engine) started running.
        /// </summary>
        public string GetDeviceStartTime()
        {
            TimeManager time = Singleton<TimeManager>.Instance;
            // Now minus the engine's run time in seconds; e.g. at 12:00:00 with 90 seconds of run
            // time the stamp is for 11:58:30.
            return time.GetTimeStamp(time.GetTimeNow().AddSeconds(-time.GetDeviceRunTime()), true);
        }

        /// <summary>
        /// First entry: the opening tutorial is not done yet.
        /// </summary>
        public bool IsFirstInGame()
        {
            return !IsTutorialComplete(TutorialType.StartGame);
        }

        /// <summary>
        /// Records that an activation code was accepted.
        /// </summary>
        public void GetCDKEY()
        {
            m_HadCDKEY = true;
            // Saves at once so the accepted code is not lost if the app stops.
            Save();
        }

        #endregion

        #region Tutorial

        public bool IsTutorialComplete(int id)
        {
            return m_CompleteTutorial.Contains(id);
        }

        public bool IsTutorialComplete(TutorialType type)
        {
            return IsTutorialComplete((int)type);
        }

        public void CompleteTutorial(int id)
        {
            // Already recorded ids are ignored and cause no save.
            if (!m_CompleteTutorial.Contains(id))
            {
                m_CompleteTutorial.Add(id);
                Save();
            }
        }

        #endregion

        #region Daily

        /// <summary>
        /// On the first call of a new day every daily counter starts over.
        /// </summary>
        public void CheckTime()
        {
            TimeManager time = Singleton<TimeManager>.Instance;
            // When the day changes, the counters are cleared first and the stamp then set to now,
            // so later calls that day leave them alone.
            if (time.IsNewDay(m_DayTime))
            {
                ClearDailyData();
                // Only memory changes; the cleared state reaches the file with the next Save.
                m_DayTime = time.GetTimeNowStamp();
            }
        }

        public void AddDailyTaskCount(DailyTaskType type, bool save = true)
        {
            CheckTime();
            ObscuredInt key = (int)type;
            // A task not yet done today counts from 0, so the first call stores 1.
            int count = m_DailyTaskCount.ContainsKey(key) ? (int)m_DailyTaskCount[key] : 0;
            m_DailyTaskCount[key] = count + 1;
            // Callers that raise several counts can pass false and save once at the end.
            if (save)
            {
                Save();
            }
        }

        public int GetDailyTaskCount(DailyTaskType type)
        {
            CheckTime();
            ObscuredInt count;
            return m_DailyTaskCount.TryGetValue((int)type, out count) ? (int)count : 0;
        }

        public bool IsDailyTaskRewardComplete(int id)
        {
            CheckTime();
            return m_DailyTaskReward.Contains(id);
        }

        /// <summary>
        /// Marks the task's reward as taken today; the caller gives the reward.
        /// </summary>
        public void GetDailyTaskReward(int id)
        {
            CheckTime();
            if (!m_DailyTaskReward.Contains(id))
            {
                m_DailyTaskReward.Add(id);
                Save();
            }
        }

        /// <summary>
        /// True when a task is done and its reward not taken yet. The "complete the daily tasks"
        /// task counts the tasks listed before it that are done.
        /// </summary>
        public bool IsAnyDailyTaskComplete()
        {
            CheckTime();
            List<DailyTaskData> datalist = DailyTaskDataManager.Instance.GetAllData();
            int completeCount = 0;
            // Rows are walked in the order GetAllData returns them, so the "complete the daily
            // tasks" row only counts rows before it. Example: row A needs 1 and its reward is
            // taken, row B needs 2 with a count of 0, then the complete row needs 2: completeCount
            // is 1 when it is reached, so it is not done and the result is false.
            for (int i = 0; i < datalist.Count; i++)
            {
                int count = GetDailyTaskCount(datalist[i].TaskType);
                bool rewardGet = m_DailyTaskReward.Contains(datalist[i].Id);
                if (datalist[i].TaskType == DailyTaskType.CompleteDailyTask)
                {
                    count = completeCount;
                }
                // A row whose reward was taken counts as done for the complete-tasks row even if
                // its counter is below the need.
                if (count >= datalist[i].NeedCount || rewardGet)
                {
                    completeCount++;
                }
                // The first done row with its reward still open ends the search.
                if (count >= datalist[i].NeedCount && !rewardGet)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Count of the share reward (item|count) that sharing would give today; 0 once taken.
        /// </summary>
        public int CanGetSharedReward()
        {
            CheckTime();
            int ret = 0;
            List<int> reward = GameConfigDataManager.Instance.SharedReward;
            // The config list is read as [item id, count]; with fewer than two entries nothing is
            // offered. Example: [1001, 50] gives 50 until the reward is taken.
            if (!m_HadGetSharedReward && reward != null && reward.Count > 1)
            {
                ret = reward[1];
            }
            return ret;
        }

        /// <summary>
        /// Gives today's share reward and marks it taken; returns what was given, or null.
        /// </summary>
        public UserItemData GetSharedReward()
        {
            UserItemData ret = null;
            int count = CanGetSharedReward();
            // Only a positive count gives the item through UserDataManager.AddItem.
            if (count > 0)
            {
                ret = new UserItemData(GameConfigDataManager.Instance.SharedReward[0], count);
                Singleton<UserDataManager>.Instance.AddItem(GameConfigDataManager.Instance.SharedReward[0], count);
            }
            // The flag is set and saved whether or not an item was given, so later calls today
            // return null.
            m_HadGetSharedReward = true;
            Save();
            return ret;
        }

        #endregion

        #region Store

        /// <summary>
        /// Diamond-store purchases today: row id to count bought.
        /// </summary>
        public Dictionary<int, int> GetCashItemCanBuyCount()
        {
            CheckTime();
            // A copy with plain ints, so callers cannot change the stored counts through it.
            Dictionary<int, int> ret = new Dictionary<int, int>();
            foreach (var pair in m_CashItemBuyCount)
            {
                ret[pair.Key] = pair.Value;
            }
            return ret;
        }

        public void BuyCashItem(int id, int count)
        {
            CheckTime();
            ObscuredInt had;
            // On a missing id, had keeps its default and the new count starts from it. The result
            // is not saved here; it reaches the file with the next Save.
            m_CashItemBuyCount.TryGetValue(id, out had);
            m_CashItemBuyCount[id] = (int)had + count;
        }

        public void SetCashStoreRandomItem(List<int> ids)
        {
            CheckTime();
            // Replaces today's list rather than adding to it; not saved here.
            m_CashStoreRandomItem.Clear();
            for (int i = 0; i < ids.Count; i++)
            {
                m_CashStoreRandomItem.Add(ids[i]);
            }
        }

        public List<ObscuredInt> GetCashStoreRandomItem()
        {
            CheckTime();
            // A copy, so changes by the caller do not reach the stored list.
            return new List<ObscuredInt>(m_CashStoreRandomItem);
        }

        /// <summary>
        /// Today's free uses of a battle item (from the divination card).
        /// </summary>
        public int GetTempItemCount(int itemId)
        {
            CheckTime();
            ObscuredInt count;
            return m_TempItemCount.TryGetValue(itemId, out count) ? (int)count : 0;
        }

        public void UseTempItem(int itemId)
        {
            // Reading through GetTempItemCount runs CheckTime first, so uses from a past day are
            // gone before the decrement.
            int count = GetTempItemCount(itemId);
            if (count > 0)
            {
                // Only a positive count is decreased, so the stored count never goes below 0.
                m_TempItemCount[itemId] = count - 1;
                Save();
            }
        }

        #endregion

        #region HighLevel and Wanted

        public void StartHighLevel(int pool)
        {
            CheckTime();
            // The current count is read through the getter, so a pool not started today goes from
            // 0 to 1.
            m_HighLevelStartTime[pool] = GetHighLevelStartTime(pool) + 1;
            Save();
        }

        /// <summary>
        /// Runs of the high level pool started today.
        /// </summary>
        public int GetHighLevelStartTime(int pool)
        {
            CheckTime();
            ObscuredInt count;
            return m_HighLevelStartTime.TryGetValue(pool, out count) ? (int)count : 0;
        }

        #endregion

        #region Divination

        /// <summary>
        /// True once today's card has been drawn.
        /// </summary>
        public bool IsHadDivCard()
        {
            // The card is not part of the daily data; it expires when its own stamp falls on an
            // earlier day.
            return m_DivCardItemId != 0 && !Singleton<TimeManager>.Instance.IsNewDay(m_DivCardTime);
        }

        /// <summary>
        /// Records today's card; a battle item card gives that many free uses today.
        /// </summary>
        public void SetDivCard(UserItemData card)
        {
            // CheckTime runs first so free uses left over from yesterday are cleared before the
            // card's count is added.
            CheckTime();
            m_DivCardItemId = card.ItemId;
            m_DivCardCount = card.Count;
            m_DivCardTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
            if (card.Data != null && card.Data.ItemType == ItemType.BattleItem)
            {
                // Adds to any uses already there; e.g. 2 left for the item and a card count of 3
                // give 5.
                m_TempItemCount[card.ItemId] = GetTempItemCount(card.ItemId) + (int)card.Count;
            }
            Save();
        }

        /// <summary>
        /// Today's card as text: the item's name and its count (empty without a card).
        /// </summary>
        public void GetDivCardString(out string desc, out string value)
        {
            desc = string.Empty;
            value = string.Empty;
            if (IsHadDivCard())
            {
                ItemData data = ItemDataManager.Instance.GetData(m_DivCardItemId);
                // An item missing from the item data shows its id as text instead of a name.
                desc = data != null ? data.ItemName : m_DivCardItemId.ToString();
                value = m_DivCardCount.ToString();
            }
        }

        #endregion

        #region Friends and Rank

        /// <summary>
        /// Adds the sender of a friend notice as a friend (once).
        /// </summary>
        public void AddFriend(UserNoticeData data)
        {
            // Null notices, notices without a sender and senders who are already friends change
            // nothing.
            if (data == null || string.IsNullOrEmpty(data.FromUDID) || GetFriendInfoByUDID(data.FromUDID) != null)
            {
                return;
            }
            FriendInfo info = new FriendInfo();
            info.UDID = data.FromUDID;
            info.Name = data.NoticeName;
            info.IconIndex = data.FromIconIndex;
            m_Friends.Add(info);
            // The friend scores cache was fetched for the old friend list, so it is emptied and
            // the next query fetches again.
            m_FriendsScore.Clear();
            Save();
        }

        public List<string> GetFriendsUDID()
        {
            List<string> ret = new List<string>();
            for (int i = 0; i < m_Friends.Count; i++)
            {
                ret.Add(m_Friends[i].UDID);
            }
            return ret;
        }

        /// <summary>
        /// The friend with that id, or null when it is not a friend.
        /// </summary>
        public FriendInfo GetFriendInfoByUDID(string udid)
        {
            // First friend whose id matches, compared as plain strings.
            return m_Friends.Find(s => (string)s.UDID == udid);
        }

        /// <summary>
        /// The friends' scores of a level; null until the server has answered (the request is sent here).
        /// </summary>
        public List<FriendScore> GetFriendsScore(int level)
        {
            // Numeric levels are keyed by their text, e.g. level 12 uses "12".
            return GetFriendsScore(level.ToString());
        }

        public List<FriendScore> GetFriendsWantedScore()
        {
            return GetFriendsScore(WANTEDRANKKEY);
        }

        /// <summary>
        /// The world rank of a level; null until the server has answered (the request is sent here).
        /// </summary>
        public List<UserScore> GetRank(int level)
        {
            return GetRank(level.ToString());
        }

        public List<UserScore> GetWantedRank()
        {
            return GetRank(WANTEDRANKKEY);
        }

        /// <summary>
        /// Keeps the friends' scores the server answered.
        /// </summary>
        public void SetFriendsScore(string levelId, List<FriendScore> scores)
        {
            // A null answer is kept as an empty list, so the level counts as answered and no
            // further request is sent for it.
            m_FriendsScore[levelId] = scores ?? new List<FriendScore>();
        }

        /// <summary>
        /// Keeps the world rank the server answered.
        /// </summary>
        public void SetRank(string levelId, List<UserScore> scores)
        {
            // The rank cache is emptied only by ClearData, so an answered level keeps its list
            // until then.
            m_Rank[levelId] = scores ?? new List<UserScore>();
        }

        #endregion

        #region WorldTree

        public WorldTreePlantData GetWorldTreePlant(int index)
        {
            // First plant with that slot index, or null when the slot is empty.
            return m_WorldTreePlant.Find(s => s.Index == index);
        }

        /// <summary>
        /// Plants the item at index; a plant already there is replaced by it and keeps growing from
        /// its start time.
        /// </summary>
        public void InsertWorldTreePlant(int index, int itemId)
        {
            WorldTreePlantData plant = GetWorldTreePlant(index);
            if (plant == null)
            {
                plant = new WorldTreePlantData();
                plant.Index = index;
                plant.StartPlantTime = Singleton<TimeManager>.Instance.GetTimeNow();
                m_WorldTreePlant.Add(plant);
            }
            plant.ItemId = itemId;
            // Cleared even on a replacement, so a ready fruit must be marked again by
            // SetFruitGrowEnd.
            plant.CanGet = false;
            Save();
        }

        public void RemoveWorldTreePlant(int index)
        {
            // Saves only when a plant was actually removed.
            if (m_WorldTreePlant.RemoveAll(s => s.Index == index) > 0)
            {
                Save();
            }
        }

        public void SetFruitGrowEnd(int index)
        {
            WorldTreePlantData plant = GetWorldTreePlant(index);
            // An empty slot is ignored and causes no save.
            if (plant != null)
            {
                plant.CanGet = true;
                Save();
            }
        }

        /// <summary>
        /// Minutes each growing fruit still needs.
        /// </summary>
        public List<int> GetFruitGrowEndTime()
        {
            List<int> ret = new List<int>();
            for (int i = 0; i < m_WorldTreePlant.Count; i++)
            {
                // Plants that are ready or whose time has passed give 0 or less and are left out,
                // so the list can be shorter than the plant list and carries no slot index.
                int left = GetFruitLeftMinutes(m_WorldTreePlant[i]);
                if (left > 0)
                {
                    ret.Add(left);
                }
            }
            return ret;
        }

        public bool IsAnyFruitCanGet()
        {
            for (int i = 0; i < m_WorldTreePlant.Count; i++)
            {
                // A plant counts as ready either by its flag or because its grow time has run out.
                if (m_WorldTreePlant[i].CanGet || GetFruitLeftMinutes(m_WorldTreePlant[i]) <= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A ming fruit can be planted again once the configured hours have passed since the last
        /// one was taken.
        /// </summary>
        public bool IsMingFruitCanPlant()
        {
            // No stamp means no ming fruit has been taken yet, so planting is allowed.
            if (string.IsNullOrEmpty(m_MingFruitTime))
            {
                return true;
            }
            // The negated time left to the stamp is the time since it; e.g. a stamp from 30 hours
            // ago gives 30, which passes a configured 24.
            double hours = -Singleton<TimeManager>.Instance.GetLeftTime((string)m_MingFruitTime).TotalHours;
            return hours >= GameConfigDataManager.Instance.MingFruitCanPlantTime;
        }

        public void AddMingFruitPlantTime()
        {
            // Stamps now and saves, which starts the wait that IsMingFruitCanPlant checks.
            m_MingFruitTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
            Save();
        }

        #endregion

        #region PRIVATE Function

        /// <summary>
        /// Everything here belongs to one day; the divination card, the wanted score and the beat
        /// index are kept.
        /// </summary>
        private void ClearDailyData()
        {
            m_DailyTaskCount.Clear();
            m_DailyTaskReward.Clear();
            m_HadGetSevenDayRewardToday = false;
            m_HadGetSharedReward = false;
            m_CashItemBuyCount.Clear();
            m_CashStoreRandomItem.Clear();
            m_HadRandomCashStore = false;
            m_TempItemCount.Clear();
            m_HighLevelStartTime.Clear();
            m_WantedBuyTime = 0;
            m_WantedStartTime = 0;
        }

        private int GetFruitLeftMinutes(WorldTreePlantData plant)
        {
            // A fruit already marked as ready needs no time.
            if (plant.CanGet)
            {
                return 0;
            }
            ItemData item = ItemDataManager.Instance.GetData(plant.ItemId);
            // An item missing from the item data has a grow time of 0, so its plant counts as
            // ready.
            int growTime = item != null ? item.GetSeedData().GrowTime : 0;
            // The negated time left to the planting moment is the minutes passed since it.
            double passed = -Singleton<TimeManager>.Instance.GetLeftTime(plant.StartPlantTime).TotalMinutes;
            // Rounded up so a partial minute still counts; e.g. 60 minutes to grow with 45.2
            // passed gives 15, with 60.5 passed gives 0, with 61 passed gives -1.
            return (int)Math.Ceiling(growTime - passed);
        }

        private List<FriendScore> GetFriendsScore(string levelId)
        {
            List<FriendScore> ret;
            // On a miss, ret stays null from TryGetValue and that null is returned; the answer
            // arrives later through SetFriendsScore.
            if (!m_FriendsScore.TryGetValue(levelId, out ret))
            {
                // Without an own id or any friend no request is sent, so the result stays null.
                // Each miss before the answer arrives sends another request.
                if (HadUDID() && m_Friends.Count > 0)
                {
                    FetchFriendsScoreCmd cmd = new FetchFriendsScoreCmd();
                    cmd.LevelId = levelId;
                    cmd.Friends = GetFriendsUDID();
                    NetworkManager.Instance.Send(cmd);
                }
            }
            return ret;
        }

        private List<UserScore> GetRank(string levelId)
        {
            List<UserScore> ret;
            // Unlike the friend scores, a miss sends a request without checking for an id.
            if (!m_Rank.TryGetValue(levelId, out ret))
            {
                FetchRankCmd cmd = new FetchRankCmd();
                cmd.LevelId = levelId;
                NetworkManager.Instance.Send(cmd);
            }
            return ret;
        }

        private void Save()
        {
            // Writes the whole info block, not just the field that changed.
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
        }

        #endregion
    }
}

/*
 * Holds a player's currency balances, energy level, claimed-reward records, free-recruit cooldown
 * stamp and pending purchase order ids, all in anti-cheat obscured types, and copies them to and
 * from a SimpleJson JsonObject. ReadFromFile calls ClearData first and then parses each key, and
 * WriteToFile writes the same keys back, so the two must stay in step. Some mutators save the
 * currency data at once through UserDataManager.WriterToFile (pending order ids, the free-call
 * stamp, the one-RMB flag), while the balance adders and most reward records change only memory
 * until something else saves. Sign rewards live in five lists chosen by SignType, and IsHadSign
 * maps the First, Second and Third lists to morning, afternoon and evening. UserDataTypeCompare is
 * an equality comparer for the UserDataType enum.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    public class UserCurrencyData : IUserData
    {
        #region FIELDS

        /// <summary>
        /// JSON key names used by both ReadFromFile and WriteToFile. Changing one of these strings
        /// means values already saved under the old key are no longer read back.
        /// </summary>
        private static readonly ObscuredString ENERGYKEY = "energy";
        private static readonly ObscuredString COINKEY = "coin";
        private static readonly ObscuredString CASHKEY = "cash";
        private static readonly ObscuredString DICASHKEY = "dicash";
        private static readonly ObscuredString LASTNOTICEID = "lastnoticeid";
        private static readonly ObscuredString ENERGYLVKEY = "energylv";
        private static readonly ObscuredString HADGETREWARDKEY = "charreward";
        private static readonly ObscuredString STARREWARDKEY = "starreward";
        private static readonly ObscuredString FIRSIGNREWARDKEY = "firstsign";
        private static readonly ObscuredString SECSIGNREWARDKEY = "secondsign";
        private static readonly ObscuredString THISIGNREWARDKEY = "thirdsign";
        private static readonly ObscuredString TOTALSIGNREWARDKEY = "totalsign";
        private static readonly ObscuredString SEVENDAYREWARDKEY = "sevendayreward";
        private static readonly ObscuredString FIRSTCHARGEKEY = "firstcharge";
        private static readonly ObscuredString RECHARGEACTIVECOUNTKEY = "rechargecount";
        private static readonly ObscuredString RECHARGEACTIVEGETKEY = "rechargeactget";
        private static readonly ObscuredString CODEREWARDKEY = "codereward";
        private static readonly ObscuredString CODEGROUPKEY = "codegroup";
        private static readonly ObscuredString FREECALLTIMEKEY = "freecall";
        private static readonly ObscuredString HADBUYONERMBBUYKEY = "onermb";
        private static readonly ObscuredString UNCHECKORDERKEY = "order";
        private static readonly ObscuredString CALLONECOUNTKEY = "cc";

        /// <summary>
        /// These starting values match what ClearData assigns, so a fresh instance and a cleared
        /// one hold the same state.
        /// </summary>
        private ObscuredInt m_energy = 0;
        private ObscuredInt m_coin = 0;
        private ObscuredInt m_cash = 0;
        private ObscuredInt m_DiCash = 0;
        private ObscuredString m_LastNoticeId = "0";
        /// <summary>
        /// Energy level starts at 1, the same value ClearData and a first-game WriteToFile set.
        /// GetMaxEnergy looks up its energy data by this level.
        /// </summary>
        private ObscuredInt m_EnergyLv = 1;
        /// <summary>
        /// Each of these lists records ids of rewards already claimed. The matching Get/Add methods
        /// add an id only when it is not already present.
        /// </summary>
        private List<ObscuredInt> m_HadGetCharReward = new List<ObscuredInt>();
        private List<ObscuredInt> m_HadGetStarReward = new List<ObscuredInt>();
        private List<ObscuredInt> m_HadGetFirSignReward = new List<ObscuredInt>();
        private List<ObscuredInt> m_HadGetSecSignReward = new List<ObscuredInt>();
        private List<ObscuredInt> m_HadGetThiSignReward = new List<ObscuredInt>();
        private List<ObscuredInt> m_HadGetTotalSignReward = new List<ObscuredInt>();
        private List<ObscuredInt> m_HadGetSevenDayReward = new List<ObscuredInt>();
        private List<ObscuredInt> m_HadGetFirstCharge = new List<ObscuredInt>();
        /// <summary>
        /// Maps a recharge activity id to its accumulated count, which AddChargeActiveCount adds to
        /// and GetChargeAcitveCount reads.
        /// </summary>
        private Dictionary<ObscuredInt, ObscuredInt> m_ReChargeActiveDic = new Dictionary<ObscuredInt, ObscuredInt>();
        private List<ObscuredInt> m_HadGetChargeActiveReward = new List<ObscuredInt>();
        /// <summary>
        /// Redeemed codes are kept as strings, and their group numbers are kept separately in
        /// m_HadGetCodeGroup.
        /// </summary>
        private List<ObscuredString> m_HadGetCodeReward = new List<ObscuredString>();
        private List<ObscuredInt> m_HadGetCodeGroup = new List<ObscuredInt>();
        //活动充值标识
        private ObscuredBool m_HadBuyOneRMBBuy = false;

        //免费抽卡cd
        private ObscuredString m_FreeCallTime;

        //未检查订单
        private List<ObscuredString> m_UnCheckOrderId = new List<ObscuredString>();

        //单次招募计数
        private ObscuredInt m_CallOneCount = 0;
        #endregion

        #region PROPERTY

        /// <summary>
        /// Read-only, so balance changes go through AddEnergy and the other Add methods.
        /// </summary>
        public ObscuredInt Energy
        {
            get
            {
                return m_energy;
            }
        }

        public ObscuredInt Coin
        {
            get
            {
                return m_coin;
            }
        }

        public ObscuredInt Cash
        {
            get
            {
                return m_cash;
            }
        }

        public ObscuredInt DiCash
        {
            get
            {
                return m_DiCash;
            }
        }

        public ObscuredString LastNoticeId
        {
            get
            {
                return m_LastNoticeId;
            }
            set
            {
                m_LastNoticeId = value;
            }
        }

        public ObscuredInt EnergyLv
        {
            get
            {
                return m_EnergyLv;
            }
            set
            {
                m_EnergyLv = value;
            }
        }

        /// <summary>
        /// Returns the live list. Adding to it directly skips the immediate save that
        /// AddUnCheckOrderId performs.
        /// </summary>
        public List<ObscuredString> UnCheckOrderId
        {
            get
            {
                return m_UnCheckOrderId;
            }
        }

        /// <summary>
        /// Exposed as a plain int through the ObscuredInt implicit conversions in both directions.
        /// </summary>
        public int CallOneCount
        {
            get
            {
                return m_CallOneCount;
            }

            set
            {
                m_CallOneCount = value;
            }
        }

        #endregion

        #region PUBLIC Function
        /// <summary>
        /// Clears all state first, so the lists filled by the Analysis helpers start empty instead
        /// of keeping earlier contents. It then reads scalars and collections from their keys. It
        /// returns true in every case.
        /// </summary>
        public bool ReadFromFile(JsonObject data)
        {
            ClearData();
            JsonUtility.TryGetInt(data, ENERGYKEY, out m_energy);
            JsonUtility.TryGetInt(data, COINKEY, out m_coin);
            JsonUtility.TryGetInt(data, CASHKEY, out m_cash);
            JsonUtility.TryGetInt(data, DICASHKEY, out m_DiCash);
            JsonUtility.TryGetString(data, LASTNOTICEID, out m_LastNoticeId);
            JsonUtility.TryGetInt(data, ENERGYLVKEY, out m_EnergyLv);
            JsonUtility.TryGetString(data, FREECALLTIMEKEY, out m_FreeCallTime);
            JsonUtility.TryGetBool(data, HADBUYONERMBBUYKEY, out m_HadBuyOneRMBBuy);
            JsonUtility.TryGetInt(data, CALLONECOUNTKEY, out m_CallOneCount);
            JsonUtility.AnalysisIntList(data, HADGETREWARDKEY, m_HadGetCharReward);
            JsonUtility.AnalysisIntList(data, STARREWARDKEY, m_HadGetStarReward);
            JsonUtility.AnalysisIntList(data, FIRSIGNREWARDKEY, m_HadGetFirSignReward);
            JsonUtility.AnalysisIntList(data, SECSIGNREWARDKEY, m_HadGetSecSignReward);
            JsonUtility.AnalysisIntList(data, THISIGNREWARDKEY, m_HadGetThiSignReward);
            JsonUtility.AnalysisIntList(data, TOTALSIGNREWARDKEY, m_HadGetTotalSignReward);
            JsonUtility.AnalysisIntList(data, SEVENDAYREWARDKEY, m_HadGetSevenDayReward);
            JsonUtility.AnalysisIntList(data, FIRSTCHARGEKEY, m_HadGetFirstCharge);
            JsonUtility.AnalysisIntDic(data, RECHARGEACTIVECOUNTKEY, m_ReChargeActiveDic);
            JsonUtility.AnalysisIntList(data, RECHARGEACTIVEGETKEY, m_HadGetChargeActiveReward);
            JsonUtility.AnalysisStringList(data, CODEREWARDKEY, m_HadGetCodeReward);
            JsonUtility.AnalysisIntList(data, CODEGROUPKEY, m_HadGetCodeGroup);
            JsonUtility.AnalysisStringList(data, UNCHECKORDERKEY, m_UnCheckOrderId);
            return true;
        }

        /// <summary>
        /// On a player's first game it sets energy level 1, fills energy to that level's maximum
        /// and starts the free-call cooldown from now, all before writing anything, so the first
        /// save already holds them. The level must be set before GetMaxEnergy because that lookup
        /// uses m_EnergyLv. The casts turn obscured values into plain ones for the JSON.
        /// </summary>
        public void WriteToFile(JsonObject data)
        {
            if (Singleton<UserDataManager>.Instance.IsPlayerFirstInGame)
            {
                m_EnergyLv = 1;
                m_energy = GetMaxEnergy();
                m_FreeCallTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
            }
            data.Add(ENERGYKEY, (int)m_energy);
            data.Add(COINKEY, (int)m_coin);
            data.Add(CASHKEY, (int)m_cash);
            data.Add(DICASHKEY, (int)m_DiCash);
            data.Add(LASTNOTICEID, (string)m_LastNoticeId);
            data.Add(ENERGYLVKEY, (int)m_EnergyLv);
            data.Add(FREECALLTIMEKEY, (string)m_FreeCallTime);
            data.Add(HADBUYONERMBBUYKEY, (bool)m_HadBuyOneRMBBuy);
            data.Add(CALLONECOUNTKEY, (int)m_CallOneCount);
            data.Add(HADGETREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetCharReward));
            data.Add(STARREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetStarReward));
            data.Add(FIRSIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetFirSignReward));
            data.Add(SECSIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetSecSignReward));
            data.Add(THISIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetThiSignReward));
            data.Add(TOTALSIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetTotalSignReward));
            data.Add(SEVENDAYREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetSevenDayReward));
            data.Add(FIRSTCHARGEKEY, JsonUtility.AddListToJsonArray(m_HadGetFirstCharge));
            data.Add(RECHARGEACTIVECOUNTKEY, JsonUtility.AddDicToJsonObject(m_ReChargeActiveDic));
            data.Add(RECHARGEACTIVEGETKEY, JsonUtility.AddListToJsonArray(m_HadGetChargeActiveReward));
            data.Add(CODEREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetCodeReward));
            data.Add(CODEGROUPKEY, JsonUtility.AddListToJsonArray(m_HadGetCodeGroup));
            data.Add(UNCHECKORDERKEY, JsonUtility.AddListToJsonArray(m_UnCheckOrderId));
        }

        //清除存档
        public void ClearData()
        {
            // Returns every field to its starting value. An empty free-call stamp makes
            // IsFreeCallReady report ready. m_UnCheckOrderId is not cleared here.
            m_energy = 0;
            m_coin = 0;
            m_cash = 0;
            m_DiCash = 0;
            m_LastNoticeId = "0";
            m_EnergyLv = 1;
            m_HadGetCharReward.Clear();
            m_HadGetStarReward.Clear();
            m_HadGetFirSignReward.Clear();
            m_HadGetSecSignReward.Clear();
            m_HadGetThiSignReward.Clear();
            m_HadGetTotalSignReward.Clear();
            m_HadGetSevenDayReward.Clear();
            m_HadGetFirstCharge.Clear();
            m_ReChargeActiveDic.Clear();
            m_HadGetChargeActiveReward.Clear();
            m_HadGetCodeReward.Clear();
            m_HadGetCodeGroup.Clear();
            m_FreeCallTime = string.Empty;
            m_HadBuyOneRMBBuy = false;
            m_CallOneCount = 0;
        }

        /// <summary>
        /// Saves the currency data right after adding, so the order id is written out without
        /// waiting for another save. The same id can be added more than once.
        /// </summary>
        public void AddUnCheckOrderId(string orderid)
        {
            m_UnCheckOrderId.Add(orderid);
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
        }

        /// <summary>
        /// List.Remove drops only the first matching id. The currency data is saved only when
        /// something was actually removed, and the return value says whether it was.
        /// </summary>
        public bool RemoveUnCheckOrderId(ObscuredString orderid)
        {
            bool ret = false;
            if (m_UnCheckOrderId.Remove(orderid))
            {
                ret = true;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
            }
            return ret;
        }

        public bool IsCharRewardHadGet(int id)
        {
            // Membership test only; it does not record anything.
            return m_HadGetCharReward.Contains(id);
        }

        /// <summary>
        /// Records the id and sends the analytics event only the first time that id is claimed.
        /// Nothing is saved here.
        /// </summary>
        public void GetCharReward(int rewardid)
        {
            if (!m_HadGetCharReward.Contains(rewardid))
            {
                m_HadGetCharReward.Add(rewardid);
                Singleton<GameAnalysisManager>.Instance.SendGetCharRewardEvent(rewardid);
            }
        }

        /// <summary>
        /// Same pattern as GetCharReward, with a star-quest analytics event.
        /// </summary>
        public void GetStarReward(int rewardid)
        {
            if (!m_HadGetStarReward.Contains(rewardid))
            {
                m_HadGetStarReward.Add(rewardid);
                Singleton<GameAnalysisManager>.Instance.SendStarQuestGetEvent(rewardid);
            }
        }

        public bool IsStarRewardHadGet(int id)
        {
            return m_HadGetStarReward.Contains(id);
        }

        /// <summary>
        /// Number of distinct star reward ids recorded, as long as they were only added through
        /// GetStarReward.
        /// </summary>
        public int GetStarRewardCount()
        {
            return m_HadGetStarReward.Count;
        }

        /// <summary>
        /// Picks the list for the given sign type and tests membership. Any SignType value not
        /// listed here yields false.
        /// </summary>
        public bool IsSignRewardGet(int id, UI.SignType type)
        {
            bool _ret = false;
            switch (type)
            {
                case UI.SignType.First:
                    {
                        _ret = m_HadGetFirSignReward.Contains(id);
                    }
                    break;
                case UI.SignType.Second:
                    {
                        _ret = m_HadGetSecSignReward.Contains(id);
                    }
                    break;
                case UI.SignType.Third:
                    {
                        _ret = m_HadGetThiSignReward.Contains(id);
                    }
                    break;
                case UI.SignType.Total:
                    {
                        _ret = m_HadGetTotalSignReward.Contains(id);
                    }
                    break;
                case UI.SignType.SevenDay:
                    {
                        _ret = m_HadGetSevenDayReward.Contains(id);
                    } break;
            }
            return _ret;
        }


        /// <summary>
        /// Counts distinct sign-day ids from the First, Second and Third lists whose sign data date
        /// is in the same month as time. Total and SevenDay claims are not counted. Example: day 5
        /// claimed in First and Second and day 6 in Third, all in that month, gives a count of 2,
        /// because the Contains check keeps day 5 once.
        /// </summary>
        public int GetSignCountInMonth(DateTime time)
        {
            List<int> signidlist = new List<int>();
            for (int i = 0; i < m_HadGetFirSignReward.Count; i++)
            {
                // The sign data entry supplies the calendar date for the stored id. The lists
                // themselves hold only ids.
                var data = SignDataManager.Instance.GetSafeData(m_HadGetFirSignReward[i]);
                if (GameUtility.IsDateSameMonth(data.DateTime, time))
                {
                    signidlist.Add(m_HadGetFirSignReward[i]);
                }
            }
            for (int i = 0; i < m_HadGetSecSignReward.Count; i++)
            {
                var data = SignDataManager.Instance.GetSafeData(m_HadGetSecSignReward[i]);
                if (GameUtility.IsDateSameMonth(data.DateTime, time)
                    && !signidlist.Contains(m_HadGetSecSignReward[i]))
                {
                    signidlist.Add(m_HadGetSecSignReward[i]);
                }
            }
            for (int i = 0; i < m_HadGetThiSignReward.Count; i++)
            {
                var data = SignDataManager.Instance.GetSafeData(m_HadGetThiSignReward[i]);
                if (GameUtility.IsDateSameMonth(data.DateTime, time)
                    && !signidlist.Contains(m_HadGetThiSignReward[i]))
                {
                    signidlist.Add(m_HadGetThiSignReward[i]);
                }
            }
            return signidlist.Count;
        }

        /// <summary>
        /// Adds the id to the list for its type only when it is absent. Only the SevenDay branch
        /// saves anything, and what it saves is the info data.
        /// </summary>
        public void GetSignReward(int id, UI.SignType type)
        {
            switch (type)
            {
                case UI.SignType.First:
                    {
                        if (!m_HadGetFirSignReward.Contains(id))
                        {
                            m_HadGetFirSignReward.Add(id);
                        }
                    }
                    break;
                case UI.SignType.Second:
                    {
                        if (!m_HadGetSecSignReward.Contains(id))
                        {
                            m_HadGetSecSignReward.Add(id);
                        }
                    }
                    break;
                case UI.SignType.Third:
                    {
                        if (!m_HadGetThiSignReward.Contains(id))
                        {
                            m_HadGetThiSignReward.Add(id);
                        }
                    }
                    break;
                case UI.SignType.Total:
                    {
                        if (!m_HadGetTotalSignReward.Contains(id))
                        {
                            m_HadGetTotalSignReward.Add(id);
                        }
                    }
                    break;
                case UI.SignType.SevenDay:
                    {
                        // The today flag is set even when this id was already recorded.
                        // IsSevenDayRewardCanGet then returns false for the rest of the day.
                        Singleton<UserDataManager>.Instance.UserInfoData.HadGetSevenDayRewardToady = true;
                        if (!m_HadGetSevenDayReward.Contains(id))
                        {
                            m_HadGetSevenDayReward.Add(id);
                            // This writes InfoData, where the today flag lives. The new id in
                            // m_HadGetSevenDayReward is only in memory until the currency data is
                            // saved elsewhere.
                            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns 0 when no energy-level data exists for the current m_EnergyLv.
        /// </summary>
        public int GetMaxEnergy()
        {
            int _ret = 0;
            // The lookup key is the current energy level, so changing EnergyLv changes the result.
            var data = EnergyLvDataManager.Instance.GetData(m_EnergyLv);
            if (data != null)
            {
                _ret = data.MaxEnergy;
            }
            return _ret;
        }

        /// <summary>
        /// Returns true when today's sign reward for the current time slot has not been claimed
        /// yet. It returns false when there is no sign data for today.
        /// </summary>
        public bool IsHadSign()
        {
            bool _ret = false;
            DateTime timenow = Singleton<TimeManager>.Instance.GetTimeNow();
            var data = SignDataManager.Instance.GetTodaySigeData(timenow);
            if (data != null)
            {
                // Slots are hours 0 to 11 for First, 12 to 17 for Second, and 18 to 23 for Third.
                // Example: at 14:30 it checks the Second list for today's id.
                if (timenow.Hour < 12)
                {
                    if (!IsSignRewardGet(data.Id, UI.SignType.First))
                    {
                        _ret = true;
                    }
                }
                else if (timenow.Hour >= 12 && timenow.Hour < 18)
                {
                    if (!IsSignRewardGet(data.Id, UI.SignType.Second))
                    {
                        _ret = true;
                    }
                }
                else if (!IsSignRewardGet(data.Id, UI.SignType.Third))
                {
                    _ret = true;
                }
            }
            return _ret;
        }

        /// <summary>
        /// No bounds check, so a negative count lowers the balance and nothing stops it from going
        /// below zero.
        /// </summary>
        public void AddCash(int count)
        {
            m_cash += count;
        }

        public void AddCoin(int count)
        {
            m_coin += count;
        }

        public void AddEnergy(int count)
        {
            m_energy += count;
        }

        public void AddDivCash(int count)
        {
            m_DiCash += count;
        }

        /// <summary>
        /// Reports the coin balance as this object's progress value.
        /// </summary>
        public int Progress
        {
            get
            {
                return m_coin;
            }
        }

        /// <summary>
        /// True once seven or more ids have been recorded.
        /// </summary>
        public bool HadSevenDayRewardAllGet()
        {
            bool _ret = false;
            if (m_HadGetSevenDayReward.Count >= 7)
            {
                _ret = true;
            }
            return _ret;
        }

        /// <summary>
        /// True only when fewer than seven seven-day rewards are recorded and today's flag in the
        /// user info data is still unset.
        /// </summary>
        public bool IsSevenDayRewardCanGet()
        {
            bool _ret = false;
            if (!HadSevenDayRewardAllGet())
            {
                _ret = !Singleton<UserDataManager>.Instance.UserInfoData.HadGetSevenDayRewardToady;
            }
            return _ret;
        }

        /// <summary>
        /// Records the id once. The currency data is not saved here.
        /// </summary>
        public void AddFirstCharge(int id)
        {
            if (!m_HadGetFirstCharge.Contains(id))
            {
                m_HadGetFirstCharge.Add(id);
            }
        }

        /// <summary>
        /// The inverse of membership: true while the id has not been recorded by AddFirstCharge.
        /// </summary>
        public bool IsFirstCharge(int id)
        {
            return !m_HadGetFirstCharge.Contains(id);
        }

        /// <summary>
        /// Adds to an existing total or starts a new one. Example: adding 3 and then 5 for the same
        /// id stores 8.
        /// </summary>
        public void AddChargeActiveCount(int id, int count)
        {
            if (m_ReChargeActiveDic.ContainsKey(id))
            {
                m_ReChargeActiveDic[id] += (ObscuredInt)count;
            }
            else
            {
                m_ReChargeActiveDic[id] = count;
            }
        }

        /// <summary>
        /// Unknown ids read as 0 instead of throwing.
        /// </summary>
        public int GetChargeAcitveCount(int id)
        {
            int _ret = 0;
            if (m_ReChargeActiveDic.ContainsKey(id))
            {
                _ret = m_ReChargeActiveDic[id];
            }
            return _ret;
        }

        /// <summary>
        /// Records a claimed recharge-activity reward once. The currency data is not saved here.
        /// </summary>
        public void AddChargeActiveGet(int id)
        {
            if (!m_HadGetChargeActiveReward.Contains(id))
            {
                m_HadGetChargeActiveReward.Add(id);
            }
        }

        public bool IsChargeActiveGet(int id)
        {
            return m_HadGetChargeActiveReward.Contains(id);
        }
        public bool IsCodeRewardGet(string rewardcode)
        {
            return m_HadGetCodeReward.Contains(rewardcode);
        }

        public bool IsCodeGroupGet(int group)
        {
            return m_HadGetCodeGroup.Contains(group);
        }

        /// <summary>
        /// The code and its group are recorded separately. Each is added only if absent, so a new
        /// code in an already-used group adds just the code.
        /// </summary>
        public void AddCodeReward(string rewardcode, int group)
        {
            if (!m_HadGetCodeReward.Contains(rewardcode))
            {
                m_HadGetCodeReward.Add(rewardcode);
            }

            if (!m_HadGetCodeGroup.Contains(group))
            {
                m_HadGetCodeGroup.Add(group);
            }
        }

        /// <summary>
        /// Stamps the current time, saves the currency data, and then refreshes the free-call
        /// marker in the UI so it reflects the new cooldown.
        /// </summary>
        public void SetFreeCallTime()
        {
            m_FreeCallTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
            Singleton<UI.GameUIManager>.Instance.RefreshNewMask(UI.NewMaskType.FreeCall);
        }

        /// <summary>
        /// With no stamp, the call is ready. Otherwise GetLeftTime's span is negated and compared
        /// in hours with the configured FreeCallTime. Example: if GetLeftTime returns minus 3 hours
        /// and the config value is 4, then 3 &lt; 4 and the result is not ready.
        /// </summary>
        public bool IsFreeCallReady()
        {
            bool _ret = true;
            if (!string.IsNullOrEmpty(m_FreeCallTime))
            {
                if (-Singleton<TimeManager>.Instance.GetLeftTime(m_FreeCallTime).TotalHours < GameConfigDataManager.Instance.FreeCallTime)
                {
                    _ret = false;
                }
            }
            return _ret;
        }

        /// <summary>
        /// Returns a zero TimeSpan when no stamp is stored. Otherwise it passes on TimeManager's
        /// span unchanged.
        /// </summary>
        public TimeSpan GetFreeCallLeftTime()
        {
            TimeSpan ret = new TimeSpan();
            if (!string.IsNullOrEmpty(m_FreeCallTime))
            {
                ret = Singleton<TimeManager>.Instance.GetLeftTime(m_FreeCallTime);
            }
            return ret;
        }

        /// <summary>
        /// Sets the flag and saves the currency data right away.
        /// </summary>
        public void OneRMBHadBuy()
        {
            m_HadBuyOneRMBBuy = true;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
        }

        public bool IsOneRMBHadBuy()
        {
            return m_HadBuyOneRMBBuy;
        }

        #endregion
    }

    /// <summary>
    /// Compares UserDataType values directly and hashes them by their integer value, so equal enum
    /// values always share a hash code.
    /// </summary>
    public class UserDataTypeCompare : IEqualityComparer<UserDataType>
    {
        public bool Equals(UserDataType x, UserDataType y)
        {
            return x == y;
        }

        public int GetHashCode(UserDataType obj)
        {
            return (int)obj;
        }
    }
}

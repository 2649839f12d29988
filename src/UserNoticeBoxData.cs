/*
 * Keeps the player's notices in two capped inbox lists, one for system notices and one for friend
 * notices, plus one optional game announcement, and saves and loads them as JSON. ReadFromFile
 * rebuilds the lists from a saved object and drops any notice whose expiry has already passed;
 * WriteToFile writes the same keys back. AddNotice, ReadNotice, DelMessage and GetAttachMent find
 * entries by NoticeId and pick a box from the notice type, and most of them refresh the matching
 * new-message marker through GameUIManager. GetGameNotice hands out the announcement at most once
 * every 12 hours unless forced, and records and saves the show time each time it does. A running
 * counter, saved with the rest, supplies friend message ids.
 */
namespace Garvibex
{
    using System;
    using System.Collections.Generic;
    using PelviRio;
    using CodeStage.AntiCheat.ObscuredTypes;
    using SimpleJson;
    using Garvibex.UI;

    /// <summary>
    /// 通知盒子数据类，该类负责所有关于通知盒子内容的封装
    /// </summary>
    public class UserNoticeBoxData : IUserData
    {
        /// <summary>
        /// Json文件标记，系统通知盒子
        /// </summary>
        private static readonly ObscuredString SYSTEMKEY = "systembox";
        /// <summary>
        /// Json文件标记，好友通知盒子
        /// </summary>
        private static readonly ObscuredString FRIENDKEY = "friendbox";
        /// <summary>
        /// Json文件标记，游戏公告通知
        /// </summary>
        private static readonly ObscuredString GAMENOTICEKEY = "game";
        /// <summary>
        /// 好友通知计数器标记
        /// </summary>
        private static readonly ObscuredString FRIENDIDINDEXKEY = "friendidindex";
        /// <summary>
        /// 最近的提醒玩家显示游戏公告的时间
        /// </summary>
        private static readonly ObscuredString LASTSHOWGAMENOTICETIMEKEY = "gametime";
        /// <summary>
        /// 游戏公告
        /// </summary>
        private UserNoticeData m_GameNotice;
        /// <summary>
        /// 系统通知盒
        /// </summary>
        private List<UserNoticeData> m_SystemBox = new List<UserNoticeData>();
        /// <summary>
        /// 好友通知盒
        /// </summary>
        private List<UserNoticeData> m_FriendBox = new List<UserNoticeData>();
        /// <summary>
        /// 好友通知计数器，每次增1
        /// </summary>
        private ObscuredInt m_FriendIdIndex = 0;
        /// <summary>
        /// 记录最近一次显示游戏公告的时间
        /// </summary>
        private ObscuredString m_LastShowGameNoticeTime = string.Empty;
        /// <summary>
        /// 消息盒子最大消息数量限制
        /// </summary>
        private int m_MaxBoxCount = 100;

        /// <summary>
        /// 获取通知盒子中消息数量
        /// </summary>
        public int Progress
        {
            get
            {
                // Only the two boxes are counted. The game announcement is not included, so empty
                // boxes with a pending announcement still report 0.
                return m_SystemBox.Count + m_FriendBox.Count;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserNoticeBoxData()
        {
        }

        /// <summary>
        /// 清空通知盒内所有消息
        /// </summary>
        public void ClearData()
        {
            // Only the two boxes and the friend id counter are reset. The game announcement and
            // its last-shown time keep their values, so ReadFromFile leaves an earlier
            // announcement in place when the saved object has no game key.
            m_SystemBox.Clear();
            m_FriendBox.Clear();
            m_FriendIdIndex = 0;
        }

        /// <summary>
        /// 从Json文件读取用户通知盒子数据
        /// </summary>
        /// <param name="data">Json文件</param>
        /// <returns></returns>
        public bool ReadFromFile(JsonObject data)
        {
            // Clearing first makes a load replace the current boxes instead of merging into them.
            ClearData();
            System.Object _systemData = null;
            System.Object _friendData = null;
            data.TryGetValue(SYSTEMKEY, out _systemData);
            data.TryGetValue(FRIENDKEY, out _friendData);

            // The counter is read with 0 passed as the fallback value, and the last-shown time is
            // read as a plain string.
            JsonUtility.TryGetInt(data, FRIENDIDINDEXKEY, out m_FriendIdIndex, 0);
            JsonUtility.TryGetString(data, LASTSHOWGAMENOTICETIMEKEY, out m_LastShowGameNoticeTime);

            if (_systemData != null)
            {
                // The saved value is cast directly to List<object>, and each element to
                // JsonObject. A value of any other shape throws InvalidCastException instead of
                // being skipped.
                var _list = (List<object>)_systemData;

                if (_list != null)
                {
                    for (int i = 0; i < _list.Count; ++i)
                    {
                        JsonObject _baseData = (JsonObject)_list[i];
                        UserNoticeData _data = new UserNoticeData();

                        _data.ReadFromFile(_baseData);

                        // A notice is kept only when the span from GetLeftTime for its expiry
                        // stamp has positive TotalHours. That span is stored in InvalidTime. For
                        // example, a span of 3 hours is kept and a span of -1 hour is dropped, so
                        // expired notices disappear from the next save.
                        TimeSpan _span = Singleton<TimeManager>.Instance.GetLeftTime(_data.NoticeInvalidTimeStamp);
                        if (_span.TotalHours > 0)
                        {
                            _data.InvalidTime = _span;
                            m_SystemBox.Add(_data);
                        }
                    }
                }
            }

            if (_friendData != null)
            {
                var _list = (List<object>)_friendData;

                if (_list != null)
                {
                    for (int i = 0; i < _list.Count; ++i)
                    {
                        JsonObject _baseData = (JsonObject)_list[i];
                        UserNoticeData _data = new UserNoticeData();

                        _data.ReadFromFile(_baseData);

                        // The friend box gets the same expiry filtering as the system box.
                        TimeSpan _span = Singleton<TimeManager>.Instance.GetLeftTime(_data.NoticeInvalidTimeStamp);
                        if (_span.TotalHours > 0)
                        {
                            _data.InvalidTime = _span;
                            m_FriendBox.Add(_data);
                        }
                    }
                }
            }

            System.Object _gameData = null;
            data.TryGetValue(GAMENOTICEKEY, out _gameData);

            if (_gameData != null)
            {
                m_GameNotice = new UserNoticeData();
                m_GameNotice.ReadFromFile((JsonObject)_gameData);

                TimeSpan _span = Singleton<TimeManager>.Instance.GetLeftTime(m_GameNotice.NoticeInvalidTimeStamp);
                // The announcement is loaded the same way but set back to null once its span is
                // zero or negative.
                if (_span.TotalHours <= 0)
                {
                    m_GameNotice = null;
                }
            }

            // Success is always reported. Missing keys just leave the boxes empty.
            return true;
        }

        /// <summary>
        /// 将用户通知盒子数据存入Json文件
        /// </summary>
        /// <param name="data">Json文件</param>
        public void WriteToFile(JsonObject data)
        {
            // Both arrays are written even when they are empty, so a file produced here always
            // contains both box keys for ReadFromFile.
            JsonArray _systemJsonArray = new JsonArray();
            foreach (var noticedata in m_SystemBox)
            {
                JsonObject _noticeData = new JsonObject();
                noticedata.WriteToFile(_noticeData);
                _systemJsonArray.Add(_noticeData);
            }

            data.Add(SYSTEMKEY.ToString(), _systemJsonArray);

            JsonArray _friendJsonArray = new JsonArray();
            foreach (var friendData in m_FriendBox)
            {
                JsonObject _noticeData = new JsonObject();
                friendData.WriteToFile(_noticeData);
                _friendJsonArray.Add(_noticeData);
            }

            data.Add(FRIENDKEY.ToString(), _friendJsonArray);
            data.Add(FRIENDIDINDEXKEY.ToString(), (int)m_FriendIdIndex);
            // The last-shown time is saved as a string, which is empty when the current
            // announcement has not been shown yet.
            data.Add(LASTSHOWGAMENOTICETIMEKEY.ToString(), (string)m_LastShowGameNoticeTime);

            // The game key is left out when there is no announcement. ReadFromFile then finds no
            // key and does not create one.
            if (m_GameNotice != null)
            {
                data.Add(GAMENOTICEKEY.ToString(), JsonUtility.AddTToJsonObject(m_GameNotice));
            }
        }

        /// <summary>
        /// 获取对应类型的系统消息盒子数据
        /// </summary>
        /// <param name="type">系统消息类型</param>
        /// <returns></returns>
        public List<UserNoticeData> GetDataByType(NoticeType type)
        {
            // A new list holding the same notice objects is returned. Callers can reorder or
            // remove items without touching the box, but changes to a notice itself still reach
            // the stored data. Any type other than SystemNotice or FriendsNotice gives an empty
            // list.
            var _datas = new List<UserNoticeData>();
            if (type == NoticeType.SystemNotice)
            {
                _datas.AddRange(m_SystemBox);
            }
            else if (type == NoticeType.FriendsNotice)
            {
                _datas.AddRange(m_FriendBox);
            }

            return _datas;
        }

        /// <summary>
        /// 清空好友消息
        /// </summary>
        public void ClearFriendsNotice()
        {
            m_FriendBox.Clear();
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="data">消息数据</param>
        public void AddNotice(UserNoticeData data)
        {
            bool _isSystemType = false;

            List<UserNoticeData> _currentList = new List<UserNoticeData>();
            // SystemNotice, BonusNotice and ResetLevelNotice go to the system box, and the five
            // friend-related types go to the friend box. Any other type leaves _currentList as the
            // local empty list, so the notice is not kept in either box.
            if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice
                || data.NoticeType == NoticeType.ResetLevelNotice)
            {
                _isSystemType = true;
                _currentList = m_SystemBox;
            }
            else if (data.NoticeType == NoticeType.SendEnergyNotice || data.NoticeType == NoticeType.AddFriendNotice
                || data.NoticeType == NoticeType.RequestUnLockNotice || data.NoticeType == NoticeType.RequestEnergyNotice
                || data.NoticeType == NoticeType.RespondUnLockNotice)
            {
                _currentList = m_FriendBox;
            }

            // When a notice with the same NoticeId is already in the chosen box, nothing happens
            // at all, including the marker refresh.
            if (!_currentList.Exists(s => { if (s.NoticeId == data.NoticeId) { return true; }else{ return false; } }))
            {
                // The newest notice sits at index 0, so trimming removes from the end, where the
                // oldest notices are. With a full box of 100, the loop runs once (0 <= 0) and
                // leaves 99, and the insert below brings the count back to 100. The bound re-reads
                // Count after every removal.
                if (_currentList.Count >= m_MaxBoxCount)
                {
                    for (int i = 0; i <= _currentList.Count - m_MaxBoxCount; ++i)
                    {
                        _currentList.RemoveAt(_currentList.Count - 1);
                    }
                }

                _currentList.Insert(0, data);

                if (_isSystemType)
                {
                    Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.SystemNotice, true);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.FriendNotice, true);
                }
            }
        }

        /// <summary>
        /// 设置游戏公告
        /// </summary>
        /// <param name="data"></param>
        public void SetGameNotice(UserNoticeData data)
        {
            // Clearing the last-shown time lets the next GetGameNotice call return the new
            // announcement at once, without waiting out the 12-hour gap.
            m_GameNotice = data;
            m_LastShowGameNoticeTime = string.Empty;
        }

        /// <summary>
        /// 获取游戏公告
        /// </summary>
        /// <param name="force">是否强制获取</param>
        /// <returns>游戏公告</returns>
        public UserNoticeData GetGameNotice(bool force)
        {
            // The result is null when there is no announcement or it was shown too recently. A
            // non-null result means the show time was just updated and saved.
            UserNoticeData _data = null;

            if (m_GameNotice != null)
            {

                // An empty time means the announcement has not been shown since it was set.
                // Passing force skips the interval check.
                if (string.IsNullOrEmpty(m_LastShowGameNoticeTime) || force)
                {
                    _data = m_GameNotice;
                    m_LastShowGameNoticeTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                }
                else
                {
                    // For a stamp in the past, GetLeftTime gives a negative span, so negating
                    // TotalHours gives the hours that have passed, and the value compared with 12
                    // is in hours. Example: a show 13 hours ago gives a span of -13 and a value of
                    // 13, so the announcement is returned again; a show 5 hours ago gives 5, so
                    // the result is null.
                    TimeSpan _span = Singleton<TimeManager>.Instance.GetLeftTime(m_LastShowGameNoticeTime);

                    double _durationSecond = -_span.TotalHours;

                    if (_durationSecond > 12)
                    {
                        _data = m_GameNotice;
                        m_LastShowGameNoticeTime = Singleton<TimeManager>.Instance.GetTimeNowStamp();

                        // The new show time is saved right away, so the 12-hour interval still
                        // holds after the save file is reloaded.
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                    }
                }

            }

            return _data;
        }

        /// <summary>
        /// 判断游戏公告是否存在
        /// </summary>
        /// <returns>判断结果</returns>
        public bool HadGameNotice()
        {
            return m_GameNotice != null;
        }

        /// <summary>
        /// 获取消息所携带的附件，若附件存在，则会清空消息中附件数据
        /// </summary>
        /// <param name="data">消息数据</param>
        /// <returns>消息附件列表</returns>
        public List<UserItemData> GetAttachMent(UserNoticeData data)
        {
            List<UserItemData> _datas = new List<UserItemData>();
            if (data != null)
            {
                List<UserNoticeData> _currentList = new List<UserNoticeData>();
                // Only SystemNotice and BonusNotice are looked up, and only in the system box.
                // Other types, ResetLevelNotice included, give an empty list, and so does a null
                // argument.
                if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice)
                {
                    _currentList = m_SystemBox;
                }

                for (int i = 0; i < _currentList.Count; ++i)
                {
                    if (_currentList[i].NoticeId == data.NoticeId)
                    {
                        // The attachments are copied out before the stored list is cleared, so the
                        // caller keeps them while a second call for the same notice returns
                        // nothing.
                        _datas.AddRange(_currentList[i].AttachMent);
                        _currentList[i].AttachMent.Clear();
                        break;
                    }
                }
            }
            return _datas;
        }

        /// <summary>
        /// 阅读消息数据
        /// </summary>
        /// <param name="data">消息数据</param>
        public void ReadNotice(UserNoticeData data)
        {
            if (data != null)
            {
                bool _isSystemRead = false;
                List<UserNoticeData> _currentList = new List<UserNoticeData>();
                // Boxes are chosen by type the same way as in AddNotice, and only the first
                // matching notice is marked as read.
                if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType == NoticeType.BonusNotice
                    || data.NoticeType == NoticeType.ResetLevelNotice)
                {
                    _isSystemRead = true;
                    _currentList = m_SystemBox;
                }
                else if (data.NoticeType == NoticeType.AddFriendNotice || data.NoticeType == NoticeType.RequestEnergyNotice
                || data.NoticeType == NoticeType.RequestUnLockNotice || data.NoticeType == NoticeType.RespondUnLockNotice
                || data.NoticeType == NoticeType.SendEnergyNotice)
                {
                    _currentList = m_FriendBox;
                }

                for (int i = 0; i < _currentList.Count; ++i)
                {
                    if (_currentList[i].NoticeId == data.NoticeId)
                    {
                        _currentList[i].IsRead = true;
                        break;
                    }
                }

                // The marker is refreshed even when no notice matched. Types outside both groups
                // refresh the friend marker.
                if (_isSystemRead)
                {
                    Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.SystemNotice);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.FriendNotice);
                }
            }

        }

        /// <summary>
        /// 获取新消息Id
        /// </summary>
        /// <returns>整体消息号</returns>
        public int GetFriendsMessageId()
        {
            // The counter is incremented before it is returned, so the first id after ClearData is
            // 1. WriteToFile saves the counter, so ids keep rising across loads.
            m_FriendIdIndex = m_FriendIdIndex + 1;
            return m_FriendIdIndex;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="noticeId">消息ID</param>
        /// <returns>删除结果</returns>
        public bool DelMessage(string noticeId)
        {
            bool _findResult = false;
            bool _isSystemDel = false;
            // The friend box is searched first, and the system box only when no friend notice has
            // that id. NoticeId is compared with string ==, so a match must be exact, including
            // letter case.
            for (int i = 0; i < m_FriendBox.Count; ++i)
            {
                var _data = m_FriendBox[i];
                if (_data.NoticeId == noticeId)
                {
                    _findResult = true;
                    m_FriendBox.RemoveAt(i);
                    break;
                }
            }

            if (!_findResult)
            {
                for (int i = 0; i < m_SystemBox.Count; ++i)
                {
                    var _data = m_SystemBox[i];
                    if (_data.NoticeId == noticeId)
                    {
                        _findResult = true;
                        _isSystemDel = true;
                        m_SystemBox.RemoveAt(i);
                        break;
                    }
                }
            }

            // When nothing was found, or when a friend notice was removed, the friend marker is
            // the one refreshed.
            if (_isSystemDel)
            {
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.SystemNotice);
            }
            else
            {
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.FriendNotice);
            }

            return _findResult;
        }

        /// <summary>
        /// 判断是否存在新的系统消息
        /// </summary>
        /// <returns>判断结果</returns>
        public bool HadNewSystemNotice()
        {
            // The result is true as soon as one unread system notice is found; an empty box gives
            // false.
            bool _result = false;
            for (int i = 0; i < m_SystemBox.Count; ++i)
            {
                if (!m_SystemBox[i].IsRead)
                {
                    _result = true;
                    break;
                }
            }
            return _result;
        }

        /// <summary>
        /// 判断是否存在新的好友消息
        /// </summary>
        /// <returns>判断结果</returns>
        public bool HadNewFriendNotice()
        {
            // Same check as HadNewSystemNotice, run over the friend box.
            bool _result = false;
            for (int i = 0; i < m_FriendBox.Count; ++i)
            {
                if (!m_FriendBox[i].IsRead)
                {
                    _result = true;
                    break;
                }
            }
            return _result;
        }

        /// <summary>
        /// 主动抓取公告
        /// </summary>
        public void FetSystemNotice()
        {
            // Nothing is sent when the user info has no UDID.
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                FetchNoticeCmd _cmd = new FetchNoticeCmd();
                _cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                _cmd.Version = BuildUtility.GetGameVersion();
                // The request carries the current level index as its progress value and the last
                // notice id held in the currency data.
                _cmd.progress = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
                _cmd.Debug = "0";
                _cmd.Lang = "All";
                _cmd.LastNoticeID = Singleton<UserDataManager>.Instance.UserCurrencyData.LastNoticeId;

                // This method only sends the command and adds nothing to the boxes itself.
                PelviRio.NetworkManager.Instance.Send(_cmd);
            }
        }
    }
}

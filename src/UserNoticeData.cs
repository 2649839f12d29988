/*
 * Holds one mailbox message in obscured fields and moves it to and from a JsonObject under short
 * keys. ReadFromFile first calls ClearData, then fills each field from its key, so a key that is
 * absent keeps the cleared default rather than a value from an earlier load. WriteToFile writes
 * every field back under the same keys, together with an array of attachments. The second
 * constructor builds a mail on the device itself, with a fresh id, text from GameUtility, an
 * expiry seven days ahead and an optional diamond attachment.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// One message of the mailbox: system mail with attachments, a friend's request or gift, or the
    /// game notice.
    /// </summary>
    public class UserNoticeData : IUserData
    {
        #region FIELDS

        /// <summary>
        /// ReadFromFile and WriteToFile share these keys, so changing one here changes the saved
        /// format in both directions.
        /// </summary>
        private static readonly ObscuredString IDKEY = "id";
        private static readonly ObscuredString TYPEKEY = "type";
        private static readonly ObscuredString NAMEKEY = "name";
        private static readonly ObscuredString INFOKEY = "info";
        private static readonly ObscuredString INVALIDKEY = "invalid";
        private static readonly ObscuredString READKEY = "read";
        private static readonly ObscuredString ATTACHMENTKEY = "attach";
        private static readonly ObscuredString FROMUDIDKEY = "from";
        private static readonly ObscuredString FROMICONKEY = "fromicon";
        private static readonly ObscuredString FROMPROGRESSKEY = "fromprogress";
        private static readonly ObscuredString ARGKEY = "arg";

        /// <summary>
        /// Days a mail made on this device stays in the mailbox.
        /// </summary>
        private const int LOCALNOTICEDAYS = 7;

        /// <summary>
        /// These starting values are the same ones ClearData restores, so a default-constructed
        /// notice and a cleared one hold the same state.
        /// </summary>
        private ObscuredString m_NoticeId = string.Empty;
        private NoticeType m_NoticeType = NoticeType.None;
        private string m_NoticeName = string.Empty;
        private string m_NoticeInfo = string.Empty;
        private ObscuredString m_NoticeInvalidTimeStamp = string.Empty;
        /// <summary>
        /// WriteToFile does not save this field. Only the bonus constructor computes it, and
        /// ClearData, which runs at the start of ReadFromFile, resets it to zero.
        /// </summary>
        private TimeSpan m_InvalidTime;
        private ObscuredBool m_IsRead = false;
        private List<UserItemData> m_AttachMent = new List<UserItemData>();
        private ObscuredString m_FromUDID = string.Empty;
        private ObscuredInt m_FromIconIndex = 0;
        private ObscuredInt m_FromProgress = 0;
        private ObscuredInt m_NoticeArg = 0;

        #endregion

        #region PROPERTY

        public string NoticeId
        {
            get { return m_NoticeId; }
            // The string setters turn null into an empty string, so the string getters never
            // return null.
            set { m_NoticeId = value ?? string.Empty; }
        }

        public NoticeType NoticeType
        {
            get { return m_NoticeType; }
            set { m_NoticeType = value; }
        }

        public string NoticeName
        {
            get { return m_NoticeName; }
            set { m_NoticeName = value ?? string.Empty; }
        }

        public string NoticeInfo
        {
            get { return m_NoticeInfo; }
            set { m_NoticeInfo = value ?? string.Empty; }
        }

        /// <summary>
        /// Stamp after which the message is dropped.
        /// </summary>
        public string NoticeInvalidTimeStamp
        {
            get { return m_NoticeInvalidTimeStamp; }
            set { m_NoticeInvalidTimeStamp = value ?? string.Empty; }
        }

        /// <summary>
        /// Time left before the message is dropped, as of the last load.
        /// </summary>
        public TimeSpan InvalidTime
        {
            get { return m_InvalidTime; }
            set { m_InvalidTime = value; }
        }

        public bool IsRead
        {
            get { return m_IsRead; }
            set { m_IsRead = value; }
        }

        /// <summary>
        /// There is no setter, so callers change this list in place. ClearData empties this same
        /// list rather than replacing it.
        /// </summary>
        public List<UserItemData> AttachMent
        {
            get { return m_AttachMent; }
        }

        public string FromUDID
        {
            get { return m_FromUDID; }
            set { m_FromUDID = value ?? string.Empty; }
        }

        public int FromIconIndex
        {
            get { return m_FromIconIndex; }
            set { m_FromIconIndex = value; }
        }

        public int FromProgress
        {
            get { return m_FromProgress; }
            set { m_FromProgress = value; }
        }

        public int NoticeArg
        {
            get { return m_NoticeArg; }
            set { m_NoticeArg = value; }
        }

        /// <summary>
        /// Items attached.
        /// </summary>
        public int Progress
        {
            // This is the number of attachment entries; for example, a bonus mail carrying 50
            // diamonds has one entry, so the result is 1.
            get { return m_AttachMent.Count; }
        }

        #endregion

        /// <summary>
        /// All fields keep the defaults set on them above until ReadFromFile or the setters fill
        /// them.
        /// </summary>
        public UserNoticeData()
        {
        }

        /// <summary>
        /// A mail made on this device: the recharge bonus carries count diamonds.
        /// </summary>
        public UserNoticeData(int bonusCount, NoticeType type)
        {
            TimeManager time = Singleton<TimeManager>.Instance;
            // The "N" format gives 32 hex digits with no hyphens.
            m_NoticeId = Guid.NewGuid().ToString("N");
            m_NoticeType = type;
            m_NoticeName = GameUtility.GetString(StringType.SystemAdmin);
            m_NoticeInfo = GameUtility.GetString(StringType.Active_ReChargeNoticeContent);
            // The expiry is LOCALNOTICEDAYS (7) days after TimeManager's current time, and the
            // time left is taken from that same stamp, so InvalidTime and the stamp agree.
            m_NoticeInvalidTimeStamp = time.GetTimeStamp(time.GetTimeNow().AddDays(LOCALNOTICEDAYS), true);
            m_InvalidTime = time.GetLeftTime(m_NoticeInvalidTimeStamp);
            // A count of zero or less gives a mail with no attachment and Progress 0; for example,
            // bonusCount 30 adds one entry of 30 of GameUtility.CashItemId.
            if (bonusCount > 0)
            {
                m_AttachMent.Add(new UserItemData(GameUtility.CashItemId, bonusCount));
            }
        }

        #region IUserData

        public bool ReadFromFile(JsonObject data)
        {
            // Clearing first also empties the attachment list, so loading into a reused object
            // does not add to old attachments.
            ClearData();
            ObscuredString noticeId;
            ObscuredInt noticeType;
            ObscuredString name;
            ObscuredString info;
            // Only the outcome of reading the id becomes the return value; every other key is
            // optional.
            bool ret = JsonUtility.TryGetString(data, IDKEY, out noticeId);
            m_NoticeId = noticeId;
            // A missing type reads as 0 and is then cast without a check, so any number becomes a
            // NoticeType value even when the enum has no member for it.
            JsonUtility.TryGetInt(data, TYPEKEY, out noticeType, 0);
            m_NoticeType = (NoticeType)(int)noticeType;
            JsonUtility.TryGetString(data, NAMEKEY, out name);
            m_NoticeName = name;
            JsonUtility.TryGetString(data, INFOKEY, out info);
            m_NoticeInfo = info;
            JsonUtility.TryGetString(data, INVALIDKEY, out m_NoticeInvalidTimeStamp);
            JsonUtility.TryGetBool(data, READKEY, out m_IsRead);
            JsonUtility.TryGetString(data, FROMUDIDKEY, out m_FromUDID);
            JsonUtility.TryGetInt(data, FROMICONKEY, out m_FromIconIndex, 0);
            JsonUtility.TryGetInt(data, FROMPROGRESSKEY, out m_FromProgress, 0);
            JsonUtility.TryGetInt(data, ARGKEY, out m_NoticeArg, 0);
            object obj;
            // Attachments are read only when the value is a JSON list. An entry that is not an
            // object, or that UserItemData.ReadFromFile rejects, is skipped; for example, a list
            // of three whose second entry fails gives two attachments.
            if (data.TryGetValue(ATTACHMENTKEY, out obj) && obj is List<object>)
            {
                List<object> list = (List<object>)obj;
                for (int i = 0; i < list.Count; i++)
                {
                    JsonObject itemObj = list[i] as JsonObject;
                    UserItemData item = new UserItemData();
                    if (itemObj != null && item.ReadFromFile(itemObj))
                    {
                        m_AttachMent.Add(item);
                    }
                }
            }
            return ret;
        }

        public void WriteToFile(JsonObject data)
        {
            // Obscured values are cast to plain string, int and bool first, so the JSON holds
            // ordinary values that ReadFromFile can read back.
            data.Add(IDKEY, (string)m_NoticeId);
            data.Add(TYPEKEY, (int)m_NoticeType);
            data.Add(NAMEKEY, m_NoticeName);
            data.Add(INFOKEY, m_NoticeInfo);
            data.Add(INVALIDKEY, (string)m_NoticeInvalidTimeStamp);
            data.Add(READKEY, (bool)m_IsRead);
            data.Add(FROMUDIDKEY, (string)m_FromUDID);
            data.Add(FROMICONKEY, (int)m_FromIconIndex);
            data.Add(FROMPROGRESSKEY, (int)m_FromProgress);
            data.Add(ARGKEY, (int)m_NoticeArg);
            // The attachment key is always written, as an empty array when there are no
            // attachments.
            JsonArray list = new JsonArray();
            for (int i = 0; i < m_AttachMent.Count; i++)
            {
                list.Add(JsonUtility.AddTToJsonObject(m_AttachMent[i]));
            }
            data.Add(ATTACHMENTKEY, list);
        }

        /// <summary>
        /// Resets every field, InvalidTime included, to the values the field declarations start
        /// with.
        /// </summary>
        public void ClearData()
        {
            m_NoticeId = string.Empty;
            m_NoticeType = NoticeType.None;
            m_NoticeName = string.Empty;
            m_NoticeInfo = string.Empty;
            m_NoticeInvalidTimeStamp = string.Empty;
            m_InvalidTime = TimeSpan.Zero;
            m_IsRead = false;
            m_AttachMent.Clear();
            m_FromUDID = string.Empty;
            m_FromIconIndex = 0;
            m_FromProgress = 0;
            m_NoticeArg = 0;
        }

        #endregion
    }
}

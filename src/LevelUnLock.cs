/*
 * Records one unlock stage: its unlock id and the list of friend icon indexes gathered for it. The
 * record is stored in and restored from a JSON object, with the list kept as a JSON array.
 * UserLevelData keeps these records keyed by unlock id and appends to the list through
 * UnLockFriendIconIndex.
 */
namespace Garvibex
{
    using PelviRio;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;
    public class LevelUnLock : IUserData
    {
        public LevelUnLock() { }
        /// <summary>
        /// The given list is stored as the same object, not copied, so later changes the caller
        /// makes to it show up here.
        /// </summary>
        public LevelUnLock(int unlockid,List<int> friends)
        {
            m_UnLockId = unlockid; 
            m_UnLockFriendIconIndex = friends;
        }

        private static readonly ObscuredString UNLOCKIDKEY = "unlockid";

        private ObscuredInt m_UnLockId = 0;

        public int UnLockId
        {
            get { return m_UnLockId; }
        }

        private static readonly ObscuredString FRIENDKEY = "unlockfriend";

        private List<int> m_UnLockFriendIconIndex = new List<int>();

        /// <summary>
        /// Returns the internal list itself, so callers that add to it change this record directly.
        /// </summary>
        public List<int> UnLockFriendIconIndex
        {
            get { return m_UnLockFriendIconIndex; }
        }

        /// <summary>
        /// Progress is the number of friend icons gathered for this stage.
        /// </summary>
        public int Progress
        {
            get
            {
                return m_UnLockFriendIconIndex.Count;
            }
        }

        public bool ReadFromFile(SimpleJson.JsonObject data)
        {
            ClearData();

            bool retValue = JsonUtility.TryGetInt(data, UNLOCKIDKEY, out m_UnLockId, 0);
            object obj =null;
            // The friend array is read only when the unlock id was read; if either step fails the
            // list stays empty and false is returned.
            retValue = retValue && data.TryGetValue(FRIENDKEY, out obj);
            if (retValue)
            {
                List<object> FriendObj = (List<object>)obj;
                for (int i = 0; i < FriendObj.Count; i++)
                {
                    // Each element goes through ToString and int.Parse, so a saved array such as
                    // [3, 7] becomes the list {3, 7}.
                    m_UnLockFriendIconIndex.Add(int.Parse(FriendObj[i].ToString()));
                }
            }

            return retValue;
        }

        public void WriteToFile(SimpleJson.JsonObject data)
        {
            // The obscured keys are turned into plain strings before use, and the unlock id is
            // cast to int.
            data.Add(UNLOCKIDKEY.ToString(), (int)m_UnLockId);
            SimpleJson.JsonArray jsonArray = new SimpleJson.JsonArray();
            for(int i = 0;i < m_UnLockFriendIconIndex.Count;i++)
            {
                jsonArray.Add(m_UnLockFriendIconIndex[i]);
            }

            data.Add(FRIENDKEY.ToString(), jsonArray);
        }

        public void ClearData()
        {
            m_UnLockId = 0;
            // The list is cleared in place, which also empties a list that was handed to the
            // constructor.
            m_UnLockFriendIconIndex.Clear();
        }
    }
}

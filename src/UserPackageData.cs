using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// The player's bag: one entry per item id with its count, and the equipment not looked at yet.
    /// </summary>
    public class UserPackageData : IUserData
    {
        #region FIELDS

        private static readonly ObscuredString PACKAGEKEY = "package";
        private static readonly ObscuredString NEWEQUIPKEY = "newequip";

        private List<UserItemData> m_Package = new List<UserItemData>();
        private List<ObscuredInt> m_NewEquip = new List<ObscuredInt>();
        private bool m_IsPackageDirty = true;

        #endregion

        #region PROPERTY

        public List<UserItemData> Package
        {
            get { return m_Package; }
        }

        public bool IsPackageDirty
        {
            get { return m_IsPackageDirty; }
            set { m_IsPackageDirty = value; }
        }

        /// <summary>
        /// Kinds of items held.
        /// </summary>
        public int Progress
        {
            get { return m_Package.Count; }
        }

        #endregion

        #region IUserData

        public bool ReadFromFile(JsonObject data)
        {
            ClearData();
            object obj;
            if (data.TryGetValue(PACKAGEKEY, out obj) && obj is List<object>)
            {
                List<object> list = (List<object>)obj;
                for (int i = 0; i < list.Count; i++)
                {
                    JsonObject itemObj = list[i] as JsonObject;
                    UserItemData item = new UserItemData();
                    if (itemObj != null && item.ReadFromFile(itemObj) && item.Count > 0)
                    {
                        AddItem(item);
                    }
                }
            }
            JsonUtility.AnalysisIntList(data, NEWEQUIPKEY, m_NewEquip);
            return true;
        }

        public void WriteToFile(JsonObject data)
        {
            JsonArray list = new JsonArray();
            for (int i = 0; i < m_Package.Count; i++)
            {
                list.Add(JsonUtility.AddTToJsonObject(m_Package[i]));
            }
            data.Add(PACKAGEKEY, list);
            data.Add(NEWEQUIPKEY, JsonUtility.AddListToJsonArray(m_NewEquip));
        }

        public void ClearData()
        {
            m_Package.Clear();
            m_NewEquip.Clear();
            m_IsPackageDirty = true;
        }

        #endregion

        #region PUBLIC Function

        /// <summary>
        /// Adds the count to the entry of that item id (a new entry when there is none).
        /// </summary>
        public void AddItem(UserItemData data)
        {
            if (data == null || data.Count == 0)
            {
                return;
            }
            UserItemData had = m_Package.Find(s => s.ItemId == data.ItemId);
            if (had != null)
            {
                had.Count = (int)had.Count + (int)data.Count;
            }
            else
            {
                m_Package.Add(new UserItemData(data.ItemId, data.Count));
            }
            m_IsPackageDirty = true;
        }

        /// <summary>
        /// Marks an equipment item as new until it is looked at.
        /// </summary>
        public void AddNewEquip(UserItemData data)
        {
            if (data != null && !m_NewEquip.Contains(data.ItemId))
            {
                m_NewEquip.Add(data.ItemId);
            }
        }

        /// <summary>
        /// Takes count of the item; false (and nothing taken) when fewer are held.
        /// </summary>
        public bool UseItem(int id, int count = 1)
        {
            UserItemData had = GetItem(id);
            if (had == null || count < 0 || had.Count < count)
            {
                return false;
            }
            had.Count = (int)had.Count - count;
            if (had.Count <= 0)
            {
                m_Package.Remove(had);
            }
            m_IsPackageDirty = true;
            return true;
        }

        /// <summary>
        /// The held entry of that item, or an empty one (count 0) when none is held.
        /// </summary>
        public UserItemData GetItem(int id)
        {
            return m_Package.Find(s => s.ItemId == id) ?? new UserItemData(id, 0);
        }

        public int GetItemCount(int id)
        {
            UserItemData had = GetItem(id);
            return had != null ? (int)had.Count : 0;
        }

        /// <summary>
        /// Pieces held of that weapon or equipment (0 for other items).
        /// </summary>
        public int GetEquipCount(int id)
        {
            UserItemData had = GetItem(id);
            if (had == null || had.Data == null)
            {
                return 0;
            }
            ItemType type = had.Data.ItemType;
            return type == ItemType.Equipment || type == ItemType.Weapon ? (int)had.Count : 0;
        }

        /// <summary>
        /// The held entry of the pieces that make up that character, or null.
        /// </summary>
        public UserItemData GetPieceCountByCharId(int charid)
        {
            int itemId = ItemDataManager.Instance.GetItemIdByCharId(charid);
            UserItemData piece = itemId != 0 ? ItemDataManager.Instance.GetItemToPiece(itemId) : null;
            return piece != null ? GetItem(piece.ItemId) : null;
        }

        /// <summary>
        /// True when enough pieces are held to make something not owned yet.
        /// </summary>
        public bool IsHadItemCanCompound()
        {
            for (int i = 0; i < m_Package.Count; i++)
            {
                ItemData data = m_Package[i].Data;
                if (data == null || data.ItemType != ItemType.Piece)
                {
                    continue;
                }
                PieceData piece = data.GetPieceData();
                if (m_Package[i].Count < piece.NeedCount)
                {
                    continue;
                }
                ItemData target = ItemDataManager.Instance.GetData(piece.CompoundItemId);
                if (target == null)
                {
                    continue;
                }
                if (target.ItemType == ItemType.Character)
                {
                    if (Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(target.GetCharacterId()) == null)
                    {
                        return true;
                    }
                }
                else if (target.ItemType == ItemType.Equipment || target.ItemType == ItemType.Weapon)
                {
                    if (GetEquipCount(target.Id) == 0)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a new weapon or equipment is held that this character may wear.
        /// </summary>
        public bool IsCharacterHadNewEquip(GameCharacterData character)
        {
            for (int i = 0; i < m_NewEquip.Count; i++)
            {
                ItemData data = ItemDataManager.Instance.GetData(m_NewEquip[i]);
                if (data != null && GetItemCount(data.Id) > 0 && data.IsUserLimit(character.DataId))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}

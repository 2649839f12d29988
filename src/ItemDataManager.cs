/*
 * Queries over all ItemData rows, each a full scan of m_DataList filtered by ItemType. They find
 * the piece that compounds into an item, the item that grants a character, and the gear a
 * character may use. Access goes through one eagerly created instance.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class ItemDataManager : GameDataBase<ItemData>
    {
        private ItemDataManager() { }
        private static ItemDataManager m_Instance = new ItemDataManager();

        //根据合成物品id获取碎片兑换数据
        public UserItemData GetItemToPiece(int itemid)
        {
            UserItemData ret = null;
            foreach (var item in m_DataList)
            {
                ItemData temp = (ItemData)item.Value;
                if (temp.ItemType == ItemType.Piece)
                {
                    PieceData p = temp.GetPieceData();
                    if (p.CompoundItemId == itemid)
                    {
                        ret = new UserItemData();
                        ret.ItemId = (ObscuredInt)temp.Id;
                        ret.Count = (ObscuredInt)p.NeedCount;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the id of the first Character item whose effect parses to charid, or 0. A charid
        /// of 0 also matches a Character item whose effect fails to parse, because GetCharacterId
        /// returns 0 in that case.
        /// </summary>
        public int GetItemIdByCharId(int charid)
        {
            int ret = 0;
            foreach (var item in m_DataList)
            {
                ItemData temp = (ItemData)item.Value;
                if (temp.ItemType == ItemType.Character && temp.GetCharacterId() == charid)
                {
                    ret = temp.Id;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Counts Equipment items only, not Weapon items. Items with an empty user limit count for
        /// every character.
        /// </summary>
        public int GetEquipmentCountByCharId(int charid)
        {
            int ret = 0;
            foreach (var item in m_DataList)
            {
                ItemData temp = (ItemData)item.Value;
                if (temp.ItemType == ItemType.Equipment && temp.IsUserLimit(charid))
                {
                    ret++;
                }
            }
            return ret;
        }

        public List<ItemData> GetEquipUserCanUseByCharId(int charid)
        {
            List<ItemData> ret = new List<ItemData>();
            foreach (var item in m_DataList)
            {
                ItemData temp = (ItemData)item.Value;
                // Ids 90122, 90123 and 90124 are left out of this list in every case.
                if (temp.Id != 90122 && temp.Id != 90123 && temp.Id != 90124)
                {
                    // Unlike GetEquipmentCountByCharId, weapons are included here.
                    if (temp.ItemType == ItemType.Equipment || temp.ItemType == ItemType.Weapon)
                    {
                        if (temp.IsUserLimit(charid))
                        {
                            ret.Add(temp);
                        }
                    }
                }
            }
            return ret;
        }

        public static ItemDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}

/*
 * Holds one row of the item table, plus helpers that interpret its effect column by item type.
 * ParseCSV reads fixed columns, two of which are row ids resolved at once through
 * GroupEquipDataManager and MatesEquipDataManager, so those tables must already be loaded. The
 * effect string means something different for each ItemType: an equipment, weapon, battle-item or
 * seed spec, a piece recipe, a character id, a block type, an energy amount, or random or gift-box
 * rewards. Each Get helper returns a default object, 0, None, null or an empty list when the
 * item's type does not match.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
    public class ItemData : CSVData
    {
        private string m_ItemName = string.Empty;
        private ItemType m_ItemType;
        private int m_ItemStar;
        private int m_ItemGroup;
        private string m_ItemIcon = string.Empty;
        private string m_ItemEffect;
        private List<int> m_ItemUserLimit = new List<int>();
        private SimpleJson.JsonObject m_EquipAvatarId;
        /// <summary>
        /// These defaults last only until ParseCSV, which overwrites both with whatever GetSafeData
        /// returns.
        /// </summary>
        private GroupEquipData m_GroupEquipData = new GroupEquipData();
        private MatesEquipData m_MatesEquipData = new MatesEquipData();
        private string m_ItemDes = string.Empty;
        private List<int> m_ItemGain;
        private int m_ExchangeCount;
        private bool m_IsNewNotice;
        private int m_ItemValue;

        public ItemData() { }
        //名字
        public string ItemName
        {
            get { return m_ItemName; }
        }
        //类型
        public ItemType ItemType
        {
            get { return m_ItemType; }
        }

        //品质
        public int ItemStar
        {
            get { return m_ItemStar; }
        }

        //组id
        public int ItemGroup
        {
            get { return m_ItemGroup; }
        }

        //默认道具Icon
        public string ItemIcon
        {
            get { return m_ItemIcon; }
        }

        //功能描述
        public string ItemEffect
        {
            get { return m_ItemEffect; }
        }
        public List<int> ItemUserLimit
        {
            get { return m_ItemUserLimit; }
        }
        public GroupEquipData GroupEquipData
        {
            get { return m_GroupEquipData; }
        }
        public MatesEquipData MatesEquipData
        {
            get { return m_MatesEquipData; }
        }
        public string ItemDes
        {
            get { return m_ItemDes; }
        }
        public List<int> ItemGain
        {
            get { return m_ItemGain; }
        }
        public int ExchangeCount
        {
            get { return m_ExchangeCount; }
        }
        public bool IsNewNotice
        {
            get { return m_IsNewNotice; }
        }
        public int ItemValue
        {
            get { return m_ItemValue; }
        }
        public override bool ParseCSV(string[] ItemData)
        {
            bool ok = true;
            CSVUtility csv = new CSVUtility(ItemData);
            // The getters are read one after another, so the order of these lines is the table's
            // column layout: 16 columns, from id through ItemValue.
            m_Id = csv.GetInt;
            m_ItemName = csv.GetString;
            m_ItemType = (ItemType)csv.GetInt;
            m_ItemStar = csv.GetInt;
            m_ItemGroup = csv.GetInt;
            m_ItemIcon = csv.GetString;
            m_ItemEffect = csv.GetString;
            m_ItemUserLimit = csv.GetIntList;
            m_GroupEquipData = GroupEquipDataManager.Instance.GetSafeData(csv.GetInt);
            m_MatesEquipData = MatesEquipDataManager.Instance.GetSafeData(csv.GetInt);
            // A JSON object keyed by character id as a string, read back by EquipAvatarId.
            m_EquipAvatarId = csv.GetJson;
            m_ItemDes = csv.GetString;
            m_ItemGain = csv.GetIntList;
            m_ExchangeCount = csv.GetInt;
            m_IsNewNotice = csv.GetBool;
            m_ItemValue = csv.GetInt;
            return ok;
        }

        public EquipEffect GetEquipEffect()
        {
            EquipEffect effect = new EquipEffect();
            if (m_ItemType == ItemType.Equipment)
            {
                effect = new EquipEffect(m_ItemEffect);
            }
            return effect;
        }

        public WeaponEffect GetWeaponEffect()
        {
            WeaponEffect effect = new WeaponEffect();
            if (m_ItemType == ItemType.Weapon)
            {
                effect = new WeaponEffect(m_ItemEffect);
            }
            return effect;
        }

        public BlockProper GetProperEffect()
        {
            BlockProper proper = new BlockProper();
            if (m_ItemType == ItemType.BattleItem)
            {
                proper = new BlockProper(m_ItemEffect);
            }
            return proper;
        }

        public PieceData GetPieceData()
        {
            PieceData pieceData = new PieceData();
            if (m_ItemType == ItemType.Piece)
            {
                pieceData = new PieceData(m_ItemEffect);
            }
            return pieceData;
        }

        //装备皮肤
        public List<int> EquipAvatarId(int Charid)
        {
            List<int> ret = new List<int>();
            try
            {
                object avatarList;
                if (m_EquipAvatarId != null && m_EquipAvatarId.TryGetValue(Charid.ToString(), out avatarList))
                {
                    List<object> objlist = (List<object>)avatarList;
                    if (objlist != null)
                    {
                        for (int i = 0; i < objlist.Count; i++)
                        {
                            // Each entry goes through ToString and then int.Parse, so both JSON
                            // numbers and numeric strings work, but a fractional value such as 5.5
                            // fails.
                            int avatarid = int.Parse(objlist[i].ToString());
                            ret.Add(avatarid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                GameDebug.Log(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// For Character items, the effect column is the character id itself. A non-numeric value
        /// is logged and gives 0, and so does any other item type.
        /// </summary>
        public int GetCharacterId()
        {
            int charid = 0;
            if (m_ItemType == ItemType.Character)
            {
                try
                {
                    charid = int.Parse(m_ItemEffect);
                }
                catch (Exception e)
                {
                    GameDebug.Log(e.Message);
                }
            }
            return charid;
        }

        /// <summary>
        /// For BattleItem items, the effect column is parsed as an int and cast to BlockType.
        /// GetProperEffect reads the same column for the same item type.
        /// </summary>
        public BlockType GetBlockType()
        {
            BlockType type = BlockType.None;
            if (m_ItemType == ItemType.BattleItem)
            {
                try
                {
                    type = (BlockType)int.Parse(m_ItemEffect);
                }
                catch (Exception e)
                {
                    GameDebug.Log(e.Message);
                }
            }
            return type;
        }

        /// <summary>
        /// True when charid may use the item. An empty limit list means every character may use it.
        /// </summary>
        public bool IsUserLimit(int charid)
        {
            bool ok = false;
            if (m_ItemUserLimit.Count == 0 || m_ItemUserLimit.Contains(charid))
            {
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// For EnergyItem items, the effect column is the amount. A non-numeric value is logged and
        /// gives 0.
        /// </summary>
        public int GetEnergyItemValue()
        {
            int val = 0;
            if (m_ItemType == ItemType.EnergyItem)
            {
                try
                {
                    val = int.Parse(m_ItemEffect);
                }
                catch (Exception e)
                {
                    GameDebug.Log(e.Message);
                }
            }
            return val;
        }

        /// <summary>
        /// Wraps the effect string as a one-column row so that GetListT can parse it into
        /// RandomReward entries, then draws one through GameUtility.GetRandomItemInList. Returns
        /// null for other types or for an empty list.
        /// </summary>
        public UserItemData GetRandomItem()
        {
            UserItemData data = null;
            if (ItemType == ItemType.RandomItem)
            {
                CSVUtility csv = new CSVUtility(new string[] { ItemEffect });
                List<RandomReward> itemList = csv.GetListT<RandomReward>();

                if (itemList.Count > 0)
                {
                    data = GameUtility.GetRandomItemInList(itemList);
                }
            }
            return data;
        }

        /// <summary>
        /// Uses the same one-column wrapping but parses straight into UserItemData entries. Every
        /// listed entry is returned, with no random draw.
        /// </summary>
        public List<UserItemData> GetGiftBoxHad()
        {
            List<UserItemData> data = new List<UserItemData>();
            if (ItemType == ItemType.GiftBox)
            {
                CSVUtility csv = new CSVUtility(new string[] { ItemEffect });
                data = csv.GetListT<UserItemData>();
            }
            return data;
        }

        /// <summary>
        /// For Seed items, the effect string is handed to SeedData. Other types get a default
        /// SeedData.
        /// </summary>
        public SeedData GetSeedData()
        {
            SeedData data = new SeedData();
            if (ItemType == ItemType.Seed)
            {
                data = new SeedData(m_ItemEffect);
            }
            return data;
            
        }
    }
}

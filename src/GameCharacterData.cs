using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// A character the player owns: its table id and the weapon and equipment it wears (0 means
    /// the character's default from its table row).
    /// </summary>
    public class GameCharacterData : IUserData
    {
        #region FIELDS

        private static readonly ObscuredString IDKEY = "id";
        private static readonly ObscuredString WEAPONKEY = "weaponid";
        private static readonly ObscuredString EQUIPKEY = "equipiid";

        protected ObscuredInt m_DataId = 0;
        protected ObscuredInt m_WeaponId = 0;
        protected ObscuredInt m_EquipId = 0;

        #endregion

        #region PROPERTY

        public ObscuredInt DataId
        {
            get { return m_DataId; }
            set { m_DataId = value; }
        }

        /// <summary>
        /// The character's table row, null when the id has none.
        /// </summary>
        public CharacterData Data
        {
            get { return CharacterDataManager.Instance.GetData(m_DataId); }
        }

        public ObscuredInt WeaponId
        {
            get { return m_WeaponId; }
            set { m_WeaponId = value; }
        }

        public ObscuredInt EquipId
        {
            get { return m_EquipId; }
            set { m_EquipId = value; }
        }

        public virtual int Progress
        {
            get { return 0; }
        }

        #endregion

        public GameCharacterData()
        {
        }

        public GameCharacterData(ObscuredInt id)
        {
            m_DataId = id;
        }

        public GameCharacterData(GameCharacterData data)
        {
            m_DataId = data.m_DataId;
            m_WeaponId = data.m_WeaponId;
            m_EquipId = data.m_EquipId;
        }

        #region IUserData

        public virtual bool ReadFromFile(JsonObject data)
        {
            ClearData();
            bool ret = JsonUtility.TryGetInt(data, IDKEY, out m_DataId, 0);
            JsonUtility.TryGetInt(data, WEAPONKEY, out m_WeaponId, 0);
            JsonUtility.TryGetInt(data, EQUIPKEY, out m_EquipId, 0);
            return ret;
        }

        public virtual void WriteToFile(JsonObject data)
        {
            data.Add(IDKEY, (int)m_DataId);
            data.Add(WEAPONKEY, (int)m_WeaponId);
            data.Add(EQUIPKEY, (int)m_EquipId);
        }

        public virtual void ClearData()
        {
            m_DataId = 0;
            m_WeaponId = 0;
            m_EquipId = 0;
        }

        #endregion

        #region Weapon and Equipment

        /// <summary>
        /// The worn weapon's item row: the chosen one, else the table's default; null without one.
        /// </summary>
        public ItemData GetWeaponData()
        {
            int weaponId = m_WeaponId;
            if (weaponId == 0 && Data != null)
            {
                weaponId = Data.DefaultWeapon;
            }
            return weaponId != 0 ? ItemDataManager.Instance.GetData(weaponId) : null;
        }

        /// <summary>
        /// The worn equipment's item row: the chosen one, else the table's default; null without one.
        /// </summary>
        public ItemData GetEquipData()
        {
            int equipId = m_EquipId;
            if (equipId == 0 && Data != null)
            {
                equipId = Data.DefaultEquip;
            }
            return equipId != 0 ? ItemDataManager.Instance.GetData(equipId) : null;
        }

        public virtual int GetWeaponSkillId()
        {
            ItemData weapon = GetWeaponData();
            return weapon != null ? weapon.GetWeaponEffect().MatchSkillId : 0;
        }

        public virtual int GetWeaponAtkSkillId()
        {
            ItemData weapon = GetWeaponData();
            return weapon != null ? weapon.GetWeaponEffect().MatchSkillAtkId : 0;
        }

        /// <summary>
        /// The block colour the weapon fights with, else the character's own.
        /// </summary>
        public BlockType GetWeaponBlockType()
        {
            ItemData weapon = GetWeaponData();
            if (weapon != null)
            {
                return weapon.GetWeaponEffect().BlockType;
            }
            return Data != null ? Data.BlockType : BlockType.None;
        }

        /// <summary>
        /// The avatar item ids the worn weapon and equipment put on this character.
        /// </summary>
        public List<int> EquipmentInfo()
        {
            List<int> ret = new List<int>();
            ItemData weapon = GetWeaponData();
            if (weapon != null)
            {
                ret.AddRange(weapon.EquipAvatarId(m_DataId));
            }
            ItemData equip = GetEquipData();
            if (equip != null)
            {
                ret.AddRange(equip.EquipAvatarId(m_DataId));
            }
            return ret;
        }

        #endregion
    }
}

/*
 * Parses weapon, block and equipment effect strings into small data objects. WeaponEffect and
 * BlockProper split one pipe-separated string into a fixed number of fields. EquipEffect splits a
 * pipe-separated list, splits each entry on double quotes, and picks an EquipEffectData subclass
 * by the entry's first field. Parse errors are caught and logged, leaving whatever fields were set
 * before the failure.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class WeaponEffect
    {
        public WeaponEffect() { }
        public WeaponEffect(string effectStr)
        {
            try
            {
                // Expects block type, skill id and skill attack id; a string without exactly three
                // fields leaves all three at their defaults.
                string[] arr = effectStr.Split('|');
                if (arr.Length == 3)
                {
                    m_BlockType = (BlockType)int.Parse(arr[0]);
                    m_MatchSkillId = int.Parse(arr[1]);
                    m_MatchSkillAtkId = int.Parse(arr[2]);
                }
            }
            catch (System.Exception e)
            {
                GameDebug.Log("Get WeaponEffect Error!" + e.Message);
            }
        }
        private BlockType m_BlockType;
        private int m_MatchSkillId;
        private int m_MatchSkillAtkId;

        public BlockType BlockType
        {
            get { return m_BlockType; }
        }
        // 搭配的角色技能id
        public int MatchSkillId 
        {
            get { return m_MatchSkillId; }
        }
        // 搭配的角色技能攻击id
        public int MatchSkillAtkId
        {
            get { return m_MatchSkillAtkId; }
        }
    }
    public class BlockProper
    {
        public BlockProper() { }
        public BlockProper(string properStr)
        {
            try
            {
                // Expects a type and an argument; any other field count leaves both at their
                // defaults. Errors go to Unity's error log rather than GameDebug.
                string[] arr = properStr.Split('|');
                if (arr.Length == 2)
                {
                    m_type = (BlockProperType)int.Parse(arr[0]);
                    m_arg = int.Parse(arr[1]);
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("Get Block Proper Error ! " + e.Message);
            }
        }
        private BlockProperType m_type;
        private int m_arg;

        public BlockProperType Type
        {
            get { return m_type; }
        }
        public int Arg
        {
            get { return m_arg; }
        }
    }

    public class EquipEffect
    {
        public EquipEffect() { }
        public EquipEffect(string effectStr)
        {
            try
            {
                // Empty entries are skipped. A first field of 8 reads type, limited block type and
                // value; 10 reads type, value and a percentage; anything else reads type and
                // value. An exception stops the loop but keeps the entries already added.
                string[] arr = effectStr.Split('|');
                for (int i = 0; i < arr.Length; i++)
                {
                    if (!string.IsNullOrEmpty(arr[i]))
                    {
                        string[] ArrEffect = arr[i].Split('"');

                        if (ArrEffect.Length > 0 && ArrEffect[0] == "8")
                        {
                            DecBattleLimitData data = new DecBattleLimitData();
                            data.ParseCSV(ArrEffect);
                            m_Effect.Add(data);
                        }
                        else if (ArrEffect.Length > 0 && ArrEffect[0] == "10")
                        {
                            DamageCirtEffectData data = new DamageCirtEffectData();
                            data.ParseCSV(ArrEffect);
                            m_Effect.Add(data);
                        }
                        else
                        {
                            EquipEffectData data = new EquipEffectData();
                            data.ParseCSV(ArrEffect);
                            m_Effect.Add(data);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                GameDebug.Log("Get equipEffect Error!" + e.Message);
            }
        }

        /// <summary>
        /// Holds base and derived objects in one list, so subclass fields such as LimitBlockType
        /// need a cast.
        /// </summary>
        List<EquipEffectData> m_Effect = new List<EquipEffectData>();
        public List<EquipEffectData> Effect { get { return m_Effect; } }
    }

    public class EquipEffectData : PelviRio.CSVData
    {
        protected EquipEffectType m_Type;
        protected int m_Value;

        public EquipEffectData() { }
        public EquipEffectType Type { get { return m_Type; } }
        public int Value { get { return m_Value; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;  //读取成功
            PelviRio.CSVUtility csvutility = new PelviRio.CSVUtility(ItemData);
            m_Type = (EquipEffectType)csvutility.GetInt;
            m_Value = csvutility.GetInt;
            return ret;
        }
    }

    //只在战斗房间生效，装备会减少提供的限制数量
    public class DecBattleLimitData : EquipEffectData
    {
        public DecBattleLimitData() { }

        private BlockType m_LimitBlockType;

        public BlockType LimitBlockType { get { return m_LimitBlockType; } }

        /// <summary>
        /// The limited block type sits between type and value, unlike the base layout.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;  //读取成功
            PelviRio.CSVUtility csvutility = new PelviRio.CSVUtility(ItemData);
            m_Type = (EquipEffectType)csvutility.GetInt;
            m_LimitBlockType = (BlockType)csvutility.GetInt;
            m_Value = csvutility.GetInt;
            return ret;
        }
    }

    //只在战斗房间生效，装备会增加燎原之火爆裂加成
    public class DamageCirtEffectData : EquipEffectData
    {
        public DamageCirtEffectData() { }

        private float m_CirtValue;

        public float CirtValue { get { return m_CirtValue; } }

        /// <summary>
        /// The third field is a percentage scaled by 0.01: fields 10, 5 and 150 give Value 5 and
        /// CirtValue 1.5.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;  //读取成功
            PelviRio.CSVUtility csvutility = new PelviRio.CSVUtility(ItemData);
            m_Type = (EquipEffectType)csvutility.GetInt;
            m_Value = csvutility.GetInt;
            int cirt = csvutility.GetInt;
            m_CirtValue = cirt * 0.01f;
            return ret;
        }
    }
}

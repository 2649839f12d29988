/*
 * Holds one hero's saved learning state on top of the base character data. That state is the
 * learned block types, the type currently being learned with its start time and minute counters,
 * and the reward ids and flag. ReadFromFile fills the fields from a JSON object and rebuilds
 * m_AllBlockType from the learned list plus the in-progress type. WriteToFile writes the fields
 * back under the same keys, and ClearData resets them. Changes to LearnProgress and
 * InProgressLearnBlock mark the user's character data dirty through UserDataManager. The obscured
 * values are cast to plain int, bool or string only when written to JSON.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex
{
    /// <summary>
    /// 角色数据类
    /// </summary>
    public class HeroData : GameCharacterData, IUserData
    {

        private ObscuredInt m_LearnProgress = 0;                //学习进度
        private ObscuredInt m_InProgressLearnBlock = 0;            //当前正在学习的类型
        private ObscuredString m_StartLearnTimeStamp = string.Empty;    //开始学习的时间戳
        private ObscuredInt m_StartLearnMin = 0;                 //开始时间是几点几分
        private ObscuredInt m_NowMin = 0;                       //当前这个类型的经验值
        private List<BlockType> m_AddBlockType = new List<BlockType>() { };            //已学会的类型
        /// <summary>
        /// Holds the learned types plus every type assigned to InProgressLearnBlock. ReadFromFile
        /// builds it and that setter grows it, but WriteToFile never saves it.
        /// </summary>
        private List<BlockType> m_AllBlockType = new List<BlockType>() { };


        public HeroData(ObscuredInt id) : base(id)
        {

        }

        public HeroData()
        {

        }
        /// <summary>
        /// Copies the elements of both type lists into this instance's own new lists, so adding to
        /// one hero's lists leaves the other's unchanged. Scalar fields are assigned directly.
        /// </summary>
        public HeroData(HeroData data) : base(data)
        {
            m_AddBlockType.AddRange(data.AddBlockType);
            m_AllBlockType.AddRange(data.AllBlockType);
            m_LearnProgress = data.m_LearnProgress;
            m_InProgressLearnBlock = data.m_InProgressLearnBlock;
            m_StartLearnTimeStamp = data.m_StartLearnTimeStamp;
            m_StartLearnMin = data.m_StartLearnMin;
            m_NowMin = data.m_NowMin;
            m_LvUpRewardCanGetId = data.m_LvUpRewardCanGetId;
            m_LearnRewardCanGet = data.m_LearnRewardCanGet;
            m_LearnRewardId = data.m_LearnRewardId;
        }

        /// <summary>
        /// Each key pairs a read in ReadFromFile with a write in WriteToFile. STARTLEARNHOURKEY
        /// holds the text "startlearnmin" and stores m_StartLearnMin.
        /// </summary>
        private static readonly ObscuredString LEARNPROGRESSKEY = "learnprogress";
        private static readonly ObscuredString INPROGRESSKEY = "inprogressblocktype";
        private static readonly ObscuredString STARTLEARNTIMEKEY = "startlearntime";
        private static readonly ObscuredString STARTLEARNHOURKEY = "startlearnmin";
        private static readonly ObscuredString NOWEXPKEY = "nowexp";
        private static readonly ObscuredString ADDTYPEKEY = "addBlockType";
        private static readonly ObscuredString IDKEY = "id";
        private static readonly ObscuredString WEAPONKEY = "weaponid";
        private static readonly ObscuredString EQUIPKEY = "equipiid";

        private static readonly ObscuredString LVUPREWARDCANGETKEY = "lvuprewardcangetkey";
        private static readonly ObscuredString LEARNREWARDCANGETKEY = "learnrewardcangetkey";
        private static readonly ObscuredString LEARNREWARDIDKEY = "learnid";

        public ObscuredInt LearnProgress
        {
            get
            {
                return m_LearnProgress;
            }
            set
            {
                // The dirty flag is raised only when the value changes, so assigning the same
                // progress again leaves it untouched.
                if (m_LearnProgress != value)
                {
                    Singleton<UserDataManager>.Instance.UserCharacterData.CharacterDataIsDirty = true;
                }
                m_LearnProgress = value;
            }
        }
        public BlockType InProgressLearnBlock
        {
            get
            {
                return (BlockType)(int)m_InProgressLearnBlock;
            }
            set
            {
                // Each non-None assignment appends the type to m_AllBlockType and marks data
                // dirty, whether or not the type is already listed. Assigning None only resets the
                // stored value.
                if ((BlockType)value != BlockType.None)
                {
                    m_AllBlockType.Add(value);
                    Singleton<UserDataManager>.Instance.UserCharacterData.CharacterDataIsDirty = true;
                }
                m_InProgressLearnBlock = (ObscuredInt)(int)value;
            }
        }
        public DateTime StartLearnTime
        {
            get
            {
                // The time is kept as a timestamp string and converted through TimeManager on
                // every get and set. ClearData and a default save leave it as an empty string.
                return Singleton<TimeManager>.Instance.GetTime(m_StartLearnTimeStamp);
            }
            set
            {
                m_StartLearnTimeStamp = Singleton<TimeManager>.Instance.GetTimeStamp(value, true);
            }
        }
        public ObscuredInt StartLearnMin
        {
            get
            {
                return m_StartLearnMin;
            }
            set
            {
                // Unlike LearnProgress, this setter and the NowMin setter do not mark the
                // character data dirty.
                m_StartLearnMin = value;
            }
        }
        public ObscuredInt NowMin
        {
            get
            {
                return m_NowMin;
            }
            set
            {
                m_NowMin = value;
            }
        }


        /// <summary>
        /// Returns the live list, so callers that add to it change what WriteToFile saves.
        /// AddNewBlockTypeToHero is the path that skips duplicates.
        /// </summary>
        public List<BlockType> AddBlockType
        {
            get
            {
                return m_AddBlockType;
            }
        }
        public List<BlockType> AllBlockType
        {
            get
            {
                return m_AllBlockType;
            }
        }


        /// <summary>
        /// A new instance starts with both ids at -1. ClearData sets LvUpRewardCanGetId to 0, and a
        /// default save writes 0 for both ids.
        /// </summary>
        private ObscuredInt m_LvUpRewardCanGetId = -1;
        private ObscuredBool m_LearnRewardCanGet = false;
        private ObscuredInt m_LearnRewardId = -1;


        public ObscuredInt LvUpRewardCanGetId { get { return m_LvUpRewardCanGetId; } set { m_LvUpRewardCanGetId = value; } }
        public ObscuredBool LearnRewardCanGet { get { return m_LearnRewardCanGet; } set { m_LearnRewardCanGet = value; } }
        public ObscuredInt LearnRewardId { get { return m_LearnRewardId; } set { m_LearnRewardId = value; } }

        /// <summary>
        /// 角色已学习行为数量
        /// </summary>
        public override int Progress
        {
            get
            {
                return (int)m_AddBlockType.Count;
            }
        }

        #region IuserData接口
        //读取角色存储文件
        public override bool ReadFromFile(SimpleJson.JsonObject data)
        {


            //读取每个属性,如果是数组，需要转换才可以

            JsonUtility.TryGetInt(data, LEARNPROGRESSKEY, out m_LearnProgress, 0);
            JsonUtility.TryGetInt(data, INPROGRESSKEY, out m_InProgressLearnBlock, 0);
            JsonUtility.TryGetString(data, STARTLEARNTIMEKEY, out m_StartLearnTimeStamp);
            JsonUtility.TryGetInt(data, STARTLEARNHOURKEY, out m_StartLearnMin, 0);
            JsonUtility.TryGetInt(data, NOWEXPKEY, out m_NowMin, 0);

            // m_DataId, m_WeaponId and m_EquipId belong to the base class and are read here
            // alongside this class's own fields.
            JsonUtility.TryGetInt(data, IDKEY, out m_DataId, 0);
            JsonUtility.TryGetInt(data, WEAPONKEY, out m_WeaponId, 0);
            JsonUtility.TryGetInt(data, EQUIPKEY, out m_EquipId, 0);

            JsonUtility.TryGetInt(data, LVUPREWARDCANGETKEY, out m_LvUpRewardCanGetId, 0);
            JsonUtility.TryGetBool(data, LEARNREWARDCANGETKEY, out m_LearnRewardCanGet);
            JsonUtility.TryGetInt(data, LEARNREWARDIDKEY, out m_LearnRewardId, 0);

            object obj = null;
            // If the key is missing or its value is not a List<object>, the learned list is left
            // as it was. Otherwise each element is appended to whatever the list already holds.
            // Each element is turned into text and parsed, so any element whose text is not an
            // integer makes int.Parse throw.
            data.TryGetValue(ADDTYPEKEY, out obj);
            List<object> objs = obj as List<object>;
            if (objs != null)
            {
                for (int i = 0; i < objs.Count; i++)
                {
                    //人物学习需要记得是类型Type，而非ID
                    BlockType blocktype = (BlockType)int.Parse(objs[i].ToString());
                    m_AddBlockType.Add(blocktype);
                }

            }
            // For example, learned [A, B] with C in progress gives [A, B, C]. The property getter
            // is used so the stored int is compared as a BlockType.
            m_AllBlockType.AddRange(m_AddBlockType);
            if (InProgressLearnBlock != BlockType.None)
            {
                m_AllBlockType.Add(InProgressLearnBlock);
            }
            return true;
        }
        //写存储文件
        public override void WriteToFile(SimpleJson.JsonObject data)
        {
            // A hero with no learning progress and id 0 is saved as a default record. That record
            // has id 60001, the same id ClearData assigns, and zero, empty or false for every
            // other field, whatever is in memory. The learned-type array below is still written
            // from the list.
            if (m_LearnProgress == 0 && m_DataId == 0)
            {
                data.Add(IDKEY, 60001);
                data.Add(LEARNPROGRESSKEY, 0);
                data.Add(INPROGRESSKEY, 0);
                data.Add(STARTLEARNTIMEKEY, string.Empty);
                data.Add(STARTLEARNHOURKEY, 0);
                data.Add(NOWEXPKEY, 0);
                data.Add(WEAPONKEY, 0);
                data.Add(EQUIPKEY, 0);
                data.Add(LVUPREWARDCANGETKEY, 0);
                data.Add(LEARNREWARDCANGETKEY, false);
                data.Add(LEARNREWARDIDKEY, 0);
            }
            else
            {
                data.Add(IDKEY, (int)m_DataId);
                data.Add(LEARNPROGRESSKEY, (int)m_LearnProgress);
                data.Add(INPROGRESSKEY, (int)m_InProgressLearnBlock);
                // ToString yields the plain string held by the obscured timestamp.
                data.Add(STARTLEARNTIMEKEY, m_StartLearnTimeStamp.ToString());
                data.Add(STARTLEARNHOURKEY, (int)m_StartLearnMin);
                data.Add(NOWEXPKEY, (int)m_NowMin);
                data.Add(WEAPONKEY, (int)m_WeaponId);
                data.Add(EQUIPKEY, (int)m_EquipId);
                data.Add(LVUPREWARDCANGETKEY, (int)m_LvUpRewardCanGetId);
                data.Add(LEARNREWARDCANGETKEY, (bool)m_LearnRewardCanGet);
                data.Add(LEARNREWARDIDKEY, (int)m_LearnRewardId);
            }

            // Learned types are saved as their int values, which is the form ReadFromFile parses
            // back into BlockType.
            SimpleJson.JsonArray newArray = new SimpleJson.JsonArray();
            foreach (BlockType item in m_AddBlockType)
            {
                newArray.Add((int)item);
            }
            data.Add(ADDTYPEKEY, newArray);
        }

        //清空数据
        public override void ClearData()
        {
            // Fields are assigned directly rather than through the properties, so no dirty flag is
            // raised here.
            this.m_DataId = 60001;
            this.m_LearnProgress = 0;
            this.m_InProgressLearnBlock = 0;
            this.m_StartLearnTimeStamp = string.Empty;
            this.m_StartLearnMin = 0;
            this.m_NowMin = 0;
            this.m_WeaponId = 0;
            this.m_EquipId = 0;
            this.m_LvUpRewardCanGetId = 0;
            this.m_LearnRewardCanGet = false;
            this.m_AddBlockType.Clear();
            this.m_AllBlockType.Clear();
        }

        #endregion


        public void AddNewBlockTypeToHero(BlockType type)
        {
            // Adds a type to the learned list only once. Unlike the InProgressLearnBlock setter,
            // it neither touches m_AllBlockType nor marks data dirty.
            if (!m_AddBlockType.Contains(type))
            {
                m_AddBlockType.Add(type);
            }
        }


        public override int GetWeaponSkillId()
        {
            int SkillId = 0;
            SkillId = base.GetWeaponSkillId();
            // A base result of 0 falls back to GetWeaponAtkSkillId. If that also returns 0, the
            // method returns 0.
            if (SkillId == 0)
            {
                SkillId = GetWeaponAtkSkillId();           
            }
            return SkillId;
        }
    }
}

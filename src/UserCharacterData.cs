using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
    /// <summary>
    /// The player's characters: the hero, the other characters owned and which of them go into
    /// battle beside the hero.
    /// </summary>
    public class UserCharacterData : IUserData
    {
        #region FIELDS

        private static readonly ObscuredString HEROKEY = "hero";
        private static readonly ObscuredString CHARACTERKEY = "chars";
        private static readonly ObscuredString ONBATTLEKEY = "onbattle";

        /// <summary>
        /// The hero and up to this many characters go into battle.
        /// </summary>
        public const int MAXONBATTLE = 3;
        //初始教程后加入队伍的角色, 试玩关卡的队伍.
        private const int STARTCHARACTERID = 60003;

        private HeroData m_HeroData = new HeroData();
        private List<GameCharacterData> m_Characters = new List<GameCharacterData>();
        private List<ObscuredInt> m_OnBattle = new List<ObscuredInt>();

        private bool m_CharacterDataIsDirty = true;
        private bool m_OnBattleInfoIsDirty = true;

        #endregion

        #region PROPERTY

        public HeroData HeroData
        {
            get { return m_HeroData; }
        }

        /// <summary>
        /// The characters in battle beside the hero, in team order.
        /// </summary>
        public List<GameCharacterData> OnBattleCharacter
        {
            get
            {
                List<GameCharacterData> ret = new List<GameCharacterData>();
                for (int i = 0; i < m_OnBattle.Count; i++)
                {
                    GameCharacterData data = m_Characters.Find(s => s.DataId == m_OnBattle[i]);
                    if (data != null)
                    {
                        ret.Add(data);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// The characters owned but not in battle.
        /// </summary>
        public List<GameCharacterData> OffBattleCharacter
        {
            get { return m_Characters.FindAll(s => !m_OnBattle.Contains(s.DataId)); }
        }

        public bool CharacterDataIsDirty
        {
            get { return m_CharacterDataIsDirty; }
            set { m_CharacterDataIsDirty = value; }
        }

        public bool OnBattleInfoIsDirty
        {
            get { return m_OnBattleInfoIsDirty; }
            set { m_OnBattleInfoIsDirty = value; }
        }

        /// <summary>
        /// Characters owned, the hero included.
        /// </summary>
        public int Progress
        {
            get { return m_Characters.Count + 1; }
        }

        #endregion

        public UserCharacterData()
        {
            ClearData();
        }

        #region IUserData

        public bool ReadFromFile(JsonObject data)
        {
            ClearData();
            object obj;
            if (data.TryGetValue(HEROKEY, out obj) && obj is JsonObject)
            {
                m_HeroData = new HeroData();
                m_HeroData.ReadFromFile((JsonObject)obj);
            }
            if (data.TryGetValue(CHARACTERKEY, out obj) && obj is List<object>)
            {
                List<object> list = (List<object>)obj;
                for (int i = 0; i < list.Count; i++)
                {
                    JsonObject charObj = list[i] as JsonObject;
                    GameCharacterData character = new GameCharacterData();
                    if (charObj != null && character.ReadFromFile(charObj) && GetCharacterHad(character.DataId) == null)
                    {
                        m_Characters.Add(character);
                    }
                }
            }
            JsonUtility.AnalysisIntList(data, ONBATTLEKEY, m_OnBattle);
            m_CharacterDataIsDirty = true;
            m_OnBattleInfoIsDirty = true;
            return true;
        }

        public void WriteToFile(JsonObject data)
        {
            data.Add(HEROKEY, JsonUtility.AddTToJsonObject(m_HeroData));
            JsonArray list = new JsonArray();
            for (int i = 0; i < m_Characters.Count; i++)
            {
                list.Add(JsonUtility.AddTToJsonObject(m_Characters[i]));
            }
            data.Add(CHARACTERKEY, list);
            data.Add(ONBATTLEKEY, JsonUtility.AddListToJsonArray(m_OnBattle));
        }

        /// <summary>
        /// Back to a new player's roster: the default hero alone.
        /// </summary>
        public void ClearData()
        {
            m_HeroData = new HeroData();
            m_HeroData.ClearData();
            m_Characters.Clear();
            m_OnBattle.Clear();
            m_CharacterDataIsDirty = true;
            m_OnBattleInfoIsDirty = true;
        }

        #endregion

        #region PUBLIC Function

        /// <summary>
        /// The owned character with that id (the hero for the hero's id), or null.
        /// </summary>
        public GameCharacterData GetCharacterHad(int id)
        {
            if (m_HeroData.DataId == id)
            {
                return m_HeroData;
            }
            return m_Characters.Find(s => s.DataId == id);
        }

        /// <summary>
        /// Adds a character once; it joins the team while there is room.
        /// </summary>
        public void AddCharacter(int id)
        {
            if (GetCharacterHad(id) != null)
            {
                return;
            }
            m_Characters.Add(new GameCharacterData(id));
            m_CharacterDataIsDirty = true;
            if (m_OnBattle.Count < MAXONBATTLE)
            {
                m_OnBattle.Add(id);
                m_OnBattleInfoIsDirty = true;
            }
        }

        /// <summary>
        /// The team, with the hero first when includeHero.
        /// </summary>
        public List<GameCharacterData> GetAllOnBattleCharacter(bool includeHero)
        {
            List<GameCharacterData> ret = new List<GameCharacterData>();
            if (includeHero)
            {
                ret.Add(m_HeroData);
            }
            ret.AddRange(OnBattleCharacter);
            return ret;
        }

        public bool IsOnlyHeroOnBattle()
        {
            return OnBattleCharacter.Count == 0;
        }

        /// <summary>
        /// Takes the character off the team, or puts a held one on while there is room; false
        /// when nothing changed.
        /// </summary>
        public bool ChangeOnBattle(int id)
        {
            if (!m_OnBattle.Remove(id))
            {
                if (m_OnBattle.Count >= MAXONBATTLE || m_Characters.Find(s => s.DataId == id) == null)
                {
                    return false;
                }
                m_OnBattle.Add(id);
            }
            m_OnBattleInfoIsDirty = true;
            return true;
        }

        /// <summary>
        /// The team of the first (demo) battle.
        /// </summary>
        public List<GameCharacterData> GetDemoLevelOnBattleCharacter()
        {
            List<GameCharacterData> ret = new List<GameCharacterData>();
            ret.Add(new GameCharacterData(STARTCHARACTERID));
            return ret;
        }

        /// <summary>
        /// The hero of the first (demo) battle: a copy of the player's hero.
        /// </summary>
        public HeroData GetDemoHero()
        {
            return new HeroData(m_HeroData);
        }

        /// <summary>
        /// After the opening tutorial the character met there joins the team.
        /// </summary>
        public void ForStartGame()
        {
            AddCharacter(STARTCHARACTERID);
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
        }

        /// <summary>
        /// Debug: the hero learns every block type the level-up table teaches.
        /// </summary>
        public void HeroGetAllBlock()
        {
            List<HeroLvUpData> datas = HeroLvUpDataManager.Instance.GetAllData();
            for (int i = 0; i < datas.Count; i++)
            {
                m_HeroData.AddNewBlockTypeToHero(datas[i].LearnBlockType);
            }
            m_CharacterDataIsDirty = true;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
        }

        /// <summary>
        /// The set effects of the team's worn weapons and equipment in that scene: for each item
        /// set, every tier whose count of worn pieces is reached.
        /// </summary>
        public List<EquipEffectData> GetGroupAndMatesEffectData(LevelScene scene)
        {
            List<EquipEffectData> ret = new List<EquipEffectData>();
            Dictionary<int, int> groupCount = new Dictionary<int, int>();
            Dictionary<int, GroupEquipData> groupData = new Dictionary<int, GroupEquipData>();
            List<GameCharacterData> team = GetAllOnBattleCharacter(true);
            for (int i = 0; i < team.Count; i++)
            {
                ItemData[] worn = new ItemData[] { team[i].GetWeaponData(), team[i].GetEquipData() };
                for (int j = 0; j < worn.Length; j++)
                {
                    ItemData item = worn[j];
                    if (item == null || item.ItemGroup == 0 || item.GroupEquipData == null)
                    {
                        continue;
                    }
                    if (!item.GroupEquipData.IsUserCanTrigger(team[i].DataId))
                    {
                        continue;
                    }
                    int count;
                    groupCount.TryGetValue(item.ItemGroup, out count);
                    groupCount[item.ItemGroup] = count + 1;
                    groupData[item.ItemGroup] = item.GroupEquipData;
                }
            }
            foreach (var pair in groupCount)
            {
                GroupEquipData group = groupData[pair.Key];
                if (!group.IsSceneCanTrigger(scene))
                {
                    continue;
                }
                for (int i = 0; i < group.EffectData.Count; i++)
                {
                    if (group.EffectData[i].NeedCount <= pair.Value)
                    {
                        ret.AddRange(group.EffectData[i].Data);
                    }
                }
            }
            return ret;
        }

        #endregion
    }
}

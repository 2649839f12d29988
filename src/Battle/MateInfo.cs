namespace Garvibex.Battle
{
    using System.Collections.Generic;

    /// <summary>
    /// A team member: its colour and skills come from the weapon it wears; the hero (a HeroData)
    /// leads the team and also attacks for the colours it has learned.
    /// </summary>
    public class MateInfo : CharacterInfo
    {
        private GameCharacterData m_CharData;
        private BlockType m_BlockType;
        private bool m_IsLeader;
        private List<BlockType> m_LeaderAddedType = new List<BlockType>();
        private int m_MatchSkill;
        private int m_MatchAtkSkill;
        private ItemData m_EquipData;

        public MateInfo(GameCharacterData data) : base(data.Data)
        {
            m_CharData = data;
            m_BlockType = data.GetWeaponBlockType();
            m_MatchSkill = data.GetWeaponSkillId();
            m_MatchAtkSkill = data.GetWeaponAtkSkillId();
            m_EquipData = data.GetEquipData();
            HeroData hero = data as HeroData;
            m_IsLeader = hero != null;
            if (hero != null && hero.AddBlockType != null)
            {
                m_LeaderAddedType.AddRange(hero.AddBlockType);
            }
        }

        public GameCharacterData CharData { get { return m_CharData; } }
        public BlockType blockType { get { return m_BlockType; } }
        public bool isLeader { get { return m_IsLeader; } }
        public List<BlockType> LeaderAddedType { get { return m_LeaderAddedType; } }
        public int MatchSkill { get { return m_MatchSkill; } }
        public int MatchAtkSkill { get { return m_MatchAtkSkill; } }
        public ItemData EquipData { get { return m_EquipData; } }
    }
}

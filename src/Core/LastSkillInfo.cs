using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// An enemy skill effect that lasts several rounds.
    /// </summary>
    public class LastSkillInfo
    {
        public BlockSkillData Skill;
        public int LastRound;
        public BSType Type;
        public List<BlockType> AffectTypes = new List<BlockType>();
    }
}

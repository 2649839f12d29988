using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// One attack the board asks of the team: its kind, the block colour(s) behind it and how many
    /// blocks; the battle merges consecutive normal attacks of one colour by adding counts.
    /// </summary>
    public class CoreAttackCommand : CoreCommand
    {
        public CoreAttackType AttackType;
        public List<BlockType> BlockTypes = new List<BlockType>();
        public int Count;
        public bool IsMiss;
        public bool IsResist;

        public CoreAttackCommand()
        {
            Type = CoreCommandType.Attack;
        }
    }
}

using Garvibex.Battle;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// The skill a character casts onto the board, carried by SkillToPanEventArg.Info.
    /// </summary>
    public class SkillToPanInfo
    {
        public int SkillID;
        /// <summary>
        /// World position of the caster; the skill's fly effects start there.
        /// </summary>
        public Vector3 Pos;
        /// <summary>
        /// The caster, or null; its CharGroup decides how the skill acts on the board.
        /// </summary>
        public BattleCharController Controller;
    }
}

/*
 * Adds events to the partial EventSystem hub whose arguments are BattlePassLevelLimitArg,
 * RequestFindBattlePlayerArg, ReturnFindBattlePlayerArg, SkillReadyToPanArg and
 * SkillToPanEventArg. Each Fire method here raises only its own event, with a null check on the
 * field and then a direct call.
 */
using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's part for the battle's events, whose arguments carry the battle characters, skills and level goals.
    /// </summary>
    public partial class EventSystem
    {
        public event EventHandler<BattlePassLevelLimitArg> BattlePassLevelLimitHandler;
        /// <summary>
        /// Handlers get the exact sender the caller passes, not the hub, so any handler that needs
        /// the source relies on the caller to supply it.
        /// </summary>
        public void FireBattlePassLevelLimitEvent(object sender, BattlePassLevelLimitArg arg)
        {
            if (BattlePassLevelLimitHandler != null)
            {
                BattlePassLevelLimitHandler(sender, arg);
            }
        }

        public event EventHandler<RequestFindBattlePlayerArg> RequestFindBattlePlayerHandler;

        public event EventHandler<ReturnFindBattlePlayerArg> ReturnFindBattlePlayerHandler;
        public void FireReturnFindBattlePlayerEvent(object sender, ReturnFindBattlePlayerArg arg)
        {
            if (ReturnFindBattlePlayerHandler != null)
            {
                ReturnFindBattlePlayerHandler(sender, arg);
            }
        }

        public event EventHandler<SkillReadyToPanArg> SkillReadyToPanHandler;
        public void FireSkillReadyToPanEvent(object sender, SkillReadyToPanArg arg)
        {
            if (SkillReadyToPanHandler != null)
            {
                SkillReadyToPanHandler(sender, arg);
            }
        }

        /// <summary>
        /// SkillToPanEventHandler and SkillReadyToPanHandler are separate lists, so firing one
        /// never calls the other's handlers.
        /// </summary>
        public event EventHandler<SkillToPanEventArg> SkillToPanEventHandler;
        public void FireSkillToPanEvent(object sender, SkillToPanEventArg arg)
        {
            if (SkillToPanEventHandler != null)
            {
                SkillToPanEventHandler(sender, arg);
            }
        }
    }
}

/*
 * Handles a lost level (state id 5). On entry it raises the battle-end event with a Fail result.
 * It then stays here until a reset is requested, and then restarts battle initialisation.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;
    using Garvibex.UI;

    /// <summary>
    /// 关卡失败
    /// </summary>
    public class BattleFailState : FSMState
    {
        public override int GetUniqueId()
        {
            return 5;
        }

        public override string ToString()
        {
            return "Level Fail State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            BattleMain main = (BattleMain)host;

            // 发出战斗结束的事件
            main.FireBattleEndEvent(GameEndType.Fail);
        }

        public override void Reason(IFSMHost host)
        {
            BattleMain main = (BattleMain)host;

            if (main.IsResetTriggered)
            {
                // The flag is cleared before the transition, so one reset request causes exactly
                // one restart.
                main.IsResetTriggered = false;
                main.PerformTransition(new StartInitTransition(), host);
            }
        }

    }
}

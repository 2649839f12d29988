/*
 * Handles a cleared level (id 4). Entering it raises the battle-end event with a Success result.
 * It stays here until a reset request clears the flag and sends the machine back to
 * initialisation.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;
    using Garvibex.UI;

    /// <summary>
    /// 过关状态
    /// </summary>
    public class BattlePassLevelState : FSMState
    {
        // 方法
        public override int GetUniqueId()
        {
            return 4;
        }

        public override string ToString()
        {
            return "Pass Level State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            // 发出战斗结束的事件 通关
            BattleMain main = (BattleMain)host;
            main.FireBattleEndEvent(GameEndType.Success);

        }

        public override void Reason(IFSMHost host)
        {
            BattleMain main = (BattleMain)host;

            if (main.IsResetTriggered)
            {
                // Clearing the flag first makes each reset request produce a single restart.
                main.IsResetTriggered = false;
                main.PerformTransition(new StartInitTransition(), host);
            }
        }
    }

}

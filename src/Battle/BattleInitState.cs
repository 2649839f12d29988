/*
 * Waiting state (id 1) during battle setup. Each Reason call checks the host's InitBattleOk flag.
 * Once the flag is set, the state moves to the player turn through StartPlayerMoveTransition.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// 初始化战场，在初始化结束后，移动到玩家移动状态
    /// </summary>
    public class BattleInitState : FSMState
    {
        // 方法
        public override int GetUniqueId()
        {
            return 1;
        }

        public override string ToString()
        {
            return "Init Battle State";
        }

        public override void Reason(IFSMHost host)
        {
            BattleMain main = host as BattleMain;
            if (main.InitBattleOk)
            {
                main.PerformTransition(new StartPlayerMoveTransition(), host);
            }
        }
    }
}

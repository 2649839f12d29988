/*
 * Runs the player turn of the battle state machine (id 2). Act plays queued player actions one
 * step at a time. Reason checks the host's battle conditions in a fixed priority and does at most
 * one thing per call: move to the next enemy, fire the last bonus, pass the level, offer extra
 * moves, fail, or hand over to the enemy turn.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// 玩家移动状态
    /// </summary>
    public class BattlePlayerMoveState : FSMState
    {
        public override int GetUniqueId()
        {
            return 2;
        }

        public override string ToString()
        {
            return "Player Move State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
        }

        public override void DoBeforeLeaving(IFSMHost host)
        {
        }

        public override void Reason(IFSMHost host)
        {
            BattleMain main = host as BattleMain;
            // Order matters. A pending enemy change and the last bonus are handled before success.
            // The add-move offer is checked before failure, so when both apply, the offer wins.
            if(main.IsNeedNextEnemy())
            {
                main.WantedLevelMoveNextEnemy();
            }
            else if(main.IsStartLastBonus())
            {
                main.FireStartLastBonus();
            }
            else if (main.IsSuccess())
            {
                main.PerformTransition(new BattleToPassLevelTransition(), host);
            }
            else if(main.IsStartShowAddMove())
            {
                main.FireShowAddMovePanel();
            }
            else if (main.IsFail())
            {
                main.PerformTransition(new BattleToLevelFailedTransition(), host);
            }
            else if (main.IsEnemyNeedMove())
            {
                main.PerformTransition(new BattleStartEnemyMoveTransition(), host);
            }
        }

        // 持续动作
        public override void Act(IFSMHost host)
        {
            BattleMain main = host as BattleMain;
            // action戏份
            if (main.IsPlayerActionEnd && main.PlayerActionsCount > 0 && !main.InWantedChangeEnemy)
            {
                // Steps run only after the previous player action has ended, while player actions
                // are still queued and no enemy change is in progress.
                main.PlayOneStepAction();
            }
        }

    }
}

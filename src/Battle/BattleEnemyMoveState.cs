/*
 * Runs the enemy turn of the battle state machine (state id 3) by polling a BattleMain host. On
 * entry it prepares the host for the enemy turn and raises the enter-enemy-move event. Act first
 * runs the one-time enemy setup and afterwards plays queued actions one step at a time. Reason
 * waits until player-side actions have ended before it either ends the battle or returns to the
 * player turn.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;
    using Garvibex.Core;

    /// <summary>
    /// 敌方移动
    /// </summary>
    public class BattleEnemyMoveState : FSMState
    {
        public override int GetUniqueId()
        {
            return 3;
        }

        public override string ToString()
        {
            return "Enemy Move State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            BattleMain main = host as BattleMain;
            // Preparation runs before the event is fired, so the host is already set up for the
            // enemy turn when the event goes out.
            main.BeforeEnemyMove();

            EnterEnemyMoveArg args = new EnterEnemyMoveArg();
            Singleton<EventSystem>.Instance.FireEnterEnemyMoveEvent(this, args);
        }

        public override void Reason(IFSMHost host)
        {
            BattleMain main = host as BattleMain;
            // Failure is tested before success, so the level fails if both hold. Neither outcome
            // is taken while IsPlayerActionEnd is false.
            if (main.IsFail() && main.IsPlayerActionEnd)
            {
                main.PerformTransition(new BattleToLevelFailedTransition(), host);
            }
            else if (main.IsSuccess() && main.IsPlayerActionEnd)
            {
                main.PerformTransition(new BattleToPassLevelTransition(), host);
            }
            else if (main.InitEnemyMoveOk && main.EnemyActionsCount == 0 && main.InActionCharactersCount == 0 && main.IsPlayerActionEnd && main.EnemyBlockSkillTime <= 0)
            {
                main.EnemiesMoveEnd();
                main.PerformTransition(new BattleStartPlayerMoveTransition(), host);
            }

        }

        public override void Act(IFSMHost host)
        {
            BattleMain main = host as BattleMain;

            // 初始化
            if (!main.InitEnemyMoveOk && main.Enemy != null)
            {
                // Setup runs only while it is not yet done and an enemy exists. With no enemy,
                // neither branch runs, because the else branch also needs InitEnemyMoveOk.
                main.BeforeEnemyMoveInit();
            }
            else if(main.InitEnemyMoveOk && main.InActionCharactersCount == 0)
            {
                // A new step starts only when no character is still acting, so steps do not
                // overlap within this state.
                main.PlayOneStepAction();
            }
        }
    }

}

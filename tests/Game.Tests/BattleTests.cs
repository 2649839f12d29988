using System;
using System.Collections.Generic;
using System.IO;
using Garvibex;
using Garvibex.Battle;
using PelviRio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The battle: its state machines, its characters and the panels its flow waits on.
    /// </summary>
    public class BattleTests : IDisposable
    {
        readonly string m_Dir;

        public BattleTests()
        {
            EngineLoop.Reset();
            m_Dir = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_Dir);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static void Load(IDataResolver table, string name)
        {
            table.ResetData();
            Assert.True(table.LoadDataFromAsset(Resources.Load<TextAsset>("Data/" + name)), name);
        }

        /// <summary>
        /// A state that writes down its hooks, as the battle's states do their work in them.
        /// </summary>
        class LogState : FSMState
        {
            readonly int m_Id;
            readonly List<string> m_Log;
            public LogState(int id, List<string> log) { m_Id = id; m_Log = log; }
            public override int GetUniqueId() { return m_Id; }
            public override void DoBeforeEntering(IFSMHost host) { m_Log.Add("enter " + m_Id); }
            public override void DoBeforeLeaving(IFSMHost host) { m_Log.Add("leave " + m_Id); }
        }

        class Host : IFSMHost { }

        #region State machines
        [Fact]
        public void TransitionsAreMatchedByIdSoBothPlayerMoveTransitionsLeadBack()
        {
            // The battle's table: the enemy's move returns to the player's move under
            // StartPlayerMoveTransition, while the enemy state performs BattleStartPlayerMoveTransition.
            var log = new List<string>();
            var init = new LogState((int)BattleState.InitBattle, log);
            var player = new LogState((int)BattleState.PlayerMove, log);
            var enemy = new LogState((int)BattleState.EnemyMove, log);
            var pass = new LogState((int)BattleState.PassLevel, log);
            var fail = new LogState((int)BattleState.LevelFail, log);
            init.AddTransition(new StartPlayerMoveTransition(), player);
            player.AddTransition(new BattleStartEnemyMoveTransition(), enemy);
            player.AddTransition(new BattleToPassLevelTransition(), pass);
            player.AddTransition(new BattleToLevelFailedTransition(), fail);
            enemy.AddTransition(new StartPlayerMoveTransition(), player);
            enemy.AddTransition(new BattleToLevelFailedTransition(), fail);
            pass.AddTransition(new StartInitTransition(), init);

            Assert.Same(player, enemy.GetNextState(new BattleStartPlayerMoveTransition()));
            Assert.Same(enemy, player.GetNextState(new BattleStartEnemyMoveTransition()));
            Assert.Same(fail, enemy.GetNextState(new BattleToLevelFailedTransition()));
            Assert.Same(init, pass.GetNextState(new StartInitTransition()));
            // An unknown or invalid transition answers the invalid state, never null.
            Assert.False(InvalidState.IsValidState(init.GetNextState(new BattleToPassLevelTransition())));
            Assert.False(InvalidState.IsValidState(player.GetNextState(null)));
            Assert.False(InvalidState.IsValidState(null));
            Assert.False(InvalidTransition.IsValidTransition(null));
            Assert.False(InvalidTransition.IsValidTransition(InvalidTransition.Instance));
            Assert.True(InvalidTransition.IsValidTransition(new StartIdleTransition()));

            // A machine runs the hooks in order: leave the old state, enter the new one.
            var fsm = new FSMSystem();
            foreach (var s in new IFSMState[] { init, player, enemy, pass, fail }) fsm.AddState(s);
            var host = new Host();
            Assert.Equal((int)BattleState.InitBattle, fsm.CurrentStateID);
            fsm.PerformTransition(new StartPlayerMoveTransition(), host);
            fsm.PerformTransition(new BattleStartEnemyMoveTransition(), host);
            fsm.PerformTransition(new BattleStartPlayerMoveTransition(), host);
            fsm.PerformTransition(new StartInitTransition(), host); // the player state has none: ignored
            fsm.PerformTransition(new BattleToPassLevelTransition(), host);
            Assert.Equal((int)BattleState.PassLevel, fsm.CurrentStateID);
            Assert.Equal(new[] { "leave 1", "enter 2", "leave 2", "enter 3", "leave 3", "enter 2", "leave 2", "enter 4" }, log);
        }

        [Fact]
        public void CharacterPosesPlayOnTheAnimatorAndShortOnesReturnToIdle()
        {
            // The world map adds the pose machine to a character model as it is.
            var model = new GameObject("Char_Hero");
            var animator = model.AddComponent<Animator>();
            var fsm = model.AddComponent<CharacterFSM>();
            Assert.Same(animator, fsm.animator);
            Assert.Equal(CharActionType.Idle, fsm.CurrentAction);

            fsm.TriggerRun();
            EngineLoop.Run(1f);
            Assert.Equal(CharActionType.Run, fsm.CurrentAction); // running lasts until told otherwise
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Run"));

            fsm.SetActionLength(CharActionType.Attack, 0.5f);
            fsm.TriggerAttack();
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"));
            EngineLoop.Run(0.2f);
            Assert.Equal(CharActionType.Attack, fsm.CurrentAction);
            EngineLoop.Run(0.5f);
            Assert.Equal(CharActionType.Idle, fsm.CurrentAction);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

            fsm.TriggerDie();
            fsm.PerformTransition(new StartIdleTransition(), fsm);
            Assert.Equal(CharActionType.Idle, fsm.CurrentAction);
        }

        [Fact]
        public void EnemySkillsFireOnTheirTriggerAndAnnouncedOnesCountDown()
        {
            // Counted in moves, a skill with trigger value 3 fires at every multiple of 3, once each.
            var byTurn = new SkillUseInfo(3);
            Assert.False(byTurn.IsSkillCanUseByTriggerValue(14, true, true));
            Assert.True(byTurn.IsSkillCanUseByTriggerValue(12, false, true));
            Assert.True(byTurn.IsSkillCanUseByTriggerValue(12, true, true));
            Assert.False(byTurn.IsSkillCanUseByTriggerValue(12, true, true));
            Assert.True(byTurn.IsSkillCanUseByTriggerValue(9, true, true));
            // On its own health (or the seconds left), once the value has come down to the trigger.
            var byHp = new SkillUseInfo(200);
            Assert.False(byHp.IsSkillCanUseByTriggerValue(350, true, false));
            Assert.True(byHp.IsSkillCanUseByTriggerValue(180, true, false));
            Assert.False(byHp.IsSkillCanUseByTriggerValue(100, true, false));

            var delayed = new DelaySkill(300102, 2);
            Assert.False(delayed.IsTrigger());
            delayed.RefreshStep();
            Assert.Equal(1, delayed.Delay);
            delayed.RefreshStep();
            Assert.True(delayed.IsTrigger());
            Assert.Equal(300102, delayed.SkillId);
        }
        #endregion

        #region Characters
        static void LoadBattleTables()
        {
            Load(ParticleDataManager.Instance, "ParticleData");
            Load(SkillActionDataManager.Instance, "SkillActionData");
            Load(SkillDataManager.Instance, "SkillData");
            Load(BattleBuffDataManager.Instance, "BattleBuffData");
            Load(CharModelDataManager.Instance, "CharModelData");
            Load(CharacterDataManager.Instance, "CharacterData");
            Load(ItemDataManager.Instance, "ItemData");
            Load(LevelDataManager.Instance, "LevelData");
        }

        static UICharHpController Hud()
        {
            var hud = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Battle_CharHpUI"));
            return hud.GetComponent<UICharHpController>();
        }

        [Fact]
        public void EnemyTakesHitsOnItsHealthBarAndFallsIntoItsSecondState()
        {
            LoadBattleTables();
            Singleton<GameManager>.Instance.CurrentLevel = 150001;
            var model = new GameObject("Char_Enemy");
            model.AddComponent<Animator>();
            var enemy = model.AddComponent<EnemyController>();
            enemy.InitContoller(new EnemyInfo(CharacterDataManager.Instance.GetSafeData(61001)));
            var hud = Hud();
            enemy.SetUI(hud);

            Assert.Equal(500, enemy.CurrentHp);
            Assert.Equal(500, hud.Hp);
            Assert.True(enemy.IsPlayerCanMove);
            Assert.True(enemy.IsPlayerHadSkill());
            // Its active skill 300102 fires on moves left that are a multiple of 3.
            Assert.Equal(0, enemy.FindActiveSkillCanUse(14, 0, false, LimitType.move, true));
            Assert.Equal(300102, enemy.FindActiveSkillCanUse(12, 0, false, LimitType.move, true));

            Assert.Equal(380, enemy.GetDamage(120));
            enemy.ChangeHpShow(-120);
            Assert.Equal(380, hud.Hp);
            enemy.TriggerHit();
            Assert.Equal(CharActionType.Hit, enemy.CurrentAction);
            EngineLoop.Run(1f);
            Assert.Equal(CharActionType.Idle, enemy.CurrentAction);

            Assert.Equal(0, enemy.GetDamage(1000));
            Assert.True(enemy.IsTriggerDead());
            enemy.RefreshCharState();
            Assert.True(enemy.IsDead);
            Assert.False(enemy.IsPlayerCanMove);
            Assert.Equal(CharActionType.Vertigo, enemy.CurrentAction);
            Assert.False(hud.gameObject.activeSelf);
        }

        [Fact]
        public void TeamMembersTakeBuffsAndHitsButHaveNoHealthToLose()
        {
            LoadBattleTables();
            var hero = new HeroData(60001);
            var info = new MateInfo(hero);
            Assert.True(info.isLeader);
            Assert.Equal(100, info.Attack);
            var model = new GameObject("Char_Hero");
            model.AddComponent<Animator>();
            var mate = model.AddComponent<MateController>();
            mate.InitContoller(info, new Coordinate(0, 0));
            Assert.Equal(new Coordinate(0, 0), mate.BattlePos);
            Assert.True(mate.IsPlayerCanMove);

            // A team member's row has no health (Hp 0 marks a playable character): hits land and
            // show, but it cannot fall.
            mate.GetDamage(96);
            mate.RefreshCharState();
            Assert.False(mate.IsDead);
            Assert.False(mate.IsTriggerDead());

            // Buff 320001 (damage over time, 2 turns) acts before the turn starts and runs out.
            mate.AddBuff(BattleBuffDataManager.Instance.GetData(320001), 300001);
            Assert.Single(mate.FindBuffCheck(BuffCheckTime.BeforeTurnStart));
            mate.CheckBuffTime();
            Assert.Single(mate.Buffs);
            mate.CheckBuffTime();
            Assert.Empty(mate.Buffs);
        }
        #endregion
    }
}

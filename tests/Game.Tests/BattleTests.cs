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
            m_Dir = TestData.Fresh();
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

        #region A battle as the program plays it
        static UserDataManager Udm { get { return Singleton<UserDataManager>.Instance; } }

        /// <summary>
        /// The program's start for a battle: the asset index, every table, the kept game manager
        /// with its UI, the save (a first-time player: the demo team), the level chosen; then the
        /// battle scene the Player registers, run until the goal intro has ended the init state.
        /// </summary>
        BattleMain StartBattle(int level, Action beforeBattle = null)
        {
            EngineLoop.RegisterScene("Scene2_Battle", Path.Combine(AppContext.BaseDirectory, "Scenes", "Scene2_Battle.scene"));
            Singleton<AssetManager>.Instance.InitInEditor();
            Singleton<GameDataManager>.Instance.InitInEditor();
            UnityEngine.Object.DontDestroyOnLoad(Singleton<AssetManager>.Instance.LoadInstance("GameManager"));
            Udm.Init();
            Singleton<AudioManager>.Instance.Init();
            Singleton<Garvibex.UI.GameUIManager>.Instance.Init();
            if (beforeBattle != null)
            {
                beforeBattle();
            }
            GameManager.Instance.CurrentLevel = level;
            GameManager.Instance.FirstInPan = false;
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scene2_Battle");
            EngineLoop.Step();
            BattleMain main = UnityEngine.Object.FindObjectOfType<BattleMain>();
            Assert.NotNull(main);
            Assert.True(EngineLoop.RunUntil(() => main.InitBattleOk && main.IsGroupMoveEnd, 10f));
            EngineLoop.Step();
            Assert.Equal((int)BattleState.PlayerMove, main.CurrentState.GetUniqueId());
            return main;
        }

        /// <summary>
        /// What the board sends for one swap that clears blocks of a colour: the move it costs,
        /// the collected blocks, then the end of the cascade with the colours cleared.
        /// </summary>
        static void BoardClear(BattleMain main, BlockType type, int count)
        {
            var limit = new RefreshLimitArg();
            limit.type = AddType.Move;
            limit.count = -1;
            EventSystem.Instance.FireRefreshLimitEvent(main.m_PanManager, limit);
            var collect = new Garvibex.Core.CoreBlockCollectCommand(main.m_PanManager.Pan);
            for (int i = 0; i < count; i++) collect.counter.AddBlock((int)type, true);
            var collected = new EliminateCollectArg();
            collected.Commands = new List<Garvibex.Core.CoreCommand>();
            collected.Commands.Add(collect);
            EventSystem.Instance.FireEliminateCollectEvent(main.m_PanManager, collected);
            var info = new Garvibex.Core.CoreEliminateInfoCommand();
            var cleared = new Garvibex.Core.BlockEliminateInfo();
            cleared.type = type;
            cleared.attackType = Garvibex.Core.CoreAttackType.Normal;
            cleared.count = count;
            info.info.Add(cleared);
            var end = new EliminateEndArg();
            end.Command = info;
            end.IsSwtich = true;
            EventSystem.Instance.FireEliminateEndEvent(main.m_PanManager, end);
        }

        /// <summary>
        /// The last move spent without meeting the goals, as the board reports a swap and its
        /// round's end: the battle makes its offer of more moves.
        /// </summary>
        static Garvibex.UI.BuyTimePanel RunOutOfMoves(BattleMain main)
        {
            var limit = new RefreshLimitArg();
            limit.type = AddType.Move;
            limit.count = -main.BattleTurn;
            EventSystem.Instance.FireRefreshLimitEvent(main.m_PanManager, limit);
            EventSystem.Instance.FireRefreshLimitToUIEvent(main.m_PanManager, null);
            EventSystem.Instance.FirePanRoundEndEvent(main.m_PanManager, EventArgs.Empty);
            var offer = UnityEngine.Object.FindObjectOfType<Garvibex.UI.BuyTimePanel>();
            Assert.True(EngineLoop.RunUntil(() => offer.IsPanelShow, 5f));
            Assert.Equal("0", Moves());
            return offer;
        }

        static string Moves()
        {
            return GameObject.Find("Canvas/GameLimit/Value").GetComponent<UnityEngine.UI.Text>().text;
        }

        static bool PlayerTurnAgain(BattleMain main)
        {
            return main.CurrentState.GetUniqueId() == (int)BattleState.PlayerMove && main.IsPlayerActionEnd
                && main.PlayerActionsCount == 0 && main.InActionCharactersCount == 0;
        }

        [Fact]
        public void BoardClearMakesTheHeroStrikeAndTheEnemysTurnHitsTheTeam()
        {
            BattleMain main = StartBattle(150001);
            Assert.Equal(20, main.BattleTurn);
            Assert.Equal(2, main.MatesMap.Count);
            MateController hero = main.MateLeader;
            Assert.True(hero.Info.isLeader);
            Assert.Equal(500, main.Enemy.CurrentHp);
            bool enemyTurn = false;
            EventSystem.Instance.EnterEnemyMoveHandler += (s, a) => enemyTurn = true;

            // Three of the hero's colour: the hero walks up and strikes (attack 100, rate 100%).
            BoardClear(main, hero.Info.blockType, 3);
            Assert.True(EngineLoop.RunUntil(() => main.Enemy.CurrentHp < 500, 5f));
            Assert.Equal(400, main.Enemy.CurrentHp);
            Assert.True(EngineLoop.RunUntil(() => PlayerTurnAgain(main), 10f));
            Assert.Equal(19, main.BattleTurn);
            Assert.False(enemyTurn);

            // With 18 moves left the enemy's skill 300102 (every 3 moves) is due: its turn comes,
            // and it strikes the whole team (attack 80, rate 120%).
            BoardClear(main, hero.Info.blockType, 3);
            Assert.True(EngineLoop.RunUntil(() => enemyTurn, 10f));
            Assert.Equal(300, main.Enemy.CurrentHp);
            // Each mate's HUD shows the blow.
            Assert.True(EngineLoop.RunUntil(() => Array.FindAll(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "-96").Length == 2, 10f));
            Assert.True(EngineLoop.RunUntil(() => PlayerTurnAgain(main), 15f));
            foreach (var mate in main.MatesMap.Values) Assert.False(mate.IsDead);
            Assert.Equal(18, main.BattleTurn);
        }

        [Fact]
        public void RetriedBattleLeadsWithItsNewHero()
        {
            BattleMain main = StartBattle(150001);
            MateController old = main.MateLeader;
            // The retry resets the battle: the old team is destroyed and the level built again.
            EventSystem.Instance.FireResetGameBattleEvent(main, null);
            Assert.True(EngineLoop.RunUntil(() => main.InitBattleOk, 10f));
            Assert.NotSame(old, main.MateLeader);
            Assert.Contains(main.MateLeader, main.MatesMap.Values);
        }

        [Fact]
        public void ClearWithoutASwapAndNoEnemyStillEndsTheTurn()
        {
            // No enemy stands (as between bounty enemies): a cascade the swap did not start
            // (IsSwtich false) hits no one, yet the board must get its turn's end to unlock.
            BattleMain main = StartBattle(150001);
            main.Enemy = null;
            BattleTurnEndArg turnEnd = null;
            EventSystem.Instance.BattleTurnEndHandler += (s, a) => turnEnd = a;
            var info = new Garvibex.Core.CoreEliminateInfoCommand();
            var cleared = new Garvibex.Core.BlockEliminateInfo();
            cleared.type = main.MateLeader.Info.blockType;
            cleared.attackType = Garvibex.Core.CoreAttackType.Normal;
            cleared.count = 3;
            info.info.Add(cleared);
            var end = new EliminateEndArg();
            end.Command = info;
            end.IsSwtich = false;
            EventSystem.Instance.FireEliminateEndEvent(main.m_PanManager, end);
            Assert.True(EngineLoop.RunUntil(() => turnEnd != null, 5f));
            Assert.False(turnEnd.IsThisTurnSwitch);
            Assert.Equal(20, main.BattleTurn);
        }

        [Fact]
        public void WonBattlePaysItsCashAndOpensTheEndPanel()
        {
            BattleMain main = StartBattle(150001);
            int cash = Udm.UserCurrencyData.Cash;
            // The level asks for 10 blocks of the hero's colour (140001).
            BoardClear(main, (BlockType)140001, 10);
            // The goals met, the closing bonus starts; the board plays it and reports its end.
            Assert.True(EngineLoop.RunUntil(() => main.CurrentState.GetUniqueId() == (int)BattleState.PassLevel, 30f));
            Garvibex.UI.UIGameEndPanel end = null;
            Assert.True(EngineLoop.RunUntil(() => (end = UnityEngine.Object.FindObjectOfType<Garvibex.UI.UIGameEndPanel>()) != null && end.IsPanelShow, 10f));
            int pay = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DoubleDrop) != null ? 10 : 5;
            Assert.Equal(cash + pay, (int)Udm.UserCurrencyData.Cash);
            // The share reward (GameConfigData's SharedReward, item|count) shows its count and gives it once taken.
            Assert.Equal("+10", end.m_SharedRewardButton.m_RewardObj.m_value.text);
            Udm.UserInfoData.GetSharedReward();
            Assert.Equal(cash + pay + 10, (int)Udm.UserCurrencyData.Cash);
            Assert.Equal(0, Udm.UserInfoData.CanGetSharedReward());
        }

        [Fact]
        public void LostBattleOffersMoreMovesAndGivenUpFailsTheLevel()
        {
            BattleMain main = StartBattle(150001);
            // The offer of more moves stands in the battle's UI.
            var offer = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("BuyTimePanel")).GetComponent<Garvibex.UI.BuyTimePanel>();
            offer.gameObject.name = "BuyTimePanel";
            offer.transform.SetParent(main.m_3DMask.transform.parent, false);
            offer.gameObject.SetActive(false);
            bool failed = false;
            EventSystem.Instance.BattleFailHandler += (s, a) => failed = true;

            // Every move spent without meeting the goals; the board's last round ends.
            var limit = new RefreshLimitArg();
            limit.type = AddType.Move;
            limit.count = -20;
            EventSystem.Instance.FireRefreshLimitEvent(main.m_PanManager, limit);
            EventSystem.Instance.FirePanRoundEndEvent(main.m_PanManager, EventArgs.Empty);
            Assert.True(EngineLoop.RunUntil(() => offer.IsPanelShow, 5f));
            Assert.True(offer.IsAddLimit);
            Assert.Equal((int)BattleState.PlayerMove, main.CurrentState.GetUniqueId());

            EngineLoop.Click("Canvas/BuyTimePanel/GiveUpButton");
            Assert.True(EngineLoop.RunUntil(() => main.CurrentState.GetUniqueId() == (int)BattleState.LevelFail, 5f));
            Assert.True(EngineLoop.RunUntil(() => failed, 5f));
            Garvibex.UI.UIGameEndPanel end = null;
            Assert.True(EngineLoop.RunUntil(() => (end = UnityEngine.Object.FindObjectOfType<Garvibex.UI.UIGameEndPanel>()) != null && end.IsPanelShow, 10f));
        }

        [Fact]
        public void MovesBoughtOnTheOfferShowAtOnce()
        {
            BattleMain main = StartBattle(150001);
            Udm.AddCash(10);
            RunOutOfMoves(main);

            EngineLoop.Click("Canvas/BuyTimePanel/BuyButton");
            Assert.Equal(5, main.BattleTurn);
            Assert.Equal("5", Moves());
        }

        [Fact]
        public void OutOfMovesTheExtraMovesBoosterAddsItsMovesAndIsSpent()
        {
            const int extraMoves = 93001;
            BattleMain main = StartBattle(150001, () => Udm.AddItem(extraMoves, 1));
            Assert.Null(GameObject.Find("PANRoot/HUDRoot/AddMoveItem/Button"));
            var offer = RunOutOfMoves(main);

            // The offer shows the booster too; used, it adds the item's moves and answers the offer.
            EngineLoop.Click("PANRoot/HUDRoot/AddMoveItem/Button");
            Assert.Equal(5, main.BattleTurn);
            Assert.Equal("5", Moves());
            Assert.Equal(0, Udm.UserPackageData.GetItemCount(extraMoves));
            Assert.True(EngineLoop.RunUntil(() => !offer.IsPanelShow, 5f));
            Assert.Null(GameObject.Find("PANRoot/HUDRoot/AddMoveItem/Button"));
            Assert.True(EngineLoop.RunUntil(() => PlayerTurnAgain(main), 5f));
        }
        #endregion
    }
}

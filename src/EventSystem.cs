/*
 * Gathers the game's events in one partial class reached through Singleton<EventSystem>. Each
 * event field holds the subscribed handlers, and a paired Fire method raises the event by checking
 * the field for null and invoking it with the caller's sender and argument. Because of the event
 * keyword, code outside the class can only add or remove handlers, so it raises an event only
 * through a method of this class. Calls are synchronous: a Fire method returns after the handlers
 * have run on the caller's thread. Events declared as plain EventHandler carry EventArgs, and the
 * others carry the named argument class.
 */
using System;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// The game's event hub: each event is raised by its Fire method when anything listens.
    /// The events whose arguments need other parts of the game are in the EventSystem.*.cs files.
    /// </summary>
    public partial class EventSystem : Singleton<EventSystem>
    {
        public event EventHandler<BattleAddScoreArg> BattleAddScoreHandler;
        /// <summary>
        /// An event with no subscribers holds null, so the check skips the call instead of
        /// throwing, and after the last handler is removed with -= the field is null again.
        /// </summary>
        public void FireBattleAddScoreEvent(object sender, BattleAddScoreArg arg)
        {
            if (BattleAddScoreHandler != null)
            {
                BattleAddScoreHandler(sender, arg);
            }
        }

        /// <summary>
        /// BattleFailHandler is a plain EventHandler, so a subscriber needs the (object, EventArgs)
        /// signature and receives whatever EventArgs object the caller passes in.
        /// </summary>
        public event EventHandler BattleFailHandler;
        public void FireBattleFailEvent(object sender, EventArgs arg)
        {
            if (BattleFailHandler != null)
            {
                BattleFailHandler(sender, arg);
            }
        }

        public event EventHandler<BattleLimitArg> BattleLimitChangeHandler;
        /// <summary>
        /// The argument reaches each handler by reference, so a change one handler makes to the
        /// BattleLimitArg is seen by the handlers after it and by the caller.
        /// </summary>
        public void FireBattleLimitChangeEvent(object sender, BattleLimitArg arg)
        {
            if (BattleLimitChangeHandler != null)
            {
                BattleLimitChangeHandler(sender, arg);
            }
        }

        /// <summary>
        /// A handler added with += stays in the list, keeping its target object reachable as long
        /// as the hub is, until it is removed with -=. Adding the same handler twice makes it run
        /// twice per Fire call.
        /// </summary>
        public event EventHandler BattlePlayBlockHappyHandler;
        public void FireBattlePlayBlockHappyEvent(object sender, EventArgs arg)
        {
            if (BattlePlayBlockHappyHandler != null)
            {
                BattlePlayBlockHappyHandler(sender, arg);
            }
        }

        public event EventHandler<BattleScoreChangeArg> BattleScoreChangeHandler;
        public void FireBattleScoreChangeEvent(object sender, BattleScoreChangeArg arg)
        {
            if (BattleScoreChangeHandler != null)
            {
                BattleScoreChangeHandler(sender, arg);
            }
        }

        public event EventHandler BattleShieldDestroyHandler;
        public void FireBattleShieldDestroyEvent(object sender, EventArgs arg)
        {
            if (BattleShieldDestroyHandler != null)
            {
                BattleShieldDestroyHandler(sender, arg);
            }
        }

        public event EventHandler BattleShowTargetEndHandler;
        public void FireBattleShowTargetEndEvent(object sender, EventArgs arg)
        {
            if (BattleShowTargetEndHandler != null)
            {
                BattleShowTargetEndHandler(sender, arg);
            }
        }

        public event EventHandler<BuySomethingSuccessArg> BuySomethingSuccessHandler;

        public event EventHandler<ChangeSceneArg> ChangeSceneHandler;
        /// <summary>
        /// The method name swaps the words: FireSceneChangeEvent raises ChangeSceneHandler, so a
        /// search for one name will not turn up the other.
        /// </summary>
        public void FireSceneChangeEvent(object sender, ChangeSceneArg arg)
        {
            if (ChangeSceneHandler != null)
            {
                ChangeSceneHandler(sender, arg);
            }
        }

        /// <summary>
        /// CheckCDKEYArg goes to the handlers as given, and the hub itself reads none of its
        /// members.
        /// </summary>
        public event EventHandler<CheckCDKEYArg> CheckCDKEYHandler;
        public void FireCheckCDKEYEvent(object sender, CheckCDKEYArg arg)
        {
            if (CheckCDKEYHandler != null)
            {
                CheckCDKEYHandler(sender, arg);
            }
        }

        public event EventHandler CheckMateBuffHandler;
        public void FireCheckMateBuffEvent(object sender, EventArgs arg)
        {
            if (CheckMateBuffHandler != null)
            {
                CheckMateBuffHandler(sender, arg);
            }
        }

        public event EventHandler<CollectProperArg> CollectProperHandler;
        public void FireCollectProperEvent(object sender, CollectProperArg arg)
        {
            if (CollectProperHandler != null)
            {
                CollectProperHandler(sender, arg);
            }
        }

        public event EventHandler<DamageToEnemyEventArg> DamageToEnemyEventHandler;
        /// <summary>
        /// DamageToEnemyEventArg carries only an int Damage, and the hub passes it on without
        /// reading or checking it, so zero or negative values reach handlers unchanged.
        /// </summary>
        public void FireDamageToEnemyEvent(object sender, DamageToEnemyEventArg arg)
        {
            if (DamageToEnemyEventHandler != null)
            {
                DamageToEnemyEventHandler(sender, arg);
            }
        }

        public event EventHandler DestroyLoadingSceneHandler;
        public void FireDestroyLoadingSceneEvent(object sender, EventArgs arg)
        {
            if (DestroyLoadingSceneHandler != null)
            {
                DestroyLoadingSceneHandler(sender, arg);
            }
        }

        public event EventHandler<EliminateArg> EliminateHandler;
        /// <summary>
        /// EliminateArg.Counter maps a block id to the number of those blocks eliminated. The hub
        /// neither creates nor checks the dictionary, so a null Counter reaches handlers as it is.
        /// </summary>
        public void FireEliminateEvent(object sender, EliminateArg arg)
        {
            if (EliminateHandler != null)
            {
                EliminateHandler(sender, arg);
            }
        }

        /// <summary>
        /// EndLastBonusArg, like EnterLastBonusArg and EnterEnemyMoveArg, is an empty class, so
        /// handlers learn only that the event was fired.
        /// </summary>
        public event EventHandler<EndLastBonusArg> EndLastBonusHandler;
        public void FireEndLastBonusEvent(object sender, EndLastBonusArg arg)
        {
            if (EndLastBonusHandler != null)
            {
                EndLastBonusHandler(sender, arg);
            }
        }

        public event EventHandler<EnterEnemyMoveArg> EnterEnemyMoveHandler;
        public void FireEnterEnemyMoveEvent(object sender, EnterEnemyMoveArg arg)
        {
            if (EnterEnemyMoveHandler != null)
            {
                EnterEnemyMoveHandler(sender, arg);
            }
        }

        public event EventHandler<EnterLastBonusArg> LastBonusHandler;
        /// <summary>
        /// The event's name drops the Enter prefix: FireEnterLastBonusEvent raises
        /// LastBonusHandler, and that is the field a listener for EnterLastBonusArg has to
        /// subscribe to.
        /// </summary>
        public void FireEnterLastBonusEvent(object sender, EnterLastBonusArg arg)
        {
            if (LastBonusHandler != null)
            {
                LastBonusHandler(sender, arg);
            }
        }

        public event EventHandler GiveUpBattleHandler;
        public void FireGiveUpBattleEvent(object sender, EventArgs arg)
        {
            if (GiveUpBattleHandler != null)
            {
                GiveUpBattleHandler(sender, arg);
            }
        }

        public event EventHandler<HideBattleCameraArg> HideBattleCameraHandler;
        public void FireHideBattleCameraEvent(object sender, HideBattleCameraArg arg)
        {
            if (HideBattleCameraHandler != null)
            {
                HideBattleCameraHandler(sender, arg);
            }
        }

        public event EventHandler<HideWorldCameraArg> HideWorldCameraHandler;
        public void FireHideWorldCameraEvent(object sender, HideWorldCameraArg arg)
        {
            if (HideWorldCameraHandler != null)
            {
                HideWorldCameraHandler(sender, arg);
            }
        }

        public event EventHandler MemoryWarningHandler;
        /// <summary>
        /// A handler that throws ends the Fire call at that point. The handlers after it in the
        /// list do not run, and the exception passes back to the caller of FireMemoryWarningEvent.
        /// </summary>
        public void FireMemoryWarningEvent(object sender, EventArgs arg)
        {
            if (MemoryWarningHandler != null)
            {
                MemoryWarningHandler(sender, arg);
            }
        }

        public event EventHandler PanRoundEndHandler;
        /// <summary>
        /// Handlers run in the order they were added, each finishing before the next starts. A
        /// handler can count on another having run first only if it was added after that one.
        /// </summary>
        public void FirePanRoundEndEvent(object sender, EventArgs arg)
        {
            if (PanRoundEndHandler != null)
            {
                PanRoundEndHandler(sender, arg);
            }
        }

        public event EventHandler<PanelShowedArg> PanelShowedHandler;
        public void FirePanelShowedEvent(object sender, PanelShowedArg arg)
        {
            if (PanelShowedHandler != null)
            {
                PanelShowedHandler(sender, arg);
            }
        }

        public event EventHandler<PlayerSkillStateArg> PlayerSkillStateHandler;
        public void FirePlayerSkillStateEvent(object sender, PlayerSkillStateArg arg)
        {
            if (PlayerSkillStateHandler != null)
            {
                PlayerSkillStateHandler(sender, arg);
            }
        }

        public event EventHandler RefreshAppStoreProductHandler;

        public event EventHandler RefreshBattleItemHandler;
        public void FireRefreshBattleItemEvent(object sender, EventArgs arg)
        {
            if (RefreshBattleItemHandler != null)
            {
                RefreshBattleItemHandler(sender, arg);
            }
        }

        public event EventHandler<RefreshCurrentLevelArg> RefreshCurrentLevelHandler;
        public void FireRefreshCurrentLevelEvent(object sender, RefreshCurrentLevelArg arg)
        {
            if (RefreshCurrentLevelHandler != null)
            {
                RefreshCurrentLevelHandler(sender, arg);
            }
        }

        public event EventHandler RefreshDiCashHandler;
        public void FireRefreshDiCashEvent(object sender, EventArgs arg)
        {
            if (RefreshDiCashHandler != null)
            {
                RefreshDiCashHandler(sender, arg);
            }
        }

        public event EventHandler<RefreshGameUICameraArg> RefreshGameUICameraHandler;
        public void FireRefreshGameUICameraEvent(object sender, RefreshGameUICameraArg arg)
        {
            if (RefreshGameUICameraHandler != null)
            {
                RefreshGameUICameraHandler(sender, arg);
            }
        }

        /// <summary>
        /// RefreshLimitHandler, with its RefreshLimitArg, and RefreshLimitToUIHandler below, with
        /// plain EventArgs, are separate events, so firing one does not raise the other.
        /// </summary>
        public event EventHandler<RefreshLimitArg> RefreshLimitHandler;
        public void FireRefreshLimitEvent(object sender, RefreshLimitArg arg)
        {
            if (RefreshLimitHandler != null)
            {
                RefreshLimitHandler(sender, arg);
            }
        }

        public event EventHandler RefreshLimitToUIHandler;
        public void FireRefreshLimitToUIEvent(object sender, EventArgs arg)
        {
            if (RefreshLimitToUIHandler != null)
            {
                RefreshLimitToUIHandler(sender, arg);
            }
        }

        public event EventHandler<RefreshNewMaskArg> RefreshNewMaskHandler;
        public void FireRefreshNewMaskEvent(object sender, RefreshNewMaskArg arg)
        {
            if (RefreshNewMaskHandler != null)
            {
                RefreshNewMaskHandler(sender, arg);
            }
        }

        /// <summary>
        /// Raised by FireRefreshNoticeBoxEvent in EventSystem.Http.cs, which follows the same null
        /// check and direct call.
        /// </summary>
        public event EventHandler RefreshNoticeBoxHandler;

        public event EventHandler RefreshPackageItemHandler;
        public void FireRefreshPackageItemEvent(object sender, EventArgs arg)
        {
            if (RefreshPackageItemHandler != null)
            {
                RefreshPackageItemHandler(sender, arg);
            }
        }

        public event EventHandler RefreshPortraitHandler;

        /// <summary>
        /// Raised with a RefreshRankArg by FireRefreshRankEvent in EventSystem.Rank.cs.
        /// </summary>
        public event EventHandler<RefreshRankArg> RefreshRankHandler;

        public event EventHandler RefreshSeedPackageHandler;
        public void FireRefreshSeedPackageEvent(object sender, EventArgs arg)
        {
            if (RefreshSeedPackageHandler != null)
            {
                RefreshSeedPackageHandler(sender, arg);
            }
        }

        public event EventHandler RefreshUserCurrencyHandler;
        public void FireRefreshUserCurrencyEvent(object sender, EventArgs arg)
        {
            if (RefreshUserCurrencyHandler != null)
            {
                RefreshUserCurrencyHandler(sender, arg);
            }
        }

        /// <summary>
        /// ResetGameBattleHandler and ResetGamePuzzleHandler are separate lists, so a handler
        /// subscribed to one is not called when the other is fired.
        /// </summary>
        public event EventHandler ResetGameBattleHandler;
        public void FireResetGameBattleEvent(object sender, EventArgs arg)
        {
            if (ResetGameBattleHandler != null)
            {
                ResetGameBattleHandler(sender, arg);
            }
        }

        public event EventHandler ResetGamePuzzleHandler;
        public void FireResetGamePuzzleEvent(object sender, EventArgs arg)
        {
            if (ResetGamePuzzleHandler != null)
            {
                ResetGamePuzzleHandler(sender, arg);
            }
        }

        public event EventHandler SharedSuccessHandler;
        public void FireSharedSuccessEvent(object sender, EventArgs arg)
        {
            if (SharedSuccessHandler != null)
            {
                SharedSuccessHandler(sender, arg);
            }
        }

        public event EventHandler<ShowAddMoveArg> ShowAddMoveHandler;
        public void FireShowAddMoveEvent(object sender, ShowAddMoveArg arg)
        {
            if (ShowAddMoveHandler != null)
            {
                ShowAddMoveHandler(sender, arg);
            }
        }

        public event EventHandler<ShowMainUIAnimArg> ShowMainUIAnimHandler;
        public void FireShowMainUIAnimEvent(object sender, ShowMainUIAnimArg arg)
        {
            if (ShowMainUIAnimHandler != null)
            {
                ShowMainUIAnimHandler(sender, arg);
            }
        }

        /// <summary>
        /// ShowMainUIHandler and ShowMainUIAnimHandler take different argument types, so a handler
        /// written for one does not compile as a subscriber to the other.
        /// </summary>
        public event EventHandler<ShowMainUIArg> ShowMainUIHandler;
        public void FireShowMainUIEvent(object sender, ShowMainUIArg arg)
        {
            if (ShowMainUIHandler != null)
            {
                ShowMainUIHandler(sender, arg);
            }
        }

        public event EventHandler SocialLoginOutHandler;

        public event EventHandler SocialLoginSuccessHandler;

        /// <summary>
        /// Fire methods return nothing, so a handler can pass a result back only through the
        /// argument object or through state shared outside this call.
        /// </summary>
        public event EventHandler<TutorialEndArg> TutorialEndHandler;
        public void FireTutorialEndEvent(object sender, TutorialEndArg arg)
        {
            if (TutorialEndHandler != null)
            {
                TutorialEndHandler(sender, arg);
            }
        }

        public event EventHandler UnLockLevelHandler;
        /// <summary>
        /// Handlers of this plain EventHandler get only the sender and the EventArgs passed in, and
        /// any further state has to come from elsewhere.
        /// </summary>
        public void FireUnLockLevelEvent(object sender, EventArgs arg)
        {
            if (UnLockLevelHandler != null)
            {
                UnLockLevelHandler(sender, arg);
            }
        }

        public event EventHandler<WantedChangeIndexArg> WantedChangeIndexHandler;
        /// <summary>
        /// The hub does not check WantedChangeIndexArg for null, so a null argument reaches every
        /// handler as null.
        /// </summary>
        public void FireWantedChangeIndexEvent(object sender, WantedChangeIndexArg arg)
        {
            if (WantedChangeIndexHandler != null)
            {
                WantedChangeIndexHandler(sender, arg);
            }
        }
    }
}

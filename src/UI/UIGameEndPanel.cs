/*
 * Runs the end-of-level result screen for both wins and losses. ShowGameEnd locks the screen and
 * fills the labels. On a win it also computes the star count, saves the level record, grants
 * energy and reports the rewards, then opens the panel. When the open animation finishes,
 * ShowAnimEnd enables dragging and schedules StarAnim, which drops the earned stars one after
 * another; after the last star's effect, or at once with no stars, CheckAfterStarAnim unlocks the
 * screen and chains the random reward panel, the random boss prompt and the one-time first-level
 * reward. A ResetGameBattle event closes the panel, and ClearBG undoes the background that
 * RefreshBG set.
 */
using PelviRio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class UIGameEndPanel : UIPanelBase, IDragPanel
    {
        public float m_StarAnimWaitTime = 0.2f;
        public List<Image> m_stars;
        public List<GameObject> m_StarFx;
        public float m_StarFallTime = 0.5f;
        public float m_StarOffsetTime = 0.3f;
        public float m_StarStartPosY = 50f;
        public float m_StarStartScale = 1.4f;
        public Text m_LevelLabel;
        public Text m_LevelType;
        public Text m_ScoreLable;
        public Text m_GoldLabel;
        public Text m_HealLabel;
        public DragPanel m_DragPanel;
        public Transform m_DragGroup;
        public RankPanel m_RankPanle;
        public GameObject m_DoubleDropTip;
        public SharedRewardButton m_SharedRewardButton;
        public GameObject m_SuccessPanel;
        public GameObject m_FailPanel;
        public Image m_BG;
        /// <summary>
        /// Set in ShowGameEnd and read by every later callback, so ShowGameEnd must run before any
        /// button, drag or animation callback uses it.
        /// </summary>
        private ShowGameEndArg m_CurrentArg;
        /// <summary>
        /// False from ShowGameEnd until the open animation ends; OnDrag and OnDragEnd ignore all
        /// input while it is false.
        /// </summary>
        private bool m_CanDarg;
        /// <summary>
        /// Boss level offered after a win; 0 means CheckRomdomBoss opens no prompt.
        /// </summary>
        private int m_RandomBossLevelId;
        /// <summary>
        /// Number of stars StarAnim animates: 0 on a loss, 0 to 3 on a win.
        /// </summary>
        private int m_ShowStar;

        /// <summary>
        /// Unlocks the screen locked by ShowGameEnd. When a random reward exists, the boss prompt
        /// is not opened here but waits for the reward panel's RandomRewardEnd callback.
        /// </summary>
        private void CheckAfterStarAnim()
        {
            Singleton<GameUIManager>.Instance.LockScreen(false, true);
            if (this.m_CurrentArg.RandomReward != null)
            {
                Singleton<GameUIManager>.Instance.OpenRandomRewardPanel(this.m_CurrentArg.RandomReward, GameUtility.GetString(StringType.HighLevel_RandomRewardText), this.m_CurrentArg.isDoubleDrop, new Callback(this.RandomRewardEnd));
            }
            else
            {
                this.CheckRomdomBoss();
            }
            // Only a win on the level whose number is 1 qualifies, once per user: the flag is set
            // and the info data written before the items are added, so the reward is recorded as
            // taken before it is handed out.
            if ((this.m_CurrentArg.type == GameEndType.Success) && (GameUtility.GetLevelByLevelId(this.m_CurrentArg.data.Id) == 1) && !Singleton<UserDataManager>.Instance.UserInfoData.HadGetPassLevel1Reward)
            {
                List<UserItemData> passLevelReward = GameConfigDataManager.Instance.GetPassLevelReward();
                if (passLevelReward != null)
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.HadGetPassLevel1Reward = true;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                    Singleton<UserDataManager>.Instance.AddItem(passLevelReward);
                    Singleton<GameUIManager>.Instance.OpenRandomRewardPanel(passLevelReward, GameUtility.GetString(StringType.Level0_RewardName), this.m_CurrentArg.isDoubleDrop, null);
                }
            }
        }

        private void CheckRomdomBoss()
        {
            if (this.m_RandomBossLevelId != 0)
            {
                Singleton<GameUIManager>.Instance.OpenConBox(GameUtility.GetString(StringType.EnterRandomBoss), new Callback(this.RandomBossOk));
            }
        }

        /// <summary>
        /// Acts only while a texture is set, so a second call after a reset or close does nothing.
        /// It reverses RefreshBG by hiding the image, dropping the texture and firing the camera
        /// event with true, where RefreshBG fires false.
        /// </summary>
        private void ClearBG()
        {
            if (this.m_BG.material.mainTexture != null)
            {
                this.m_BG.gameObject.SetActive(false);
                this.m_BG.material.mainTexture = null;
                this.SendHideBattleCameraEvent(true);
            }
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            this.ClearBG();
            this.m_SharedRewardButton.PanelExit();
        }

        /// <summary>
        /// Dragging and the star sequence start only once the panel has finished opening; the game
        /// is flagged as ended at the same point.
        /// </summary>
        protected override void DoSomethingAfterOpenAnim()
        {
            this.ShowAnimEnd();
            Singleton<GameManager>.Instance.IsGameEnd = true;
        }

        /// <summary>
        /// Also hides every star image so StarAnim can re-enable exactly the earned ones.
        /// Thresholds are tested from the highest down and a score equal to a threshold counts:
        /// with star scores of 1000, 2000 and 3000, a score of 2000 gives 2, 2999 gives 2 and 999
        /// gives 0.
        /// </summary>
        public int GetStar(ShowGameEndArg arg)
        {
            int stars = 0;
            for (int i = 0; i < this.m_stars.Count; i++)
            {
                this.m_stars[i].enabled = false;
            }
            if (arg.totalScore >= arg.data.Star3Score)
            {
                stars = 3;
                return stars;
            }
            if (arg.totalScore >= arg.data.Star2Score)
            {
                stars = 2;
                return stars;
            }
            if (arg.totalScore >= arg.data.Star1Score)
            {
                stars = 1;
            }
            return stars;
        }

        /// <summary>
        /// Events are registered and the drag panel initialised before ShowGameEnd opens the panel;
        /// the background is applied last and only when a texture is given.
        /// </summary>
        public void InitPanel(ShowGameEndArg arg, Texture2D bgtex)
        {
            this.RegisterEvent();
            this.m_DragPanel.Init(this);
            this.ShowGameEnd(arg);
            this.RefreshBG(bgtex);
        }

        /// <summary>
        /// Same exit path as OnExitButtonClick, except that OpenNextLevel is set before the World
        /// scene loads.
        /// </summary>
        public void NextButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameManager>.Instance.OpenNextLevel = true;
            // Timers started by this screen, such as pending star steps, are stopped before the
            // scene change.
            Singleton<UnityTimer>.Instance.StopALL();
            LevelManager.Instance.LoadLevel(Level.World, null);
        }

        /// <summary>
        /// Called when the energy panel closes; repeats the paid reset from ResetOkCallBack only if
        /// energy now covers the cost, and does nothing otherwise.
        /// </summary>
        private void OnBuyEnergyCallBack()
        {
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= this.m_CurrentArg.data.LevelCost)
            {
                Singleton<UserDataManager>.Instance.AddEnergy(-this.m_CurrentArg.data.LevelCost, true, true);
                Singleton<EventSystem>.Instance.FireResetGamePuzzleEvent(this, null);
                Singleton<EventSystem>.Instance.FireResetGameBattleEvent(this, null);
                this.ClearBG();
            }
        }

        private void OnDestroy()
        {
            this.UnRegisterEvent();
        }

        /// <summary>
        /// The group moves only if the new y stays strictly between 0 and 324. A step that would
        /// cross is dropped, not clamped: at y 300 a delta of 30 (to 330) leaves the group at 300.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (this.m_CanDarg)
            {
                float newY = this.m_DragGroup.localPosition.y + delta.y;
                if ((newY < 324f) && (newY > 0f))
                {
                    this.m_DragGroup.localPosition += new Vector3(0f, delta.y, 0f);
                }
            }
        }

        /// <summary>
        /// Snaps to one of the two rest positions: a positive final delta tweens to 324 in 0.2 s,
        /// and a zero or negative one tweens back to 0.
        /// </summary>
        public void OnDragEnd(Vector2 delta)
        {
            if (this.m_CanDarg)
            {
                if (delta.y > 0f)
                {
                    this.m_DragGroup.DOLocalMoveY(324f, 0.2f, false);
                }
                else if (delta.y <= 0f)
                {
                    this.m_DragGroup.DOLocalMoveY(0f, 0.2f, false);
                }
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<UnityTimer>.Instance.StopALL();
            LevelManager.Instance.LoadLevel(Level.World, null);
        }

        public void OnGoCharacterSystemButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenCharacterSystemManager();
        }

        public void OnGoStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Cash);
        }

        /// <summary>
        /// Retries on High levels are limited per level pool: remaining = HighLevelCanPlayTime
        /// minus starts so far. For example, 3 - 3 = 0 shows a message and no confirm box. Energy
        /// is checked only after confirmation, in ResetOkCallBack.
        /// </summary>
        public void OnResetButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (this.m_CurrentArg.data.LevelType == LevelType.High)
            {
                int timesLeft = GameConfigDataManager.Instance.HighLevelCanPlayTime - Singleton<UserDataManager>.Instance.UserInfoData.GetHighLevelStartTime(this.m_CurrentArg.data.LevelPool);
                if (timesLeft <= 0)
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
                    return;
                }
            }
            string format = GameUtility.GetString(StringType.ResetGame);
            // The confirm text is the localized format string with the level's energy cost filled
            // in.
            Singleton<GameUIManager>.Instance.OpenConBox(string.Format(format, this.m_CurrentArg.data.LevelCost), new Callback(this.ResetOkCallBack));
        }

        /// <summary>
        /// Sharing needs a UDID; the shared image is the file passlevel.png under the persistent
        /// data path.
        /// </summary>
        public void OnShareButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                Singleton<PlatFormManager>.Instance.ShareImgToWeChatMoments(Application.persistentDataPath + "/passlevel.png");
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
            }
        }

        /// <summary>
        /// With enough energy the cost is deducted and both reset events fire; the battle reset
        /// also reaches ResetGame, which closes this panel. Otherwise the energy panel opens with
        /// OnBuyEnergyCallBack as its callback. The confirm box is closed in both cases.
        /// </summary>
        private void ResetOkCallBack()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= this.m_CurrentArg.data.LevelCost)
            {
                Singleton<UserDataManager>.Instance.AddEnergy(-this.m_CurrentArg.data.LevelCost, true, true);
                Singleton<EventSystem>.Instance.FireResetGamePuzzleEvent(this, null);
                Singleton<EventSystem>.Instance.FireResetGameBattleEvent(this, null);
                this.ClearBG();
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.EnergyNotEnough);
                Singleton<GameUIManager>.Instance.OnOpenEnergyPanel(new Callback(this.OnBuyEnergyCallBack));
            }
            Singleton<GameUIManager>.Instance.CloseConBox();
        }

        /// <summary>
        /// The boss level id is handed to GameManager through StartLevelLoadWorldEnd before the
        /// World scene loads.
        /// </summary>
        private void RandomBossOk()
        {
            Singleton<GameUIManager>.Instance.CloseConBox();
            GameManager.Instance.StartLevelLoadWorldEnd = this.m_RandomBossLevelId;
            LevelManager.Instance.LoadLevel(Level.World, null);
        }

        private void RandomRewardEnd()
        {
            this.CheckRomdomBoss();
        }

        /// <summary>
        /// Paired with UnRegisterEvent, which OnDestroy calls.
        /// </summary>
        private void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.ResetGameBattleHandler += new EventHandler(this.ResetGame);
        }

        public void RefreshBG(Texture2D tex)
        {
            if (tex != null)
            {
                this.m_BG.material.mainTexture = tex;
                this.m_BG.gameObject.SetActive(true);
                this.SendHideBattleCameraEvent(false);
            }
        }

        /// <summary>
        /// Ignored while the panel is not shown; otherwise running coroutines are stopped and the
        /// panel closes without animation.
        /// </summary>
        private void ResetGame(object obj, EventArgs arg)
        {
            if (base.m_IsPanelShow)
            {
                base.StopAllCoroutines();
                base.ClosePanelDirect(true);
            }
        }

        private void SendHideBattleCameraEvent(bool isshow)
        {
            HideBattleCameraArg args = new HideBattleCameraArg();
            args.isshow = isshow;
            Singleton<EventSystem>.Instance.FireHideBattleCameraEvent(this, args);
        }

        public void ShowGameEnd(ShowGameEndArg arg)
        {
            // The lock set here is released only in CheckAfterStarAnim, at the end of the star
            // sequence.
            Singleton<GameUIManager>.Instance.LockScreen(true, true);
            this.m_LevelLabel.text = GameUtility.GetLevelByLevelId(arg.data.Id).ToString();
            this.m_CurrentArg = arg;
            // The level-type label is one of two fixed texts, chosen by whether the level type is
            // High.
            if (arg.data.LevelType == LevelType.High)
            {
                this.m_LevelType.text = "精英";
            }
            else
            {
                this.m_LevelType.text = "普通";
            }
            switch (arg.type)
            {
                case GameEndType.Success:
                {
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_BattleSuccess);
                    this.m_RandomBossLevelId = arg.RandomBossLevelId;
                    this.m_SuccessPanel.SetActive(true);
                    this.m_FailPanel.SetActive(false);
                    this.m_ScoreLable.text = arg.totalScore.ToString();
                    this.m_GoldLabel.text = arg.CashCount.ToString();
                    this.m_ShowStar = this.GetStar(arg);
                    this.m_DoubleDropTip.SetActive(arg.isDoubleDrop);
                    // Stars stored before this result, read before SetAndSaveLevelRecord
                    // overwrites the record.
                    int starByLevelId = Singleton<UserDataManager>.Instance.UserLevelData.GetStarByLevelId(arg.data.Id);
                    int differenceStar = Singleton<UserDataManager>.Instance.UserLevelData.SetAndSaveLevelRecord(arg.data.Id, arg.totalScore, this.m_ShowStar);
                    // The energy reward is twice the returned star difference, less 1 when the
                    // level had no stars before, and doubled again on High levels. If the call
                    // returns 3 on a first clear: 3 × 2 = 6, minus 1 = 5, or 10 on a High level; a
                    // difference of 0 gives 0.
                    int getEnergy = differenceStar * 2;
                    if ((starByLevelId == 0) && (getEnergy > 0))
                    {
                        getEnergy--;
                    }
                    if (arg.data.LevelType == LevelType.High)
                    {
                        getEnergy *= 2;
                    }
                    this.m_HealLabel.text = getEnergy.ToString();
                    // The label shows the value at once, while the energy itself is added one
                    // frame later.
                    Singleton<UnityTimer>.Instance.WaitForFrame(1, () => Singleton<UserDataManager>.Instance.AddEnergy(getEnergy, true, true));
                    Singleton<UserDataManager>.Instance.UploadAll(true, false);
                    // The analytics list holds the cash, the energy just computed and the random
                    // reward if there is one.
                    List<UserItemData> userItemDataList = new List<UserItemData>();
                    userItemDataList.Add(new UserItemData(GameUtility.CashItemId, this.m_CurrentArg.CashCount));
                    userItemDataList.Add(new UserItemData(GameUtility.EnergyItemId, getEnergy));
                    if (this.m_CurrentArg.RandomReward != null)
                    {
                        userItemDataList.Add(this.m_CurrentArg.RandomReward);
                    }
                    Singleton<GameAnalysisManager>.Instance.SendLevelRewardEvent(userItemDataList);
                    break;
                }
                case GameEndType.Fail:
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_BattleFail);
                    this.m_SuccessPanel.SetActive(false);
                    this.m_FailPanel.SetActive(true);
                    // With no stars, StarAnim goes straight to CheckAfterStarAnim.
                    this.m_ShowStar = 0;
                    break;
            }
            this.m_SharedRewardButton.Init();
            // The rank panel is filled two frames later, after the panel has been shown.
            Singleton<UnityTimer>.Instance.WaitForFrame(2, () => this.m_RankPanle.InitPanel(arg.data.Id));
            // Dragging stays off until DoSomethingAfterOpenAnim calls ShowAnimEnd.
            this.m_CanDarg = false;
            base.ShowPanelDirect(UIPanelType.GameEndPanel, true);
            Singleton<GameAnalysisManager>.Instance.SendLevelEndStateEvent(arg.type, arg.totalScore, this.m_ShowStar, arg.RandomReward);
        }

        private void ShowAnimEnd()
        {
            this.m_CanDarg = true;
            // The star sequence waits m_StarAnimWaitTime seconds, 0.2 by default.
            Singleton<UnityTimer>.Instance.StartTimer(this, this.m_StarAnimWaitTime, () => this.StarAnim());
        }

        /// <summary>
        /// Every effect object is hidden first. Star j starts after j × m_StarOffsetTime: a timer
        /// enables it and plays the sound as its scale, fade and move tweens begin. These bring it
        /// from m_StarStartScale, half alpha and m_StarStartPosY to normal size, full alpha and the
        /// origin over m_StarFallTime. On landing its effect shows for 0.8 s. With the defaults and
        /// 3 stars, star 3 starts at 0.6 s, lands at 1.1 s, and its effect ends at 1.9 s, when
        /// CheckAfterStarAnim runs. m_stars and m_StarFx need at least m_ShowStar entries.
        /// </summary>
        private void StarAnim()
        {
            for (int i = 0; i < this.m_StarFx.Count; i++)
            {
                this.m_StarFx[i].SetActive(false);
            }
            if (this.m_ShowStar > 0)
            {
                for (int j = 0; j < this.m_ShowStar; j++)
                {
                    // Only the last star's callback continues the flow; earlier stars only hide
                    // their own effect.
                    bool lastone = j == (this.m_ShowStar - 1);
                    // Copy of j for the closures. A for-loop variable is shared across iterations,
                    // so capturing j directly would give every callback its final value.
                    int n = j;
                    Image Star = this.m_stars[j];
                    Singleton<UnityTimer>.Instance.StartTimer(this, j * this.m_StarOffsetTime, () => {
                        Singleton<AudioManager>.Instance.Play(AudioType.Audio_GetStar);
                        Star.enabled = true;
                    });
                    Star.rectTransform.anchoredPosition = new Vector2(0f, this.m_StarStartPosY);
                    Star.color = new Color(1f, 1f, 1f, 0.5f);
                    Star.rectTransform.localScale = new Vector3(this.m_StarStartScale, this.m_StarStartScale, this.m_StarStartScale);
                    Star.rectTransform.DOScale(1f, this.m_StarFallTime).SetEase<Tweener>(Ease.OutCubic).SetDelay<Tweener>(this.m_StarOffsetTime * j);
                    Star.DOFade(1f, this.m_StarFallTime).SetEase<Tweener>(Ease.OutCubic).SetDelay<Tweener>(this.m_StarOffsetTime * j);
                    Star.rectTransform.DOAnchorPos(Vector2.zero, this.m_StarFallTime, false).SetEase<Tweener>(Ease.OutCubic).SetDelay<Tweener>(this.m_StarOffsetTime * j).OnComplete(delegate {
                        this.m_StarFx[n].SetActive(true);
                        Singleton<UnityTimer>.Instance.StartTimer(this, 0.8f, delegate {
                            this.m_StarFx[n].SetActive(false);
                            if (lastone)
                            {
                                this.CheckAfterStarAnim();
                            }
                        });
                    });
                }
            }
            else
            {
                this.CheckAfterStarAnim();
            }
        }

        private void UnRegisterEvent()
        {
            // The null check lets teardown proceed when the event system is already gone.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.ResetGameBattleHandler -= new EventHandler(this.ResetGame);
            }
        }
    }
}

/*
 * Registers, opens, hides and closes the game's UI panels and tracks which of them cover the world
 * view. Each panel is loaded lazily by CheckScript from the asset manager onto one of four
 * canvases chosen by its CommonUIType, then cached in a field and reused; ClearAllUI destroys
 * cached panels that are hidden. EnQueueUI and DeQueueUI keep a stack of open panel types. For
 * full-screen panels they push the previous full-screen panel off-screen and restore it later,
 * then fire world-camera and main-UI events. Update shows queued reward popups one at a time and
 * runs the lock-screen and loading timeouts. The class also computes the new-content flags for
 * menus and starts tutorials.
 */
namespace Garvibex.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Garvibex.PlotScene;
    using PelviRio;
    using PelviRio.UI;
    using UnityEngine;
    using UnityEngine.UI;
    public class GameUIManager : Singleton<GameUIManager>
    {
        public Canvas m_Canvas;//基础Canvas
        public Canvas m_FrontCanvas;//前置Canvas
        public Canvas m_HigherCanvas;//副UI Canvas
        public Canvas m_TopCanvas;//放置顶层UI的Canvas
        /// <summary>
        /// Text label filled by InitVersion during Init.
        /// </summary>
        public Text versionNO;
        /// <summary>
        /// Full-screen blocker toggled by LockScreen and lifted by its countdown in Update.
        /// </summary>
        public GameObject m_ScreenLock;
        /// <summary>
        /// Loading overlay toggled by ScreenLoading and hidden again by its timeout in Update.
        /// </summary>
        public GameObject m_ScreenLoading;
        /// <summary>
        /// Fallback camera for all four canvases, enabled only while RefreshMainCamera has no main
        /// camera to use.
        /// </summary>
        public Camera m_CommonUICamera;
        //UI组件
        //以下是Panel类型
        //所有显示的Panel都要在这里报道
        private ConfirmationBox m_ConfirmationBox;

        /// <summary>
        /// Like every panel field here, this starts null, is loaded and cached by CheckScript on
        /// first use, and is set back to null when ClearAllUI destroys the hidden panel.
        /// </summary>
        private CharInfoManager m_CharInfoPanel;

        private ItemInfoManager m_ItemInfoPanel;

        private NewCharPanel m_NewCharPanel;

        private QuickGainPanel m_QuickGainPanel;

        private HighLevelPanel m_HighLevelPanel;

        private UILevelPanel m_LevelPanel;

        private StorePanel m_StorePanel;


        private BattleSystemPanel m_BattleSystemPanel;

        private EquipmentSystemPanel m_EquipPanel;

        private GetRewardPanel m_GetRewardPanel;

        private EnergyPanel m_EnergyPanel;

        private BuyItemPanel m_BuyItemPanel;

        private MessagePanel m_MessagePanel;

        private AddFriendPanel m_AddFriendPanel;

        private FriendRequestPanel m_FriendRequestPanel;

        private UnLockFuncPanel m_UnLockFuncPanel;

        private RandomRewardPanel m_RandomRewardPanel;

        private SyncSocialPanel m_SyncSocialPanel;

        private CallHallPanel m_CallHallPanel;

        private CallStorePanel m_CallStorePanel;

        private DivinationPanel m_DivinationPanel;

        private CharacterSystemManager m_CharSystemManager;

        private LvUpSystemPanel m_LvUpSystemPanel;

        private PackagePanel m_PackagePanel;

        private SystemNoticePanel m_NoticePanel;

        private CharStorePanel m_CharStorePanel;

        private CharRewardPanel m_CharRewardPanel;

        private StarQuestPanel m_StarQuestPanel;

        private WorldTreePanel m_WorldTreePanel;

        private ActivePanel m_ActivePanel;

        private FriendPanel m_FriendPanel;

        private UnLockPanel m_UnLockPanel;

        private SettingPanel m_SettingPanel;

        private DEBUGPanel m_DEBUGPanel;

        private GameNoticePanel m_GameNoticePanel;

        private SeedLvUpPanel m_SeedLvUpPanel;

        private CallPreViewPanel m_CallPreViewPanel;

        private WantedPanel m_WantedPanel;

        private BuyTimePanel m_BuyTimePanel;

        private WantedEndPanel m_WantedEndPanel;

        private UIGameEndPanel m_GameEndPanel;


        /// <summary>
        /// Types of the open panels in opening order, newest last. The hide searches in EnQueueUI,
        /// RefreshWorldMap and IsThereHadUICanHideWorld stop before index 0, so the first entry is
        /// never hidden by them.
        /// </summary>
        private List<UIPanelType> m_PanelList = new List<UIPanelType>();
        /// <summary>
        /// Each entry pairs a full-screen panel moved off-screen (CloseUI) with the panel whose
        /// opening caused it (OpenUI); DeQueueUI restores CloseUI when OpenUI closes.
        /// </summary>
        private List<UIRelation> m_PanelRelation = new List<UIRelation>();
        private UIPanelType m_LastChangePanelType;

        /// <summary>
        /// Starts at 852 and is replaced in Init by the base canvas width measured in canvas units.
        /// </summary>
        private float m_CanvasWidth = 852f;

        public UIPanelType LastChangePanelType
        {
            get { return this.m_LastChangePanelType; }
            set { this.m_LastChangePanelType = value; }
        }

        /// <summary>
        /// Whether the last recorded panel type is one of the full-screen types that hide the world
        /// view.
        /// </summary>
        public bool IsLastChangePanelTypeHideWorld
        {
            get
            {
                return IsHideWorldMain(m_LastChangePanelType);
            }
        }

        /// <summary>
        /// Last value stored for each mask type; a type never refreshed reads as false in
        /// GetIsNewMask.
        /// </summary>
        private Dictionary<NewMaskType, bool> m_NewMaskDic = new Dictionary<NewMaskType, bool>();
        /// <summary>
        /// Rebuilt by IsAnyOnBattleCharHadNewEquip; it holds entries only for characters whose
        /// result was true.
        /// </summary>
        private Dictionary<int, bool> m_CharHadNewEquip = new Dictionary<int, bool>();

        /// <summary>
        /// Timer id of the most recent delayed camera event from HideWorldCamera, kept so
        /// RefreshWorldMap can stop it; -1 until a delayed timer has been started.
        /// </summary>
        private int m_ShowMainUIOffsetPID = -1;
        /// <summary>
        /// A tutorial counts as running whenever the stored id is nonzero.
        /// </summary>
        public bool InTutorial
        {
            get { return m_InTutorialId != 0; }
        }
        public TutorialType InTutorialType
        {
            get
            {
                // The raw id is cast straight to the enum, so it matches a named value only when
                // the id equals one.
                return (TutorialType)this.m_InTutorialId;
            }
        }
        private int m_InTutorialId = 0;
        /// <summary>
        /// Callback handed to StartTutorial and run by TutorialEndCallBack when the plot ends.
        /// </summary>
        private Callback m_TutorialCallBack;
        /// <summary>
        /// Pending reward popups in arrival order; Update shows them one at a time.
        /// </summary>
        private Queue<GetRewardItem> m_RewardList = new Queue<GetRewardItem>();
        /// <summary>
        /// Head of the queue as last peeked by Update; reset to null when that item is dequeued.
        /// </summary>
        private GetRewardItem m_NextRewardItem;
        public float CanvasWidth
        {
            get
            {
                return m_CanvasWidth;
            }
        }
        public float CanvasScaler
        {
            get
            {
                // Returns the base canvas's current scale factor, not a scaler component.
                return m_Canvas.scaleFactor;
            }
        }
        /// <summary>
        /// RegistEvent runs before the camera event is fired, so this manager's own handler is
        /// already subscribed when it fires the event with Camera.main. That binds all canvases to
        /// the main camera, or to the fallback camera when there is none.
        /// </summary>
        public void Init()
        {
            InitVersion();
            InitCanvasWidth();
            RefreshAllNewMask();
            RegistEvent();
            RefreshGameUICameraArg gameUICameraArg = new RefreshGameUICameraArg();
            gameUICameraArg.mainCamera = Camera.main;
            EventSystem.Instance.FireRefreshGameUICameraEvent(this, gameUICameraArg);
        }

        /// <summary>
        /// Unregisters the camera handler after the base clean-up; UnRegistEvent skips the removal
        /// when the event system has no instance.
        /// </summary>
        private void OnDestroy()
        {
            base.OnDestroy();
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            EventSystem.Instance.RefreshGameUICameraHandler += RefreshMainCamera;
        }

        private void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.RefreshGameUICameraHandler -= RefreshMainCamera;
            }
        }
        /// <summary>
        /// Auto-unlock countdown armed by LockScreen; m_LockTimer counts down in seconds.
        /// </summary>
        private bool m_StartLockScreenTimer = false;
        private float m_LockTimer = 0;
        /// <summary>
        /// Loading-overlay timeout armed by ScreenLoading; m_LoadingTimer counts down in seconds.
        /// </summary>
        private bool m_StartLoadingTimeOut = false;
        private float m_LoadingTimer = 0;
        void Update()
        {
            // Reward popups are shown one at a time. The head item is taken only while neither the
            // new-character panel nor the reward panel is active, so each popup must close before
            // the next appears.
            if (m_RewardList.Count > 0)
            {
                if (m_NextRewardItem == null)
                {
                    m_NextRewardItem = m_RewardList.Peek();
                }
                bool IsNewCharPanelShow = false;
                bool IsGetRewardPanelShow = false;
                if (m_NewCharPanel != null && m_NewCharPanel.gameObject.activeSelf)
                {
                    IsNewCharPanelShow = true;
                }
                if (m_GetRewardPanel != null && m_GetRewardPanel.gameObject.activeSelf)
                {
                    IsGetRewardPanelShow = true;
                }
                if (!IsNewCharPanelShow && !IsGetRewardPanelShow)
                {
                    // The peeked head is cleared together with the dequeue, so the next frame
                    // peeks the new head of the queue.
                    GetRewardItem temppiece = m_RewardList.Dequeue();
                    m_NextRewardItem = null;
                    // Items flagged as new notices open the new-character view with the piece data
                    // they were converted into; all others go straight to the reward panel.
                    if (temppiece.data.Data.IsNewNotice)
                    {
                        OpenNewChar(temppiece.data.Data, temppiece.pieceData, null);
                    }
                    else
                    {
                        OpenGetRewardPanelImmediater(temppiece);
                    }
                }

            }
            // Example: ScreenLoading(true, 5) hides the overlay by itself once about five seconds
            // of frame time have passed, unless ScreenLoading(false) cancels it first.
            if (m_StartLoadingTimeOut)
            {
                m_LoadingTimer -= Time.deltaTime;
                if (m_LoadingTimer < 0)
                {
                    m_StartLoadingTimeOut = false;
                    m_LoadingTimer = 0;
                    ScreenLoading(false, 0);
                }
            }
            // Example: LockScreen(true) with the default SafeUnlock lifts the lock by itself after
            // ten seconds of frames.
            if (m_StartLockScreenTimer)
            {
                m_LockTimer -= Time.deltaTime;
                if (m_LockTimer < 0)
                {
                    m_StartLockScreenTimer = false;
                    m_LockTimer = 0;
                    LockScreen(false);
                }
            }
        }

        #region UI组件检查
        /// <summary>
        /// Picks the canvas for a panel type. The front, higher and top lists are tried in that
        /// order and the first match wins; types in none of them go on the base canvas.
        /// </summary>
        private bool CheckScript<T>(ref T script, CommonUIType Type, bool isActive = false) where T : MonoBehaviour
        {
            Transform tran = m_Canvas.transform;
            if (IsUIInFront(Type))
            {
                tran = m_FrontCanvas.transform;
            }
            else if (IsUIInHigher(Type))
            {
                tran = m_HigherCanvas.transform;
            }
            else if (IsUIInTop(Type))
            {
                tran = m_TopCanvas.transform;
            }
            return CheckScript(ref script, Type, tran, isActive);
        }
        /// <summary>
        /// Loads the panel from the asset manager on first use, using the enum name as the asset
        /// name, and caches it through the ref argument. Whenever the panel exists, even if it was
        /// already cached and visible, its active state is set to isActive and it is moved to the
        /// end of its siblings so it draws above them. Callers then call the panel's own init or
        /// show method. Returns false when loading fails, and callers skip that step.
        /// </summary>
        public bool CheckScript<T>(ref T script, CommonUIType Type, Transform cavas, bool isActive = false) where T : MonoBehaviour
        {
            bool result = false;
            if (script == null)
            {
                script = Singleton<AssetManager>.Instance.LoadUIScript<T>(Type.ToString(), cavas);
            }
            if (script != null)
            {
                result = true;
                script.gameObject.SetActive(isActive);
                script.transform.SetAsLastSibling();
            }
            return result;
        }
        #endregion

        #region NewMask
        /// <summary>
        /// Recomputes every mask type whose value is 0 to 16; a NewMaskType with value 17 or above
        /// is not reached by this loop.
        /// </summary>
        public void RefreshAllNewMask()
        {
            for (int i = 0; i < 17; i++)
            {
                this.RefreshNewMask((NewMaskType)i);
            }
        }

        public bool GetIsNewMask(NewMaskType type)
        {
            bool result = false;
            if (m_NewMaskDic.ContainsKey(type))
            {
                result = m_NewMaskDic[type];
            }
            return result;
        }
        /// <summary>
        /// Recomputes one mask from current game data and stores it through the two-argument
        /// overload, which fires an event only on change. EnergyLvUp and types without a case keep
        /// their stored value.
        /// </summary>
        public void RefreshNewMask(NewMaskType type)
        {
            switch (type)
            {
                case NewMaskType.CharLvUp:
                    //英雄升级判断
                    this.RefreshNewMask(type, this.IsCharCanLvUp());
                    break;
                case NewMaskType.CharStore:
                    this.RefreshNewMask(type, this.IsCharStoreHadNewMask());
                    break;
                case NewMaskType.CharReward:
                    //英雄勋章判断
                    this.RefreshNewMask(type, CharRewardDataManager.Instance.IsAnyRewardCanGet());
                    break;
                case NewMaskType.CompoundItem:
                    this.RefreshNewMask(NewMaskType.CompoundItem, Singleton<UserDataManager>.Instance.UserPackageData.IsHadItemCanCompound());
                    break;
                case NewMaskType.DailyTask:
                    this.RefreshNewMask(NewMaskType.DailyTask, Singleton<UserDataManager>.Instance.UserInfoData.IsAnyDailyTaskComplete());
                    break;
                case NewMaskType.EnergyLvUp:
                    break;
                case NewMaskType.FreeCall:
                    this.RefreshNewMask(NewMaskType.FreeCall, Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady());
                    break;
                case NewMaskType.NewEquip:
                    this.RefreshNewMask(NewMaskType.NewEquip, this.IsAnyOnBattleCharHadNewEquip());
                    break;
                case NewMaskType.SystemNotice:
                    this.RefreshNewMask(NewMaskType.SystemNotice, Singleton<UserDataManager>.Instance.UserNoticeBoxData.HadNewSystemNotice());
                    break;
                case NewMaskType.FriendNotice:
                    this.RefreshNewMask(NewMaskType.FriendNotice, Singleton<UserDataManager>.Instance.UserNoticeBoxData.HadNewFriendNotice());
                    break;
                case NewMaskType.SevenDayReward:
                    this.RefreshNewMask(NewMaskType.SevenDayReward, Singleton<UserDataManager>.Instance.UserCurrencyData.IsSevenDayRewardCanGet());
                    break;
                case NewMaskType.Sign:
                    this.RefreshNewMask(NewMaskType.Sign, Singleton<UserDataManager>.Instance.UserCurrencyData.IsHadSign());
                    break;
                case NewMaskType.StarQuest:
                    this.RefreshNewMask(NewMaskType.StarQuest, IsHadStarQuestReward());
                    break;
                case NewMaskType.WorldTree:
                    this.RefreshNewMask(NewMaskType.WorldTree, IsWorldTreeHadNewMask());
                    break;
                case NewMaskType.WantedCanPlay:
                    this.RefreshNewMask(NewMaskType.WantedCanPlay, IsWantedCanPlay());
                    break;
                case NewMaskType.DivCanCallCard:
                    // Inverted: the mask is on while the user does not hold a divination card.
                    this.RefreshNewMask(NewMaskType.DivCanCallCard, !Singleton<UserDataManager>.Instance.UserInfoData.IsHadDivCard());
                    break;
	            default:
		            break; 
            }
        }
        /// <summary>
        /// Stores the value and fires the refresh event only on a real change. Example: the first
        /// call with false for a type fires once, a repeat with false fires nothing, and a
        /// following true fires again.
        /// </summary>
        public void RefreshNewMask(NewMaskType type, bool hadnew)
        {
            bool IsChange = false;
            if (m_NewMaskDic.ContainsKey(type))
            {
                if (m_NewMaskDic[type] != hadnew)
                {
                    m_NewMaskDic[type] = hadnew;
                    IsChange = true;
                }
            }
            else
            {
                m_NewMaskDic[type] = hadnew;
                IsChange = true;
            }
            if (IsChange)
            {
                RefreshNewMaskArg arg = new RefreshNewMaskArg();
                arg.type = type;
                arg.HadNew = hadnew;
                EventSystem.Instance.FireRefreshNewMaskEvent(this, arg);
            }
        }


        /// <summary>
        /// Returns false until the level-up feature is unlocked. CurCoin holds the Cash balance.
        /// With a block in progress, it checks whether the remaining learning time can be paid for;
        /// with none, whether the next unlearned block's cash and level requirements are met.
        /// </summary>
        public bool IsCharCanLvUp()//判断是否有英雄能升
        {
            bool IsCanLvUp = false;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.LvUp))
            {
                int CurCoin = (int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash;
                HeroData heroData = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
                List<HeroLvUpData> alldatalist = HeroLvUpDataManager.Instance.GetAllData();
                HeroLvUpData nextheroblockdata = null;
                HeroLvUpData curheroblockdata = HeroLvUpDataManager.Instance.GetDataByBlockType(heroData.InProgressLearnBlock);
                // The next block is the first entry in table order that is neither already added
                // nor currently in progress.
                for (int i = 0; i < alldatalist.Count; i++)
                {
                    if (heroData.AddBlockType.Contains(alldatalist[i].LearnBlockType))
                    {
                        continue;
                    }
                    if (heroData.InProgressLearnBlock == alldatalist[i].LearnBlockType)
                    {
                        continue;
                    }
                    if (nextheroblockdata == null)
                    {
                        nextheroblockdata = alldatalist[i];
                    }
                }
                bool IsChangeNowLevel = false;
                // With a block in progress and its table row found, the remaining time is priced.
                // Otherwise the else branch checks the next block's NeedCash against Cash and its
                // NeedLevel against the current level index.
                if (heroData.InProgressLearnBlock != HeroLearnBlockType.None && curheroblockdata != null)
                {
                    // NeedHour for the current progress step, converted to minutes despite the
                    // variable name; a step of 8 hours gives 480.
                    int ConductHour = (int)(curheroblockdata.NeedHour[(int)heroData.LearnProgress] * 60);
                    // realmin is the negated TotalMinutes from GetLeftTime for the start time. If
                    // realmin is below StartLearnMin and NowMin plus realmin is still short of the
                    // required minutes, the method returns false without checking any cost.
                    if (heroData.StartLearnMin > 0)
                    {
                        TimeSpan spare = Singleton<TimeManager>.Instance.GetLeftTime(heroData.StartLearnTime);
                        int realmin = -(int)spare.TotalMinutes;
                        if (realmin < heroData.StartLearnMin)//时间作弊
                        {
                            int newmin = (int)heroData.NowMin + realmin;
                            if (newmin < ConductHour)
                            {
                                IsChangeNowLevel = true;

                            }
                        }
                    }
                    if (!IsChangeNowLevel)
                    {
                        // Example with ConductHour 480 and NowMin 100: leftmin is 380 and lefthour
                        // is 6. The third branch then sets sixhour to 6 and cost to 6 ×
                        // LearnSixHourCost, and the result is true if Cash covers that or 12 ×
                        // LearnTwelveHourCost.
                        int leftmin = ConductHour - (int)heroData.NowMin;
                        int lefthour = Mathf.FloorToInt(leftmin / 60.0f);
                        int sixhour = 6;
                        int twelvehour = 12;
                        int cost = 0;
                        // With more than six hours left, twelvehour takes the remaining hours
                        // while cost stays at six hours of LearnSixHourCost. For example, lefthour
                        // 9 gives cost 6 × LearnSixHourCost and the alternative threshold 9 ×
                        // LearnTwelveHourCost.
                        if (lefthour > 12)
                        {
                            twelvehour = lefthour;
                            cost = sixhour * GameConfigDataManager.Instance.LearnSixHourCost;
                        }
                        else if (lefthour > 6 && lefthour <= 12)
                        {
                            twelvehour = lefthour;
                            cost = sixhour * GameConfigDataManager.Instance.LearnSixHourCost;
                        }
                        else if (lefthour <= 6 && lefthour >= 1)
                        {
                            sixhour = lefthour;
                            cost = sixhour * GameConfigDataManager.Instance.LearnSixHourCost;
                        }
                        else if (lefthour == 0)
                        {
                            // Under one hour the cost is prorated by minutes and rounded up: 45
                            // minutes left gives ceil(0.75 × LearnSixHourCost). A negative
                            // lefthour matches no branch and leaves cost at 0.
                            cost = Mathf.CeilToInt((leftmin / 60.0f) * GameConfigDataManager.Instance.LearnSixHourCost);
                        }
                        if (CurCoin >= cost || CurCoin >= twelvehour * GameConfigDataManager.Instance.LearnTwelveHourCost)
                        {
                            IsCanLvUp = true;
                        }
                    }
                }
                else if (nextheroblockdata != null && CurCoin >= nextheroblockdata.NeedCash && Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= nextheroblockdata.NeedLevel)
                {
                    IsCanLvUp = true;
                }
            }
            return IsCanLvUp;
        }
        /// <summary>
        /// Needs table rows for both the current and the next energy level. The next row's unlock
        /// type decides whether Coin or the current level index is compared with its unlock value.
        /// </summary>
        public bool IsEnergyCanLvUp()
        {
            bool IsCanLvUp = false;
            int energylv = (int)Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv;
            EnergyLvData curdata = EnergyLvDataManager.Instance.GetData(energylv);
            EnergyLvData nextdata = EnergyLvDataManager.Instance.GetData(energylv + 1);
            if (curdata != null && nextdata != null)
            {
                if (((nextdata.UnLockType == UnLockEnergyLvType.Coin && (int)Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= nextdata.UnLockValue) ||
                    (nextdata.UnLockType == UnLockEnergyLvType.Level && Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= nextdata.UnLockValue)))
                {
                    IsCanLvUp = true;
                }
            }
            return IsCanLvUp;
        }
        /// <summary>
        /// True as soon as any current star quest is in the CanReward state; an empty dictionary
        /// gives false.
        /// </summary>
        public bool IsHadStarQuestReward()
        {
            bool hadanyreward = false;
            Dictionary<LevelScene, UserStarQuestData> questdic = StarQuestDataManager.Instance.GetNowQuestData();
            foreach (var questitem in questdic)
            {
                if (questitem.Value.Type == UIRewardType.CanReward)
                {
                    hadanyreward = true;
                    break;
                }
            }
            return hadanyreward;
        }
        /// <summary>
        /// Only applies once the character store is unlocked. For each usable character the user
        /// does not yet own, it checks whether the piece count is positive and reaches the piece
        /// requirement; 30 pieces against NeedCount 30 gives true.
        /// </summary>
        public bool IsCharStoreHadNewMask()
        {
            bool HadMask = false;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.CharStore))
            {
                List<int> charids = CharacterDataManager.Instance.GetAllCanUseCharacter();
                for (int i = 0; i < charids.Count; i++)
                {
                    int charid = charids[i];
                    GameCharacterData data = Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(charid);
                    if (data == null)
                    {
                        UserItemData piecedata = Singleton<UserDataManager>.Instance.UserPackageData.GetPieceCountByCharId(charid);
                        if (piecedata != null && (int)piecedata.Count > 0 && (int)piecedata.Count >= piecedata.Data.GetPieceData().NeedCount)
                        {
                            HadMask = true;
                            break;
                        }
                    }
                }
            }
            return HadMask;
        }
        /// <summary>
        /// True when a fruit can be planted; harvestable fruit is checked only when planting is not
        /// possible.
        /// </summary>
        public bool IsWorldTreeHadNewMask()
        {
            bool HadMask = false;
            HadMask = Singleton<UserDataManager>.Instance.UserInfoData.IsMingFruitCanPlant();
            if (!HadMask)
            {
                HadMask = Singleton<UserDataManager>.Instance.UserInfoData.IsAnyFruitCanGet();
            }
            return HadMask;
        }
        /// <summary>
        /// Clears the per-character cache first, so characters no longer on battle or without new
        /// equipment drop out. Returns true if any on-battle character has new equipment.
        /// </summary>
        public bool IsAnyOnBattleCharHadNewEquip()
        {
            m_CharHadNewEquip.Clear();
            bool HadNewEquip = false;
            List<GameCharacterData> charlist = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            for (int i = 0; i < charlist.Count; i++)
            {
                bool isnew = Singleton<UserDataManager>.Instance.UserPackageData.IsCharacterHadNewEquip(charlist[i]);
                if (isnew)
                {
                    m_CharHadNewEquip[(int)charlist[i].DataId] = isnew;
                    HadNewEquip = isnew;
                }
            }
            return HadNewEquip;
        }

        /// <summary>
        /// Reads the cache filled by the last IsAnyOnBattleCharHadNewEquip call; any character not
        /// recorded there gives false.
        /// </summary>
        public bool IsCharHadNewEquip(int charid)
        {
            bool isnew = false;
            if (m_CharHadNewEquip.ContainsKey(charid))
            {
                isnew = m_CharHadNewEquip[charid];
            }
            return isnew;
        }

        /// <summary>
        /// After the unlock check, this is true only when the configured WantedCanPlayTime is
        /// greater than the user's stored WantedStartTime; values 3 and 2 give true, 3 and 3 give
        /// false.
        /// </summary>
        public bool IsWantedCanPlay()
        {
            bool CanPlay = false;
            if (UnLockFuncDataManager.Instance.IsFuncUnLock(UnLockFuncType.Wanted))
            {
                int nowstarttime = Singleton<UserDataManager>.Instance.UserInfoData.WantedStartTime;
                int canplaytime = GameConfigDataManager.Instance.WantedCanPlayTime;
                if (canplaytime > nowstarttime)
                {
                    CanPlay = true;
                }
            }
            return CanPlay;
        }
        #endregion


        /// <summary>
        /// Brings every panel recorded as hidden back on-screen before both lists are emptied; the
        /// world map is not refreshed here.
        /// </summary>
        public void ClearUIList()
        {
            m_PanelList.Clear();
            for (int i = 0; i < m_PanelRelation.Count; i++)
            {
                ShowScreenPanel(m_PanelRelation[i].CloseUI, true);
            }
            m_PanelRelation.Clear();
        }
        /// <summary>
        /// Closing a full-screen panel while more than one panel is recorded restores the panel it
        /// pushed off-screen, using the first matching relation. The most recent occurrence of the
        /// type is then removed from the stack and the world map refreshed; a type not on the stack
        /// only causes the refresh.
        /// </summary>
        public void DeQueueUI(UIPanelType type, UIAnimationData data)
        {
            if (IsHideWorldMain(type))
            {
                // Counted before this type is removed, so the count still includes the closing
                // panel.
                if (m_PanelList.Count > 1)
                {
                    for (int i = 0; i < m_PanelRelation.Count; i++)
                    {
                        if (m_PanelRelation[i].OpenUI == type)
                        {
                            UIPanelType showtype = m_PanelRelation[i].CloseUI;
                            // With animation data, the hidden panel is restored after
                            // data.CloseTime through a timer, so it reappears only once the
                            // closing panel has had that long to animate out.
                            if (data != null)
                            {
                                Singleton<PelviRio.UnityTimer>.Instance.StartTimer(data.CloseTime, delegate()
                                    {
                                        ShowScreenPanel(showtype, true);
                                    });
                            }
                            else
                            {
                                ShowScreenPanel(showtype, true);
                            }
                            // The relation is removed right away, even while the restore is still
                            // waiting on its timer.
                            m_PanelRelation.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            if (m_PanelList.Count > 0)
            {
                // Searching from the end removes the newest occurrence when the same type was
                // recorded more than once.
                for (int i = m_PanelList.Count - 1; i >= 0; i--)
                {
                    if (m_PanelList[i] == type)
                    {
                        m_PanelList.RemoveAt(i);
                        break;
                    }
                }
            }
            //刷新主城是否显示
            RefreshWorldMap(data);
        }

        /// <summary>
        /// Records a newly opened panel. If it hides the world, the most recent full-screen panel
        /// above index 0 is moved off-screen and paired with it, and only then is true returned.
        /// Example: with stack [A, CharStorePanel], opening LevelPanel moves CharStorePanel
        /// off-screen, records the pair and leaves [A, CharStorePanel, LevelPanel]. The type is
        /// appended even when it is already on the stack.
        /// </summary>
        public bool EnQueueUI(UIPanelType type, UIAnimationData data = null)
        {
            bool result = false;
            if (IsHideWorldMain(type))
            {
                if (m_PanelList.Count > 1)
                {
                    // The loop stops at index 1, so the panel at index 0 is never pushed
                    // off-screen.
                    for (int i = m_PanelList.Count - 1; i > 0; i--)
                    {
                        if (IsHideWorldMain(m_PanelList[i]))
                        {
                            ShowScreenPanel(m_PanelList[i], false);
                            UIRelation relation = new UIRelation();
                            relation.CloseUI = m_PanelList[i];
                            relation.OpenUI = type;
                            m_PanelRelation.Add(relation);
                            result = true;
                            break;
                            //最上层的主UI显示并进入后台
                        }
                    }
                }
            }

            m_PanelList.Add(type);
            RefreshWorldMap(data);
            return result;
        }
        /// <summary>
        /// Acts only in the World level. With several panels, any full-screen panel above index 0
        /// hides the main UI and the world camera, delayed by data.OpenTime when given. Otherwise,
        /// or with exactly one panel, the camera is shown and the main UI animation plays only if
        /// the camera state actually changed. An empty stack changes nothing.
        /// </summary>
        private void RefreshWorldMap(UIAnimationData data)
        {
            if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                if (m_PanelList.Count > 1)
                {
                    bool HadHideType = false;
                    for (int i = m_PanelList.Count - 1; i > 0; i--)
                    {
                        if (IsHideWorldMain(m_PanelList[i]))
                        {
                            // The main UI animation is hidden at once, even when the camera event
                            // itself is delayed.
                            ShowMainUIAnim(false);
                            if (data != null)
                            {
                                HideWorldCamera(true, data.OpenTime);
                            }
                            else
                            {
                                HideWorldCamera(true);
                            }
                            HadHideType = true;
                            break;
                        }
                    }
                    if (!HadHideType)
                    {
                        // After showing the camera, any still-pending delayed hide timer is
                        // stopped, so a late hide event cannot follow this show.
                        if (HideWorldCamera(false))
                        {
                            //防止两个ShowUI同时发送，直接关闭低优先级的
                            Singleton<UnityTimer>.Instance.Stop(m_ShowMainUIOffsetPID);
                            ShowMainUIAnim(true);
                        }
                    }
                }
                else if (m_PanelList.Count == 1)
                {
                    if (HideWorldCamera(false))
                    {
                        //防止两个ShowUI同时发送，直接关闭低优先级的
                        Singleton<UnityTimer>.Instance.Stop(m_ShowMainUIOffsetPID);
                        ShowMainUIAnim(true);
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as RefreshWorldMap: any full-screen type above index 0 gives true, and a stack
        /// of zero or one entries gives false.
        /// </summary>
        public bool IsThereHadUICanHideWorld()
        {
            bool result = false;
            for (int i = m_PanelList.Count - 1; i > 0; i--)
            {
                if (IsHideWorldMain(m_PanelList[i]))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Last state requested through HideWorldCamera; updated at request time, even when the
        /// event itself is delayed.
        /// </summary>
        private bool m_IsMainCameraHide = false;
        /// <summary>
        /// Returns true only in the World level when the requested state differs from the stored
        /// one, so repeated requests fire nothing. With a delay the events fire from a timer whose
        /// id is kept in m_ShowMainUIOffsetPID; otherwise they fire at once.
        /// </summary>
        private bool HideWorldCamera(bool ishide, float delay = 0)
        {
            bool IsNeedChange = false;
            if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                if (m_IsMainCameraHide != ishide)
                {
                    m_IsMainCameraHide = ishide;
                    if (delay > 0)
                    {

                        // The closure captures ishide, so the delayed events carry the state
                        // requested at this moment.
                        m_ShowMainUIOffsetPID = Singleton<UnityTimer>.Instance.StartTimerInPID(delay, () =>
                            {
                                FireHideWorldCameraEvent(ishide);
                            });
                    }
                    else
                    {
                        FireHideWorldCameraEvent(ishide);
                    }
                    IsNeedChange = true;
                }
            }
            return IsNeedChange;
        }
        /// <summary>
        /// Fires the pair together: hiding the world camera goes with hiding the main UI, and
        /// showing it goes with showing the main UI.
        /// </summary>
        private void FireHideWorldCameraEvent(bool ishide)
        {
            HideWorldCameraArg arg = new HideWorldCameraArg();
            arg.isHide = ishide;
            EventSystem.Instance.FireHideWorldCameraEvent(this, arg);
            ShowMainUIArg showarg = new ShowMainUIArg();
            showarg.isShow = !ishide;
            EventSystem.Instance.FireShowMainUIEvent(this, showarg);
        }
        /// <summary>
        /// Points all four canvases at the given camera and disables the fallback; with a null
        /// camera the fallback is enabled and used instead.
        /// </summary>
        public void RefreshMainCamera(object obj, RefreshGameUICameraArg gameUICameraArg)
        {
            Camera main = gameUICameraArg.mainCamera;
            if (main != null)
            {
                m_Canvas.worldCamera = main;
                m_FrontCanvas.worldCamera = main;
                m_TopCanvas.worldCamera = main;
                m_HigherCanvas.worldCamera = main;
                m_CommonUICamera.enabled = false;
            }
            else
            {
                m_CommonUICamera.enabled = true;
                m_Canvas.worldCamera = m_CommonUICamera;
                m_FrontCanvas.worldCamera = m_CommonUICamera;
                m_TopCanvas.worldCamera = m_CommonUICamera;
                m_HigherCanvas.worldCamera = m_CommonUICamera;
            }
        }
        private void InitVersion()
        {
            string botfix = string.Empty;
            botfix = "-R";
            // Example: major version 1, resource version 2 and version code 30 display as
            // 1.2-R-30.
            versionNO.text = string.Format("{0}.{1}{2}-{3}", BuildUtility.GetMajorVersion(), BuildUtility.GetResVersion(), botfix, BuildUtility.GetVersionCode());
        }
        private void InitCanvasWidth()
        {
            // Example: a canvas 1704 pixels wide at scale factor 2 gives 852 units.
            m_CanvasWidth = m_Canvas.pixelRect.width / this.CanvasScaler;
        }
        /// <summary>
        /// Hides or restores a full-screen panel by moving it far away or back to the origin
        /// instead of deactivating it, so its active state and contents stay as they are. Restoring
        /// puts it at local position zero. Types without a case here, and panels not yet loaded,
        /// are ignored.
        /// </summary>
        private void ShowScreenPanel(UIPanelType type, bool isShow)
        {
            Vector3 tarpos = new Vector3(1000000, 1000000, 0);
            if (isShow)
            {
                tarpos = Vector3.zero;
            }
            switch (type)
            {
                case UIPanelType.CharacterSystemPanel:
                    if (m_CharSystemManager != null)
                    {
                        m_CharSystemManager.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.EquipmentSystemPanel:
                    if (m_EquipPanel != null)
                    {
                        m_EquipPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.LvUpSystemPanel:
                    if (m_LvUpSystemPanel != null)
                    {
                        m_LvUpSystemPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.BattleSystemPanel:
                    if (m_BattleSystemPanel != null)
                    {
                        m_BattleSystemPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.CharStorePanel:
                    if (m_CharStorePanel != null)
                    {
                        m_CharStorePanel.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.CharRewardPanel:
                    if (m_CharRewardPanel != null)
                    {
                        m_CharRewardPanel.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.CallStorePanel:
                    if (m_CallStorePanel != null)
                    {
                        m_CallStorePanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.DivinationPanel:
                    if (m_DivinationPanel != null)
                    {
                        m_DivinationPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.ActivePanel:
                    if (m_ActivePanel != null)
                    {
                        m_ActivePanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.StarQuestPanel:
                    if (m_StarQuestPanel != null)
                    {
                        m_StarQuestPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.StorePanel:
                    if (m_StorePanel != null)
                    {
                        m_StorePanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.SystemNoticePanel:
                    if (m_NoticePanel != null)
                    {
                        m_NoticePanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.FriendPanel:
                    if (m_FriendPanel != null)
                    {
                        m_FriendPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.PackagePanel:
                    if (m_PackagePanel != null)
                    {
                        m_PackagePanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.LevelPanel:
                    if (m_LevelPanel != null)
                    {
                        m_LevelPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.HighLevelPanel:
                    if (m_HighLevelPanel != null)
                    {
                        m_HighLevelPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.WorldTreePanel:
                    if (m_WorldTreePanel != null)
                    {
                        m_WorldTreePanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
                case UIPanelType.WantedPanel:
                    if (m_WantedPanel != null)
                    {
                        m_WantedPanel.gameObject.transform.localPosition = tarpos;
                    }
                    break;
            }
        }

        /// <summary>
        /// 关闭所有窗口
        /// </summary>
        public void CloseAllUI()
        {
            // The screen lock, loading overlay and confirmation box are dropped first; each shown
            // panel is then closed through its own exit or close method.
            LockScreen(false);
            ScreenLoading(false, 0);
            CloseConBox();
            // Each check also requires IsPanelShow, so panels that are loaded but hidden are left
            // alone.
            if (m_CharInfoPanel != null && m_CharInfoPanel.IsPanelShow)
            {
                m_CharInfoPanel.ClosePanel();
            }
            if (m_ItemInfoPanel != null && m_ItemInfoPanel.IsPanelShow)
            {
                m_ItemInfoPanel.ClosePanel();
            }
            if (m_NewCharPanel != null && m_NewCharPanel.IsPanelShow)
            {
                m_NewCharPanel.ClosePanelDirect(true);
            }
            if (m_QuickGainPanel != null && m_QuickGainPanel.IsPanelShow)
            {
                m_QuickGainPanel.ClosePanel();
            }
            if (m_HighLevelPanel != null && m_HighLevelPanel.IsPanelShow)
            {
                m_HighLevelPanel.OnExitButtonClick();
            }
            if (m_LevelPanel != null && m_LevelPanel.IsPanelShow)
            {
                m_LevelPanel.ExitPanel();
            }
            if (m_StorePanel != null && m_StorePanel.IsPanelShow)
            {
                m_StorePanel.ClosePanelDirect(true);
            }
            if (m_BattleSystemPanel != null && m_BattleSystemPanel.IsPanelShow)
            {
                // The close callback is cleared before closing, so closing here does not run a
                // callback a caller registered; the level-up, equipment, call store and divination
                // panels are handled the same way.
                m_BattleSystemPanel.SetCloseCallBack(null);
                m_BattleSystemPanel.OnExitButtonClick();
            }
            
            if (m_LvUpSystemPanel != null && m_LvUpSystemPanel.IsPanelShow)
            {
                m_LvUpSystemPanel.SetCloseCallBack(null);
                m_LvUpSystemPanel.ClosePanelDirect();
            }
            if (m_EquipPanel != null && m_EquipPanel.IsPanelShow)
            {
                m_EquipPanel.SetCloseCallBack(null);
                m_EquipPanel.OnExitButtonClick();
            }
            if (m_GetRewardPanel != null && m_GetRewardPanel.IsPanelShow)
            {
                m_GetRewardPanel.ClosePanel();
            }
            if (m_EnergyPanel != null && m_EnergyPanel.IsPanelShow)
            {
                m_EnergyPanel.ClosePanel();
            }
            if (m_BuyItemPanel != null && m_BuyItemPanel.IsPanelShow)
            {
                m_BuyItemPanel.ClosePanel();
            }
            if (m_AddFriendPanel != null && m_AddFriendPanel.IsPanelShow)
            {
                m_AddFriendPanel.ClosePanel();
            }
            if (m_FriendRequestPanel != null && m_FriendRequestPanel.IsPanelShow)
            {
                m_FriendRequestPanel.OnExitButtonClick();
            }
            if (m_RandomRewardPanel != null && m_RandomRewardPanel.IsPanelShow)
            {
                m_RandomRewardPanel.ClosePanelDirect(true);
            }
            if (m_SyncSocialPanel != null && m_SyncSocialPanel.IsPanelShow)
            {
                m_SyncSocialPanel.ClosePanel();
            }
            if (m_CallHallPanel != null && m_CallHallPanel.IsPanelShow)
            {
                m_CallHallPanel.OnExitButtonClick();
            }
            if (m_CallStorePanel != null && m_CallStorePanel.IsPanelShow)
            {
                m_CallStorePanel.SetCloseCallBack(null);
                m_CallStorePanel.ClosePanelDirect(true);
            }
            if (m_DivinationPanel != null && m_DivinationPanel.IsPanelShow)
            {
                m_DivinationPanel.SetCloseCallBack(null);
                m_DivinationPanel.ClosePanelDirect(true);
            }
            if (m_CharSystemManager != null && m_CharSystemManager.IsPanelShow)
            {
                m_CharSystemManager.ClosePanelDirect(true);
                
            }
            if (m_PackagePanel != null && m_PackagePanel.IsPanelShow)
            {
                m_PackagePanel.ClosePanelDirect(true);
            }
            if(m_NoticePanel != null && m_NoticePanel.IsPanelShow)
            {
                m_NoticePanel.ClosePanelDirect(true);
            }
            if (m_CharStorePanel != null && m_CharStorePanel.IsPanelShow)
            {
                m_CharStorePanel.OnExitButtonClick();
            }
            if (m_CharRewardPanel != null && m_CharRewardPanel.IsPanelShow)
            {
                m_CharRewardPanel.OnExitButtonClick();
            }
            if (m_StarQuestPanel != null && m_StarQuestPanel.IsPanelShow)
            {
                m_StarQuestPanel.ClosePanelDirect(true);
            }
            if (m_WorldTreePanel != null && m_WorldTreePanel.IsPanelShow)
            {
                // The world tree panel is closed through both its background-click handler and its
                // exit method.
                m_WorldTreePanel.OnBackGroudClick();
                m_WorldTreePanel.OnExit();
            }
            if (m_ActivePanel != null && m_ActivePanel.IsPanelShow)
            {
                m_ActivePanel.ClosePanelDirect(true);
            }
            if (m_FriendPanel != null && m_FriendPanel.IsPanelShow)
            {
                m_FriendPanel.ClosePanelDirect(true);
            }
            if (m_SettingPanel != null && m_SettingPanel.IsPanelShow)
            {
                m_SettingPanel.ClosePanel();
            }
            if (m_GameNoticePanel != null && m_GameNoticePanel.IsPanelShow)
            {
                m_GameNoticePanel.ClosePanel();
            }
            if (m_SeedLvUpPanel != null && m_SeedLvUpPanel.IsPanelShow)
            {
                m_SeedLvUpPanel.ClosePanel();
            }
            if (m_CallPreViewPanel != null && m_CallPreViewPanel.IsPanelShow)
            {
                m_CallPreViewPanel.ClosePanel();
            }
        }

        /// <summary>
        /// 清除内存中的窗口实例
        /// </summary>
        public void ClearAllUI()
        {
            // Destroys each cached panel that is neither flagged as shown nor active and nulls its
            // field, so the next CheckScript loads a fresh copy; visible panels are kept.
            if (this.m_ConfirmationBox != null && !this.m_ConfirmationBox.IsPanelShow && !this.m_ConfirmationBox.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_ConfirmationBox.gameObject);
                this.m_ConfirmationBox = null;
            }
            if (this.m_CharInfoPanel != null && !this.m_CharInfoPanel.IsPanelShow && !this.m_CharInfoPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_CharInfoPanel.gameObject);
                this.m_CharInfoPanel = null;
            }
            if (this.m_ItemInfoPanel != null && !this.m_ItemInfoPanel.IsPanelShow && !this.m_ItemInfoPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_ItemInfoPanel.gameObject);
                this.m_ItemInfoPanel = null;
            }
            if (this.m_NewCharPanel != null && !this.m_NewCharPanel.IsPanelShow && !this.m_NewCharPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_NewCharPanel.gameObject);
                this.m_NewCharPanel = null;
            }
            if (this.m_QuickGainPanel != null && !this.m_QuickGainPanel.IsPanelShow && !this.m_QuickGainPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_QuickGainPanel.gameObject);
                this.m_QuickGainPanel = null;
            }
            if (this.m_HighLevelPanel != null && !this.m_HighLevelPanel.IsPanelShow && !this.m_HighLevelPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_HighLevelPanel.gameObject);
                this.m_HighLevelPanel = null;
            }
            if (this.m_LevelPanel != null && !this.m_LevelPanel.IsPanelShow && !this.m_LevelPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_LevelPanel.gameObject);
                this.m_LevelPanel = null;
            }
            if (this.m_StorePanel != null && !this.m_StorePanel.IsPanelShow && !this.m_StorePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_StorePanel.gameObject);
                this.m_StorePanel = null;
            }
            if (this.m_BattleSystemPanel != null && !this.m_BattleSystemPanel.IsPanelShow && !this.m_BattleSystemPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_BattleSystemPanel.gameObject);
                this.m_BattleSystemPanel = null;
            }
            if (this.m_EquipPanel != null && !this.m_EquipPanel.IsPanelShow && !this.m_EquipPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_EquipPanel.gameObject);
                this.m_EquipPanel = null;
            }
            if (this.m_GetRewardPanel != null && !this.m_GetRewardPanel.IsPanelShow && !this.m_GetRewardPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_GetRewardPanel.gameObject);
                this.m_GetRewardPanel = null;
            }
            if (this.m_EnergyPanel != null && !this.m_EnergyPanel.IsPanelShow && !this.m_EnergyPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_EnergyPanel.gameObject);
                this.m_EnergyPanel = null;
            }
            if (this.m_BuyItemPanel != null && !this.m_BuyItemPanel.IsPanelShow && !this.m_BuyItemPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_BuyItemPanel.gameObject);
                this.m_BuyItemPanel = null;
            }
            if (this.m_AddFriendPanel != null && !this.m_AddFriendPanel.IsPanelShow && !this.m_AddFriendPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_AddFriendPanel.gameObject);
                this.m_AddFriendPanel = null;
            }
            if (this.m_FriendRequestPanel != null && !this.m_FriendRequestPanel.IsPanelShow && !this.m_FriendRequestPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_FriendRequestPanel.gameObject);
                this.m_FriendRequestPanel = null;
            }
            if (this.m_RandomRewardPanel != null && !this.m_RandomRewardPanel.IsPanelShow && !this.m_RandomRewardPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_RandomRewardPanel.gameObject);
                this.m_RandomRewardPanel = null;
            }
            if (this.m_SyncSocialPanel != null && !this.m_SyncSocialPanel.IsPanelShow && !this.m_SyncSocialPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_SyncSocialPanel.gameObject);
                this.m_SyncSocialPanel = null;
            }
            if (this.m_CallHallPanel != null && !this.m_CallHallPanel.IsPanelShow && !this.m_CallHallPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_CallHallPanel.gameObject);
                this.m_CallHallPanel = null;
            }
            if (this.m_CallStorePanel != null && !this.m_CallStorePanel.IsPanelShow && !this.m_CallStorePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_CallStorePanel.gameObject);
                this.m_CallStorePanel = null;
            }
            if (this.m_DivinationPanel != null && !this.m_DivinationPanel.IsPanelShow && !this.m_DivinationPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_DivinationPanel.gameObject);
                this.m_DivinationPanel = null;
            }
            if (this.m_CharSystemManager != null && !this.m_CharSystemManager.IsPanelShow && !this.m_CharSystemManager.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_CharSystemManager.gameObject);
                this.m_CharSystemManager = null;
            }
            if (this.m_PackagePanel != null && !this.m_PackagePanel.IsPanelShow && !this.m_PackagePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_PackagePanel.gameObject);
                this.m_PackagePanel = null;
            }
            if (this.m_NoticePanel != null && !this.m_NoticePanel.IsPanelShow && !this.m_NoticePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_NoticePanel.gameObject);
                this.m_NoticePanel = null;
            }
            if (this.m_CharStorePanel != null && !this.m_CharStorePanel.IsPanelShow && !this.m_CharStorePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_CharStorePanel.gameObject);
                this.m_CharStorePanel = null;
            }
            if (this.m_CharRewardPanel != null && !this.m_CharRewardPanel.IsPanelShow && !this.m_CharRewardPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_CharRewardPanel.gameObject);
                this.m_CharRewardPanel = null;
            }
            if (this.m_StarQuestPanel != null && !this.m_StarQuestPanel.IsPanelShow && !this.m_StarQuestPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_StarQuestPanel.gameObject);
                this.m_StarQuestPanel = null;
            }
            if (this.m_WorldTreePanel != null && !this.m_WorldTreePanel.IsPanelShow && !this.m_WorldTreePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_WorldTreePanel.gameObject);
                this.m_WorldTreePanel = null;
            }
            if (this.m_ActivePanel != null && !this.m_ActivePanel.IsPanelShow && !this.m_ActivePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_ActivePanel.gameObject);
                this.m_ActivePanel = null;
            }
            if (this.m_FriendPanel != null && !this.m_FriendPanel.IsPanelShow && !this.m_FriendPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_FriendPanel.gameObject);
                this.m_FriendPanel = null;
            }
            if (this.m_SettingPanel != null && !this.m_SettingPanel.IsPanelShow && !this.m_SettingPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_SettingPanel.gameObject);
                this.m_SettingPanel = null;
            }
            if (this.m_GameNoticePanel != null && !this.m_GameNoticePanel.IsPanelShow && !this.m_GameNoticePanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_GameNoticePanel.gameObject);
                this.m_GameNoticePanel = null;
            }
            if (this.m_SeedLvUpPanel != null && !this.m_SeedLvUpPanel.IsPanelShow && !this.m_SeedLvUpPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_SeedLvUpPanel.gameObject);
                this.m_SeedLvUpPanel = null;
            }
            if (this.m_CallPreViewPanel != null && !this.m_CallPreViewPanel.IsPanelShow && !this.m_CallPreViewPanel.gameObject.activeSelf)
            {
                GameObject.Destroy(this.m_CallPreViewPanel.gameObject);
                this.m_CallPreViewPanel = null;
            }
        }

        public void CacheUI(UIPanelType type)
        {
            // Runs the preload as a coroutine so the one-frame wait inside does not block the
            // caller.
            StartCoroutine(CacheUICor(type));
        }

        private IEnumerator CacheUICor(UIPanelType type)
        {
            // For each supported type not yet loaded, the panel is loaded active and left active
            // for one frame so Unity's per-object start-up runs, then deactivated and kept cached.
            // An already loaded panel is left alone, and an unsupported type only logs an error.
            switch (type)
            {
                case UIPanelType.ActivePanel:
                    if (this.m_ActivePanel == null)
                    {
                        if (CheckScript(ref this.m_ActivePanel, CommonUIType.ActivePanel, true))
                        {
                            yield return 1;
                            this.m_ActivePanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.BattleSystemPanel:
                    if (this.m_BattleSystemPanel == null)
                    {
                        if (CheckScript(ref this.m_BattleSystemPanel, CommonUIType.BattleSystemPanel, true))
                        {
                            yield return 1;
                            this.m_BattleSystemPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.CharacterSystemPanel:
                    if (this.m_CharSystemManager == null)
                    {
                        if (CheckScript(ref this.m_CharSystemManager, CommonUIType.CharacterSystemPanel, true))
                        {
                            yield return 1;
                            this.m_CharSystemManager.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.CallHallPanel:
                    if (this.m_CallHallPanel == null)
                    {
                        if (CheckScript(ref this.m_CallHallPanel, CommonUIType.CallHallPanel, true))
                        {
                            yield return 1;
                            this.m_CallHallPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.CallStorePanel:
                    if (this.m_CallStorePanel == null)
                    {
                        if (CheckScript(ref this.m_CallStorePanel, CommonUIType.CallStorePanel, true))
                        {
                            yield return 1;
                            this.m_CallStorePanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.EnergyPanel:
                    if (this.m_EnergyPanel == null)
                    {
                        if (CheckScript(ref this.m_EnergyPanel, CommonUIType.EnergyPanel, true))
                        {
                            yield return 1;
                            this.m_EnergyPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.EquipmentSystemPanel:
                    if (this.m_EquipPanel == null)
                    {
                        if (CheckScript(ref this.m_EquipPanel, CommonUIType.EquipmentSystemPanel, true))
                        {
                            yield return 1;
                            this.m_EquipPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.HighLevelPanel:
                    if (this.m_HighLevelPanel == null)
                    {
                        if (CheckScript(ref this.m_HighLevelPanel, CommonUIType.HighLevelPanel, true))
                        {
                            yield return 1;
                            this.m_HighLevelPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.LevelPanel:
                    if (this.m_LevelPanel == null)
                    {
                        if (CheckScript(ref this.m_LevelPanel, CommonUIType.LevelPanel, true))
                        {
                            yield return 1;
                            this.m_LevelPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.LvUpSystemPanel:
                    if (this.m_LvUpSystemPanel == null)
                    {
                        if (CheckScript(ref this.m_LvUpSystemPanel, CommonUIType.LvUpSystemPanel, true))
                        {
                            yield return 1;
                            this.m_LvUpSystemPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.NewCharPanel:
                    if (this.m_NewCharPanel == null)
                    {
                        if (CheckScript(ref this.m_NewCharPanel, CommonUIType.NewCharPanel, true))
                        {
                            yield return 1;
                            this.m_NewCharPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.PackagePanel:
                    if (this.m_PackagePanel == null)
                    {
                        if (CheckScript(ref this.m_PackagePanel, CommonUIType.PackagePanel, true))
                        {
                            yield return 1;
                            this.m_PackagePanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.StarQuestPanel:
                    if (this.m_StarQuestPanel == null)
                    {
                        if (CheckScript(ref this.m_StarQuestPanel, CommonUIType.StarQuestPanel, true))
                        {
                            yield return 1;
                            this.m_StarQuestPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.SettingPanel:
                    if (this.m_SettingPanel == null)
                    {
                        if (CheckScript(ref this.m_SettingPanel, CommonUIType.SettingPanel, true))
                        {
                            yield return 1;
                            this.m_SettingPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.WantedEndPanel:
                    if (this.m_WantedEndPanel == null)
                    {
                        if (CheckScript(ref this.m_WantedEndPanel, CommonUIType.WantedEndPanel, true))
                        {
                            yield return 1;
                            this.m_WantedEndPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.WantedPanel:
                    if (this.m_WantedPanel == null)
                    {
                        if (CheckScript(ref this.m_WantedPanel, CommonUIType.WantedPanel, true))
                        {
                            yield return 1;
                            this.m_WantedPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.WorldTreePanel:
                    if (this.m_WorldTreePanel == null)
                    {
                        if (CheckScript(ref this.m_WorldTreePanel, CommonUIType.WorldTreePanel, true))
                        {
                            yield return 1;
                            this.m_WorldTreePanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.GameEndPanel:
                    if (this.m_GameEndPanel == null)
                    {
                        if (CheckScript(ref this.m_GameEndPanel, CommonUIType.GameEndPanel, true))
                        {
                            yield return 1;
                            this.m_GameEndPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.DivinationPanel:
                    if (this.m_DivinationPanel == null)
                    {
                        if (CheckScript(ref this.m_DivinationPanel, CommonUIType.DivinationPanel, true))
                        {
                            yield return 1;
                            this.m_DivinationPanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                case UIPanelType.CharStorePanel:
                    if (this.m_CharStorePanel == null)
                    {
                        if (CheckScript(ref this.m_CharStorePanel, CommonUIType.CharStorePanel, true))
                        {
                            yield return 1;
                            this.m_CharStorePanel.gameObject.SetActive(false);
                        }
                    }
                    break;
                default:
                    GameDebug.LogError("the UIPanelTypoe not in case,please add:" + type);
                    break;
            }
           
        }
        #region OpenPanel
        public void OpenItemInfo(EquipItemData data)
        {
            // Ignored during a tutorial. Character items go to the character info panel and all
            // other items to the item info panel, which sits on the top canvas.
            if (!InTutorial)
            {
                if (data.ItemData.ItemType == ItemType.Character)
                {
                    if (this.CheckScript(ref this.m_CharInfoPanel, CommonUIType.CharacterInfo))
                    {
                        this.m_CharInfoPanel.RefreshPanel(data);
                    }
                }
                else
                {
                    if (this.CheckScript(ref this.m_ItemInfoPanel, CommonUIType.ItemInfo))
                    {
                        this.m_ItemInfoPanel.RefreshPanel(data);
                    }
                }
            }
        }

        public void OpenItemInfo(int itemid)
        {
            // An unknown item id opens nothing.
            ItemData tdata = ItemDataManager.Instance.GetData(itemid);
            if (tdata != null)
            {
                OpenItemInfo(new EquipItemData(tdata, EquipState.None));
            }
        }

        public void OpenNewChar(ItemData data, UserItemData changeTopieceData, Callback closecallback = null)
        {
            if (this.CheckScript(ref this.m_NewCharPanel, CommonUIType.NewCharPanel))
            {
                this.m_NewCharPanel.RefreshPanel(data, changeTopieceData, closecallback);
            }
        }

        public void StartLevel(List<int> levelid)
        {
            // One id becomes the current level and opens the level panel; several ids open the
            // chooser panel; an empty list does nothing.
            if (levelid.Count == 1)
            {
                Singleton<GameManager>.Instance.CurrentLevel = levelid[0];
                OpenLevelPanel();
            }
            else if (levelid.Count > 0)
            {
                OpenHighLevelPanel(levelid);
            }
        }

        public void StartLevel(int levelid)
        {
            // Setting CurrentLevel also loads that level's data in GameManager before the panel
            // opens.
            Singleton<GameManager>.Instance.CurrentLevel = levelid;
            OpenLevelPanel();
        }

        private void OpenHighLevelPanel(List<int> levelid)
        {
            if (this.CheckScript(ref this.m_HighLevelPanel, CommonUIType.HighLevelPanel))
            {
                this.m_HighLevelPanel.InitPanel(levelid);
            }
            else
            {
                // If the chooser panel cannot be loaded, the screen lock is released.
                this.LockScreen(false);
            }
        }

        public void OpenLevelPanel()
        {
            if (this.CheckScript(ref this.m_LevelPanel, CommonUIType.LevelPanel))
            {
                this.m_LevelPanel.InitPanel();
            }
            else
            {
                // A failed load of the level panel also releases the screen lock.
                this.LockScreen(false);
            }
        }

        public void CloseLevelPanel()
        {
            // Only a visible level panel is closed.
            if (this.m_LevelPanel != null && this.m_LevelPanel.gameObject.activeSelf)
            {
                this.m_LevelPanel.ClosePanelDirect(false);
            }
        }

        public void OpenQuickGainPanel(int itemid)
        {
            if (this.CheckScript(ref this.m_QuickGainPanel, CommonUIType.QuickGain))
            {
                this.m_QuickGainPanel.InitPanel(itemid);
            }
        }

        public bool OpenStorePanel(StoreType DefaultType = StoreType.Cash)
        {
            bool IsOpened = false;
            // Requires server time; without it only a message is shown and false is returned. A
            // store that is already visible just switches to the requested tab, so StoreType.Coin
            // clicks toggle (int)StoreType.Coin instead of setting the panel up again. True is
            // returned whenever server time exists, even if the panel failed to load.
            if (Singleton<TimeManager>.Instance.HadServerTime())
            {
                if (this.m_StorePanel != null && this.m_StorePanel.gameObject.activeSelf)
                {
                    this.m_StorePanel.m_ToggleManager.ToggleClick((int)DefaultType);
                }
                else
                {
                    if (this.CheckScript(ref this.m_StorePanel, CommonUIType.StorePanel))
                    {
                        this.m_StorePanel.InitPanel(DefaultType);
                    }
                }
                IsOpened = true;
            }
            else
            {
                ShowMessage(StringType.NeedNetWork);
            }
            return IsOpened;
        }

        public bool IsStorePanelShow()
        {
            bool IsShow = false;
            if (this.m_StorePanel != null && this.m_StorePanel.gameObject.activeSelf)
            {
                IsShow = true;
            }
            return IsShow;
        }

        public void OpenStoreBuySuccess(StoreCoinData data)
        {
            // Activates the store explicitly before passing on the purchase result.
            if (this.CheckScript(ref this.m_StorePanel, CommonUIType.StorePanel))
            {
                this.m_StorePanel.gameObject.SetActive(true);
                this.m_StorePanel.BuySuccessCallBack(data);
            }
        }

        public bool OpenEquipPanel(GameCharacterData data, Callback closeCallBack)
        {
            // Returns false when the equipment panel cannot be loaded; otherwise the panel is
            // shown, given the close callback and initialised with the character.
            bool IsOpen = false;
            if (this.CheckScript(ref this.m_EquipPanel, CommonUIType.EquipmentSystemPanel))
            {
                this.m_EquipPanel.ShowPanelDirect(UIPanelType.EquipmentSystemPanel);
                this.m_EquipPanel.SetCloseCallBack(closeCallBack);
                this.m_EquipPanel.InitPanel(data);
                IsOpen = true;
            }
            return IsOpen;
        }

        public void OpenBattleSystemPanel(Callback closeCallBack)
        {
            if (this.CheckScript(ref this.m_BattleSystemPanel, CommonUIType.BattleSystemPanel))
            {
                this.m_BattleSystemPanel.ShowPanelDirect(UIPanelType.BattleSystemPanel);
                this.m_BattleSystemPanel.SetCloseCallBack(closeCallBack);
                this.m_BattleSystemPanel.InitPanel();
            }
        }

        /// <summary>
        /// The panel is loaded first, so a failed load drops the rewards. Each item is then queued
        /// and shown later by Update, one popup at a time.
        /// </summary>
        public void OpenGetRewardPanel(List<UserItemData> data, bool isdoubledrop = false)
        {
            if (this.CheckScript(ref this.m_GetRewardPanel, CommonUIType.GetReward))
            {
                for (int i = 0; i < data.Count; i++)
                {
                    GetRewardItem temp = new GetRewardItem();
                    temp.data = data[i];
                    temp.isDoubleDrop = isdoubledrop;
                    m_RewardList.Enqueue(temp);
                }
            }
        }

        /// <summary>
        /// Shows one reward at once, bypassing the queue.
        /// </summary>
        private void OpenGetRewardPanelImmediater(GetRewardItem data)
        {
            if (this.CheckScript(ref this.m_GetRewardPanel, CommonUIType.GetReward))
            {
                this.m_GetRewardPanel.InitPanel(data);
            }
        }

        public void OpenGetRewardPanel(UserItemData data, bool isdoubledrop = false)
        {
            if (this.CheckScript(ref this.m_GetRewardPanel, CommonUIType.GetReward))
            {
                GetRewardItem temp = new GetRewardItem();
                temp.data = data;
                temp.pieceData = null;
                temp.isDoubleDrop = isdoubledrop;
                m_RewardList.Enqueue(temp);
            }
        }
        public void OpenGetRewardForSharedReward(UserItemData data)
        {
            // While the new-character panel is visible, Update holds every queued reward back, so
            // this reward is shown immediately instead.
            if (m_NewCharPanel != null && m_NewCharPanel.gameObject.activeSelf)
            {
                GetRewardItem temp = new GetRewardItem();
                temp.data = data;
                temp.pieceData = null;
                temp.isDoubleDrop = false;
                OpenGetRewardPanelImmediater(temp);
            }
            else
            {
                OpenGetRewardPanel(data);
            }
        }
        /// <summary>
        /// Queues without loading the panel; Update loads it when the item's turn comes.
        /// </summary>
        public void OpenGetRewardPanel(UserItemData data, UserItemData changetopiece)
        {
            GetRewardItem temp = new GetRewardItem();
            temp.data = data;
            temp.pieceData = changetopiece;
            temp.isDoubleDrop = false;
            m_RewardList.Enqueue(temp);
        }

        public void OpenConBox(string message, Callback okcallback)
        {
            // A box that is already showing is reused directly, skipping CheckScript, which would
            // deactivate it before Open runs.
            if (this.m_ConfirmationBox != null && this.m_ConfirmationBox.IsPanelShow)
            {
                this.m_ConfirmationBox.Open(message, okcallback);
            }
            else
            {
                if (this.CheckScript(ref this.m_ConfirmationBox, CommonUIType.ConfBox))
                {
                    this.m_ConfirmationBox.Open(message, okcallback);
                }
            }
        }

        public void OpenConBox(string message, Callback<System.Object> okcallback, System.Object arg)
        {
            // These two overloads always go through CheckScript, even when the box is already
            // showing.
            if (this.CheckScript(ref this.m_ConfirmationBox, CommonUIType.ConfBox))
            {
                this.m_ConfirmationBox.Open(message, okcallback, arg);
            }
        }

        public void OpenConBox(string message, Callback okcallback, Callback cancelcallback)
        {
            if (this.CheckScript(ref this.m_ConfirmationBox, CommonUIType.ConfBox))
            {
                this.m_ConfirmationBox.Open(message, okcallback, cancelcallback);
            }
        }

        public void OpenExitGameConBox(string message, Callback okcallback)
        {
            if (this.m_ConfirmationBox != null && this.m_ConfirmationBox.IsPanelShow)
            {
                this.m_ConfirmationBox.OpenExitGame(message, okcallback);
            }
            else
            {
                if (this.CheckScript(ref this.m_ConfirmationBox, CommonUIType.ConfBox))
                {
                    this.m_ConfirmationBox.OpenExitGame(message, okcallback);
                }
            }
        }

        public void CloseConBox()
        {
            // Closing is requested whenever the box exists, shown or not.
            if (this.m_ConfirmationBox != null)
            {
                this.m_ConfirmationBox.ClosePanel();
            }
        }

        public void ShowMessage(string message)
        {
            if (this.CheckScript(ref this.m_MessagePanel, CommonUIType.SystemMessagePanel))
            {
                this.m_MessagePanel.Open(message);
            }
        }

        public void ShowMessage(StringType type)
        {
            // Resolves the localized text for the string type, then shows it.
            string message = GameUtility.GetString(type);
            ShowMessage(message);
        }

        public void OnOpenEnergyPanel(Callback closecallback = null)
        {
            if (this.CheckScript(ref this.m_EnergyPanel, CommonUIType.EnergyPanel))
            {
                // The close callback is set before the panel is shown and initialised.
                this.m_EnergyPanel.SetCloseCallBack(closecallback);
                this.m_EnergyPanel.ShowPanel(UIPanelType.EnergyPanel);
                this.m_EnergyPanel.InitPanel();
            }
        }

        public void OpenBuyItemPanel(StoreItemData data, Callback buySuccessCallBack = null, Callback closeCallBack = null)
        {
            if (this.CheckScript(ref this.m_BuyItemPanel, CommonUIType.BuyItemPanel))
            {
                this.m_BuyItemPanel.SetCloseCallBack(closeCallBack);
                this.m_BuyItemPanel.InitPanel(data, buySuccessCallBack);
            }
        }

        public void OpenBuyItemPanel(StoreCashData data, Callback buySuccessCallBack = null, Callback closeCallBack = null)
        {
            if (this.CheckScript(ref this.m_BuyItemPanel, CommonUIType.BuyItemPanel))
            {
                this.m_BuyItemPanel.SetCloseCallBack(closeCallBack);
                this.m_BuyItemPanel.InitPanel(data, buySuccessCallBack);
            }
        }

        public void OpenBuyItemPanel(StoreGiftBoxData data, Callback buySuccessCallBack = null, Callback closeCallBack = null)
        {
            if (this.CheckScript(ref this.m_BuyItemPanel, CommonUIType.BuyItemPanel))
            {
                this.m_BuyItemPanel.SetCloseCallBack(closeCallBack);
                this.m_BuyItemPanel.InitPanel(data, buySuccessCallBack);
            }
        }

        public void OpenAddFriendPanel()
        {
            if (this.CheckScript(ref this.m_AddFriendPanel, CommonUIType.AddFriendPanel))
            {
                this.m_AddFriendPanel.InitPanel();
            }
        }

        public void OpenFriendRequestPanel(NoticeType type)
        {
            if (this.CheckScript(ref this.m_FriendRequestPanel, CommonUIType.RequestEnergyPanel))
            {
                this.m_FriendRequestPanel.InitPanel(type);
                this.m_FriendRequestPanel.ShowPanel(UIPanelType.FriendRequestPanel);
            }
        }

        public void OpenUnLockFuncPanel(UnLockFuncType type, Callback closecallback)
        {
            if (this.CheckScript(ref this.m_UnLockFuncPanel, CommonUIType.UnLockFuncPanel))
            {
                this.m_UnLockFuncPanel.InitPanel(type, closecallback);

            }
        }

        public void OpenRandomRewardPanel(UserItemData data, string text, bool isDoubleDrop, Callback closecallback = null)
        {
            if (this.CheckScript(ref this.m_RandomRewardPanel, CommonUIType.RandomReward))
            {
                this.m_RandomRewardPanel.InitPanel(data, text, isDoubleDrop);
                this.m_RandomRewardPanel.SetCloseCallBack(closecallback);
            }
        }

        public bool IsRewardPanelShow()
        {
            bool IsOpen = false;
            if (this.m_GetRewardPanel != null && this.m_GetRewardPanel.gameObject.activeSelf)
            {
                IsOpen = true;
            }
            return IsOpen;
        }

        public void OpenRandomRewardPanel(List<UserItemData> datalist, string text, bool isDoubleDrop, Callback closecallback = null)
        {
            if (this.CheckScript(ref this.m_RandomRewardPanel, CommonUIType.RandomReward))
            {
                this.m_RandomRewardPanel.InitPanel(datalist, text, isDoubleDrop);
                this.m_RandomRewardPanel.SetCloseCallBack(closecallback);
            }
        }

        public void OpenCoinNotEnoughPanel()
        {
            // The OK handler tries to open the coin store; the box closes only if the store
            // opened, which needs server time.
            OpenConBox(GameUtility.GetString(StringType.CoinNotEnough), CoinNotEnoughOkClick);
        }

        private void CoinNotEnoughOkClick()
        {
            if (OpenStorePanel(StoreType.Coin))
            {
                CloseConBox();
            }
        }

        public void OpenCashNotEnoughPanel()
        {
            // The OK handler tries to open the store on the Item tab and closes the box only if
            // that succeeds.
            OpenConBox(GameUtility.GetString(StringType.CashNotEnough), CashNotEnoughOkClick);
        }

        private void CashNotEnoughOkClick()
        {
            if (OpenStorePanel(StoreType.Item))
            {
                CloseConBox();
            }
        }

        public void OpenSyncSocialPanel(int serverprogress, int servercoin, int servercash, Callback button1callback = null, Callback button2callback = null)
        {
            if (this.CheckScript(ref this.m_SyncSocialPanel, CommonUIType.SyncSocialPanel))
            {
                m_SyncSocialPanel.gameObject.SetActive(true);
                // Missing button callbacks default to the user data manager's sync methods: the
                // first button copies server data to local, the second local data to the server.
                if (button1callback == null)
                {
                    button1callback = Singleton<UserDataManager>.Instance.SyncWebToLocal;
                }
                if (button2callback == null)
                {
                    button2callback = Singleton<UserDataManager>.Instance.SyncLocalToWeb;
                }
                this.m_SyncSocialPanel.Init(serverprogress, servercoin, servercash, button1callback, button2callback);
            }
        }

        public void CloseSyncSocialPanel()
        {
            if (this.m_SyncSocialPanel != null)
            {
                this.m_SyncSocialPanel.Close();
            }
        }

        public void OpenCallHallPanel()
        {
            // Loaded active, unlike most panels, which CheckScript leaves inactive for their own
            // init to show.
            if (this.CheckScript(ref this.m_CallHallPanel, CommonUIType.CallHallPanel, true))
            {
                this.m_CallHallPanel.InitPanel();
            }
        }

        public void OpenCallStorePanel(Callback closeCallback = null)
        {
            if (this.CheckScript(ref this.m_CallStorePanel, CommonUIType.CallStorePanel, true))
            {
                this.m_CallStorePanel.InitPanel();
                this.m_CallStorePanel.SetCloseCallBack(closeCallback);
            }
        }

        public bool OpenDivinationPanel(Callback closeCallback = null)
        {
            bool result = false;
            if (this.CheckScript(ref this.m_DivinationPanel, CommonUIType.DivinationPanel, true))
            {
                this.m_DivinationPanel.InitPanel();
                this.m_DivinationPanel.SetCloseCallBack(closeCallback);
                result = true;
            }
            return result;
        }

        public void OpenCharacterSystemManager()
        {
            if (this.CheckScript(ref this.m_CharSystemManager, CommonUIType.CharacterSystemPanel))
            {
                this.m_CharSystemManager.InitPanel();
            }
        }

        public void OpenCharacterSystemManager(Callback exitCallback)
        {
            if (this.CheckScript(ref this.m_CharSystemManager, CommonUIType.CharacterSystemPanel))
            {
                this.m_CharSystemManager.InitPanel(exitCallback);
            }
        }

        public bool OpenLvUpSystemPanel(Callback closeCallback = null)
        {
            bool result = false;
            // Without server time the panel opens only during a tutorial; otherwise a need-network
            // message is shown and false is returned.
            if (Singleton<TimeManager>.Instance.HadServerTime() || InTutorial)
            {
                if (this.CheckScript(ref this.m_LvUpSystemPanel, CommonUIType.LvUpSystemPanel))
                {
                    this.m_LvUpSystemPanel.ShowPanelDirect(UIPanelType.LvUpSystemPanel);
                    this.m_LvUpSystemPanel.SetCloseCallBack(closeCallback);
                    result = true;
                }
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NeedNetWork);
            }
            return result;
        }

        public void OpenPackagePanel()
        {
            if (this.CheckScript(ref this.m_PackagePanel, CommonUIType.PackagePanel))
            {
                this.m_PackagePanel.InitPanel();
            }
        }

        public void OpenNoticePanel()
        {
            if(this.CheckScript(ref this.m_NoticePanel, CommonUIType.SystemNoticePanel))
            {
                this.m_NoticePanel.ShowPanelDirect(UIPanelType.SystemNoticePanel);
            }
        }

        public void OpenCharStorePanel()
        {
            if (this.CheckScript(ref this.m_CharStorePanel, CommonUIType.CharStorePanel))
            {
                this.m_CharStorePanel.InitPanel();
            }
        }

        public void OpenCharRewardPanel()
        {
            if (this.CheckScript(ref this.m_CharRewardPanel, CommonUIType.CharRewardPanel))
            {
                this.m_CharRewardPanel.InitPanel();
            }
        }
        public void OpenStarQuestPanel()
        {
            if (this.CheckScript(ref this.m_StarQuestPanel, CommonUIType.StarQuestPanel))
            {
                this.m_StarQuestPanel.ShowPanelDirect(UIPanelType.StarQuestPanel);
            }
        }
        public void OpenWorldTreePanel()
        {
            if (this.CheckScript(ref this.m_WorldTreePanel, CommonUIType.WorldTreePanel))
            {
                this.m_WorldTreePanel.InitPanel();
            }
        }
        public void OpenActivePanel()
        {
            if (this.CheckScript(ref this.m_ActivePanel, CommonUIType.ActivePanel))
            {
                this.m_ActivePanel.InitPanel();
            }
        }

        public void OpenFriendPanel()
        {
            if (CheckScript(ref m_FriendPanel, CommonUIType.FriendPanel))
            {
                m_FriendPanel.ShowPanelDirect(UIPanelType.FriendPanel);
            }
        }

        public void OpenSettingPanel()
        {
            if (CheckScript(ref m_SettingPanel, CommonUIType.SettingPanel))
            {
                m_SettingPanel.InitPanel();
            }
        }

        public void OpenUnLockPanel()
        {
            if (CheckScript(ref m_UnLockPanel, CommonUIType.UnLockPanel))
            {
                // The panel is loaded first but initialised only when the unlock type is
                // NeedRequest. Otherwise a message names the last level index to finish, and the
                // loaded panel stays inactive.
                if (Singleton<UserDataManager>.Instance.UserLevelData.CanUnLockType() == UnLockType.NeedRequest)
                {
                    m_UnLockPanel.InitPanel();
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(string.Format("请先完成关卡{0}", Singleton<UserDataManager>.Instance.UserLevelData.LastLevelIndexNow()));
                }
            }
        }

        public void OpenDebugPanel()
        {
        }

        public void OpenGameNoticePanel(UserNoticeData data)
        {
            if (this.CheckScript(ref this.m_GameNoticePanel, CommonUIType.GameNoticePanel))
            {
                this.m_GameNoticePanel.InitPanel(data);
            }
        }

        public void OpenSeedLvUpPanel(EquipItemData data, Callback successCallBack)
        {
            if (this.CheckScript(ref this.m_SeedLvUpPanel, CommonUIType.SeedLvUpPanel))
            {
                this.m_SeedLvUpPanel.InitPanel(data, successCallBack);
            }
        }
        public void OpenSeedLvUpPanel(WorldTreeFruit fruit)
        {
            if (this.CheckScript(ref this.m_SeedLvUpPanel, CommonUIType.SeedLvUpPanel))
            {
                this.m_SeedLvUpPanel.InitPanel(fruit);
            }
        }

        public void OpenCallPreViewPanel(CallStoreType type)
        {
            if (this.CheckScript(ref this.m_CallPreViewPanel, CommonUIType.CallPreViewPanel, true))
            {
                this.m_CallPreViewPanel.InitPanel(type);
            }
        }
        public void ShowTimeLevelStartAnim()
        {
            // Spawns the start effect on the front canvas; only if it loaded does it play the
            // countdown sound and despawn the effect after 4.5 seconds.
            GameObject startanim = Singleton<AssetManager>.Instance.LoadInstance("FX_Timebegin", m_FrontCanvas.transform, Vector3.zero, Vector3.zero, Vector3.one);
            if (startanim != null)
            {
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_CountGo);
                Singleton<AssetManager>.Instance.DeSpawn(startanim, 4.5f);
            }
        }

        public void OpenWantedPanel()
        {
            UnLockFuncData data = UnLockFuncDataManager.Instance.FindDataByType(UnLockFuncType.Wanted);
            // Below the unlock level index, a message with the required index is shown. Otherwise
            // a random wanted level becomes the current level, which also loads its level data,
            // and the panel opens only if that id is positive.
            if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= data.NeedLevelIndex)
            {
                GameManager.Instance.CurrentLevel = LevelDataManager.Instance.RandomWantedLevel();
                if (GameManager.Instance.CurrentLevel > 0)
                {
                    if (this.CheckScript(ref this.m_WantedPanel, CommonUIType.WantedPanel))
                    {
                        this.m_WantedPanel.InitPanel();
                    }
                }
            }
            else
            {
                string message = string.Format(GameUtility.GetString(StringType.UnLockFuncCloseTip), data.NeedLevelIndex);
                ShowMessage(message);
            }
        }

        public void CloseWantedPanel()
        {
            if (this.m_WantedPanel != null && this.m_WantedPanel.gameObject.activeSelf)
            {
                this.m_WantedPanel.ClosePanelDirect(false);
            }
        }

        public void OpenBuyTimePanel(int hadbuytime, int canbuytime, UIPanelType type, Callback successcallback)
        {
            // The second overload also passes a high-level pool value to the panel.
            if (this.CheckScript(ref this.m_BuyTimePanel, CommonUIType.BuyTimePanel))
            {
                this.m_BuyTimePanel.InitPanel(hadbuytime, canbuytime, type, successcallback);

            }
        }

        public void OpenBuyTimePanel(int hadbuytime, int canbuytime, int highlevelpool, UIPanelType type, Callback successcallback)
        {
            if (this.CheckScript(ref this.m_BuyTimePanel, CommonUIType.BuyTimePanel))
            {
                this.m_BuyTimePanel.InitPanel(hadbuytime, canbuytime, highlevelpool, type, successcallback);
            }
        }

        public void OpenWantedEndPanel(int beforebeatindex, int beatindex, int score, Texture2D bgtex)
        {
            if (this.CheckScript(ref this.m_WantedEndPanel, CommonUIType.WantedEndPanel))
            {
                this.m_WantedEndPanel.InitPanel(beforebeatindex, beatindex, score, bgtex);

            }
        }

        public void CloseWantedEndPanel()
        {
            if (this.m_WantedEndPanel != null && this.m_WantedEndPanel.gameObject.activeSelf)
            {
                this.m_WantedEndPanel.ClosePanelDirect(false);
            }
        }
       

        public void OpenGameEndPanel(ShowGameEndArg arg, Texture2D bgtex = null)
        {
            // Loaded active, then initialised with the end-game data and an optional background
            // texture.
            if (this.CheckScript(ref this.m_GameEndPanel, CommonUIType.GameEndPanel, true))
            {
                this.m_GameEndPanel.InitPanel(arg, bgtex);
                
            }
        }

        public void CloseGameEndPanel()
        {
            // Only a visible end panel is closed.
            if (this.m_GameEndPanel != null && this.m_GameEndPanel.gameObject.activeSelf)
            {
                this.m_GameEndPanel.ClosePanelDirect(false);
            }
        }

        public void StartTutorial(TutorialData data, Callback EndCallback)
        {
            // The start is reported, the id stored and any tutorial items granted. The tutorial is
            // then marked complete before its plot is loaded, so it counts as done even when the
            // plot fails.
            GameAnalysisManager.Instance.SendStartTutorial(data.Id);
            m_InTutorialId = data.Id;
            // Several tutorial types grant a fixed item id and count up front; other types grant
            // nothing.
            if (InTutorialType == TutorialType.Hummer)
            {
                UserItemData item = new UserItemData(90015, 2);
                Singleton<UserDataManager>.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.Luckystar)
            {
                UserItemData item = new UserItemData(90018, 2);
                Singleton<UserDataManager>.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.Caihongji)
            {
                UserItemData item = new UserItemData(90014, 2);
                Singleton<UserDataManager>.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.Paozhu)
            {
                UserItemData item = new UserItemData(90017, 2);
                Singleton<UserDataManager>.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.EquipWeapon)
            {
                // This tutorial grants 150 cash and 20 coin instead of an item.
                Singleton<UserDataManager>.Instance.AddCash(150, true);
                Singleton<UserDataManager>.Instance.AddCoin(20, true);
            }
            else if (InTutorialType == TutorialType.GetHonghunPiece)
            {
                UserItemData item = new UserItemData(95101, 10);
                Singleton<UserDataManager>.Instance.AddItem(item);
            }
            else if (InTutorialType == TutorialType.FirstDivination)
            {
                UserItemData item = new UserItemData(99102, 10);
                Singleton<UserDataManager>.Instance.AddItem(item);
            }
            Singleton<UserDataManager>.Instance.UserInfoData.CompleteTutorial(m_InTutorialId);
            m_TutorialCallBack = EndCallback;
            // The plot prefab is parented under this manager and started with TutorialEndCallBack.
            // If the prefab or its PlotManager is missing, the id is cleared and EndCallback runs
            // at once, with no end analytics or tutorial-end event.
            GameObject plotobj = Singleton<AssetManager>.Instance.LoadInstance(data.PlotName);
            if (plotobj != null)
            {
                plotobj.transform.SetParent(this.transform);
                PlotManager plotmanager = plotobj.GetComponent<PlotManager>();
                if (plotmanager != null)
                {
                    plotmanager.StartPlot(TutorialEndCallBack);
                }
                else
                {
                    m_InTutorialId = 0;
                    GameDebug.LogError("Plot Prefab Not Have PlotManager!, Name:" + data.PlotName);
                    if (EndCallback != null)
                    {
                        EndCallback();
                    }
                }
            }
            else
            {
                m_InTutorialId = 0;
                GameDebug.LogError("Plot Prefab Can't Found! Name:" + data.PlotName);
                if (EndCallback != null)
                {
                    EndCallback();
                }
            }
        }

        /// <summary>
        /// Called by the plot when it finishes. The id is read for analytics and the special case,
        /// and kept for the event, before it is reset ahead of the callback.
        /// The end event is fired only when a callback was stored. If this is called a second time,
        /// m_TutorialCallBack is already null and the id is 0, so nothing fires.
        /// </summary>
        private void TutorialEndCallBack()
        {
            if (m_InTutorialId != 0)
            {
                GameAnalysisManager.Instance.SendEndTutorial(m_InTutorialId);
            }
            if (m_TutorialCallBack != null)
            {
                if (m_InTutorialId == (int)TutorialType.StartGame)//如果是初始教程
                {
                    Singleton<UserDataManager>.Instance.UserCharacterData.ForStartGame();
                }
                // The stored callback and id are cleared before the callback runs, so a tutorial
                // started by the callback keeps its own callback and id.
                Callback endCallback = m_TutorialCallBack;
                int endId = m_InTutorialId;
                m_TutorialCallBack = null;
                m_InTutorialId = 0;
                endCallback();
                TutorialEndArg arg = new TutorialEndArg();
                arg.ID = endId;
                EventSystem.Instance.FireTutorialEndEvent(this, arg);
            }
            else
            {
                m_InTutorialId = 0;
            }
        }
        /// <summary>
        /// Example: LockScreen(true) arms a ten-second auto-unlock. Unlocking does not stop that
        /// countdown, and locking with SafeUnlock false does not cancel one started earlier, so an
        /// earlier countdown can still lift a later lock.
        /// </summary>
        public void LockScreen(bool islock, bool SafeUnlock = true)
        {
            m_ScreenLock.SetActive(islock);
            if (islock && SafeUnlock)
            {
                m_StartLockScreenTimer = true;
                m_LockTimer = 10f;
            }
        }
        /// <summary>
        /// A timeout is armed only when isLoading is true and timeOutSec is positive, and only then
        /// is the overlay moved to the front; every other call cancels a running timeout.
        /// </summary>
        public void ScreenLoading(bool isLoading, int timeOutSec = 0)
        {
            if (isLoading && timeOutSec > 0)
            {
                m_StartLoadingTimeOut = true;
                m_LoadingTimer = timeOutSec;
                this.m_ScreenLoading.transform.SetAsLastSibling();
            }
            else
            {
                m_StartLoadingTimeOut = false;
            }
            m_ScreenLoading.SetActive(isLoading);
        }
        #endregion

        #region 公用
        /// <summary>
        /// Null entries are skipped; the overload below behaves the same for text items.
        /// </summary>
        public void ChangeAllRewardUIType(List<RewardItemSprite> list, UIRewardType type)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].SetRewardType(type);
                }
            }
        }

        public void ChangeAllRewardUIType(List<RewardItemText> list, UIRewardType type)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].SetRewardType(type);
                }
            }
        }

        public void AddNullItemToGird(UGUI_Gird gird, int needcount, Callback<EquipItemData> callback = null)
        {
            // Pads the grid with empty items up to needcount: with 3 items and needcount 8 it adds
            // 5, and a grid already at or above needcount is left unchanged.
            if (gird.DataCount < needcount)
            {
                int addcount = needcount - gird.DataCount;
                for (int i = 0; i < addcount; i++)
                {
                    gird.AddData(new PackageItemData(new ItemData(), callback));
                }
            }
        }

        /// <summary>
        /// Only fires the event with the flag; listeners decide how to animate.
        /// </summary>
        public void ShowMainUIAnim(bool isshow)
        {
            ShowMainUIAnimArg arg = new ShowMainUIAnimArg();
            arg.IsShow = isshow;
            EventSystem.Instance.FireShowMainUIAnimEvent(this, arg);
        }

        /// <summary>
        /// The full-screen panel types: opening one hides the world view, and EnQueueUI pushes the
        /// previous one of them off-screen.
        /// </summary>
        public bool IsHideWorldMain(UIPanelType type)
        {
            bool result = false;
            switch (type)
            {
                case UIPanelType.LevelPanel:
                case UIPanelType.CharRewardPanel:
                case UIPanelType.CharStorePanel:
                case UIPanelType.HighLevelPanel:
                case UIPanelType.CallHallPanel:
                case UIPanelType.CallStorePanel:
                case UIPanelType.DivinationPanel:
                case UIPanelType.BattleSystemPanel:
                case UIPanelType.CharacterSystemPanel:
                case UIPanelType.EquipmentSystemPanel:
                case UIPanelType.LvUpSystemPanel:
                case UIPanelType.PackagePanel:
                case UIPanelType.StorePanel:
                case UIPanelType.SystemNoticePanel:
                case UIPanelType.StarQuestPanel:
                case UIPanelType.ActivePanel:
                case UIPanelType.FriendPanel:
                case UIPanelType.WorldTreePanel:
                case UIPanelType.WantedPanel:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Types placed on the front canvas; CheckScript tries this list first, so it wins over the
        /// other lists.
        /// </summary>
        public bool IsUIInFront(CommonUIType type)
        {
            bool result = false;
            switch (type)                    
            {                                
                case CommonUIType.AddFriendPanel:
                case CommonUIType.EquipmentSystemPanel:
                case CommonUIType.BattleSystemPanel:
                case CommonUIType.EnergyPanel:
                case CommonUIType.RequestEnergyPanel:
                case CommonUIType.StorePanel:
                case CommonUIType.QuickGain:
                case CommonUIType.BuyItemPanel:                                              
                case CommonUIType.NewCharPanel:
                case CommonUIType.CharacterInfo:
                case CommonUIType.SystemMessagePanel:
                case CommonUIType.CharacterSystemPanel:
                case CommonUIType.LvUpSystemPanel:
                case CommonUIType.SyncSocialPanel:
                case CommonUIType.SeedLvUpPanel:
                case CommonUIType.CallPreViewPanel:
                case CommonUIType.WantedEndPanel:
                case CommonUIType.GameEndPanel:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Types placed on the higher canvas, tried after the front list.
        /// </summary>
        public bool IsUIInHigher(CommonUIType type)
        {
            bool result = false;
            switch (type)
            {
                case CommonUIType.RandomReward:
                case CommonUIType.GetReward:
                case CommonUIType.ConfBox:
                case CommonUIType.BuyTimePanel:
                    result = true;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Only the item info panel goes on the top canvas.
        /// </summary>
        public bool IsUIInTop(CommonUIType type)
        {
            bool result = false;
            switch (type)
            {
                case CommonUIType.ItemInfo:
                    result = true;
                    break;
            }
            return result;
        }
        #endregion
    }
}

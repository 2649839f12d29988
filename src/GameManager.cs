/*
 * Starts the game's manager singletons in a fixed chain, then runs a few global timers for the
 * rest of the session. Init only starts an update check. Its callback starts the game data
 * manager, and the public callbacks InitGameDataCallBack and InitAudioManagerCallBack carry the
 * chain on until the InitManagers coroutine brings up the remaining managers one frame apart and
 * sets the init flag. Until that flag is set, pause and focus handling, the memory-warning
 * cooldown and the periodic user-info refresh stay idle, though the network manager is pumped
 * every frame. It also holds the current level id together with the level data looked up for it.
 */
using UnityEngine;
using System.Collections;
using PelviRio;

namespace Garvibex
{

    //游戏管理器（负责音效、关卡管理、音乐播放等）
    public class GameManager : Singleton<GameManager>
    {
        #region 参数
        /// <summary>
        /// Default base address of the game API; InitManagers uses it only when the GAME_SERVER_URL
        /// environment variable is not set.
        /// </summary>
        public const string SERVERURL = "https://api.game.example:8443/";
        public const string SERVERPAYURL = "http://pay.game.example/";
        public const string DownLoadURL = "http://update.game.example/";

        /// <summary>
        /// Filled only by the CurrentLevel setter, so it stays null while m_CurrentLevel still
        /// holds its field default.
        /// </summary>
        private LevelData m_CurrentLevelData;
        private bool m_IsPlayerFirstInThisLevel;
        private bool m_IsGameEnd;
        private int m_StartLevelLoadWorldEnd;
        private bool m_Init;
        private bool m_HadNewLevel;
        private bool m_OpenNextLevel;
        /// <summary>
        /// Seconds since the last accepted memory warning; compared with m_MemoryWarningOffsetTime
        /// to end the cooldown.
        /// </summary>
        private float m_MemoryWarningTimer;
        /// <summary>
        /// Pending-clear flag set by MemoryWarning and consumed by the next Update, which runs the
        /// clear and resets it.
        /// </summary>
        private bool m_CanDoMemoryWarning;
        /// <summary>
        /// Seconds since the last periodic user-info fetch or ResetUserInfoTimer call.
        /// </summary>
        private float m_UpdateUserInfoTimer;
        private int m_CurrentLevel = 150001;
        private bool m_FirstInPan = true;
        private float m_InitProgress = 1f;
        /// <summary>
        /// Cooldown gate: false from an accepted memory warning until 60 seconds of initialised
        /// frames have passed.
        /// </summary>
        private bool m_CanMemoryWarning = true;
        private float m_MemoryWarningOffsetTime = 60f;
        private float m_UpdateUserInfoOffsetTime = 300f;
        #endregion

        #region 属性
        /// <summary>
        /// Setting the id also reloads CurrentLevelData from the level table, so assigning the same
        /// id again still repeats the lookup.
        /// </summary>
        public int CurrentLevel
        {
            get { return m_CurrentLevel; }
            set
            {
                m_CurrentLevel = value;
                m_CurrentLevelData = LevelDataManager.Instance.GetData(m_CurrentLevel);
            }
        }

        /// <summary>
        /// Derived on each read from the current level id through GameUtility; nothing is cached.
        /// </summary>
        public int CurrentIndex
        {
            get { return GameUtility.GetLevelByLevelId(m_CurrentLevel); }
        }

        public LevelData CurrentLevelData
        {
            get { return m_CurrentLevelData; }
        }

        public bool IsPlayerFirstInThisLevel
        {
            get { return m_IsPlayerFirstInThisLevel; }
            set { m_IsPlayerFirstInThisLevel = value; }
        }

        public bool IsGameEnd
        {
            get { return m_IsGameEnd; }
            set { m_IsGameEnd = value; }
        }

        public int StartLevelLoadWorldEnd
        {
            get { return m_StartLevelLoadWorldEnd; }
            set { m_StartLevelLoadWorldEnd = value; }
        }

        public bool InitOk
        {
            get { return m_Init; }
        }

        public bool HadNewLevel
        {
            get { return m_HadNewLevel; }
            set { m_HadNewLevel = value; }
        }

        public bool OpenNextLevel
        {
            get { return m_OpenNextLevel; }
            set { m_OpenNextLevel = value; }
        }

        public bool FirstInPan
        {
            get { return m_FirstInPan; }
            set { m_FirstInPan = value; }
        }

        public float InitProgress
        {
            get { return m_InitProgress; }
            set { m_InitProgress = value; }
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Must run before anything else in this class, and once the update check finishes its
        /// callback continues the start-up chain. The object survives scene loads, the screen never
        /// dims, and the frame rate is capped at 30.
        /// </summary>
        public void Init()
        {
            Singleton<PlatFormManager>.Instance.InitBugly();
            DontDestroyOnLoad(gameObject);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            Singleton<UpdateManager>.Instance.CheckUpdate(new Callback<bool>(UpdateEndCallBack));
        }

        /// <summary>
        /// The result flag is ignored, so game data initialisation continues whether or not the
        /// update check succeeded.
        /// </summary>
        private void UpdateEndCallBack(bool result)
        {
            Singleton<GameDataManager>.Instance.Init();
        }

        public void InitGameDataCallBack()
        {
            Singleton<UserDataManager>.Instance.Init();
            Singleton<AudioManager>.Instance.Init();
        }

        public void InitAudioManagerCallBack()
        {
            StartCoroutine(InitManagers());
        }

        /// <summary>
        /// Each yield return 1 waits one frame, spreading these initialisations over five frames.
        /// The network manager starts after the level manager, and the UI manager after the network
        /// manager.
        /// </summary>
        private IEnumerator InitManagers()
        {
            Singleton<PlatFormManager>.Instance.Init();
            LevelManager.Instance.Init();
            yield return 1;
            // A GAME_SERVER_URL environment variable, when present, replaces the built-in server
            // address.
            NetworkManager.Instance.Init(System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? SERVERURL, new HandlerFactory(new ProtocolFactoryBase()), this);
            yield return 1;
            Singleton<Garvibex.UI.GameUIManager>.Instance.Init();
            yield return 1;
            Singleton<EnergyManager>.Instance.Init();
            Singleton<Garvibex.UI.AvatarRenderManager>.Instance.Init();
            yield return 1;
            Singleton<GameAnalysisManager>.Instance.InitAnalysis();
            Singleton<PlatFormManager>.Instance.InitSocialSDK();
            // Only from here do Update's timers, the pause and focus handlers and MemoryWarning
            // start acting.
            m_Init = true;
            // The first fetch happens here only if the network is ready and a UDID is already
            // stored; otherwise it waits for SendInitUserInfoCmd or the 300-second refresh in
            // Update.
            if (NetworkManager.Instance.InitOk && Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                SendInitUserInfoCmd();
            }
        }
        #endregion

        #region 生命周期
        /// <summary>
        /// Both this and OnApplicationFocus route into the same pause and resume handlers, and both
        /// ignore events that arrive before initialisation completes.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (InitOk)
            {
                if (!paused)
                {
                    OnGameResmue();
                }
                else
                {
                    OnGamePause();
                }
            }
        }

        private void OnApplicationFocus(bool focus)
        {
            if (InitOk)
            {
                if (focus)
                {
                    OnGameResmue();
                }
                else
                {
                    OnGamePause();
                }
            }
        }

        private void OnGamePause()
        {
            Singleton<GameAnalysisManager>.Instance.OnGamePause();
        }

        /// <summary>
        /// Every resume refreshes energy and analytics state and requests fresh user info from the
        /// server.
        /// </summary>
        private void OnGameResmue()
        {
            Singleton<EnergyManager>.Instance.OnGameResume();
            Singleton<GameAnalysisManager>.Instance.OnGameResmue();
            FetchUserInfo();
        }

        /// <summary>
        /// The network manager is pumped every frame, even before InitOk becomes true.
        /// </summary>
        private void Update()
        {
            NetworkManager.Instance.Update();
            // Example: a warning accepted at time 0 sets the gate false; once the timer passes 60
            // seconds the gate returns to true and the next warning is accepted again.
            if (InitOk && !m_CanMemoryWarning)
            {
                m_MemoryWarningTimer += Time.deltaTime;
                if (m_MemoryWarningTimer > m_MemoryWarningOffsetTime)
                {
                    m_CanMemoryWarning = true;
                }
            }
            // The clear itself runs here in Update rather than inside MemoryWarning, on the frame
            // after the warning is accepted.
            if (m_CanDoMemoryWarning)
            {
                DoMemoryWarningClear();
            }
            if (InitOk)
            {
                m_UpdateUserInfoTimer += Time.deltaTime;
                // With the 300-second interval the timer resets to 0 and a fetch is attempted
                // about every five minutes, but only once a UDID exists.
                if (m_UpdateUserInfoTimer > m_UpdateUserInfoOffsetTime)
                {
                    m_UpdateUserInfoTimer = 0f;
                    if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                    {
                        FetchUserInfo();
                    }
                }
            }
        }
        #endregion

        #region 内存警告
        /// <summary>
        /// Example: warnings at 0 s, 30 s and 61 s of initialised play lead to clears after the
        /// first and the third; the one at 30 s falls inside the cooldown and is dropped.
        /// </summary>
        public void MemoryWarning()
        {
            if (InitOk && m_CanMemoryWarning)
            {
                m_CanMemoryWarning = false;
                m_MemoryWarningTimer = 0f;
                m_CanDoMemoryWarning = true;
            }
        }

        private void DoMemoryWarningClear()
        {
            Debug.LogError("MemoryWarning!");
            m_CanDoMemoryWarning = false;
            // While a level is loading, assets are not cleared directly; a memory-warning event is
            // fired instead for listeners to handle.
            if (LevelManager.Instance.CurrentLevel != Level.Loading)
            {
                Singleton<AssetManager>.Instance.ClearAsset();
            }
            else
            {
                Singleton<EventSystem>.Instance.FireMemoryWarningEvent(this, null);
            }
        }
        #endregion

        #region 用户信息
        /// <summary>
        /// Restarts the 300-second countdown, delaying the next automatic fetch.
        /// </summary>
        public void ResetUserInfoTimer()
        {
            m_UpdateUserInfoTimer = 0f;
        }

        /// <summary>
        /// Does nothing without a UDID; otherwise it fetches user info and sends the login and
        /// star-quest analytics events.
        /// </summary>
        public void SendInitUserInfoCmd()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                FetchUserInfo();
                Singleton<GameAnalysisManager>.Instance.SendLoginEvent();
                Singleton<GameAnalysisManager>.Instance.SendStarQuestProgressEvent();
            }
        }

        public void FetchUserInfo()
        {
            FetchUserInfoCmd cmd = new FetchUserInfoCmd();
            cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            // The channel id is sent as an empty string; the channel type and extra data come from
            // the platform manager.
            cmd.ChannelId = string.Empty;
            cmd.ExtraStr = Singleton<PlatFormManager>.Instance.GetSDKExtra();
            cmd.ChannelInt = Singleton<PlatFormManager>.Instance.GetChannelType();
            NetworkManager.Instance.Send(cmd);
        }

        /// <summary>
        /// True only when the current level id is exactly one above the user's stored level; for a
        /// stored level of 20 only CurrentLevel 21 qualifies.
        /// </summary>
        public bool IsPlayingLastLevel()
        {
            int userLevel = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevel;
            return CurrentLevel == userLevel + 1;
        }
        #endregion
    }

}

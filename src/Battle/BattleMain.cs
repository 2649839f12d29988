/*
 * Runs one puzzle-driven battle scene: Awake prepares the puzzle board, builds a state machine
 * from five battle states, hooks the event handlers and loads the level's data, land, camera and
 * characters. The board reports eliminations through events that queue commands in
 * m_PlayerActions; PlayOneStepAction takes them one at a time and turns them into BattleAction
 * lists that m_ActionManager runs. Update handles touch, the enemy block-skill countdown and the
 * time limit, and drives the current state's Act and Reason while no scene action is running.
 * Shared state includes the move or time limit, the collect goals in m_Limit, the last-round and
 * last-bonus flags, one shield per side and the Wanted enemy index. Public predicates such as
 * IsSuccess, IsFail, IsStartLastBonus and IsStartShowAddMove read that state to report how the
 * battle ends, and PerformTransition switches states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.Core;
using Garvibex.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.Battle
{
     /// <summary>
     /// Acts as both the state machine and its host: it owns the state array and passes itself as
     /// host when it calls PerformTransition.
     /// </summary>
     public class BattleMain : MonoBehaviour, IFSMSystem, IFSMHost
     {
          /// <summary>
          /// Seconds passed as both time arguments of the move-back CharMoveAction that returns a
          /// caster to its own coordinate after its skill.
          /// </summary>
          public float m_CharMoveTime = 0.2f;
          /// <summary>
          /// Duration handed to BattlePlayerComeBattle when the characters enter at battle start.
          /// </summary>
          public float m_BattlePlayerComeTime = 1.0f;
          /// <summary>
          /// The puzzle board. Awake initialises it before reading its OnBattleTypes, and
          /// IsPanInEliminate reads the state of its Fsm.
          /// </summary>
          public PuzzlePanScene m_PanManager;
          /// <summary>
          /// Camera used for touch raycasts; InitCamera places it at the center manager's camera
          /// transform.
          /// </summary>
          public Camera m_3DCamera;
          /// <summary>
          /// Sent as the main camera in the RefreshGameUICamera event at the end of Awake.
          /// </summary>
          public Camera m_PanCamera;

          /// <summary>
          /// When this mask is enabled at teardown, ClearCharacter calls ShowTimeEnd first so the
          /// skill show-time effect is closed.
          /// </summary>
          public UnityEngine.UI.Image m_3DMask;
          /// <summary>
          /// Fullscreen image that ExitDemoLevel fades from m_DemoMaskStartAlpha to opaque before
          /// the world level loads.
          /// </summary>
          public UnityEngine.UI.Image m_DemoExitLevelMask;
          public UnityEngine.UI.Text m_ScoreText;
          public float m_DemoMaskAnimTime = 1.0f;
          public float m_DemoMaskStartAlpha = 0;

          /// <summary>
          /// Parent under which LoadLevelLand places the land prefab, with an identity local
          /// transform.
          /// </summary>
          public Transform LevelLandRoot;
          private BattleLevelLandManager m_LevelLandManager;

          /// <summary>
          /// When this is already set, LoadLevelLand reuses it and loads nothing. ClearData leaves
          /// it as it is, so ResetBattle keeps the same land.
          /// </summary>
          public BattleLevelLandManager LevelLandManager{
               get{return m_LevelLandManager;}
               set{m_LevelLandManager = value;}
          }

          /// <summary>
          /// Command being processed in the current step. GetNextStepCharacters sets it from the
          /// head of m_PlayerActions; it is cleared once handled. PlayerMoveAction and GetIsSwitch
          /// read it while the step's actions are being built.
          /// </summary>
          private CoreCommand m_ActionBlockInStep;
          /// <summary>
          /// FIFO queue of board commands: EliminateCallBack and EliminateEndCallBack append, and
          /// GetNextStepCharacters removes from index 0.
          /// </summary>
          private List<CoreCommand> m_PlayerActions = new List<CoreCommand>();
          public int PlayerActionsCount{get{return m_PlayerActions.Count;}}

          /// <summary>
          /// Set when a mate's skill eliminates blocks on the board. m_UseEliminateSkillSwitch
          /// keeps the switch flag of the command that started it, and GetIsSwitch returns that
          /// flag once instead of the next command's own.
          /// </summary>
          private bool m_InUseEliminateSkillMode;
          private bool m_UseEliminateSkillSwitch;
          /// <summary>
          /// Switch flag of the current turn. SendPanTurnEndEvent sends it in BattleTurnEndArg and
          /// then resets it to false.
          /// </summary>
          private bool m_IsThisTurnSwitch;

          /// <summary>
          /// False while an eliminate action list runs and true again when its final callback
          /// fires. Success, fail, last-bonus and add-move checks all wait for it.
          /// </summary>
          private bool m_IsPlayerActionEnd = true;
          public bool IsPlayerActionEnd{get{return m_IsPlayerActionEnd;}}
          /// <summary>
          /// Battle coordinates the enemy will act from. InitEnemyMove adds at most one (the
          /// enemy's BattlePos).
          /// </summary>
          private List<Coordinate> m_EnemyActions = new List<Coordinate>();
          /// <summary>
          /// Characters acting in the current step. PlayerActionEnd(pos) removes each as its lane
          /// finishes, and Update waits for it to be empty before a time-limited last round can
          /// end.
          /// </summary>
          private List<ActionCharacterInfo> m_InActionCharacters = new List<ActionCharacterInfo>();
          public int EnemyActionsCount{get{return m_EnemyActions.Count;}}
          public int InActionCharactersCount{get{return m_InActionCharacters.Count;}}

          /// <summary>
          /// Block types present on the board. InitTarget picks from these at random for EnemyDark
          /// goals.
          /// </summary>
          private BlockType[] m_OnBattleType;
          /// <summary>
          /// Only the counter that matches the limit type counts down: m_BattleTurn on move levels,
          /// m_BattleTime (in seconds) on time levels.
          /// </summary>
          private LimitType m_BattleLimit;
          private int m_BattleTurn;
          private float m_BattleTime;
          /// <summary>
          /// Lets the time limit count down. It is set when a turn ends or the player-move state is
          /// entered, and cleared while attacks play, during the enemy move, while the Wanted enemy
          /// is swapped and once the battle ends.
          /// </summary>
          private bool m_StartTimer;
          public int BattleTurn{get{return m_BattleTurn;}}
          public float BattleTime{get{return m_BattleTime;}}
          public bool StartTime{get{return m_StartTimer;}set{m_StartTimer = value;}}
          /// <summary>
          /// Keeps the add-move panel from opening twice. RefreshLimit clears it again after moves
          /// or time are bought.
          /// </summary>
          private bool m_HadShowAddMovePanel;
          private bool m_HadGiveUp;
          /// <summary>
          /// Set by the EndLastBonus event. IsSuccess needs it together with complete goals.
          /// </summary>
          private bool m_LastBonusEnd;
          /// <summary>
          /// Once the last bonus fires, SendPanTurnEndEvent stops sending turn-end events and an
          /// empty limit no longer counts toward failure.
          /// </summary>
          private bool m_HadFireLastBonus;
          /// <summary>
          /// Allows at most one turn-end event per step. It is cleared before each eliminate step
          /// is handled.
          /// </summary>
          private bool m_HadSendUnLockPan;
          /// <summary>
          /// m_InLastRound means the limit has run out (the screen is locked meanwhile).
          /// m_LastRoundEnd means the board activity of that last round has finished.
          /// </summary>
          private bool m_InLastRound;
          private bool m_LastRoundEnd;

          public GameObject m_BattleCenterPos;

          public BattleActionManager m_ActionManager;
          private BattleCenterManager m_CenterManager;
          public BattleCenterManager CenterManager{get{return m_CenterManager;}}

          /// <summary>
          /// Mates by battle coordinate. InitMates looks entries up right after
          /// InstantiateCharacter, and ClearData empties the map.
          /// </summary>
          private Dictionary<Coordinate,MateController> m_MatesMap = new Dictionary<Coordinate,MateController>();
          public Dictionary<Coordinate,MateController> MatesMap{get{return m_MatesMap;}}
          private EnemyController m_Enemy;
          public EnemyController Enemy{get{return m_Enemy;}set{m_Enemy = value;}}

          /// <summary>
          /// Index into the level's WantedEnemyList of the enemy being fought.
          /// </summary>
          private int m_WantedLevelCurrentIndex = 0;
          /// <summary>
          /// Highest Wanted index beaten before, loaded from user data (-1 until loaded). It
          /// decides between first and normal drops.
          /// </summary>
          private int m_WantedHadBeatIndex = -1;
          /// <summary>
          /// True during the three-second swap to the next Wanted enemy. It holds back both
          /// IsNeedNextEnemy and EnemyDead.
          /// </summary>
          private bool m_InWantedChangeEnemy = false;
          public bool InWantedChangeEnemy{get{return m_InWantedChangeEnemy;}}

          /// <summary>
          /// Character id spawned by InitEnemy. InitEnemyInfo leaves it unchanged when the resolved
          /// id is 0.
          /// </summary>
          private int m_BattleEnemyId;
          private LevelData m_CurrentLevelData;
          private MateController m_MateLeader;
          public MateController MateLeader{get{return m_MateLeader;}}

          /// <summary>
          /// Update does nothing until this is set. Move levels set it when the target display
          /// ends; time levels set it four seconds after the start animation.
          /// </summary>
          private bool m_InitBattleOk = false;
          public bool InitBattleOk{get{return m_InitBattleOk;}}

          /// <summary>
          /// Set once every turn-end passive skill queued by CheckPassiveSkillEndTurn has finished,
          /// or at once when none was queued.
          /// </summary>
          private bool m_CheckPassiveSkillOk = false;
          public bool CheckPassiveSkillOk{get{return m_CheckPassiveSkillOk;}}

          /// <summary>
          /// Cleared by BeforeEnemyMove and set by BeforeEnemyMoveInit once the enemy action queue
          /// and enemy buffs are prepared.
          /// </summary>
          private bool m_InitEnemyMoveOk = false;
          public bool InitEnemyMoveOk{get{return m_InitEnemyMoveOk;}}

          private bool m_MoveEndTrigger = false;
          public bool IsGroupMoveEnd{get{return m_MoveEndTrigger;}set{m_MoveEndTrigger = value;}}

          private bool m_ResetTrigger = false;
          public bool IsResetTriggered{get{return m_ResetTrigger;}set{m_ResetTrigger = value;}}


          private IFSMState[] m_States;
          private IFSMState m_CurrentState;
          public IFSMState CurrentState
          {
               get{ return m_CurrentState; }
               private set{ m_CurrentState = value; }
          }

          private IFSMState m_BeforeState;
          public IFSMState BeforeState
          {
               get{ return m_BeforeState; }
               private set{ m_BeforeState = value; }
          }

          /// <summary>
          /// While true, Update skips the state machine's Act and Reason. ClearData and SceneActEnd
          /// clear it.
          /// </summary>
          private bool m_InSceneAction;
          public bool InSceneAction{get{return m_InSceneAction;}set{m_InSceneAction = value;}}

          /// <summary>
          /// Counts down by frame time in Update while positive; it is not clamped, so it can end
          /// slightly below zero.
          /// </summary>
          private float m_EnemyBlockSkillTime;
          public float EnemyBlockSkillTime{get{return m_EnemyBlockSkillTime;}set{m_EnemyBlockSkillTime = value;}}

          /// <summary>
          /// Battle score: equip AddScore effects, ChangeScore, damage dealt through
          /// DamageToEnemyEvent and ChangeGameThing all add to it. It is reported through
          /// BattleScoreChange events and on the end panels.
          /// </summary>
          private int m_GameScore;

          #region Event
          void Awake()
          {
               // The pan scene must be initialised before OnBattleTypes is read from its Pan.
               m_PanManager.InitPanScene();
               m_OnBattleType = m_PanManager.Pan.OnBattleTypes;
               LevelManager.Instance.CurrentLevel = Level.Battle;
               // The states exist and event handlers are registered before InitBattle, because the
               // battle-start chain (ShowTargetEnd setting m_InitBattleOk) arrives through those
               // events.
               BuildFSM();
               RegisterEvent();
               PlatFormManager.Instance.HideSDKButton(false);
               InitBattle(GameManager.Instance.CurrentLevel);

               // The UI is told to use the puzzle camera only after the battle has been set up.
               RefreshGameUICameraArg arg = new RefreshGameUICameraArg();
               arg.mainCamera = m_PanCamera;
               EventSystem.Instance.FireRefreshGameUICameraEvent(this, arg);
          }

          void Update()
          {
               // Until init completes, no touch, timer or state logic runs.
               if (m_InitBattleOk)
               {
                    TouchAct();

                    if (m_EnemyBlockSkillTime > 0)
                    {
                         m_EnemyBlockSkillTime -= Time.deltaTime;
                    }

                    // The state machine pauses during scene actions; the timers below keep
                    // running.
                    if (!m_InSceneAction)
                    {
                         CurrentState.Act(this);
                         CurrentState.Reason(this);
                    }

                    // The clock only runs on time levels with time left, with the timer flag on,
                    // and while no tutorial or store panel is open. At 60 fps about 0.0167 s is
                    // taken each frame, and the UI is refreshed every frame.
                    if (m_StartTimer && m_BattleTime > 0 && m_BattleLimit == LimitType.time && !Garvibex.UI.GameUIManager.Instance.InTutorial && !Garvibex.UI.GameUIManager.Instance.IsStorePanelShow())
                    {
                         m_BattleTime -= Time.deltaTime;
                         FireBattleLimitToUI();

                         // Reaching zero enters the last round, which locks the screen, and stops
                         // the timer so it is not decremented again.
                         if (m_BattleTime <= 0)
                         {
                              ChangeInLastRound(true);
                              m_StartTimer = false;
                         }
                    }

                    // Time levels end the last round here, once no character is acting, the
                    // player's actions are done and the board is not changing, eliminating or
                    // falling. The PanRoundEnd event also ends it for any limit type.
                    if (m_BattleLimit == LimitType.time && m_InLastRound && m_InActionCharacters.Count == 0 && m_IsPlayerActionEnd && !IsPanInEliminate())
                    {
                         m_LastRoundEnd = true;
                    }
               }
          }
            
          void OnDestroy()
          {
               // Handlers are removed first so no event reaches objects that are being destroyed.
               UnRegisterEvent();
               ClearCharacter();
               DestroyLevelObjectCache();
          }

          /// <summary>
          /// Collects the asset names (prefab, animation, halo, elimination and explode effects,
          /// fly effects, cached prefabs) of every block instance id in a fixed inclusive range and
          /// asks the pool to clear them. Ids that have no instance data are skipped.
          /// </summary>
          private void DestroyLevelObjectCache()
          {
               List<string> regCommon = new List<string>();

               // Inclusive bounds, so 114 ids are checked.
               int startid = 140001;
               int endid = 140114;
               for(int i = startid;i <= endid; i++){
                    BlockInstanceData instData = BlockInstanceDataManager.Instance.GetData(i);
                    if(instData != null){
                         regCommon.Add(instData.Prefab);
                         regCommon.Add(instData.AniName);
                         regCommon.Add(instData.ChooseHalo);
                         regCommon.AddRange(instData.EffectData.EliNames.ToArray());
                         regCommon.Add(instData.EffectData.ExplodeName);
                         regCommon.AddRange(instData.BlockFlyCharEffectData.EliNames.ToArray());

                         BlockCacheData cacheData = BlockCacheDataManager.Instance.GetData(i);
                         // Cache prefabs are added only when block cache data exists and lists at
                         // least one.
                         if(cacheData != null && cacheData.CachePrefab.Count > 0)
                              regCommon.AddRange(cacheData.CachePrefab.ToArray());
                    }
               }
               AssetManager.Instance.ClearObjectsInPool(regCommon);
          }
          #endregion

          #region UI act
          /// <summary>
          /// Only the first touch is used, and it is handled on every frame the screen is touched.
          /// </summary>
          private void TouchAct()
          {
               if (Input.touchCount > 0)
               {
                    Ray ray = m_3DCamera.ScreenPointToRay(Input.GetTouch(0).position);
                    TouchAction(ray);
               }
          }

          /// <summary>
          /// Raycasts from the 3D camera. Only a hit tagged BattleCharacter whose
          /// BattleCharController belongs to the enemy group shows the enemy HP UI; mates are
          /// ignored.
          /// </summary>
          private void TouchAction(Ray ray)
          {
               RaycastHit hit;
               if (Physics.Raycast(ray, out hit))
               {
                    if (hit.transform.tag == "BattleCharacter")
                    {
                         BattleCharController chara = hit.transform.GetComponent<BattleCharController>();
                         if (chara != null && chara.CharGroup == CharacterGroup.Enemy && m_Enemy != null)
                              m_Enemy.ShowHpUI(true);
                    }
               }
          }
          #endregion

          private void SceneActEnd()
          {
               m_InSceneAction = false;
          }

          /// <summary>
          /// Every handler added here has a matching removal in UnRegisterEvent; a new subscription
          /// needs both, or a destroyed battle keeps receiving events.
          /// </summary>
          private void RegisterEvent()
          {
               EventSystem.Instance.ResetGameBattleHandler += ResetBattle;
               EventSystem.Instance.EliminateCollectHandler += EliminateCallBack;
               EventSystem.Instance.EliminateEndHandler += EliminateEndCallBack;
               EventSystem.Instance.RequestFindBattlePlayerHandler += FindBattlePlayerByRange;
               EventSystem.Instance.BattleAddScoreHandler += AddBattleScore;
               EventSystem.Instance.EndLastBonusHandler += LastBonusEnd;
               EventSystem.Instance.RefreshLimitHandler += RefreshLimit;
               EventSystem.Instance.BattleShowTargetEndHandler += ShowTargetEnd;
               EventSystem.Instance.GiveUpBattleHandler += GiveUpBattle;
               EventSystem.Instance.DamageToEnemyEventHandler += DamageToEnemyEvent;
               EventSystem.Instance.PanRoundEndHandler += PanRoundEnd;
               EventSystem.Instance.RefreshLimitToUIHandler += RefreshLimitToUIEvent;
               EventSystem.Instance.HideBattleCameraHandler += HideBattleCameraEvent;
               EventSystem.Instance.BattleScoreChangeHandler += BattleScoreChange;
          }

          private void UnRegisterEvent()
          {
               // Skips removal when the event system no longer exists at teardown.
               if(EventSystem.Instance != null){
               EventSystem.Instance.ResetGameBattleHandler -= ResetBattle;
               EventSystem.Instance.EliminateCollectHandler -= EliminateCallBack;
               EventSystem.Instance.EliminateEndHandler -= EliminateEndCallBack;
               EventSystem.Instance.RequestFindBattlePlayerHandler -= FindBattlePlayerByRange;
               EventSystem.Instance.BattleAddScoreHandler -= AddBattleScore;
               EventSystem.Instance.EndLastBonusHandler -= LastBonusEnd;
               EventSystem.Instance.RefreshLimitHandler -= RefreshLimit;
               EventSystem.Instance.BattleShowTargetEndHandler -= ShowTargetEnd;
               EventSystem.Instance.GiveUpBattleHandler -= GiveUpBattle;
               EventSystem.Instance.DamageToEnemyEventHandler -= DamageToEnemyEvent;
               EventSystem.Instance.PanRoundEndHandler -= PanRoundEnd;
               EventSystem.Instance.RefreshLimitToUIHandler -= RefreshLimitToUIEvent;
               EventSystem.Instance.HideBattleCameraHandler -= HideBattleCameraEvent;
               EventSystem.Instance.BattleScoreChangeHandler -= BattleScoreChange;
               }
          }
          #region FSM
          /// <summary>
          /// Transition table: init goes only to player move; player move and enemy move can go to
          /// init, to each other, to pass or to fail; pass and fail go only back to init. The
          /// machine starts in init.
          /// </summary>
          private void BuildFSM()
          {
               m_States = new IFSMState[6];
               m_States[0] = new BattleInitState();
               m_States[1] = new BattlePlayerMoveState();
               m_States[2] = new BattleEnemyMoveState();
               m_States[3] = new BattlePassLevelState();
               m_States[4] = new BattleFailState();

               // Each AddTransition pairs a transition object with its target state;
               // PerformTransition looks the target up through GetNextState.
               m_States[0].AddTransition(new StartPlayerMoveTransition(), m_States[1]);

               m_States[1].AddTransition(new StartInitTransition(), m_States[0]);
               m_States[1].AddTransition(new BattleStartEnemyMoveTransition(), m_States[2]);
               m_States[1].AddTransition(new BattleToPassLevelTransition(), m_States[3]);
               m_States[1].AddTransition(new BattleToLevelFailedTransition(), m_States[4]);


               m_States[2].AddTransition(new StartInitTransition(), m_States[0]);
               m_States[2].AddTransition(new StartPlayerMoveTransition(), m_States[1]);
               m_States[2].AddTransition(new BattleToPassLevelTransition(), m_States[3]);
               m_States[2].AddTransition(new BattleToLevelFailedTransition(), m_States[4]);

               m_States[3].AddTransition(new StartInitTransition(), m_States[0]);

               m_States[4].AddTransition(new StartInitTransition(), m_States[0]);

               CurrentState = m_States[0];
          }
          #endregion

          /// <summary>
          /// m_InitBattleOk is cleared first, so Update stays idle until the start sequence sets it
          /// again. When the level data is missing, an error is logged and nothing else is
          /// initialised.
          /// </summary>
          public void InitBattle(int level)
          {
               m_InitBattleOk = false;
               // Clearing before loading keeps counters, queues and goals from an earlier run out
               // of a reset battle.
               ClearData();
               m_CurrentLevelData = LevelDataManager.Instance.GetData(level);
               if(m_CurrentLevelData != null){
                    // The base limit is set before the level and characters, because equip effects
                    // applied a frame later add moves or seconds to it.
                    InitGameLimit();
                    InitLevel();

                    // Only Normal and High levels change the music; other level types keep what is
                    // playing.
                    if(m_CurrentLevelData.LevelType == LevelType.Normal){
                         AudioManager.Instance.ChangeBackgroundMusic(AudioType.Background_NormalBattle);
                    }else if(m_CurrentLevelData.LevelType == LevelType.High){
                         AudioManager.Instance.ChangeBackgroundMusic(AudioType.Background_HighBattle);
                    }
               }else
                    GameDebug.LogError("LevelData not Found! levelid:" + level);
          }

          /// <summary>
          /// Resets counters, queues, flags and goals to their pre-battle values. Characters are
          /// not destroyed here (ClearCharacter does that), and the loaded land is kept.
          /// </summary>
          private void ClearData()
          {
               m_PlayerActions.Clear();
               m_InSceneAction = false;
               m_IsEliminateEnd = true;
               m_ActionBlockInStep = null;

               m_BattleTurn = 0;
               m_BattleTime = 0;
               m_GameScore = 0;
               m_EnemyActions.Clear();
               m_InActionCharacters.Clear();
               m_MatesMap.Clear();
               m_MateLeader = null;
               m_Enemy = null;
               m_LastBonusEnd = false;
               m_HadFireLastBonus = false;
               // Collect goals are emptied so that InitTarget can rebuild them.
               m_Limit.Clear();
               m_HadShowAddMovePanel = false;
               m_HadGiveUp = false;
               m_LastRoundEnd = false;
               // This also unlocks the screen and clears m_LastRoundEnd.
               ChangeInLastRound(false);
               m_IsPlayerActionEnd = true;
               m_InUseEliminateSkillMode = false;
               m_UseEliminateSkillSwitch = false;
               m_StartTimer = false;
               m_WantedLevelCurrentIndex = 0;
               m_WantedHadBeatIndex = -1;
               m_InWantedChangeEnemy = false;
               // Stops coroutines from earlier actions so their callbacks do not change the
               // freshly reset state.
               m_ActionManager.StopAllCoroutines();
               GameManager.Instance.IsGameEnd = false;
          }

          /// <summary>
          /// Destroys every mate, the enemy and both shields. The mate map itself is emptied later,
          /// by ClearData.
          /// </summary>
          private void ClearCharacter()
          {

               // An open show-time effect is ended before its characters are destroyed.
               if(m_3DMask.enabled)
                    m_ActionManager.ShowTimeEnd();

               foreach(KeyValuePair<Coordinate,MateController> pair in m_MatesMap)
               {
                    if(pair.Value != null){
                         pair.Value.DestroySelf();
                    }else{
                         GameDebug.LogError("the Coordinate Mate is NULL" + pair.Key);
                    }
               }

               if(m_Enemy != null){
                    m_Enemy.DestroySelf();
                    m_Enemy = null;
               }

               if(m_MateShield != null)
               {
                    m_MateShield.Destroy();
                    m_MateShield = null;
               }
               if(m_EnemyShield != null){
                    m_EnemyShield.Destroy();
                    m_EnemyShield = null;
               }
          }
            
          /// <summary>
          /// When the land fails to load, nothing else is initialised, so no characters or camera
          /// set-up take place.
          /// </summary>
          private void InitLevel()
          {
               bool loadLevelLandSuccess = LoadLevelLand(m_CurrentLevelData.LevelLand);

               if(loadLevelLandSuccess){

                    // Wanted levels read the saved best beaten index, which the reward code
                    // compares against.
                    if(m_CurrentLevelData.LevelType == LevelType.Wanted)
                    {
                        m_WantedHadBeatIndex = UserDataManager.Instance.UserInfoData.WantedBeatIndex;
                    }

                    // InitGameObject must run first: it sets m_CenterManager, which InitCamera and
                    // the character set-up read.
                    InitGameObject();
                    InitCamera();
                    InitBattleCharacter();
               }
          }

          /// <summary>
          /// Returns true at once when a land manager already exists. Otherwise it instantiates the
          /// prefab under LevelLandRoot with zero position and rotation and unit scale, and calls
          /// InitLand. It returns false, after logging, when the prefab or its
          /// BattleLevelLandManager component is missing.
          /// </summary>
          private bool LoadLevelLand(string levelLand)
          {
               bool result = false;
               if(m_LevelLandManager != null)
                    result = true;
               else{
                    GameObject levelLandObj = AssetManager.Instance.LoadInstance(levelLand);
                    if(levelLandObj != null){
                         levelLandObj.transform.SetParent(LevelLandRoot.transform);
                         levelLandObj.transform.localPosition = Vector3.zero;
                         levelLandObj.transform.localEulerAngles = Vector3.zero;
                         levelLandObj.transform.localScale = Vector3.one;
                         m_LevelLandManager = levelLandObj.GetComponent<BattleLevelLandManager>();
                         if(m_LevelLandManager != null){
                              result = true;
                              m_LevelLandManager.InitLand(this);
                         }else
                              GameDebug.LogError("Can't find BattleLevelLandManager check LandObject,Name = " + levelLand);
                    }else
                         GameDebug.LogError("Can't find LevelLand PrefabName = " + levelLand);
               }

               return result;
          }

          /// <summary>
          /// Resolves the enemy id, then spawns mates and the enemy. On the usual path the goals
          /// are shown, the entry animation starts one second later, and one frame later the
          /// init-end event fires and equip effects are applied. When FirstInPan is set, there are
          /// no goals and no equip effects, the entry starts at once, and the event never reports a
          /// tutorial.
          /// </summary>
          private void InitBattleCharacter()
          {
               InitEnemyInfo(m_CurrentLevelData);

               InitMates();
               InitEnemy();
               #region
               if(!GameManager.Instance.FirstInPan)
               {
                    InitTarget();
                    UnityTimer.Instance.StartTimer(1.0f,()=>{
                         m_ActionManager.BattlePlayerComeBattle(m_BattlePlayerComeTime);
                    });
                    UnityTimer.Instance.WaitForFrame(1,()=>{
                         BattleInitArg a = new BattleInitArg();
                         a.LevelData = m_CurrentLevelData;

                         TutorialData tutorial = TutorialDataManager.Instance.GetCanStartTutorialData(m_CurrentLevelData.Id,TutorialStartType.StartBattle);
                         // IsTutorial is true only when a start-battle tutorial exists for this
                         // level and the user has not completed it.
                         a.IsTutorial = tutorial != null && !UserDataManager.Instance.UserInfoData.IsTutorialComplete(tutorial.Id) ? true : false;
                         if(tutorial != null)
                              a.TutorialId = tutorial.Id;
                         EventSystem.Instance.FireBattleInitEndEvent(this,a); 
                         InitAllEquipEffect();});
               }else{
                    m_ActionManager.BattlePlayerComeBattle(m_BattlePlayerComeTime);
                    UnityTimer.Instance.WaitForFrame(1,()=>{
                         BattleInitArg a = new BattleInitArg();
                         a.LevelData = m_CurrentLevelData;
                         a.IsTutorial = false;
                         EventSystem.Instance.FireBattleInitEndEvent(this,a);});
               }
            #endregion
          }

          private void DoInitBattleOk()
          {
               m_InitBattleOk = true;
          }

          /// <summary>
          /// On Wanted levels the enemy comes from WantedEnemyList at the current index while that
          /// index is in range; otherwise from levelData.Enemy. For example, with three Wanted
          /// entries and index 3, it falls back to levelData.Enemy. A resolved id of 0 keeps the
          /// previous m_BattleEnemyId.
          /// </summary>
          private void InitEnemyInfo(LevelData levelData)
          {
               int enemyId = 0;
               if(levelData.LevelType == LevelType.Wanted && levelData.WantedEnemyList.Count > m_WantedLevelCurrentIndex)
                    enemyId = levelData.WantedEnemyList[m_WantedLevelCurrentIndex].CharacterId;
               else
                    enemyId = levelData.Enemy;
               
               if(enemyId != 0)
                    m_BattleEnemyId = enemyId;
          }

          /// <summary>
          /// The action manager is initialised first. A missing move root or center object logs an
          /// error and returns early, leaving m_CenterManager unset. The battle move object takes
          /// the root's position and only its yaw, so X and Z rotation are zero.
          /// </summary>
          private void InitGameObject()
          {
               m_ActionManager.Init(this);
               GameObject moveroot = m_LevelLandManager.m_MoveRoot;
               if(moveroot == null){
                    GameDebug.LogError("the move root is null,check it!");
                    return;
               }
               if(m_BattleCenterPos == null ){
                    GameDebug.LogError("the config BattleCenterPos is null,check it!");
                    return;
               }
               m_CenterManager = m_BattleCenterPos.GetComponent<BattleCenterManager>();

               m_CenterManager.m_BattleMoveObj.position = moveroot.transform.position;
               m_CenterManager.m_BattleMoveObj.localEulerAngles = new Vector3(0.0f,moveroot.transform.localEulerAngles.y,0.0f);
               m_CenterManager.InitAllPosition();
               m_CenterManager.FixPos();
          }

          /// <summary>
          /// Copies only position and rotation; field of view and viewport are left as they are.
          /// </summary>
          private void SetBattleCamera()
          {
               Transform cameraPos = m_CenterManager.GetCameraTransform();
               if(cameraPos != null){
                    m_3DCamera.transform.position = cameraPos.position;
                    m_3DCamera.transform.rotation = cameraPos.rotation;

               }
          }

          /// <summary>
          /// Uses the full-screen viewport (0,0,1,1) and the center manager's field of view, and
          /// does nothing when no camera transform is given.
          /// </summary>
          public void InitCamera()
          {

               Transform cameraPos = null;

               cameraPos = m_CenterManager.GetCameraTransform();

               if(cameraPos != null){
                    m_3DCamera.fieldOfView = m_CenterManager.BattleCameraFieldOfView;
                    m_3DCamera.rect = new Rect(0.0f,0.0f,1.0f,1.0f);
                    m_3DCamera.transform.position = cameraPos.position;
                    m_3DCamera.transform.rotation = cameraPos.rotation;
               }
          }

          /// <summary>
          /// The hero always takes (0,0). The other characters fill each column x from y = 1
          /// upward, so row 0 stays empty for every x. Example: with CoordinateCountX 2,
          /// CoordinateCountY 3 and five characters, they land on (0,1),(0,2),(1,1),(1,2) and the
          /// fifth is left out.
          /// </summary>
          private void InitMates()
          {
               Dictionary<Coordinate,CharacterInfo> matespos = new Dictionary<Coordinate, CharacterInfo>();

               List<GameCharacterData> matearrary = new List<GameCharacterData>();

               // First-time players get the demo team and demo hero instead of their saved team.
               if(UserDataManager.Instance.IsPlayerFirstInGame)
               {
                    matearrary = UserDataManager.Instance.UserCharacterData.GetDemoLevelOnBattleCharacter();
                    MateInfo info = new MateInfo(UserDataManager.Instance.UserCharacterData.GetDemoHero());
                    matespos.Add(new Coordinate(0,0),info);
               }
               else
               {
                    matearrary = UserDataManager.Instance.UserCharacterData.OnBattleCharacter;
                    MateInfo info = new MateInfo(UserDataManager.Instance.UserCharacterData.HeroData);
                    matespos.Add(new Coordinate(0,0),info);
               }

               int addcount = 0;
               for(int x = 0 ;x < CenterManager.CoordinateCountX; x++){
                    for(int y = 1 ;y < CenterManager.CoordinateCountY;y++){
                         Coordinate pos = new Coordinate(x,y);
                         if(addcount < matearrary.Count){
                              matespos.Add(pos, new MateInfo(matearrary[addcount]));
                              addcount ++;
                         }else{
                              // Only the inner loop ends here; the outer loop continues, but each
                              // later column breaks at once as well.
                              break;
                         }
                    }
               }
               foreach(KeyValuePair<Coordinate, CharacterInfo> pair in matespos){
                    // Coordinates already holding a mate are not instantiated again.
                    if(!m_MatesMap.ContainsKey(pair.Key))
                         m_ActionManager.InstantiateCharacter(pair.Key, pair.Value, CharacterGroup.Mate);

                    // The leader is the first enumerated entry that has a controller in m_MatesMap
                    // after instantiation.
                    if(m_MateLeader == null && m_MatesMap.ContainsKey(pair.Key))
                         m_MateLeader = m_MatesMap[pair.Key];
               }
          }

          /// <summary>
          /// Runs one frame after init, once the collect goals exist, so that DecBattleLimit
          /// effects have goals to count toward; the score and the goals are then shown.
          /// </summary>
          private void InitAllEquipEffect()
          {
               //Equip
               foreach(KeyValuePair<Coordinate, MateController> pair in m_MatesMap){


                    // Each mate with equipment applies every effect of that equipment.
                    if(pair.Value.Info.EquipData != null){
                         EquipEffect effect = pair.Value.Info.EquipData.GetEquipEffect();
                         for(int effectIndex = 0; effectIndex < effect.Effect.Count; effectIndex ++){
                              InitEquipEffectByData(effect.Effect[effectIndex]);
                         }
                    }
               }

               // Group and mate effects for this level scene are applied after the per-equipment
               // ones.
               List<EquipEffectData> allEffect =UserDataManager.Instance.UserCharacterData.GetGroupAndMatesEffectData(m_CurrentLevelData.LevelScene);
               for(int numIndex = 0; numIndex < allEffect.Count;numIndex ++){
                    InitEquipEffectByData(allEffect[numIndex]);
               }

               // The score is sent even when unchanged, so the UI shows the starting score
               // including any AddScore bonus.
               BattleScoreChangeArg scoreArg = new BattleScoreChangeArg();
               scoreArg.Score = m_GameScore;
               EventSystem.Instance.FireBattleScoreChangeEvent(this,scoreArg);
               FireLimitChange();
          }
          /// <summary>
          /// Step bonuses apply only on move levels and time bonuses only on time levels; the other
          /// kind is ignored. Example: a 20-move level with AddBattleStep 3 starts with 23 moves.
          /// DecBattleLimit counts toward a collect goal through Useage as though blocks had been
          /// collected.
          /// </summary>
          private void InitEquipEffectByData(EquipEffectData data)
          {
               switch(data.Type){
                    case EquipEffectType.AddScore:
                         this.m_GameScore += data.Value;
                         break;
                    case EquipEffectType.AddBattleStep:
                         if(this.m_BattleLimit == LimitType.move){
                              this.m_BattleTurn += data.Value;
                         }
                         break;
                    case EquipEffectType.AddBattleTime:
                         if(this.m_BattleLimit == LimitType.time){
                              this.m_BattleTime += data.Value;
                         }
                         break;
                    case EquipEffectType.DecBattleLimit:
                         // The DecBattleLimit type guarantees the data object is a
                         // DecBattleLimitData; the cast relies on that.
                         DecBattleLimitData decData = (DecBattleLimitData)data;

                         Useage((CollectType)decData.LimitBlockType,decData.Value);
                         break;
               }
          }

          /// <summary>
          /// Spawns the enemy at the default coordinate, parents it to this object and places it at
          /// the enemy world slot. It stays hidden while a spawn particle plays and is shown 0.35 s
          /// later. Nothing happens when instantiation did not set m_Enemy.
          /// </summary>
          private void InitEnemy()
          {
               EnemyInfo info = new EnemyInfo(CharacterDataManager.Instance.GetSafeData(m_BattleEnemyId));
               m_ActionManager.InstantiateCharacter(new Coordinate(), info,CharacterGroup.Enemy);
               if(m_Enemy != null){
                    Transform world = CenterManager.GetCharacterWorldPosByCoordinate(new Coordinate(),CharacterGroup.Enemy);
                    m_Enemy.transform.SetParent(transform);
                    m_Enemy.transform.position = world.position;
                    m_Enemy.transform.rotation = world.rotation;
                    m_Enemy.gameObject.SetActive(false);
                    ParticleFactory.CreatParticle(40034,null,world.position,world.eulerAngles,true);
                    UnityTimer.Instance.StartTimer(0.35f,()=>{
                         m_Enemy.gameObject.SetActive(true);
                    });
               }
          }

          /// <summary>
          /// Goals of any type except EnemyDark are copied as they are. EnemyDark goals are turned
          /// into goals for block types drawn at random from the board types, each keeping its own
          /// count in list order. They are dropped entirely unless there are fewer of them than
          /// board types, e.g. two EnemyDark goals need at least three board types.
          /// </summary>
          private void InitTarget()
          {
               List<CollectData> enemyDarkData = new List<CollectData>();
               // Copy the Data That Control By Designer
               for(int i=0;i<m_CurrentLevelData.CollectTarget.Count;i++)
               {
                    CollectData dataInfo = m_CurrentLevelData.CollectTarget[i];

                    if(dataInfo.Type == CollectType.EnemyDark){
                         enemyDarkData.Add(dataInfo);
                    }
                    if(dataInfo.Type != CollectType.EnemyDark){
                         m_Limit.Add(new BlockLimitData(dataInfo.Type,dataInfo.Count));
                    }
               }

               // Get the Pan's Data That Control By System
               if(m_OnBattleType != null && enemyDarkData.Count > 0 && enemyDarkData.Count < m_OnBattleType.Length){
                    List<int> ramdoms = MathUtility.GetMultiRandom(enemyDarkData.Count,m_OnBattleType.Length-1,0);
                    for(int i = 0; i < ramdoms.Count; i++){
                         // Guards against the random helper returning more indices than there are
                         // EnemyDark goals.
                         if(i < enemyDarkData.Count)
                              m_Limit.Add(new BlockLimitData((CollectType)m_OnBattleType[ramdoms[i]],enemyDarkData[i].Count));
                    }
               }
               FireLimitChange();
          }

          /// <summary>
          /// Handles one step: it replaces the acting list with the next step's characters (which
          /// in player move also takes the next command into m_ActionBlockInStep). In player move,
          /// collect commands feed the goals and eliminate commands start attacks, while other
          /// command types are dropped. In enemy move, every queued character acts against the
          /// enemy controller.
          /// </summary>
          public void PlayOneStepAction()
          {
               // The old list is cleared before it is replaced, because GetNextStepCharacters
               // always returns a new list.
               m_InActionCharacters.Clear();
               m_InActionCharacters = GetNextStepCharacters();

               if(CurrentState.GetUniqueId() == (int)BattleState.PlayerMove && m_ActionBlockInStep != null)
               {
                    if(m_ActionBlockInStep.Type == CoreCommandType.BlockCollect)
                    {
                         CollectAction();
                    }
                    else if(m_ActionBlockInStep.Type == CoreCommandType.EliminateInfo)
                    {
                         // Re-arms the one-turn-end-per-step guard before this eliminate step is
                         // resolved.
                         m_HadSendUnLockPan = false;
                         if(IsNeedAttack()){
                              // With an enemy present, the timer pauses and the player counts as
                              // acting until the action list's final callback.
                              m_StartTimer = false;
                              m_IsPlayerActionEnd = false;
                              PlayEliminateAction();
                         }else{
                              // Without an enemy nobody acts. The turn resolves directly: a switch
                              // turn ends the player move, an enemy skill that is due switches to
                              // enemy move, and otherwise the board is released.
                              m_InActionCharacters.Clear();

                              m_IsThisTurnSwitch = GetIsSwitch(m_ActionBlockInStep);
                              if(m_IsThisTurnSwitch){
                                   PlayerMoveEnd(m_ActionBlockInStep.DoCommandBattleTurn);
                              }
                              else
                              {
                                   if(IsEnemySkillTrigger(m_BattleTurn,false,false))
                                   {
                                        ChangeToEnemyMove();
                                   }
                                   else
                                   {
                                        SendPanTurnEndEvent();
                                   }
                              }
                         }
                         
                         // The command is consumed whichever branch ran.
                         m_ActionBlockInStep = null;
                    }
                    else
                    {
                         m_ActionBlockInStep = null;
                    }
               }
               else if(CurrentState.GetUniqueId() == (int)BattleState.EnemyMove)
               {
                    // The only character ever queued for enemy move is the enemy, and it is paired
                    // with the enemy controller.
                    m_InActionCharacters.ForEach(s => {
                         PlayAction(new BattleMovePlayer(s,m_Enemy));
                    });
               }
          }

          /// <summary>
          /// Builds the attack for one eliminate step. Skill mates, whose skill is ready, get their
          /// own lanes first; then the other matched mates get theirs; all lanes run in parallel,
          /// each waiting a cumulative delay. Afterwards it decides how the turn ends and whether
          /// board-eliminating skills postpone the switch decision.
          /// </summary>
          private void PlayEliminateAction()
          {
               List<BattleAction> actions = new List<BattleAction>();
               List<BattleMovePlayer> playersisinEliminate = new List<BattleMovePlayer>();

               bool changeEliminateMode = false;
               for(int i = 0; i < m_InActionCharacters.Count; i ++)
               {
                    if(m_MatesMap.ContainsKey(m_InActionCharacters[i].Pos))
                    {
                         BattleMovePlayer player = new BattleMovePlayer(m_InActionCharacters[i],m_MatesMap[m_InActionCharacters[i].Pos]);
                         // A lane is a skill lane only for Skill-type attackers that can move and
                         // hold a ready skill.
                         if(player.AtkType == CoreAttackType.Skill 
                            && player.Controller.IsPlayerCanMove && player.Controller.IsPlayerHadSkill()   )
                         {
                              playersisinEliminate.Add(player);
                              MateController writer = (MateController)player.Controller;
                              int useskillid = 0;
                              // The leader uses MatchAtkSkill and other mates MatchSkill, the same
                              // choice PlayerMoveAction makes for skill attacks.
                              if(writer.Info.isLeader){
                                   useskillid = writer.Info.MatchAtkSkill;
                              }else{
                                   useskillid = writer.Info.MatchSkill;
                              }
                              // A skill that eliminates blocks, directly or through its passive
                              // chain, switches this step into eliminate-skill mode.
                              if(IsSkillHadBlockType(useskillid)){
                                   changeEliminateMode = true;
                              }
                         }
                    }
               }
               List<List<BattleAction>> eliactions = new List<List<BattleAction>>();

               // Delay example: three skill mates with DelaySkillSkillTime 0.5 and 0.6, and the
               // last with DelaySkillNormalTime 0.8, start at 0, 0.5 and 1.1 s. The normal
               // attackers then start at 1.9 s, each later one adding its own
               // DelayNormalNormalTime.
               float delaytime = 0.0f;
               if(m_Enemy != null)
               {
                    for(int i = 0; i < playersisinEliminate.Count; i++)
                    {
                         BattleMovePlayer player = playersisinEliminate[i];
                         List<BattleAction> playeractions = new List<BattleAction>();

                         if(i == 0){
                              // The first skill lane opens the show-time effect for every skill
                              // user at once instead of waiting.
                              playeractions.Add(new CallFuncAction(m_ActionManager.ShowTimeStart,playersisinEliminate));
                         }else{
                              playeractions.Add(new DelayTimeAction(delaytime));
                         }

                         // Skill effect and attack run together as one spawned group.
                         playeractions.Add(new SpawnAction(m_ActionManager,PlayerSkillDoAction(player),PlayerMoveAction(player)));
                         playeractions.Add(new CharAction(player.Controller,CharActionType.Idle));

                         // Removes this mate from m_InActionCharacters once its lane is done.
                         playeractions.Add(new CallFuncAction(PlayerActionEnd,player.Pos));

                         if(i == playersisinEliminate.Count - 1){
                              // The last skill lane closes the show-time effect, and its
                              // normal-follow delay decides when the normal attackers begin.
                              playeractions.Add(new CallFuncAction(m_ActionManager.ShowTimeEnd));
                              delaytime += player.Controller.CharInfo.DelaySkillNormalTime;
                         }else{
                              delaytime += player.Controller.CharInfo.DelaySkillSkillTime;
                         }

                         eliactions.Add(playeractions);
                    }

                    for(int i = 0; i < m_InActionCharacters.Count ; i ++){
                         // Mates already given a skill lane are skipped, so each coordinate acts
                         // once.
                         if(!playersisinEliminate.Exists(s => s.Pos == m_InActionCharacters[i].Pos) && m_MatesMap.ContainsKey(m_InActionCharacters[i].Pos))
                         {
                              BattleMovePlayer player = new BattleMovePlayer(m_InActionCharacters[i],m_MatesMap[m_InActionCharacters[i].Pos]);
                              List<BattleAction> playeractions = new List<BattleAction>();
                              playeractions.Add(new DelayTimeAction(delaytime));
                              playeractions.AddRange(PlayerMoveAction(player));
                              playeractions.Add(new CharAction(player.Controller,CharActionType.Idle));
                              playeractions.Add(new CallFuncAction(PlayerActionEnd,player.Pos));

                              delaytime += player.Controller.CharInfo.DelayNormalNormalTime;

                              eliactions.Add(playeractions);
                         }
                    }
               }
               


               // All lanes go into one SpawnAction, which runs them in parallel.
               actions.Add(new SpawnAction(m_ActionManager,eliactions));            

               if(m_Enemy != null){
                    // The enemy's state refresh is left out when the goals are already complete.
                    if(!IsLevelLimitComplete()){
                        actions.Add(new RefreshCharStateAction(m_Enemy));
                    }
               }
               actions.Add(new CallFuncAction(m_ActionManager.ResetAllCharRot));

               m_HadSendUnLockPan = false;

               // The turn-end event is sent now, while the list is still being built, so the board
               // is released without waiting for the animations. A switch turn also queues
               // PlayerMoveEnd at the end of the animations and holds the event back when an enemy
               // skill is about to trigger.
               if(!changeEliminateMode)
               {
                    m_IsThisTurnSwitch = GetIsSwitch(m_ActionBlockInStep);
                    if(m_IsThisTurnSwitch){
                         actions.Add(new CallFuncAction(PlayerMoveEnd,m_ActionBlockInStep.DoCommandBattleTurn));

                         if(!IsEnemySkillTrigger(m_ActionBlockInStep.DoCommandBattleTurn,true,true))
                         {
                              SendPanTurnEndEvent();
                         }

                    }else{
                         SendPanTurnEndEvent();
                    }
               }
               else
               {
                    // In eliminate-skill mode no turn-end event is sent. Only the first such step
                    // stores its switch flag, and GetIsSwitch later returns it once.
                    if(!m_InUseEliminateSkillMode)
                    {
                         m_InUseEliminateSkillMode = true;
                         m_UseEliminateSkillSwitch = m_ActionBlockInStep.IsSwtiched;
                    }
               }
               actions.Add(new CallFuncAction(FireLimitChange));

               // A short pause after the limits refresh, before the player counts as done.
               actions.Add(new DelayTimeAction(0.1f));
               actions.Add(new CallFuncAction(PlayerActionEnd));

               m_ActionManager.RunAction(actions);
          }

          /// <summary>
          /// Adds each counted block type to the goals and stops early once Useage reports every
          /// goal complete, e.g. when the first counter already finishes the last open goal.
          /// </summary>
          private void CollectAction()
          {
               CoreBlockCollectCommand collect = (CoreBlockCollectCommand)m_ActionBlockInStep;
               foreach(KeyValuePair<int,int> counter in collect.counter.Counter)
               {
                    if(Useage((CollectType)counter.Key,counter.Value))
                         break;
               }
               m_ActionBlockInStep = null;
          }

          /// <summary>
          /// One character's full turn: its move or skill actions, then facing reset, then removal
          /// from the acting list.
          /// </summary>
          private void PlayAction(BattleMovePlayer player)
          {
               List<BattleAction> actions = new List<BattleAction>();
               actions.AddRange(PlayerMoveAction(player));
               actions.Add(new CallFuncAction(m_ActionManager.ResetAllCharRot));

               actions.Add(new CallFuncAction(PlayerActionEnd,player.Pos));

               m_ActionManager.RunAction(actions);
          }

          /// <summary>
          /// For a mate with a match skill, builds only the skill's effect, without the approach or
          /// shield handling of SkillAction. The hit can never miss or be resisted, and it is not a
          /// normal attack. Non-mates and mates without a match skill get an empty list.
          /// </summary>
          private List<BattleAction> PlayerSkillDoAction(BattleMovePlayer player)
          {
               List<BattleAction> result = new List<BattleAction>();
               if(player.Controller.CharGroup == CharacterGroup.Mate)
               {
                    MateController mate = (MateController)player.Controller;

                    if(mate.Info.MatchSkill != 0)
                    {
                         List<BattleAction> skillaction = new List<BattleAction>();
                         SkillData skilldata = SkillDataManager.Instance.GetSafeData(mate.Info.MatchSkill);
                         List<BattleMovePlayer> targetMap = m_ActionManager.FindActionTarget(
                                                                   player,skilldata);

                         SkillDamage damage = m_ActionManager.GetSkillDamage(skilldata,player,null,0,true,true);
                         damage.IsMiss = false;
                         damage.IsResist = false;

                         damage.IsNormalAtk = false;
                         skillaction.AddRange(SkillDoAction(damage,
                                                             player,
                                                             targetMap,
                                                             skilldata,
                                                             false));
                         result.AddRange(skillaction);
                    }
               }

               return result;
          }

          /// <summary>
          /// Picks the skill a character uses this turn. A TurnStart passive skill takes
          /// precedence, and only the first one found is used. Otherwise mates choose by attack
          /// type and enemies use an active skill, falling back to the normal skill. Characters
          /// that cannot move, or end up with no skill id, produce no actions.
          /// </summary>
          private List<BattleAction> PlayerMoveAction(BattleMovePlayer player)
          {
               List<BattleAction> result = new List<BattleAction>();
               if(player.Controller.IsPlayerCanMove)
               {
                    // 1. 检查触发被动技能
                    // 2. 寻找技能并释放

                    CharacterGroup atkerType = player.Controller.CharGroup;

                    int atkSkill = 0;
                    bool isPassiveSkill = false;

                    bool isMiss = false;
                    bool isResist = false;

                    List<int> passiveSkills = player.Controller.FindIfPassiveSkillUse(SkillTriggerType.TurnStart);
                    if(passiveSkills.Count > 0){
                         SkillData skilldata = SkillDataManager.Instance.GetSafeData(passiveSkills[0]);
                         List<BattleMovePlayer> targetMap = m_ActionManager.FindActionTarget(player,skilldata);

                         SkillDamage damage = m_ActionManager.GetSkillDamage(skilldata,player,null,0,true,true);

                         result.AddRange(SkillAction(damage,player,targetMap, skilldata, false));
                    }else{
                         if(atkerType == CharacterGroup.Mate)
                         {
                              MateController writer = (MateController)player.Controller;
                              if(player.AtkType == CoreAttackType.Normal){
                                   // A mate's normal attack uses its NormalSkill, and that same
                                   // flag later tells SkillAction it is a normal attack.
                                   atkSkill = writer.CharInfo.NormalSkill;
                                   isPassiveSkill = true;
                              }
                              if(player.AtkType == CoreAttackType.Skill){
                                   if(writer.IsPlayerHadSkill()){
                                        atkSkill = ((MateController)player.Controller).Info.MatchAtkSkill;
                                   }
                              }
                              if(player.AtkType == CoreAttackType.Group){
                                   atkSkill = ((MateController)player.Controller).Info.MatchSkill;
                              }
                              // Mates read m_ActionBlockInStep here, so it must be set before a
                              // mate's move actions are built.
                              if(m_ActionBlockInStep.Type == CoreCommandType.Attack)
                              {
                                   CoreAttackCommand command = (CoreAttackCommand)m_ActionBlockInStep;
                                   isMiss = command.IsMiss;
                                   isResist = command.IsResist;
                              }
                         }
                         else if(atkerType == CharacterGroup.Enemy)
                         {
                              EnemyController enemy = (EnemyController)player.Controller;
                              // The enemy skill query uses the current move count and remaining
                              // time.
                              atkSkill = enemy.FindActiveSkillCanUse(m_BattleTurn,m_BattleTime,false,m_BattleLimit,false,true);

                              if(atkSkill == 0)
                              {
                                   atkSkill = player.Controller.CharInfo.NormalSkill;
                                   isPassiveSkill = true;
                              }
                         }

                         if(atkSkill != 0)
                         {
                              SkillData skilldata = SkillDataManager.Instance.GetSafeData(atkSkill);
                              List<BattleMovePlayer> targetMap = m_ActionManager.FindActionTarget(
                                                                        player,skilldata);

                              SkillDamage damage = m_ActionManager.GetSkillDamage(skilldata,player,null,0,true,isPassiveSkill);

                              damage.IsMiss = isMiss;
                              damage.IsResist = isResist;

                              result.AddRange(SkillAction(damage,player,targetMap, skilldata, isPassiveSkill));
                         }
                    }
               }


               return result;
          }

          /// <summary>
          /// The caster must be able to move and CheckTarget must accept the target count. The
          /// caster turns toward the first target around the vertical axis only. An enemy-side
          /// shield on the first target's group takes the hit in place of the targets. Casters that
          /// moved go back to their slot at the end unless they are about to die.
          /// </summary>
          public List<BattleAction> SkillAction(SkillDamage damage, BattleMovePlayer player, List<BattleMovePlayer> targetMap, SkillData skilldata, bool isNormalAtk = false)
          {
               List<BattleAction> result = new List<BattleAction>();

               if(player.Controller.IsPlayerCanMove && CheckTarget(targetMap.Count,skilldata.Type))
               {
                    BattleMovePlayer targetPlayer = null;
                    if(targetMap.Count > 0)
                    {
                         targetPlayer = targetMap[0];
                         player.Controller.transform.LookAt(targetPlayer.Controller.transform);
                         player.Controller.transform.localEulerAngles = new Vector3(0,player.Controller.transform.localEulerAngles.y,0);
                    }

                    // MultipleDamage adjusts its damage once per hit inside SkillDoAction, so it
                    // is not adjusted here.
                    if(skilldata.Type != SkillType.MultipleDamage)
                         damage = m_ActionManager.FixDamageWithAtker(damage,player.Controller);


                    // 护盾伤害检测
                    bool hadShield = false;

                    if(targetPlayer != null){
                         ShieldObject shield = HadShield(targetPlayer.Controller.CharGroup);

                         // A shield only stops attacks from the opposing group; same-group skills
                         // such as heals pass through.
                         if(targetPlayer.Controller.CharGroup != player.Controller.CharGroup && shield != null)
                         {
                              result.AddRange(m_ActionManager.AtkPlayerAction(player,shield.AtkPos,skilldata));

                              // The shield's logical use is recorded now, while its hit and damage
                              // animation play later from the list.
                              shield.UseageInLogic();
                              if(skilldata.Type != SkillType.Block){
                                   result.AddRange(m_ActionManager.ShieldDamageAction(shield));
                              }else{
                                   result.AddRange(m_ActionManager.ShieldBlockSkillAction(player,targetMap,skilldata,isNormalAtk));
                              }
                              hadShield = true;
                         }
                    }
                    if(!hadShield)
                    {
                         if(skilldata.Type == SkillType.Block)
                         {
                              // Block skills notify the board first, before the attack animation
                              // starts.
                              result.Add(new CallFuncAction(SendSkillReadyToPanEvent,player.Controller,skilldata));
                         }

                         result.AddRange(m_ActionManager.AtkPlayerAction(player,targetPlayer,skilldata));                         
                         result.AddRange(SkillDoAction(damage,player,targetMap,skilldata,isNormalAtk));
                    }

                    #region 施法者方向后移
                    if(player.IsMoved && !player.Controller.IsTriggerDead())
                    {
                         // The caster returns to the world slot of its own coordinate.
                         Transform position = CenterManager.GetCharacterWorldPosByCoordinate(player.Pos,player.Controller.CharGroup);

                         result.Add(new CharMoveAction(m_ActionManager,player.Controller,position.position,m_CharMoveTime,m_CharMoveTime,CharActionType.MoveBack));

                         result.Add(new CallFuncAction(m_ActionManager.ResetCharRot,player));
                         result.Add(new CharAction(player.Controller,CharActionType.Idle));
                    }
                    #endregion
               }

               return result;
          }

          /// <summary>
          /// Builds the effect actions for a skill by type, and every list ends with a camera
          /// reset. Rebirth, and any type not listed, adds only that reset. MultipleDamage hits
          /// TypeArg1 times, TypeArg2 milliseconds apart: TypeArg1 3 and TypeArg2 250 give hits at
          /// 0, 0.25 and 0.5 s in parallel lanes.
          /// </summary>
          private List<BattleAction> SkillDoAction(SkillDamage damage, BattleMovePlayer player, List<BattleMovePlayer> targetMap, SkillData skilldata, bool isNormalAtk)
          {
               List<BattleAction> action = new List<BattleAction>();

               switch(skilldata.Type)
               {
                    case SkillType.Damage:
                         action.AddRange(m_ActionManager.DamageSkillAction(damage,player,targetMap,skilldata,isNormalAtk));
                         break;
                    case SkillType.Buff:
                         action.AddRange(m_ActionManager.BuffSkillAction(player,targetMap,skilldata,isNormalAtk,true));
                         break;
                    case SkillType.AddHp:
                         action.AddRange(m_ActionManager.HealSkillAction(damage,player,targetMap,skilldata,isNormalAtk));
                         break;
                    case SkillType.Block:
                         action.AddRange(m_ActionManager.BlockSkillAction(player,targetMap,skilldata,isNormalAtk));
                         break;
                    case SkillType.TogetherAtk:
                         action.AddRange(m_ActionManager.TogetherAtkAction(player,targetMap,skilldata,isNormalAtk));
                         break;
                    case SkillType.MultipleDamage:
                         float beforeTime = 0.0f;
                         List<List<BattleAction>> actionmap = new List<List<BattleAction>>();
                         // Each hit adjusts the same base damage separately through
                         // FixDamageWithAtker.
                         for(int i = 0; i < skilldata.TypeArg1; i++)
                         {
                              SkillDamage perDamage = m_ActionManager.FixDamageWithAtker(damage,player.Controller);
                              List<BattleAction> atker = new List<BattleAction>();
                              atker.Add(new DelayTimeAction(beforeTime));
                              atker.AddRange(m_ActionManager.DamageSkillAction(perDamage,player,targetMap,skilldata,isNormalAtk));
                              beforeTime += skilldata.TypeArg2 * 0.001f;
                              actionmap.Add(atker);
                         }
                         action.Add(new SpawnAction(m_ActionManager,actionmap));
                         break;
                    case SkillType.Rebirth:
                         break;
                    case SkillType.DeBuffClear:
                         action.AddRange(m_ActionManager.DeBuffClearSkillAction(player,targetMap,skilldata));
                         break;
                    case SkillType.ChangeGameThing:
                         action.AddRange(m_ActionManager.ChangeGameThingSkillAction(player,skilldata));
                         break;
                    case SkillType.HolyDamage:
                         // Holy damage goes through the damage path but is never marked as a
                         // normal attack.
                         action.AddRange(m_ActionManager.DamageSkillAction(damage,player,targetMap,skilldata,false));
                         break;
                    case SkillType.Shield:
                         action.AddRange(m_ActionManager.ShieldSkillAction(player,skilldata));
                        break;
               }

               action.Add(new CallFuncAction(m_ActionManager.ResetCamera));

               return action;
          }

          /// <summary>
          /// &amp;&amp; binds tighter than ||: Block and ChangeGameThing skills always pass,
          /// TogetherAtk passes only while an enemy exists, and every other type needs at least one
          /// target, so a Damage skill with 0 targets is rejected.
          /// </summary>
          private bool CheckTarget(int targetCount,SkillType type)
          {
               bool result = false;
               if(type == SkillType.Block || type == SkillType.ChangeGameThing || 
                    type == SkillType.TogetherAtk && m_Enemy != null || 
                    targetCount > 0)
                    result = true;
               return result;
          }

          /// <summary>
          /// Removes only the first entry at that coordinate. The boxed Coordinate parameter fits
          /// the CallFuncAction callbacks that pass it.
          /// </summary>
          private void PlayerActionEnd(object pos)
          {
               for(int i=0 ; i < m_InActionCharacters.Count ; i ++)
               {
                    if(m_InActionCharacters[i].Pos == (Coordinate)pos){
                         m_InActionCharacters.RemoveAt(i);
                         break;
                    }
               }
          }

          /// <summary>
          /// Final callback of an eliminate action list; it lets the end-of-battle checks proceed.
          /// </summary>
          private void PlayerActionEnd()
          {
               m_IsPlayerActionEnd = true;
          }

          public void BeforeEnemyMove()
          {
               m_InitEnemyMoveOk = false;
          }

          /// <summary>
          /// Queues the enemy's action and runs enemy buff effects, then reports that enemy-move
          /// setup is done.
          /// </summary>
          public void BeforeEnemyMoveInit()
          {
               InitEnemyMove();
               CheckBuffEffect(CharacterGroup.Enemy);
               m_InitEnemyMoveOk = true;
          }

          private void InitEnemyMove()
          {
               m_EnemyActions.Clear();

               // The enemy is queued only when it can move and an active skill is usable at the
               // current turn and time; otherwise the enemy phase has nothing to act.
               if(m_Enemy != null && m_Enemy.IsPlayerCanMove && 
                    m_Enemy.FindActiveSkillCanUse(m_BattleTurn,m_BattleTime,false,m_BattleLimit,false,false) != 0){
                    m_EnemyActions.Add(m_Enemy.BattlePos);
               }
          }

          /// <summary>
          /// Closes the player's half of a round: mates end their turn, mate buffs age and the
          /// enemy's delayed skills refresh. When no enemy skill is due at the given turn, the
          /// enemy phase is done in place; otherwise the machine switches to enemy move. The turn
          /// passed in is the one stamped on the command when its elimination ended.
          /// </summary>
          public void PlayerMoveEnd(int battleturn)
          {
               foreach(KeyValuePair<Coordinate,MateController> pair in m_MatesMap)
               {
                    pair.Value.EndTurn();
               }

               CheckBuffTime(CharacterGroup.Mate);

               if(m_Enemy != null)
                   m_Enemy.RefreshDelaySkill();

               if(!IsEnemySkillTrigger(battleturn,false,false))
               {
                    CheckBuffEffect(CharacterGroup.Enemy);
                    EnemiesMoveEnd();
               }else{
                    ChangeToEnemyMove();
               }

          }

          private void ChangeToEnemyMove()
          {
               PerformTransition(new BattleStartEnemyMoveTransition(),this);
          }

          /// <summary>
          /// Closes the enemy half: the enemy ends its turn, enemy buffs age and mate buffs take
          /// effect. Then the mate-buff check event and the turn-end event are sent.
          /// </summary>
          public void EnemiesMoveEnd()
          {
               if(m_Enemy != null)
                    m_Enemy.EndTurn();

               CheckBuffTime(CharacterGroup.Enemy);
               CheckBuffEffect(CharacterGroup.Mate);

               EventSystem.Instance.FireCheckMateBuffEvent(this,null);

               SendPanTurnEndEvent();
          }

          private void CheckBuffTime(CharacterGroup charGroup)
          {
               if(charGroup == CharacterGroup.Mate)
               {
                    foreach(KeyValuePair<Coordinate,MateController> pair in m_MatesMap){
                         pair.Value.CheckBuffTime();
                    }
               }
               else if(charGroup == CharacterGroup.Enemy)
               {
                    if(m_Enemy != null){
                         m_Enemy.CheckBuffTime();
                    }
               }
          }

          /// <summary>
          /// Scans every coordinate of the grid for characters of the group with BeforeTurnStart
          /// buffs and plays all their buff actions in parallel. When none are found, nothing runs.
          /// </summary>
          private void CheckBuffEffect(CharacterGroup charGroup)
          {
               List<List<BattleAction>> buffAct = new List<List<BattleAction>>();
               for(int pos_x = 0 ; pos_x < m_CenterManager.CoordinateCountX;pos_x ++){
                    for(int pos_y = 0 ; pos_y < m_CenterManager.CoordinateCountY;pos_y ++){
                         BattleMovePlayer player = m_ActionManager.FindCharacterOnCorrdinate(new Coordinate(pos_x,pos_y),charGroup);
                         if(player.Controller != null)
                         {
                              List<BuffUseInfo> buffs = player.Controller.FindBuffCheck(BuffCheckTime.BeforeTurnStart);
                              if(buffs.Count > 0)
                              {
                                   buffAct.Add(m_ActionManager.BuffAction(player,buffs));
                              }
                         }
                    }
               }

               if(buffAct.Count > 0){
                    m_ActionManager.RunAction(new SpawnAction(m_ActionManager,buffAct));
               }
          }

          /// <summary>
          /// Coordinates whose turn-end passive skill is still playing.
          /// </summary>
          private List<Coordinate> m_PlayPassiveSkillOnEndTurn = new List<Coordinate>();

          /// <summary>
          /// Queues every TurnEnd passive skill of the group into one sequential action list. Each
          /// is followed by a callback that removes its coordinate; when the set empties,
          /// m_CheckPassiveSkillOk becomes true. With no such skills it is set at once.
          /// </summary>
          private void CheckPassiveSkillEndTurn(CharacterGroup charGroup)
          {
               m_PlayPassiveSkillOnEndTurn.Clear();
               List<BattleAction> actions = new List<BattleAction>();
               for(int pos_x = 0 ; pos_x < m_CenterManager.CoordinateCountX;pos_x ++){
                    for(int pos_y = 0 ; pos_y < m_CenterManager.CoordinateCountY;pos_y ++){
                         BattleMovePlayer player = m_ActionManager.FindCharacterOnCorrdinate(new Coordinate(pos_x,pos_y),charGroup);
                         if(player.Controller != null)
                         {        
                              List<int> skillIds = player.Controller.FindIfPassiveSkillUse(SkillTriggerType.TurnEnd);
                              if(skillIds.Count > 0)
                              {
                                   actions.AddRange(m_ActionManager.SkillPassiveAction(player,null,skillIds,0));
                                   m_PlayPassiveSkillOnEndTurn.Add(player.Pos);
                                   actions.Add(new CallFuncAction(PlayPassiveSkillEnd,player.Pos));
                              }
                         }
                    }
               }

               if(m_PlayPassiveSkillOnEndTurn.Count > 0){
                    m_ActionManager.RunAction(actions);
               }else{
                    m_CheckPassiveSkillOk = true;
               }
          }

          private void PlayPassiveSkillEnd(object coordinate)
          {
               Coordinate pos = (Coordinate)coordinate;
               m_PlayPassiveSkillOnEndTurn.Remove(pos);

               if(m_PlayPassiveSkillOnEndTurn.Count == 0){
                    m_CheckPassiveSkillOk = true;
               }
          }
          #region Event
          /// <summary>
          /// Destroys the characters, forces the machine back to init unless it is there already,
          /// and sets up the same level again. The loaded land is reused.
          /// </summary>
          public void ResetBattle(object obj, System.EventArgs arg)
          {
               ClearCharacter();
               if(CurrentState.GetUniqueId() != (int)BattleState.InitBattle){
                    PerformTransition(new StartInitTransition(),this);
               }
               InitBattle(GameManager.Instance.CurrentLevel);
          }

          /// <summary>
          /// False from the first collect event of an elimination until its end event.
          /// </summary>
          private bool m_IsEliminateEnd = true;
          public bool IsEliminateEnd{get{return m_IsEliminateEnd;}}
          /// <summary>
          /// Queues the commands of an elimination. A Normal attack whose first block type matches
          /// the last queued Attack adds its count to that command instead of being queued, e.g. a
          /// queued count 3 and a new count 4 become 7.
          /// </summary>
          private void EliminateCallBack(object sender,EliminateCollectArg e) {
               m_IsEliminateEnd = false;
               for(int i = 0; i < e.Commands.Count; i++)
               {
                    if(m_PlayerActions.Count > 0 && e.Commands[i].Type == CoreCommandType.Attack && m_PlayerActions[m_PlayerActions.Count - 1].Type == CoreCommandType.Attack)
                    {
                         CoreAttackCommand atkcmd = (CoreAttackCommand)e.Commands[i];

                         CoreAttackCommand writer = (CoreAttackCommand)m_PlayerActions[m_PlayerActions.Count - 1];

                         if(atkcmd.AttackType == CoreAttackType.Normal && 
                            atkcmd.BlockTypes[0] == writer.BlockTypes[0])
                         {
                              writer.Count += atkcmd.Count;
                         }
                    }else{
                         m_PlayerActions.Add(e.Commands[i]);
                    }
               }
          }

          /// <summary>
          /// The end command is stamped with the moves left when the elimination finished and with
          /// its switch flag, and it is queued after that elimination's collected commands.
          /// </summary>
          private void EliminateEndCallBack(object sender,EliminateEndArg e) {
               m_IsEliminateEnd = true;
               e.Command.DoCommandBattleTurn = m_BattleTurn;
               e.Command.IsSwtiched = e.IsSwtich;
               m_PlayerActions.Add(e.Command);
          }

          /// <summary>
          /// Answers a target lookup request with another event carrying the matching controllers.
          /// </summary>
          private void FindBattlePlayerByRange(object obj, RequestFindBattlePlayerArg arg)
          {
               List<BattleCharController> target = new List<BattleCharController>();
               List<BattleMovePlayer> players = m_ActionManager.FindSimpleActionTarget(arg.Group,arg.RangeData);
               for(int i = 0; i < players.Count; i++)
               {
                    target.Add(players[i].Controller);
               }
               ReturnFindBattlePlayerArg reArg = new ReturnFindBattlePlayerArg();
               reArg.target = target;
               EventSystem.Instance.FireReturnFindBattlePlayerEvent(this,reArg);
          }

          private void AddBattleScore(object obj, BattleAddScoreArg arg)
          {
               ChangeScore(arg.Score);
          }

          private void LastBonusEnd(object sender, EndLastBonusArg e) {
               m_LastBonusEnd = true; 
          }

          /// <summary>
          /// Moves or seconds bought or granted are added and the last-round state re-checked: a
          /// move level sitting at 0 in its last round that gets 5 leaves it and unlocks the
          /// screen. The add-move hint is closed and the panel may show again later.
          /// </summary>
          private void RefreshLimit(object obj,RefreshLimitArg arg)
          {
               if(arg.type == AddType.Move)
               {
                    m_BattleTurn += arg.count;
                    RefreshLastRound();
               }
               else if(arg.type == AddType.Time)
               {
                    m_BattleTime += arg.count;
                    RefreshLastRound();
               }
               if(m_HadShowAddMovePanel){
                    m_PanManager.ProperManager.HintAddMove(false);
               }
               m_HadShowAddMovePanel = false;
          }

          /// <summary>
          /// A pending start tutorial runs first, and on time levels the start animation waits
          /// until it ends. Move levels become ready at once, even while the tutorial is showing.
          /// </summary>
          private void ShowTargetEnd(object obj, System.EventArgs arg)
          {
               TutorialData t = TutorialDataManager.Instance.GetCanStartTutorialData(m_CurrentLevelData.Id,TutorialStartType.StartBattle);

               if(t != null)
               {
                    Garvibex.UI.GameUIManager.Instance.StartTutorial(t,TutorialEnd);
               }
               else if(m_BattleLimit == LimitType.time)
               {
                    ShowTimeLevelStartAnim();
               }

               if(m_BattleLimit == LimitType.move){
                    DoInitBattleOk();
               }
          }

          public void TutorialEnd()
          {
               if(m_BattleLimit == LimitType.time)
               {
                    ShowTimeLevelStartAnim();
               }
          }

          /// <summary>
          /// Time levels become ready four seconds after the start animation begins.
          /// </summary>
          private void ShowTimeLevelStartAnim()
          {
               Garvibex.UI.GameUIManager.Instance.ShowTimeLevelStartAnim();
               UnityTimer.Instance.StartTimer(4.0f,()=>{
                    DoInitBattleOk();
               });
          }

          /// <summary>
          /// Expects a boxed bool; any other object throws InvalidCastException on the cast.
          /// </summary>
          public void FirePlayerSkillEnd(object isend)
          {
               bool end = (bool)isend;
               PlayerSkillStateArg arg = new PlayerSkillStateArg();
               arg.IsEnd = end;
               EventSystem.Instance.FirePlayerSkillStateEvent(this,arg);
          }

          private void GiveUpBattle(object obj, System.EventArgs arg)
          {
               m_HadGiveUp = true;
          }

          /// <summary>
          /// Applies damage from outside the action system: red "-N" text, HP loss, hit effect, HP
          /// bar change and the same amount added to the score, e.g. 120 damage shows "-120" and
          /// adds 120. Nothing happens without an enemy.
          /// </summary>
          private void DamageToEnemyEvent(object obj, DamageToEnemyEventArg arg)
          {
               int banBolHit = 40018;
               int damage = arg.Damage;

               if(m_Enemy != null)
               {
                    DamageShow showDamage = new DamageShow();
                    showDamage.color = UnityEngine.Color.red;
                    showDamage.text =  "-" + damage;
                    m_Enemy.AddDamageShow(showDamage);
                    m_Enemy.GetDamage(damage);
                
                    m_Enemy.ShowHitEffect(banBolHit,SkillHitPos.HitPos);
                    m_Enemy.TriggerHit();
                    m_Enemy.ChangeHpShow(-damage);

                    // AddBattle Score
                    ChangeScore(damage);

                    AudioManager.Instance.Play(AudioType.Audio_Hit);

                    m_Enemy.RefreshCharState();
               }
          }

          /// <summary>
          /// During the last round, the end of a board round marks the last round as finished.
          /// </summary>
          private void PanRoundEnd(object obj, System.EventArgs arg)
          {
               if(m_InLastRound == true)
               {
                    m_LastRoundEnd = true;
               }
          }

          private void RefreshLimitToUIEvent(object obj, System.EventArgs arg)
          {
               FireBattleLimitToUI();
          }

          /// <summary>
          /// Also receives the score events this class sends itself.
          /// </summary>
          private void BattleScoreChange(object obj, BattleScoreChangeArg arg)
          {
               m_ScoreText.text = arg.Score.ToString();
          }

          private void HideBattleCameraEvent(object obj,HideBattleCameraArg arg)
          {
               m_3DCamera.enabled = arg.isshow;
               m_ActionManager.m_UICamera.enabled = arg.isshow;
          }

          /// <summary>
          /// Uses the level's own limit type. A positive count while in the last round leaves it; a
          /// count at or below 0 outside it enters it. On time levels, leaving also restarts the
          /// timer.
          /// </summary>
          private void RefreshLastRound()
          {
               if(m_CurrentLevelData.LimitType == LimitType.move)
               {
                    if(m_InLastRound == true && m_BattleTurn > 0){
                         ChangeInLastRound(false);
                    }else if(m_InLastRound == false && m_BattleTurn <= 0){
                         ChangeInLastRound(true);
                    }
               }
               else if(m_CurrentLevelData.LimitType == LimitType.time)
               {
                    if(m_InLastRound == true && m_BattleTime > 0){
                         ChangeInLastRound(false);
                         m_StartTimer = true;
                    }else if(m_InLastRound == false && m_BattleTime <= 0){
                         ChangeInLastRound(true);
                    }
               }
          }

          /// <summary>
          /// The screen lock always follows the last-round flag, and leaving the last round clears
          /// its end flag.
          /// </summary>
          private void ChangeInLastRound(bool isIn)
          {
               Garvibex.UI.GameUIManager.Instance.LockScreen (isIn);
               m_InLastRound = isIn;
               if(!isIn){
                    m_LastRoundEnd = false;
               }
          }

          /// <summary>
          /// Sends at most one turn-end event per step, restarts the timer and clears the switch
          /// flag after sending it. After the last bonus the guard is still used up, but no event
          /// is sent.
          /// </summary>
          public void SendPanTurnEndEvent()
          {
               if(!m_HadSendUnLockPan)
               {
                    m_HadSendUnLockPan = true;
                    if(m_HadFireLastBonus == false){
                         m_StartTimer = true;
                         BattleTurnEndArg arg = new BattleTurnEndArg();
                         arg.IsThisTurnSwitch = m_IsThisTurnSwitch;
                         EventSystem.Instance.FireBattleTurnEndEvent(this,arg);
                         m_IsThisTurnSwitch = false;
                    }    
               }        
          }

          /// <summary>
          /// Parameters are objects so the method can be a two-argument CallFuncAction, as in
          /// SkillAction.
          /// </summary>
          public void SendSkillReadyToPanEvent(object battlechar,object skill)
          {
               SkillReadyToPanArg arg = new SkillReadyToPanArg();
               arg.Atker = (BattleCharController)battlechar;
               arg.skill = (SkillData)skill;
               EventSystem.Instance.FireSkillReadyToPanEvent(this,arg);
          }
          #endregion


          /// <summary>
          /// True when the skill, or any skill down its PassiveSkill chain, is a Block skill whose
          /// block data is of the Eliminate kind. For example, a Damage skill whose passive is such
          /// a Block skill counts.
          /// </summary>
          private bool IsSkillHadBlockType(int skillid)
          {
               bool result = false;
               SkillData skill = SkillDataManager.Instance.GetSafeData(skillid);
               if(skill.Type == SkillType.Block){
                    BlockSkillData block = BlockSkillDataManager.Instance.GetData(skill.TypeArg1);
                    if(block != null && block.SkillType == BSType.Eliminate){
                         result = true;
                    }
               }
               if(!result && skill.PassiveSkill != 0)
               {
                    result = IsSkillHadBlockType(skill.PassiveSkill);
               }
               return result;
          }

          #region System Logic

          /// <summary>
          /// Reading the next step also consumes it: in player move the oldest command moves into
          /// m_ActionBlockInStep, and only eliminate commands yield characters; in enemy move one
          /// queued enemy coordinate is removed. Other states yield an empty list.
          /// </summary>
          private List<ActionCharacterInfo> GetNextStepCharacters()
          {
               List<ActionCharacterInfo> result = new List<ActionCharacterInfo>();
               if(CurrentState.GetUniqueId() == (int)BattleState.PlayerMove)
               {
                    if(PlayerActionsCount > 0)
                    {
                         m_ActionBlockInStep = m_PlayerActions[0];
                         m_PlayerActions.RemoveAt(0);
                         switch(m_ActionBlockInStep.Type)
                         {
                              case CoreCommandType.Collect:
                                   break;
                              case CoreCommandType.BlockCollect:
                                   break;
                              case CoreCommandType.EliminateInfo:
                                   result = GetMatesByEliminateInfo();
                                   break;
                         }
                    }
               }
               else if(CurrentState.GetUniqueId() == (int)BattleState.EnemyMove)
               {
                    if(EnemyActionsCount > 0){
                         result.Add(new ActionCharacterInfo(m_EnemyActions[0]));
                         m_EnemyActions.RemoveAt(0);
                    }
               }
               return result;
          }

          /// <summary>
          /// Each movable mate whose block type appears among the eliminated entries is added once,
          /// with the first matching entry. The leader is also added, once, as a hero action when
          /// any entry's type is in its LeaderAddedType, so it can appear twice: once as a plain
          /// match and once as the hero.
          /// </summary>
          private List<ActionCharacterInfo> GetMatesByEliminateInfo()
          {
               List<ActionCharacterInfo> result = new List<ActionCharacterInfo>();

               if(m_ActionBlockInStep.Type == CoreCommandType.EliminateInfo)
               {
                    bool addHero = false;
                    CoreEliminateInfoCommand eliInfo = (CoreEliminateInfoCommand)m_ActionBlockInStep;
                    for(int i = 0; i < eliInfo.info.Count; i++)
                    {
                         foreach(KeyValuePair<Coordinate,MateController> pair in m_MatesMap)
                         {
                              if(pair.Value.IsPlayerCanMove){
                                   if(pair.Value.Info.blockType == eliInfo.info[i].type && !ActionCharacterListExist(result,pair.Key)){
                                        result.Add(new ActionCharacterInfo(pair.Key,eliInfo.info[i]));
                                   }
                                   if(pair.Value.Info.isLeader && 
                                        pair.Value.Info.LeaderAddedType.Contains(eliInfo.info[i].type) && 
                                        !addHero)
                                   {
                                        result.Add(new HeroActionInfo(pair.Key,eliInfo,pair.Value));
                                        addHero = true;
                                   }
                              }

                         }
                    }
               }


               return result;
          }

          private bool ActionCharacterListExist(List<ActionCharacterInfo> list, Coordinate para)
          {
               // Matches entries by coordinate only.
               return list.Exists(s => s.Pos == para ? true : false);
          }

          /// <summary>
          /// The count of an Attack command being processed, or 0 for any other command or none.
          /// </summary>
          private int GetCountInActionStep()
          {
               int result = 0;
               if(m_ActionBlockInStep != null && m_ActionBlockInStep.Type == CoreCommandType.Attack)
               {
                    CoreAttackCommand attack = (CoreAttackCommand)m_ActionBlockInStep;
                    result = attack.Count;
               }
               return result;
          }

          /// <summary>
          /// Without an enemy no skill can trigger; otherwise the enemy decides from the turn, the
          /// remaining time and the limit type.
          /// </summary>
          public bool IsEnemySkillTrigger(int battleturn,bool checktime,bool onlycheck)
          {
               bool result = false;
               if(m_Enemy != null && m_Enemy.FindActiveSkillCanUse(battleturn,m_BattleTime,checktime,m_BattleLimit,onlycheck,false) != 0)
               {
                    result = true;
               }
               return result;
          }

          /// <summary>
          /// TypeArg1 chooses what changes and TypeArg2 by how much. Time and move changes re-check
          /// the last round and update the UI; a LimitMove of 2 at 0 moves in the last round leaves
          /// it.
          /// </summary>
          public void ChangeGameThing(SkillData data)
          {
               switch((SkillType11Arg1) data.TypeArg1)
               {
                    case SkillType11Arg1.LimitTime:
                         m_BattleTime += data.TypeArg2;
                         RefreshLastRound();
                         FireBattleLimitToUI();
                         break;
                    case SkillType11Arg1.LimitMove:
                         m_BattleTurn += data.TypeArg2;
                         RefreshLastRound();
                         FireBattleLimitToUI();
                         break;
                    case SkillType11Arg1.Score:
                         ChangeScore(data.TypeArg2);
                         break;
               }
          }

          /// <summary>
          /// The change may be negative, and the new total is sent to the UI right away.
          /// </summary>
          public void ChangeScore(int changevalue)
          {
               m_GameScore += changevalue;
               BattleScoreChangeArg arg = new BattleScoreChangeArg();
               arg.Score = m_GameScore;
               EventSystem.Instance.FireBattleScoreChangeEvent(this,arg);
          }

          /// <summary>
          /// Only move levels with one move or fewer left return true; time levels never do.
          /// </summary>
          public bool WillFaillNextStep()
          {
               bool result = false;
               if(m_BattleLimit == LimitType.move){
                    if(m_BattleTurn <= 1){
                         result = true;
                    }
               }
               return result;
          }

          /// <summary>
          /// True on Wanted levels when the current enemy is dead or gone, another enemy follows
          /// it, the player is done and no swap is running. With three enemies, index 1 qualifies
          /// and index 2 does not, since the last enemy ends through the last bonus instead.
          /// </summary>
          public bool IsNeedNextEnemy()
          {
               bool isNeed = false;
               if(m_CurrentLevelData.LevelType == LevelType.Wanted && m_CurrentLevelData.WantedEnemyList.Count - 1 > m_WantedLevelCurrentIndex && IsPlayerActionEnd)
               {
                         if((m_Enemy == null  || m_Enemy.CurrentHp <= 0))
                         {
                              if(!m_InWantedChangeEnemy){
                                   isNeed = true;
                              }
                         }
               }
               return isNeed;
          }

          /// <summary>
          /// Offers more moves or time when the limit ran out (or every mate is gone) and the goals
          /// are still open, after the last round's board activity ended. It needs the player to be
          /// done and does not offer again once shown; Wanted levels are never offered it.
          /// </summary>
          public bool IsStartShowAddMove()
          {
               bool isAdd = false;
               if(m_MatesMap.Count == 0 || (m_BattleLimit == LimitType.move && m_BattleTurn <= 0 && !m_HadFireLastBonus) || (m_BattleLimit == LimitType.time && m_BattleTime <= 0 && !m_HadFireLastBonus))
               {
                    if(!m_HadShowAddMovePanel && !IsLevelLimitComplete() && IsPlayerActionEnd && m_InLastRound && m_LastRoundEnd && !m_HadFireLastBonus && m_CurrentLevelData.LevelType != LevelType.Wanted){
                         isAdd = true;
                    }
               }
               return isAdd;
          }

          /// <summary>
          /// The last bonus starts once, after the goals are complete and the player's actions are
          /// done.
          /// </summary>
          public bool IsStartLastBonus()
          {
               bool last = false;
               if(IsLevelLimitComplete() && !m_LastBonusEnd && !m_HadFireLastBonus && IsPlayerActionEnd){
                    last = true;
               }
               return last;
          }

          /// <summary>
          /// Goals count as complete only when both the enemy condition and every collect goal
          /// hold.
          /// </summary>
          private bool IsLevelLimitComplete()
          {
               bool complete = false;
               if(EnemyDead() && CheckLimit()){
                    complete = true;
               }
               return complete;
          }

          /// <summary>
          /// On Wanted levels only the final enemy counts, and not during a swap, so with three
          /// enemies at index 1 this is false even when that enemy is dead. It is true when the
          /// enemy is gone, at 0 HP or not required to be killed.
          /// </summary>
          private bool EnemyDead()
          {
               bool result = false;
               bool checkWantedEnemy = true;
               if(m_CurrentLevelData.LevelType == LevelType.Wanted){
                    if(m_InWantedChangeEnemy || m_WantedLevelCurrentIndex < m_CurrentLevelData.WantedEnemyList.Count - 1){ 
                         checkWantedEnemy = false;
                    }

               }
               if(checkWantedEnemy)
               {
                    if(m_Enemy == null || m_Enemy.CurrentHp <= 0 || !m_CurrentLevelData.NeedKillEnemy){
                         result = true;
                    }
               }

               return result;
          }

          /// <summary>
          /// Success needs the goals complete, the last bonus finished and the player's actions
          /// done.
          /// </summary>
          public bool IsSuccess()
          {
               bool success = false;
               if(IsLevelLimitComplete() && m_LastBonusEnd && IsPlayerActionEnd)
               {
                    success = true;
               }
               return success;
          }

          /// <summary>
          /// The run-out condition alone does not fail a battle: failure also needs a give-up, or
          /// on Wanted levels the last round to be over, and the player's actions to be done. A
          /// true result also stops the timer.
          /// </summary>
          public bool IsFail()
          {
               bool fail = false;
               if(m_MatesMap.Count == 0 || (m_BattleLimit == LimitType.move && m_BattleTurn <= 0 && !m_HadFireLastBonus)
                                        || (m_BattleLimit == LimitType.time && m_BattleTime <= 0 && !m_HadFireLastBonus))
               {
                    if(m_HadGiveUp || (m_CurrentLevelData.LevelType == LevelType.Wanted && m_LastRoundEnd))
                    {
                         if(IsPlayerActionEnd)
                         {
                              m_StartTimer = false;
                              fail = true;
                         }
                    }
               }
               return fail;
          }

          /// <summary>
          /// True while the board is changing, eliminating or falling.
          /// </summary>
          private bool IsPanInEliminate()
          {
               bool result = false;
               if(m_PanManager.Fsm.CurrentStateID == (int)PuzzModelBehavior_EN.Change 
               || m_PanManager.Fsm.CurrentStateID == (int)PuzzModelBehavior_EN.Eliminate 
               || m_PanManager.Fsm.CurrentStateID == (int)PuzzModelBehavior_EN.Fall )
                    result = true;
               return result;
          }

          public bool IsEnemyNeedMove()
          {
               bool result = false;
               return result;
          }

          public BattleMovePlayer FindEnemy()
          {
               return new BattleMovePlayer(m_Enemy,true);
          }

          /// <summary>
          /// An attack is built only while a command is being processed and an enemy exists.
          /// </summary>
          private bool IsNeedAttack()
          {
               bool result = false;
               if(m_ActionBlockInStep != null && m_Enemy != null){
                    result = true;
               }
               return result;
          }

          /// <summary>
          /// At most one shield per side. CreatShield makes one, BuildShield shows it, and
          /// ClearCharacter destroys it.
          /// </summary>
          private ShieldObject m_MateShield;
          private ShieldObject m_EnemyShield;

          /// <summary>
          /// TypeArg1 names the special object and TypeArg2 the shield HP. A second shield only
          /// raises HP, never lowers it: with 50 left, 80 resets it to 80 and 30 leaves 50. When
          /// the object id is unknown, a warning is logged and no shield is made.
          /// </summary>
          public void CreatShield(SkillData data, CharacterGroup group)
          {
               BattleSpeObjectData speobj = BattleSpeObjectDataManager.Instance.GetData(data.TypeArg1);
               if(speobj != null){
                    if(group == CharacterGroup.Mate){
                         if(m_MateShield != null){
                              if(m_MateShield.ShieldHp < data.TypeArg2){
                                   m_MateShield.ResetHp(data.TypeArg2);
                              }
                         }else{
                              m_MateShield = new ShieldObject(speobj,data.TypeArg2,group);
                         }
                    }
                    if(group == CharacterGroup.Enemy){
                         if(m_EnemyShield != null){
                              if(m_EnemyShield.ShieldHp < data.TypeArg2){
                                   m_EnemyShield.ResetHp(data.TypeArg2);
                              }
                         }else{
                              m_EnemyShield = new ShieldObject(speobj,data.TypeArg2,group);
                         }
                    }
               }else{
                    GameDebug.LogWarning(string.Format("the sheild skill's typeArg1 is not a speobj id, skillid:{0}",data.Id));
               }
          }

          /// <summary>
          /// Returns a shield only while it has HP and an attack position, which BuildShield
          /// provides.
          /// </summary>
          public ShieldObject HadShield(CharacterGroup group)
          {
               ShieldObject shield = null;               
               if(group == CharacterGroup.Mate){
                    if(m_MateShield != null && m_MateShield.ShieldHp > 0 && m_MateShield.AtkPos != null){
                         shield = m_MateShield;
                    }
               }
               else if(group == CharacterGroup.Enemy){
                    if(m_EnemyShield != null && m_EnemyShield.ShieldHp > 0 && m_EnemyShield.AtkPos != null){
                         shield = m_EnemyShield;
                    }
               }
               return shield;
          }

          /// <summary>
          /// Builds the shield's object at that side's special-object position, only once and only
          /// when the shield exists.
          /// </summary>
          public void BuildShield(CharacterGroup group)
          {
               if(group == CharacterGroup.Mate){
                    if(m_MateShield != null && m_MateShield.SpeObject == null){
                         m_MateShield.Build(m_CenterManager.m_MatesSpeObjPos);
                    }
               }else if(group == CharacterGroup.Enemy){
                    if(m_EnemyShield != null && m_EnemyShield.SpeObject == null){
                         m_EnemyShield.Build(m_CenterManager.m_EnemySpeObjPos);
                    }
               }
          }

          /// <summary>
          /// Calling this also ends eliminate-skill mode: while it is on, the stored switch flag
          /// replaces the command's flag for this one call.
          /// </summary>
          private bool GetIsSwitch(CoreCommand inActionBlock)
          {
               bool result = inActionBlock.IsSwtiched;
               if(m_InUseEliminateSkillMode)
               {
                    m_InUseEliminateSkillMode = false;
                    result = m_UseEliminateSkillSwitch;
               }
               return result;
          }

          /// <summary>
          /// The enemy plays its turn from the default coordinate. The mates play their fail
          /// animation 1.83 s later, whether or not an enemy exists.
          /// </summary>
          public void EnemySkillAction()
          {
               if(m_Enemy != null)
                    PlayAction(new BattleMovePlayer(new ActionCharacterInfo(new Coordinate()),m_Enemy));

               UnityTimer.Instance.StartTimer(1.83f,()=>{
                    m_ActionManager.PlayMatesAction(CharActionType.Fail);
               });
          }

          /// <summary>
          /// Loads the world level once the white mask has faded to opaque.
          /// </summary>
          public void ExitDemoLevel()
          {
               m_DemoExitLevelMask.enabled = true;
               m_DemoExitLevelMask.color = new Color(1.0f,1.0f,1.0f,m_DemoMaskStartAlpha);
               m_DemoExitLevelMask.DOFade(1.0f,m_DemoMaskAnimTime).OnComplete(()=>{
                    LevelManager.Instance.LoadLevel(Level.World);
               });
          }
          #endregion

          #region LimitAndBattleEnd
          /// <summary>
          /// Every limit type other than move is read as a time in seconds.
          /// </summary>
          private void InitGameLimit()
          {
               m_BattleLimit = m_CurrentLevelData.LimitType;
               if(m_BattleLimit == LimitType.move){
                    m_BattleTurn = m_CurrentLevelData.LimitValue;
               }else{
                    m_BattleTime = m_CurrentLevelData.LimitValue;
               }
               FireBattleLimitToUI();
          }

          /// <summary>
          /// Both counters are clamped at 0 before being reported, so a time of -0.02 left by the
          /// frame step shows as 0.
          /// </summary>
          private void FireBattleLimitToUI()
          {
               m_BattleTurn = m_BattleTurn < 0 ? 0 : m_BattleTurn;
               m_BattleTime = m_BattleTime < 0 ? 0 : m_BattleTime;
               BattleLimitArg limit = new BattleLimitArg();
               if(m_BattleLimit == LimitType.move){
                    limit.type = LimitType.move;
                    limit.LimitValue = m_BattleTurn;
               }else if(m_BattleLimit == LimitType.time){
                    limit.type = LimitType.time;
                    limit.LimitValue = m_BattleTime;
               }

               EventSystem.Instance.FireBattleLimitChangeEvent(this,limit);
          }

          /// <summary>
          /// The end sequence runs as a coroutine because it waits for animations and spreads its
          /// work over frames.
          /// </summary>
          public void FireBattleEndEvent(GameEndType type)
          {
               StartCoroutine(FireLevelEndIE(type));
          }

          /// <summary>
          /// Wanted levels end with the Wanted panel. On failure the index first steps back by one,
          /// and the mates celebrate if it stays above 0: failing at index 2 reports 1 with a
          /// victory, at index 1 reports 0 with a fail. Other levels grant rewards on success
          /// before the end panel, or play the fail sequence.
          /// </summary>
          IEnumerator FireLevelEndIE(GameEndType type)
          {
               Texture2D bgtex = null;

               if(m_CurrentLevelData.LevelType == LevelType.Wanted){

                   if(type == GameEndType.Fail){
                         m_WantedLevelCurrentIndex -= 1;
                         if(m_WantedLevelCurrentIndex > 0)
                         {
                              EventSystem.Instance.FireBattlePlayBlockHappyEvent(this,null);
                              m_ActionManager.PlayMatesAction(CharActionType.Victory);
                         }
                         else
                         {
                              EventSystem.Instance.FireBattleFailEvent(this,null);
                              m_ActionManager.PlayMatesAction(CharActionType.Fail);
                         }
                         
                         yield return new WaitForSeconds(1.0f);
                    }
                    GameUIManager.Instance.OpenWantedEndPanel(m_WantedHadBeatIndex,m_WantedLevelCurrentIndex, m_GameScore,bgtex);
               }
               else{
                    ShowGameEndArg arg = new ShowGameEndArg();
                    arg.type = type;
                    arg.data = m_CurrentLevelData;
                    arg.totalScore = m_GameScore;
                    if(type == GameEndType.Success)
                    {
                         bool isDouble = false;
                         if(ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DoubleDrop) != null){
                              isDouble = true;
                              // When the DoubleDrop event is active, the level's cash is doubled
                              // for both the grant and the panel.
                              UserDataManager.Instance.AddCash(m_CurrentLevelData.CashCount * 2,true,true);
                              arg.CashCount = m_CurrentLevelData.CashCount * 2;
                              arg.isDoubleDrop = true;
                         }else{
                              UserDataManager.Instance.AddCash(m_CurrentLevelData.CashCount,true,true);
                              arg.CashCount = m_CurrentLevelData.CashCount;
                         }

                         UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);

                         // A Unity coroutine treats a yielded number as a wait of one frame, so
                         // each of these only spreads the saves and rolls over frames.
                         yield return 2;

                         if(m_CurrentLevelData.LevelType == LevelType.Normal)
                         {
                              UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.NormalLevel,true);
                         }
                         else if(m_CurrentLevelData.LevelType == LevelType.High)
                         {
                              UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.HighLevel);
                              UserDataManager.Instance.UserInfoData.StartHighLevel(m_CurrentLevelData.LevelPool);
                         }

                         yield return 2;

                         if(m_CurrentLevelData.LevelType == LevelType.High)
                         {
                              arg.RandomReward = GetRandomReward(isDouble);
                         }

                         ActiveData randomBoss = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.RandomBoss);
                         // A random boss level is offered only when the event exists and its
                         // chance roll succeeds.
                         if(randomBoss != null && MathUtility.IsRandomSuccess(randomBoss.ActiveArg1))
                         {
                              arg.RandomBossLevelId = randomBoss.GetRandomBossLevelId();
                         }

                         yield return 5;

                         GameUIManager.Instance.OpenGameEndPanel(arg,bgtex);

                    }else if(type == GameEndType.Fail){
                         EventSystem.Instance.FireBattleFailEvent(this,null);
                         m_ActionManager.PlayMatesAction(CharActionType.Fail);
                         AudioManager.Instance.Play(AudioType.Audio_Cry);
                         yield return new WaitForSeconds(1.0f);
                         GameUIManager.Instance.OpenGameEndPanel(arg,bgtex);
                    }
               }
          }
          /// <summary>
          /// Draws a reward for this level, doubles its count on double drop and adds it to the
          /// user's items.
          /// </summary>
          private UserItemData GetRandomReward(bool isDouble)
          {
               UserItemData result = null;

               result = HighLevelRewardDataManager.Instance.GetRandomOne(m_CurrentLevelData.Id);

               if(isDouble && result != null){
                    // The count is read as an int, doubled and stored back as an ObscuredInt.
                    result.Count = (ObscuredInt)((int)result.Count * 2);
               }

               UserDataManager.Instance.AddItem(result);

               return result;
          }
          #endregion

          #region Wanted

          /// <summary>
          /// Swaps to the next Wanted enemy: the clock stops, the screen locks, the beaten enemy's
          /// bonus seconds are added and the enemy dies. The index advances at once, but the next
          /// enemy spawns three seconds later. The reward for the beaten index follows after half a
          /// second.
          /// </summary>
          public void WantedLevelMoveNextEnemy()
          {
               m_InWantedChangeEnemy = true;
               m_StartTimer = false;
               Garvibex.UI.GameUIManager.Instance.LockScreen (true);
               RefreshLimitArg arg = new RefreshLimitArg();
               arg.type = AddType.Time;
               arg.count = m_CurrentLevelData.WantedEnemyList[m_WantedLevelCurrentIndex].AddSec;
               RefreshLimit(this,arg);
               FireBattleLimitToUI();

               // The effect asset is named after the seconds added, e.g. 10 seconds loads
               // "Ani_Addtime10"; the instance is despawned after two seconds.
               string idle = string.Format("Ani_Addtime{0}",arg.count);
               GameObject addTimeEff = AssetManager.Instance.LoadInstance(idle,m_PanManager.transform,new Vector3(0,333,0),Vector3.zero,Vector3.one);
               if(addTimeEff != null){
                    AssetManager.Instance.DeSpawn(addTimeEff,2.0f);
               }

               if(m_Enemy != null)
               {
                    m_ActionManager.RemoveHpUIInList(m_Enemy.UIController);
                    AssetManager.Instance.DeSpawn(m_Enemy.UIController);
                    m_Enemy.TriggerDie();

                    m_Enemy = null;
               }
               GameAnalysisManager.Instance.SendEnemyDead(m_WantedLevelCurrentIndex);

               // The beaten index is kept before the increment so the delayed reward refers to the
               // enemy just defeated.
               int beatindex = m_WantedLevelCurrentIndex;

               m_WantedLevelCurrentIndex += 1;
               UnityTimer.Instance.StartTimer(3.0f,()=>{
                    InitEnemyInfo(m_CurrentLevelData);
                    InitEnemy();
                    Garvibex.UI.GameUIManager.Instance.LockScreen (false);
                    m_StartTimer = true;
                    m_InWantedChangeEnemy = false;
               });

               WantedChangeIndexArg waArg = new WantedChangeIndexArg();
               // Sent after the increment, so beating the enemy at index 0 reports 2.
               waArg.index = m_WantedLevelCurrentIndex + 1;
               EventSystem.Instance.FireWantedChangeIndexEvent(this,waArg);


               UnityTimer.Instance.StartTimer(0.5f,()=>{
                    // Beating an index above the saved best gives its first drop and saves the new
                    // best; otherwise the normal drop is given.
                    if(beatindex > m_WantedHadBeatIndex){
                         UnityEngine.Debug.Log("firstreward");
                         UserDataManager.Instance.UserInfoData.WantedBeatIndex = beatindex;
                         UserDataManager.Instance.AddItem(m_CurrentLevelData.WantedEnemyList[beatindex].FirstDrop);
                         UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                    }else{
                          UnityEngine.Debug.Log("normalreward");
                         UserDataManager.Instance.AddItem(m_CurrentLevelData.WantedEnemyList[beatindex].NormalDrop);
                         UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                    }
               });
          }

          /// <summary>
          /// Starts the last bonus: the enemy is removed when it had to be killed, and the final
          /// Wanted enemy is rewarded at its current index. The flag set here stops further
          /// turn-end events and keeps an empty limit from counting toward failure.
          /// </summary>
          public void FireStartLastBonus()
          {
               if(m_Enemy != null && m_CurrentLevelData.NeedKillEnemy)
               {
                    m_ActionManager.RemoveHpUIInList(m_Enemy.UIController);
                    AssetManager.Instance.DeSpawn(m_Enemy.UIController);
                    m_Enemy.TriggerDie();
                    m_Enemy = null;
               }

               if(m_CurrentLevelData.LevelType == LevelType.Wanted)
               {
                    GameAnalysisManager.Instance.SendEnemyDead(m_WantedLevelCurrentIndex);

                    WantedChangeIndexArg arg = new WantedChangeIndexArg();
                    arg.complete = true;
                    EventSystem.Instance.FireWantedChangeIndexEvent(this,arg);
                    UnityTimer.Instance.StartTimer(0.5f,()=>{
                         if(m_WantedLevelCurrentIndex > m_WantedHadBeatIndex){
                              UnityEngine.Debug.Log("firstreward");
                              UserDataManager.Instance.UserInfoData.WantedBeatIndex = m_WantedLevelCurrentIndex;
                              UserDataManager.Instance.AddItem(m_CurrentLevelData.WantedEnemyList[m_WantedLevelCurrentIndex].FirstDrop);
                              UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                         }else{
                              UnityEngine.Debug.Log("normalreward");
                              UserDataManager.Instance.AddItem(m_CurrentLevelData.WantedEnemyList[m_WantedLevelCurrentIndex].NormalDrop);
                              UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                         }
                    });
               }


               m_ActionManager.PlayMatesAction(CharActionType.Victory);
               AudioManager.Instance.Play(AudioType.Audio_Yeah);

               m_StartTimer = false;
               m_HadFireLastBonus = true;
               EnterLastBonusArg args = new EnterLastBonusArg();
               EventSystem.Instance.FireEnterLastBonusEvent(this,args);

               GameAnalysisManager.Instance.SendLevelSuccessEvent(m_GameScore);
          }

          /// <summary>
          /// Unlocks the screen so the panel can be used. The board's add-move hint is shown only
          /// on move levels, and the UI event carries the limit type.
          /// </summary>
          public void FireShowAddMovePanel()
          {
               GameUIManager.Instance.LockScreen(false);
               m_HadShowAddMovePanel = true;
               if(m_BattleLimit == LimitType.move){
                    m_PanManager.ProperManager.HintAddMove(true);
               }
               ShowAddMoveArg arg = new ShowAddMoveArg();
               arg.type = m_BattleLimit;
               EventSystem.Instance.FireShowAddMoveEvent(this,arg);
          }
          #endregion

          #region Limit
          /// <summary>
          /// Collect goals of this battle. InitTarget fills them, and Useage, FireLimitChange and
          /// CheckLimit read them.
          /// </summary>
          private List<BlockLimitData> m_Limit = new List<BlockLimitData>();
          /// <summary>
          /// Every goal of that type collects the count, so duplicate goals progress together.
          /// Returns whether all goals are complete afterward, even when no goal matched; the UI is
          /// updated only when one did.
          /// </summary>
          public bool Useage(CollectType type,int count)
          {
               bool complete = false;

               bool issuccess = false;
               for(int i = 0; i < m_Limit.Count;i++)
               {
                    if(m_Limit[i].Type == type){
                         issuccess = true;
                         m_Limit[i].Collect(count);
                    }
               }

               if(CheckLimit()){
                    complete = true;
               }

               if(issuccess){
                    FireLimitChange();
               }
               return complete;
          }

          /// <summary>
          /// An empty goal list counts as complete.
          /// </summary>
          private bool CheckLimit()
          {
               bool complete = true;
               for(int i = 0; i < m_Limit.Count; i++)
               {
                    if(!m_Limit[i].LimitComplete())
                    {
                         complete = false;
                    }
               }
               return complete;
          }

          /// <summary>
          /// Reports the goals with the enemy's status: Dead or Alive when the level needs a kill,
          /// otherwise None.
          /// </summary>
          private void FireLimitChange()
          {
               BattlePassLevelLimitArg arg = new BattlePassLevelLimitArg();
               if(m_CurrentLevelData.NeedKillEnemy){
                    if(m_Enemy == null || m_Enemy.CurrentHp <= 0)
                         arg.type = EnemyKillType.Dead;
                    else
                         arg.type = EnemyKillType.Alive;
               }else{
                    arg.type = EnemyKillType.None;
               }
               arg.Data = m_Limit;

               EventSystem.Instance.FireBattlePassLevelLimitEvent(this,arg);
          }
          #endregion

          #region InterFSM

          public void SuccessBattle()
          {

          }

          /// <summary>
          /// Only time levels react: the clock runs in player move and stops on entering any other
          /// state.
          /// </summary>
          private void EnterState(IFSMState state)
          {
               if(m_BattleLimit == LimitType.time)
               {
                    switch((BattleState)state.GetUniqueId())
                    {
                         case BattleState.PlayerMove:
                              if(m_BattleLimit == LimitType.time){
                                   m_StartTimer = true;
                              }
                              break;
                         case BattleState.InitBattle:
                         case BattleState.EnemyMove:
                         case BattleState.PassLevel:
                         case BattleState.LevelFail:
                              m_StartTimer = false;
                              break;
                    }
               }
          }

          /// <summary>
          /// Ignores invalid transitions and transitions to the current state. On a change, the old
          /// state leaves before the new one enters, and CurrentState is assigned only after
          /// DoBeforeEntering, so that call still sees the previous state as current.
          /// </summary>
          public void PerformTransition(IFSMTransition transition, IFSMHost host)
          {
               if (InvalidTransition.IsValidTransition(transition))
               {
                    IFSMState tempState = CurrentState.GetNextState(transition);
                    if(IsValidState(tempState))
                    {    
                         if(tempState != CurrentState)
                         {
                              BeforeState = CurrentState;
                              CurrentState.DoBeforeLeaving(host);
                              tempState.DoBeforeEntering(host);

                              EnterState(tempState);
                              CurrentState = tempState;
                         }
                    }
                    else if(tempState != null)
                         GameDebug.LogError(string.Format("The state is invaild, Transition: {0}",transition.ToString()));
                    else
                         GameDebug.LogError("The state is null");
               }
               else
                    GameDebug.Log("Invalid transition.");
          }

          /// <summary>
          /// A state is valid only when it passes the invalid-state check and is, by reference, one
          /// of the states BuildFSM created.
          /// </summary>
          public bool IsValidState(IFSMState state)
          {
               bool ret = false;

               if(InvalidState.IsValidState(state))
               {
                    foreach(IFSMState childState in m_States)
                    {
                         if (childState == state)
                         {
                              ret = true;
                              break;
                         }
                    }
               }
               
               return ret;
          }
          #endregion
     }
}

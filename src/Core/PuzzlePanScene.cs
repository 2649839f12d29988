/*
 * Drives the visible match-three board. It builds a core board (CoreBlockPan) from the current
 * level's pan data, mirrors each cell with a block wrapper and a background image, and turns the
 * core layer's results into tweens, effects, sounds and events. Input arrives through Pick and
 * Click; a swap goes through TrySwitchTwoWrapper and CheckAfterSwitch into a state machine whose
 * current state is stepped every frame in Update. Between states, a table of check tags pairs a
 * check delegate with a perform delegate: CheckTagPerform runs a tag only while its node is Ready,
 * and each perform routine marks its node End when its animation or timer finishes. Delayed work
 * runs on a Timer advanced in Update and on DOTween sequences, and Reset clears both before it
 * rebuilds the arrays, so InitPanScene (which calls Init) must run before any of this is used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Garvibex.Battle;
using PelviRio;
using Garvibex.UI;

namespace Garvibex.Core
{
    /// <summary>
    /// visible，涉及到点击，显示，动画等等，接受核心层的返回信息
    /// 负责所有的点击响应
    /// </summary>
    public class PuzzlePanScene : MonoBehaviour,IFSMHost
    {
        #region Constant

        /// <summary>
        /// Asset instantiated under PanBlockRoot for every board cell whose pan-block type is
        /// anything other than Empty, Normal or Wall. Both InitPanBlock and RefreshPanBlock load
        /// it, and the resulting Image components are kept in m_panBlockArray at the cell's index.
        /// </summary>
        public const string BlockBGName = "BlockBG";

        /// <summary>
        /// Asset instantiated once per core special block by InitSpecialWrappers. Each instance is
        /// parented to SpecialRoot and kept in m_specialWrappers until PerformSpecialAction flies
        /// it to its target.
        /// </summary>
        public const string SpecialWrapperName = "SpecialBlockWrapper";

        public const string RELOCATESTOVE = "Pre_Relocate";

        /// <summary>
        /// Prefab shown by PerformLastBonus under HUDRoot. It appears at the screen centre and is
        /// despawned when its drop tween ends.
        /// </summary>
        const string LASTBONUS = "Pre_LastBonus";

        /// <summary>
        /// Marker prefab placed on cells whose TransporterType CoreDefine.IsTransporterIn accepts.
        /// TRANSOUT below is the marker for exit cells, and InitPanBlock's else-if gives a cell at
        /// most one of the two.
        /// </summary>
        public const string TRANSIN = "Pre_TransIn";

        public const string TRANSOUT = "Pre_TransOut";
        #endregion

        /// <summary>
        /// One pending score entry per board coordinate. PerformEliminate turns each entry into a
        /// Timer event that calls PuzzleCounter.AddScore with Score once Delay seconds have passed.
        /// </summary>
        public class ScoreInCoord
        {
            public Coordinate Coord;

            public float Delay;

            public int Score;

            public ScoreInCoord(Coordinate coord, float delay, int score)
            {
                Coord = coord;
                Delay = delay;
                Score = score;
            }
        }

        /// <summary>
        /// Collects the scores produced by one PerformEliminate call, keyed by coordinate, so that
        /// several sources crediting the same cell end up as one AddScore call for that cell.
        /// </summary>
        public class ScoreMap
        {
            public Dictionary<Coordinate, ScoreInCoord> map = new Dictionary<Coordinate, ScoreInCoord>();

            public ScoreMap()
            {
            }

            /// <summary>
            /// A score of zero is dropped, so an entry never starts at zero. A repeated coordinate
            /// adds to the existing Score but keeps the first Delay: AddScore(c, 50, 0.1f) followed
            /// by AddScore(c, 30, 0.4f) leaves Score 80 with Delay 0.1.
            /// </summary>
            public void AddScore(Coordinate coord, int score, float delay)
            {
                if (score == 0)
                {
                    return;
                }

                if (map.ContainsKey(coord))
                {
                    map[coord].Score += score;
                }
                else
                {
                    ScoreInCoord info = new ScoreInCoord(coord, delay, score);
                    map.Add(info.Coord, info);
                }
            }
        }

        /// <summary>
        /// 用于积分的辅助
        /// 当Ignore装备为true，如果Coord相同的爆炸效果会连续执行，那么不计算分数
        /// </summary>
        public class ScoreArg
        {
            /// <summary>
            /// Coordinate that receives the explosion score in the ScoreMap. On trigger paths
            /// PerformEliminate passes the trigger block's cell here rather than the cell that is
            /// exploding, so a whole chain credits one place.
            /// </summary>
            public Coordinate Coord;

            /// <summary>
            /// Delay handed to ScoreMap.AddScore. Because ScoreMap keeps the first delay it sees
            /// for a coordinate, later and larger delays for the same cell do not postpone that
            /// cell's score.
            /// </summary>
            public float Delay;

            public bool Ignore;

            public ScoreArg(Coordinate coord, float delay, bool ignore)
            {
                Coord = coord;
                Delay = delay;
                Ignore = ignore;
            }
        }

        #region Variables

        public float BlockWrapperRefreshTime;

        /// <summary>
        /// 对换效果时间
        /// </summary>
        public float SwitchTime = 0.2f;

        public bool SHAKESNAP;


        /// <summary>
        /// 当玩家停手后提示可以交换的时间间隔
        /// </summary>
        float HintTime = 6f;

        /// <summary>
        /// 传送带提示间隔
        /// </summary>
        float BeltHintTime = 5f;

        /// <summary>
        /// 掉落的间隔延迟
        /// </summary>
        public float FallDelayDump = 0.04f;

        /// <summary>
        /// 掉落最大的延迟
        /// </summary>
        public float FallMaxDelay = 0.25f;

        /// <summary>
        /// 掉落的速度递减系数
        /// </summary>
        public float FallDump = 0.2f;

        /// <summary>
        /// 掉落的最大速度
        /// </summary>
        public float FallMaxSpeed = 0.13f;

        /// <summary>
        /// 掉落开始缩放
        /// </summary>
        public Vector3 FallStartScale = new Vector3(.9f, 1.1f, 1f);

        /// <summary>
        /// 掉落初始缩放动画时间
        /// </summary>
        public float FallstartScaleDuration = 0.1f;

        /// <summary>
        /// 爆炸后掉落的最大偏移
        /// </summary>
        public float ExplodeMaxOffsetY = 35f;

        /// <summary>
        /// 爆炸后掉落每格的偏移
        /// </summary>
        public float ExplodePerBlockOffsetY = 8f;

        /// <summary>
        /// 爆炸后掉落缩放
        /// </summary>
        public Vector3 ExplodeScale = new Vector3(1.03f, .9f, 1f);

        /// <summary>
        /// 爆炸后掉落偏移动画时间
        /// </summary>
        public float ExplodeOffsetYDuration = 0.1f;

        /// <summary>
        /// 掉落的结尾缩放
        /// </summary>
        public Vector3 FallEndScale = new Vector3(1.07f, .9f, 1f);

        /// <summary>
        /// 掉落结尾缩放时间
        /// </summary>
        public float FallEndScaleDuration = 0.02f;

        /// <summary>
        /// 掉落的结尾缩放
        /// </summary>
        public Vector3 FallEndScale1 = new Vector3(0.86f, 1.086f, 1f);

        /// <summary>
        /// 掉落结尾缩放时间
        /// </summary>
        public float FallEndScale1Duration = 0.14f;

        /// <summary>
        /// 掉落的结尾缩放
        /// </summary>
        public Vector3 FallEndScale2 = new Vector3(1.05f, .91f, 1f);

        /// <summary>
        /// 掉落结尾缩放时间
        /// </summary>
        public float FallEndScale2Duration = 0.1f;

        /// <summary>
        /// 掉落结尾偏移
        /// </summary>
        public float FallEndPosY = -3.55f;

        /// <summary>
        /// 掉落结尾偏移
        /// </summary>
        public float FallEndPosY1 = 3.05f;

        /// <summary>
        /// 掉落结尾偏移
        /// </summary>
        public float FallEndPosY2 = -3.2f;

        /// <summary>
        ///  最后所有过程结束后 N 秒清除全部类型方块
        /// </summary>
        public float TimeBeforeFallingAllBlocks = 5f;

        public float FLDELAY = 0.05f;

        /// <summary>
        /// 爆炸动效完成之后的等待时间
        /// </summary>
        public float ExplodeWaitTime = 0.05f;

        /// <summary>
        /// Step between line triggers of a FourL swap in CaculateBaseDelay. Rows start at i ×
        /// FOURLDELAY and columns at (i + 1) × FOURLDELAY, so with 0.05 the first row fires at 0,
        /// the first column at 0.05 and a second column at 0.10.
        /// </summary>
        public float FOURLDELAY = 0.05f;

        /// <summary>
        /// 震动的总时间
        /// </summary>
        public float SHAKETIME = 0.5f;

        /// <summary>
        /// 震动强度
        /// </summary>
        public float SHAKESTRENGTH = 50f;

        /// <summary>
        /// 震动频率
        /// </summary>
        public float SHAKEVERBE = 1000f;

        /// <summary>
        /// 震动自动不自动
        /// </summary>
        public float SHAKERANDOM = 90f;

        /// <summary>
        /// 收集调料
        /// </summary>
        public float CollectProperTime = 0.5f;

        /// <summary>
        /// 消除条动画
        /// </summary>
        public float EliminateLineTime = 0.5f;

        /// <summary>
        /// 传送带移动曲线
        /// </summary>
        public float BeltMoveTime = 0.5f;

        /// <summary>
        /// 自动移动曲线
        /// </summary>
        public float AutoMoveTime = 0.5f;
        #endregion

        /// <summary>
        /// Holds the move-pan roots. Init only calls its Init when the pan id is a week battle, but
        /// InitEnvelops places a "Pre_" cell background under MovePan for every playable cell and
        /// ResetArrays empties MoveBlock on every reset. The root and background masks only receive
        /// the generated mask sprite when IsWeekBattle is set.
        /// </summary>
        public MoveVariables moveVars = new MoveVariables();

        #region DynamicVar

        /// <summary>
        /// 带有额外组件的RectTransform
        /// 用来播放传送带动效
        /// </summary>
        List<RectTransform> m_blockExtraList = new List<RectTransform>();

        /// <summary>
        /// 动态变化的目标点
        /// </summary>
        Dictionary<int, Vector3> m_objectiveTarget = new Dictionary<int, Vector3>();

        /// <summary>
        /// 当前选择的坐标
        /// </summary>
        Coordinate m_chooseCoord = Coordinate.Default;

        /// <summary>
        /// Cells a tutorial step accepts. While m_isTutorial is set, Pick, Click and TrySwitch
        /// ignore any other cell. BuildTutorial replaces the list and HandlerTutorialEnd clears it.
        /// </summary>
        List<Coordinate> m_tutorialValidCoords = new List<Coordinate>();

        /// <summary>
        /// Child 0 of each envelope image, hidden when created. PlayEnvelopFlash shows them all
        /// when a player skill starts and StopEnvelopFlash hides them when it ends.
        /// </summary>
        List<GameObject> m_flashObjs = new List<GameObject>();

        /// <summary>
        /// Child 1 of each envelope image. PlayShieldFlash turns the whole list on or off together.
        /// </summary>
        List<GameObject> m_shieldObjs = new List<GameObject>();

        /// <summary>
        /// Child 2 of each envelope image. It is appended in the same loop iteration as
        /// m_shieldObjs, so the two lists always have the same length, and PlayBossSkillFlash uses
        /// that length.
        /// </summary>
        List<GameObject> m_bossFlashObjs = new List<GameObject>();

        /// <summary>
        /// Child 3 of each envelope image. PlayPropersFlash toggles them when a proper highlights
        /// the board.
        /// </summary>
        List<GameObject> m_PropersFlashObjs = new List<GameObject>();

        /// <summary>
        /// Belt-hint sequences that are still running. Each removes itself in its own OnComplete,
        /// and UnHintBelt completes and clears whatever is left.
        /// </summary>
        List<Sequence> m_beltHintSeq = new List<Sequence>();

        /// <summary>
        /// Per-tag node status (Ready, InProgress, End) read by CheckTagPerform. Perform routines,
        /// CheckAfterSwitch and the event handlers move nodes between these states.
        /// </summary>
        Dictionary<CheckTag, CheckNode> m_checkNodes = new Dictionary<CheckTag, CheckNode>();

        /// <summary>
        /// For each tag, the check and perform delegates plus the shouldCheckAfterSwitch flag.
        /// BuildCheckFuncs fills it once and nothing changes it afterwards.
        /// </summary>
        Dictionary<CheckTag, CheckFunc> m_checkFuncs = new Dictionary<CheckTag, CheckFunc>();

        /// <summary>
        /// View objects for core special blocks, one per instance made by InitSpecialWrappers.
        /// PerformSpecialAction removes those whose block was eliminated, and ResetArrays clears
        /// the list.
        /// </summary>
        List<PuzzleSpecialBlock> m_specialWrappers = new List<PuzzleSpecialBlock>();

        #endregion

        #region MemberVar

        /// <summary>
        /// 核心层盘面
        /// </summary>
        CoreBlockPan m_pan;

        /// <summary>
        /// Delay queue advanced once per frame in Update. Scores, block actions, sounds, hints and
        /// several node ends are scheduled here, and Reset drops every pending event.
        /// </summary>
        Timer m_timer;

        /// <summary>
        /// View per cell, indexed [x, y] and null where no wrapper exists. It has to point at the
        /// wrapper of m_pan's block at the same cell. Swaps, falls, belts and relocation rewrite
        /// it, and RefreshBlock repairs a single cell when it drifts.
        /// </summary>
        PuzzleBlockWrapper[,] m_blockWrapperArray;

        Image[,] m_blockBGArray;

        /// <summary>
        /// Background image for cells whose pan-block type is not Empty, Normal or Wall, and null
        /// elsewhere. RefreshPanBlock creates, retextures or despawns it as the cell type changes.
        /// </summary>
        Image[,] m_panBlockArray;

        /// <summary>
        /// BattleMain引用
        /// </summary>
        BattleMain m_battleMain;

        /// <summary>
        /// 当前使用的关卡数据
        /// </summary>
        LevelData m_currentLevelData;

        /// <summary>
        /// 存储待交换的两个wrapper
        /// </summary>
        PuzzleBlockWrapper[] m_switchingPair;

        /// <summary>
        /// Pick
        /// </summary>
        PuzzleBlockWrapper m_pickedWrapper;

        /// <summary>
        /// Pending while Reset runs, Running during normal play, LastBonus_1 and LastBonus_2 during
        /// the two last-bonus phases, End once the battle is over. Rage gain, add-move and add-time
        /// effects, EndFalling, CanUseProper and TrySwitch only act while this is Running.
        /// </summary>
        PanStage m_currentStage;

        /// <summary>
        /// 是否处于处于预提示状态 
        /// </summary>
        bool m_isHint;

        /// <summary>
        /// 是否处于交换状态
        /// </summary>
        bool m_isSwitch;

        /// <summary>
        /// 战斗轮次是否结束了
        /// </summary>
        bool m_roundEnd;

        /// <summary>
        /// 是否处于教学状态
        /// </summary>
        bool m_isTutorial;

        /// <summary>
        /// 是否处于自动移动状态
        /// </summary>
        bool m_isAutoRelocate;

        /// <summary>
        /// 当前combo连击数
        /// </summary>
        int m_currentCombo;

        /// <summary>
        /// Scaler height divided by 639, computed in InitPanScene; a scaler exactly 639 high gives
        /// 1. The same value scales PanMaskRoot, EnvelopRoot and the FX front root.
        /// </summary>
        float m_rootScale;

        /// <summary>
        /// Scoring helper created in Init and cleared in Reset. Every score timer event and direct
        /// credit in this class goes through its AddScore.
        /// </summary>
        PuzzleCounter m_puzzleCounter;

        /// <summary>
        /// 用来接受放大或者减少根物体的宽高
        /// </summary>
        public GameObject Scaler;

        /// <summary>
        /// 玩家进行交换时，是否利用了调料，进行强制交换
        /// </summary>
        bool m_blockSwitched;

        #endregion

        #region Props
        public LevelData CurrentLevelData
        {
            get
            {
                return m_currentLevelData;
            }
        }

        public PanStage CurrentStage
        {
            get
            {
                return m_currentStage;
            }

            set
            {
                m_currentStage = value;
            }
        }

        public bool IsSwitch
        {
            get
            {
                return m_isSwitch;
            }

            set
            {
                m_isSwitch = value;
            }
        }

        public bool RoundEnd
        {
            get
            {
                return m_roundEnd;
            }

            set
            {
                m_roundEnd = value;
            }
        }

        public bool IsTutorial
        {
            get
            {
                return m_isTutorial;
            }
        }

        public PuzzleCounter PuzzleCounter
        {
            get
            {
                return m_puzzleCounter;
            }
        }

        public bool BlockSwitched
        {
            get
            {
                return m_blockSwitched;
            }
        }
        #endregion

        #region FSM

        /// <summary>
        /// Board state machine built by BuildFSM. Update calls Reason and then Act on its current
        /// state every frame, and Reset calls its Reset.
        /// </summary>
        PSFSMSystem m_fsm;

        public Dictionary<CheckTag, CheckFunc> CheckFuncs { get { return m_checkFuncs; } }

        public Dictionary<CheckTag, CheckNode> CheckNodes { get { return m_checkNodes; } }

        /// <summary>
        /// The setter clamps to 0..7, so assigning 9 stores 7. The only direct writes to the field
        /// store 0, which keeps the suffix built by PlayEliminateSound between 1 and 8.
        /// </summary>
        public int CurrentCombo { get { return m_currentCombo; } set { m_currentCombo = Mathf.Clamp(value, 0, 7); } }

        public PSFSMSystem Fsm { get { return m_fsm; } }
        #endregion

        #region Unity

        /// <summary>
        /// Converts screen points to world positions for the last-bonus banner in PerformLastBonus.
        /// </summary>
        public UnityEngine.Camera PanCamera;

        public GameObject PanMaskRoot;

        public GameObject PanRoot;

        public GameObject EnvelopRoot;

        public GameObject PanBlockRoot;

        public GameObject BlockRoot;

        /// <summary>
        /// 特殊的block父物体 ( 特殊关卡有用，比如熊出没闪金币)
        /// </summary>
        public GameObject SpecialRoot;

        public GameObject ExtraRoot;

        public GameObject HUDRoot;

        public GameObject BGRoot;

        /// <summary>
        /// Start point of the FX_FlyToPan effects in PerformLastBonus1; its world position is
        /// converted into FX front-root space there.
        /// </summary>
        public GameObject LastBonusRoot;

        /// <summary>
        /// Parent and destination of the add-move and add-time fly effects in PerformBlockAction;
        /// it pulses to 1.2 scale and back after each arrival.
        /// </summary>
        public GameObject ScoreRoot;

        /// <summary>
        /// Source of the bear target item that special blocks fly to in PerformSpecialAction; if it
        /// has no such item, that action does nothing.
        /// </summary>
        public BattleTargetPanel TargetPanel;

        /// <summary>
        /// PanCanvse
        /// </summary>
        public Canvas PanCanvas;

        /// <summary>
        /// PanRootCanvas
        /// </summary>
        public Canvas PanRootCanvas;

        /// <summary>
        /// 特殊的BlockCancvas ( 特殊关卡有用，比如熊出没闪金币)
        /// </summary>
        public Canvas SpecialCanvas;

        public Canvas PanBlockCanvas;

        public Canvas ExtraCanvas;

        /// <summary>
        /// CanvasHighLight switches this canvas between sorting orders 25 and 2, together with
        /// PanCanvas, BlockCanvas and PanRootCanvas.
        /// </summary>
        public Canvas FXFrontCanvas;

        public Canvas BlockCanvas;

        /// <summary>
        /// 整个盘面的Mask
        /// </summary>
        public Image PanMask;

        /// <summary>
        /// 根Mask，主要用来控制盘面底色
        /// </summary>
        public Image PanRootMask;

        /// <summary>
        /// BGMask
        /// </summary>
        public Image PanBGMask;

        /// <summary>
        /// 调料遮罩
        /// </summary>
        public Image ProperPanMask;

        /// <summary>
        /// 没有可以交换的，有还有回转
        /// </summary>
        public GameObject NoPossibleMove;

        /// <summary>
        /// Point that relocating wrappers are sucked into. PerformRelocate shows it after a short
        /// or long lead-in and hides it when its sequence completes.
        /// </summary>
        public GameObject BlackHole;

        /// <summary>
        /// 暗一下
        /// </summary>
        public GameObject AOYI;

        /// <summary>
        /// Serialized managers. Init hands this scene to FXManager, SkillManager, RageManager and
        /// ProperManager through AtStart, while InitSpecialManagers replaces the Mole, Inject,
        /// Energy, Shield, PanRoll, Bat and Juice fields with new instances.
        /// </summary>
        public PuzzleProperManager ProperManager;

        public PuzzleSkillManager SkillManager;

        public PuzzleFXManager FXManager;

        public PuzzleRageManger RageManager;

        public PuzzleMoleManager MoleManager;

        public PuzzleInjectManager InjectManager;

        public PuzzleEnergyManager EnergyManager;

        public PuzzleShieldManager ShieldManager;

        public PuzzlePanRollManager PanRollManager;

        public PuzzleBatManager BatManager;

        public PuzzleJuiceManager JuiceManager;

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        bool InitOK;

        /// <summary>
        /// 用来屏蔽点击
        /// </summary>
        bool m_isClickDisabled;

        #region Properties
        public Image[,] PanBlockArray
        {
            get { return m_panBlockArray; }
        }

        public CoreBlockPan Pan
        {
            get { return m_pan; }
        }

        /// <summary>
        /// 两个相关的成员变量要么都有值，要么都为null
        /// </summary>
        public PuzzleBlockWrapper PickedBlock
        {
            get { return m_pickedWrapper; }
        }

        public BattleMain BattleMain
        {
            get { return m_battleMain; }
        }

        public bool ISAutoRelocate
        {
            get { return m_isAutoRelocate; }
            set { m_isAutoRelocate = value; }
        }

        public bool IsClickDisabled
        {
            get { return m_isClickDisabled; }
            set
            {
                m_isClickDisabled = value;
            }
        }

        public float RootScale
        {
            get
            {
                return m_rootScale;
            }
        }

        public Dictionary<int, Vector3> ObjectiveTarget
        {
            get
            {
                return m_objectiveTarget;
            }
        }

        /// <summary>
        /// 按坐标访问表现层数组
        /// </summary>
        public PuzzleBlockWrapper this[Coordinate c]
        {
            // An invalid coordinate logs and yields null. A valid coordinate can also yield null
            // where the cell has no wrapper, so a caller that dereferences the result needs both
            // cases covered.
            get
            {
                if (CoreUtility.ValidCoordinate(c))
                {
                    return m_blockWrapperArray[c.x, c.y];
                }

                PelviRio.GameDebug.LogError("Error Coordinate , Please Check");
                return null;
            }

            // Writes outside the board are logged and discarded, leaving the array as it was.
            set
            {
                if (CoreUtility.ValidCoordinate(c))
                {
                    m_blockWrapperArray[c.x, c.y] = value;
                }
                else
                {
                    PelviRio.GameDebug.LogError("Error Assign Wrapper , Please Check");
                }
            }
        }

        #endregion

        public void InitPanScene()
        {
            // RegistEvent unsubscribes before subscribing, so calling InitPanScene again does not
            // attach the handlers twice. Init then builds the core board whose envelope the
            // centring below reads.
            RegistEvent();
            Init();

            // 初始化对其父物体
            float left = (m_pan.Envelop.Left + m_pan.Envelop.Right) * 0.5f; //内圈的X 
            float up = (m_pan.Envelop.Up + m_pan.Envelop.Down) * 0.5f;  //内圈的Y

            float tempLeft = (CoreDefine.PANWIDTH - 1) * 0.5f - left;  //现在需要移动的长度
            float tempUp = (CoreDefine.PANHEIGHT - 1) * 0.5f - up;    //现在需要移动的宽度

            RectTransform temp = Scaler.GetComponent<RectTransform>();

            // Size of one cell in scaler units, taken from the height. For example, a scaler 720
            // high on a board 9 cells high gives 80, so an envelope centred one column left of the
            // board centre shifts the mask root 80 units right.
            float ratio = temp.rect.height / CoreDefine.PANHEIGHT;
            float absoluteLeft = tempLeft * ratio;
            float absoluteUp = tempUp * ratio;

            // The mask root starts at the scaler's position, is scaled by m_rootScale and then
            // offset. EnvelopRoot and the FX front root copy its final position and scale so all
            // three layers share one cell grid, the FX root also being offset by -50 on z.
            PanMaskRoot.transform.localPosition = Scaler.transform.localPosition;

            // 对于需要调整的父物体通过接口进行调整
            m_rootScale = temp.rect.height / 639f;

            // m_rootScale was just set to scaler height / 639, so the mask root's size follows the
            // scaler; the x and y scales are equal and z stays 1.
            PanMaskRoot.transform.localScale = new Vector3(m_rootScale, m_rootScale, 1f);
            PanMaskRoot.GetComponent<RectTransform>().anchoredPosition += new Vector2(absoluteLeft, absoluteUp);

            EnvelopRoot.transform.localPosition = PanMaskRoot.transform.localPosition;
            EnvelopRoot.transform.localScale = PanMaskRoot.transform.localScale;

            FXManager.FrontRoot.transform.localPosition = PanMaskRoot.transform.localPosition + new Vector3(0, 0, -50);
            FXManager.FrontRoot.transform.localScale = PanMaskRoot.transform.localScale;

            // The pass-level screenshot of BGRoot is only taken when a level is loaded, its
            // LevelPanID is positive and its type is not Wanted; it is captured one frame after
            // the board has been built.
            LevelData data = Singleton<GameManager>.Instance.CurrentLevelData;
            if (data != null)
            {
                if (data.LevelPanID > 0)
                {
                    if (data.LevelType != LevelType.Wanted)
                    {
                        Singleton<UnityTimer>.Instance.WaitForFrame(1, delegate ()
                        {
                            // 截取部分界面
                            Singleton<ScreenShotManager>.Instance.GetPassLevelCameraShot(BGRoot, "passlevel");
                        });
                    }
                }
            }
        }

        public void AtStart(LevelData levelData, int skillID, BattleMain main)
        {
            // Called from HandleBattleInitEnd with the battle's level data; from this point
            // Running allows swaps and rage gain.
            m_battleMain = main;

            m_currentStage = PanStage.Running;

            m_currentLevelData = levelData;

            // 教学的特殊处理
            if (Singleton<GameManager>.Instance.FirstInPan)
            {
                // On the first entry into the board an automatic swap is played and the board
                // reset afterwards; see TrySwitchFirst.
                TrySwitchFirst();
            }
        }

        /// <summary>
        /// 有教学相关接口发来
        /// </summary>
        public void BuildTutorial(List<Coordinate> validCoords)
        {
            // Keeps the caller's list object itself, so HandlerTutorialEnd's Clear empties that
            // same list.
            m_tutorialValidCoords = validCoords;
        }

        /// <summary>
        /// Transitions wired here: Idle may go to Switch, Lock, Relocate or Eliminate; Switch to
        /// Idle, Eliminate or Lock; Eliminate only to Falling; Falling to Idle, Eliminate or Lock;
        /// Lock to Idle, Eliminate, Relocate or Falling; Relocate to Eliminate or Idle. Every state
        /// is built over the same core board m_pan.
        /// </summary>
        void BuildFSM()
        {
            //create states
            PSIdle idleState = new PSIdle(m_pan);
            PSSwitching switchState = new PSSwitching(m_pan);
            PSEliminate eliminateState = new PSEliminate(m_pan);
            PSRelocate relocateState = new PSRelocate(m_pan);
            PSFalling fallingState = new PSFalling(m_pan);
            PSLock lockState = new PSLock(m_pan);

            //create transistions
            PSToSwitchTransition D = new PSToSwitchTransition();
            PSToIdleTransition A = new PSToIdleTransition();
            PSToEliminateTransition C = new PSToEliminateTransition();
            PSToRelocateTransition H = new PSToRelocateTransition();
            PSToFallingTransition B = new PSToFallingTransition();
            PSToLockTransition E = new PSToLockTransition();
            //create relations
            idleState.AddTransition(D, switchState);
            idleState.AddTransition(E, lockState);
            idleState.AddTransition(H, relocateState);
            idleState.AddTransition(C, eliminateState);

            switchState.AddTransition(A, idleState);
            switchState.AddTransition(C, eliminateState);
            switchState.AddTransition(E, lockState);

            // Eliminate has a single transition, so its only exit leads to Falling.
            eliminateState.AddTransition(B, fallingState);

            fallingState.AddTransition(A, idleState);
            fallingState.AddTransition(C, eliminateState);
            fallingState.AddTransition(E, lockState);

            lockState.AddTransition(A, idleState);
            lockState.AddTransition(C, eliminateState);
            lockState.AddTransition(H, relocateState);
            lockState.AddTransition(B, fallingState);

            relocateState.AddTransition(C, eliminateState);
            relocateState.AddTransition(A, idleState);

            //create FSM
            m_fsm = new PSFSMSystem();
            m_fsm.AddState(lockState);
            m_fsm.AddState(idleState);
            m_fsm.AddState(switchState);
            m_fsm.AddState(eliminateState);
            m_fsm.AddState(fallingState);
            m_fsm.AddState(relocateState);
        }

        /// <summary>
        /// 由Scene来维护消除的先后顺序，这对于移动来说
        /// </summary>
        void AddCheckFuncAndNode(CheckTag tag, CheckDelegate checkFunc, PerformDelegate performFunc, bool shouldCheckAfterSwitch)
        {
            // Dictionary.Add throws on a repeated tag, so each tag can be registered once and
            // BuildCheckFuncs can run only once per scene; Init calls it and Reset does not.
            CheckFunc checkFuncInfo = new CheckFunc(checkFunc, performFunc, shouldCheckAfterSwitch);
            m_checkFuncs.Add(tag, checkFuncInfo);
            m_checkNodes.Add(tag, new CheckNode(tag));
        }

        /// <summary>
        /// Registers sixteen tags. The last argument marks tags whose check only runs when the node
        /// reports IsBlockSwitched: crystal, bomb, bat, injection, the three mole tags, belt and
        /// roll. Several delegates bind to SkillManager, BatManager and MoleManager methods, so
        /// those managers must already exist; Init calls InitSpecialManagers before this.
        /// </summary>
        public void BuildCheckFuncs()
        {
            AddCheckFuncAndNode(CheckTag.CrystalCheck, CheckCrystal, PerformCrystal, true);

            // SkillCheck's perform delegate belongs to SkillManager, and its check only looks at
            // whether SkillManager.SkillList is non-empty.
            AddCheckFuncAndNode(CheckTag.SkillCheck, CheckSkill, SkillManager.PerformSkill, false);

            AddCheckFuncAndNode(CheckTag.BombCheck, CheckBomb, PerformBomb, true);

            AddCheckFuncAndNode(CheckTag.BatCheck, BatManager.CheckBatMove, BatManager.PerformBatMove, true);

            AddCheckFuncAndNode(CheckTag.InjectCheck, CheckInjection, PerformInjection, true);

            AddCheckFuncAndNode(CheckTag.MoleCheck, MoleManager.CheckAutoMove, MoleManager.PerformAutoMove, true);

            AddCheckFuncAndNode(CheckTag.AutoRecoverCheck, MoleManager.CheckAutoRecover, MoleManager.PerformAutoRecover, true);

            AddCheckFuncAndNode(CheckTag.MoleAppearCheck, MoleManager.CheckMoleAppear, MoleManager.PerformMoleAppear, true);

            AddCheckFuncAndNode(CheckTag.BeltCheck, CheckBeltMove, PerformBeltMove, true);

            AddCheckFuncAndNode(CheckTag.EnergyCheck, CheckPerformEnergy, PerformEnergy, false);

            AddCheckFuncAndNode(CheckTag.RollCheck, CheckPanRoll, PerformPanRoll, true);

            AddCheckFuncAndNode(CheckTag.RelocateCheck, CheckRelocate, PerformRelocate, false);

            AddCheckFuncAndNode(CheckTag.LastBonus, CheckLastBonus, PerformLastBonus, false);

            AddCheckFuncAndNode(CheckTag.EliminateCheck, CheckEliminate, PerformEliminate, false);

            AddCheckFuncAndNode(CheckTag.FallCheck, CheckFall, PerformFall, false);

            AddCheckFuncAndNode(CheckTag.LastBonus_1, CheckLastBonus1, PerformLastBonus1, false);
        }

        /// <summary>
        /// 重置所有的节点为End
        /// </summary>
        private void ResetCheckNodesReady()
        {
            // 切换时，将所有切换后需要继续检查的标记为切换后执行的,考虑到交换时还会用到之前的信息，交换变化后，节点不会真正忙碌
            foreach (KeyValuePair<CheckTag, CheckFunc> kv in m_checkFuncs)
            {
                // Only tags registered with shouldCheckAfterSwitch are re-armed in this loop, each
                // with the swap flag stored by HandleBattleTurnEnd; the rest wait for their own
                // triggers.
                CheckTag tag = kv.Key;
                CheckFunc func = kv.Value;

                if (func.shouldCheckAfterSwitch)
                {
                    m_checkNodes[tag].SetReady(BlockSwitched);
                }
            }

            // 单独处理特殊时机的，之前的所有调料效果处理完，能量激活的要马上处理
            m_checkNodes[CheckTag.EnergyCheck].SetReady(BlockSwitched);
        }

        /// <summary>
        /// 将所有的节点变为空闲
        /// </summary>
        public void ResetCheckNode()
        {
            // Reset calls this after DOTween.KillAll, so any node changes made by completion
            // callbacks during the kill are overwritten and no tag is left Ready or InProgress.
            foreach (KeyValuePair<CheckTag, CheckNode> kv in m_checkNodes)
            {
                kv.Value.SetEnd();
            }
        }

        /// <summary>
        /// Returns true while the tag still occupies the pipeline. A Ready node runs its check; a
        /// passing check sets InProgress and calls perform, a failing one sets End. An InProgress
        /// node returns true without doing anything, and an End node returns false.
        /// </summary>
        public bool CheckTagPerform(CheckTag tag)
        {
            bool perform = false;
            CheckNode node = CheckNodes[tag];
            if (node.Status == CheckNodeStatus.Ready)
            {
                CheckFunc func = CheckFuncs[tag];

                // Tags registered with shouldCheckAfterSwitch also need node.IsBlockSwitched.
                // Example: BeltCheck is Ready but IsBlockSwitched is false, so resolveSwitch is
                // false, CheckBeltMove is never called and the node ends. EliminateCheck is
                // registered without the flag, so resolveSwitch is always true for it.
                bool resolveSwitch = (!func.shouldCheckAfterSwitch) || node.IsBlockSwitched;

                if (resolveSwitch && func.checkFunc.Invoke())
                {
                    // InProgress is set before perform runs because several perform routines
                    // (bomb, injection) end the node synchronously; such a tag still reports true
                    // for this call.
                    node.SetInProgress();
                    func.performFunc.Invoke(node);
                    perform = true;
                }
                else
                {
                    node.SetEnd();
                }
            }
            else if (node.Status == CheckNodeStatus.InProgress)
            {
                perform = true;
            }

            return perform;
        }

        /// <summary>
        /// Reached through HandleResetGame when the reset-puzzle event fires.
        /// </summary>
        public void Restart()
        {
            Reset();
        }

        /// <summary>
        /// 清理关卡，场景重置时调用
        /// </summary>
        public void ResetArrays()
        {
            // Only in-board cells are visited, matching the arrays' bounds. Pan-block images are
            // not despawned one by one here; they go with PanBlockRoot's children a few lines
            // below.
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    if (m_blockWrapperArray[i, j] != null)
                    {
                        m_blockWrapperArray[i, j].Remove();
                        m_blockWrapperArray[i, j] = null;
                    }

                    m_blockBGArray[i, j] = null;
                    m_panBlockArray[i, j] = null;
                }
            }

            // Envelope images and belt arrows are not removed, which matches InitPanBlock(true)
            // not recreating them during Reset.
            m_specialWrappers.Clear();

            GameUtility.RemoveAllChildren(moveVars.MoveBlock);
            GameUtility.RemoveAllChildren(FXManager.FrontRoot);
            GameUtility.RemoveAllChildren(PanBlockRoot);
            GameUtility.RemoveAllChildren(SpecialRoot);
        }

        /// <summary>
        /// 初始化
        /// 生成核心层数据模型
        /// </summary>
        public void Init()
        {
            m_timer = new Timer();

            // The level comes from GameManager rather than from AtStart's argument, so
            // CurrentLevelData must already be set when InitPanScene runs; m_currentLevelData
            // itself is only filled later by AtStart.
            LevelData data = Singleton<GameManager>.Instance.CurrentLevelData;

            LevelPanData levelPanData = LevelPanDataManager.Instance.GetData(data.LevelPanID);

            //生成一个核心层盘面类
            m_pan = new CoreBlockPan(levelPanData);

            // Holds the two wrappers of the swap in progress, from TrySwitchTwoWrapper until
            // CheckAfterSwitch reads them after the swap tween.
            m_switchingPair = new PuzzleBlockWrapper[2];

            m_blockWrapperArray = new PuzzleBlockWrapper[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

            m_blockBGArray = new Image[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

            m_panBlockArray = new Image[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

            // 通知功能模块
            FXManager.AtStart(this);

            // The serialized FX, skill, rage and proper managers receive this scene before the
            // core board is initialised.
            SkillManager.AtStart(this);

            RageManager.AtStart(this);

            //  调料
            ProperManager.AtStart(this);

            // Move-pan variables are only initialised for week-battle pan ids.
            if (CoreDefine.IsWeekBattle(levelPanData.Id))
            {
                moveVars.Init(levelPanData, this);
            }

            m_puzzleCounter = new PuzzleCounter(this);

            // The core board is initialised before every view builder below, since they all read
            // m_pan's arrays.
            m_pan.Init();

            // Scene层数据模型
            InitSpecialManagers();

            // Order of the builders: the mask texture, then collect spots, then pan-block images
            // with transporter markers, belts and envelopes, then one wrapper per cell and finally
            // the special wrappers.
            InitEnvelops();

            InitCollectSpot();

            // 背景方块初始化
            InitPanBlock(false);

            // 方块初始化
            InitWrappers();

            // 特殊wrapper初始化(例如金币熊)
            InitSpecialWrappers();

            // Check functions are built after InitSpecialManagers because their delegates bind to
            // the managers created there; the FSM is built last.
            BuildCheckFuncs();
            BuildFSM();

            // Set only after the first full build. InitWrappers passes !InitOK, so the first build
            // instantiates wrappers with true and every rebuild during Reset with false.
            InitOK = true;
        }

        private void TrySwitchFirst()
        {
            // Waits two frames, then turns audio off in the user settings so the automatic swap
            // plays no sound; the previous setting is captured first and restored by the timer
            // below.
            Singleton<UnityTimer>.Instance.WaitForFrame(2, delegate ()
            {
                bool oldvalue = Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen;
                Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen = false; // 进去有个交换效果，但是不能播放交换音效

                // Pair slots 2 and 3 are tried before slots 0 and 1. If neither pair is filled no
                // swap happens, but the timer below still restores audio and fires the events.
                CoreBlock[] pairs = m_pan.ValidMatchPair;
                if (pairs[2] != null && pairs[3] != null)
                {
                    TrySwitchTwoWrapper(this[pairs[2].Coord], this[pairs[3].Coord], SwitchStage.Switching);
                }
                else if (pairs[0] != null && pairs[1] != null)
                {
                    TrySwitchTwoWrapper(this[pairs[0].Coord], this[pairs[1].Coord], SwitchStage.Switching);
                }

                // After SwitchTime + 1 seconds (1.2 s with the default 0.2) the first-entry flag
                // is cleared, audio restored and the loading scene removed. The reset-puzzle event
                // is handled here by HandleResetGame, which calls Restart and rebuilds the board.
                Singleton<UnityTimer>.Instance.StartTimer(SwitchTime + 1, delegate ()
                {
                    Singleton<GameManager>.Instance.FirstInPan = false;
                    Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen = oldvalue;

                    Singleton<EventSystem>.Instance.FireDestroyLoadingSceneEvent(this, null);

                    Singleton<EventSystem>.Instance.FireResetGamePuzzleEvent(this, null);

                    Singleton<EventSystem>.Instance.FireResetGameBattleEvent(this, null);
                });
            });
        }

        /// <summary>
        /// 重置逻辑
        /// </summary>
        public void Reset()
        {
            // Pending is set before DOTween.KillAll(true) completes every tween, so completion
            // callbacks that test for Pending, such as the transporter-fall cleanup in
            // PerformFall, skip their work while the board is torn down.
            m_currentStage = PanStage.Pending;

            //清理各个数组
            ResetArrays();

            //清空移动Timer方便重新刷新,重新启动也需要这项功能
            m_timer.RemoveAllTimerEvent();

            DOTween.KillAll(true);

            // Counters and managers are cleared before the core board resets, and the check nodes
            // are forced to End afterwards, overriding whatever the completed tweens' callbacks
            // set.
            m_puzzleCounter.Reset();

            SkillManager.Reset();

            RageManager.Reset();

            ProperManager.Reset();

            //重置核心层
            m_pan.Reset();

            ResetCheckNode();

            // With isReset true, belts and envelopes are not recreated, because ResetArrays left
            // the ones already placed.
            InitPanBlock(true);

            //遍历创建数组
            InitWrappers();

            // 特殊wrapper初始化(例如金币熊)
            InitSpecialWrappers();

            //重置相关标记变量

            m_pickedWrapper = null;
            // The picked wrapper and the swap and round flags are cleared here; m_isTutorial,
            // m_blockSwitched and the chosen coordinate keep their values.
            m_isSwitch = false;
            m_roundEnd = false;

            m_beltHintSeq.Clear();
            m_currentStage = PanStage.Running;

            m_currentCombo = 0;

            // The FSM is reset only after the arrays and wrappers are rebuilt, so its states see
            // the new board.
            m_fsm.Reset();

            ProperPanMask.enabled = false;

            CanvasHighLight(false);

            // 重置时停止Boss的过场效果
            PlayBossSkillFlash(false);
        }

        private void InitPanBlock(bool isReset)
        {
            CorePanBlock panBlock = null;
            // Runs from -1 to PANWIDTH and from -1 to PANHEIGHT inclusive, so a one-cell ring
            // around the board is visited too; on a board 9 wide, i takes 11 values. Only in-board
            // cells get pan-block images, transporter markers and belts, while every coordinate
            // outside m_pan.ValidCoords, ring included, gets envelope images on the first pass
            // only.
            for (int i = -1; i <= CoreDefine.PANWIDTH; ++i)
            {
                for (int j = -1; j <= CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate tempCoord = new Coordinate(i, j);

                    // 目前的相关逻辑只针对规则范围内的，环绕区的没有对应逻辑
                    if (CoreUtility.ValidCoordinate(tempCoord))
                    {
                        panBlock = m_pan.PanBlockArray[i, j];

                        Vector3 pos = CoreUtility.CoordinateToPosition(tempCoord);

                        // Same type filter as RefreshPanBlock, so the initial images and later
                        // refreshes agree on which cells carry one.
                        if (panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Normal && panBlock.Type != PanBlockType.Wall)
                        {
                            GameObject go = Singleton<AssetManager>.Instance.LoadInstance(BlockBGName, PanBlockRoot.transform, pos, Vector3.zero, Vector3.one);
                            m_panBlockArray[i, j] = go.GetComponent<Image>();

                            RefreshPanBlock(tempCoord);
                        }

                        if (CoreDefine.IsTransporterIn(panBlock.TransporterType))
                        {
                            Singleton<AssetManager>.Instance.LoadInstance(TRANSIN, PanBlockRoot.transform, pos, Vector3.zero, Vector3.one);
                        }
                        else if (CoreDefine.IsTransporterOut(panBlock.TransporterType))
                        {
                            Singleton<AssetManager>.Instance.LoadInstance(TRANSOUT, PanBlockRoot.transform, pos, Vector3.zero, Vector3.one);
                        }

                        // Belts are only built on the first pass; a reset keeps the ones already
                        // placed.
                        if (!isReset)
                        {
                            InitBelt(tempCoord, pos);
                        }
                    }

                    // 对于不属于规则范围内的
                    if (!m_pan.ValidCoords.Contains(tempCoord) && !isReset)
                    {
                        // 创建环绕
                        InitEnvelops(tempCoord);
                    }
                }
            }
        }

        private void InitBelt(Coordinate coord, Vector3 pos)
        {
            // Only coordinates listed in the core's BlockExtraDic carry a belt piece.
            if (m_pan.BlockExtraDic.ContainsKey(coord))
            {
                BlockExtraData data = m_pan.BlockExtraDic[coord].ExtraData;

                Image img = Singleton<AssetManager>.Instance.LoadInstance(data.Prefab, ExtraRoot.transform, pos, Vector3.zero, Vector3.one).GetComponent<Image>();

                Quaternion qua = Quaternion.identity;

                // The eight ids tested in these branches get a fixed rotation and are not added to
                // m_blockExtraList, so their arrows never slide in PerformBeltMove.
                if (data.Id == 230010 || data.Id == 230008)
                {
                    qua = Quaternion.Euler(0, 0, 180);
                }
                else if (data.Id == 230005 || data.Id == 230009)
                {
                    qua = Quaternion.Euler(0, 0, 90);
                }
                else if (data.Id == 230011 || data.Id == 230007)
                {
                    qua = Quaternion.Euler(0, 0, 270);
                }
                else if (data.Id == 230006 || data.Id == 230012)
                {
                    qua = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    // Other belt pieces take their rotation from Direction: Right 0°, Up 90°, Left
                    // 180°, Down 270°; any other direction keeps the identity. Their first child
                    // is kept for the arrow slide.
                    if (data.Direction == Direction.Left)
                    {
                        qua = Quaternion.Euler(0, 0, 180);
                    }
                    else if (data.Direction == Direction.Right)
                    {
                        qua = Quaternion.Euler(0, 0, 0);
                    }
                    else if (data.Direction == Direction.Up)
                    {
                        qua = Quaternion.Euler(0, 0, 90);
                    }
                    else if (data.Direction == Direction.Down)
                    {
                        qua = Quaternion.Euler(0, 0, 270);
                    }

                    // 用来示意箭头动画
                    m_blockExtraList.Add(img.transform.GetChild(0).GetComponent<RectTransform>());
                }

                // World rotation is assigned, so the result does not depend on ExtraRoot's own
                // rotation.
                img.transform.rotation = qua;
            }
        }

        private void InitEnvelops(Coordinate coord)
        {
            // FetchEnvelopName returns comma-separated sprite names. Empty entries are skipped, so
            // "a,,b" yields two images stacked on the same cell.
            string tempStr = m_pan.FetchEnvelopName(coord.x, coord.y);
            string[] spriteNames = tempStr.Split(',');
            for (int k = 0; k < spriteNames.Length; k++)
            {
                if (!string.IsNullOrEmpty(spriteNames[k]))
                {
                    Vector3 pos = CoreUtility.CoordinateToPosition(coord);

                    // Each "Image_" prefab needs at least four children: indices 0 to 3 feed the
                    // flash, shield, boss-flash and proper-flash lists, and all four are hidden
                    // when created.
                    GameObject temp = Singleton<AssetManager>.Instance.LoadInstance("Image_" + spriteNames[k], EnvelopRoot.transform, pos, Vector3.zero, Vector3.one);
                    Image img = temp.GetComponent<Image>();

                    GameObject flashObj = img.transform.GetChild(0).gameObject;
                    flashObj.SetActive(false);
                    m_flashObjs.Add(flashObj);

                    GameObject shieldObj = img.transform.GetChild(1).gameObject;
                    shieldObj.SetActive(false);
                    m_shieldObjs.Add(shieldObj);

                    GameObject boStar = img.transform.GetChild(2).gameObject;
                    boStar.SetActive(false);
                    m_bossFlashObjs.Add(boStar);

                    GameObject ProStar = img.transform.GetChild(3).gameObject;
                    ProStar.SetActive(false);
                    m_PropersFlashObjs.Add(ProStar);
                }
            }
        }

        /// <summary>
        /// 初始化每个格子对应的wrapper
        /// </summary>
        private void InitWrappers()
        {
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    PuzzleBlockWrapper wrapper = null;

                    // Cells of type Empty or Wall get no wrapper and stay null; Normal and special
                    // pan-block cells get one built from the core block at the same index.
                    if (m_pan.PanBlockArray[i, j].Type != PanBlockType.Empty && m_pan.PanBlockArray[i, j].Type != PanBlockType.Wall)
                    {
                        BlockWrapperInitArg arg = new BlockWrapperInitArg();
                        arg.Block = m_pan.BlockArray[i, j];
                        arg.PanScene = this;

                        arg.Coord = new Coordinate(i, j);

                        // 如果是重新设置不不执行copy效果
                        wrapper = PuzzleBlockWrapper.Instantiate(arg, !InitOK);

                        m_blockWrapperArray[i, j] = wrapper;
                    }
                }
            }
        }

        /// <summary>
        /// 特殊wrapper初始化
        /// </summary>
        private void InitSpecialWrappers()
        {
            // One view per core special block; each is initialised from its block and then
            // positions itself through Place.
            for (int i = 0; i < m_pan.SpecialBlocks.Count; ++i)
            {
                PuzzleSpecialBlock wrapper = Singleton<AssetManager>.Instance.LoadInstance(SpecialWrapperName, SpecialRoot.transform, Vector3.zero, Vector3.zero, Vector3.one).GetComponent<PuzzleSpecialBlock>();

                wrapper.Init(m_pan.SpecialBlocks[i]);

                wrapper.Place();

                m_specialWrappers.Add(wrapper);
            }
        }

        /// <summary>
        /// 初始化特殊管理模块
        /// </summary>
        private void InitSpecialManagers()
        {
            // New instances replace whatever the fields held. Init creates them before the view
            // builders and before BuildCheckFuncs binds delegates to them.
            MoleManager = new PuzzleMoleManager(this);
            InjectManager = new PuzzleInjectManager(this);
            EnergyManager = new PuzzleEnergyManager(this);
            ShieldManager = new PuzzleShieldManager(this);
            PanRollManager = new PuzzlePanRollManager(this);
            BatManager = new PuzzleBatManager(this);
            JuiceManager = new PuzzleJuiceManager(this);
        }

        private void InitObjectiveTarget()
        {
            m_objectiveTarget.Clear();
        }

        private void InitCollectSpot()
        {
            // Each collect spot gets an effect at the position of the cell one step lower in y,
            // raised by 0.3 of a cell: spot (4, 0) uses the position of (4, -1) plus 0.3 ×
            // BLOCKLENTH on y.
            for (int i = 0; i < m_pan.PanConfig.CollectSpots.Count; i++)
            {
                Vector3 itemPos = CoreUtility.CoordinateToPosition(m_pan.PanConfig.CollectSpots[i] + new Coordinate(0, -1));

                itemPos += new Vector3(0, 0.3f * CoreDefine.BLOCKLENTH, 0);

                Singleton<AssetManager>.Instance.LoadInstance("FX_Frisbee_Collectspot", EnvelopRoot.transform, itemPos, Vector3.zero, Vector3.one);
            }
        }

        /// <summary>
        /// 构建大图遮罩
        /// </summary>
        private void InitEnvelops()
        {
            // Texture2D.GetPixels needs these textures to be readable. The transparent sprite must
            // hold at least BLOCKLENTH × BLOCKLENTH pixels, because its whole pixel array is
            // copied into one cell block by SetPixels.
            Texture2D sprite0 = SpriteUtility.GetSprite("Transparent").texture;

            Texture2D sprite1 = SpriteUtility.GetSprite("PanBlock_BG_0").texture;

            Texture2D sprite2 = SpriteUtility.GetSprite("PanBlock_BG_1").texture;

            Color[] colors0 = sprite0.GetPixels();

            Color[] colors1 = sprite1.GetPixels(0, 0, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH);

            Color[] colors2 = sprite2.GetPixels(0, 0, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH);

            // One BLOCKLENTH square of texels per cell, so the mask matches the board grid pixel
            // for pixel.
            Texture2D texturePanel = new Texture2D(CoreDefine.BLOCKLENTH * CoreDefine.PANWIDTH, CoreDefine.BLOCKLENTH * CoreDefine.PANHEIGHT, TextureFormat.RGBA32, false);

            // 处理有格子的位置
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    if (CoreUtility.ValidCoordinate(coord))
                    {
                        CorePanBlock block = m_pan.PanBlockArray[coord.x, coord.y];

                        if (block.Type != PanBlockType.Empty && block.Type != PanBlockType.Wall)
                        {
                            // Checkerboard: an even x + y takes PanBlock_BG_0 and an odd one
                            // PanBlock_BG_1; cell (2, 3) sums to 5 and receives BG_1 pixels at
                            // (2·L, 3·L).
                            bool isA = ((coord.x + coord.y) % 2 == 0);

                            string spriteName = (isA ? "PanBlock_BG_0" : "PanBlock_BG_1");

                            int posX = coord.x * CoreDefine.BLOCKLENTH;
                            int posY = coord.y * CoreDefine.BLOCKLENTH;

                            texturePanel.SetPixels(posX, posY, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, isA ? colors1 : colors2);

                            string pre = "Pre_" + spriteName;

                            // A matching "Pre_" prefab is also placed under the move pan at the
                            // same pixel position for every playable cell.
                            Singleton<AssetManager>.Instance.LoadInstance(pre, moveVars.MovePan, new Vector3(posX, posY), Vector3.zero, Vector3.one);
                        }
                        else
                        {
                            // Empty and Wall cells get the transparent block, leaving holes in the
                            // mask where no cell is drawn.
                            texturePanel.SetPixels(coord.x * CoreDefine.BLOCKLENTH, coord.y * CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH, colors0);
                        }
                    }

                    texturePanel.Apply();
                }
            }

            // Pivot at the centre and 100 pixels per unit; all three masks share this one sprite
            // when they receive it.
            Sprite sprite = Sprite.Create(texturePanel, new Rect(0, 0, texturePanel.width, texturePanel.height), new Vector2(0.5f, 0.5f), 100);

            PanMask.sprite = sprite;

            if (moveVars.IsWeekBattle)
            {
                PanRootMask.sprite = sprite;
                PanBGMask.sprite = sprite;
            }
        }

        /// <summary>
        /// 表现层交换Wrapper，数组变更。
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="stage"></param>
        public void TrySwitchTwoWrapper(PuzzleBlockWrapper from, PuzzleBlockWrapper to, SwitchStage stage)
        {
            // 放回队列里，用于结束后回调
            m_switchingPair[0] = from;
            // The core blocks are swapped right after this, and both checks below (proper swap and
            // switch-then-match) run on the swapped core board. CheckAfterSwitch reads this pair
            // when the tween ends, so it must stay untouched until then.
            m_switchingPair[1] = to;

            // 核心层
            m_pan.SwitchTwoBlock(from.Block, to.Block);

            // Scene， 两个调料判断之前盘面特殊状态
            bool isProperSwitch = ProperManager.IsSwitchProper();

            // 核心能力，强制+交换
            bool canMatch = m_pan.CanSwitchThenMatch(from.Block, to.Block);

            // 盘面判断 需要判断是否需要还原, 确保显示层放在最前面
            from.transform.SetAsLastSibling();

            // 当前盘面交换是否应该执行
            bool canSwitch = isProperSwitch || canMatch;

            // 不可交换。需要还原。
            if (!canSwitch)
            {
                // 瞬间还原
                Sequence sequence = DOTween.Sequence();

                // 瞬间交换，回调消除
                var changeSequence1 = from.transform.DOLocalMove(to.transform.localPosition, SwitchTime).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);

                // SetLoops(2, Yoyo) plays each move there and back, so a rejected swap lasts 2 ×
                // SwitchTime (0.4 s by default) and ends where it began; only then does
                // CheckAfterSwitch swap the core blocks back.
                var changeSequence2 = to.transform.DOLocalMove(from.transform.localPosition, SwitchTime).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);

                sequence.Insert(0f, changeSequence1);

                sequence.Insert(0f, changeSequence2);

                Singleton<AudioManager>.Instance.Play(AudioType.Audio_SwitchError);

                // The fail effect and sound start immediately, at the same moment as the
                // there-and-back tween.
                FXManager.PlaySwitchFailFX(from.Block.Coord, to.Block.Coord);

                sequence.OnComplete(() =>
                {
                    CheckAfterSwitch(!canSwitch, canMatch);
                });
            }
            else
            {
                // Accepted swaps move both wrappers once over SwitchTime. Their array slots are
                // only rewritten inside CheckAfterSwitch through PlaceTwoWrapper.
                Callback switchCallback = delegate ()
                {
                    Sequence sequence = DOTween.Sequence();

                    // 瞬间交换，回调消除
                    var changeSequence1 = from.transform.DOLocalMove(to.transform.localPosition, SwitchTime).SetEase(Ease.Linear);

                    var changeSequence2 = to.transform.DOLocalMove(from.transform.localPosition, SwitchTime).SetEase(Ease.Linear);

                    sequence.Insert(0f, changeSequence1);

                    sequence.Insert(0f, changeSequence2);

                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_SwitchSuccess);

                    sequence.OnComplete(() =>
                    {
                        CheckAfterSwitch(!canSwitch, canMatch);

                    });
                };

                // For a forced swap the effect plays first and the wrapper move starts after the
                // effect's EliTime. The arguments are passed as (to, from), so the effect object
                // flies from the target cell to the picked cell.
                if (isProperSwitch)
                {
                    PlayForceSwitchFX(to, from, switchCallback);
                }
                else
                {
                    switchCallback.Invoke();
                }
            }

            // Only a natural matching swap without a forced-swap proper counts as a move: it sets
            // IsSwitch and, in move-limited levels, deducts one move and refreshes the limit UI.
            if (canMatch && !isProperSwitch)
            {
                // 标记为交换状态
                IsSwitch = true;

                if (m_currentLevelData.LimitType == LimitType.move)
                {
                    RefreshLimitArg arg = new RefreshLimitArg();
                    arg.count = -1; arg.type = AddType.Move;
                    Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, arg);
                    Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
                }
            }

            // 消除和道具状态会有特殊的处理移动
            BlockSwitchArg switchArg = new BlockSwitchArg();
            // The block-switch event fires for every attempt, rejected ones included, with the
            // coordinates the blocks hold after the core swap.
            switchArg.fromCoord = from.Block.Coord;
            switchArg.toCoord = to.Block.Coord;
            Singleton<EventSystem>.Instance.FireBlockSwitchEvent(this, switchArg);
        }

        private void PlayForceSwitchFX(PuzzleBlockWrapper from, PuzzleBlockWrapper to, Callback startCallback)
        {
            // Effect data entry 79 supplies the wait before the swap itself starts.
            BlockEffectData pEffectData = BlockEffectDataManager.Instance.GetData(79);
            float Delaytime = pEffectData.EliTime;
            Coordinate FromCoord = from.Block.Coord;
            Coordinate ToCoord = to.Block.Coord;

            Vector3 fromVector3 = CoordinateToWorldPosition(FromCoord);
            Vector3 toVector3 = CoordinateToWorldPosition(ToCoord);
            GameObject switchObj = Singleton<AssetManager>.Instance.LoadInstance("FX_Tool_Switch", FXManager.FrontRoot.transform, fromVector3, Vector3.zero, Vector3.one);
            // Timeline: wait EliTime, start the wrapper swap, move the effect over SwitchTime,
            // then fade it over 0.25 s; with the default SwitchTime the effect object lives
            // EliTime + 0.45 s.
            Sequence seq = DOTween.Sequence();
            seq.SetDelay(Delaytime);
            seq.AppendCallback(delegate ()
            {
                startCallback.Invoke();
            });
            var tween1 = switchObj.transform.DOMove(toVector3, SwitchTime).SetEase(Ease.Linear);
            var tween2 = switchObj.GetComponent<CanvasGroup>().DOFade(0f, 0.25f);
            seq.Append(tween1);
            seq.Append(tween2);
            // Alpha is restored before despawning, so the instance is opaque the next time it is
            // spawned.
            seq.OnComplete(delegate ()
            {
                switchObj.GetComponent<CanvasGroup>().alpha = 1f;
                Singleton<AssetManager>.Instance.DeSpawn(switchObj);
            });
        }

        /// <summary>
        /// 交换后的效果检查
        /// </summary>
        /// <param name="needReverse">是否需要还原，主要处理之前交换了又反悔</param>
        public void CheckAfterSwitch(bool needReverse, bool canMatch)
        {
            // A rejected swap puts the core blocks back, then PerformBeforeIdle chooses between
            // Idle, an automatic relocation and the fail panel.
            if (needReverse)
            {
                m_pan.SwitchTwoBlock(m_switchingPair[0].Block, m_switchingPair[1].Block);
                PerformBeforeIdle();
                return;
            }

            // True only while a proper is armed and it is the forced-swap type.
            bool inProperForceSwitch = (ProperManager.InProperReady && ProperManager.ProperType == BlockProperType.ForceSwitch);

            CoreExplodeData data0 = m_switchingPair[0].Block.Data.ExplodeData;

            CoreExplodeData data1 = m_switchingPair[1].Block.Data.ExplodeData;

            // True when either block clears by colour or clears the whole board.
            bool switchSpecial = (data0.ExplodeType == FindBlockMethods.SameColor || data1.ExplodeType == FindBlockMethods.SameColor ||
                data0.ExplodeType == FindBlockMethods.AllBlocks || data1.ExplodeType == FindBlockMethods.AllBlocks);

            // True when both blocks have an explode type other than None and Self, that is, when
            // two special blocks are swapped together.
            bool switchHorLine = (data0.ExplodeType != FindBlockMethods.None && data0.ExplodeType != FindBlockMethods.Self
                && data1.ExplodeType != FindBlockMethods.None && data1.ExplodeType != FindBlockMethods.Self);

            // The forced path is taken when a forced-swap proper is armed and the swap makes no
            // natural match or involves special blocks. A forced swap of two plain blocks that
            // does match follows the ordinary branches below.
            bool forceCheck = (inProperForceSwitch && (!canMatch || switchSpecial || switchHorLine));

            if (forceCheck)
            {
                // PlaceTwoWrapper writes each wrapper at its block's new coordinate, completing in
                // the view array the swap the core already made.
                PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                
                // 交换后积分处理
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
            }
            else if (switchSpecial)
            {
                PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);
                // The first block is the colour clearer only when its type is SameColor; in every
                // other case the second block fills that role and the first becomes the other
                // block.
                CoreBlock colorClearBlock = null; CoreBlock otherBlock = null;
                if (data0.ExplodeType == FindBlockMethods.SameColor)
                {
                    colorClearBlock = m_switchingPair[0].Block;
                    otherBlock = m_switchingPair[1].Block;
                }
                else
                {
                    colorClearBlock = m_switchingPair[1].Block;
                    otherBlock = m_switchingPair[0].Block;
                }

                CoreMatchListUnit unit = new CoreMatchListUnit(colorClearBlock, otherBlock, TriggerType.SwitchMatch);

                m_pan.AddMatchedUnit(unit);
            }
            else if (switchHorLine)
            {
                PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);

                CoreMatchListUnit unit = new CoreMatchListUnit(m_switchingPair[0].Block, m_switchingPair[1].Block, TriggerType.SwitchMatch);

                m_pan.AddMatchedUnit(unit);
            }
            // 特殊的交换判断，
            else 
            {
                // Neither block is special: each cell is checked for a match on its own, and both
                // units are queued, even one without a match, as soon as either matched. When
                // neither matched the wrappers are not placed.
                CoreMatchListUnit unit0 = m_pan.CheckMatchSingle(m_switchingPair[0].Block.Coord);
                CoreMatchListUnit unit1 = m_pan.CheckMatchSingle(m_switchingPair[1].Block.Coord);

                // 两个里面至少有一个消除
                if (unit0.Method != MatchMethod.None || unit1.Method != MatchMethod.None)
                {
                    PlaceTwoWrapper(m_switchingPair[0], m_switchingPair[1]);

                    m_pan.AddMatchedUnit(unit0);
                    m_pan.AddMatchedUnit(unit1);
                }
            }

            // 特殊情况，状态重置
            if (inProperForceSwitch)
            {
                // The forced-swap proper is ended whichever branch ran above.
                ProperManager.SwitchEnd();
            }

            // canMatch comes from CanSwitchThenMatch in TrySwitchTwoWrapper. A natural match that
            // did not take the forced path goes straight to Eliminate; everything else goes to
            // Lock.
            if (canMatch && !forceCheck)
            {
                m_fsm.PerformTransition(new PSToEliminateTransition(), this);
                return;
            }

            // A forced swap that clears nothing brings no battle turn: the board goes back to the player.
            if (forceCheck && !CheckEliminate())
            {
                (m_fsm.CurrentState.GetNextState(new PSToLockTransition()) as PSLock).BackToPlayer = true;
            }

            // Lock is entered after the optional BackToPlayer flag has been set on the Lock state.
            m_fsm.PerformTransition(new PSToLockTransition(), this);
        }

        /// <summary>
        /// 数组交换两个Wrapper
        /// </summary>
        /// <param name="wrapper1"></param>
        /// <param name="wrapper2"></param>
        public void SwitchTwoWrapper(PuzzleBlockWrapper wrapper1, PuzzleBlockWrapper wrapper2)
        {
            // Each wrapper is written to the other one's block coordinate, so this expects the
            // blocks to still hold their pre-swap coordinates. A null argument only logs and
            // leaves the array as it was.
            if (wrapper1 != null && wrapper2 != null)
            {
                Coordinate coord1 = wrapper2.Block.Coord;

                Coordinate coord2 = wrapper1.Block.Coord;

                // 移动表现层数组
                this[coord1] = wrapper1;

                this[coord2] = wrapper2;
            }
            else
            {
                Debug.Log("Try to swith with empty block");
            }
        }

        /// <summary>
        /// 依照coordinate,放置wrapper
        /// </summary>
        public void PlaceTwoWrapper(PuzzleBlockWrapper wrapper1, PuzzleBlockWrapper wrapper2)
        {
            // Unlike SwitchTwoWrapper, each wrapper goes to its own block's current coordinate,
            // which is the right order once the core has already swapped.
            Coordinate coord1 = wrapper1.Block.Coord;

            Coordinate coord2 = wrapper2.Block.Coord;

            // 移动表现层数组
            this[coord1] = wrapper1;

            this[coord2] = wrapper2;
        }

        #region Check

        /// <summary>
        /// 检查是否有水晶爆炸
        /// </summary>
        /// <returns></returns>
        bool CheckCrystal()
        {
            return m_pan.CrystalManager.CheckCrystal();
        }

        /// <summary>
        /// 检查炮弹是否要爆炸
        /// </summary>
        /// <returns></returns>
        bool CheckBomb()
        {
            return m_pan.CheckBomb();
        }

        /// <summary>
        /// 检查是否有Injection要移动
        /// </summary>
        /// <returns></returns>
        bool CheckInjection()
        {
            return m_pan.InjectManager.CheckInjection();
        }

        /// <summary>
        /// 检查是否有传送带要移动
        /// </summary>
        /// <returns></returns>
        bool CheckBeltMove()
        {
            return m_pan.CheckBeltMove();
        }

        /// <summary>
        /// 检查是否有能量块要转换
        /// </summary>
        /// <returns></returns>
        bool CheckPerformEnergy()
        {
            return m_pan.EnergyManager.CheckPerformEnergy();
        }

        /// <summary>
        /// 检查是否有翻转
        /// </summary>
        /// <returns></returns>
        bool CheckPanRoll()
        {
            return m_pan.PanRollManager.CheckPanRoll();
        }

        /// <summary>
        /// 检查是否有可行移动
        /// </summary>
        /// <returns></returns>
        bool CheckRelocate()
        {
            // True when the core finds no valid move, which makes RelocateCheck run
            // PerformRelocate.
            return !m_pan.CheckValidMove();
        }

        /// <summary>
        /// 在交换后的结果中是否需要执行掉落
        /// </summary>
        /// <returns></returns>
        public bool CheckFall()
        {
            // Reads the node's own status. Through CheckTagPerform it is only called while the
            // node is Ready, so there it always returns true and the node itself acts as the flag;
            // CheckLastBonus and CheckLastBonus1 work the same way.
            return m_checkNodes[CheckTag.FallCheck].Status == CheckNodeStatus.Ready;
        }

        /// <summary>
        /// 在交换后的结果中是否需要执行消除
        /// </summary>
        /// <returns></returns>
        public bool CheckEliminate()
        {
            // True while the core reports elimination not yet finished; CheckAfterSwitch also
            // calls it directly to decide BackToPlayer.
            return !m_pan.CheckEliminateEnd();
        }

        /// <summary>
        /// 检查是否进入
        /// </summary>
        /// <returns></returns>
        public bool CheckLastBonus()
        {
            return m_checkNodes[CheckTag.LastBonus].Status == CheckNodeStatus.Ready;
        }

        /// <summary>
        /// 结束阶段，通知最后bonus结束
        /// </summary>
        public void EnterEnd()
        {
            // Stage End stops the Running-only logic (swaps, rage, add effects, EndFalling) before
            // the end-of-last-bonus event goes out.
            m_currentStage = PanStage.End;

            EndLastBonusArg arg = new EndLastBonusArg();
            Singleton<EventSystem>.Instance.FireEndLastBonusEvent(this, arg);
        }

        /// <summary>
        /// 最后reward前的动画
        /// </summary>
        /// <returns></returns>
        public bool CheckLastBonus1()
        {
            return m_checkNodes[CheckTag.LastBonus_1].Status == CheckNodeStatus.Ready;
        }

        /// <summary>
        /// 检查是否有技能要执行
        /// </summary>
        /// <returns></returns>
        public bool CheckSkill()
        {
            // True whenever SkillManager holds a pending skill; the list is filled through
            // HandleSkillToPanEvent.
            return SkillManager.SkillList.Count != 0;
        }
        #endregion

        #region BlockAction
        public void PerformIdle()
        {
            // During a tutorial the idle hints stay off until HandlerTutorialEnd starts them.
            if (!m_isTutorial)
            {
                StartCheckHint();
            }
        }

        public void PerformBeforeIdle()
        {
            PelviRio.GameDebug.Log("change to idle");

            // 如果之前有效果，应该取消
            ProperManager.CurrentState = null;

            // A valid move returns the board to Idle. Otherwise the core tries to relocate, and
            // success marks the relocation as automatic so PerformRelocate shows the no-move
            // banner first. If relocation is impossible the fail panel opens.
            if (m_pan.CheckValidMove())
            {
                m_fsm.PerformTransition(new PSToIdleTransition(), this);
            }
            else if (m_pan.Relocate())
            {
                m_isAutoRelocate = true;
                m_fsm.PerformTransition(new PSToRelocateTransition(), this);
            }
            else
            {
                ShowGameEndArg arg = new ShowGameEndArg();
                arg.data = Singleton<GameManager>.Instance.CurrentLevelData;
                arg.type = GameEndType.Fail;
                Singleton<GameUIManager>.Instance.OpenGameEndPanel(arg, null);
            }
        }

        public void PerformLastBonus(CheckNode node)
        {
            // The stage becomes LastBonus_1, and the node stays InProgress until the banner has
            // left the screen.
            m_currentStage = PanStage.LastBonus_1;

            GameObject lastBonusObj = Singleton<AssetManager>.Instance.LoadInstance(LASTBONUS, HUDRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);

            RectTransform rect = lastBonusObj.transform.GetComponent<RectTransform>();

            // Half the banner's height; endPos lies that far below the bottom screen edge.
            float height = rect.sizeDelta.y / 2;

            Vector2 stayPos = new Vector2(Screen.width / 2, Screen.height / 2);
            stayPos = PanCamera.ScreenToWorldPoint(stayPos);

            Vector2 endPos = new Vector2(Screen.width / 2, -height);
            endPos = PanCamera.ScreenToWorldPoint(endPos);

            lastBonusObj.SetActive(false);

            // Every wrapper on a playable cell plays the happy emotion while the banner is shown.
            for (int i = 0; i < m_pan.ValidCoords.Count; i++)
            {
                Coordinate coord = m_pan.ValidCoords[i];

                PuzzleBlockWrapper wrapper = m_blockWrapperArray[coord.x, coord.y];

                if (wrapper != null)
                {
                    wrapper.PlayEmotion(EmotionType.Emotion_Happy);
                }
            }

            Sequence seq = DOTween.Sequence();

            // The sequence's own 1-second delay keeps the banner hidden; OnStart fires after that
            // delay and shows it at the screen centre at full scale.
            seq.Append(null).SetDelay(1).OnStart(delegate ()
            {
                lastBonusObj.SetActive(true);

                lastBonusObj.transform.localScale = Vector3.one;

                lastBonusObj.transform.position = stayPos;

            });

            // After a further 1 s hold the banner drops over 0.5 s with InBack; then the node ends
            // and the banner is despawned, about 2.5 s after the call.
            seq.Append(lastBonusObj.transform.DOMove(endPos, 0.5f).SetDelay(1f).SetEase(Ease.InBack).OnComplete(delegate ()
            {
                node.SetEnd();

                Singleton<AssetManager>.Instance.DeSpawn(lastBonusObj);
            }));

            seq.Play();

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_MasterBonus);
        }

        public void PerformInjection(CheckNode node)
        {
            // 数组调整
            for (int i = 0; i < m_pan.InjectManager.InjectedBlocks.Count; ++i)
            {
                // The arrays are refreshed first, so the lookups in the next loop return the
                // regenerated wrappers.
                RefreshCoordinate(m_pan.InjectManager.InjectedBlocks[i].Coord);
            }

            // 动画表现
            for (int i = 0; i < m_pan.InjectManager.InjectedBlocks.Count; i++)
            {
                PuzzleBlockWrapper wrapper = this[m_pan.InjectManager.InjectedBlocks[i].Coord];

                InjectManager.PlayInjectDestinationAnimation(wrapper);
            }

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_BlackAppear);

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_BlackGenerate);

            // The injected list is cleared and the node ended at once; the destination animations
            // play without holding the pipeline.
            m_pan.InjectManager.Clear();

            node.SetEnd();
        }

        public void PerformShieldEffect(CoreBlockCounter counter)
        {
            ShieldManager.CheckPlayShieldEffect(counter);
        }

        public void PerformCrystal(CheckNode node)
        {
            float blendTime = .5f;
            // The core converts every crystal first; the loop then finds crystal wrappers by the
            // updated block ids.
            m_pan.CrystalManager.HandlerAllCrystal();

            Sequence crystalSeq = DOTween.Sequence();

            foreach (PuzzleBlockWrapper wrapper in m_blockWrapperArray)
            {
                if (wrapper != null && wrapper.Block != null)
                {
                    CoreBlock block = wrapper.Block;

                    if (CoreDefine.IsCrystal(block.ID))
                    {
                        Coordinate coord = block.Coord;

                        wrapper.RemoveAnimator(true);

                        Sequence seq = DOTween.Sequence();

                        // Each crystal fades to 0.2 over 0.5 s, swaps its view through
                        // RefreshBlock at the low point, and fades back over 0.5 s. All are
                        // inserted at time 0, so the node ends after about 1 s whatever the number
                        // of crystals.
                        seq.Append(wrapper.Image.DOFade(0.2f, blendTime).OnComplete(delegate ()
                        {
                            RefreshBlock(coord);

                        }));

                        seq.Append(wrapper.Image.DOFade(1f, blendTime).OnComplete(delegate ()
                        {
                        }));

                        crystalSeq.Insert(0f, seq);

                        FXManager.PlayCrystalSwitchFX(block.Coord);
                    }
                }
            }

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_CrystalVary);

            crystalSeq.OnComplete(delegate ()
            {
                node.SetEnd();
            });
        }

        public void PerformBeltMove(CheckNode node)
        {
            // Elimination is held off while the belt moves and is re-armed, together with
            // FallCheck, when the move ends.
            m_checkNodes[CheckTag.EliminateCheck].SetEnd();

            m_pan.BeltManager.PerformBeltMove();

            Sequence seq = DOTween.Sequence();

            for (int i = 0; i < m_pan.BeltManager.Circle.Count; i++)
            {
                Dictionary<Coordinate, CoreBlockExtra> dic = m_pan.BeltManager.Circle[i];

                foreach (KeyValuePair<Coordinate, CoreBlockExtra> kv in dic)
                {
                    Coordinate coord = kv.Key;

                    CoreBlockExtra extra = kv.Value;

                    Coordinate nextCoord = extra.NextCoord;

                    // Each belt cell's wrapper slides to the next cell over BeltMoveTime and only
                    // then is written into the array at nextCoord. An empty belt cell schedules a
                    // null write at the same moment, so the destination is cleared when nothing
                    // arrives there.
                    PuzzleBlockWrapper wrapper = this[coord];

                    Vector3 pos = CoreUtility.CoordinateToPosition(nextCoord);

                    // 表现层刷新
                    if (wrapper != null)
                    {
                        var tween = wrapper.transform.DOLocalMove(pos, BeltMoveTime).OnComplete(delegate ()
                            {
                                PlaceWrapper(wrapper, nextCoord);
                            });

                        seq.Insert(0f, tween);
                    }
                    else
                    {
                        Sequence tempSeq = DOTween.Sequence();

                        tempSeq.SetDelay(BeltMoveTime).OnComplete(delegate ()
                        {
                            PlaceWrapper(null, nextCoord);
                        });

                        seq.Insert(0f, tempSeq);
                    }
                }
            }

            for (int i = 0; i < m_blockExtraList.Count; i++)
            {
                RectTransform trans = m_blockExtraList[i];

                // Arrows slide from -106.5 to -35.5, a 71-unit step, and snap back to -106.5 when
                // the tween ends.
                trans.DOAnchorPosX(-35.5f, BeltMoveTime).OnComplete(delegate ()
                {
                    trans.anchoredPosition = new Vector2(-106.5f, 0);
                });
            }

            // All cell moves are inserted at time 0, so this fires once after BeltMoveTime and
            // re-arms elimination and falling for the new layout.
            seq.OnComplete(delegate ()
            {
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
                m_checkNodes[CheckTag.FallCheck].SetReady(BlockSwitched);
                node.SetEnd();

                Debug.Log("belt move end !");
            });

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_BeltMove);
        }

        public void PerformPanRoll(CheckNode node)
        {
            // When the roll is due, the core flips the blocks, both layers of each affected cell
            // are refreshed, both roll animations play, and elimination and falling are re-armed.
            if (m_pan.PanRollManager.CheckShouldPerformPanRoll())
            {
                m_pan.PanRollManager.RollToOtherSide();

                for (int i = 0; i < m_pan.PanRollManager.RollBlockList.Count; ++i)
                {
                    PanRollBlock block = m_pan.PanRollManager.RollBlockList[i];
                    Coordinate coord = block.PanBlock.Coord;

                    RefreshBlock(coord);
                    RefreshPanBlock(coord);
                    PanRollManager.PlayPanRollAction(coord);
                    PanRollManager.PlayWrapperAction(coord);
                }

                Singleton<AudioManager>.Instance.Play(AudioType.Audio_OverTurn);

                // 翻面后积分处理
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
                m_checkNodes[CheckTag.FallCheck].SetReady(BlockSwitched);
            }
            else
            {
                for (int i = 0; i < m_pan.PanRollManager.RollBlockList.Count; ++i)
                {
                    PanRollBlock block = m_pan.PanRollManager.RollBlockList[i];

                    Coordinate coord = block.PanBlock.Coord;

                    // Otherwise only a countdown hint plays on each roll cell, showing CurrentCD -
                    // 1.
                    PanRollManager.PlayPanRollHintAction(coord, m_pan.PanRollManager.CurrentCD - 1);
                }

                Singleton<AudioManager>.Instance.Play(AudioType.Audio_BlankHint);
            }

            // In both cases the node ends after a fixed 0.6 s and EnergyCheck is re-armed.
            m_timer.AddTimerEvent(0.6f, delegate ()
            {
                node.SetEnd();

                // 翻转前如果有调料的话会触发该效果都需要判断，翻转后都需要再触发
                m_checkNodes[CheckTag.EnergyCheck].SetReady(BlockSwitched);
            });
        }

        public void PerformBomb(CheckNode node)
        {
            bool needBoom = false;
            for (int i = 0; i < m_pan.BombBlocks.Count; ++i)
            {
                // Any bomb at LifeCD 0 or below fails the level. Every bomb wrapper is refreshed
                // regardless, so its countdown shows the new value.
                if (m_pan.BombBlocks[i].Data.TurnData.LifeCD <= 0)
                {
                    needBoom = true;
                }

                // 刷新Wrapper，时间减少
                PuzzleBlockWrapper wrapper = this[m_pan.BombBlocks[i].Coord];

                if (wrapper == null)
                {
                    Debug.LogError("Bomb wrapper can't be null");
                }
                else
                {
                    wrapper.Refresh();
                }
            }

            if (needBoom)
            {
                m_battleMain.PerformTransition(new BattleToLevelFailedTransition(),m_battleMain);

                Singleton<AudioManager>.Instance.Play(AudioType.Audio_BombExplode);
            }

            // The node ends immediately, even when the level has just failed.
            node.SetEnd();
        }

        public void PerformRelocate(CheckNode node)
        {
            Sequence seq = DOTween.Sequence();

            // An automatic relocation (flagged by PerformBeforeIdle) shows the no-move banner for
            // 1 s before the black hole appears; any other relocation waits only 0.1 s. The flag
            // is cleared so the next one takes the short path.
            if (ISAutoRelocate)
            {
                NoPossibleMove.SetActive(true);

                Sequence LinkSeq = DOTween.Sequence();

                LinkSeq.AppendInterval(1).OnComplete(delegate ()
                {
                    NoPossibleMove.SetActive(false);
                    BlackHole.SetActive(true);
                });

                seq.Append(LinkSeq);

                ISAutoRelocate = false;
            }
            else
            {
                Sequence showHoleDelay = DOTween.Sequence();

                showHoleDelay.AppendInterval(0.1f).OnComplete(delegate ()
                {
                    BlackHole.SetActive(true);
                });

                seq.Append(showHoleDelay);
            }

            for (int i = 0; i < m_pan.ValidCoords.Count; ++i)
            {
                Coordinate coord = m_pan.ValidCoords[i];

                CoreBlock destBlock = m_pan.GetRelocatedBlock(coord);

                // Wrappers of relocating blocks fly to the hole over 1 s while shrinking to zero
                // from 0.1 s on. Only the first is appended, the rest joined, so they all move
                // together.
                if (destBlock != null)
                {
                    Sequence mSeq = DOTween.Sequence();

                    Tweener t1 = this[coord].transform.DOMove(BlackHole.transform.position, 1f);

                    Tweener t2 = this[coord].transform.DOScale(Vector3.zero, 0.1f);

                    mSeq.Append(t1).Insert(0.1f, t2);

                    if (i == 0)
                    {
                        seq.Append(mSeq);
                    }
                    else
                    {
                        seq.Join(mSeq);
                    }
                }
            }

            // 刷新Wrapper数组 (赋值全部)
            PuzzleBlockWrapper[,] tempArray = new PuzzleBlockWrapper[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    CoreBlock destBlock = m_pan.GetRelocatedBlock(coord);
                    CoreBlock fromBlock = m_pan[coord];

                    // Each cell takes the wrapper of the block relocating into it, looked up at
                    // that block's coordinate, else the wrapper of the block already there. The
                    // lookup uses coordinates as they stand before ApplyRelocateArray is called.
                    if (destBlock != null)
                    {
                        tempArray[coord.x, coord.y] = this[destBlock.Coord];
                    }
                    else if (fromBlock != null)
                    {
                        tempArray[coord.x, coord.y] = this[fromBlock.Coord];
                    }
                    else
                    {
                        tempArray[coord.x, coord.y] = null;
                    }
                }
            }
            // The whole array is replaced at once, so no wrapper is read from a slot that has
            // already been overwritten.
            m_blockWrapperArray = tempArray;

            m_pan.ApplyRelocateArray();

            bool first = true;

            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);

                    CoreBlock block = m_pan[coord];

                    // After the core applies the layout, every relocatable cell's wrapper grows
                    // back to full scale and moves to its cell over 1 s, all joined into the same
                    // step.
                    if (block != null && m_pan.CanRelocate(coord))
                    {
                        PuzzleBlockWrapper wrapper = this[coord];

                        Sequence mSeq = DOTween.Sequence();

                        Tweener t0 = wrapper.transform.DOScale(Vector3.one, 0.1f);

                        var tween = wrapper.transform.DOLocalMove(CoreUtility.CoordinateToPosition(coord), 1f);

                        mSeq.Append(t0).Join(tween);

                        if (first)
                        {
                            first = false;
                            seq.Append(mSeq);
                        }
                        else
                        {
                            seq.Join(mSeq);
                        }
                    }
                }
            }

            // On completion the hole hides, the proper manager is told the relocation ended, and
            // EliminateCheck is re-armed for any matches the new layout produced.
            seq.Play().OnComplete(delegate ()
            {
                BlackHole.SetActive(false);

                // 特殊处理
                ProperManager.RelocateEnd();

                node.SetEnd();
                m_checkNodes[CheckTag.EliminateCheck].SetReady(BlockSwitched);
            });
        }

        // 能量块要有主动发起的过程 才能执行逻辑处理
        public void PerformEnergy(CheckNode node)
        {
            m_pan.EnergyManager.PerformEnergy();

            // Cells of every block in EnergyDic are refreshed to show the converted blocks.
            foreach (KeyValuePair<CoreBlock, bool> kv in m_pan.EnergyManager.EnergyDic)
            {
                RefreshCoordinate(kv.Key.Coord);
            }

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_EnergyAttack);

            // Damage uses the level's EnergyDamage and fires after the scene EnergyManager's
            // attack time; the node stays InProgress until then.
            m_timer.AddTimerEvent(EnergyManager.m_energyAttackTime, delegate ()
            {
                DamageToEnemyEventArg arg = new DamageToEnemyEventArg();
                arg.Damage = m_currentLevelData.EnergyDamage;
                Singleton<EventSystem>.Instance.FireDamageToEnemyEvent(this, arg);

                node.SetEnd();
            });
        }

        /// <summary>
        /// 最后bonus第一阶段
        /// 让所有的方块苏醒一次
        /// </summary>
        public void PerformLastBonus1(CheckNode node)
        {
            // 在翻转盘面之前需要取消提示动画
            UnHint();

            m_currentStage = PanStage.LastBonus_2;

            // Start point of every fly effect, in FX front-root space and pushed to z -1.
            Vector3 tempVec = FXManager.FrontRoot.transform.InverseTransformPoint(LastBonusRoot.transform.position);
            tempVec.z = -1;

            // 须有序列表
            List<Coordinate> coords = null;
            // Move-limited levels pick cells from the battle turn value, the others from the
            // battle time; the core returns them as an ordered list.
            if (m_currentLevelData.LimitType == LimitType.move)
            {
                coords = m_pan.GetLBRewardBaseMove(m_battleMain.BattleTurn);
            }
            else
            {
                coords = m_pan.GetLBRewardBaseTime(m_battleMain.BattleTime);
            }

            // With no cells the node ends at once and no all-type spawn is scheduled.
            if (coords.Count == 0)
            {
                m_checkNodes[CheckTag.LastBonus_1].SetEnd();
            }
            else
            {
                Sequence mSeq = DOTween.Sequence();

                List<GameObject> fxList = new List<GameObject>();

                for (int i = 0; i < coords.Count; ++i)
                {
                    Coordinate coord = coords[i];
                    CoreBlock block = m_pan[coord];

                    if (block == null)
                    {
                        Debug.LogError("Error to turn last bonus");
                    }
                    else
                    {
                        Vector3 targetPos = CoreUtility.CoordinateToPosition(block.Coord);

                        targetPos = BlockPosToFXPos(targetPos);
                        targetPos.z = -1;
                        GameObject fx = Singleton<AssetManager>.Instance.LoadInstance("FX_FlyToPan", FXManager.FrontRoot.transform, tempVec, Vector3.zero, Vector3.one);
                        // Only the first effect is visible at the start. The moves are appended,
                        // so the effects run one after another at 0.2 s each.
                        fx.gameObject.SetActive(i == 0);
                        fxList.Add(fx);
                        var lastSeq = mSeq.Append(fx.transform.DOLocalMove(targetPos, 0.2f));
                        // Cells still to come after this one. With three cells this is 2, 1, 0;
                        // the callback then shows effect coords.Count - limitValue, i.e. index 1,
                        // then index 2, and the last arrival shows none.
                        int limitValue = coords.Count - i - 1;
                        lastSeq.AppendCallback(delegate ()
                        {
                            Singleton<AssetManager>.Instance.DeSpawn(fx);

                            // At each arrival the core turns the cell into a last-bonus skill
                            // block, its wrapper is rebuilt and refreshed, the limit display gets
                            // the remaining count, and 3000 points are credited at the cell.
                            m_pan.TurnToLastBonusSkill(coord);

                            ChangeWrapper(block);

                            RefreshCoordinate(coord);

                            BattleLimitArg arg = new BattleLimitArg();
                            arg.LimitValue = limitValue;

                            Singleton<EventSystem>.Instance.FireBattleLimitChangeEvent(this, arg);

                            m_puzzleCounter.AddScore(3000, block.Coord);

                            if (limitValue > 0)
                            {
                                fxList[coords.Count - limitValue].gameObject.SetActive(true);
                            }
                        });
                    }
                }

                // Fires after the last arrival; the node ends and the all-type spawn is scheduled.
                mSeq.OnComplete(delegate ()
                {
                    // 调整为记录所有的Check节点状态
                    m_checkNodes[CheckTag.LastBonus_1].SetEnd();
                    prepareSpawnAllTypeBlocks();

                    fxList.Clear();
                });
            }
        }

        // Last Bonus 触发后， 过一会刷新生成新块，过一会替换已有的所有块
        private void prepareSpawnAllTypeBlocks()
        {
            // After TimeBeforeFallingAllBlocks (5 s by default) the spawner is switched to
            // LastBonus mode.
            m_timer.AddTimerEvent(TimeBeforeFallingAllBlocks, delegate ()
            {
                // 通知生成所有类型棋子
                this.m_pan.Spawner.SpawnMode = SpawnMode.LastBonus;
            });
        }
        #endregion

        #region Eliminate
        public void PerformEliminate(CheckNode node)
        {
            // 用来收集消除的总时间
            float longestTime = 0f;

            // All work for the eliminate units is scheduled on m_timer, so this method returns at
            // once; the node ends only after the latest block explosion (longestTime) has passed.
            List<CoreEliminateUnit> units = m_pan.EliminateUnits;

            //统计出挖掘类型的所有数量，用来计算挖掘方块的动画消除时间
            CoreBlockCollectCommand collectCommand = new CoreBlockCollectCommand(m_pan);

            ScoreMap scoreMap = new ScoreMap();

            // Coordinates already handled in this call; EliminateCoordInfo uses it so a cell
            // reached by several units plays once, except for skill triggers.
            List<Coordinate> caculatedCoords = new List<Coordinate>();

            #region EliminateCoordInfo
            for (int i = 0; i < units.Count; ++i)
            {
                CoreEliminateUnit cu = units[i];

                EliminatedTargets target = cu.EliTarget;

                // Match-type triggers credit the match score to the first trigger block's cell,
                // then process each plain matched cell with no delay.
                if (cu.TriggerType == TriggerType.AutoFall || cu.TriggerType == TriggerType.SwitchMatch ||
                    cu.TriggerType == TriggerType.Explode || cu.TriggerType == TriggerType.Proper)
                {
                    CoreBlock tBlock = cu.TriggerBlock[0];

                    // The current combo is passed to GetMatchScore together with the match method
                    // and the trigger block's match type.
                    int score = m_puzzleCounter.GetMatchScore(cu.Method, tBlock.Data.MatchData.MatchType, m_currentCombo);

                    scoreMap.AddScore(tBlock.Coord, score, 0f);

                    if (target.NormalPairs.Count != 0)
                    {
                        for (int j = 0; j < target.NormalPairs.Count; j++)
                        {
                            Coordinate c = target.NormalPairs[j];

                            if (target.EliminatedInfos.ContainsKey(c))
                            {
                                // Only proper triggers let per-block explosion scores through for
                                // these cells; whatever passes is credited to the trigger's cell.
                                var isIgnore = cu.TriggerType == TriggerType.Proper ? false : true;

                                EliminatedCoordInfo info = target.EliminatedInfos[c];
                                ScoreArg arg = new ScoreArg(tBlock.Coord, 0f, isIgnore);
                                EliminateCoordInfo(info, 0f, arg, scoreMap, ref longestTime, caculatedCoords, cu.EliTarget.GenerateBlocks, cu.TriggerType);
                            }
                            else
                            {
                                Debug.LogError("Error to find info");
                            }
                        }
                    }
                }
                else
                {
                    // 一般爆炸（非T数据）
                    foreach (KeyValuePair<Coordinate, EliminatedCoordInfo> kvp in target.EliminatedInfos)
                    {
                        // Other trigger types process every eliminated cell, each crediting its
                        // own coordinate and delayed by GetOffsetDelay of its trigger method with
                        // distance 0.
                        EliminatedCoordInfo info = kvp.Value;
                        ScoreArg arg = new ScoreArg(info.Coord, 0f, false);

                        float baseDelay = 0f;
                        if (info.TriggerInfo != null)
                        {
                            if (info.TriggerInfo.Method != FindBlockMethods.None)
                            {
                                baseDelay = GetOffsetDelay(info.TriggerInfo.Method);
                            }
                        }

                        EliminateCoordInfo(info, baseDelay, arg, scoreMap, ref longestTime, caculatedCoords, cu.EliTarget.GenerateBlocks, cu.TriggerType);
                    }
                }

                if (target.TriggerExpPairs.Count != 0)
                {
                    // Each trigger in the chain gets a base delay from CaculateBaseDelay before
                    // its own effect and explosions are scheduled.
                    Dictionary<TriggerInfo, float> baseDelayDic = CaculateBaseDelay(target, cu.SwitchType);

                    // Five-type swaps play one colour-clear skill effect centred on the first
                    // five-matchable block.
                    if (cu.SwitchType == SwitchType.FiveL || cu.SwitchType == SwitchType.FiveFour || cu.SwitchType == SwitchType.FiveT)
                    {
                        SkillFXArg arg = new SkillFXArg();
                        arg.Center = cu.FiveMatchableBlocks[0].Coord;
                        arg.Children = cu.FiveMatchableBlocks;
                        arg.MatchType = MatchType.SwitchMatch;
                        arg.Method = FindBlockMethods.SameColor;

                        FXManager.PlaySkillFX(arg);
                    }

                    for (int j = 0; j < target.TriggerExpPairs.Count; j++)
                    {
                        TriggerExplodePair tePair = target.TriggerExpPairs[j];
                        foreach (KeyValuePair<TriggerInfo, List<Coordinate>> kv in tePair.Pair)
                        {
                            TriggerInfo info = kv.Key;
                            List<Coordinate> coords = kv.Value;

                            // 可以为null
                            CoreBlock block = null;

                            EliminatedCoordInfo triggerInfo = null;

                            // A trigger missing from EliminatedInfos gets an empty info, so it
                            // still plays its effect but eliminates nothing itself.
                            if (target.EliminatedInfos.ContainsKey(info.Coord))
                            {
                                triggerInfo = target.EliminatedInfos[info.Coord];
                                block = triggerInfo.GetBlock();
                            }
                            else
                            {
                                // 触发的也不能为普通类型，需要在原盘面中随机
                                triggerInfo = new EliminatedCoordInfo(info.Coord, new List<BlockStatePair>(), info);
                            }

                            // 延时
                            float delay = baseDelayDic[info];

                            // 播放特效
                            SkillFXArg arg = new SkillFXArg();
                            arg.Center = info.Coord;

                            List<ICollectable> fxDesBlocks = new List<ICollectable>();
                            for (int k = 0; k < coords.Count; ++k)
                            {
                                // Every chained coordinate must have an EliminatedInfos entry; the
                                // indexer throws otherwise.
                                fxDesBlocks.Add(target.EliminatedInfos[coords[k]].GetExceptPanBlock());
                            }

                            arg.Children = fxDesBlocks;

                            // 如果没有，还是需要播放
                            if (block == null || !block.CanMatch)
                            {
                                // Without a matchable trigger block the effect colour comes from a
                                // random on-battle type. Random.Range with ints excludes the upper
                                // bound, so any index 0..Length-1 can come up.
                                BlockType[] types = m_pan.OnBattleTypes;

                                BlockType type = types[UnityEngine.Random.Range(0, types.Length)];

                                arg.MatchType = BlockInstanceDataManager.Instance.GetData((int)type).MatchData.MatchType;
                            }
                            else
                            {
                                arg.MatchType = block.MatchType;
                            }

                            arg.Method = info.Method;

                            TimerEvent<SkillFXArg> teEvent = new TimerEvent<SkillFXArg>(delay, FXManager.PlaySkillFX, arg);

                            m_timer.AddTimerEvent(teEvent);

                            int add = 0;
                            // A trigger's explosion score is only added for Normal and Five swaps,
                            // and only when there is a real block.
                            if (cu.SwitchType == SwitchType.Normal || cu.SwitchType == SwitchType.Five)
                            {
                                if (block != null)
                                {
                                    add = m_puzzleCounter.GetExpScore(block.ID);
                                }
                            }

                            scoreMap.AddScore(info.Coord, add, delay);

                            ScoreArg sarg = new ScoreArg(info.Coord, delay, true);
                            // The distance from a trigger to itself is 0, so line and square
                            // methods add nothing here while SameColor and AllBlocks still add
                            // FIVETIME.
                            float tempDelay = delay + GetOffsetDelay(info.Method, CoreUtility.Distance(info.Coord, info.Coord));

                            EliminateCoordInfo(triggerInfo, tempDelay, sarg, scoreMap, ref longestTime, caculatedCoords, cu.EliTarget.GenerateBlocks, cu.TriggerType);

                            // 连锁
                            for (int k = 0; k < coords.Count; k++)
                            {
                                Coordinate tCoord = coords[k];
                                EliminatedCoordInfo tInfo = target.EliminatedInfos[tCoord];

                                // Chained cells follow the trigger by GetOffsetDelay of its method
                                // over their distance: if Distance returns 4 for a Row trigger
                                // with delay 0.1, the cell fires at 0.1 + 4 × LINETIME.
                                float tempDelay2 = delay + GetOffsetDelay(info.Method, CoreUtility.Distance(info.Coord, tCoord));

                                ScoreArg sarg2 = new ScoreArg(info.Coord, tempDelay2, false);

                                EliminateCoordInfo(tInfo, tempDelay2, sarg2, scoreMap, ref longestTime, caculatedCoords, cu.EliTarget.GenerateBlocks, cu.TriggerType);
                            }
                        }
                    }
                }

                collectCommand.counter.MergeCounter(cu.EliTarget.Counter);
                #endregion
            }

            // Each coordinate yields one timer event that adds its summed score after the first
            // delay recorded for it.
            foreach (KeyValuePair<Coordinate, ScoreInCoord> kv in scoreMap.map)
            {
                TimerEvent<int, Coordinate> tEvent = new TimerEvent<int, Coordinate>(kv.Value.Delay, m_puzzleCounter.AddScore, kv.Value.Score, kv.Key);

                m_timer.AddTimerEvent(tEvent);
            }

            // combo
            PerformCombo();

            // 怒气值
            if (m_currentStage == PanStage.Running)
            {
                // Rage grows by the matchable count only during normal play.
                RageManager.AddRage(collectCommand.counter.MatchableCount);
            }

            FireCollectCommand(collectCommand);

            EliminateArg arg2 = new EliminateArg();
            arg2.Counter = collectCommand.counter.Counter;

            Singleton<EventSystem>.Instance.FireEliminateEvent(this, arg2);

            // 长时间的表现处理
            m_timer.AddTimerEvent(longestTime, delegate ()
            {
                node.SetEnd();
            });

            // 监听地图变化
            PerformShieldEffect(collectCommand.counter);

            {List<Coordinate> coords = m_pan.GetAllBlockCoordinates();

            // Blocks still in PreExplode state refresh their swell animation after the new
            // eliminations were queued.
            for (int i = 0; i < coords.Count; ++i)
            {
                PuzzleBlockWrapper wrapper = this[coords[i]];

                if (wrapper != null && wrapper.Block.EliminateState == EliminateState.PreExplode)
                {
                    wrapper.CheckRefreshExplodeSwellAction();
                }
            }}
        }

        private Dictionary<TriggerInfo, float> CaculateBaseDelay(EliminatedTargets target, SwitchType switchType)
        {
            Dictionary<TriggerInfo, float> result = new Dictionary<TriggerInfo, float>();

            // Only the first pair receives switch-specific delays; later pairs derive theirs from
            // their parents.
            if (target.TriggerExpPairs.Count != 0)
            {
                TriggerExplodePair pair = target.TriggerExpPairs[0];

                // FourT: Column 0.2, X 0.1, Row 0; triggers with any other method get no entry
                // from this branch.
                if (switchType == SwitchType.FourT)
                {
                    foreach (KeyValuePair<TriggerInfo, List<Coordinate>> kv in pair.Pair)
                    {
                        if (kv.Key.Method == FindBlockMethods.Column)
                        {
                            result.Add(kv.Key, 0.2f);
                        }
                        else if (kv.Key.Method == FindBlockMethods.X)
                        {
                            result.Add(kv.Key, 0.1f);
                        }
                        else if (kv.Key.Method == FindBlockMethods.Row)
                        {
                            result.Add(kv.Key, 0f);
                        }
                    }
                }
                else if (switchType == SwitchType.FourL)
                {
                    List<TriggerInfo> lines = new List<TriggerInfo>();
                    List<TriggerInfo> rows = new List<TriggerInfo>();

                    foreach (KeyValuePair<TriggerInfo, List<Coordinate>> kv in pair.Pair)
                    {
                        if (kv.Key.Method == FindBlockMethods.Column)
                        {
                            lines.Add(kv.Key);
                        }
                        else if (kv.Key.Method == FindBlockMethods.Row)
                        {
                            rows.Add(kv.Key);
                        }
                        else
                        {
                            Debug.LogWarning("Please check four l ");
                        }
                    }

                    // FourL with two columns, one row and FOURLDELAY 0.05: the columns get 0.05
                    // and 0.10 and the row 0.
                    for (int i = 0; i < lines.Count; i++)
                    {
                        result.Add(lines[i], (i + 1) * FOURLDELAY);
                    }

                    for (int i = 0; i < rows.Count; i++)
                    {
                        result.Add(rows[i], i * FOURLDELAY);
                    }
                }
                else
                {
                    // Every other switch type starts all first-pair triggers at 0.
                    foreach (KeyValuePair<TriggerInfo, List<Coordinate>> kv in pair.Pair)
                    {
                        result.Add(kv.Key, 0f);
                    }
                }

                for (int i = 1; i < target.TriggerExpPairs.Count; i++)
                {
                    float baseTime = 0f;
                    List<TriggerInfo> parents = target.TriggerExpPairs[i].Parents;

                    if (parents.Count != 0)
                    {
                        // The last parent decides: a trigger inherits that parent's delay plus
                        // GetOffsetDelay of the parent's method over their distance, clamped to
                        // 0..0.6. A parent at 0.5 with a child 3 cells away on a line adds 3 ×
                        // LINETIME and stops at 0.6; a parent with no entry counts as 0 after
                        // logging.
                        TriggerInfo info = parents[parents.Count - 1];

                        if (result.ContainsKey(info))
                        {
                            baseTime = result[info];
                        }
                        else
                        {
                            Debug.LogError("Caculate the delay error , please Check !");
                        }

                        foreach (KeyValuePair<TriggerInfo, List<Coordinate>> kv2 in target.TriggerExpPairs[i].Pair)
                        {
                            // A trigger already present keeps its first delay; the duplicate is
                            // only logged.
                            if (!result.ContainsKey(kv2.Key))
                            {
                                int distance = CoreUtility.Distance(kv2.Key.Coord, info.Coord);
                                float temDelay = GetOffsetDelay(info.Method, distance);
                                float finalTemDelay = Mathf.Clamp(baseTime + temDelay, 0f, 0.6f);
                                result.Add(kv2.Key, finalTemDelay);
                            }
                            else
                            {
                                Debug.LogError("Trigger Coord is exis !");
                            }
                        }
                    }
                    else
                    {
                        // Pairs without parents start all their triggers at 0.
                        foreach (KeyValuePair<TriggerInfo, List<Coordinate>> kv2 in target.TriggerExpPairs[i].Pair)
                        {
                            if (!result.ContainsKey(kv2.Key))
                            {
                                result.Add(kv2.Key, 0f);
                            }
                            else
                            {
                                Debug.LogError("Trigger Coord is exis !");
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Line methods scale with distance by LINETIME, square methods by SQUARETIME, SameColor
        /// and AllBlocks take FIVETIME whatever the distance; other methods log and return 0. With
        /// the default distance 0, line and square triggers add nothing.
        /// </summary>
        public float GetOffsetDelay(FindBlockMethods method, int distance = 0)
        {
            float result = 0f;

            if (CoreDefine.IsLineMethod(method))
            {
                result = distance * PuzzleFxDefine.LINETIME;
            }
            else if (CoreDefine.IsSquareMethod(method))
            {
                result = distance * PuzzleFxDefine.SQUARETIME;
            }
            else if (method == FindBlockMethods.SameColor || method == FindBlockMethods.AllBlocks)
            {
                result = PuzzleFxDefine.FIVETIME;
            }
            else
            {
                Debug.LogError("Trigger Time Not support!");
            }

            return result;
        }

        private float GetEliminateDelay(int id)
        {
            float result = 0f;

            if (CoreDefine.IsFive(id))
            {
                result = 0f;
            }
            else if (CoreDefine.IsFour(id))
            {
                result = 0.05f;
            }
            else if (CoreDefine.IsT(id))
            {
                result = 0.025f;
            }
            else if (CoreDefine.IsL(id))
            {
                result = 0.1f;
            }
            else
            {
                Debug.LogError("delay not found");
            }
            return result;
        }

        /// <summary>
        /// 爆炸效果只播放一次
        /// </summary>
        /// <param name="info"></param>
        private void EliminateCoordInfo(EliminatedCoordInfo info, float delay, ScoreArg scoreArg, ScoreMap scoreMap, ref float longestTime, List<Coordinate> caculatedCoords, List<CoreBlock> generateBlocks, TriggerType triggerType)
        {
            // 需要保证爆炸系统和技能系统的特效播放
            if (!caculatedCoords.Contains(info.Coord) || triggerType == TriggerType.Skill)
            {
                // Skill triggers re-add a cell already in the list; only membership is tested, so
                // the duplicate changes nothing.
                caculatedCoords.Add(info.Coord);

                for (int i = 0; i < info.EliminatedElements.Count; i++)
                {
                    BlockStatePair cb = info.EliminatedElements[i];

                    bool isDestory = cb.IsDestroy;

                    ICollectable block = cb.Block;

                    // The element's category comes from its ID, and the cast must also succeed for
                    // anything to be scheduled.
                    if (CoreDefine.IsBlock(block.ID))
                    {
                        CoreBlock temp = block as CoreBlock;

                        if (temp != null)
                        {
                            // 终止时间
                            float expTime = temp.Data.ExpTime + delay;
                            // 爆炸
                            TimerEvent timerEvent = new TimerEvent<CoreBlock, bool, List<CoreBlock>, TriggerType>(delay, PerformBlockAction, temp, isDestory, generateBlocks, triggerType);
                            // The block action runs after delay. Only matchable blocks with a
                            // non-ignored ScoreArg are scored here; others are scored inside
                            // PerformBlockAction. longestTime keeps the largest ExpTime + delay,
                            // and pan blocks, buffs and specials never extend it.
                            m_timer.AddTimerEvent(timerEvent);

                            // 爆炸积分处理
                            if (CoreDefine.IsMatchable(temp.ID) && !scoreArg.Ignore)
                            {
                                int score = m_puzzleCounter.GetBlockScore(temp.ID);

                                scoreMap.AddScore(scoreArg.Coord, score, scoreArg.Delay);
                            }

                            // 终止时间
                            longestTime = expTime > longestTime ? expTime : longestTime;
                        }
                    }
                    else if (CoreDefine.IsPanBlock(block.ID))
                    {
                        CorePanBlock temp = block as CorePanBlock;

                        if (temp != null)
                        {
                            // Pan-block and buff scores are credited whatever scoreArg.Ignore
                            // says.
                            TimerEvent timerEvent = new TimerEvent<CorePanBlock, bool>(delay, PerformPanBlockAction, temp, isDestory);
                            m_timer.AddTimerEvent(timerEvent);

                            // 格子积分处理
                            int score = m_puzzleCounter.GetPanBlockScore(temp.ID);

                            scoreMap.AddScore(scoreArg.Coord, score, scoreArg.Delay);
                        }
                    }
                    else if (CoreDefine.IsBuff(block.ID))
                    {
                        CoreBlockBuff temp = block as CoreBlockBuff;

                        if (temp != null)
                        {
                            TimerEvent timerEvent = new TimerEvent<CoreBlockBuff, bool>(delay, PerformBuffAction, temp, isDestory);
                            m_timer.AddTimerEvent(timerEvent);

                            // buff积分处理
                            int score = m_puzzleCounter.GetBuffScore(temp.ID);
                            scoreMap.AddScore(scoreArg.Coord, score, scoreArg.Delay);
                        }
                    }
                    else if (CoreDefine.IsSpecial(block.ID))
                    {
                        CoreSpecialBlock temp = block as CoreSpecialBlock;

                        if (temp != null)
                        {
                            // Special blocks add their score inside PerformSpecialAction.
                            TimerEvent timerEvent = new TimerEvent<CoreSpecialBlock>(delay, PerformSpecialAction, temp);
                            m_timer.AddTimerEvent(timerEvent);
                        }
                    }

                    // Every element, whatever its category, also schedules its explode sound at
                    // the same delay.
                    TimerEvent exTimerEvent = new TimerEvent<ICollectable, bool>(delay, PlayExplodeSound, block, isDestory);
                    m_timer.AddTimerEvent(exTimerEvent);
                }
            }
        }
        #endregion

        private void PerformGenerateAction(CoreBlock block)
        {
            // The old wrapper is removed and one for the generated block placed; it then bounces
            // to 1.2 scale and back over 0.4 s.
            ChangeWrapper(block);

            PuzzleBlockWrapper wrapper = this[block.Coord];

            #region belt generate

            wrapper.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);

            #endregion

            PlayGenerateSound(block);
        }

        private void PerformSpecialAction(CoreSpecialBlock specialBlock)
        {
            //> 这个关卡类型比较特殊，玩家需要手动收集金币。
            //> task数量就是熊的数量，动画会跳到target类型，但是task的数量还是波动后玩家的生成数量。

            // 即是单个target的进度动态改变
            UIPassLevelLimitItem targetitem = TargetPanel.GetUILimintItemByType(CollectType.Bear_TwoFour);
            // Without the bear target item nothing happens: the wrapper stays and no score is
            // added.
            if (targetitem == null)
            {
                Debug.Log("PerformSpecialAction: targetItem is null");
                return;
            }

            Vector3 aimPos = targetitem.transform.position;

            // 根据消除的block寻找与之对应的wrapper
            List<PuzzleSpecialBlock> rms = new List<PuzzleSpecialBlock>();

            for (int i = 0; i < m_specialWrappers.Count; ++i)
            {
                PuzzleSpecialBlock specialWrapper = m_specialWrappers[i];

                // Matching is by block reference; each matched wrapper is reparented to the FX
                // front root before it animates.
                if (specialWrapper.Block == specialBlock)
                {
                    rms.Add(specialWrapper);

                    Sequence seq = DOTween.Sequence();

                    Vector3 prePos = specialWrapper.transform.position;

                    specialWrapper.transform.SetParent(FXManager.FrontRoot.transform);

                    Vector3 scale = specialWrapper.transform.localScale;

                    // Timeline after the 0.2 s lead-in: a 0.1 s grow with a 15° tilt, four 0.1 s
                    // wobbles back to 0°, then a 0.8 s Bezier flight shrinking to half scale;
                    // about 1.5 s in all before the target item reacts and the wrapper is
                    // despawned.
                    seq.Append(specialWrapper.transform.DOScale(scale * 1.2f, 0.1f));

                    seq.Join(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, 15), 0.1f));

                    seq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, -12), 0.1f));

                    seq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, 8), 0.1f));

                    seq.Append(specialWrapper.transform.DOLocalRotate(new Vector3(0, 0, -5), 0.1f));

                    seq.Append(specialWrapper.transform.DOLocalRotate(Vector3.zero, 0.1f));

                    seq.Insert(0.1f, specialWrapper.transform.DOScale(scale * 1.1f, 0.4f));


                    Vector3[] bezier = TweenUtility.GetBezierMovePath(specialWrapper.transform.position, aimPos, true);

                    seq.Append(specialWrapper.transform.DOPath(bezier, 0.8f, PathType.CatmullRom, PathMode.Full3D)
                        .SetEase(Ease.InCubic));

                    seq.Join(specialWrapper.transform.DOScale(scale * 0.5f, 0.8f)
                        .SetEase(Ease.InCubic));

                    seq.OnComplete(delegate ()
                    {
                        targetitem.DoTargetShow();

                        Singleton<AssetManager>.Instance.DeSpawn(specialWrapper.gameObject);
                    });

                    seq.PrependInterval(0.2f);

                    seq.Play();
                }
            }

            // Removal happens after the loop so the list is not changed while it is being indexed.
            for (int i = 0; i < rms.Count; ++i)
            {
                m_specialWrappers.Remove(rms[i]);
            }

            // 加分
            int score = m_puzzleCounter.GetSpecialScore(specialBlock.ID);
            // Score is added even when no wrapper matched the block.
            m_puzzleCounter.AddScore(score, specialBlock.Coord);
        }

        private void PerformBuffAction(CoreBlockBuff buff, bool isDestroy)
        {
            // The array is indexed directly, so a buff cell must have a wrapper when its action
            // fires.
            PuzzleBlockWrapper wrapper = m_blockWrapperArray[buff.Coord.x, buff.Coord.y];
            wrapper.CheckBuff();

            Coordinate coord = buff.Coord;

            Vector3 aimPos = CoordinateToFXPostion(coord);
            FXManager.PlayEliminateFX(buff.Data.EffectData, aimPos);

            RefreshBlock(coord);
        }

        private void PerformPanBlockAction(CorePanBlock panBlock, bool isDestroy)
        {
            // Only the pan-block image is refreshed; the block wrapper on the cell is untouched.
            Coordinate coord = panBlock.Coord;

            Vector3 aimPos = CoordinateToFXPostion(coord);
            FXManager.PlayEliminateFX(panBlock.PanData.EffectData, aimPos);

            RefreshPanBlock(coord);
        }

        private void PerformBlockAction(CoreBlock block, bool isDestroy, List<CoreBlock> generateblocks, TriggerType triggerType)
        {
            Coordinate coord = block.Coord;

            Vector3 offset = CoordinateToWorldPosition(coord);

            // Skill blocks and AutoMove triggers play no eliminate effect.
            if (!CoreDefine.IsSkill(block.ID))
            {
                if (triggerType != TriggerType.AutoMove)
                {
                    Vector3 res = FXManager.FrontRoot.transform.InverseTransformPoint(offset);

                    FXManager.PlayEliminateFX(block.Data.EffectData, res);
                }
            }

            // 如果表现层没处理，特效消失以后应该需要负责设置块的销毁状态
            if (CoreDefine.IsPropers(block.Data.BlockCollectID))
            {
                // Proper collectibles: after the effect's EliTime an icon with the item button's
                // sprite flies along a Bezier path to the button over CollectProperTime, then the
                // button pulses and a collect event for one item fires.
                m_timer.AddTimerEvent(block.Data.EffectData.EliTime, delegate ()
                {
                    UIBattleItem item = ProperManager.GetItemById(block.Data.BlockCollectID);

                    Vector3 start = CoordinateToFXPostion(block.Coord);

                    Vector3 des = FXManager.FrontRoot.transform.InverseTransformPoint(item.m_Button.transform.position);

                    GameObject go = Singleton<AssetManager>.Instance.LoadInstance("FX_BlockCollect", FXManager.FrontRoot.transform, start, Vector3.zero, Vector3.one);

                    go.transform.localScale = new Vector3(1.3f, 1.3f, 1f);

                    Image img = go.GetComponent<Image>();

                    img.sprite = SpriteUtility.GetSprite(item.m_ItemImage.sprite.name);

                    Vector3[] bezier = TweenUtility.GetBezierMovePath(start, des, true);

                    int Id = block.Data.BlockCollectID;

                    go.transform.DOLocalPath(bezier, CollectProperTime, PathType.CatmullRom, PathMode.Ignore).OnComplete(delegate ()
                    {
                        Singleton<AssetManager>.Instance.DeSpawn(go);

                        item.m_Button.transform.DOScale(1.1f, 0.3f).SetLoops(2, LoopType.Yoyo);

                        CollectProperArg arg = new CollectProperArg();
                        arg.Count = 1;
                        arg.Id = Id;
                        Singleton<EventSystem>.Instance.FireCollectProperEvent(this, arg);
                    });
                });
            }
            else if (CoreDefine.IsCollectBlock(block.ID))
            {
                // Collect blocks: the wrapper slides 60% toward the cell one lower in y and
                // shrinks to 0.35 over ExpTime on the FX front root. It stays in the array, so the
                // RemoveWrapper event below can still find it.
                PuzzleBlockWrapper wrapper0 = this[coord];

                float delay = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;

                Coordinate tempCoord = coord - new Coordinate(0, 1);

                Vector3 st = CoordinateToWorldPosition(coord);

                Vector3 ed = CoordinateToWorldPosition(tempCoord);

                Vector3 newp = Vector3.Lerp(st, ed, 0.6f);

                float newScale = 0.35f;

                Sequence seq = DOTween.Sequence();

                Tweener t0 = wrapper0.transform.DOMove(newp, delay);

                Tweener t1 = wrapper0.transform.DOScale(newScale, delay);

                seq.Append(t0).Join(t1);

                // 设置到特效层移动进入桶
                wrapper0.transform.SetParent(FXManager.FrontRoot.transform);
            }
            else if (CoreDefine.IsAdd(block.ID) && m_currentStage == PanStage.Running)
            {
                // Add-move and add-time blocks only animate during Running; in other stages they
                // fall through to the later branches.
                Sequence seq = DOTween.Sequence();

                // 消除方块回到上部UI
                string name = string.Empty;

                if (CoreDefine.IsAddMove(block.ID))
                {
                    name = "FX_AddMoveFly";
                }
                else
                {
                    name = "FX_AddTimeFly";
                }

                Vector3[] posArray = new Vector3[3];

                posArray[0] = CoordinateToWorldPosition(block.Coord);

                posArray[2] = ScoreRoot.transform.position;

                // The middle control point is a fifth of the sum of the ends plus 3 downward: for
                // start (0, 0) and end (10, 20) it is (2, 1).
                posArray[1] = (posArray[0] + posArray[2]) * 0.2f + new Vector3(0, -3f, 0);

                GameObject flyObj = Singleton<AssetManager>.Instance.LoadInstance(name, ScoreRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);

                flyObj.transform.localScale *= 2.0f;
                flyObj.transform.position = posArray[0];

                Image img = flyObj.GetComponent<Image>();

                if (img != null)
                {
                    string spriteName = block.Data.GetAddSubImage();

                    if (spriteName != string.Empty)
                    {
                        img.sprite = SpriteUtility.GetSprite(spriteName);
                    }
                }

                // 渲染相应的UI数据
                Callback addCallback = delegate ()
                {
                    RefreshLimitArg arg = new RefreshLimitArg();
                    arg.type = block.Data.AddType;
                    arg.count = block.Data.AddArg;

                    Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, arg);
                };

                // Extra moves are granted immediately and extra time only when the flight ends;
                // the limit UI refreshes on arrival in both cases.
                if (block.Data.AddType == AddType.Move)
                {
                    addCallback.Invoke();
                }

                var ca = DG.Tweening.ShortcutExtensions.DOPath(flyObj.transform, posArray, 1f, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.InSine).OnComplete(delegate ()
               {
                   if (block.Data.AddType == AddType.Time)
                   {
                       addCallback.Invoke();
                   }

                   Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);

                   Singleton<AssetManager>.Instance.DeSpawn(flyObj);
               });

                seq.Append(ca);

                seq.Append(ScoreRoot.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo));
            }
            else if (m_pan.MoleManager.MoleCollectDic.Count != 0 && m_pan.MoleManager.MoleCollectDic.ContainsKey(block) && isDestroy)
            {
                // mole的特殊处理
                BlockInitArg arg = new BlockInitArg(m_pan);
                // A block recorded in MoleCollectDic is replaced by a new core block with the
                // stored id; its wrapper is kept instead of destroyed and the entry removed.
                arg.Coord = block.Coord;
                arg.Id = m_pan.MoleManager.MoleCollectDic[block];
                m_pan.GenerateBlock(arg, true);
                isDestroy = false;
                m_pan.MoleManager.MoleCollectDic.Remove(block);
            }
            else if (CoreDefine.IsMole(block.ID))
            {
                PuzzleBlockMoleWrapper wrapper = (PuzzleBlockMoleWrapper)this[block.Coord];

                wrapper.Eliminated();

                // A mole is destroyed only when its Life reaches 0; otherwise it just plays its
                // hit animation.
                isDestroy = (wrapper.Block.Life == 0);
            }

            if (!CoreDefine.IsMatchable(block.ID))
            {
                // Non-matchable blocks are scored here; matchable ones were scored through the
                // ScoreMap.
                int score = m_puzzleCounter.GetBlockScore(block.ID);

                m_puzzleCounter.AddScore(score, block.Coord);
            }

            // 满星动画特殊处理
            if (CoreDefine.IsMatchable(block.ID) && !ShieldManager.IsBlockedByShield(block.ID))
            {
                FXManager.PlayFlyCharBlockFX(block);
            }

            // A block generated at the same coordinate takes over the cell through
            // PerformGenerateAction. Otherwise matchable non-skill blocks disappear after
            // ExplodeWaitTime, collect blocks and destroyed moles after their ExpTime, and
            // everything else at once.
            if (isDestroy)
            {
                CoreBlock gBlock = null;

                if (generateblocks.Count != 0)
                {
                    for (int i = 0; i < generateblocks.Count; ++i)
                    {
                        CoreBlock temp = generateblocks[i];

                        if (temp != null && temp.Coord == block.Coord)
                        {
                            gBlock = temp;
                            break;
                        }
                    }
                }

                // 检查同位置是否存在待生成棋子
                if (gBlock != null)
                {
                    PerformGenerateAction(gBlock);
                }
                else if (CoreDefine.IsMatchable(block.ID) && !CoreDefine.IsSkill(block.ID))
                {
                    // timer中调用爆炸完成后消失效果
                    TimerEvent removeEvent = new TimerEvent<Coordinate>(ExplodeWaitTime, RemoveWrapper, coord);
                    m_timer.AddTimerEvent(removeEvent);
                }
                else if (CoreDefine.IsCollectBlock(block.ID) || (CoreDefine.IsMole(block.ID) && isDestroy))
                {
                    float delay = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;

                    TimerEvent tEvent = new TimerEvent<Coordinate>(delay, RemoveWrapper, coord);

                    m_timer.AddTimerEvent(tEvent);
                }
                else
                {
                    //直接移除，不用播放爆炸效果
                    RemoveWrapper(coord);
                }
            }
            else if (CoreDefine.IsMatchable(block.ID) && !CoreDefine.IsSkill(block.ID))
            {
                // 为了体现刷新动画，之前ExplodeWaitTime时间都有播放特效，统一处理，刷新动画。
                TimerEvent tEvent = new TimerEvent<Coordinate>(ExplodeWaitTime, RefreshCoordinate, coord);
                m_timer.AddTimerEvent(tEvent);
            }
            else
            {
                // Surviving matchable non-skill blocks were scheduled above to refresh after
                // ExplodeWaitTime; every other surviving block refreshes here at once.
                RefreshBlock(coord);
            }
        }

        #region 调料拾取回调

        /// <summary>
        /// 检查玩家调料系统中拾取的类型是否有效
        /// 有效：蜂蜜
        /// </summary>
        /// <param name="panBlock"></param>
        public void CheckPanBlockNegativeCollect(CorePanBlock panBlock,int id)
        {
            // Only a juice cell turning into something other than juice counts, and it counts as a
            // negative collect.
            PanBlockType newpt = (PanBlockType)id;
            if ( panBlock.Type == PanBlockType.Juice && newpt!=  PanBlockType.Juice)
            {
                PerformCollectCounter(panBlock, true);
            }
        }

        /// <summary>
        /// 收集负面计数
        /// </summary>
        /// <param name="block"></param>
        /// <param name="isNegative"></param>
        private void PerformCollectCounter(ICollectable block, bool isNegative = false)
        {
            // Wraps a single block in its own command and event, separate from any elimination's
            // command.
            CoreBlockCollectCommand command = new CoreBlockCollectCommand(m_pan);
            command.counter.AddBlock(block.ID, true, isNegative);
            FireCollectCommand(command);
        }

        /// <summary>
        /// 终点对应的的处理
        /// </summary>
        /// <param name="wrapper"></param>
        private void PerformCollectSpotAction(PuzzleBlockWrapper wrapper)
        {
            CoreBlock block = wrapper.Block;

            Coordinate coord = block.Coord;

            // Moves 80% toward the cell one lower in y and shrinks to 0.35 over the block's
            // ExpTime, then removes the wrapper; unlike the collect branch in PerformBlockAction,
            // this one removes itself.
            float delay = BlockInstanceDataManager.Instance.GetData(block.ID).ExpTime;

            Coordinate tempCoord = coord - new Coordinate(0, 1);

            Vector3 st = CoordinateToWorldPosition(coord);

            Vector3 ed = CoordinateToWorldPosition(tempCoord);

            Vector3 newp = Vector3.Lerp(st, ed, 0.8f);

            float newScale = 0.35f;

            Sequence seq = DOTween.Sequence();

            Tweener t0 = wrapper.transform.DOMove(newp, delay);

            Tweener t1 = wrapper.transform.DOScale(newScale, delay);

            seq.Append(t0).Join(t1).OnComplete(delegate ()
            {
                wrapper.Remove();
            });

            wrapper.transform.SetParent(FXManager.FrontRoot.transform);
        }

        #endregion

        #region Fall

        /// <summary>
        /// 1.生成棋子，挡住需要下落的区域
        /// 2.运行该方块下落路径，包括挖掘和传送带路径
        /// 3.落下，提示可移动，进入Idle
        /// </summary>
        public void PerformFall(CheckNode node)
        {
            // 1.生成棋子
            m_pan.Generate();

            //// 已经执行的列数,记录修改下落的最大高度
            List<int> doneLines = new List<int>();


            // usePart ends as the largest y among explosion cells and doneLines as the columns
            // that contain one; both only shape the pre-fall lift below.
            int usePart = 0;
            #region FallLogic
            // 确定爆炸的最大长宽以确保后续只调整方块的部分
            for (int i = 0; i < m_pan.ExplodeSquareCoords.Count; ++i)
            {
                Coordinate temp = m_pan.ExplodeSquareCoords[i];
                int x = temp.x;
                usePart = Mathf.Max(usePart, m_pan.ExplodeSquareCoords[i].y);
                if (!doneLines.Contains(x))
                {
                    doneLines.Add(x);
                }
            }

            Sequence fallSeq = DOTween.Sequence();

            // The keys are copied into a list, so the loop indexes a snapshot rather than
            // enumerating the dictionary.
            List<CoreBlock> fallBlocks = new List<CoreBlock>(m_pan.FalledBlocks.Keys);

            for (int i = 0; i < fallBlocks.Count; i++)
            {
                CoreBlock block = fallBlocks[i];

                FallPath pair = m_pan.FalledBlocks[block];

                /// 执行对应的信息处理
                pair.DoBeforeHandler();

                Sequence blockSeq = DOTween.Sequence();

                // 只有下落需要的才防止掉
                PuzzleBlockWrapper wrapper = FetchWrapper(block);

                // FetchWrapper took the wrapper out of its old slot (or generated one); it is
                // placed at the path start and stays outside the array until it lands.
                Vector3[] path = pair.Vector3s.ToArray();

                wrapper.transform.localPosition = path[0];

                // Deeper blocks start later: Depth 3 waits 0.12 s, while Depth 10 would wait 0.4 s
                // and is capped at FallMaxDelay, 0.25.
                float delay = Mathf.Clamp(pair.Depth * FallDelayDump, 0, FallMaxDelay);

                // A path of n points is timed over n - 2 steps; a negative count yields 0, which
                // the next check raises to 0.04 s.
                float time = GetDuration(path.Length - 2);

                if (time <= 0f)
                {
                    time = 0.04f;
                }
                var tween200 = wrapper.transform.DOScale(FallStartScale, FallstartScaleDuration);

                Callback endFallFunc = delegate ()
                {
                    // On landing, a block to be collected counts, plays the collect-spot animation
                    // and is checked for removal without entering the array; any other block is
                    // written into the array at its final coordinate and plays its end-of-fall
                    // action.
                    bool collect = block.ShouldCollectNow();

                    if (collect)
                    {
                        PerformCollectCounter(block, false);

                        PerformCollectSpotAction(wrapper);

                        // 检查是否需要移除
                        m_pan.CheckBeforeRemove(block);
                    }
                    else
                    {
                        // 落下的时候也需要做对应的数据赋值
                        // Wrapper层数组关系记录
                        m_blockWrapperArray[block.Coord.x, block.Coord.y] = wrapper;

                        wrapper.EndFallAction();
                    }
                };


                List<int[]> transPairs = pair.TransPair;


                // 说明是正常的滑落
                if (transPairs.Count == 0)
                {
                    // The duration grows with the number of cells, so long paths take longer
                    // rather than being squeezed into the same time.
                    var tween201 = wrapper.transform.DOLocalPath(path, time, PathType.Linear, PathMode.Full3D, 10, null).SetEase(Ease.InSine).SetDelay(delay);

                    // 当最后的Coordinate列有爆炸行为时，才会有反弹
                    Coordinate begin = pair.Coords[0];

                    Coordinate end = pair.Coords[pair.Coords.Count - 1];

                    // Rows over which a lift applies: 35 / 8 = 4.375 with the defaults.
                    float upBoard = ExplodeMaxOffsetY / ExplodePerBlockOffsetY;

                    if (doneLines.Contains(end.x))
                    {
                        // The lift only applies in columns that had an explosion, to blocks
                        // starting within upBoard rows above its highest cell, and shrinks
                        // linearly: begin.y - usePart = 1 gives 35 units, 3 gives 35 × (1 -
                        // 2/4.375), about 19.
                        if (begin.y - usePart <= upBoard)
                        {
                            // 如果不加挖掘的方块，则会跳，看起来就不对了
                            float value = Mathf.Lerp(ExplodeMaxOffsetY, 0, (begin.y - usePart - 1) / upBoard);
                            var tween0210 = wrapper.transform.DOLocalMoveY(path[0].y + value, ExplodeOffsetYDuration);
                            var tween021102 = wrapper.transform.DOScale(ExplodeScale, ExplodeOffsetYDuration / 2f);
                            blockSeq.Append(tween0210);

                            blockSeq.Join(tween021102);
                        }
                        else
                        {
                            // Blocks farther up wait the same 0.1 s without lifting, so the column
                            // keeps one start time; columns without an explosion get neither.
                            blockSeq.PrependInterval(ExplodeOffsetYDuration);
                        }
                    }

                    blockSeq.Append(tween201).OnComplete(delegate ()
                    {
                        endFallFunc.Invoke();
                    });
                }
                else
                {
                    #region FallComplex

                    // 有挖掘或传送带逻辑
                    List<Coordinate> transInCoords = new List<Coordinate>();
                    List<Coordinate> downTransInCoords = new List<Coordinate>();


                    // 示意
                    Dictionary<Coordinate, Coordinate> upMoveDic = new Dictionary<Coordinate, Coordinate>();

                    List<Coordinate> removeD = new List<Coordinate>();

                    // Transporter path: the route jumps from an entry to an exit. Nodes are
                    // rewritten into a continuous local path (removeD) by subtracting the
                    // accumulated jump (DtempCoord); each upward exit records, at the index of the
                    // last point before it, where a temporary parent must move so the wrapper
                    // shows up at the exit.
                    Coordinate normalC = pair.Nodes[0].Coord;

                    Coordinate DtempCoord = new Coordinate(0, 0);

                    Coordinate TtempCoord = new Coordinate(0, 0);

                    Vector2 semiPathV = CoreUtility.CoordinateToPosition(pair.Nodes[0].Coord);

                    TransporterType transT = TransporterType.None;

                    int lastMoveIndex = 0;

                    for (int j = 0; j < pair.Nodes.Count; ++j)
                    {
                        Coordinate coord = pair.Nodes[j].Coord;
                        Coordinate caculatedCoord = coord - DtempCoord;
                        // 检查有传送带Transporter是否是传送带有的外面而不是内部
                        if (pair.IsDownTransIn(coord))
                        {
                            downTransInCoords.Add(caculatedCoord);
                        }
                        else if (pair.IsTransIn(coord))
                        {
                            transInCoords.Add(caculatedCoord);

                            transT = m_pan.PanBlockArray[coord.x, coord.y].TransporterType;
                        }

                        if (pair.IsUpTransOut(transT, coord))
                        {
                            // An upward exit needs at least one earlier point in removeD; indexing
                            // the last element throws on an empty list.
                            Coordinate sss = removeD[removeD.Count - 1] + DtempCoord;

                            TtempCoord = coord - sss;

                            DtempCoord += TtempCoord;

                            normalC += TtempCoord;

                            Coordinate aaa = removeD[removeD.Count - 1];

                            // 向上挖的顺序
                            if (!upMoveDic.ContainsKey(aaa))
                            {
                                upMoveDic.Add(removeD[removeD.Count - 1],normalC);

                                lastMoveIndex = removeD.Count - 1;
                            }
                            else
                            {
                                Debug.Log("Error !");
                            }
                        }
                        else
                        {
                            removeD.Add(caculatedCoord);
                        }
                    }

                    // 向上挖的顺序
                    Dictionary<int, Vector3> dddd = new Dictionary<int, Vector3>();

                    foreach (KeyValuePair<Coordinate, Coordinate> kv in upMoveDic)
                    {
                        int ii = removeD.IndexOf(kv.Key);

                        // 挖掘去执行的点
                        Coordinate target = kv.Value;

                        // Parent offset for each jump index, relative to the position of the first
                        // node.
                        dddd.Add(ii, CoreUtility.CoordinateToPosition(target) - semiPathV);
                    }

                    List<Vector3> caculateMovePath = new List<Vector3>();

                    for (int j = 0; j < removeD.Count; j++)
                    {
                        Coordinate temp = removeD[j];

                        Vector3 vtemp = CoreUtility.CoordinateToPosition(temp);

                        caculateMovePath.Add(vtemp);
                    }

                    // 创建父物体用来解决传送带和挖掘问题
                    GameObject father = new GameObject();

                    // The wrapper runs along the continuous path inside this temporary parent, and
                    // moving the parent at the recorded waypoints supplies the jumps.
                    father.transform.SetParent(wrapper.transform.parent);
                    father.transform.localPosition = Vector3.zero;
                    father.transform.localScale = Vector3.one;

                    wrapper.transform.SetParent(father.transform);

                    // Each transporter pair takes two points off the timing count.
                    float temtime = GetDuration(path.Length - 2 - transPairs.Count * 2);

                    var pathTween = wrapper.transform.DOLocalPath(caculateMovePath.ToArray(), temtime, PathType.Linear, PathMode.Full3D, 10, null).OnWaypointChange(delegate (int waypoint)
                    {
                        // At a jump waypoint the parent moves and the wrapper's scale resets to
                        // FallStartScale.
                        if (dddd.ContainsKey(waypoint))
                        {
                            // 父物体移动
                            father.transform.localPosition = dddd[waypoint];
                            // 父物体虽然手动缩放还原，但是仍然用在下落变化过程中
                            wrapper.transform.localScale = FallStartScale;
                        }

                    }).SetDelay(delay).SetEase(Ease.InSine).OnComplete(delegate ()
                    {
                        // Skipped while Reset runs. Otherwise the wrapper snaps to the last point
                        // and the parent to the last jump; SetParent keeps the world position by
                        // default, so the wrapper stays in place when it returns to the original
                        // parent and the temporary one is destroyed.
                        if (m_currentStage != PanStage.Pending)
                        {
                            if (upMoveDic.Count > 0)
                            {
                                // 重置位置
                                wrapper.transform.localPosition = caculateMovePath[caculateMovePath.Count - 1];

                                int index = lastMoveIndex;

                                // 父物体移动
                                father.transform.localPosition = dddd[index];
                            }

                            wrapper.transform.SetParent(father.transform.parent);

                            GameObject.Destroy(father);
                        }
                    });


                    blockSeq.Append(pathTween).OnComplete(delegate ()
                    {
                        endFallFunc.Invoke();
                    });
                    #endregion
                }


                // 实现常规的停顿

                bool collectNow = block.ShouldCollectNow();

                // Landing squash only for blocks that stay on the board: the start squash joins
                // the fall, the first squash step and dip follow in blockSeq, and the last three
                // steps run in sens1, delayed by blockSeq's full length so they begin as blockSeq
                // ends.
                if (!collectNow)
                {
                    var tween02 = wrapper.transform.DOScale(FallEndScale, FallEndScaleDuration);

                    var tween03 = wrapper.transform.DOScale(FallEndScale1, FallEndScale1Duration);

                    var tween04 = wrapper.transform.DOScale(FallEndScale2, FallEndScale2Duration);

                    var tween05 = wrapper.transform.DOScale(Vector3.one, 0.09f);

                    float boundY = path[path.Length - 1].y;

                    // 下落时变长
                    var tween012 = wrapper.transform.DOLocalMoveY(boundY + FallEndPosY, FallEndScaleDuration);

                    // 下落时变短
                    var tween013 = wrapper.transform.DOLocalMoveY(boundY + FallEndPosY1, FallEndScale1Duration);

                    var tween014 = wrapper.transform.DOLocalMoveY(boundY + FallEndPosY2, FallEndScale2Duration);

                    var tween015 = wrapper.transform.DOLocalMoveY(boundY, 0.09f);

                    blockSeq.Join(tween200);

                    blockSeq.Append(tween02);

                    blockSeq.Join(tween012);

                    Sequence sens1 = DOTween.Sequence();

                    sens1.Append(tween03);

                    sens1.Join(tween013);

                    sens1.Append(tween04);

                    sens1.Join(tween014);

                    sens1.Append(tween05);

                    sens1.Join(tween015);

                    // sens1 is not part of fallSeq, so the node can end before its extra 0.33 s
                    // (0.14 + 0.1 + 0.09) of settling has finished.
                    sens1.PrependInterval(blockSeq.Duration());
                    sens1.Play();
                }

                // All block sequences start together; the staggering comes from each one's own
                // delay.
                fallSeq.Insert(0f, blockSeq);
                wrapper.StartFallAction();
            }

            // 播放下落动画
            fallSeq.Play();

            fallSeq.OnComplete(delegate ()
            {
                node.SetEnd();
            });

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_BlockFall);
            #endregion
        }

        #endregion

        #region Display

        public void RefreshCoordinates(List<CoreBlock> blocks)
        {
            for (int i = 0; i < blocks.Count; ++i)
            {
                RefreshCoordinate(blocks[i].Coord);
            }
        }

        public void RefreshCoordinates(List<Coordinate> coords)
        {
            for (int i = 0; i < coords.Count; ++i)
            {
                RefreshCoordinate(coords[i]);
            }
        }

        /// <summary>
        /// 在 Display层刷新格子，注意，PanBlock因为如果刷新对应Block的话会引起连锁表现，这里还是做区分
        /// </summary>
        public void RefreshCoordinate(Coordinate coord)
        {
            // The pan-block layer is refreshed before the block layer.
            RefreshPanBlock(coord);
            RefreshBlock(coord);
        }

        public void PlaceWrapper(PuzzleBlockWrapper wrapper, Coordinate coord)
        {
            // Array write only: the wrapper's transform is not moved, and passing null clears the
            // cell.
            this[coord] = wrapper;
        }

        public void RefreshAllCoordinates()
        {
            // Redraws every in-board cell, both layers.
            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);

                    RefreshCoordinate(coord);
                }
            }
        }

        /// <summary>
        /// 按照数组值刷新Block, 如果Block不同则会移除原预制体，生成一个新的预制体
        /// </summary>
        public void RefreshBlock(Coordinate coord)
        {
            // No core block: the wrapper is removed. No wrapper: one is generated and placed. The
            // same block with the same prefab is refreshed in place; a different block, or the
            // same block whose Data.Prefab no longer matches, gets a new wrapper.
            CoreBlock block = m_pan[coord];
            PuzzleBlockWrapper wrapper = this[coord];

            // BlockArray Data 为空
            if (block == null)
            {
                RemoveWrapper(coord);
            }
            else
            {
                if (wrapper == null)
                {
                    wrapper = GenerateWrapper(block);
                    this[coord] = wrapper;
                    wrapper.Refresh();
                }
                else
                {
                    // 数据层Block和对应的Wrapper的block数据引用一致性
                    if (wrapper.Block == block)
                    {
                        if (block.Data.Prefab == wrapper.PrefabName)
                        {
                            // 不产生新wrapper
                            wrapper.Refresh();
                        }
                        else
                        {
                            // 预制体名字不一样的话渲染出来的效果是不一样的，以Block引用为主
                            RemoveWrapper(coord);
                            wrapper = GenerateWrapper(block);
                            this[coord] = wrapper;
                            wrapper.Refresh();
                        }
                    }
                    else
                    {
                        // 引用不一样了以Block为主，
                        RemoveWrapper(coord);
                        wrapper = GenerateWrapper(block);
                        this[coord] = wrapper;
                        wrapper.Refresh();
                    }
                }
            }
        }

        public void RefreshPanBlock(Coordinate coord)
        {
            // The arrays are indexed directly, so the coordinate must lie inside the board.
            Image img = m_panBlockArray[coord.x, coord.y];

            CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];

            if (panBlock.Type == PanBlockType.Empty || panBlock.Type == PanBlockType.Normal || panBlock.Type == PanBlockType.Wall)
            {
                if (img != null)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(img.gameObject);
                    m_panBlockArray[coord.x, coord.y] = null;
                }
            }
            else
            {
                string tempName = panBlock.PanData.Name;

                // Juice plays its appear effect only when the cell had no image yet, i.e. on its
                // first appearance.
                if (CoreDefine.IsJuice(panBlock.ID))
                {
                    if (img == null)
                    {
                        JuiceManager.PlayJuiceAppearFx(coord);
                    }
                }
                else if (CoreDefine.IsPanRoll(panBlock.ID))
                {
                    // Pan-roll cells take their sprite name from the roll manager's current side.
                    tempName = PanRollManager.GetCurrentPanSpriteName(coord);
                }

                if (img == null)
                {
                    Vector3 pos = CoreUtility.CoordinateToPosition(coord);

                    GameObject go = Singleton<AssetManager>.Instance.LoadInstance(BlockBGName, PanBlockRoot.transform, pos, Vector3.zero, Vector3.one);

                    m_panBlockArray[coord.x, coord.y] = go.GetComponent<Image>();

                    img = m_panBlockArray[coord.x, coord.y];
                }

                img.sprite = SpriteUtility.GetSprite(tempName);
            }
        }
        #endregion

        private void Update()
        {
            // Timer events fire before the FSM steps, and Act is called on whichever state is
            // current after Reason. This needs Init to have created m_timer and m_fsm.
            m_timer.Update();

            ProperManager.Update();
            m_fsm.CurrentState.Reason(this);
            m_fsm.CurrentState.Act(this);
            PanRollManager.Update();
        }

        public Vector3 CoordinateToWorldPosition(Coordinate coord)
        {
            // Cell position in PanMaskRoot space turned into world space, so the root's scale and
            // offset are included.
            return PanMaskRoot.transform.TransformPoint(CoreUtility.CoordinateToPosition(coord));
        }

        public Vector3 CoordinateToWorldPosition(Coordinate coord, Vector2 offset)
        {
            // The offset is added in mask-root local space before the transform.
            Vector2 position = CoreUtility.CoordinateToPosition(coord);

            position += offset;

            return PanMaskRoot.transform.TransformPoint(position);
        }

        public Vector3 CoordinateToFXPostion(Coordinate coord)
        {
            Vector3 worldP = CoordinateToWorldPosition(coord);

            return FXManager.FrontRoot.transform.InverseTransformPoint(worldP);
        }

        private void FireCollectCommand(CoreCommand command)
        {
            EliminateCollectArg args = new EliminateCollectArg();

            args.Commands.Add(command);

            Singleton<EventSystem>.Instance.FireEliminateCollectEvent(this, args);
        }

        /// <summary>
        /// Sums one term per step from n down to 0, each -FallDump·i² + FallMaxSpeed clamped
        /// between 0.2·FallMaxSpeed and FallMaxSpeed. With the defaults 0.2 and 0.13, i = 0 gives
        /// 0.13 and every i ≥ 1 gives 0.026, so n = 3 yields 0.13 + 3 × 0.026 = 0.208 s.
        /// </summary>
        public float GetDuration(int n)
        {
            float result = 0f;
            for (int i = n; i >= 0; --i)
            {
                // max(a*x*x+b，mb)
                result += Mathf.Clamp((-FallDump * i * i) + FallMaxSpeed, FallMaxSpeed * 0.2f, FallMaxSpeed);
            }
            return result;
        }

        public void EndFalling()
        {
            // Idle的时候刷新提示
            if (m_currentStage == PanStage.Running)
            {
                // Only during Running: the combo effect plays, then the end-of-elimination event
                // carries either a rage skill command or the spawner's commands, plus whether this
                // turn was a swap; IsSwitch and RoundEnd are cleared afterwards.
                FXManager.PlayComboFX(CurrentCombo);

                EliminateEndArg arg = new EliminateEndArg();

                CoreEliminateInfoCommand infoCommand = null;

                // 怒气到需要执行技能机制
                if (RageManager.FetchRageSkill())
                {
                    infoCommand = new CoreEliminateInfoCommand();

                    // Rage skill: six entries, one per consecutive block type id in the loop, each
                    // with count SkillCostBlock.
                    int count = GameConfigDataManager.Instance.SkillCostBlock;

                    // 亚瑟的技能机制很特殊，直接生成对应数量6种类型的方块
                    for (int i = 140001; i <= 140006; ++i)
                    {
                        BlockEliminateInfo einfo = new BlockEliminateInfo();
                        einfo.attackType = CoreAttackType.Skill;
                        einfo.count = count;
                        einfo.type = (BlockType)i;

                        infoCommand.info.Add(einfo);
                    }

                    Debug.Log("Perform Range !");
                }
                else
                {
                    // Otherwise the core skill spawner builds commands from RageManager.Used.
                    infoCommand = m_pan.SkillSpawner.FetchCommands(RageManager.Used);
                }

                arg.Command = infoCommand;
                arg.IsSwtich = IsSwitch;

                Singleton<EventSystem>.Instance.FireEliminateEndEvent(this, arg);

                IsSwitch = false;

                RoundEnd = false;
            }
        }

        bool CanUnLock()
        {
            if (m_fsm.CurrentStateID == (int)PanStateID.Lock)
            {
                return true;
            }

            return false;
        }

        public bool CanUseProper()
        {
            // Propers are allowed only in Running with the board in Lock, and not while a proper's
            // own state is Running.
            if (m_currentStage == PanStage.Running && m_fsm.CurrentStateID == (int)PanStateID.Lock)
            {
                if (ProperManager.CurrentState != null)
                {
                    if (ProperManager.CurrentState.Stage == ProperStage.Running)
                    {
                        // 已有挖洞调料在使用了,等待改回状态
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        public void StartCheckHint()
        {
            // 做个清理
            this.UnHint();

            // XX之后提示
            m_timer.AddTimerEvent(HintTime, Hint);

            // Hint fires after HintTime (6 s) and the belt hint after BeltHintTime (5 s); any path
            // that calls UnHint cancels both.
            m_timer.AddTimerEvent(BeltHintTime, HintBelt);
        }

        #region Wrapper Action
        public PuzzleBlockWrapper GenerateWrapper(CoreBlock block)
        {

            BlockWrapperInitArg arg = new BlockWrapperInitArg();

            arg.Block = block;

            arg.PanScene = this;

            arg.Coord = block.Coord;

            // Instantiated with false, the same flag as rebuilds use, and not placed into the
            // array; callers write it themselves.
            PuzzleBlockWrapper wrapper = PuzzleBlockWrapper.Instantiate(arg, false);

            return wrapper;
        }

        public void ChangeWrapper(CoreBlock block)
        {
            if (block == null)
            {
                Debug.LogWarning("Block is null ,please check !");
                return;
            }

            // Removal comes first so the old wrapper's slot is cleared before the new one is
            // written there.
            Coordinate coord = block.Coord;

            // 先移除原先的
            RemoveWrapper(coord);

            // 再生成新的
            PuzzleBlockWrapper wrapper = GenerateWrapper(block);

            this[coord] = wrapper;
        }

        private PuzzleBlockWrapper FetchWrapper(CoreBlock block)
        {
            PuzzleBlockWrapper wrapper = null;

            // Only Falling blocks get a wrapper here; others return null. Newly generated blocks
            // get a fresh wrapper; others take the wrapper at the first path node, and that slot
            // is cleared so the old cell no longer refers to it during the fall.
            if (block.State == BlockState.Falling)
            {
                // 对于生成位置的方块，则生成对应的wrapper
                if (m_pan.GeneratedBlocks.ContainsValue(block))
                {
                    wrapper = GenerateWrapper(block);
                }
                else
                {
                    // 需要确定他的之前位置
                    Coordinate coord = m_pan.FalledBlocks[block].Nodes[0].Coord;

                    wrapper = this[coord];

                    this[coord] = null;
                }

                if (wrapper == null)
                {
                    // 还是空的话要么数据比较反常，但是也要保证表现层正常表现
                    wrapper = GenerateWrapper(block);
                }
            }

            return wrapper;
        }
        #endregion

        #region Action
        private void PerformCombo()
        {
            PlayEliminateSound();
        }

        private void PlayEliminateSound()
        {
            // Combo 0 plays Audio_Eliminate1; the clamp on CurrentCombo keeps the suffix within
            // 1..8.
            string combo = (m_currentCombo + 1).ToString();

            string sound = AudioType.Audio_Eliminate.ToString() + combo;

            Singleton<AudioManager>.Instance.Play(sound, null);
        }

        private void PlayExplodeSound(ICollectable block, bool isDestroy)
        {
            AudioType atype = AudioType.None;

            // The first matching test wins, so the order of these branches decides the sound for
            // ids that satisfy several; only the two ids in the mole branch look at isDestroy.
            if (CoreDefine.IsFour(block.ID))
            {
                atype = AudioType.Audio_FourEliminate;
            }
            else if (CoreDefine.IsFive(block.ID))
            {
                atype = AudioType.Audio_FiveEliminate;
            }
            else if (CoreDefine.IsT(block.ID))
            {
                atype = AudioType.Audio_TEliminate;
            }
            else if (CoreDefine.IsL(block.ID))
            {
                atype = AudioType.Audio_LEliminate;
            }
            else if (CoreDefine.IsCookie(block.ID))
            {
                atype = AudioType.Audio_TeaEliminate;
            }
            else if (block.ID == 140065 || block.ID == 140064)
            {
                if (isDestroy)
                {
                    atype = AudioType.Audio_MoleEliminate;
                }
                else
                {
                    atype = AudioType.Audio_Stun;
                }
            }
            else if (CoreDefine.IsCrystal(block.ID))
            {
                atype = AudioType.Audio_CrystalEliminate;
            }
            else if (block.ID == 140063)
            {
                atype = AudioType.Audio_BoneEliminate;
            }
            else if (CoreDefine.IsBomb(block.ID))
            {
                atype = AudioType.Audio_BombEliminate;
            }
            else if (CoreDefine.IsCollectBlock(block.ID))
            {
                atype = AudioType.Audio_Collect;
            }
            else if (block.ID == 140054)
            {
                atype = AudioType.Audio_IceEliminate;
            }
            else if (CoreDefine.IsAddMove(block.ID))
            {
                atype = AudioType.Audio_AddMoveEliminate;
            }
            else if (CoreDefine.IsAddTime(block.ID))
            {
                atype = AudioType.Audio_AddTimeEliminate;
            }
            else if (CoreDefine.IsJam(block.ID))
            {
                atype = AudioType.Audio_JAMEliminate;
            }
            else if (block.ID == (int)BlockBuffType.Ice)
            {
                atype = AudioType.Audio_IceEliminate;
            }
            else if (CoreDefine.IsSpecial(block.ID))
            {
                atype = AudioType.Audio_BearEliminate;
            }
            else if (CoreDefine.IsShield(block.ID))
            {
                atype = AudioType.Audio_ShieldEliminate;
            }
            else if (CoreDefine.IsGift(block.ID))
            {
                atype = AudioType.Audio_Gift;
            }
            else if (CoreDefine.IsInjection(block.ID))
            {
                atype = AudioType.Audio_BlackEliminate;
            }

            if (atype != AudioType.None)
            {
                Singleton<AudioManager>.Instance.Play(atype);
            }
        }

        private void PlayGenerateSound(CoreBlock block)
        {
            AudioType atype = AudioType.None;
            if (CoreDefine.IsFive(block.ID))
            {
                atype = AudioType.Audio_GenFiveBlock;
            }
            else if (CoreDefine.IsFour(block.Type))
            {
                atype = AudioType.Audio_GenFourBlock;
            }
            else if (CoreDefine.IsT(block.Type))
            {
                atype = AudioType.Audio_GenTBlock;
            }
            else if (CoreDefine.IsL(block.Type))
            {
                atype = AudioType.Audio_GenLBlock;
            }
            else
            {
                Debug.Log("Gen Error");
            }

            if (atype != AudioType.None)
            {
                Singleton<AudioManager>.Instance.Play(atype);
            }
        }

        private void PlayGroupSwitchSound(SwitchType type)
        {
            AudioType atype = AudioType.None;

            if (atype != AudioType.None)
            {
                Singleton<AudioManager>.Instance.Play(atype);
            }
        }

        private void PlayEnvelopFlash()
        {
            // The flash children stay on until StopEnvelopFlash; AOYI is shown for 2 s only.
            for (int i = 0; i < m_flashObjs.Count; i++)
            {
                m_flashObjs[i].SetActive(true);
            }

            Sequence seq = DOTween.Sequence();
            AOYI.SetActive(true);
            seq.AppendInterval(2f).OnComplete(delegate ()
            {
                AOYI.SetActive(false);
            });
        }

        public void PlayShieldFlash(bool isPlay)
        {
            for (int i = 0; i < m_shieldObjs.Count; i++)
            {
                if (isPlay)
                {
                    m_shieldObjs[i].SetActive(true);
                }
                else
                {
                    m_shieldObjs[i].SetActive(false);
                }
            }
        }

        public void PlayBossSkillFlash(bool isPlay)
        {
            // Iterates by m_shieldObjs.Count and indexes m_bossFlashObjs; the two lists are filled
            // together in InitEnvelops.
            for (int i = 0; i < m_shieldObjs.Count; i++)
            {
                m_bossFlashObjs[i].SetActive(isPlay);
            }
        }

        private void StopEnvelopFlash()
        {
            for (int i = 0; i < m_flashObjs.Count; i++)
            {
                m_flashObjs[i].SetActive(false);
            }
        }

        private void PlayPropersFlash(bool isPlay)
        {
            for (int i = 0; i < m_PropersFlashObjs.Count; i++)
            {
                m_PropersFlashObjs[i].SetActive(isPlay);
            }
        }

        private void Hint()
        {
            // Up to three cells of ValidMatchPair (slots 0–2) are highlighted; m_isHint lets
            // UnHint undo exactly these.
            CoreBlock[] hint = m_pan.ValidMatchPair;

            m_isHint = true;

            if (hint[0] != null)
            {
                this[hint[0].Coord].Hint();
            }

            if (hint[1] != null)
            {
                this[hint[1].Coord].Hint();
            }

            if (hint[2] != null)
            {
                this[hint[2].Coord].Hint();
            }
        }

        public void UnHint()
        {
            // When no hint is showing, the pending Hint timer is cancelled instead; belt hints are
            // cleared in both cases.
            if (m_isHint)
            {
                CoreBlock[] hint = m_pan.ValidMatchPair;

                m_isHint = false;

                if (hint[0] != null)
                {
                    this[hint[0].Coord].UnHint();
                }

                if (hint[1] != null)
                {
                    this[hint[1].Coord].UnHint();
                }

                if (hint[2] != null)
                {
                    this[hint[2].Coord].UnHint();
                }
            }
            else
            {
                m_timer.RemoveTimerEvent(Hint);
            }

            UnHintBelt();
        }

        private void HintBelt()
        {
            // Runs only when the board has belts and reschedules itself every BeltHintTime, so the
            // hint repeats until UnHintBelt removes the timer.
            if (m_pan.BeltManager.BlockExtraDic.Count != 0)
            {
                // 顺便显示传送带提示
                List<List<Vector3>> pathList = new List<List<Vector3>>();
                for (int i = 0; i < m_pan.BeltManager.Circle.Count; ++i)
                {
                    List<Vector3> tempVPList = new List<Vector3>();
                    Dictionary<Coordinate, CoreBlockExtra> dic = m_pan.BeltManager.Circle[i];

                    foreach (KeyValuePair<Coordinate, CoreBlockExtra> kv in dic)
                    {
                        Coordinate coord = kv.Key;

                        Vector3 temp = CoordinateToWorldPosition(coord);
                        tempVPList.Add(temp);
                    }

                    pathList.Add(tempVPList);
                }

                for (int i = 0; i < m_pan.BeltManager.Circle.Count; ++i)
                {
                    List<Vector3> list = pathList[i];
                    // The first point is appended again to close the loop: a circle of four cells
                    // gives five points and a 0.5 s run.
                    list.Add(list[0]);

                    Sequence seq = DOTween.Sequence();

                    GameObject hintObj0 = Singleton<AssetManager>.Instance.LoadInstance("Pre_BeltHint", FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);

                    GameObject hintObj1 = Singleton<AssetManager>.Instance.LoadInstance("Pre_BeltHint", FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);

                    GameObject hintObj2 = Singleton<AssetManager>.Instance.LoadInstance("Pre_BeltHint", FXManager.FrontRoot.transform, Vector3.zero, Vector3.zero, Vector3.one);

                    Vector3 tempV = list[1] - list[0];

                    Quaternion qua = Quaternion.identity;

                    // The hint objects start at 90° when the first step rises more in y than in x,
                    // otherwise at 0°.
                    if (tempV.y > tempV.x)
                    {
                        qua = Quaternion.Euler(0, 0, 90);
                    }
                    else
                    {
                        qua = Quaternion.Euler(0, 0, 0);
                    }

                    hintObj0.transform.position = list[0];
                    hintObj1.transform.position = list[0];
                    hintObj2.transform.position = list[0];
                    hintObj0.transform.localRotation = qua;
                    hintObj1.transform.localRotation = qua;
                    hintObj2.transform.localRotation = qua;

                    var tween0 = hintObj0.transform.DOPath(list.ToArray(), list.Count * 0.1f, PathType.Linear, PathMode.TopDown2D, 10, null).SetLookAt(0).SetEase(Ease.Linear).OnComplete(delegate ()
                    {
                    });

                    var tween1 = hintObj1.transform.DOPath(list.ToArray(), list.Count * 0.1f, PathType.Linear, PathMode.TopDown2D, 10, null).SetLookAt(0).SetDelay(0.05f).SetEase(Ease.Linear).OnComplete(delegate ()
                    {
                    });

                    // The three copies start 0, 0.05 and 0.07 s apart along the same path.
                    var tween2 = hintObj2.transform.DOPath(list.ToArray(), list.Count * 0.1f, PathType.Linear, PathMode.TopDown2D, 10, null).SetLookAt(0).SetDelay(0.07f).SetEase(Ease.Linear).OnComplete(delegate ()
                     {
                     });

                    seq.Join(tween0);

                    seq.Join(tween1);

                    seq.Join(tween2);


                    seq.OnComplete(delegate ()
                    {
                        Singleton<AssetManager>.Instance.DeSpawn(hintObj0);
                        Singleton<AssetManager>.Instance.DeSpawn(hintObj1);
                        Singleton<AssetManager>.Instance.DeSpawn(hintObj2);

                        m_beltHintSeq.Remove(seq);
                    }).Play();

                    m_beltHintSeq.Add(seq);
                }

                m_timer.AddTimerEvent(BeltHintTime, HintBelt);
            }
        }

        private void UnHintBelt()
        {
            if (m_beltHintSeq.Count != 0)
            {
                // The loop has no increment: Kill(true) completes each sequence, its OnComplete
                // removes it from this list, and index 0 moves on to the next one.
                for (int i = 0; i < m_beltHintSeq.Count;)
                {
                    m_beltHintSeq[i].Kill(true);
                }

                m_beltHintSeq.Clear();
            }

            m_timer.RemoveTimerEvent(HintBelt);
        }

        public void RemoveWrapper(Coordinate coord)
        {
            PuzzleBlockWrapper wrapper = this[coord];

            // The wrapper removes itself and its slot is nulled; an empty cell is left alone.
            if (wrapper != null)
            {
                wrapper.Remove();
                m_blockWrapperArray[coord.x, coord.y] = null;
            }
        }

        #region 教学


        /// <summary>
        /// 调料的高光
        /// </summary>
        /// <param name="ishighlight"></param>
        public void ProperHighLightPan(bool ishighlight)
        {
            // During a tutorial only the request to switch the highlight off passes; a request to
            // turn it on is ignored.
            if (!IsTutorial || !ishighlight)
            {
                CanvasHighLight(ishighlight);
                ProperPanMask.enabled = ishighlight;
                PlayPropersFlash(ishighlight);
            }
        }

        private void CanvasHighLight(bool ishighlight)
        {
            // Highlighted orders 15/18/20/25 raise the board canvases, normal orders are
            // -5/-1/0/2; in both, PanRoot sits below Pan, Pan below Block and Block below FX.
            if (ishighlight)
            {
                PanCanvas.sortingOrder = 18;
                BlockCanvas.sortingOrder = 20;
                PanRootCanvas.sortingOrder = 15;
                FXFrontCanvas.sortingOrder = 25;
            }
            else
            {
                PanCanvas.sortingOrder = -1;
                BlockCanvas.sortingOrder = 0;
                PanRootCanvas.sortingOrder = -5;
                FXFrontCanvas.sortingOrder = 2;
            }
        }
        #endregion
        #endregion

        #region Callback

        /// <summary>
        /// 收到需要重开信号
        /// </summary>
        private void HandleResetGame(object sender, EventArgs e)
        {
            Restart();
        }

        /// <summary>
        /// Block点击时事件，目前用于处理调料
        /// </summary>
        /// <param name="block"></param>

        public void Click(ICollectable block)
        {
            Coordinate coord = block.Coord;

            // Proper effects only apply in Lock and, during a tutorial, on allowed cells; only
            // Fan, LuckStar and FiveBlock act here. The click event fires in every case.
            if (m_fsm.CurrentStateID == (int)PanStateID.Lock)
            {
                if (!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(block.Coord)))
                {
                    if (ProperManager.InProperReady)
                    {
                        if (ProperManager.ProperType == BlockProperType.Fan)
                        {
                            ProperManager.PerformFanProper(coord);
                        }
                        else if (ProperManager.ProperType == BlockProperType.LuckStar)
                        {
                            ProperManager.PerformLuckStar(coord);
                        }
                        else if (ProperManager.ProperType == BlockProperType.FiveBlock)
                        {
                            ProperManager.PerformFiveStar(coord);
                        }
                    }
                }
            }

            // 消除和道具状态会有特殊的处理移动
            BlockClickArg arg = new BlockClickArg();
            arg.coord = coord;
            Singleton<EventSystem>.Instance.FireBlockClickEvent(this, arg);
        }

        /// <summary>
        /// pick一个block
        /// </summary>
        /// <param name="block"></param>
        public void Pick(CoreBlock block)
        {
            Coordinate coord = block.Coord;

            // m_pickedWrapper must be null, so a second Pick only proceeds after UnPick;
            // m_chooseCoord survives UnPick, which lets the next Pick on a neighbour reach
            // TrySwitch.
            if (m_pickedWrapper == null && Pan.CanPick(coord) && m_fsm.CurrentStateID == (int)PanStateID.Lock)
            {
                if (!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(block.Coord)))
                {
                    // A successful swap clears the choice; otherwise the tapped cell becomes the
                    // picked and chosen one, replacing any earlier choice.
                    if (TrySwitch(coord))
                    {
                        m_pickedWrapper = null;

                        UnChooseBlock();
                    }
                    else
                    {
                        // 2D图点了变大
                        m_pickedWrapper = this[coord];
                        m_pickedWrapper.Pick();

                        // 2D图显示被选中格子
                        ChooseBlock(this[coord]);
                    }

                    UnHint();
                }
            }
        }

        public void UnPick()
        {
            if (m_pickedWrapper != null)
            {
                // 2D图还原
                m_pickedWrapper.UnPick();
                m_pickedWrapper = null;
            }

            // Hints restart on release only while the board is in Lock outside a tutorial.
            if (m_fsm.CurrentStateID == (int)PanStateID.Lock && !m_isTutorial)
            {
                StartCheckHint();
            }
        }

        public void ChooseBlock(PuzzleBlockWrapper node)
        {
            // Choosing the same cell again does nothing; otherwise the previous choice is cleared
            // first.
            if (m_chooseCoord == node.Block.Coord)
            {
                return;
            }

            UnChooseBlock();
            m_chooseCoord = node.Block.Coord;
            node.ChooseBlock();

            FXManager.PlayBlockChooseFX(node.Block.Coord);
        }

        public void UnChooseBlock()
        {
            // The chosen cell's wrapper is refreshed directly here, so it must still exist.
            if (m_chooseCoord != Coordinate.Default)
            {
                this[m_chooseCoord].Refresh();
                this[m_chooseCoord].UnChooseBlock();
                m_chooseCoord = Coordinate.Default;
            }

            FXManager.HideBlockChooseFX();
        }

        public bool TrySwitch(Coordinate to)
        {
            bool result = false;

            // Needs the Running stage, a chosen cell, a valid adjacent target that the core allows
            // to switch, a proper state that permits swaps and, in tutorials, an allowed target.
            // The FSM enters Switch right after the swap starts, before its tween ends and
            // CheckAfterSwitch moves on.
            if (m_currentStage == PanStage.Running && m_chooseCoord != Coordinate.Default)
            {
                Coordinate from = m_chooseCoord;

                if (CoreUtility.ValidCoordinate(to) && CoreUtility.IsNextToCoordinate(from, to) && m_pan.CanSwitch(to) && ProperManager.CanSwitchBlock())
                {
                    if (!m_isTutorial || (m_isTutorial && m_tutorialValidCoords.Contains(to)))
                    {
                        PuzzleBlockWrapper toWrapper = this[to];

                        TrySwitchTwoWrapper(this[m_chooseCoord], toWrapper, SwitchStage.Switching);

                        m_fsm.PerformTransition(new PSToSwitchTransition(), this);

                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// enduserInput和newround都要调用
        /// 不管怎么样，开始
        /// </summary>
        public void HandleRoundEnd()
        {
            // Clears the combo and notifies the core, skill and rage managers before announcing
            // the pan round end.
            m_currentCombo = 0;

            m_pan.RoundEnd();

            SkillManager.RoundEnd();

            RageManager.RoundEnd();

            RoundEnd = false;

            Singleton<EventSystem>.Instance.FirePanRoundEndEvent(this, null);
        }

        private void HandleEnterEnemyMove(object sender, EnterEnemyMoveArg e)
        {
            UnHint();
        }

        private void HandleBattleInitEnd(object sender, BattleInitArg e)
        {
            BattleMain main = sender as BattleMain;
            
            // The tutorial flag is stored before AtStart, so the board starts in the right
            // tutorial mode.
            m_isTutorial = e.IsTutorial;

            AtStart(e.LevelData, 0, main);
        }

        private void HandlerTargetEnd(object sender, EventArgs e)
        {
            PerformBeforeIdle();
        }

        private void HandleSkillToPanEvent(object sender, SkillToPanEventArg e)
        {
            PelviRio.GameDebug.Log("Handle Skill to pan");

            // If the skill node is already Ready or InProgress, the spawn starts immediately; the
            // node is then armed and the skill loaded either way.
            if (m_checkNodes[CheckTag.SkillCheck].Status != CheckNodeStatus.End)
            {
                SkillManager.StartSkillSpawn(SkillDataManager.Instance.GetData(e.Info.SkillID));
            }

            m_checkNodes[CheckTag.SkillCheck].SetReady(BlockSwitched);

            SkillManager.LoadSkill(e);
        }

        private void HandleSkillReadyToPan(object sender, SkillReadyToPanArg arg)
        {
            // Only enemy block skills of type TurnBlock, while no shield is up, start the boss
            // flash; Reset turns it off.
            if (arg.Atker.CharGroup == CharacterGroup.Enemy && arg.skill.Type == SkillType.Block)
            {
                if (!SkillManager.IsOnShield)
                {
                    BlockSkillData bsData = BlockSkillDataManager.Instance.GetData(arg.skill.TypeArg1);
                    if (bsData != null && bsData.SkillType == BSType.TurnBlock)
                    {
                        PlayBossSkillFlash(true);
                    }
                }
            }
        }

        private void HandlerPlayerSkillStateChange(object sender, PlayerSkillStateArg arg)
        {
            // Both normal and suppressed skills end here, which is where the envelope flash stops.
            if (arg.IsEnd)
            {
                PelviRio.GameDebug.Log("Skill End!");

                SkillManager.FinishPlaySkill();

                // 不管是被压制还是正常的技能方式，最后都会走到这里
                StopEnvelopFlash();
            }
            else
            {
                PelviRio.GameDebug.Log("Skill Start");

                PlayEnvelopFlash();
            }
        }

        /// <summary>
        /// 玩家轮次结束时设置
        /// 客户端自己就不能根据不同时间系统以及延迟问题判断当前是否是玩家回合结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleBattleTurnEnd(object sender, BattleTurnEndArg e)
        {
            // Acts once per turn end, and only while the FSM is in Relocate. The event's swap flag
            // is stored for every later SetReady(BlockSwitched) call, then the switch-sensitive
            // nodes are re-armed.
            if (!RoundEnd && m_fsm.CurrentStateID == (int)PanStateID.Relocate)
            {
                RoundEnd = true;

                // 标记是否进行交换或者调料强制处理
                m_blockSwitched = e.IsThisTurnSwitch;

                // 重置节点信息，待继续处理节点
                ResetCheckNodesReady();
            }
        }

        private void HandleLastBonus(object sender, EnterLastBonusArg arg)
        {
            Debug.Log("Enter Lst bonus");
            // Arms the last-bonus node; CheckLastBonus then passes and PerformLastBonus runs.
            m_checkNodes[CheckTag.LastBonus].SetReady(BlockSwitched);
        }

        private void HandlerTutorialEnd(object sender, TutorialEndArg arg)
        {
            Debug.Log("Tutorial End");
            m_isTutorial = false;

            // Clears the list object shared with whoever called BuildTutorial.
            m_tutorialValidCoords.Clear();

            StartCheckHint();
        }

        public void HandlerItemCount(object obj, EventArgs arg)
        {
            ProperManager.HandleRefreshCount();
        }

        /// <summary>
        /// 收到消息去加载一个调料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void HandlerBlockProper(object sender, BlockProperArg arg)
        {
            ProperManager.LoadProper(arg.Proper, arg.Item);
        }

        private void HandleShieldDestory(object sender, EventArgs arg)
        {
            SkillManager.HandleShieldDestory();
        }

        private void HandleLeaveBattle(object obj, ChangeSceneArg arg)
        {
            if (arg.From == Level.Battle)
            {
                Debug.Log("Despawn All");
            }
        }

        private void HandleBattlePlayBlockHappy(object obj, EventArgs arg)
        {
            foreach (PuzzleBlockWrapper wrapper in m_blockWrapperArray)
            {
                if (wrapper != null)
                {
                    wrapper.PlayEmotion(EmotionType.Emotion_Happy);
                }
            }

            // Stage End stops the Running-only logic after every wrapper plays the happy emotion.
            m_currentStage = PanStage.End;
        }

        private void HandleBattleFailed(object obj, EventArgs arg)
        {
            foreach (PuzzleBlockWrapper wrapper in m_blockWrapperArray)
            {
                if (wrapper != null)
                {
                    wrapper.PlayEmotion(EmotionType.Emotion_Sad);
                }
            }

            m_currentStage = PanStage.End;

            // Same as the happy case but sad, and a failure may also be recorded.
            CheckRecordFailCount();
        }

        private void CheckRecordFailCount()
        {
            // Fail counts are only kept when GameManager reports the last level is being played,
            // and the count is written to file at once.
            if (Singleton<GameManager>.Instance.IsPlayingLastLevel())
            {
                Singleton<UserDataManager>.Instance.UserLevelData.IncreaseFailCount();
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.LevelData);
            }
        }

        private void HandlerBattleEnd(object obj, ShowGameEndArg arg)
        {
        }

        /// <summary>
        /// float值为UI 上面对应的值
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 BlockPosToFXPos(Vector3 pos)
        {
            // Block特效层的位置
            Vector3 worldPos = BlockRoot.transform.TransformPoint(pos);

            // From BlockRoot local space through world space into FX front-root local space.
            return FXManager.FrontRoot.transform.InverseTransformPoint(worldPos);
        }
        #endregion

        #region LifeCircle
        private void RegistEvent()
        {
            // Unsubscribing first makes registration repeatable; sixteen handlers are attached.
            UnRegistEvent();

            Singleton<EventSystem>.Instance.BattleInitEnd += HandleBattleInitEnd;

            Singleton<EventSystem>.Instance.ResetGamePuzzleHandler += HandleResetGame;

            Singleton<EventSystem>.Instance.EnterEnemyMoveHandler += HandleEnterEnemyMove;

            Singleton<EventSystem>.Instance.SkillToPanEventHandler += HandleSkillToPanEvent;

            Singleton<EventSystem>.Instance.LastBonusHandler += HandleLastBonus;

            Singleton<EventSystem>.Instance.BattleTurnEndHandler += HandleBattleTurnEnd;

            Singleton<EventSystem>.Instance.TutorialEndHandler += HandlerTutorialEnd;

            Singleton<EventSystem>.Instance.PlayerSkillStateHandler += HandlerPlayerSkillStateChange;

            Singleton<EventSystem>.Instance.BlockProperHandler += HandlerBlockProper;

            Singleton<EventSystem>.Instance.BattleShowTargetEndHandler += HandlerTargetEnd;

            Singleton<EventSystem>.Instance.RefreshBattleItemHandler += HandlerItemCount;

            Singleton<EventSystem>.Instance.BattleShieldDestroyHandler += HandleShieldDestory;

            Singleton<EventSystem>.Instance.ChangeSceneHandler += HandleLeaveBattle;

            Singleton<EventSystem>.Instance.SkillReadyToPanHandler += HandleSkillReadyToPan;

            Singleton<EventSystem>.Instance.BattleFailHandler += HandleBattleFailed;

            Singleton<EventSystem>.Instance.BattlePlayBlockHappyHandler += HandleBattlePlayBlockHappy;
        }

        private void UnRegistEvent()
        {
            // Skipped when the event system singleton is gone; otherwise the same sixteen handlers
            // are detached.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.EnterEnemyMoveHandler -= HandleEnterEnemyMove;

                Singleton<EventSystem>.Instance.ResetGamePuzzleHandler -= HandleResetGame;

                Singleton<EventSystem>.Instance.BattleInitEnd -= HandleBattleInitEnd;

                Singleton<EventSystem>.Instance.SkillToPanEventHandler -= HandleSkillToPanEvent;

                Singleton<EventSystem>.Instance.LastBonusHandler -= HandleLastBonus;

                Singleton<EventSystem>.Instance.TutorialEndHandler -= HandlerTutorialEnd;

                Singleton<EventSystem>.Instance.BattleTurnEndHandler -= HandleBattleTurnEnd;

                Singleton<EventSystem>.Instance.PlayerSkillStateHandler -= HandlerPlayerSkillStateChange;

                Singleton<EventSystem>.Instance.BlockProperHandler -= HandlerBlockProper;

                Singleton<EventSystem>.Instance.BattleShowTargetEndHandler -= HandlerTargetEnd;

                Singleton<EventSystem>.Instance.RefreshBattleItemHandler -= HandlerItemCount;

                Singleton<EventSystem>.Instance.BattleShieldDestroyHandler -= HandleShieldDestory;

                Singleton<EventSystem>.Instance.ChangeSceneHandler -= HandleLeaveBattle;

                Singleton<EventSystem>.Instance.SkillReadyToPanHandler -= HandleSkillReadyToPan;

                Singleton<EventSystem>.Instance.BattleFailHandler -= HandleBattleFailed;

                Singleton<EventSystem>.Instance.BattlePlayBlockHappyHandler -= HandleBattlePlayBlockHappy;
            }
        }

        private void OnDestroy()
        {
            // Detaches the handlers so the event system holds no reference to the destroyed scene.
            UnRegistEvent();
        }

        #endregion
    }
}

/*
 * Drives a ring-shaped level map that turns around its X axis. Drags set a signed roll speed, and
 * while the world is initialised and moving, Update turns m_MapRoot and keeps it within soft
 * limits. The same frame switches which land pieces are active, blends fog and sky colours between
 * neighbouring lands, and repositions the on-screen level buttons. m_RollAngle is the shared
 * state: the root's X rotation mirrors it, and every land, button, cloud and limit calculation
 * reads it. Start builds the map from Map1, creating UI buttons only for unlocked levels. One
 * frame later it starts a tutorial or the MoveToNextLevel/MoveNextEnd chain of tweens, timers,
 * panels and level starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PelviRio;
using Garvibex.UI;
using UnityEngine.UI;

namespace Garvibex.World
{
    public class WorldMain : MonoBehaviour, IDragPanel
    {
        /// <summary>
        /// Multiplier in UpdateMapRoll, where each frame's roll is m_CurrentSpeed * m_RollSpeed *
        /// deltaTime.
        /// </summary>
        public int m_RollSpeed = 1;

        /// <summary>
        /// Parent of the UI LevelButton instances created in InitMapLand and UnLockAnim;
        /// HideWorldMap and ShowMainUI toggle it together with m_MainUIRoot.
        /// </summary>
        public GameObject m_LevelButtonPanel = null;

        public GameObject m_MainUIRoot = null;

        /// <summary>
        /// 舞台正常旋转比例 
        /// </summary>
        public float m_NormalRollRATIO = 5f;

        /// <summary>
        /// 舞台超出上下限制角度角速度
        /// </summary>
        public float m_LimitRollRATIO = 15f;

        /// <summary>
        /// 舞台超出上下限制角度
        /// </summary>
        public float m_LimitAngle = 20f;

        /// <summary>
        /// Written by RefreshCloud as a cloud progress ratio, with no upper clamp. Example:
        /// LimitMaxAngle 200, m_StartShowCloudAngle 30 and roll 185 give (185 + 30 - 200) / 30 =
        /// 0.5.
        /// </summary>
        public float LevelLockT = 0f;

        /// <summary>
        /// 舞台自动旋转角速度百分比
        /// </summary>
        public float m_AutoRollRATIO = 5f;

        /// <summary>
        /// 舞台自动旋转的角速度
        /// </summary>
        public float m_AutoRollSpeed = 100f;

        public float m_RollOffset = 20f;
        /// <summary>
        /// How many degrees before LimitMaxAngle the cloud starts moving in.
        /// </summary>
        public float m_StartShowCloudAngle = 30f;
        public WorldMainPanel m_WorldMainUI = null;
        /// <summary>
        /// Initialised with this in InitWorldMap, so it forwards drags to OnDrag.
        /// </summary>
        public DragPanel m_DragPanel;
        /// <summary>
        /// Renders the 3D map. Get3DToUIPos and RefreshFlare read it, and HideWorldMap enables or
        /// disables it.
        /// </summary>
        public Camera m_WorldCamera;
        /// <summary>
        /// Announced in Awake through the UI camera event, and used in Get3DToUIPos to turn screen
        /// points back into UI space.
        /// </summary>
        public Camera m_3DUICamera;
        /// <summary>
        /// Rotated transform whose local X Euler angle is kept at -m_RollAngle, either by Rotate, a
        /// direct set or a relative tween.
        /// </summary>
        public GameObject m_MapRoot;
        /// <summary>
        /// 关卡按钮 列表
        /// </summary>
        private List<LevelButtonObj> m_LevelButtonMap = new List<LevelButtonObj>();

        /// <summary>
        /// 包含unlock 与lock的关卡表
        /// </summary>
        private List<LevelButtonObj> m_AllLevelButtonList = new List<LevelButtonObj>();

        /// <summary>
        /// 关卡按钮布局表
        /// </summary>
        private List<MapLandObj> m_LevelLandMap = new List<MapLandObj>();

        /// <summary>
        /// 关卡布局数量表 计算整个进度的百分比
        /// </summary>
        private List<int> m_LevelLandCount = new List<int>();

        /// <summary>
        /// The current level's button sits this many degrees ahead of m_RollAngle. GetAngleByLevel
        /// subtracts it, and the atmosphere code adds it to pick the land it blends from.
        /// </summary>
        public float m_CurrentLevelOffAngle = 40f;
        public float m_LevelButtonDisOffset = 25f;
        /// <summary>
        /// Subtracted from each button's absolute angle to get its StartShowAngle, so a button can
        /// appear this many degrees before its anchor reaches the reference angle.
        /// </summary>
        public float m_LevelButtonAngleOffset = 25f;

        public int m_DefualtShowLevel = 3;
        public MeshRenderer m_SkyMat;
        public MeshRenderer m_CloudMat;
        public MeshRenderer m_MoonMat;
        public MeshRenderer m_StarMat;
        /// <summary>
        /// Supplies the ratio bands and brightness values RefreshFlare uses.
        /// </summary>
        public FlareLightLimite m_FlaerLight;
		/// <summary>
		/// Signed roll speed. Positive values increase m_RollAngle, and an upward drag (positive
		/// delta.y) makes it negative.
		/// </summary>
		private float m_CurrentSpeed;
		//当前舞台角度
		private float m_RollAngle;
		//不自动修正的偏移角度
		private float m_ManualRoll;
		//舞台旋转
		private float m_RollRATIO;
        //是否自动旋转
        private bool m_InAutoRoll;
        //上一次显示的地块
        private int m_LastCurrentLand;
        //是否初始化世界
        private bool m_InitWorld;
        /// <summary>
        /// 1-based index of the level the player is on, read from GameManager in InitWorldMap.
        /// MoveToNextLevel uses it to pick the angle step and the marker's next parent.
        /// </summary>
        private int m_NowLevel;
        private bool m_InTutorial;
        private bool m_CloudShowMax = false;
        private GameObject m_MapLand;
        private GameObject m_CurrentObj;
        private Animator m_CurrentObjAnimator;
        private GameObject m_CurrentAnimObj;
        /// <summary>
        /// Upper roll bound: the angle of the last created button plus one degree. InitMapLand sets
        /// it and UnLockAnim recomputes it.
        /// </summary>
        private float LimitMaxAngle;
        /// <summary>
        /// While true, IsSpeedZero reports false, so Update keeps refreshing buttons during the
        /// tween in MoveToNextLevel.
        /// </summary>
        private bool m_IsInAutoMove = false;
        /// <summary>
        /// Set whenever a blend writes render settings, so that on leaving a blend window
        /// ResetMapLandObjSetting runs exactly once.
        /// </summary>
        private bool m_HadChangeSetting = false;
        /// <summary>
        /// Set when a PassLevel tutorial starts at init; it stops MoveNextEnd from opening a game
        /// notice.
        /// </summary>
        private bool m_HadStartTutorial = false;
        //刚开放的功能
        private UnLockFuncData m_UnLockFunc;
        public float CurrentSpeed { get { return m_CurrentSpeed; } }
        public bool InitWorld { get { return m_InitWorld; } }
        private float deltaTime { get { return Time.deltaTime; } }

        /// <summary>
        /// Publishes m_3DUICamera as the main UI camera through the event system, in Awake so it
        /// runs before this object's Start.
        /// </summary>
        void Awake()
        {
            RefreshGameUICameraArg arg = new RefreshGameUICameraArg();
            arg.mainCamera = m_3DUICamera;
            EventSystem.Instance.FireRefreshGameUICameraEvent(this, arg);
        }

        /// <summary>
        /// m_InitWorld stays false until the deferred block in InitWorldMap sets it, so Update does
        /// nothing before the map is built.
        /// </summary>
        void Start()
        {
            m_InitWorld = false;
            RegistEvent();
            InitWorldMap();
        }

        private void InitActivePanel()
        {

        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            EventSystem.Instance.RefreshCurrentLevelHandler += RefershCurrentLevelEvent;
                    EventSystem.Instance.UnLockLevelHandler += UnLockAnim;
                    EventSystem.Instance.RefreshPortraitHandler += RefreshPortrait;
                    EventSystem.Instance.HideWorldCameraHandler += HideWorldMap;
                    EventSystem.Instance.ShowMainUIHandler += ShowMainUI;
        }

        /// <summary>
        /// Skips unhooking when EventSystem.Instance is null.
        /// </summary>
        private void UnRegistEvent()
        {
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.RefreshCurrentLevelHandler -= RefershCurrentLevelEvent;
                EventSystem.Instance.UnLockLevelHandler -= UnLockAnim;
                EventSystem.Instance.RefreshPortraitHandler -= RefreshPortrait;
                EventSystem.Instance.HideWorldCameraHandler -= HideWorldMap;
                EventSystem.Instance.ShowMainUIHandler -= ShowMainUI;
            }
        }

        #region IDragPanel
        /// <summary>
        /// Each drag replaces the speed rather than adding to it: speed = (delta.y / deltaTime) /
        /// -30. Example: delta.y -3 over 0.02 s gives -150 / -30 = 5. Dragging upward also clears
        /// m_CloudShowMax so the cloud can be recomputed.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (delta.y > 0)
            {
                m_CloudShowMax = false;
            }
            m_CurrentSpeed = (delta.y / deltaTime) / -30.0f;
        }
        public void OnDragEnd(Vector2 delta)
        {

        }
        #endregion

        /// <summary>
        /// In a tutorial the roll, land switching and atmosphere blending are skipped, but the
        /// cloud, button positions and UI still refresh.
        /// </summary>
        void Update()
        {
            if (m_InitWorld && !IsSpeedZero())
            {
                if (!GameUIManager.Instance.InTutorial)
                {
                    UpdateMapRoll();
                    RefreshMapShow();
                    RefreshMapLandSetting();
                }
                RefreshCloud();
                InitButtonPos();
                m_WorldMainUI.RefreshUIByWorldMnager();
            }
        }

        /// <summary>
        /// Never reports zero during an auto move. Otherwise a speed within ±0.01 is snapped to
        /// exactly 0, which stops Update from working on later frames.
        /// </summary>
        private bool IsSpeedZero()
        {
            bool result = false;
            if (!m_IsInAutoMove)
            {
                if (m_CurrentSpeed == 0)
                {
                    result = true;
                }
                else if (m_CurrentSpeed < 0.01f && m_CurrentSpeed > -0.01f)
                {
                    m_CurrentSpeed = 0;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 舞台表现规则
        /// 计算舞台旋转
        /// </summary>
        private void UpdateMapRoll()
        {
            // While a finger is down (began or moved) and no auto roll is running, the drag speed
            // is kept as set. Otherwise it decays toward 0 by m_RollRATIO * deltaTime per frame.
            // Example: speed 10, ratio 5, dt 0.02 gives 10 * 0.9 = 9.
            if (Input.touchCount > 0 && !m_InAutoRoll && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved))
            {
            }
            else
            {
                m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, 0, m_RollRATIO * Time.deltaTime);
            }

            // Below zero the map springs back. A speed in (-2, 0] is replaced by +m_AutoRollSpeed
            // with the auto damping, a speed still heading further negative gets the heavier limit
            // damping, and a positive speed keeps its current ratio.
            if (m_RollAngle < 0)
            {
                m_InAutoRoll = true;
                if (m_CurrentSpeed <= 0 && m_CurrentSpeed > -2)
                {
                    m_CurrentSpeed = m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if (m_CurrentSpeed < 0)
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else if (m_RollAngle > LimitMaxAngle)
            {
                // Mirror of the lower case. A speed in [0, 2) becomes -m_AutoRollSpeed, and a
                // speed still pushing upward is damped by m_LimitRollRATIO.
                m_InAutoRoll = true;
                if (m_CurrentSpeed >= 0 && m_CurrentSpeed < 2)
                {
                    m_CurrentSpeed = -m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if (m_CurrentSpeed > 0)
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else
            {
                // Inside [0, LimitMaxAngle] the normal damping applies.
                m_RollRATIO = m_NormalRollRATIO;
            }

            // Overshoot is capped at m_LimitAngle past either end, so m_RollAngle stays within
            // [-m_LimitAngle, LimitMaxAngle + m_LimitAngle]. Example: limit 200, m_LimitAngle 20,
            // angle 215 and roll 10 is trimmed to 5, reaching 220.
            float roll = m_CurrentSpeed * m_RollSpeed * deltaTime;
            if (roll != 0)
            {
                if (roll + m_RollAngle > LimitMaxAngle + m_LimitAngle)
                {
                    roll = LimitMaxAngle + m_LimitAngle - m_RollAngle;
                }
                else if (roll + m_RollAngle < -m_LimitAngle)
                {
                    roll = -m_LimitAngle - m_RollAngle;
                }

                // Negative X rotation matches RefreshCameraCurrent, which sets the local X Euler
                // angle to -m_RollAngle.
                m_MapRoot.transform.Rotate(new Vector3(-roll, 0, 0));
                m_RollAngle += roll;
                m_ManualRoll += roll;
            }

            // Auto roll ends only once the angle is strictly inside (0, LimitMaxAngle).
            if (m_InAutoRoll && m_RollAngle > 0 && m_RollAngle < LimitMaxAngle)
            {
                m_InAutoRoll = false;
            }
        }

        /// <summary>
        /// The integer cast happens before the division, so angles from -89 to 89 all map to land
        /// 0.
        /// </summary>
        private void RefreshMapShow()
        {
            int curland = (int)m_RollAngle / 90;
            // Only a change of land does work, and then exactly lands curland-1 to curland+1 stay
            // active. Example: roll 200 gives land 2, so lands 1, 2 and 3 are on.
            if (curland >= 0 && curland != m_LastCurrentLand)
            {
                m_LastCurrentLand = curland;
                for (int i = 0; i < m_LevelLandMap.Count; i++)
                {
                    if (i >= curland - 1 && i <= curland + 1)
                    {
                        m_LevelLandMap[i].GameObj.SetActive(true);
                    }
                    else
                    {
                        m_LevelLandMap[i].GameObj.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// The land used here is the one at the current level's position (roll plus
        /// m_CurrentLevelOffAngle), not the land in the middle of the view.
        /// </summary>
        private void RefreshMapLandSetting()
        {
            // Both the land index and the in-land offset come from the integer-truncated sum.
            // Example: roll 170 and offset angle 40 give land 2 at 30 degrees in.
            int curland = (int)(m_RollAngle + m_CurrentLevelOffAngle) / 90;
            int nextland = curland + 1;
            int lastland = curland - 1;
            int offangle = (int)(m_RollAngle + m_CurrentLevelOffAngle) % 90;
            MapLandObj curObj = m_LevelLandMap[curland];
            MapLandObj nextObj = null;
            if (m_LevelLandMap.Count > nextland)
            {
                nextObj = m_LevelLandMap[nextland];
            }
            MapLandObj lastobj = null;
            if (curland > 0)
            {
                lastobj = m_LevelLandMap[lastland];
            }
            // Flares are refreshed for the current and next land every active frame; RefreshFlare
            // ignores a null land.
            RefreshFlare(curObj);
            RefreshFlare(nextObj);
            // The first half of a transition window runs from curObj.StartChangeAngle up to the
            // 90-degree boundary. The window extends nextObj.EndChangeAngle degrees into the next
            // land. Example: StartChangeAngle 60, next EndChangeAngle 20 and offangle 75 puts 15
            // of the window's 50 degrees behind.
            if (offangle > curObj.StartChangeAngle && nextObj != null)
            {
                float rate = (offangle - curObj.StartChangeAngle) / (90 - curObj.StartChangeAngle + nextObj.EndChangeAngle);
                // Each property is written only when the two lands differ in it.
                if (curObj.FogColor != nextObj.FogColor)
                {
                    RenderSettings.fogColor = MathUtility.LerpColor(curObj.FogColor, nextObj.FogColor, rate);
                    m_HadChangeSetting = true;
                }
                if (curObj.FogSetting != nextObj.FogSetting)
                {
                    RenderSettings.fogStartDistance = Mathf.Lerp(curObj.FogSetting.x, nextObj.FogSetting.x, rate);
                    RenderSettings.fogEndDistance = Mathf.Lerp(curObj.FogSetting.y, nextObj.FogSetting.y, rate);
                    m_HadChangeSetting = true;
                }
                if (curObj.SkyColor != nextObj.SkyColor)
                {
                    this.m_SkyMat.material.color = MathUtility.LerpColor(curObj.SkyColor, nextObj.SkyColor, rate);
                    m_HadChangeSetting = true;
                }
                if (curObj.CloudColor != nextObj.CloudColor)
                {
                    this.m_CloudMat.material.color = MathUtility.LerpColor(curObj.CloudColor, nextObj.CloudColor, rate);
                    m_HadChangeSetting = true;
                }
                if (curObj.MoonColor != nextObj.MoonColor)
                {
                    m_MoonMat.material.color = MathUtility.LerpColor(curObj.MoonColor, nextObj.MoonColor, rate);
                    m_HadChangeSetting = true;
                }

                if (curObj.StarColor != nextObj.StarColor)
                {
                    // Unlike the others, star colour goes through sharedMaterial. It therefore
                    // changes the shared asset material rather than a per-renderer instance.
                    m_StarMat.sharedMaterial.color = MathUtility.LerpColor(curObj.StarColor, nextObj.StarColor, rate);
                    m_HadChangeSetting = true;
                }
            }
            else if (lastobj != null && offangle < curObj.EndChangeAngle)
            {
                // The second half of the same window. Adding 90 measures the offset from the
                // previous land's StartChangeAngle. Example: last land starting at 60, current
                // EndChangeAngle 20 and offangle 5 put 35 of 50 degrees behind.
                float rate = (offangle - lastobj.StartChangeAngle + 90) / (90 - lastobj.StartChangeAngle + curObj.EndChangeAngle);
                if (lastobj.FogColor != curObj.FogColor)
                {
                    RenderSettings.fogColor = MathUtility.LerpColor(lastobj.FogColor, curObj.FogColor, rate);
                    m_HadChangeSetting = true;
                }
                if (lastobj.FogSetting != curObj.FogSetting)
                {
                    RenderSettings.fogStartDistance = Mathf.Lerp(lastobj.FogSetting.x, curObj.FogSetting.x, rate);
                    RenderSettings.fogEndDistance = Mathf.Lerp(lastobj.FogSetting.y, curObj.FogSetting.y, rate);
                    m_HadChangeSetting = true;
                }
                if (lastobj.SkyColor != curObj.SkyColor)
                {
                    this.m_SkyMat.material.color = MathUtility.LerpColor(lastobj.SkyColor, curObj.SkyColor, rate);
                    m_HadChangeSetting = true;
                }
                if (lastobj.CloudColor != curObj.CloudColor)
                {
                    this.m_CloudMat.material.color = MathUtility.LerpColor(lastobj.CloudColor, curObj.CloudColor, rate);
                    m_HadChangeSetting = true;
                }
                if (lastobj.MoonColor != curObj.MoonColor)
                {
                    m_MoonMat.material.color = MathUtility.LerpColor(lastobj.MoonColor, curObj.MoonColor, rate);
                    m_HadChangeSetting = true;
                }

                if (lastobj.StarColor != curObj.StarColor)
                {
                    m_StarMat.sharedMaterial.color = MathUtility.LerpColor(lastobj.StarColor, curObj.StarColor, rate);
                    m_HadChangeSetting = true;
                }

            }
            else
            {
                // Outside both windows the exact values of the current land are restored once,
                // after a blend has written something.
                if (m_HadChangeSetting)
                {
                    m_HadChangeSetting = false;
                    ResetMapLandObjSetting();
                }
            }
        }

        /// <summary>
        /// Snaps every fog and sky setting to the land at the current level's position.
        /// InitWorldMap uses it to set the starting look, and RefreshMapLandSetting uses it when a
        /// blend window is left.
        /// </summary>
        private void ResetMapLandObjSetting()
        {
            int curland = (int)(m_RollAngle + m_CurrentLevelOffAngle) / 90;
            MapLandObj curObj = m_LevelLandMap[curland];
            if(curObj != null)
            {
                RenderSettings.fogColor = curObj.FogColor;

                RenderSettings.fogStartDistance = curObj.FogSetting.x;
                RenderSettings.fogEndDistance = curObj.FogSetting.y;
                this.m_SkyMat.material.color = curObj.SkyColor;
                this.m_CloudMat.material.color = curObj.CloudColor;
                m_MoonMat.material.color = curObj.MoonColor;
                m_StarMat.sharedMaterial.color = curObj.StarColor;
            }
        }

        /// <summary>
        /// 云的显示 计算出LevelLockT 的值确定 云进出的位置
        /// </summary>
        private void RefreshCloud()
        {
            //判断lock的关卡在哪里
            if (!m_CloudShowMax)
            {
                bool showcloud = m_RollAngle + m_StartShowCloudAngle > LimitMaxAngle ? true : false;
                if (showcloud)
                {
                    // The ratio grows from 0 at m_StartShowCloudAngle before LimitMaxAngle to 1 at
                    // the limit. Reaching 1 latches m_CloudShowMax and freezes LevelLockT until a
                    // drag up, a level refresh or an unlock clears it.
                    float ratio = (m_RollAngle + m_StartShowCloudAngle - LimitMaxAngle) / m_StartShowCloudAngle;
                    LevelLockT = ratio;
                    if (ratio >= 1)
                        m_CloudShowMax = true;
                }
                else
                    LevelLockT = 0;
            }
        }

        /// <summary>
        /// 刷新光照的强度
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshFlare(MapLandObj obj)
        {
            // A flare's position is measured along world Z as a fraction of the distance from the
            // world camera to the cloud mesh. Flares below y = 0 or with positive z are left
            // untouched.
            if (obj != null && obj.LensFlares.Count > 0)
            {
                float cameraz = m_WorldCamera.transform.position.z;

                float distance = Mathf.Abs(m_CloudMat.transform.position.z - cameraz);
                float ratio = m_FlaerLight.MiddleRatio - m_FlaerLight.BottomRatio;

                for (int i = 0; i < obj.LensFlares.Count; i++)
                {
                    LensFlare flare = obj.LensFlares[i];

                    if (flare.transform.position.y < 0 || flare.transform.position.z > 0)
                    {
                        continue;
                    }

                    float flarerate = (flare.transform.position.z - cameraz) / distance;

                    // Bands from far to near: above TopRatio the flare is off, above MiddleRatio
                    // it is at TopLight, between BottomRatio and MiddleRatio it is interpolated,
                    // and below that it is at BottomLight. Example: Bottom 0.2, Middle 0.6 and
                    // rate 0.4 give t = 0.5.
                    if (flarerate > m_FlaerLight.TopRatio)
                    {
                        flare.brightness = 0;
                    }
                    else if (flarerate > m_FlaerLight.MiddleRatio)
                    {
                        flare.brightness = m_FlaerLight.TopLight;
                    }
                    else if (flarerate > m_FlaerLight.BottomRatio)
                    {
                        flare.brightness = Mathf.Lerp(m_FlaerLight.BottomLight, m_FlaerLight.TopLight, (flarerate - m_FlaerLight.BottomRatio) / ratio);
                    }
                    else
                    {
                        flare.brightness = m_FlaerLight.BottomLight;
                    }
                }
            }
        }

        #region Handheld
        /// <summary>
        /// 初始化环形地图
        /// </summary>
        private void InitWorldMap()
        {
            PlatFormManager.Instance.HideSDKButton(true);
            this.m_NowLevel = GameManager.Instance.CurrentIndex;
            // For a Wanted level the user data first refreshes GameManager's current level, and
            // the index is read again afterwards.
            if (GameManager.Instance.CurrentLevelData.LevelType == LevelType.Wanted)
            {
                UserDataManager.Instance.UserLevelData.RefreshGameManagerCurrentLevel();
                m_NowLevel = GameManager.Instance.CurrentIndex;
            }

            m_DragPanel.Init(this);
            m_InAutoRoll = false;
            m_RollAngle = 0;
            // Starting damping, used until UpdateMapRoll assigns one of the configured ratios.
            m_RollRATIO = 0.5f;
            m_LastCurrentLand = 0;
            // InitMapLand must run first, because the following calls read m_LevelButtonMap and
            // m_LevelLandMap to find angles and parent the marker.
            InitMapLand();
            RefreshCurrentLevelButton(this.m_NowLevel);
            SetLevelCurrent();
            RefreshCloud();

            this.ResetMapLandObjSetting();


            // Button placement, UI init and the tutorial-or-continue decision wait one frame.
            // m_InitWorld is set last, so Update starts only afterwards; when no tutorial runs,
            // TutorialEndCallBack is called before that flag is set.
            UnityTimer.Instance.WaitForFrame(1, () =>
            {
                InitButtonPos();
                m_WorldMainUI.InitUI(this);

                TutorialData tutorial = TutorialDataManager.Instance.GetCanStartTutorialData(TutorialStartType.PassLevel);
                if (tutorial != null)
                {
                    m_HadStartTutorial = true;
                    GameUIManager.Instance.StartTutorial(tutorial, TutorialEndCallBack);
                }
                else
                {
                    TutorialEndCallBack();
                }
                this.m_InitWorld = true;
            });
        }

        /// <summary>
        /// 初始化地块
        /// </summary>
        private void InitMapLand()
        {
            // Only one map prefab, named Map1, is loaded.
            int maxMap = 1;
            // Its count decides how many button anchors get UI buttons, and entry i is passed to
            // button i.
            List<List<int>> idList = LevelDataManager.Instance.GetDataIdList(UserDataManager.Instance.UserLevelData.UnLockLevelId);
            for (int i = 1; i <= maxMap; i++)
            {
                string mapname = string.Format("Map{0}", i);
                int index = 0;
                m_MapLand = AssetManager.Instance.LoadInstance(mapname);
                m_MapLand.transform.SetParent(m_MapRoot.transform);
                m_MapLand.transform.localPosition = Vector3.zero;
                if (m_MapLand != null)
                {
                    MapLandManager temLand = m_MapLand.GetComponent<MapLandManager>();
                    if (temLand != null)
                    {
                        temLand.LoadMapLands();
                        int maxland = temLand.MapLandList.Count;
                        for (int j = 0; j < maxland; j++)
                        {
                            temLand.MapLandList[j].GameObj.SetActive(true);
                            // Lands are rotated 90 degrees apart around X, so land j covers the
                            // quarter turn starting at j * 90 and a roll angle divided by 90
                            // yields a land index.
                            temLand.MapLandList[j].transform.localEulerAngles = new Vector3(index * 90, 0, 0);
                            index++;
                            List<GameObject> lbList = GameUtility.FindAllChildrenByTag(temLand.MapLandList[j].gameObject, "LevelButton");
                            for (int k = 0; k < lbList.Count; k++)
                            {
                                LevelButtonObj lb = new LevelButtonObj();
                                lb.LevelButton3dObj = lbList[k];
                                // A button's angle within its land comes from Atan2 of its
                                // absolute local y and z, converted by MathUtility.GetAngleByRad,
                                // and is negated when the anchor lies below the land's origin.
                                float disy = Mathf.Abs(lbList[k].transform.localPosition.y);
                                float disz = Mathf.Abs(lbList[k].transform.localPosition.z);


                                lb.Angle = (float)MathUtility.GetAngleByRad(Mathf.Atan2(disy, disz));
                                if (lbList[k].transform.localPosition.y < 0)
                                {
                                    lb.Angle = -lb.Angle;
                                }
                                lb.LandIndex = j;
                                // Example: land 2, angle 30 and angle offset 25 give
                                // StartShowAngle 2 * 90 + 30 - 25 = 185.
                                lb.StartShowAngle = lb.LandIndex * 90 + lb.Angle - this.m_LevelButtonAngleOffset;
                                m_AllLevelButtonList.Add(lb);
                                // Every anchor is kept in m_AllLevelButtonList, but only the first
                                // idList.Count anchors, in land order then tag-search order, get a
                                // UI button and stay active. The rest wait for UnLockAnim.
                                if (m_LevelButtonMap.Count < idList.Count)
                                {
                                    lbList[k].SetActive(true);
                                    GameObject levelButton = AssetManager.Instance.LoadInstance("LevelButton");
                                    levelButton.transform.SetParent(m_LevelButtonPanel.transform);
                                    levelButton.transform.localScale = Vector3.one;

                                    LevelButton lbScript = levelButton.GetComponent<LevelButton>();
                                    lb.Script = lbScript;
                                    m_LevelButtonMap.Add(lb);
                                }
                                else
                                {
                                    lbList[k].SetActive(false);
                                }
                            }

                            // Count is checked before the Add, so lands from index 2 on start
                            // inactive and only lands 0 and 1 stay on, matching the window
                            // RefreshMapShow keeps for land 0.
                            if (this.m_LevelLandMap.Count >= 2)
                            {
                                temLand.MapLandList[j].GameObj.SetActive(false);
                            }
                            m_LevelLandMap.Add(temLand.MapLandList[j]);
                        }
                        temLand.InitChar();
                    }
                }
                // Records how many lands this map contributed; GetMapIndexByLand and
                // GetCurrentPrecentInMap read these counts.
                m_LevelLandCount.Add(index);
            }

            for (int i = 0; i < this.m_LevelButtonMap.Count; i++)
            {
                m_LevelButtonMap[i].Script.Init(this, idList[i], m_LevelButtonMap[i].LevelButton3dObj, i);
                m_LevelButtonMap[i].Script.gameObject.name = "LevelButton" + i;
                // Sibling index Count - i gives earlier levels a higher index, so they are drawn
                // above later ones.
                m_LevelButtonMap[i].Script.transform.SetSiblingIndex(m_LevelButtonMap.Count - i);
            }

            // The roll can reach the last created button's level angle plus one degree.
            LimitMaxAngle = GetAngleByLevel(m_LevelButtonMap.Count - 1) + 1;
        }

        /// <summary>
        /// Delegates to each LevelButton.InitPos. It runs on every active frame and also one frame
        /// after layout changes.
        /// </summary>
        private void InitButtonPos()
        {
            for (int i = 0; i < m_LevelButtonMap.Count; i++)
            {
                m_LevelButtonMap[i].Script.InitPos();
            }
        }


        /// <summary>
        /// 刷新当前显示的关卡条目
        /// </summary>
        /// <param name="levelindex"></param>
        public void RefreshCurrentLevelButton(int levelindex)
        {
            // Level indexes here are 1-based. Zero or negative values change nothing.
            if (levelindex > 0)
            {
                RefreshCameraCurrent(levelindex);
                RefreshMapShow();
            }
        }

        /// <summary>
        /// 设置当前应该显示的关卡的位置
        /// </summary>
        private void SetLevelCurrent()
        {
            // At index 0, or without a new level from battle, the marker goes straight to button
            // CurrentLevelIndex. Otherwise it goes to the previous button, and MoveToNextLevel
            // moves it on.
            if (UserDataManager.Instance.UserLevelData.CurrentLevelIndex == 0 || !this.HadNewLevel())
            {
                this.RefreshLevelCurrent(UserDataManager.Instance.UserLevelData.CurrentLevelIndex + 1);
            }
            else
            {
                this.RefreshLevelCurrent(UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            }
        }

        /// <summary>
        /// 切换当前关卡
        /// </summary>
        /// <param name="level"></param>
        private void RefreshLevelCurrent(int level)
        {
            // The marker is created once with its Animator disabled, so it stays still until
            // PlayCurrentObjAnim enables it.
            if (m_CurrentObj == null)
            {
                m_CurrentObj = AssetManager.Instance.LoadInstance("LevelCurrent");
                m_CurrentObjAnimator = m_CurrentObj.GetComponent<Animator>();
                m_CurrentObjAnimator.enabled = false;
            }
            // A level past the created buttons leaves the marker where it was; otherwise it is
            // centred under that button's m_LevelCurrent holder and given the player's portrait.
            if (m_CurrentObj != null && (level - 1) < m_LevelButtonMap.Count)
            {
                m_CurrentObj.transform.SetParent(m_LevelButtonMap[level - 1].Script.m_LevelCurrent.transform);

                RectTransform rect = m_CurrentObj.GetComponent<RectTransform>();
                rect.anchoredPosition = Vector2.zero;
                rect.localScale = Vector3.one;
                RefreshPortrait(this, null);
            }

            RefreshLevelCurrentAnim(level);
        }


        private void RefreshLevelCurrentAnim(int level)
        {
            // The animation object is parked hidden under the same button. MoveNextEnd shows it,
            // and MoveToNextLevel moves it on first.
            if (m_CurrentAnimObj == null)
            {
                m_CurrentAnimObj = AssetManager.Instance.LoadInstance("LevelCurrentAnim");
            }
            if (m_CurrentAnimObj != null && (level - 1) < m_LevelButtonMap.Count)
            {
                m_CurrentAnimObj.transform.SetParent(m_LevelButtonMap[level - 1].Script.m_LevelCurrentAnim.transform);
                m_CurrentAnimObj.transform.localPosition = Vector3.zero;
                m_CurrentAnimObj.transform.localScale = Vector3.one;
                m_CurrentAnimObj.SetActive(false);
            }
        }

        /// <summary>
        /// 刷新头像
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="arg"></param>
        private void RefreshPortrait(object obj, EventArgs arg)
        {
            if (this.m_CurrentObj != null)
            {
                Image im = m_CurrentObj.GetComponent<Image>();
                if (im != null)
                {
                    // A social portrait takes precedence; otherwise a built-in portrait is chosen
                    // by IconIndex.
                    if (UserDataManager.Instance.UserInfoData.SocialPortrait != null)
                    {
                        im.sprite = UserDataManager.Instance.UserInfoData.SocialPortrait;
                    }
                    else
                    {
                        im.sprite = SpriteUtility.GetPortrait((int)UserDataManager.Instance.UserInfoData.IconIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 切换当前的设置的地块下标
        /// </summary>
        /// <param name="level"></param>
        private void RefreshCameraCurrent(int level)
        {
            // Jumps without animation, so level's button ends up m_CurrentLevelOffAngle ahead of
            // the roll angle.
            m_RollAngle = GetAngleByLevel(level - 1);
            m_MapRoot.transform.localEulerAngles = new Vector3(-m_RollAngle, 0, 0);
        }

        public LevelScene GetCurrentLevelScene()
        {
            LevelScene result = LevelScene.None;
            // Scans from the last button down and returns the scene of the highest-index button
            // that is not hidden. It returns None when the list is empty or all are hidden.
            for (int i = m_LevelButtonMap.Count - 1; i >= 0; i--)
            {
                if (!m_LevelButtonMap[i].Script.IsHide)
                {
                    result = m_LevelButtonMap[i].Script.GetLevelScene();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 计算经过这个关卡点的百分比
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public float GetButtonShowScale(int index)
        {
            float curscale = 0;
            if (index < m_LevelButtonMap.Count)
            {
                LevelButtonObj temObj = m_LevelButtonMap[index];
                bool canshow = true;
                Vector3 posv3 = Vector3.zero;
                // A button stays at 0 while the previous button is on screen and is either hidden
                // itself or placed above this button's UI y, which keeps buttons revealing in
                // order.
                if ((index - 1) >= 0)
                {
                    LevelButtonObj lastObj = m_LevelButtonMap[index - 1];
                    if (lastObj.Script.ButtonRender.isVisible)
                    {
                        if (!lastObj.Script.IsHide)
                        {
                            posv3 = Get3DToUIPos(temObj.LevelButton3dObj);
                            if ((posv3.y) < lastObj.Script.ScreenYPos)
                            {
                                canshow = false;
                            }
                        }
                        else
                        {
                            canshow = false;
                        }
                    }

                }

                // Once the roll passes StartShowAngle the scale ramps over 2 degrees. Example:
                // StartShowAngle 185 and roll 186 give 0.5, and 187 or more gives 1.
                if (canshow && m_RollAngle >= temObj.StartShowAngle)
                {
                    curscale = 1;
                }
                if (temObj.StartShowAngle > -1 && curscale == 1 && this.m_RollAngle > 0)
                {
                    float rate = (m_RollAngle - temObj.StartShowAngle) / 2;

                    curscale = rate > 1 ? 1 : rate;
                }
            }
            return curscale;
        }

        /// <summary>
        /// 根据关卡的下标获取需要旋转到的角度
        /// </summary>
        /// <param name="level">关卡索引</param>
        /// <returns></returns>
        private float GetAngleByLevel(int level)
        {
            float angle = 0;
            if (level != 0)
            {
                // Level 0 and indexes past the created buttons give 0, and the result is clamped
                // to be non-negative. Example: land 2, angle 30 and offset angle 40 give 180 - (40
                // - 30) = 170.
                if (level < m_LevelButtonMap.Count)
                    angle = m_LevelButtonMap[level].LandIndex * 90 - (this.m_CurrentLevelOffAngle - m_LevelButtonMap[level].Angle);
            }

            angle = angle < 0 ? 0 : angle;

            return angle;
        }

        /// <summary>
        /// 返回两个关卡之间相差之间的角度
        /// </summary>
        /// <param name="nowlevel"></param>
        /// <param name="nextlevel"></param>
        /// <returns></returns>
        private float GetOneLevelAngleInLand(int nowlevel, int nextlevel)
        {
            float angle = 0;
            // Difference of the two target angles. MoveToNextLevel uses it as the size of one
            // step.
            angle = this.GetAngleByLevel(nextlevel) - GetAngleByLevel(nowlevel);
            return angle;

        }

        /// <summary>
        /// 关卡下标对应的地图下标
        /// </summary>
        private int GetMapIndexByLand(int landIndex)
        {
            int curindex = 0;

            int totaldis = 0;
            curindex = 0;
            // Adds land counts until the running total reaches landIndex, inclusive, and returns
            // that map's index. Example: counts [4, 4] give 0 for landIndex 4 and 1 for 6; past
            // the total it returns the count of maps.
            for (; curindex < m_LevelLandCount.Count; curindex++)
            {
                totaldis += m_LevelLandCount[curindex];
                if (landIndex <= totaldis)
                {
                    break;
                }
            }
            return curindex;
        }

        /// <summary>
        /// 计算地图进度在哪一张地图的百分比
        /// </summary>
        /// <param name="mapindex"></param>
        /// <returns></returns>
        private float GetCurrentPrecentInMap(int mapindex)
        {
            float totalangle = 0;
            float oneMapAngle = 0f;

            // Angles of earlier maps are summed and subtracted, then the remainder is divided by
            // this map's span. Example: one map of 4 lands and roll 180 give 180 / 360 = 0.5.
            for (int i = 0; i < m_LevelLandCount.Count; i++)
            {
                if (i >= mapindex)
                {
                    if (i == mapindex)
                    {
                        oneMapAngle = m_LevelLandCount[i] * 90;
                    }
                    break;
                }
                else
                {
                    totalangle += m_LevelLandCount[i] * 90;
                }
            }

            float mapRatio = (m_RollAngle - totalangle) / oneMapAngle;

            return mapRatio;
        }

        /// <summary>
        /// 将3dObj的位置转化为UI上的相对位置
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public Vector3 Get3DToUIPos(GameObject obj)
        {
            Vector3 posv3;
            posv3 = new Vector3();

            Vector3 objpos = obj.transform.position;
            // The world camera's screen point keeps its depth in z. ScreenToWorldPoint on the UI
            // camera reuses that depth as distance from the UI camera.
            Vector3 backPos = m_WorldCamera.WorldToScreenPoint(objpos);
            posv3 = m_3DUICamera.ScreenToWorldPoint(backPos);
            return posv3;
        }

        #endregion

        public void HideWorldMap(object obj, HideWorldCameraArg arg)
        {
            // Hiding turns off the world camera and both UI roots. Showing them again repositions
            // buttons one frame later, once they are active.
            m_WorldCamera.enabled = !arg.isHide;
            m_LevelButtonPanel.SetActive(!arg.isHide);
            m_MainUIRoot.SetActive(!arg.isHide);
            if (!arg.isHide)
            {
                UnityTimer.Instance.WaitForFrame(1, () =>
                {
                    InitButtonPos();
                });
            }
        }

        /// <summary>
        /// 显示或隐藏mainui的按钮
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="arg"></param>
        private void ShowMainUI(object obj, ShowMainUIArg arg)
        {
            // Toggles only the two UI roots; the world camera is unaffected.
            m_LevelButtonPanel.SetActive(arg.isShow);
            m_MainUIRoot.SetActive(arg.isShow);
        }

        public void RefershCurrentLevelEvent(object obj, RefreshCurrentLevelArg arg)
        {
            // The cloud latch is cleared so RefreshCloud recomputes for the new position. The UI
            // refresh waits a frame for the repositioned buttons.
            m_CloudShowMax = false;
            int levelIndex = GameUtility.GetLevelByLevelId(arg.Levelid);
            RefreshCurrentLevelButton(levelIndex);
            RefreshCloud();
            InitButtonPos();

            UnityTimer.Instance.WaitForFrame(1, () =>
            {
                m_WorldMainUI.RefreshUIByWorldMnager();
            });
        }

        /// <summary>
        /// 向下走到下一关
        /// </summary>
        private void MoveToNextLevel()
        {
            // The flag is cleared first, so HadNewLevel reports false afterwards. The feature
            // unlock found here is shown later by MoveNextEnd.
            GameManager.Instance.HadNewLevel = false;
            m_UnLockFunc = UnLockFuncDataManager.Instance.GetAllData().Find(s => s.NeedLevelIndex == UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            if (!UserDataManager.Instance.UserLevelData.IsCurrentMaxLevel())
            {
                GameUIManager.Instance.LockScreen(true, true);
                Vector3 targetMapRootTest = new Vector3();
                float angle = GetOneLevelAngleInLand(m_NowLevel - 1, m_NowLevel);
                // The relative X rotation's sign flips when the root's reported Y Euler angle is
                // above 170.
                if (this.m_MapRoot.transform.localEulerAngles.y > 170f)
                {
                    targetMapRootTest = new Vector3(angle, 0f, 0f);
                }
                else
                {
                    targetMapRootTest = new Vector3(-angle, 0f, 0f);
                }
                if (m_CurrentAnimObj != null)
                {
                    m_CurrentAnimObj.transform.SetParent(m_LevelButtonMap[m_NowLevel].Script.m_LevelCurrentAnim.transform);
                    m_CurrentAnimObj.transform.localScale = Vector3.one;
                    m_CurrentAnimObj.transform.localPosition = Vector3.zero;
                }
                // The logical angle is advanced at once, before the tween turns the root by the
                // same amount.
                m_RollAngle = m_RollAngle + angle;

                // Timeline: after 0.5 s the auto move starts and the marker hides. At 1.15 s it
                // reappears on the next button, while the 1 s relative tween turns the map. At 1.7
                // s the auto move ends, the screen unlocks and MoveNextEnd runs.
                UnityTimer.Instance.StartTimer(0.5f, () =>
                {
                    this.m_IsInAutoMove = true;
                    AudioManager.Instance.Play(AudioType.Audio_CharMove);
                    PlayCurrentObjAnim(false);
                    UnityTimer.Instance.StartTimer(0.65f, () =>
                    {
                        m_CurrentObj.transform.SetParent(m_LevelButtonMap[m_NowLevel].Script.m_LevelCurrent.transform);
                        m_CurrentObj.transform.localPosition = Vector3.zero;
                        PlayCurrentObjAnim(true);
                    });

                    m_MapRoot.transform.DORotate(targetMapRootTest, 1.0f, RotateMode.Fast).SetRelative();
                    UnityTimer.Instance.StartTimer(1.2f, () =>
                    {
                        this.m_IsInAutoMove = false;
                        MoveNextEnd();
                        GameUIManager.Instance.LockScreen(false, true);
                    });
                });
            }
            else
            {
                // At the current max level there is no movement; the flow goes straight to
                // MoveNextEnd.
                MoveNextEnd();
            }

        }

        private void MoveNextEnd()
        {
            // Reveals the parked animation object under the current button.
            if (m_CurrentAnimObj != null)
            {
                m_CurrentAnimObj.SetActive(true);
            }
            // A feature the passed level opens is told first; the rest follows when its notice closes.
            if (m_UnLockFunc != null)
            {
                UnLockFuncType type = m_UnLockFunc.UnLockFuncType;
                m_UnLockFunc = null;
                GameUIManager.Instance.OpenUnLockFuncPanel(type, MoveNextEnd);
                return;
            }
            // After any unlock panel, one of four follow-ups runs in priority order: a
            // ReceiveNewLevel tutorial (which clears the pending start and next-level flags), a
            // pending level start, the levels of the next index, and, when no PassLevel tutorial
            // ran at init, a game notice.
            TutorialData tutorial = TutorialDataManager.Instance.GetCanStartTutorialData(TutorialStartType.ReceiveNewLevel);
            if (tutorial != null)
            {
                GameManager.Instance.StartLevelLoadWorldEnd = 0;
                GameManager.Instance.OpenNextLevel = false;
                GameUIManager.Instance.StartTutorial(tutorial, null);
            }
            else if (GameManager.Instance.StartLevelLoadWorldEnd != 0)
            {
                GameUIManager.Instance.StartLevel(GameManager.Instance.StartLevelLoadWorldEnd);
                GameManager.Instance.StartLevelLoadWorldEnd = 0;
            }
            else if (GameManager.Instance.OpenNextLevel)
            {
                GameManager.Instance.OpenNextLevel = false;
                List<int> levelIds = LevelDataManager.Instance.GetLevelIdsByIndex(GameManager.Instance.CurrentIndex + 1);
                if (levelIds.Count > 0)
                {
                    GameUIManager.Instance.StartLevel(levelIds);
                }

            }
            else if (!this.m_HadStartTutorial)
            {
                UserNoticeData temNoticeData = UserDataManager.Instance.UserNoticeBoxData.GetGameNotice(false);
                if (temNoticeData != null)
                {
                    GameUIManager.Instance.OpenGameNoticePanel(temNoticeData);
                }
            }
        }

        private void UnLockAnim(object obj, EventArgs arg)
        {
            m_CloudShowMax = false;
            List<List<int>> idList = LevelDataManager.Instance.GetDataIdList(UserDataManager.Instance.UserLevelData.UnLockLevelId);
            // Anchors now covered by idList that still lack a UI button get one. It is appended to
            // m_LevelButtonMap and initialised with the same id, name and sibling rules as
            // InitMapLand.
            for (int i = 0; i < m_AllLevelButtonList.Count; i++)
            {
                if (i < idList.Count)
                {
                    LevelButtonObj lb = m_AllLevelButtonList[i];
                    if (lb.Script == null)
                    {
                        lb.LevelButton3dObj.SetActive(true);
                        GameObject levelButton = AssetManager.Instance.LoadInstance("LevelButton");
                        levelButton.transform.SetParent(m_LevelButtonPanel.transform);
                        levelButton.transform.localScale = Vector3.one;
                        LevelButton lbScript = levelButton.GetComponent<LevelButton>();
                        lb.Script = lbScript;
                        this.m_LevelButtonMap.Add(m_AllLevelButtonList[i]);

                        lb.Script.Init(this, idList[i], m_AllLevelButtonList[i].LevelButton3dObj, i);
                        lb.Script.gameObject.name = "LevelButton" + i;
                        lb.Script.transform.SetSiblingIndex(m_LevelButtonMap.Count - i);
                    }
                }
            }

            // The new last button raises the roll limit. Positions update a frame later before the
            // move or finish step.
            LimitMaxAngle = GetAngleByLevel(m_LevelButtonMap.Count - 1) + 1;
            UnityTimer.Instance.WaitForFrame(1, () =>
            {
                InitButtonPos();

                OnUnLockAnimEnd();
            });
        }

        private void OnUnLockAnimEnd()
        {
            // With a fresh battle result the marker moves to the next level; otherwise only the
            // finishing steps run.
            if (this.HadNewLevel())
            {
                MoveToNextLevel();
            }
            else
            {
                this.MoveNextEnd();
            }

        }

        private void TutorialEndCallBack()
        {
            // In the Auto case only UnLockLevel is called here, with no move or finish step.
            if (UserDataManager.Instance.UserLevelData.CanUnLockType() == UnLockType.Auto)
            {
                UserDataManager.Instance.UserLevelData.UnLockLevel();
            }
            else
            {
                if (HadNewLevel())
                {
                    MoveToNextLevel();
                }
                else
                {
                    MoveNextEnd();
                }
            }
        }

        private bool HadNewLevel()
        {
            // True only when the previous level was a battle and GameManager still holds the
            // new-level flag.
            return LevelManager.Instance.LastLevel == Level.Battle && GameManager.Instance.HadNewLevel;
        }

        private void PlayCurrentObjAnim(bool isShow)
        {
            // The Animator is disabled when the marker is created, so it is enabled here before
            // the named state plays.
            if (m_CurrentObjAnimator != null)
            {
                if (isShow)
                {
                    m_CurrentObjAnimator.enabled = true;
                    m_CurrentObjAnimator.Play("LevelCurrent_Show");
                }
                else
                {
                    m_CurrentObjAnimator.enabled = true;
                    m_CurrentObjAnimator.Play("LevelCurrent_Hide");
                }
            }
        }
    }
}

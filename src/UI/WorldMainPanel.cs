/*
 * Runs the world map's main UI. InitUI stores the WorldMain manager, subscribes to the unlock and
 * main-UI-animation events, and collapses both bottom menus. It then shows the panel, switches the
 * music, and fills the scene stars, scene name and lock cloud from the manager. Each bottom menu
 * is a toggle: its buttons tween between their scene positions and the menu button while a
 * background scales between 0 and 1, and opening fires a panel-shown event after the tween time.
 * Most other handlers just open panels through GameUIManager, with the call store and active
 * panels gated on server time.
 */
using UnityEngine;
using PelviRio;
using System;
using System.Collections.Generic;
using Garvibex.World;
using DG.Tweening;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /** 
     * @brief 世界地图的UI管理类
     */
    public class WorldMainPanel : UIPanelBase
    {
        public GameObject m_Canvas;
        public List<GameObject> m_CharButtons = new List<GameObject>();
        public List<GameObject> m_InfoButtons = new List<GameObject>();
        public GameObject m_ActiveButton;
        public GameObject m_StarQuestButton;
        public RectTransform m_LeftMenuBg;
        public RectTransform m_RightMenuBg;
        public GameObject m_CharMenuButton;
        public GameObject m_InfoMenuButton;
        public GameObject m_CallStoreButton;
        public GameObject m_StoreButton;
        public GameObject m_WorldTreeButton;

        public float m_BottomMenuOpenTime = 0.3f;

        public Text m_StarCount;
        public Text m_MaxStarCount;
        public Text m_SceneName;
        public UnLockCloud m_UnLockCloud;
        public Animation m_MainUIAnimation;

        // 世界地图管理类
        private WorldMain m_WorldManager;

        #region buttons
        /// <summary>
        /// Open positions of m_CharButtons by index, captured once in InitBottomButton; entry i
        /// belongs to m_CharButtons[i].
        /// </summary>
        private List<Vector3> m_CharButtonsTargetPos = new List<Vector3>();
        private Vector3 m_CharMenuPos;
        private bool m_IsCharMenuOpen;
        private List<Vector3> m_InfoButtonsTargetPos = new List<Vector3>();
        private Vector3 m_InfoMenuPos;
        private bool m_IsInfoMenuOpen;
        #endregion

        /// <summary>
        /// Last scene shown. Stars and name are rewritten only when the manager reports a different
        /// scene.
        /// </summary>
        private LevelScene m_CurrentLevelScene;

        public void InitUI(WorldMain manager)
        {
            m_WorldManager = manager;

            InitPanel();
            // The cloud is initialised before the refresh, which calls its RefreshLock.
            m_UnLockCloud.Init();
            RefreshUIByWorldMnager();
        }

        private void InitPanel()
        {
            RegistEvent();
            InitBottomButton();
            ShowPanelDirect(UIPanelType.WorldMain, false);

            Singleton<AudioManager>.Instance.ChangeBackgroundMusic(AudioType.Background_World);
        }

        /// <summary>
        /// Unsubscribes so that the event system stops calling this panel's handlers after it is
        /// destroyed.
        /// </summary>
        private void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.UnLockLevelHandler += UnLockAnim;
            Singleton<EventSystem>.Instance.ShowMainUIAnimHandler += ShowMianUIAnim;
        }

        private void UnRegistEvent()
        {
            // Skips unsubscribing when no event system instance exists.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.UnLockLevelHandler -= UnLockAnim;
                Singleton<EventSystem>.Instance.ShowMainUIAnimHandler -= ShowMianUIAnim;
            }
        }

        public void RefreshUIByWorldMnager()
        {
            if (m_WorldManager != null)
            {
                LevelScene nowscene = m_WorldManager.GetCurrentLevelScene();
                // LevelScene.None is ignored, so the previous scene's text stays.
                if (nowscene != m_CurrentLevelScene && nowscene != LevelScene.None)
                {
                    m_CurrentLevelScene = nowscene;
                    //刷新星星
                    m_StarCount.text = Singleton<UserDataManager>.Instance.UserLevelData.GetLevelSceneStarCount(m_CurrentLevelScene).ToString();
                    // Maximum stars is three per level in the scene; for example, 12 levels show
                    // 36.
                    m_MaxStarCount.text = (LevelDataManager.Instance.GetLevelCountByScene(m_CurrentLevelScene) * 3).ToString();
                    m_SceneName.text = LevelSceneDataManager.Instance.GetSceneName(m_CurrentLevelScene);
                }
                //刷新关卡开启状态
                RefreshUnLockShow();
            }
        }

        #region ButtonMenu500



        private void InitBottomButton()
        {
            m_IsCharMenuOpen = false;
            // World positions are stored and later tweened with DOMove, so the targets and the
            // collapse point are the positions at init time.
            m_CharMenuPos = m_CharMenuButton.transform.position;
            for (int i = 0; i < m_CharButtons.Count; i++)
            {
                // Each button's scene position becomes its open target before the button is
                // stacked on the menu button, leaving the menu collapsed.
                m_CharButtonsTargetPos.Add(m_CharButtons[i].transform.position);
                m_CharButtons[i].transform.position = m_CharMenuPos;
            }

            m_IsInfoMenuOpen = false;
            m_InfoMenuPos = m_InfoMenuButton.transform.position;
            for (int i = 0; i < m_InfoButtons.Count; i++)
            {
                m_InfoButtonsTargetPos.Add(m_InfoButtons[i].transform.position);
                m_InfoButtons[i].transform.position = m_InfoMenuPos;
            }

            // Both backgrounds start at scale 0 to match the collapsed menus.
            m_LeftMenuBg.localScale = Vector3.zero;
            m_RightMenuBg.localScale = Vector3.zero;
        }

        public void CharMenuButtonOnClick()
        {
            // The flag flips before the loop, so the tweens head toward the new state. A repeated
            // click starts new tweens from wherever the buttons are.
            m_IsCharMenuOpen = !m_IsCharMenuOpen;
            for (int i = 0; i < m_CharButtons.Count; i++)
            {
                if (m_IsCharMenuOpen)
                {
                    m_CharButtons[i].transform.DOMove(m_CharButtonsTargetPos[i], m_BottomMenuOpenTime);
                    // The background tween sits inside the loop, so it runs only when
                    // m_CharButtons has entries.
                    m_RightMenuBg.DOScale(1, m_BottomMenuOpenTime);
                }
                else
                {
                    m_CharButtons[i].transform.DOMove(m_CharMenuPos, m_BottomMenuOpenTime);
                    m_RightMenuBg.DOScale(0, m_BottomMenuOpenTime);
                }
            }

            if (m_IsCharMenuOpen)
            {
                // Fires the panel-shown event for CharBottomMenuPanel once the open tween time has
                // passed; closing fires nothing.
                UnityTimer.Instance.StartTimer(m_BottomMenuOpenTime, delegate()
                {
                    PanelShowedArg pshowArg = new PanelShowedArg();
                    pshowArg.isShow = true;
                    pshowArg.type = UIPanelType.CharBottomMenuPanel;
                    Singleton<EventSystem>.Instance.FirePanelShowedEvent(this, pshowArg);
                });
            }
        }

        /// <summary>
        /// Mirrors CharMenuButtonOnClick for the info buttons and the left background, firing
        /// InfoBottomMenuPanel when opening.
        /// </summary>
        public void InfoMenuButtonOnClick()
        {
            m_IsInfoMenuOpen = !m_IsInfoMenuOpen;
            for (int i = 0; i < m_InfoButtons.Count; i++)
            {
                if (m_IsInfoMenuOpen)
                {
                    m_InfoButtons[i].transform.DOMove(m_InfoButtonsTargetPos[i], m_BottomMenuOpenTime);
                    m_LeftMenuBg.DOScale(1, m_BottomMenuOpenTime);
                }
                else
                {
                    m_InfoButtons[i].transform.DOMove(m_InfoMenuPos, m_BottomMenuOpenTime);
                    m_LeftMenuBg.DOScale(0, m_BottomMenuOpenTime);
                }
            }

            if (m_IsInfoMenuOpen)
            {
                UnityTimer.Instance.StartTimer(m_BottomMenuOpenTime, delegate()
                {
                    PanelShowedArg pshowArg = new PanelShowedArg();
                    pshowArg.isShow = true;
                    pshowArg.type = UIPanelType.InfoBottomMenuPanel;
                    Singleton<EventSystem>.Instance.FirePanelShowedEvent(this, pshowArg);
                });
            }
        }

        public void OnCharButtonClick()
        {
            GameUIManager.Instance.OpenCharacterSystemManager();
        }

        public void OnPackageButtonClick()
        {
            GameUIManager.Instance.OpenPackagePanel();
        }

        public void OnNoticeButtonClick()
        {
            GameUIManager.Instance.OpenNoticePanel();
        }

        public void OnCharStoreButtonClick()
        {
            GameUIManager.Instance.OpenCharStorePanel();
        }

        public void OnCallStoreButtonClick()
        {
            // During a tutorial the call store opens without server time. Otherwise it needs
            // server time or shows the network message.
            if (Singleton<TimeManager>.Instance.HadServerTime() || GameUIManager.Instance.InTutorial)
            {
                GameUIManager.Instance.OpenCallHallPanel();
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }

        public void OnStoreButtonClick()
        {
            GameUIManager.Instance.OpenStorePanel(StoreType.Cash);
        }

        public void OnStarQuestButtonClick()
        {
            GameUIManager.Instance.OpenStarQuestPanel();
        }

        public void OnWorldTreeButtonClick()
        {
            GameUIManager.Instance.OpenWorldTreePanel();
        }

        public void OnActiveButtonClick()
        {
            // Unlike the call store, this panel has no tutorial exception.
            if (Singleton<TimeManager>.Instance.HadServerTime())
            {
                GameUIManager.Instance.OpenActivePanel();
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.NeedNetWork);
            }
        }

        public void OnFriendButtonClick()
        {
            GameUIManager.Instance.OpenFriendPanel();
        }

        public void OnSettingButtonClick()
        {
            GameUIManager.Instance.OpenSettingPanel();
        }
        public void OnUnLockButtonClick()
        {
            GameUIManager.Instance.OpenUnLockPanel();
        }

        public void OnWantedButtonClick()
        {
            GameUIManager.Instance.OpenWantedPanel();
        }

        #endregion ButtonMenu
        /// <summary>
        /// Handler for UnLockLevelHandler, subscribed in RegistEvent.
        /// </summary>
        public void UnLockAnim(object obj, EventArgs arg)
        {
            m_UnLockCloud.UnLockAnim();
        }

        private void ShowMianUIAnim(object obj, ShowMainUIAnimArg arg)
        {
            if (arg.IsShow )
            {
                m_MainUIAnimation.Play("Tubiaodanru");
            }
            else
            {
                m_MainUIAnimation.Play("Tubiaodanchu");
                // Hiding the main UI also collapses any open bottom menu by calling its toggle,
                // which flips the flag back to closed.
                if (m_IsInfoMenuOpen)
                {
                    InfoMenuButtonOnClick();
                }
                if (m_IsCharMenuOpen)
                {
                    CharMenuButtonOnClick();
                }
            }
        }

        private void RefreshUnLockShow()
        {
            // Relies on m_WorldManager being set, which RefreshUIByWorldMnager checks before
            // calling here.
            m_UnLockCloud.RefreshLock(m_WorldManager.LevelLockT);
        }
    }
}

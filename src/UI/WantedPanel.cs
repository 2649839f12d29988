/*
 * Drives the wanted-level screen. InitPanel acts only when the current level is of the Wanted
 * type. It then fills the grid with one WantedItemData per enemy, shows the remaining start count
 * and shows the panel. Starting spends one count and loads the battle level; with no count left,
 * the buy panel opens instead, and its success callback refreshes the count and retries the start.
 * Clicking a grid entry places the info board above that entry, and any grid or panel drag closes
 * it again. Vertical drags slide the lower layer between 0 and 324 and snap it to one end, but
 * only once the open animation has finished.
 */
using UnityEngine;
using PelviRio.UI;
using PelviRio;
using DG.Tweening;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /** 
     * @brief 通缉界面
     */
    public class WantedPanel : UIPanelBase, IDragPanel
    {
        public UGUI_Gird m_Gird;

        public RankPanel m_RankPanel;

        /// <summary>
        /// 底下的芙芙层
        /// </summary>
        public Transform m_LevelPanelUI;

        public DragPanel m_DragPanel;

        /// <summary>
        /// 时间的显示
        /// </summary>
        public Text m_CanStartTimeText;

        /// <summary>
        /// X anchor for the count text while the buy button area is shown, which RefreshTime uses
        /// when no starts are left.
        /// </summary>
        public float m_BuyTimeTextNormalPosX = 27.1f;

        /// <summary>
        /// X anchor for the count text while both buy button images are hidden, that is, while
        /// starts remain.
        /// </summary>
        public float m_BuyTimeTextNoAddButtonPosX = 43.1f;

        public Image m_BuyTimeButton;

        public Image m_BuyTimeButtonGray;        

        public GameObject m_LeftArrow;

        public GameObject m_RightArrow;

        /// <summary>
        /// 敌人介绍板
        /// </summary>
        public WantedInfo m_WantedInfo;

        public WantedInfoPanel m_WantedInfoPanel;

        /// <summary>
        /// 可以玩的次数
        /// </summary>
        private int m_CanStartTime;

        /// <summary>
        /// Gates OnDrag and OnDragEnd. It becomes true only after the open animation and false when
        /// a button closes the panel, so drags during those transitions are ignored.
        /// </summary>
        private bool m_CanDarg;

        private LevelData m_CurrentLevelData;

        /// <summary>
        /// Each arrow is shown only while the grid is not at that end, as the grid's IsLeft and
        /// IsRight report. The check is skipped while the grid component is disabled.
        /// </summary>
        void Update()
        {
            if (m_Gird.enabled)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        public void InitPanel()
        {
            m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
            // Any other level type leaves the panel untouched.
            if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                // Closes a board left open from an earlier visit before the grid is rebuilt.
                CloseInfoPanel();
                m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);

                m_DragPanel.Init(this);
                m_Gird.SetOnDargCallBack(OnDragGird);
                RefreshGird();
                RefreshTime();

                ShowPanelDirect(UIPanelType.WantedPanel, false);
            }
        }

        /// <summary>
        /// 刷新可玩次数
        /// </summary>
        private void RefreshTime()
        {
            int maxStartTime = GameConfigDataManager.Instance.WantedCanPlayTime;
            // Configured maximum minus the stored start count, which may reach zero or below.
            // Example: a maximum of 5 with 5 used gives 0, which turns the number red.
            m_CanStartTime = maxStartTime - UserDataManager.Instance.UserInfoData.WantedStartTime;
            if (m_CanStartTime > 0)
            {
                m_CanStartTimeText.text = string.Format("{0}/{1}", m_CanStartTime, maxStartTime);
            }
            else
            {
                m_CanStartTimeText.text = string.Format("<color=#FF3030>{0}</color>/{1}", m_CanStartTime, maxStartTime);
            }
            
            // The buy button area shows only when no starts are left. The gray image replaces the
            // active one once the bought count reaches the configured limit, for example 2 of 2.
            if (m_CanStartTime <= 0)
            {
                int nowBuyTime = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int maxBuyTime = GameConfigDataManager.Instance.WantedCanBuyTime;
                bool canActive = nowBuyTime < maxBuyTime;
                m_BuyTimeButton.enabled = canActive;
                m_BuyTimeButtonGray.enabled = !canActive;
                m_CanStartTimeText.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNormalPosX, 0);
            }
            else
            {
                m_BuyTimeButton.enabled = false;
                m_BuyTimeButtonGray.enabled = false;
                m_CanStartTimeText.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNoAddButtonPosX, 0);
            }
        }

        private void RefreshGird()
        {
            m_Gird.ClearData(true);
            int enemyIndex = UserDataManager.Instance.UserInfoData.WantedBeatIndex;
            for (int i = 0; i < m_CurrentLevelData.WantedEnemyList.Count; i++)
            {
                // Entries up to and including WantedBeatIndex count as beaten and later ones do
                // not, with FirstBeat as the inverse. With index 1, entries 0 and 1 are beaten and
                // 2 onward are not.
                bool hadbeat = i > enemyIndex ? false : true;
                m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], hadbeat, !hadbeat, OnEnemyClick));
            }
            m_Gird.Validate();
        }

        public void OnStartButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            // The start is counted and written to file before the battle level loads, so the spent
            // count is stored before the scene changes.
            if (m_CanStartTime > 0)
            {
                GameAnalysisManager.Instance.SendLevelStartEvent();
                UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.PlayWantedLevel);
                UserDataManager.Instance.UserInfoData.WantedStartTime += 1;
                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                LevelManager.Instance.LoadLevel(Level.Battle);
            }
            else
            {
                // With no starts left, the click opens the buy flow, whose success path calls this
                // method again through OnBuyTimeSuccess.
                BuyTime();
            }
        }

        public void OnBattleButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CanDarg = false;
            ClosePanelDirect(false);
            // Hands OpenWantedPanel to the battle system panel as its callback after this panel
            // closes without animation.
            GameUIManager.Instance.OpenBattleSystemPanel(GameUIManager.Instance.OpenWantedPanel);
        }
        public void OnCharButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CanDarg = false;
            ClosePanelDirect(false);
            GameUIManager.Instance.OpenCharacterSystemManager(GameUIManager.Instance.OpenWantedPanel);
        }
        public void OnExitButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CanDarg = false;
            ClosePanelDirect(true);
        }
        public void OnHelpButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            m_WantedInfoPanel.ShowPanel(UIPanelType.None, true, true);
        }

        /// <summary>
        /// Empties the grid once the close animation ends; InitPanel rebuilds it on the next open.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            m_Gird.ClearData(true);
        }

        public void OnBuyTimeButtonClick()
        {
            PelviRio.Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_CanStartTime <= 0)
            {
                int nowBuyTime = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int maxBuyTime = GameConfigDataManager.Instance.WantedCanBuyTime;
                if (nowBuyTime < maxBuyTime)
                {
                    // Unlike BuyTime, a purchase here only refreshes the count and does not start
                    // the level.
                    GameUIManager.Instance.OpenBuyTimePanel(nowBuyTime, maxBuyTime, ThisPanel, RefreshTime);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }

        /// <summary>
        /// 购买次数
        /// </summary>
        private void BuyTime()
        {
            if (m_CanStartTime <= 0)
            {
                int nowBuyTime = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                int maxBuyTime = GameConfigDataManager.Instance.WantedCanBuyTime;
                if (nowBuyTime < maxBuyTime)
                {
                    GameUIManager.Instance.OpenBuyTimePanel(nowBuyTime, maxBuyTime, ThisPanel, OnBuyTimeSuccess);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }

        /// <summary>
        /// The refresh must come first so that m_CanStartTime is positive when OnStartButtonClick
        /// checks it. Otherwise the start click would open the buy panel again.
        /// </summary>
        private void OnBuyTimeSuccess()
        {
            RefreshTime();
            OnStartButtonClick();
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            m_CanDarg = true;
        }

        private void OnEnemyClick(WantedData data)
        {
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                // Casts every grid item to WantedItem and matches the clicked data by reference,
                // stopping at the first match.
                WantedItem item = (WantedItem)m_Gird.Items[i];
                if (item.Data.Data == data)
                {
                    RefreshWantedInfo(data, item.transform.localPosition);
                    break;
                }
            }
        }

        /// <summary>
        /// 刷新敌人界面的信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="itempos"></param>
        private void RefreshWantedInfo(WantedData data, Vector3 itempos)
        {
            Vector3 halfsize = m_WantedInfo.GetPanelHalfSize();
            Vector3 offset = new Vector3(71, 149, 0);
            // Board position is the item position plus the grid content offset, raised by half the
            // board height plus the fixed y offset.
            Vector3 basepos = itempos + m_Gird.ContentLocalPosition;
            float yoffset = halfsize.y + offset.y;
            basepos += new Vector3(0, yoffset, 0);

            //判断是否超出整个界面
            float lefttoright = basepos.x + halfsize.x - 320;
            float righttoleft = basepos.x - halfsize.x + 320;
            // Any overhang beyond 320 on either side is subtracted from x and passed to SetArrow.
            // Example: x 300 with half width 100 overhangs by 80, so the board moves to 220 and
            // SetArrow gets 80.
            if (lefttoright > 0)
            {
                basepos -= new Vector3(lefttoright, 0, 0);
                m_WantedInfo.SetArrow(lefttoright);
            }
            else if (righttoleft < 0)
            {
                basepos -= new Vector3(righttoleft, 0, 0);
                m_WantedInfo.SetArrow(righttoleft);
            }
            else
            {
                m_WantedInfo.SetArrow(0);
            }
            m_WantedInfo.transform.localPosition = basepos;
            m_WantedInfo.InitInfo(data);
        }

        private void CloseInfoPanel()
        {
            m_WantedInfo.ClosePanel();
        }

        #region dargpanel
        public void OnDragGird()
        {
            CloseInfoPanel();
        }

        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                CloseInfoPanel();
                // The move is applied only while the new y stays strictly between 0 and 324. A
                // delta that would cross either bound is dropped rather than clamped.
                float nowy = m_LevelPanelUI.localPosition.y + delta.y;
                if (nowy < 324 && nowy > 0)
                {
                    m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
                }
            }
        }

        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
                // Snaps by the sign of the final delta: upward tweens to 324 in 0.2 seconds, while
                // zero or downward tweens to 0.
                if (delta.y > 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(324f, 0.2f);
                }
                else if (delta.y <= 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(0f, 0.2f);
                }
            }
        }
        #endregion
    } 
}

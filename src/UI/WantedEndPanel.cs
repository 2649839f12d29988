/*
 * End screen for a Wanted level. It lists the enemies up to a given index, shows the score and
 * offers retry, exit and sharing. InitPanel saves and sends the score and fills the grid,
 * background and rank panel, then shows the panel with the screen locked. When the open animation
 * ends, dragging and sharing are enabled, and after 0.6 seconds the screen unlocks and a reward
 * panel opens for each grid item. The panel can be dragged between two heights. The background
 * texture and the battle camera event are switched together.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class WantedEndPanel : UIPanelBase,IDragPanel
    {
        public UGUI_Gird m_Gird;
        public RankPanel m_RankPanel;
        public Transform m_LevelPanelUI;
        public DragPanel m_DragPanel;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        public Text m_Score;
        public Text m_NoWanted;
        public Image m_BG;
        public SharedRewardButton m_SharedRewardButton;


        LevelData m_CurrentLevelData;
        /// <summary>
        /// Set once the open animation ends. Until then, drags and the share button are ignored.
        /// </summary>
        bool m_CanDarg;

        int m_ScoreValue;
        void Update()
        {
            // Each arrow is hidden once the grid has reached that end.
            if (m_Gird.enabled)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        /// <summary>
        /// Acts only for a Wanted level; for other level types nothing is shown. A negative
        /// beatindex turns on the no-wanted text and leaves the grid empty.
        /// </summary>
        public void InitPanel(int beforebeatindex, int beatindex,int score,Texture2D bgtex)
        {
            m_CurrentLevelData = Singleton<GameManager>.Instance.CurrentLevelData;
            if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                // Any positive score is sent to the server even when it does not beat the stored
                // best. Only the local best is guarded by the comparison.
                if (score > 0)
                {
                    if (Singleton<UserDataManager>.Instance.UserInfoData.WantedScore < score)
                    {
                        Singleton<UserDataManager>.Instance.UserInfoData.WantedScore = score;
                    }
                    UpdateWantedScoreCmd cmd = new UpdateWantedScoreCmd();
                    cmd.UDID = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    cmd.Score = score.ToString();
                    NetworkManager.Instance.Send(cmd);

                }

                bool no_wanted = beatindex < 0;
                m_NoWanted.enabled = no_wanted;
    
                m_RankPanel.InitPanel(Singleton<GameManager>.Instance.CurrentLevel);
                m_DragPanel.Init(this);
                m_ScoreValue = score;
                m_Score.text = score.ToString();
                RefreshGird(beforebeatindex,beatindex);
                RefreshBG(bgtex);
                m_SharedRewardButton.Init();

                // Stays locked until DoSomethingAfterOpenAnim releases it 0.6 seconds after the
                // open animation.
                Singleton<GameUIManager>.Instance.LockScreen(true,true);

                ShowPanelDirect(UIPanelType.WantedEndPanel, true);
            }
        }

        /// <summary>
        /// Adds enemies 0 through beatindex, with the last constructor flag false up to
        /// beforebeatindex and true after it. For example, before 1 and beat 3 gives four items: 0
        /// and 1 with false, 2 and 3 with true.
        /// </summary>
        void RefreshGird(int beforebeatindex, int beatindex)
        {
            m_Gird.ClearData(true);
            for (int i = 0; i < m_CurrentLevelData.WantedEnemyList.Count; i++)
            {
                if (i <= beatindex)
                {
                    if (i <= beforebeatindex)
                    {
                        m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], true, false));
                    }
                    else
                    {
                        m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], true, true));
                    }
                }
            }
            m_Gird.Validate();
        }

        /// <summary>
        /// Marks the game as ended right away. The reward panels wait for the timer and use
        /// FirstDrop for items with FirstBeat and NormalDrop otherwise.
        /// </summary>
        protected override void DoSomethingAfterOpenAnim()
        {
            m_CanDarg = true;
            Singleton<UnityTimer>.Instance.StartTimer(0.6f, delegate
            {
                Singleton<GameUIManager>.Instance.LockScreen(false, true);
                for (int i = 0; i < m_Gird.Items.Count; i++)
                {
                    WantedItem item = (WantedItem)m_Gird.Items[i];
                    if (item.Data.FirstBeat)
                    {
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item.Data.Data.FirstDrop, false);
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item.Data.Data.NormalDrop, false);
                    }
                }
            });
            Singleton<GameManager>.Instance.IsGameEnd = true;
        }

        /// <summary>
        /// Free plays left are WantedCanPlayTime minus WantedStartTime. For example, 3 minus 3
        /// leaves 0, which opens the buy-time panel while purchases stay under WantedCanBuyTime and
        /// shows a message once they reach it. With plays left, a confirmation box opens instead;
        /// both paths end in ResetOkCallBack.
        /// </summary>
        public void OnResetButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                int buttontimes = GameConfigDataManager.Instance.WantedCanPlayTime - Singleton<UserDataManager>.Instance.UserInfoData.WantedStartTime;
                if (buttontimes <= 0)
                {
                    int haveBuyTime = Singleton<UserDataManager>.Instance.UserInfoData.WantedBuyTime;
                    int canbuy = GameConfigDataManager.Instance.WantedCanBuyTime;
                    if (haveBuyTime < canbuy)
                    {
                        Singleton<GameUIManager>.Instance.OpenBuyTimePanel(haveBuyTime, canbuy,UIPanelType.WantedPanel, ResetOkCallBack);
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                    }
                    return;
                }
                else
                {
                    Singleton<GameUIManager>.Instance.OpenConBox(GameUtility.GetString(StringType.Wanted_ResetTip), ResetOkCallBack);
                }
            }
        }

        /// <summary>
        /// Counts the play and saves it before closing, so the next check in OnResetButtonClick
        /// sees one fewer free play.
        /// </summary>
        void ResetOkCallBack()
        {
            Singleton<EventSystem>.Instance.FireResetGamePuzzleEvent(this, null);
            Singleton<EventSystem>.Instance.FireResetGameBattleEvent(this, null);
            Singleton<UserDataManager>.Instance.UserInfoData.WantedStartTime++;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            ClearBG();
            Singleton<GameUIManager>.Instance.CloseConBox();
            ClosePanelDirect(true);
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<UnityTimer>.Instance.StopALL();
            LevelManager.Instance.LoadLevel(Level.World);
        }

        public void OnSharedButtonClick()
        {
            if (m_CanDarg)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                {
                    List<GameObject> objs=new List<GameObject>();
                    List<Vector3> pos=new List<Vector3>();
                    // Shares at most the last three items. With 5 items, min is 2 and indices 2, 3
                    // and 4 are captured; with 2 items, min clamps to 0.
                    int min=m_Gird.Items.Count-3;
                    min=min<0? 0:min;
                    for (int i = min; i < m_Gird.Items.Count; i++)
                    {
                        objs.Add(m_Gird.Items[i].gameObject);
                        pos.Add(m_Gird.Items[i].transform.localPosition);
                    }
                    string img=Singleton<ScreenShotManager>.Instance.GetWantedShot("WantedShot",objs,m_ScoreValue);
                    // Puts the captured objects back under the grid's scroll content with their
                    // saved positions, zero rotation and unit scale, so the grid looks as before
                    // whatever the screenshot step did to them.
                    for (int i = 0; i < objs.Count; i++)
                    {
                        objs[i].transform.SetParent(m_Gird.Scroll.content.transform);
                        objs[i].transform.localPosition = pos[i];
                        objs [i].transform.localEulerAngles = Vector3.zero;
                        objs[i].transform.localScale=Vector3.one;
                    }
                    Singleton<PlatFormManager>.Instance.ShareImgToWeChatMoments(img);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
                }
            }
        }
        /// <summary>
        /// Clears the grid and background after closing, and tells the shared reward button the
        /// panel has exited.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            m_Gird.ClearData(true);
            ClearBG();
            m_SharedRewardButton.PanelExit();
        }

        /// <summary>
        /// A null texture leaves both the background and the battle camera as they are. Showing a
        /// background sends the event with false, and ClearBG sends true.
        /// </summary>
        public void RefreshBG(Texture2D tex)
        {
            if (tex != null)
            {
                m_BG.material.mainTexture = tex;
                m_BG.gameObject.SetActive(true);
                SendHideBattleCameraEvent(false);
            }
        }

        void ClearBG()
        {
            // The texture check means the event is sent once even if both ResetOkCallBack and
            // DoSomethingAfterCloseAnim clear the background.
            if (m_BG.material.mainTexture != null)
            {
                m_BG.gameObject.SetActive(false);
                m_BG.material.mainTexture = null;
                SendHideBattleCameraEvent(true);
            }
        }

        void SendHideBattleCameraEvent(bool isshow)
        {
            HideBattleCameraArg arg = new HideBattleCameraArg();
            arg.isshow = isshow;
            Singleton<EventSystem>.Instance.FireHideBattleCameraEvent(this, arg);
        }
        #region IDragPanel implementation
        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                // Moves only while the new y stays strictly between 0 and 324. A step that would
                // leave that range is dropped whole rather than clamped, so at y 320 a delta of 10
                // is ignored.
                float y = m_LevelPanelUI.localPosition.y + delta.y;
                if (y < 324 && y > 0)
                {
                    m_LevelPanelUI.localPosition += new Vector3(0, delta.y, 0);
                }
            }
        }

        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
                // Snaps over 0.2 seconds to the end the last delta pointed to: up to 324,
                // otherwise down to 0.
                if (delta.y > 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(324, 0.2f);
                }
                else if (delta.y <= 0)
                {
                    m_LevelPanelUI.DOLocalMoveY(0, 0.2f);
                }
            }
        }

        #endregion
    }
}

/*
 * Lists per-scene star quests in a scrolling grid. Each row shows a scene's star progress and
 * reward, and a click either claims a ready reward or jumps to the scene's first level lacking
 * three stars. UserStarQuestData holds a scene's star count and quest and derives its state in
 * RefreshType. StarQuestItemData wraps one of those with the panel's click handler, and
 * StarQuestItem draws it as a grid row. StarQuestPanel builds the rows from StarQuestDataManager,
 * skips entries whose state is still None, and rebuilds them after a claim.
 */
using PelviRio;
using PelviRio.UI;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
namespace Garvibex.UI
{
    public class StarQuestItem : DragItem
    {
        public Image m_SceneImage; //场景图标
        public Text m_SceneName; //场景名字
        public Text m_StarValue; //星星进度
        public Slider m_StarSliderValue; //星星Slider

        public Image m_RewardImage; //奖励图标
        public Text m_RewardCount; //数量

        public GameObject m_RewardObj; //奖励显示。
	    public GameObject m_InProgressObj; //显示进行中
        public GameObject m_CanRewardObj; //显示可以领取
        public GameObject m_HadGetObj; //显示已经领取
        public List<RewardItemSprite> m_RewardItemSprites; //领取Icon。

        public GameObject m_HadReachObj; //进度已经到了。
        public GameObject m_NotReachObj; //进度还没有到该场景。

        private StarQuestItemData m_Data;

        /// <summary>
        /// Clearing the data makes the next InitItem redraw, whatever it receives.
        /// </summary>
        public override void ClearData()
        {
            m_Data = null;
        }
        public override void InitItem(IDragItemData data)
        {
            // Rows are compared by reference, so receiving the same data object again skips the
            // redraw.
            StarQuestItemData ldata = (StarQuestItemData)data;
            if (ldata != m_Data)
            {
                m_Data = ldata;
                Refresh();
            }
            return;
        }
        public override void Refresh()
        {
            if(m_Data!=null)
            {
                // The icon is only replaced when a name is given; otherwise the previous sprite
                // stays.
                if(!string.IsNullOrEmpty(m_Data.Data.Data.IconName))
                {
                    m_SceneImage.sprite = SpriteUtility.GetSprite(m_Data.Data.Data.IconName);
                }
                m_SceneName.text = LevelSceneDataManager.Instance.GetSceneName(m_Data.Data.Data.LevelScene);

                // Scenes are compared by enum value: a scene counts as reached when the player's
                // current scene is at or past it. Unreached rows only switch the
                // reached/not-reached objects and leave progress and reward as they were.
                var ReachCurrentScene =(int)Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelScene >= (int)(m_Data.Data.Data.LevelScene);
                m_NotReachObj.SetActive(!ReachCurrentScene);
                m_HadReachObj.SetActive(ReachCurrentScene);
                if (ReachCurrentScene)
                {
                    m_StarValue.text = string.Format("{0}/{1}",m_Data.Data.SceneStarCount,m_Data.Data.Data.NeedCount);
                    // After RefreshType, the count is clamped to NeedCount, so the slider tops out
                    // at 1. For example, 12 of 30 stars gives 0.4.
                    m_StarSliderValue.value = (float)m_Data.Data.SceneStarCount / (float)m_Data.Data.Data.NeedCount;

                    // All three state objects are cleared, then the one matching Type is shown.
                    // None shows none of them.
                    m_InProgressObj.SetActive(false);
                    m_CanRewardObj.SetActive(false);
                    m_HadGetObj.SetActive(false);
                    switch (m_Data.Data.Type)
                    {
                        case UIRewardType.InProgress:
                            m_InProgressObj.SetActive(true);
                            break;
                        case UIRewardType.CanReward:
                            m_CanRewardObj.SetActive(true);
                            break;
                        case UIRewardType.Complete:
                            m_HadGetObj.SetActive(true);
                            break;
                    }

                    // The reward preview is hidden once the reward has been claimed.
                    var RewardActive = !(m_Data.Data.Type == UIRewardType.Complete);
                    m_RewardObj.SetActive(RewardActive);
                    if (RewardActive)
                    {
                        m_RewardImage.sprite = SpriteUtility.GetSprite(m_Data.Data.Data.Reward.Data.ItemIcon);
                        m_RewardCount.text = string.Format("x{0}",m_Data.Data.Data.Reward.Count);
                    }
                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_RewardItemSprites, m_Data.Data.Type);
                }
            }
        }

        public void OnClick()
        {
            if(m_Data!=null)
            {
                m_Data.OnClick();
            }
        }
    }

    /// <summary>
    /// Grid data for one row: the quest state plus the panel's callback, which OnClick invokes with
    /// that state.
    /// </summary>
    public class StarQuestItemData : IDragItemData
    {
        private UserStarQuestData m_Data;
        
        private Callback<UserStarQuestData> m_Callback;
        public StarQuestItemData(UserStarQuestData data, Callback<UserStarQuestData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }
        public UserStarQuestData Data
        {
            get
            {
                return m_Data;
            }
        }

        public void OnClick()
        {
            if(m_Callback!=null)
            {
                m_Callback(m_Data);
            }
        }
    }

    /// <summary>
    /// Star progress and reward state of one scene's quest. Data must be set before RefreshType;
    /// otherwise RefreshType does nothing and Type stays None.
    /// </summary>
    public class UserStarQuestData
    {
        private UIRewardType m_Type;
        private StarQuestData m_Data;
        private int m_SceneStarCount;

        public UserStarQuestData(int StarCount)
        {
            m_SceneStarCount = StarCount;
            m_Type = UIRewardType.None;
        }

        public UIRewardType Type {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        public StarQuestData Data
        {
            get
            {
                return m_Data;
            }
            set
            {
                m_Data = value;
            }
        }
        public int SceneStarCount
        {
            get
            {
                return m_SceneStarCount;
            }
        }

        /// <summary>
        /// The checks run in order, so claimed wins over ready and ready wins over in progress. The
        /// count is then clamped; for example, 35 stars with NeedCount 30 becomes CanReward with a
        /// count of 30.
        /// </summary>
        public void RefreshType()
        {
            if(m_Data!=null)
            {
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsStarRewardHadGet(m_Data.Id))
                {
                    m_Type = UIRewardType.Complete;
                }
                else if (m_SceneStarCount >= m_Data.NeedCount)
                {
                    m_Type = UIRewardType.CanReward;
                }
                else
                {
                    m_Type = UIRewardType.InProgress;
                }
                m_SceneStarCount = m_SceneStarCount > m_Data.NeedCount ? m_Data.NeedCount : m_SceneStarCount;
            }
        }
    }
    public class StarQuestPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird; //滑动面板。

        /// <summary>
        /// Opening the panel directly rebuilds the grid and scrolls to the first unfinished quest
        /// before the base class shows it.
        /// </summary>
        public override void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            InitPanel(true);
            base.ShowPanelDirect(type, NeedMask);
        }

        public void InitPanel(bool refreshgird)
        {
            Dictionary<LevelScene, UserStarQuestData> StarQuest = StarQuestDataManager.Instance.GetNowQuestData();
            RefreshGird(new List<UserStarQuestData>(StarQuest.Values),refreshgird);
        }

        private void RefreshGird(List<UserStarQuestData> data, bool refreshgird)
        {
            int minNotCompleteIndex = -1;
            // The scroll position is saved before clearing, so a rebuild after a claim can restore
            // it.
            Vector2 lastPos = m_Gird.Scroll.content.anchoredPosition;
            m_Gird.ClearData(true);
            for (int i=0;i<data.Count;i++)
            {
                // Entries still in None are left out of the grid. The index in the data list of
                // the first InProgress or CanReward entry is kept for scrolling.
                if (data[i].Type != UIRewardType.None)
                {
                    if (data[i].Type == UIRewardType.InProgress || data[i].Type == UIRewardType.CanReward)
                    {
                        if (minNotCompleteIndex == -1)
                        {
                            minNotCompleteIndex = i;
                        }
                    }
                    m_Gird.AddData(new StarQuestItemData(data[i], OnItemClick));
                }
            }
            // Validate runs after all rows are added and before any scroll change.
            m_Gird.Validate();
            //滑动显示第一个没有达成任务。
            if(refreshgird)
            {
                if(minNotCompleteIndex!=-1)
                    m_Gird.SetStartIndex(minNotCompleteIndex);//设置当前界面开始位置。
            }else
            {
                m_Gird.Scroll.content.anchoredPosition = lastPos;
            }
        }

        private void OnItemClick(UserStarQuestData data)
        {
            // Only CanReward and InProgress rows react; clicks on Complete rows do nothing.
            if(data.Type == UIRewardType.CanReward)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                // Grants the reward, marks it claimed and saves. It then rebuilds the grid with
                // the scroll position kept, shows the reward, and updates the star-quest new mark.
                Singleton<UserDataManager>.Instance.AddItem(data.Data.Reward);
                Singleton<UserDataManager>.Instance.UserCurrencyData.GetStarReward(data.Data.Id);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                InitPanel(false);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel (data.Data.Reward,false);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.StarQuest);
            }else if (data.Type == UIRewardType.InProgress)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                // Enum comparison: a scene past the player's current one is still locked.
                if(Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelScene < data.Data.LevelScene)
                {
                    //尚未解锁该关卡
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.LevelSceneNotReach);
                }else
                {
                    // Closes this panel, then fires an event naming the scene's first level below
                    // three stars.
                    OnExitButtonClick();
                    RefreshCurrentLevelArg args = new RefreshCurrentLevelArg();
                    args.Levelid = LevelDataManager.Instance.GetFirstNot3StarLevelInLevelScene(data.Data.LevelScene);
                    Singleton<EventSystem>.Instance.FireRefreshCurrentLevelEvent(this,args);
                }
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

/*
 * Lists every activity in a grid, shows a detail view for the selected one, and keeps "new" badges
 * on the Sign, SevenDayReward and DailyTask entries in step with events. InitPanel must run first.
 * It fills the grid and selects the first entry, subscribes to badge events, applies the current
 * badge flags and then shows the panel. OnDestroy removes the subscription. The grid objects for
 * the three badged types are found by scanning the grid items and are cached. OnActiveClick is the
 * one path for changing the detail view: it hides every sub-view and then enables the one that
 * matches the activity type.
 */
using PelviRio;
using PelviRio.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class ActivePanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public SignPanel m_SignPanel;
        public SevenDayRewardPanel m_SevenDayRewardPanel;
        public DailyTaskPanel m_DailyTaskPanel;
        public OneRMBBuyPanel m_OneRMBBuyPanel;
        public GameObject m_NormalAcitvePanel;
        public GameObject m_Arrow;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;

        public Text m_AcitveName;
        public Image m_AcitveInfo;
        public SignDesPanel m_SignDesObj;
        public TotalSignInfoPanel m_SignInfoPanel;
        public GameObject m_NormalActiveButton;

        private GameObject m_SignItemObj;
        private GameObject m_SevenDayRewardObj;
        private GameObject m_DailyTaskObj;
        private ActiveData m_CurrentActiveData;

        public void InitPanel()
        {
            // The grid must be filled before RefreshAllMask, because the badge targets are looked
            // up among the grid items.
            RefershGird();
            RegistEvent();
            RefreshAllMask();
            ShowPanelDirect(UIPanelType.ActivePanel, false);
        }

        void Update()
        {
            // Each arrow is shown only while the grid is not at that end. When IsLeft is true the
            // left arrow is hidden, and likewise for the right.
            if(m_Arrow.activeSelf)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        private void OnDestroy()
        {
            UnRegistEvent();
        }

        private void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshNewMaskHandler += RefreshNewMask;
        }

        private void UnRegistEvent()
        {
            // At teardown the event singleton may already be gone, so unsubscribing is skipped in
            // that case.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshNewMaskHandler -= RefreshNewMask;
            }
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            base.DoSomethingAfterCloseAnim();
        }

        private void RefreshAllMask()
        {
            // This only adds badges, and only where GameUIManager still flags the type as new.
            // Clearing happens in OnExitButtonClick.
            if(GameUIManager.Instance.GetIsNewMask(NewMaskType.Sign))
            {
                GameUtility.AddNewMask(GetSignItemObj(), true);
            }

            if(GameUIManager.Instance.GetIsNewMask(NewMaskType.SevenDayReward))
            {
                GameUtility.AddNewMask(GetSevenDayItemObj(), true);
            }

            if (GameUIManager.Instance.GetIsNewMask(NewMaskType.DailyTask))
            {
                GameUtility.AddNewMask(GetDailyTaskItemObj(), true);
            }
        }

        private void RefreshNewMask(object obj, RefreshNewMaskArg arg)
        {
            // Events that arrive while the panel is hidden are dropped, and mask types other than
            // these three fall through the switch. A hidden panel picks up badge state again only
            // through RefreshAllMask in InitPanel.
            if (m_IsPanelShow)
            {
                switch (arg.type)
                {
                    case NewMaskType.Sign:
                        GameUtility.AddNewMask(GetSignItemObj(), arg.HadNew);
                        break;
                    case NewMaskType.SevenDayReward:
                        GameUtility.AddNewMask(GetSevenDayItemObj(), arg.HadNew);
                        break;
                    case NewMaskType.DailyTask:
                        GameUtility.AddNewMask(GetDailyTaskItemObj(), arg.HadNew);
                        break;
                }
            }
        }

        private GameObject GetSignItemObj()
        {
            // The result is cached lazily. A null result is not kept, so the scan repeats on each
            // call until an entry of that type exists.
            if(m_SignItemObj == null)
            {
                m_SignItemObj = GetItemObjByType(ActiveType.Sign);
            }
            return m_SignItemObj;
        }

        private GameObject GetSevenDayItemObj()
        {
            if (m_SevenDayRewardObj == null)
            {
                m_SevenDayRewardObj = GetItemObjByType(ActiveType.SevenDayReward);
            }
            return m_SevenDayRewardObj;
        }

        private GameObject GetDailyTaskItemObj()
        {
            if (m_DailyTaskObj == null)
            {
                m_DailyTaskObj = GetItemObjByType(ActiveType.DailyTask);
            }
            return m_DailyTaskObj;
        }

        /// <summary>
        /// Returns the first grid item whose activity type matches, or null if none does. Every
        /// grid item is cast to ActiveItem.
        /// </summary>
        private GameObject GetItemObjByType(ActiveType type)
        {
            GameObject obj = null;
            List<DragItem> items = m_Gird.Items;
            for (int i = 0; i < items.Count; ++i)
            {
                ActiveItem o = (ActiveItem)items[i];
                if (o.Data.Data.Type == type)
                {
                    obj = o.gameObject;
                    break;
                }
            }
            return obj;
        }

        private void RefershGird()
        {
            // The grid is rebuilt from the full activity list each time, and every entry gets
            // OnActiveClick as its click callback.
            List<ActiveData> datas = ActiveDataManager.Instance.GetAllActiveData();
            m_Gird.ClearData(true);
            for (int i = 0; i < datas.Count; ++i)
            {
                m_Gird.AddData(new ActiveItemData(datas[i], OnActiveClick));
            }
            m_Gird.Validate();
            // The first activity is selected automatically, which also plays the click sound. With
            // an empty list, no detail view is touched.
            if (datas.Count > 0)
            {
                OnActiveClick(datas[0]);
            }
            // The arrow group is visible exactly when the grid component is enabled.
            if(m_Gird.enabled)
            {
                m_Arrow.SetActive(true);
            }
            else
            {
                m_Arrow.SetActive(false);
            }
        }

        private void OnActiveClick(ActiveData data)
        {
            // The sound plays on every selection, including the automatic one from RefershGird.
            AudioManager.Instance.PlayButtonClick();
            RefreshSelect(data);
            // All five detail views are switched off first, so at most one is visible once the
            // type branch below has run.
            m_NormalAcitvePanel.SetActive(false);
            m_SignPanel.gameObject.SetActive(false);
            m_SevenDayRewardPanel.gameObject.SetActive(false);
            m_DailyTaskPanel.gameObject.SetActive(false);
            m_OneRMBBuyPanel.gameObject.SetActive(false);
            m_CurrentActiveData = data;
            if (data.Type == ActiveType.SevenDayReward)
            {
                m_SevenDayRewardPanel.gameObject.SetActive(true);
                m_SevenDayRewardPanel.InitPanel();
            }
            else if(data.Type == ActiveType.Sign)
            {
                m_SignPanel.gameObject.SetActive(true);
                m_SignPanel.InitPanel();
            }
            else if(data.Type == ActiveType.DailyTask)
            {
                m_DailyTaskPanel.gameObject.SetActive(true);
                m_DailyTaskPanel.InitPanel(this);
            }
            else if (data.Type == ActiveType.OneRMBBuy)
            {
                // The OneRMBBuy view receives the activity data and is initialised before it is
                // activated, unlike the other views.
                m_OneRMBBuyPanel.InitPanel(data);
                m_OneRMBBuyPanel.gameObject.SetActive(true);
            }
            else
            {
                // Any other type uses the generic view, which shows the activity's name and image.
                // Its action button appears only for DisCount.
                m_NormalActiveButton.SetActive(data.Type == ActiveType.DisCount);
                m_NormalAcitvePanel.SetActive(true);
                m_AcitveName.text = data.ActiveName;
                m_AcitveInfo.sprite = SpriteUtility.GetSprite(data.ActiveImage);
            }
        }

        public void NormalAcitveOnClick()
        {
            if (m_CurrentActiveData != null)
            {
                // The generic button acts only for DisCount. It closes this panel, clearing badges
                // and playing the click sound, before opening the item store.
                if(m_CurrentActiveData.Type == ActiveType.DisCount)
                {
                    OnExitButtonClick();
                    GameUIManager.Instance.OpenStorePanel(StoreType.Item);
                }
            }
        }

        private void RefreshSelect(ActiveData data)
        {
            for (int i = 0; i < m_Gird.Items.Count; ++i)
            {
                ActiveItem o = (ActiveItem)m_Gird.Items[i];
                // The match is by reference, so only the entry built from this exact ActiveData
                // object is highlighted.
                if (o.Data.Data == data)
                {
                    o.Select(true);
                }
                else
                    o.Select(false);
            }
        }

        public void SelectSign()
        {
            // Selects the first Sign entry as if it had been clicked. If there is no Sign entry,
            // nothing happens.
            for (int i = 0;i < m_Gird.Items.Count;++i)
            {
                ActiveItem item = (ActiveItem)m_Gird.Items[i];
                if(item.Data.Data.Type == ActiveType.Sign)
                {
                    OnActiveClick(item.Data.Data);
                    break;
                }
            }
        }
        
        public void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // After closing, the badges on the three entries are cleared. Each lookup may be null
            // when that activity is absent, hence the checks.
            ClosePanelDirect(true);
            GameObject signItem = GetSignItemObj();
            GameObject sevenDayItem = GetSevenDayItemObj();
            GameObject dailyTaskItem = GetDailyTaskItemObj();
            if (signItem != null)
            {
                GameUtility.AddNewMask(signItem, false);
            }

            if(sevenDayItem != null)
            {
                GameUtility.AddNewMask(sevenDayItem, false);
            }

            if(dailyTaskItem != null)
            {
                GameUtility.AddNewMask(dailyTaskItem, false);
            }
        }

        public void OnSignDesButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            m_SignDesObj.ShowPanel(UIPanelType.SignDesPanel, true, true);
        }

        public void OnSignMoreButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            m_SignInfoPanel.InitPanel();
        }
    }
}

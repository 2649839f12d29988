namespace Garvibex.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using PelviRio;

    /// <summary>
    /// Buying more: more runs of a bounty or high level (opened by GameUIManager.OpenBuyTimePanel),
    /// or, in a battle that has run out of moves or time, the offer of more (shown on ShowAddMove):
    /// buying adds them to the battle (RefreshLimit), giving up ends it (GiveUpBattle).
    /// </summary>
    public class BuyTimePanel : UIPanelBase
    {
        public Text m_TitleText;
        public Text m_InfoText;
        public Text m_CostText;
        public GameObject m_GiveUpButton;
        /// <summary>
        /// What the battle's offer gives and costs (cash).
        /// </summary>
        public int m_AddMoveCount = 5;
        public int m_AddTimeCount = 15;
        public int m_AddLimitCost = 10;

        private bool m_IsAddLimit = false;
        private LimitType m_LimitType;
        private int m_HighLevelPool = 0;
        private UIPanelType m_FromPanel = UIPanelType.None;
        private Callback m_SuccessCallback;

        public bool IsAddLimit { get { return m_IsAddLimit; } }

        void Awake()
        {
            Singleton<EventSystem>.Instance.ShowAddMoveHandler += ShowAddMove;
            Singleton<EventSystem>.Instance.RefreshLimitHandler += LimitAdded;
        }

        void OnDestroy()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.ShowAddMoveHandler -= ShowAddMove;
                Singleton<EventSystem>.Instance.RefreshLimitHandler -= LimitAdded;
            }
        }

        /// <summary>
        /// More runs of a bounty: hadbuytime of canbuytime bought so far.
        /// </summary>
        public void InitPanel(int hadbuytime, int canbuytime, UIPanelType type, Callback successcallback)
        {
            InitPanel(hadbuytime, canbuytime, 0, type, successcallback);
        }

        /// <summary>
        /// More runs of a bounty, or of the high levels of that pool when highlevelpool is not 0.
        /// </summary>
        public void InitPanel(int hadbuytime, int canbuytime, int highlevelpool, UIPanelType type, Callback successcallback)
        {
            m_IsAddLimit = false;
            m_HighLevelPool = highlevelpool;
            m_FromPanel = type;
            m_SuccessCallback = successcallback;
            SetText(m_InfoText, string.Format("{0}/{1}", hadbuytime, canbuytime));
            SetText(m_CostText, RunCost.ToString());
            if (m_GiveUpButton != null)
            {
                m_GiveUpButton.SetActive(false);
            }
            ShowPanel();
        }

        private int RunCost
        {
            get { return m_HighLevelPool != 0 ? GameConfigDataManager.Instance.HighLevelBuyTimeCost : GameConfigDataManager.Instance.WantedBuyTimeCost; }
        }

        private void ShowAddMove(object sender, ShowAddMoveArg arg)
        {
            m_IsAddLimit = true;
            m_LimitType = arg.type;
            m_SuccessCallback = null;
            SetText(m_InfoText, arg.type == LimitType.time ? "+" + m_AddTimeCount + "s" : "+" + m_AddMoveCount);
            SetText(m_CostText, m_AddLimitCost.ToString());
            if (m_GiveUpButton != null)
            {
                m_GiveUpButton.SetActive(true);
            }
            ShowPanel();
        }

        /// <summary>
        /// Moves or time added elsewhere (the Extra Moves booster) answer the battle's offer: it closes.
        /// </summary>
        private void LimitAdded(object sender, RefreshLimitArg arg)
        {
            if (m_IsAddLimit && IsPanelShow && arg.count > 0 && sender != (object)this)
            {
                m_IsAddLimit = false;
                ClosePanel();
            }
        }

        public void OnBuyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            int cost = m_IsAddLimit ? m_AddLimitCost : RunCost;
            if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return;
            }
            Singleton<UserDataManager>.Instance.AddCash(-cost);
            if (m_IsAddLimit)
            {
                RefreshLimitArg arg = new RefreshLimitArg();
                arg.type = m_LimitType == LimitType.time ? AddType.Time : AddType.Move;
                arg.count = m_LimitType == LimitType.time ? m_AddTimeCount : m_AddMoveCount;
                Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, arg);
                Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);
            }
            else if (m_HighLevelPool == 0)
            {
                // A bought run gives one of today's starts back.
                Singleton<UserDataManager>.Instance.UserInfoData.WantedBuyTime++;
                Singleton<UserDataManager>.Instance.UserInfoData.WantedStartTime--;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            }
            ClosePanel();
            if (m_SuccessCallback != null)
            {
                m_SuccessCallback();
            }
        }

        /// <summary>
        /// Declining the battle's offer gives the battle up; declining a purchase just closes.
        /// </summary>
        public void OnGiveUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            bool giveUp = m_IsAddLimit;
            m_IsAddLimit = false;
            ClosePanel();
            if (giveUp)
            {
                Singleton<EventSystem>.Instance.FireGiveUpBattleEvent(this, EventArgs.Empty);
            }
        }

        public void OnCloseButtonClick()
        {
            if (m_IsAddLimit)
            {
                OnGiveUpButtonClick();
            }
            else
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                ClosePanel();
            }
        }

        private static void SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }
    }
}

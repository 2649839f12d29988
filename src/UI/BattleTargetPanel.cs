namespace Garvibex.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using PelviRio;
    using Garvibex.Battle;

    /// <summary>
    /// The battle's goals. When the battle is set up it shows the level's goal intro for a
    /// moment, then tells the battle the intro is over (BattleShowTargetEnd), which lets play
    /// begin; afterwards its items follow the goals still to collect and whether the enemy must
    /// fall.
    /// </summary>
    public class BattleTargetPanel : MonoBehaviour
    {
        public GameObject m_IntroRoot;
        public Text m_IntroText;
        public List<UIPassLevelLimitItem> m_LimitItems = new List<UIPassLevelLimitItem>();
        /// <summary>
        /// Seconds the goal intro stays up.
        /// </summary>
        public float m_ShowTime = 1.5f;

        private bool m_InShowTarget = false;
        public bool InShowTarget { get { return m_InShowTarget; } }

        void Awake()
        {
            if (m_IntroRoot != null)
            {
                m_IntroRoot.SetActive(false);
            }
            Singleton<EventSystem>.Instance.BattleInitEnd += ShowTarget;
            Singleton<EventSystem>.Instance.BattlePassLevelLimitHandler += RefreshTarget;
        }

        void OnDestroy()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.BattleInitEnd -= ShowTarget;
                Singleton<EventSystem>.Instance.BattlePassLevelLimitHandler -= RefreshTarget;
            }
        }

        private void ShowTarget(object sender, BattleInitArg arg)
        {
            m_InShowTarget = true;
            if (m_IntroRoot != null)
            {
                m_IntroRoot.SetActive(true);
            }
            if (m_IntroText != null && arg.LevelData != null)
            {
                m_IntroText.text = arg.LevelData.TargetText;
            }
            // A new set-up (the board's reset after its opening swap) replaces an intro still showing.
            StopAllCoroutines();
            Singleton<UnityTimer>.Instance.StartTimer(this, m_ShowTime, ShowTargetEnd);
        }

        private void ShowTargetEnd()
        {
            m_InShowTarget = false;
            if (m_IntroRoot != null)
            {
                m_IntroRoot.SetActive(false);
            }
            Singleton<EventSystem>.Instance.FireBattleShowTargetEndEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// One item per goal in order; when the enemy must fall, the next item shows it (ticked
        /// once it has); the rest are hidden.
        /// </summary>
        private void RefreshTarget(object sender, BattlePassLevelLimitArg arg)
        {
            int count = arg.Data != null ? arg.Data.Count : 0;
            for (int i = 0; i < m_LimitItems.Count; i++)
            {
                UIPassLevelLimitItem item = m_LimitItems[i];
                if (item == null)
                {
                    continue;
                }
                if (i < count)
                {
                    item.Show(arg.Data[i]);
                }
                else if (i == count && arg.type != EnemyKillType.None)
                {
                    item.ShowBoss();
                    item.SetComplete(arg.type == EnemyKillType.Dead);
                }
                else
                {
                    item.Hide();
                }
            }
        }

        public UIPassLevelLimitItem GetUILimintItemByType(CollectType type)
        {
            return m_LimitItems.Find(s => s != null && !s.IsHide && s.ShowType == type);
        }
    }
}

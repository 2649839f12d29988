/*
 * Runs the world tree screen. Refresh matches each fruit slot to the player's plant record for its
 * position and hides slots that are empty or locked. Planting, the quick finish and the compound
 * button all go through the fruit menu, which OnFruitClick opens and OnBackGroudClick closes.
 * Update re-reads everything after a seed-package event and hides any fruit whose plant record has
 * been removed elsewhere.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// World tree: seeds are planted on the unlocked positions and grow into fruit; a growing
    /// fruit can be finished at once for cash or compounded, a ripe one is harvested by a tap.
    /// Position n (from 1) is shown by the fruit at list index n - 1.
    /// </summary>
    public class WorldTreePanel : UIPanelBase
    {
        /// <summary>
        /// Slot order gives the position: index 0 is position 1. The count also caps how many
        /// positions are searched when planting.
        /// </summary>
        public List<WorldTreeFruit> m_Fruits = new List<WorldTreeFruit>();
        public GameObject m_FruitMenuObj;
        /// <summary>
        /// The fruit whose menu is open; it is null whenever the menu is closed.
        /// </summary>
        private WorldTreeFruit m_Selected;
        /// <summary>
        /// Set by the event handler and consumed once in Update, so the refresh runs on the main
        /// loop.
        /// </summary>
        private bool m_NeedRefresh;

        public void InitPanel()
        {
            ShowPanelDirect(UIPanelType.WorldTreePanel);
            Refresh();
        }

        private void Refresh()
        {
            // Each refresh also closes the fruit menu, so no selection can point at a fruit that
            // is about to be re-initialised.
            OnBackGroudClick();
            for (int i = 0; i < m_Fruits.Count; i++)
            {
                WorldTreePlantData plant = Singleton<UserDataManager>.Instance.UserInfoData.GetWorldTreePlant(i + 1);
                // A record on a locked position stays hidden.
                if (plant != null && WorldTreeUnLockDataManager.Instance.IsPlantPosUnLock(i + 1))
                {
                    m_Fruits[i].InitFruit(this, plant);
                }
                else
                {
                    m_Fruits[i].HideFruit();
                }
            }
        }

        private void OnEnable()
        {
            Singleton<EventSystem>.Instance.RefreshSeedPackageHandler += OnRefreshSeedPackage;
        }

        private void OnDisable()
        {
            // The event system may be gone already when the panel is disabled during teardown.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshSeedPackageHandler -= OnRefreshSeedPackage;
            }
        }

        // Seed compounding fires this before it replants, so the fruits are read again next frame.
        private void OnRefreshSeedPackage(object sender, System.EventArgs arg)
        {
            m_NeedRefresh = true;
        }

        // A harvested fruit removes its plant record itself; its picture goes with it here.
        private void Update()
        {
            if (m_NeedRefresh)
            {
                m_NeedRefresh = false;
                Refresh();
            }
            for (int i = 0; i < m_Fruits.Count; i++)
            {
                // Only visible fruits are checked, so each removal hides the fruit and refreshes
                // the new-mark once.
                if (m_Fruits[i].gameObject.activeSelf && Singleton<UserDataManager>.Instance.UserInfoData.GetWorldTreePlant(m_Fruits[i].FruitIndex) == null)
                {
                    m_Fruits[i].HideFruit();
                    Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.WorldTree);
                }
            }
        }

        /// <summary>
        /// Plants the first seed held on the first free unlocked position.
        /// </summary>
        public void OnPlantButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            int pos = 0;
            // The pos == 0 condition stops the search at the lowest free unlocked position.
            for (int i = 1; i <= m_Fruits.Count && pos == 0; i++)
            {
                if (WorldTreeUnLockDataManager.Instance.IsPlantPosUnLock(i) && info.GetWorldTreePlant(i) == null)
                {
                    pos = i;
                }
            }
            // Takes the first seed entry in package order that still has a count.
            UserItemData seed = Singleton<UserDataManager>.Instance.UserPackageData.Package.Find(s => s.Data != null && s.Data.ItemType == ItemType.Seed && (int)s.Count > 0);
            // With no free position the tip is shown; with a free position but no seed, nothing
            // happens.
            if (pos == 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.WorldTree_UnLockPosTip);
            }
            else if (seed != null)
            {
                int seedid = (int)seed.ItemId;
                // The seed is used and the package saved before the plant record is inserted.
                Singleton<UserDataManager>.Instance.UserPackageData.UseItem(seedid);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                info.InsertWorldTreePlant(pos, seedid);
                Singleton<GameAnalysisManager>.Instance.SendWorldTreeUseSeedEvent(seedid);
                Refresh();
            }
        }

        public void OnFruitClick(WorldTreeFruit fruit)
        {
            m_Selected = fruit;
            m_FruitMenuObj.SetActive(true);
        }

        /// <summary>
        /// Finishes the selected fruit for cash: the configured price per hour still to grow.
        /// </summary>
        public void OnQuickCompleteButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_Selected == null)
            {
                return;
            }
            // The left time from the start is negated to get the minutes already grown.
            double grown = -Singleton<TimeManager>.Instance.GetLeftTime(m_Selected.StartTime).TotalMinutes;
            // With 120 minutes to grow, 30 grown and a price of 10 per hour, the cost is 90/60*10
            // = 15. With 100 to grow it is 70/60*10 = 11.67, which rounds up to 12. A fruit past
            // its growing time gives a cost of zero or less.
            int cost = Mathf.CeilToInt((float)(m_Selected.SeedData.GrowTime - grown) / 60f * GameConfigDataManager.Instance.WorldTreeFinishCost);
            if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return;
            }
            // A zero or negative cost passes the cash check and charges nothing.
            if (cost > 0)
            {
                Singleton<UserDataManager>.Instance.AddCash(-cost);
            }
            m_Selected.QuickGrowEnd();
            Singleton<GameAnalysisManager>.Instance.SendWorldTreeQuickComplete(cost);
            Singleton<GameUIManager>.Instance.ShowMessage(StringType.WorldTree_QuickComplete);
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.WorldTree);
            OnBackGroudClick();
        }

        public void OnLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_Selected != null)
            {
                // The menu closes whether or not the compound panel was opened.
                Singleton<GameUIManager>.Instance.OpenSeedLvUpPanel(m_Selected);
            }
            OnBackGroudClick();
        }

        public void OnBackGroudClick()
        {
            m_Selected = null;
            m_FruitMenuObj.SetActive(false);
        }

        public void OnExit()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

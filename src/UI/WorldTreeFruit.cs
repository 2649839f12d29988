/*
 * Shows one planted world tree seed and turns it into a reward when ripe. InitFruit looks up the
 * seed item from the plant data; a missing or non-seed item is logged and its plant record
 * removed. Otherwise the stars, ripeness, slider and icon are set up. While unripe, Update
 * re-checks growth about once a minute; once ripe, the reward marker shows unless a reward panel
 * is open. Clicking a ripe fruit claims it through GetReward, and clicking an unripe one is passed
 * to the owning WorldTreePanel.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Garvibex.UI
{
    /** 
     * @brief 哈密果的定义
     */
    public class WorldTreeFruit : MonoBehaviour
    {
        /// <summary>
        /// 显示果子
        /// </summary>
        public Image m_FruitImage;

        public GameObject m_RewardObj;

        public Slider m_TimeSlider;

        public List<Image> m_Star;
        public GameObject m_LvUpAnim;
        private WorldTreePanel m_Manager;
        private ItemData m_FruitItemData;
        private SeedData m_SeedData;

        private DateTime m_starttime;

        private bool m_CanGet;

        /// <summary>
        /// Seconds since the last growth check, reset to 0 each time it passes 60.
        /// </summary>
        private float m_Timer;

        private int m_FruitIndex;

        /// <summary>
        /// InitFruit sets NormalFruit on success; subclasses replace it after calling the base.
        /// </summary>
        protected FruitType m_FruitType;

        public ItemData FruitItemData
        {
            get
            {
                return m_FruitItemData;
            }
        }

        public SeedData SeedData
        {
            get
            {
                return m_SeedData;
            }
        }

        public bool CanGet
        {
            get
            {
                return m_CanGet;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return m_starttime;
            }
        }

        public int FruitIndex
        {
            get
            {
                return m_FruitIndex;
            }
        }

        public FruitType FruitType
        {
            get
            {
                return m_FruitType;
            }
        }

        public virtual void InitFruit(WorldTreePanel manager, WorldTreePlantData plantdata)
        {
            m_Manager = manager;
            m_FruitIndex = plantdata.Index;
            m_FruitItemData=ItemDataManager.Instance.GetData(plantdata.ItemId);
            if (m_FruitItemData!=null && m_FruitItemData.ItemType == ItemType.Seed) {
                this.gameObject.SetActive(true);
                m_starttime = plantdata.StartPlantTime;
                m_SeedData = m_FruitItemData.GetSeedData();
                if (m_SeedData != null) {
                    RefreshStar(m_FruitItemData.ItemStar);
                }
                // A plant already marked ripe skips the time check and goes straight to the grown
                // state.
                m_CanGet = plantdata.CanGet;
                if (plantdata.CanGet) {
                    GrowEnd();
                }
                else {
                    RefreshTime();
                }
                RefreshImage();
                m_FruitType = FruitType.NormalFruit;
            }
            else {
                // In this branch the object's active state is left as it was and the plant record
                // is removed from user data.
                GameDebug.LogError(string.Format("fruititem error! id:{0},index{1}", plantdata.ItemId, plantdata.Index));
                UserDataManager.Instance.UserInfoData.RemoveWorldTreePlant(m_FruitIndex);
            }
        }

        /// <summary>
        /// Centres the shown stars on x 0, 20 units apart. Example: 3 stars give startpos -20 and
        /// positions -20, 0, 20, while 2 stars give -20 + 10 = -10 and positions -10, 10. Images
        /// past the count are hidden but still positioned.
        /// </summary>
        private void RefreshStar(int star)
        {
            int offset = 20;
            bool isdouble = star % 2 == 0;
            int stargap = star / 2;
            int startpos = -(offset * stargap);
            if (isdouble)
            {
                startpos += (int)(offset * 0.5f);
            }
            for (int i = 0; i < m_Star.Count; i++)
            {
                bool show = i < star;
                m_Star[i].enabled = show;
                m_Star[i].rectTransform.anchoredPosition = new Vector2(startpos + i * offset,0);
            }
        }

        public void HideFruit()
        {
            this.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (!m_CanGet)
            {
                m_Timer += Time.deltaTime;
                if (m_Timer > 60)
                {
                    RefreshTime();
                    m_Timer = 0;
                }
            }
            if (m_CanGet && !GameUIManager.Instance.IsRewardPanelShow())
            {
                m_RewardObj.SetActive(true);
            }
            else
            {
                m_RewardObj.SetActive(false);
            }
        }

        protected void RefreshTime()
        {
            // Grown minutes are the negated TotalMinutes from GetLeftTime on the start time,
            // truncated, against the seed's GrowTime. Example: 30 of 120 minutes sets the slider
            // to 0.25. This needs the m_SeedData set in InitFruit.
            TimeSpan t = Singleton<TimeManager>.Instance.GetLeftTime(m_starttime);
            int needtime = m_SeedData.GrowTime;
            int nowGrowTime = (int)-t.TotalMinutes;
            if (nowGrowTime >= needtime)
            {
                GrowEnd();
            }
            else
            {
                m_CanGet = false;
                m_TimeSlider.value = (float)nowGrowTime / needtime;
            }
        }

        public void GrowEnd()
        {
            m_CanGet = true;
            m_TimeSlider.value = 1;
            RefreshImage();
        }

        /// <summary>
        /// 快速完成
        /// </summary>
        public void QuickGrowEnd()
        {
            m_CanGet = true;
            m_TimeSlider.value = 1;
            Singleton<UserDataManager>.Instance.UserInfoData.SetFruitGrowEnd(m_FruitIndex);
            RefreshImage();
        }
        /// <summary>
        /// 刷新图标表现
        /// </summary>
        private void RefreshImage()
        {
            if (CanGet)
            {
                m_FruitImage.sprite = SpriteUtility.GetSprite(m_SeedData.FruitIcon);
            }
            else
            {
                m_FruitImage.sprite = SpriteUtility.GetSprite(m_FruitItemData.ItemIcon);
            }
        }

        public void OnFruitClick()
        {
            if(CanGet)
            {
                GetReward();
            }
            else
            {
                m_Manager.OnFruitClick(this);
            }
        }
        /// <summary>
        /// 播放升级动画;
        /// </summary>
        public void PlayLvUpAnim()
        {
            GameUtility.PlayGameObjectAnim(m_LvUpAnim, 2f);
        }

        /// <summary>
        /// Returns true only when the reward was granted and the plant record removed; force grants
        /// it even when the fruit is not ripe.
        /// </summary>
        public virtual bool GetReward(bool force = false)
        {
            bool candel = false;
            if (m_CanGet || force)
            {
                GameUIManager.Instance.OpenGetRewardPanel(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.AddItem(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.GetMingFruit);
                Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(m_FruitIndex);
                candel = true;
                Singleton<GameAnalysisManager>.Instance.SendWorldTreeGetFruitEvent(SeedData.FruitRewardItem);
            }
            return candel;
        }
    }
}

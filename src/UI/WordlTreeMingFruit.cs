/*
 * Marks a world tree fruit as a ming fruit after the base setup, replacing the type the base
 * assigned. Its GetReward grants the same item, daily task count and plant removal as the base. It
 * also records a ming fruit plant count and refreshes the world tree new-marker.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    /**
     * @brief 名果
     */
    public class WordlTreeMingFruit : WorldTreeFruit
    {

        public override void InitFruit(WorldTreePanel manager, WorldTreePlantData plantdata)
        {
            base.InitFruit(manager, plantdata);
            m_FruitType = FruitType.MingFruit;
        }

        /// <summary>
        /// Returns true only when the reward was granted; force bypasses the CanGet check.
        /// </summary>
        public override bool GetReward(bool force = false)
        {
            bool candel = false;
            if (CanGet || force)
            {
                GameUIManager.Instance.OpenGetRewardPanel(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.AddItem(SeedData.FruitRewardItem);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.GetMingFruit);
                Singleton<UserDataManager>.Instance.UserInfoData.AddMingFruitPlantTime();
                Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(FruitIndex);
                candel = true;
                GameUIManager.Instance.RefreshNewMask(NewMaskType.WorldTree);
                Singleton<GameAnalysisManager>.Instance.SendWorldTreeGetFruitEvent(SeedData.FruitRewardItem);
            }
            return candel;
        }
    }
}

/*
 * Picks one reward from a weighted list and turns the chosen row's item id and count into a new
 * UserItemData.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public static partial class GameUtility
    {
        /// <summary>
        /// Draws one reward, each weighted by its Percent; null for an empty list or no weight.
        /// </summary>
        public static UserItemData GetRandomItemInList(List<RandomReward> list)
        {
            UserItemData ret = null;
            int total = 0;
            for (int i = 0; i < list.Count; i++)
            {
                total += list[i].Percent;
            }
            if (total > 0)
            {
                int rand = UnityEngine.Random.Range(0, total);
                for (int i = 0; i < list.Count; i++)
                {
                    // With weights 10, 30, 60 and rand 35, the walk goes 35-10=25, then 25-30=-5,
                    // so the second reward is drawn; an entry with zero weight can never push rand
                    // below zero.
                    rand -= list[i].Percent;
                    if (rand < 0)
                    {
                        ret = new UserItemData(list[i].ItemId, list[i].Count);
                        break;
                    }
                }
            }
            return ret;
        }
    }
}

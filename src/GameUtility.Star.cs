using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public static partial class GameUtility
    {
        /// <summary>
        /// The best star count the player holds among the levels; 0 for none.
        /// </summary>
        public static int GetMaxStarInLevelList(List<int> levelIds)
        {
            int ret = 0;
            for (int i = 0; i < levelIds.Count; i++)
            {
                int star = Singleton<UserDataManager>.Instance.UserLevelData.GetStarByLevelId(levelIds[i]);
                if (star > ret)
                {
                    ret = star;
                }
            }
            return ret;
        }
    }
}

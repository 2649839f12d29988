using System.Collections.Generic;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Singleton over the star quests; each level scene has a chain of quests by NeedCount.
    /// </summary>
    public class StarQuestDataManager : GameDataBase<StarQuestData>
    {
        private StarQuestDataManager()
        {
        }

        private static StarQuestDataManager m_Instance = new StarQuestDataManager();

        public static StarQuestDataManager Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// For each scene the current quest: the unclaimed one with the smallest NeedCount, or the
        /// last one once every quest of the scene is claimed.
        /// </summary>
        public Dictionary<LevelScene, UserStarQuestData> GetNowQuestData()
        {
            Dictionary<LevelScene, StarQuestData> nowData = new Dictionary<LevelScene, StarQuestData>();
            UserDataManager user = Singleton<UserDataManager>.Instance;
            foreach (KeyValuePair<int, CSVData> kvp in m_DataList)
            {
                StarQuestData data = (StarQuestData)kvp.Value;
                StarQuestData now;
                if (!nowData.TryGetValue(data.LevelScene, out now))
                {
                    nowData[data.LevelScene] = data;
                    continue;
                }
                bool nowGet = user.UserCurrencyData.IsStarRewardHadGet(now.Id);
                bool dataGet = user.UserCurrencyData.IsStarRewardHadGet(data.Id);
                if ((nowGet && (!dataGet || data.NeedCount > now.NeedCount)) || (!nowGet && !dataGet && data.NeedCount < now.NeedCount))
                {
                    nowData[data.LevelScene] = data;
                }
            }
            Dictionary<LevelScene, UserStarQuestData> ret = new Dictionary<LevelScene, UserStarQuestData>();
            foreach (KeyValuePair<LevelScene, StarQuestData> kvp in nowData)
            {
                UserStarQuestData quest = new UserStarQuestData(user.UserLevelData.GetLevelSceneStarCount(kvp.Key));
                quest.Data = kvp.Value;
                quest.RefreshType();
                ret[kvp.Key] = quest;
            }
            return ret;
        }
    }
}

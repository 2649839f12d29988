/*
 * Singleton table of tutorial triggers that returns the first not-yet-completed tutorial matching
 * a start type and a level. One overload uses the player's current level and also requires the
 * world scene. The other derives the level from a level id and skips the scene check. Both return
 * null when no row qualifies, and "first" follows m_DataList enumeration order.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    public class TutorialDataManager : GameDataBase<TutorialData>
    {
        #region singleton

        private static TutorialDataManager m_Instance = new TutorialDataManager();
        public static TutorialDataManager Instance { get { return m_Instance; } }
        private TutorialDataManager()
        { }

        #endregion
        /// <summary>
        /// 通过启动类型和当先关卡获取可用的新手引导脚本
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public TutorialData GetCanStartTutorialData(TutorialStartType type)
        {
            TutorialData Result = null;

            foreach(var Item in m_DataList)
            {
                TutorialData TempData = (TutorialData)Item.Value;
                //检测玩家是否完成过此新手引导，检测玩家当前关卡与配置关卡是否一致，检测是否在世界场景，检测引导启动类型
                if (!PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TempData.Id) &&
                    PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex == TempData.LevelIndex &&
                    LevelManager.Instance.CurrentLevel == Level.World &&
                    TempData.StartType == type)
                {
                    Result = TempData;
                    break;
                }
            }

            return Result;
        }
        /// <summary>
        /// 获取可用的新手引导
        /// </summary>
        /// <param name="levelid"></param>
        /// <returns></returns>
        public TutorialData GetCanStartTutorialData(int levelid, TutorialStartType startType = TutorialStartType.StartBattle)
        {
            TutorialData Result = null;
            // Converts the level id to the level index that the rows' LevelIndex column holds.
            int LevelIndex = GameUtility.GetLevelByLevelId(levelid);

            foreach (var Item in m_DataList)
            {
                TutorialData TempData = (TutorialData)Item.Value;
                if (!PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(TempData.Id) &&
                    LevelIndex == TempData.LevelIndex &&
                    TempData.StartType == startType)
                {
                    Result = TempData;
                    break;
                }
            }

            return Result;
        }
    }
}

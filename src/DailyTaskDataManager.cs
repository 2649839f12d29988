/*
 * Singleton holder for DailyTaskData rows; every lookup comes from GameDataBase, keyed by the
 * row's Id.
 */
using UnityEngine;

namespace Garvibex
{
    public class DailyTaskDataManager : GameDataBase<DailyTaskData>
    {
        private DailyTaskDataManager()
        {
        }

        private static DailyTaskDataManager m_Instance = new DailyTaskDataManager();
        public static DailyTaskDataManager Instance
        {
            get { return DailyTaskDataManager.m_Instance; }
        }
    }

}

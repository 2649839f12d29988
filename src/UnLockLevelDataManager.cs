/*
 * Eagerly created singleton holding UnLockLevelData rows, with nothing beyond GameDataBase.
 */
using UnityEngine;

namespace Garvibex
{
    public class UnLockLevelDataManager : GameDataBase<UnLockLevelData>
    {
        #region singletion

        private static UnLockLevelDataManager m_Instance = new UnLockLevelDataManager();
        public static UnLockLevelDataManager Instance { get { return m_Instance; } }
        private UnLockLevelDataManager()
        { }

        #endregion
    }
}

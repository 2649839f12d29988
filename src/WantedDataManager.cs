/*
 * Eagerly created singleton holding WantedData rows, with nothing beyond GameDataBase.
 */
using UnityEngine;

namespace Garvibex
{
    public class WantedDataManager : GameDataBase<WantedData>
    {
        #region singletion

        private static WantedDataManager m_Instance = new WantedDataManager();
        public static WantedDataManager Instance { get { return m_Instance; } }
        private WantedDataManager()
        { }

        #endregion

    }
}

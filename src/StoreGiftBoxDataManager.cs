/*
 * Eagerly created singleton holding the gift-box rows; it adds nothing beyond what GameDataBase
 * provides.
 */
using UnityEngine;

namespace Garvibex
{
    public class StoreGiftBoxDataManager : GameDataBase<StoreGiftBoxData>
    {
        #region singletion

        private static StoreGiftBoxDataManager m_Instance = new StoreGiftBoxDataManager();
        public static StoreGiftBoxDataManager Instance { get { return m_Instance; } }
        private StoreGiftBoxDataManager()
        { }

        #endregion
    }
}

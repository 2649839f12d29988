/*
 * Eagerly created singleton holding TipImageData rows. It has no lookups of its own; rows are
 * reached through GameDataBase.
 */
using UnityEngine;

namespace Garvibex
{
    public class TipImageDataManager : GameDataBase<TipImageData>
    {
        #region singletion

        private static TipImageDataManager m_instance = new TipImageDataManager();
        public static TipImageDataManager Instance
        {
            get
            {
                return m_instance;
            }
        }

        private TipImageDataManager()
        { }

        #endregion
    }
}

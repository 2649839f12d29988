/*
 * Eagerly created singleton holding TipTextData rows. It has no lookups of its own; rows are
 * reached through GameDataBase.
 */
using UnityEngine;

namespace Garvibex
{
    public class TipTextDataManager : GameDataBase<TipTextData>
    {
        #region singletion

        private static TipTextDataManager m_instance = new TipTextDataManager();
        public static TipTextDataManager Instance
        {
            get
            {
                return m_instance;
            }
        }

        private TipTextDataManager()
        { }

        #endregion
    }
}

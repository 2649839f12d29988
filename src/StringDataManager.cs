/*
 * Eagerly created singleton table of StringData rows. TutorialPlotData queries it while parsing,
 * so the order in which tables load matters.
 */
using UnityEngine;

namespace Garvibex
{
    public class StringDataManager : GameDataBase<StringData>
    {
        #region singletion

        private static StringDataManager m_instance = new StringDataManager();
        public static StringDataManager Instance
        {
            get
            {
                return m_instance;
            }
        }

        private StringDataManager()
        { }

        #endregion
    }
}

/*
 * Eagerly created singleton holding UIAnimationData rows, with nothing beyond what GameDataBase
 * provides.
 */
using UnityEngine;

namespace Garvibex
{
    public class UIAnimationDataManager : GameDataBase<UIAnimationData>
    {
        #region singletion

        private static UIAnimationDataManager m_Instance = new UIAnimationDataManager();
        public static UIAnimationDataManager Instance { get { return m_Instance; } }
        private UIAnimationDataManager()
        { }

        #endregion
    }
}

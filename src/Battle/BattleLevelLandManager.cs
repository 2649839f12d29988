namespace Garvibex.Battle
{
    using UnityEngine;

    /// <summary>
    /// Sits on a level's land prefab: marks where the formation stands (the move root) and lays
    /// the land under the battle. The land is kept across retries.
    /// </summary>
    public class BattleLevelLandManager : MonoBehaviour
    {
        public GameObject m_MoveRoot;

        private BattleMain m_Main;
        public BattleMain Main { get { return m_Main; } }

        public void InitLand(BattleMain main)
        {
            m_Main = main;
            if (m_MoveRoot == null)
            {
                m_MoveRoot = new GameObject("MoveRoot");
                m_MoveRoot.transform.SetParent(transform);
                m_MoveRoot.transform.localPosition = Vector3.zero;
                m_MoveRoot.transform.localEulerAngles = Vector3.zero;
            }
        }
    }
}

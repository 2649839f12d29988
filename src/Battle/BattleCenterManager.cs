namespace Garvibex.Battle
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The battle formation: a grid of slots for the team (the hero at (0,0), the mates in columns
    /// y &gt;= 1) and one for the enemy, moved as a whole onto the land's move root. It also holds
    /// the camera anchor and where each side's shield stands. Slots are the children of the two
    /// roots named "x_y"; a missing slot is made in line with the others.
    /// </summary>
    public class BattleCenterManager : MonoBehaviour
    {
        public Transform m_BattleMoveObj;
        public Transform m_MatesPosRoot;
        public Transform m_EnemyPosRoot;
        public Transform m_CameraPos;
        public Transform m_MatesSpeObjPos;
        public Transform m_EnemySpeObjPos;
        public float BattleCameraFieldOfView = 40.0f;
        public int CoordinateCountX = 2;
        public int CoordinateCountY = 3;
        /// <summary>
        /// Space between two made slots, and between the two sides.
        /// </summary>
        public float m_SlotSpace = 1.5f;
        public float m_SideDistance = 4.0f;

        private Dictionary<Coordinate, Transform> m_MatesPos = new Dictionary<Coordinate, Transform>();
        private Dictionary<Coordinate, Transform> m_EnemyPos = new Dictionary<Coordinate, Transform>();

        public void InitAllPosition()
        {
            m_MatesPos.Clear();
            m_EnemyPos.Clear();
            for (int x = 0; x < CoordinateCountX; x++)
            {
                for (int y = 0; y < CoordinateCountY; y++)
                {
                    Coordinate pos = new Coordinate(x, y);
                    m_MatesPos[pos] = FindOrMakeSlot(m_MatesPosRoot, pos, -m_SideDistance, 1);
                    m_EnemyPos[pos] = FindOrMakeSlot(m_EnemyPosRoot, pos, m_SideDistance, -1);
                }
            }
            if (m_MatesSpeObjPos == null)
            {
                m_MatesSpeObjPos = MakeChild("MatesSpeObjPos", new Vector3(0, 0, -m_SideDistance * 0.5f));
            }
            if (m_EnemySpeObjPos == null)
            {
                m_EnemySpeObjPos = MakeChild("EnemySpeObjPos", new Vector3(0, 0, m_SideDistance * 0.5f));
            }
            if (m_CameraPos == null)
            {
                m_CameraPos = MakeChild("CameraPos", new Vector3(m_SideDistance * 2, m_SideDistance, 0));
            }
        }

        /// <summary>
        /// Each side's slots face the other side.
        /// </summary>
        public void FixPos()
        {
            foreach (KeyValuePair<Coordinate, Transform> pair in m_MatesPos)
            {
                pair.Value.localEulerAngles = Vector3.zero;
            }
            foreach (KeyValuePair<Coordinate, Transform> pair in m_EnemyPos)
            {
                pair.Value.localEulerAngles = new Vector3(0, 180, 0);
            }
        }

        public Transform GetCameraTransform()
        {
            return m_CameraPos;
        }

        /// <summary>
        /// The slot of that side at that coordinate, or null outside the grid.
        /// </summary>
        public Transform GetCharacterWorldPosByCoordinate(Coordinate pos, CharacterGroup group)
        {
            Transform result = null;
            Dictionary<Coordinate, Transform> map = group == CharacterGroup.Mate ? m_MatesPos : m_EnemyPos;
            map.TryGetValue(pos, out result);
            return result;
        }

        private Transform FindOrMakeSlot(Transform root, Coordinate pos, float z, int dir)
        {
            if (root == null)
            {
                root = MakeChild(dir > 0 ? "MatesPos" : "EnemyPos", Vector3.zero);
                if (dir > 0) m_MatesPosRoot = root; else m_EnemyPosRoot = root;
            }
            string name = pos.x + "_" + pos.y;
            Transform slot = root.Find(name);
            if (slot == null)
            {
                slot = new GameObject(name).transform;
                slot.SetParent(root);
                slot.localPosition = new Vector3((pos.y - (CoordinateCountY - 1) * 0.5f) * m_SlotSpace, 0, z - dir * pos.x * m_SlotSpace);
                slot.localEulerAngles = Vector3.zero;
                slot.localScale = Vector3.one;
            }
            return slot;
        }

        private Transform MakeChild(string name, Vector3 localPos)
        {
            Transform parent = m_BattleMoveObj != null ? m_BattleMoveObj : transform;
            Transform child = new GameObject(name).transform;
            child.SetParent(parent);
            child.localPosition = localPos;
            child.localEulerAngles = Vector3.zero;
            child.localScale = Vector3.one;
            return child;
        }
    }
}

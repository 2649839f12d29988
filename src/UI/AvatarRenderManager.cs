using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.UI
{
    /// <summary>
    /// Hands out the "AvatarRender" stages that show a 3D character on a UI image, and takes them
    /// back. They live under this kept object, so dropping the assets of a scene drops them too.
    /// </summary>
    public class AvatarRenderManager : Singleton<AvatarRenderManager>
    {
        private List<GameObject> m_InUse = new List<GameObject>();

        public void Init()
        {
            ClearData();
        }

        /// <summary>
        /// A stage from the asset pool, kept apart from the others so their models never overlap.
        /// </summary>
        public GameObject GetRender()
        {
            GameObject render = Singleton<AssetManager>.Instance.LoadInstance("AvatarRender");
            if (render != null)
            {
                render.transform.SetParent(transform);
                render.transform.localPosition = new Vector3(m_InUse.Count * 100f, 0f, 0f);
                m_InUse.Add(render);
            }
            return render;
        }

        public void ReleaseRender(GameObject render)
        {
            if (render != null && m_InUse.Remove(render))
            {
                Singleton<AssetManager>.Instance.DeSpawn(render);
            }
        }

        /// <summary>
        /// Takes every stage back, as when the assets are cleared between scenes.
        /// </summary>
        public void ClearData()
        {
            for (int i = m_InUse.Count - 1; i >= 0; i--)
            {
                if (m_InUse[i] != null)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_InUse[i]);
                }
            }
            m_InUse.Clear();
        }
    }
}

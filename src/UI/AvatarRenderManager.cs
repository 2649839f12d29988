using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// Holds the objects that render 3D characters into UI images. They live under this kept
    /// object, so dropping the assets of a scene drops them too.
    /// </summary>
    public class AvatarRenderManager : Singleton<AvatarRenderManager>
    {
        public void Init()
        {
            ClearData();
        }

        public void ClearData()
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}

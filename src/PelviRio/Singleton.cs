using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// MonoBehaviour singleton: adopts the live component (e.g. from a prefab) or creates a kept object holding one.
    /// Answers null while the application is not playing (quitting or torn down).
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    if (!Application.isPlaying)
                    {
                        return null;
                    }
                    s_Instance = FindObjectOfType<T>();
                    if (s_Instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(obj);
                        s_Instance = obj.AddComponent<T>();
                    }
                }
                return s_Instance;
            }
        }

        protected virtual void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }
    }
}

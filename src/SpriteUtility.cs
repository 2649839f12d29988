using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// Sprites by name from the resources folder, kept until Clear.
    /// </summary>
    public static partial class SpriteUtility
    {
        private static Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

        /// <summary>
        /// Null for an empty name or a sprite that cannot be loaded.
        /// </summary>
        public static Sprite GetSprite(string name)
        {
            Sprite ret = null;
            if (!string.IsNullOrEmpty(name) && !m_Sprites.TryGetValue(name, out ret))
            {
                ret = Resources.Load<Sprite>(name);
                if (ret != null)
                {
                    m_Sprites[name] = ret;
                }
            }
            return ret;
        }

        public static void CacheSprite(string name)
        {
            GetSprite(name);
        }

        public static void CacheSprite(List<string> names)
        {
            for (int i = 0; i < names.Count; i++)
            {
                GetSprite(names[i]);
            }
        }

        public static void Clear()
        {
            m_Sprites.Clear();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public static partial class GameUtility
    {
        /// <summary>
        /// Every descendant of obj, active or not, carrying the tag, in hierarchy order (depth
        /// first, children in sibling order); obj itself is not included.
        /// </summary>
        public static List<GameObject> FindAllChildrenByTag(GameObject obj, string tag)
        {
            List<GameObject> ret = new List<GameObject>();
            Transform parent = obj.transform;
            for (int i = 0; i < parent.childCount; i++)
            {
                GameObject child = parent.GetChild(i).gameObject;
                if (child.tag == tag)
                {
                    ret.Add(child);
                }
                ret.AddRange(FindAllChildrenByTag(child, tag));
            }
            return ret;
        }
    }
}

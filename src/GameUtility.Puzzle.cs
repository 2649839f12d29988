/*
 * Removes all children under a GameObject or Transform. A null argument does nothing.
 */
using UnityEngine;

namespace Garvibex
{
    public static partial class GameUtility
    {
        /// <summary>
        /// Destroys every child of the object; the object itself stays.
        /// </summary>
        public static void RemoveAllChildren(GameObject parent)
        {
            if (parent != null)
            {
                RemoveAllChildren(parent.transform);
            }
        }

        public static void RemoveAllChildren(Transform root)
        {
            if (root == null)
            {
                return;
            }

            // The loop runs backwards because each detached child leaves the list, so indices
            // below i stay valid.
            for (int i = root.childCount - 1; i >= 0; --i)
            {
                GameObject child = root.GetChild(i).gameObject;
                // Detaching first makes childCount drop at once, because Destroy only takes effect
                // at the end of the frame.
                child.transform.SetParent(null);
                Object.Destroy(child);
            }
        }
    }
}

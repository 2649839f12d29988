using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// Helpers on lists.
    /// </summary>
    public static class ListExtension
    {
        /// <summary>
        /// Up to count distinct elements of src, picked at random; src itself is left unchanged.
        /// </summary>
        public static List<T> RandomSelectList<T>(List<T> src, int count)
        {
            List<T> pool = new List<T>(src);
            List<T> ret = new List<T>();
            while (ret.Count < count && pool.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, pool.Count);
                ret.Add(pool[index]);
                pool.RemoveAt(index);
            }
            return ret;
        }

        /// <summary>
        /// Removes from list every element that other holds.
        /// </summary>
        public static void SubstractList<T>(this List<T> list, List<T> other)
        {
            if (other == null)
            {
                return;
            }
            list.RemoveAll(s => other.Contains(s));
        }
    }
}

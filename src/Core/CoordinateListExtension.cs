using System.Collections.Generic;

namespace Garvibex.Core
{
    public static class CoordinateListExtension
    {
        /// <summary>
        /// Removes from the list, in place, every coordinate the other list holds.
        /// </summary>
        public static void SubstractList(this List<Coordinate> list, List<Coordinate> other)
        {
            if (other == null)
            {
                return;
            }
            list.RemoveAll(other.Contains);
        }
    }
}

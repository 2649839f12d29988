/*
 * Holds a list of grid coordinates passed in by the caller and answers edge tests for one point:
 * whether its left or right neighbour is missing from the list, and whether no listed point lies
 * above or below it in y.
 */
using System.Collections.Generic;
using System.Linq;
using System;
namespace Garvibex
{
    public class CoordGroup
    {
        /// <summary>
        /// The caller's list is stored, not copied, so later changes to it change every answer.
        /// </summary>
        List<Coordinate> m_coords;
        public CoordGroup(List<Coordinate> coords)
        {
            m_coords = coords;
        }
        public List<Coordinate> Coords
        {
            get
            {
                return m_coords;
            }
        }
        //     x
        //     0
        //y 0 1 0
        //     0
        // pos is point 1
        public bool IsLeftest(Coordinate coord)
        {
            Coordinate left = new Coordinate(-1, 0) + coord;
            // For example, (3,2) checks for (2,2); the point itself need not be in the group.
            return !m_coords.Contains(left);
        }

        public bool IsRightest(Coordinate coord)
        {
            Coordinate right = new Coordinate(1, 0) + coord;
            return !m_coords.Contains(right);
        }

        public bool IsUpestInAll(Coordinate coord)
        {
            foreach (var c in m_coords)
            {
                // The comparison is strict, so points that tie in y still count as topmost, and an
                // empty group returns true.
                if (c.y > coord.y)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsDownestInAll(Coordinate coord)
        {
            foreach (var c in m_coords)
            {
                if (c.y < coord.y)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

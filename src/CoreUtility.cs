/*
 * Static helpers for board geometry. They convert between grid coordinates and world positions,
 * check bounds, give direction offsets and reverses, test adjacency, measure Manhattan distance,
 * map angles to unit steps and shuffle lists in place. One helper parents a GameObject. The
 * shorter conversion overloads use CoreDefine.BLOCKLENTH and ORIGINPOINT.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// 核心逻辑工具
    /// </summary>
    public static class CoreUtility
    {
        public static Vector2 CoordinateToPosition(Coordinate coord, float rockLen, Vector2 position)
        {
            // Returns the cell centre: the origin plus coord times the cell length, plus half a
            // cell. Example: with length 2, origin (0,0) and coord (3,1), the result is (7,3).
            return new Vector2(coord.x * rockLen + position.x + rockLen * 0.5f, coord.y * rockLen + position.y + rockLen * 0.5f);
        }

        public static Coordinate PositionToCoordinate(Vector2 pos, float rockLen, Vector2 position)
        {
            // This is the inverse of CoordinateToPosition. Example: (7 - 1 - 0) / 2 = 3. Rounding
            // to the nearest cell maps 2.6 to 3 and -0.6 to -1.
            float x = (pos.x - rockLen * 0.5f - position.x) / rockLen;
            float y = (pos.y - rockLen * 0.5f - position.y) / rockLen;
            // Negative x is rounded away from zero as well, so both axes get symmetric rounding.
            int pos_x = x >= 0 ? (int)(x + 0.5f) : (int)(x - 0.5f);
            int pos_y = y >= 0 ? (int)(y + 0.5f) : (int)(y - 0.5f);
            return new Coordinate(pos_x, pos_y);
        }

        public static Coordinate PositionToCoordinate(Vector2 pos)
        {
            return PositionToCoordinate(pos, CoreDefine.BLOCKLENTH, CoreDefine.ORIGINPOINT);
        }

        public static Vector2 CoordinateToPosition(Coordinate coord)
        {
            return CoordinateToPosition(coord, CoreDefine.BLOCKLENTH, CoreDefine.ORIGINPOINT);
        }


        public static bool ValidCoordinate(Coordinate coord)
        {
            // Both axes use half-open ranges, 0 to PANWIDTH and 0 to PANHEIGHT, with the upper
            // bound excluded.
            return coord.x >= 0 && coord.x < CoreDefine.PANWIDTH && coord.y >= 0 && coord.y < CoreDefine.PANHEIGHT;
        }


        public static void AddChild(GameObject parent, GameObject child)
        {
            child.transform.SetParent(parent.transform);
            // Resets the local transform, so the child sits at its parent's origin with unit scale
            // and no rotation.
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            child.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// 根据方向得到坐标的偏移
        /// </summary>
        /// <returns>The coord offset.</returns>
        /// <param name="dir">Dir.</param>
        public static Coordinate GetCoordOffset(Direction dir)
        {
            // For an unknown direction, the error is logged and this default-constructed
            // Coordinate is returned.
            Coordinate offset = new Coordinate();
            switch (dir)
            {
                case Direction.Left:
                    offset = new Coordinate(-1, 0);
                    break;
                case Direction.Right:
                    offset = new Coordinate(1, 0);
                    break;
                case Direction.Up:
                    // Up increases y, and Down decreases it.
                    offset = new Coordinate(0, 1);
                    break;
                case Direction.Down:
                    offset = new Coordinate(0, -1);
                    break;
                default:
                    Debug.LogError("Wrong direction!");
                    break;
            }
            return offset;
        }

        /// <summary>
        /// 从某个坐标到某个方向偏移指定的值得到最终坐标
        /// </summary>
        public static Coordinate GetCoordBaseDirection(Coordinate coord, Direction dir, int offset = 1)
        {
            Coordinate offsetCoord = GetCoordOffset(dir);
            // Scales the unit offset by the step count. Example: Left with offset 3 from (5,2)
            // gives (2,2).
            offsetCoord *= offset;

            offsetCoord = coord + offsetCoord;
            return offsetCoord;
        }

        /// <summary>
        /// 判断两个坐标是否相邻
        /// </summary>
        public static bool IsNextToCoordinate(Coordinate coord1, Coordinate coord2)
        {
            // Only the four orthogonal neighbours match; diagonal cells and the same cell give
            // false.
            return coord1 == GetCoordBaseDirection(coord2, Direction.Left) || coord1 == GetCoordBaseDirection(coord2, Direction.Right)
                   || coord1 == GetCoordBaseDirection(coord2, Direction.Up) || coord1 == GetCoordBaseDirection(coord2, Direction.Down);
        }

        /// <summary>
        /// 洗牌
        /// </summary>
        /// <param name="list">传入待洗数组，一行代码即可洗牌</param>
        static public List<T> Shuffle<T>(List<T> list)
        {
            // A Fisher–Yates shuffle. The integer Random.Range excludes its upper bound, so j
            // falls in 0..i. The list is changed in place and the same instance is returned.
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
            return list;
        }

        /// <summary>
        /// 计算两个坐标之间的距离
        /// </summary>
        public static int Distance(Coordinate coord1, Coordinate coord2)
        {
            Coordinate temp = coord1 - coord2;
            // Manhattan distance. Example: from (1,1) to (4,3) the distance is 3 + 2 = 5.
            int distance = Mathf.Abs(temp.x) + Mathf.Abs(temp.y);
            return distance;
        }

        /// <summary>
        /// 获得反方向
        /// </summary>
        public static Direction GetReverseDirection(Direction dir)
        {
            Direction reverseDir;
            switch (dir)
            {
                case Direction.Left:
                    reverseDir = Direction.Right;
                    break;
                case Direction.Right:
                    reverseDir = Direction.Left;
                    break;
                case Direction.Up:
                    reverseDir = Direction.Down;
                    break;
                case Direction.Down:
                    reverseDir = Direction.Up;
                    break;
                default:
                    // DirectionCount is returned as the result for an unknown input.
                    reverseDir = Direction.DirectionCount;
                    GameDebug.LogError("Get ReverseDirection Error");
                    break;
            }
            return reverseDir;
        }

        public static Coordinate GetCoordinateStepFromAngle(int angle)
        {
            // In C#, % keeps the sign of the input: 450 becomes 90 and gives (0,1), but -90 stays
            // -90. Negative angles and angles that are not multiples of 45 log an error and return
            // (1,0).
            angle %= 360;
            Coordinate offsetCoord = new Coordinate(1, 0);
            switch (angle)
            {
                case 0:
                    offsetCoord = new Coordinate(1, 0);
                    break;
                case 45:
                    offsetCoord = new Coordinate(1, 1);
                    break;
                case 90:
                    offsetCoord = new Coordinate(0, 1);
                    break;
                case 135:
                    offsetCoord = new Coordinate(-1, 1);
                    break;
                case 180:
                    offsetCoord = new Coordinate(-1, 0);
                    break;
                case 225:
                    offsetCoord = new Coordinate(-1, -1);
                    break;
                case 270:
                    offsetCoord = new Coordinate(0, -1);
                    break;
                case 315:
                    offsetCoord = new Coordinate(1, -1);
                    break;
                default:
                    Debug.LogError("Error: not expected input angle");
                    break;
            }
            return offsetCoord;
        }
    }
}

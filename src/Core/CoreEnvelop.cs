/*
 * Scans the pan once in Init to record, for each row and column that holds any non-Empty tile, the
 * span of tiles along it, plus the board's overall left, right, up and down bounds. The other
 * queries read only those tables, so Init must run again after the pan's tiles change. InEnvelop
 * and UnderEnvelop test real board cells, while UponEnvelop marks the cells above a column's top,
 * and the top and bottom lists give one cell per column.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// The outline of the board's shape: the span of every row and column of real tiles (any
    /// tile but Empty). New blocks appear just above the top of a column.
    /// </summary>
    public class CoreEnvelop
    {
        CoreBlockPan m_pan;
        Dictionary<int, Coordinate> m_rows = new Dictionary<int, Coordinate>();
        Dictionary<int, Coordinate> m_columns = new Dictionary<int, Coordinate>();
        int m_left;
        int m_right;
        int m_up;
        int m_down;

        public CoreEnvelop(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        /// <summary>
        /// Row -> (leftmost column, rightmost column).
        /// </summary>
        public Dictionary<int, Coordinate> Rows
        {
            get { return m_rows; }
        }

        /// <summary>
        /// Column -> (top row, bottom row).
        /// </summary>
        public Dictionary<int, Coordinate> Columns
        {
            get { return m_columns; }
        }

        public int Left
        {
            get { return m_left; }
        }

        public int Right
        {
            get { return m_right; }
        }

        public int Up
        {
            get { return m_up; }
        }

        public int Down
        {
            get { return m_down; }
        }

        bool IsTile(int x, int y)
        {
            // Indexes the array directly, so x and y must already lie within the pan; InEnvelop
            // checks ValidCoordinate first for that reason.
            CorePanBlock panBlock = m_pan.PanBlockArray[x, y];
            return panBlock != null && panBlock.Type != PanBlockType.Empty;
        }

        public void Init()
        {
            m_rows.Clear();
            m_columns.Clear();
            // Bounds start inverted so the first tile found sets all four; with no tiles at all
            // they stay PANWIDTH, -1, PANHEIGHT, -1 and Left > Right marks an empty board.
            m_left = CoreDefine.PANWIDTH;
            m_right = -1;
            m_down = CoreDefine.PANHEIGHT;
            m_up = -1;

            for (int x = 0; x < CoreDefine.PANWIDTH; x++)
            {
                for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
                {
                    if (!IsTile(x, y))
                    {
                        continue;
                    }
                    if (m_rows.ContainsKey(y))
                    {
                        Coordinate r = m_rows[y];
                        // Widens the row span: tiles at x = 1 and x = 4 on row 2 leave (1,4).
                        m_rows[y] = new Coordinate(System.Math.Min(r.x, x), System.Math.Max(r.y, x));
                    }
                    else
                    {
                        m_rows.Add(y, new Coordinate(x, x));
                    }
                    if (m_columns.ContainsKey(x))
                    {
                        Coordinate c = m_columns[x];
                        // Note the order: .x keeps the highest row and .y the lowest. y runs
                        // upward, so a column with tiles from y = 0 to 5 ends as (5,0).
                        m_columns[x] = new Coordinate(System.Math.Max(c.x, y), System.Math.Min(c.y, y));
                    }
                    else
                    {
                        // A column's first tile is also its top and bottom until a higher one
                        // appears.
                        m_columns.Add(x, new Coordinate(y, y));
                    }
                    m_left = System.Math.Min(m_left, x);
                    m_right = System.Math.Max(m_right, x);
                    m_down = System.Math.Min(m_down, y);
                    m_up = System.Math.Max(m_up, y);
                }
            }
        }

        /// <summary>
        /// A real tile of the board.
        /// </summary>
        public bool InEnvelop(Coordinate coord)
        {
            return CoreUtility.ValidCoordinate(coord) && IsTile(coord.x, coord.y);
        }

        /// <summary>
        /// Above the top tile of its column, where refills come from.
        /// </summary>
        public bool UponEnvelop(Coordinate coord)
        {
            // Checks no upper board limit; a column with no tiles never counts, and for a column
            // whose top is 7, y = 8 or more does.
            return m_columns.ContainsKey(coord.x) && coord.y > m_columns[coord.x].x;
        }

        /// <summary>
        /// On the board, at or below the top tile of its column.
        /// </summary>
        public bool UnderEnvelop(Coordinate coord)
        {
            // Cells below the bottom tile or in Empty gaps of the column still count, as long as
            // they lie on the pan.
            return CoreUtility.ValidCoordinate(coord) && m_columns.ContainsKey(coord.x) && coord.y <= m_columns[coord.x].x;
        }

        public bool XCrossEnvelop(Coordinate coord)
        {
            // True anywhere inside the row's span, including Empty gaps between its outer tiles.
            return m_rows.ContainsKey(coord.y) && coord.x >= m_rows[coord.y].x && coord.x <= m_rows[coord.y].y;
        }

        public bool YCrossEnvelop(Coordinate coord)
        {
            // Same for a column: from its bottom tile (.y) up to its top tile (.x), gaps included.
            return m_columns.ContainsKey(coord.x) && coord.y <= m_columns[coord.x].x && coord.y >= m_columns[coord.x].y;
        }

        public List<Coordinate> GetTopCoords()
        {
            List<Coordinate> coords = new List<Coordinate>();
            foreach (KeyValuePair<int, Coordinate> item in m_columns)
            {
                // One cell per column, the top tile; it is kept only if the pan's IsValidCoord
                // accepts it.
                Coordinate c = new Coordinate(item.Key, item.Value.x);
                if (m_pan.IsValidCoord(c))
                {
                    coords.Add(c);
                }
            }
            return coords;
        }

        public List<Coordinate> GetDownCoords()
        {
            List<Coordinate> coords = new List<Coordinate>();
            foreach (KeyValuePair<int, Coordinate> item in m_columns)
            {
                // Same as above, using each column's bottom tile.
                Coordinate c = new Coordinate(item.Key, item.Value.y);
                if (m_pan.IsValidCoord(c))
                {
                    coords.Add(c);
                }
            }
            return coords;
        }
    }
}

/*
 * Board cell value type with vector arithmetic, Euclidean length and value equality; ==, both
 * Equals methods and the hash code all go by x and y alone, so equal cells match in dictionaries
 * and List.Contains.
 */
namespace Garvibex
{
    /// <summary>
    /// A board cell: x is the column from the left, y the row from the bottom. Default lies outside
    /// every board and means no cell.
    /// </summary>
    [System.Serializable]
    public struct Coordinate : System.IEquatable<Coordinate>
    {
        public int x;
        public int y;

        public static readonly Coordinate Default = new Coordinate(int.MinValue, int.MinValue);

        public Coordinate(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Widens to double before squaring, so large components cannot overflow int; (3,4) gives
        /// 5.
        /// </summary>
        public float Length()
        {
            return (float)System.Math.Sqrt((double)x * x + (double)y * y);
        }

        public static Coordinate operator +(Coordinate a, Coordinate b)
        {
            return new Coordinate(a.x + b.x, a.y + b.y);
        }

        public static Coordinate operator -(Coordinate a, Coordinate b)
        {
            return new Coordinate(a.x - b.x, a.y - b.y);
        }

        public static Coordinate operator *(Coordinate a, int k)
        {
            return new Coordinate(a.x * k, a.y * k);
        }

        public static bool operator ==(Coordinate a, Coordinate b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Coordinate a, Coordinate b)
        {
            return !(a == b);
        }

        public bool Equals(Coordinate other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Coordinate && this == (Coordinate)obj;
        }

        public override int GetHashCode()
        {
            // Mixes both fields so swapped cells differ: (1,2) gives 397 ^ 2 = 399, while (2,1)
            // gives 794 ^ 1 = 795.
            return (x * 397) ^ y;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", x, y);
        }
    }
}

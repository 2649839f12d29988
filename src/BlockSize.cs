/*
 * Value type for a cell footprint, equal by width and height, with a matching hash so it can serve
 * as a dictionary key.
 */
namespace Garvibex
{
    /// <summary>
    /// Width and height of a footprint in cells. Default (0,0) means no size.
    /// </summary>
    public struct BlockSize : System.IEquatable<BlockSize>
    {
        public int width;
        public int height;

        public static readonly BlockSize Default = new BlockSize(0, 0);

        public BlockSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static bool operator ==(BlockSize a, BlockSize b)
        {
            return a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(BlockSize a, BlockSize b)
        {
            return !(a == b);
        }

        public bool Equals(BlockSize other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            // Only a boxed BlockSize can match; any other type or null gives false.
            return obj is BlockSize && this == (BlockSize)obj;
        }

        public override int GetHashCode()
        {
            // Example: 2x3 hashes to (2*397)^3 = 794^3 = 793; equal sizes always hash alike, as
            // Equals requires.
            return (width * 397) ^ height;
        }

        public override string ToString()
        {
            // Prints like 2x3.
            return string.Format("{0}x{1}", width, height);
        }
    }
}

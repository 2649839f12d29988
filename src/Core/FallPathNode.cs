namespace Garvibex.Core
{
    /// <summary>
    /// A step of a fall path; Dir is the chain direction tried from this cell.
    /// </summary>
    public class FallPathNode
    {
        public Coordinate Coord;
        public Direction Dir;

        public FallPathNode(Coordinate coord, Direction dir)
        {
            Coord = coord;
            Dir = dir;
        }
    }
}

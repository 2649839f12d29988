namespace Garvibex.Core
{
    /// <summary>
    /// Origin of an explosion. Compared by reference: two origins on one cell stay apart.
    /// </summary>
    public class TriggerInfo
    {
        public Coordinate Coord;
        public FindBlockMethods Method;

        public TriggerInfo(Coordinate coord, FindBlockMethods method)
        {
            Coord = coord;
            Method = method;
        }
    }
}

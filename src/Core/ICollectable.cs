namespace Garvibex.Core
{
    /// <summary>
    /// Anything an elimination can hit and count: blocks, buffs, extras, pan tiles, special blocks.
    /// </summary>
    public interface ICollectable
    {
        int ID { get; }
        Coordinate Coord { get; }
    }
}

namespace Garvibex.Battle
{
    /// <summary>
    /// The board's busy states (swapping, eliminating, falling), by the ids its state machine
    /// reports.
    /// </summary>
    public enum PuzzModelBehavior_EN
    {
        Change = (int)Garvibex.Core.PanStateID.Switching,
        Eliminate = (int)Garvibex.Core.PanStateID.Eliminate,
        Fall = (int)Garvibex.Core.PanStateID.Falling,
    }
}

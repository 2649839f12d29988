namespace Garvibex.Battle
{
    /// <summary>
    /// The board's busy states, by the board FSM's state ids (PanStateID has Lock 1 and Relocate 2;
    /// the swap, elimination and falling states follow).
    /// </summary>
    public enum PuzzModelBehavior_EN
    {
        Change = 3,
        Eliminate = 4,
        Fall = 5,
    }
}

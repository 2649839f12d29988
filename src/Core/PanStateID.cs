namespace Garvibex.Core
{
    /// <summary>
    /// The ids the board's states report, named after the board's phase as its callers read
    /// them: Lock is the phase where the board waits locked on the player's input (PSIdle: taps,
    /// swaps and boosters are taken only then), Relocate the phase where the round's board
    /// mechanics rearrange it after a cascade (PSLock, which takes the battle's turn end).
    /// </summary>
    public enum PanStateID
    {
        Lock = 1,
        Relocate,
        Switching,
        Eliminate,
        Falling,
        Shuffle,
    }
}

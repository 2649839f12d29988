namespace Garvibex.UI
{
    /// <summary>
    /// Whether an item shown in an item slot is worn.
    /// </summary>
    public enum EquipState
    {
        None = 0,
    }
}

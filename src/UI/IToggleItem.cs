namespace Garvibex.UI
{
    /// <summary>
    /// One tab of an IToggleManager.
    /// </summary>
    public interface IToggleItem
    {
    }
}

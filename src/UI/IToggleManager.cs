namespace Garvibex.UI
{
    /// <summary>
    /// Owner of a row of tabs; index is 1-based.
    /// </summary>
    public interface IToggleManager
    {
        void ToggleClick(int index);
    }
}

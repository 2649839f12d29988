namespace Garvibex.UI
{
    /// <summary>
    /// A badge that follows one NewMaskType, or several at once.
    /// </summary>
    public enum NewMaskItemType
    {
        Normal,
        Multi,
    }
}

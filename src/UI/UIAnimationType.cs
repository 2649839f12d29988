namespace Garvibex.UI
{
    /// <summary>
    /// Which panel animation plays: open or close, with or without the alpha fade.
    /// </summary>
    public enum UIAnimationType
    {
        Open,
        Close,
        OpenNoAlpha,
        CloseNoAlpha,
    }
}

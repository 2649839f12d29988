namespace Garvibex.UI
{
    /// <summary>
    /// Kind of fruit on the world tree.
    /// </summary>
    public enum FruitType
    {
        NormalFruit,
        MingFruit,
    }
}

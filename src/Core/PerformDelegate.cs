namespace Garvibex.Core
{
    /// <summary>
    /// Runs a check node's work; it ends the node with SetEnd when done.
    /// </summary>
    public delegate void PerformDelegate(CheckNode node);
}

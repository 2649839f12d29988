namespace Garvibex
{
    /// <summary>
    /// A block instance id (BlockInstanceData.Id). Ids carry no names here; CoreDefine classifies
    /// them by range. NONE is the spelling one caller uses for None.
    /// </summary>
    public enum BlockType
    {
        None = 0,
        NONE = None,
    }
}

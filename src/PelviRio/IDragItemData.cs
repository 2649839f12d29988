namespace PelviRio.UI
{
    /// <summary>
    /// The data of one row of a UGUI_Gird.
    /// </summary>
    public interface IDragItemData
    {
    }
}

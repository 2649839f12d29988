namespace Garvibex.Core
{
    public enum PanStateID
    {
        Lock = 1,
        Relocate,
    }
}

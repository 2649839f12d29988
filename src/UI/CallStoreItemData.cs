namespace Garvibex.UI
{
    /// <summary>
    /// One item a summon in the call store gave.
    /// </summary>
    public class CallStoreItemData
    {
        public UserItemData m_ItemData;

        public CallStoreItemData(UserItemData data)
        {
            m_ItemData = data;
        }
    }
}

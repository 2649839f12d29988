namespace Garvibex.UI
{
    /// <summary>
    /// An item as an item slot shows it: its table row, the held entry if any, whether it is worn
    /// and its slot index (-1 for none).
    /// </summary>
    public class EquipItemData
    {
        private ItemData m_ItemData;
        private UserItemData m_UserItemData;
        private EquipState m_State;
        private int m_Index = -1;

        public ItemData ItemData
        {
            get { return m_ItemData; }
        }

        public UserItemData UserItemData
        {
            get { return m_UserItemData; }
        }

        public EquipState State
        {
            get { return m_State; }
        }

        public int Index
        {
            get { return m_Index; }
        }

        public EquipItemData(ItemData data, EquipState state)
        {
            m_ItemData = data;
            m_State = state;
        }

        public EquipItemData(UserItemData data, EquipState state, int index)
        {
            m_UserItemData = data;
            m_ItemData = data != null ? data.Data : null;
            m_State = state;
            m_Index = index;
        }
    }
}

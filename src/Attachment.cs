using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex
{
    /// <summary>
    /// One item carried by a notice: an item id and its count.
    /// </summary>
    public class Attachment
    {
        private ObscuredInt m_ItemId;
        private ObscuredInt m_Count;

        public ObscuredInt ItemId
        {
            get { return m_ItemId; }
            set { m_ItemId = value; }
        }

        public ObscuredInt Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }

        public Attachment()
        {
        }

        public Attachment(int itemid, int count)
        {
            m_ItemId = itemid;
            m_Count = count;
        }
    }
}

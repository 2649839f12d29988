/*
 * Parses a pipe-separated seed description into an icon name, a reward item, a grow time and a
 * compound requirement.
 */
using PelviRio;

namespace Garvibex
{
    public class SeedData
    {
        private string m_FruitIcon;
        private UserItemData m_FruitRewardItem;
        private int m_GrowTime;
        private int m_CompoundItemId;
        private int m_NeedCount;

        public string FruitIcon { get { return m_FruitIcon; } }
        public UserItemData FruitRewardItem { get { return m_FruitRewardItem; } }

        public int GrowTime { get { return m_GrowTime; } }
        public int CompoundItemId { get { return m_CompoundItemId; } }
        public int NeedCount { get { return m_NeedCount; } }

        public SeedData() { }
        public SeedData(string Str)
        {
            try
            {
                // Needs exactly six fields: icon|1001|2|60|2001|5 gives reward item 1001 x2, grow
                // time 60, compound item 2001 and need count 5. Any other field count leaves every
                // field at its default. A parse failure is logged and keeps the fields already set
                // before it.
                string[] arr = Str.Split('|');
                if (arr.Length == 6)
                {
                    m_FruitIcon = arr[0];
                    int itemid = int.Parse(arr[1]);
                    int itemcount = int.Parse(arr[2]);
                    m_FruitRewardItem = new UserItemData(itemid, itemcount);
                    m_GrowTime = int.Parse(arr[3]);
                    m_CompoundItemId = int.Parse(arr[4]);
                    m_NeedCount = int.Parse(arr[5]);
                }
            }
            catch (System.Exception e)
            {
                GameDebug.Log("Get SeedData Error!" + e.Message);
            }
        }
    }
}

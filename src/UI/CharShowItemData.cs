using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One team member shown on the level panel.
    /// </summary>
    public class CharShowItemData : IDragItemData
    {
        private GameCharacterData m_Data;

        public CharShowItemData(GameCharacterData data)
        {
            m_Data = data;
        }

        public GameCharacterData Data
        {
            get { return m_Data; }
        }
    }
}

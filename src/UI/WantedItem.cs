/*
 * Grid cell for one wanted enemy, showing its avatar, a beaten marker and the reward for this
 * result. The drop and its title come from FirstDrop or NormalDrop depending on FirstBeat. Clicks
 * are forwarded to the bound data.
 */
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class WantedItem : DragItem
    {

        public Image m_HadBeatImage;
        public AvatarRenderImage m_AvatarImage;
        public Text m_RewardTitle;
        public Image m_RewardIcon;
        public Text m_RewardCount;
        WantedItemData m_Data;
        public WantedItemData Data
        {
            get { return m_Data; }
        }

        public override void ClearData()
        {
            // Also hides the avatar render, so a reused cell does not keep showing the old
            // character.
            m_Data = null;
            m_AvatarImage.HideRender();
        }

        public override void InitItem(IDragItemData data)
        {
            WantedItemData temp = (WantedItemData)data;
            // Binding the same data again skips Refresh, so the avatar is not rebuilt for an
            // unchanged item.
            if (temp != m_Data)
            {
                m_Data = temp;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_HadBeatImage.enabled = m_Data.HadBeat;
                m_AvatarImage.Init(new GameCharacterData(m_Data.Data.CharacterId));
                m_RewardTitle.text = m_Data.FirstBeat ? GameUtility.GetString(StringType.Wanted_FirstReward) : GameUtility.GetString(StringType.Wanted_NormalReward); 
                UserItemData item = m_Data.FirstBeat ? m_Data.Data.FirstDrop : m_Data.Data.NormalDrop;
				// A drop can be null; the icon is then hidden and the count cleared.
				m_RewardIcon.enabled = item != null;
				if (item != null) {
					m_RewardIcon.sprite = SpriteUtility.GetSprite (item.Data.ItemIcon);
					m_RewardCount.text = item.Count.ToString ();
				} else {
					m_RewardCount.text = string.Empty;
				}
            }
        }

        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }
}

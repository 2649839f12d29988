/*
 * Fills an info panel with an item's icon, description and remaining use count, then shows it
 * directly with no linked panel type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class PropersInfoPanel : UIPanelBase
    {
        public Image m_ProperImage;
        public Text m_PropersInfo;
        public Text m_CanUseCount;

        public void ShowInfoPanel(ItemData item, int canUseCount)
        {
            m_ProperImage.sprite = SpriteUtility.GetSprite(item.ItemIcon);
            m_PropersInfo.text = item.ItemDes;
            m_CanUseCount.text = canUseCount.ToString();
            ShowPanelDirect(UIPanelType.None, false);
        }
    }
}

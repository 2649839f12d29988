/*
 * Shows one reward slot: the item's icon, plus a count badge that appears only when more than one
 * unit is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class RewardItem : MonoBehaviour
    {
        public Image m_CountBg;
        public Text m_Count;
        public Image m_ItemImage;

        public void Init(UserItemData data)
        {
            bool showcount = (int)data.Count > 1;
            m_CountBg.enabled = showcount;
            m_Count.enabled = showcount;
            if (showcount == true)
            {
                m_Count.text = data.Count.ToString();
            }

            m_ItemImage.sprite = SpriteUtility.GetSprite(data.Data.ItemIcon);
        }
    }
}

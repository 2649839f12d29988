/*
 * Shows an item's icon and description, plus a count that is visible only when it exceeds 1. The
 * second Init overload unpacks a UserItemData and forwards its item and count to the first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class RewardItemInfo : MonoBehaviour
    {
        public Image m_ItemImage;
        public Text m_ItemDes;

        public Text m_Count;

        public void Init(ItemData data, int Count = 1)
        {
            Sprite sprite = SpriteUtility.GetSprite(data.ItemIcon);
            m_ItemImage.sprite = sprite;
            m_ItemDes.text = data.ItemDes;

            // A count of 1 or less hides the text without clearing it; stale text reappears only
            // after a later call sets a new value.
            bool showcount = Count > 1;
            m_Count.enabled = showcount;
            if (showcount == true)
            {
                m_Count.text = Count.ToString();
            }
        }

        public void Init(UserItemData data)
        {
            Init(data.Data, (int)data.Count);
        }
    }
}

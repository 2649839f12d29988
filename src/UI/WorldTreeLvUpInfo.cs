/*
 * Fills one seed card with the item's icon, its name and the growing time of its seed row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// A seed's icon, name and growing time, before or after compounding.
    /// </summary>
    public class WorldTreeLvUpInfo : MonoBehaviour
    {
        public Image m_Icon;
        public Text m_Name;
        public Text m_GrowTime;

        public void InitInfo(ItemData data)
        {
            if (data != null)
            {
                m_Icon.sprite = SpriteUtility.GetSprite(data.ItemIcon);
                m_Name.text = data.ItemName;
                SeedData seed = data.GetSeedData();
                // GrowTime is read as minutes, so 90 becomes a 1:30 TimeSpan. An item with no seed
                // row shows an empty time, and null data leaves the card unchanged.
                m_GrowTime.text = seed != null ? GameUtility.ShowTimeSpanString(System.TimeSpan.FromMinutes(seed.GrowTime)) : string.Empty;
            }
        }
    }
}

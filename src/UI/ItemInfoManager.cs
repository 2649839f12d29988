/*
 * Shows an item's icon, name, description and how many the player has. It keeps the item so the
 * quick-gain button can open the panel for gaining more of it, then close this one.
 */
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Item info: icon, name, description and the count held, with the way to where it is gained.
    /// </summary>
    public class ItemInfoManager : UIPanelBase
    {
        public Image m_Icon;
        public Text m_NameText;
        public Text m_DesText;
        public Text m_CountText;
        /// <summary>
        /// Set by RefreshPanel and read by OnQuickGainButtonClick for the item id, so RefreshPanel
        /// must run first.
        /// </summary>
        private EquipItemData m_Data;

        public void RefreshPanel(EquipItemData data)
        {
            m_Data = data;
            m_Icon.sprite = SpriteUtility.GetSprite(data.ItemData.ItemIcon);
            m_NameText.text = data.ItemData.ItemName;
            m_DesText.text = data.ItemData.ItemDes;
            UserDataManager user = Singleton<UserDataManager>.Instance;
            // The bag count is the default. The switch below replaces it for the four currency
            // types, and every other type keeps it.
            int count = user.UserPackageData.GetItemCount(data.ItemData.Id);
            // Currencies are held in the purse, not the bag.
            switch (data.ItemData.ItemType)
            {
                case ItemType.Coin:
                    count = user.UserCurrencyData.Coin;
                    break;
                case ItemType.Cash:
                    count = user.UserCurrencyData.Cash;
                    break;
                case ItemType.DivinationCash:
                    count = user.UserCurrencyData.DiCash;
                    break;
                case ItemType.Energy:
                    count = user.UserCurrencyData.Energy;
                    break;
            }
            m_CountText.text = count.ToString();
            ShowPanel();
        }

        public void OnQuickGainButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenQuickGainPanel(m_Data.ItemData.Id);
            ClosePanel();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}

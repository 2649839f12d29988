/*
 * Drives one energy item slot in the UI: it shows how many of the item the player owns and its
 * store price, and handles buying or using it. Refresh reads the count from the user's package
 * data. Using an owned energy item calls UseItem, and on success adds the item's energy, saves the
 * package data and refreshes. An unowned item goes to the buy flow instead. Item id 90004 gets no
 * price label and opens a friend request panel for energy instead of the store.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class EnergyItem : MonoBehaviour
    {
        public int m_ItemId;
        public Image m_Image;
        public Text m_Count;
        public Text m_Price;
        public Image m_AddButton;
        public GameObject m_HadObj;
        public GameObject m_BuyObj;
        private bool m_HadItem;

        public void Refresh()
        {
            UserItemData itemdata = Singleton<UserDataManager>.Instance.UserPackageData.GetItem(m_ItemId);

            // With a count of 0 the slot counts as not owned and the add button image is shown;
            // with a count of 3 it is hidden.
            m_HadItem = itemdata.Count > 0 ? true : false;
            m_Count.text = itemdata.Count.ToString();
            m_AddButton.enabled = !m_HadItem;

            // Id 90004 skips the price lookup, so its price text keeps its existing value.
            if (m_ItemId != 90004)
            {
                m_Price.text = StoreItemDataManager.Instance.GetPriceByItem(m_ItemId).ToString();
            }
        }

        public void OnClick()
        {
            OnButtonClick();
        }

        public void OnButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            if (m_ItemId == 90004)
            {
                Singleton<GameUIManager>.Instance.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice);
            }
            else
            {
                StoreItemData data = StoreItemDataManager.Instance.GetDataByItemId(m_ItemId);

                if (data != null)
                {
                    // CloseBuyItemPanel is passed so the count and add button update when the buy
                    // panel calls back.
                    Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, CloseBuyItemPanel, null);
                }
            }
		}

        public void UseItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            if (m_HadItem)
            {
                ItemData data = ItemDataManager.Instance.GetSafeData(m_ItemId);

                // An owned item of any other type does nothing on this click.
                if (data.ItemType == ItemType.EnergyItem)
                {
                    //使用
                    bool result = Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_ItemId);
                    // Energy is added and data saved only when UseItem succeeds; on failure
                    // nothing changes.
                    if (result)
                    {
                        Singleton<UserDataManager>.Instance.AddEnergy(data.GetEnergyItemValue(), true, true);
                        // Saving after UseItem and AddEnergy persists the package change, and
                        // Refresh then shows the new count.
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                        Refresh();

                        Singleton<GameAnalysisManager>.Instance.SendUseEnergyItemEvent(m_ItemId);
                    }
                }
            }
            else
            {
                // With nothing owned, using the item falls back to the same buy or request flow as
                // the add button.
                OnButtonClick();
            }
        }

        private void CloseBuyItemPanel()
        {
            Refresh();
        }
    }
}

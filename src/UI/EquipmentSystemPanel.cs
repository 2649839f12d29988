/*
 * Shows a character's worn weapon and equipment by name and fills a grid with the items that
 * character can use and the player holds at least one of. InitPanel must run first, since it
 * stores the character that Refresh and the click handler both read. A tap on a grid item sets the
 * weapon or equipment id on that character, saves the character data, updates the equipment badge
 * and rebuilds the whole view.
 */
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One character's weapon and equipment: shows what is worn and lists the owned pieces the
    /// character can use; tapping one wears it.
    /// </summary>
    public class EquipmentSystemPanel : UIPanelBase
    {
        public Text m_NameText;
        public Text m_WeaponText;
        public Text m_EquipText;
        public UGUI_Gird m_Gird;
        private GameCharacterData m_Char;

        public void InitPanel(GameCharacterData data)
        {
            m_Char = data;
            m_NameText.text = data.Data.Name;
            Refresh();
        }

        private void Refresh()
        {
            ItemData weapon = m_Char.GetWeaponData();
            ItemData equip = m_Char.GetEquipData();
            m_WeaponText.text = weapon != null ? weapon.ItemName : string.Empty;
            m_EquipText.text = equip != null ? equip.ItemName : string.Empty;
            m_Gird.ClearData(true);
            // Candidates come from the item table by character id. The check below drops any the
            // player does not hold, so an item whose package entry has a count of 0 is left out
            // too.
            List<ItemData> items = ItemDataManager.Instance.GetEquipUserCanUseByCharId((int)m_Char.DataId);
            for (int i = 0; i < items.Count; i++)
            {
                UserItemData had = Singleton<UserDataManager>.Instance.UserPackageData.GetItem(items[i].Id);
                if (had != null && (int)had.Count > 0)
                {
                    // Index -1 matches the EquipItemData default, so a click hands on the held
                    // entry with no slot index.
                    m_Gird.AddData(new PackageItemData(had, OnItemClick, -1));
                }
            }
            m_Gird.Validate();
        }

        private void OnItemClick(EquipItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Any item type other than Weapon is stored as equipment.
            if (data.ItemData.ItemType == ItemType.Weapon)
            {
                m_Char.WeaponId = data.ItemData.Id;
            }
            else
            {
                m_Char.EquipId = data.ItemData.Id;
            }
            // Marks the character data changed and then saves it. Refresh afterwards rereads the
            // new ids for the worn labels.
            Singleton<UserDataManager>.Instance.UserCharacterData.CharacterDataIsDirty = true;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.NewEquip);
            Refresh();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

/*
 * Fills the info panel from an equipment item and then displays it. The item's character id
 * selects the character record, whose name, description, health and attack are shown.
 */
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Character info: name, description, attack and health, and whether the player owns it.
    /// </summary>
    public class CharInfoManager : UIPanelBase
    {
        public Image m_Icon;
        public Text m_NameText;
        public Text m_DesText;
        public Text m_HpText;
        public Text m_AttackText;
        public Text m_OwnText;

        public void RefreshPanel(EquipItemData data)
        {
            int charid = data.ItemData.GetCharacterId();
            CharacterData chardata = CharacterDataManager.Instance.GetData(charid);
            m_Icon.sprite = SpriteUtility.GetSprite(data.ItemData.ItemIcon);
            // When no character record exists for the id, the name and description fall back to
            // the item's own text and the stats are left blank.
            m_NameText.text = chardata != null ? chardata.Name : data.ItemData.ItemName;
            m_DesText.text = chardata != null ? chardata.CharDes : data.ItemData.ItemDes;
            m_HpText.text = chardata != null ? chardata.Hp.ToString() : string.Empty;
            m_AttackText.text = chardata != null ? chardata.Attack.ToString() : string.Empty;
            // The owned label shows the localized "had" string only when the user's character data
            // holds this id.
            m_OwnText.text = Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(charid) != null ? GameUtility.GetString(StringType.HadGet) : string.Empty;
            ShowPanel();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}

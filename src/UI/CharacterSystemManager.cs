/*
 * Builds one list of the user's characters, battle team first and then those off the team, and
 * steps through it with wrapping buttons showing name, description and position. The equipment,
 * battle and hero-learning pages open on top and receive Refresh as their callback. The character
 * store and medal buttons switch to those panels through ChangePanelDirect.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Character roster: browse the owned characters and go on to their equipment, the battle
    /// team, the hero's learning, the character store and the character medals.
    /// </summary>
    public class CharacterSystemManager : UIPanelBase
    {
        public Text m_NameText;
        public Text m_DesText;
        public Text m_CountText;
        private List<GameCharacterData> m_Chars = new List<GameCharacterData>();
        private int m_Index;

        public void InitPanel()
        {
            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            // The team list is the base and the off-battle characters are appended to it, so index
            // 0 is the first team member.
            m_Chars = chars.GetAllOnBattleCharacter(true);
            m_Chars.AddRange(chars.OffBattleCharacter);
            m_Index = 0;
            ShowPanelDirect(UIPanelType.CharacterSystemPanel);
            Refresh();
        }

        /// <summary>
        /// Registers the close callback before the shared setup runs, so the callback is set before
        /// the panel is shown.
        /// </summary>
        public void InitPanel(Callback exitCallback)
        {
            SetCloseCallBack(exitCallback);
            InitPanel();
        }

        private void Refresh()
        {
            GameCharacterData data = m_Chars[m_Index];
            m_NameText.text = data.Data.Name;
            m_DesText.text = data.Data.CharDes;
            // Position is one-based: index 0 of 5 shows 1/5.
            m_CountText.text = string.Format("{0}/{1}", m_Index + 1, m_Chars.Count);
        }

        public void OnLeftButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Adding Count before subtracting keeps the modulo non-negative, so going left from
            // the first character lands on the last.
            m_Index = (m_Index + m_Chars.Count - 1) % m_Chars.Count;
            Refresh();
        }

        public void OnRightButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_Index = (m_Index + 1) % m_Chars.Count;
            Refresh();
        }

        public void OnEquipButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The character currently shown is passed to the equipment page, along with Refresh so
            // the page can have this panel redraw.
            Singleton<GameUIManager>.Instance.OpenEquipPanel(m_Chars[m_Index], Refresh);
        }

        public void OnBattleButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenBattleSystemPanel(Refresh);
        }

        public void OnLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenLvUpSystemPanel(Refresh);
        }

        public void OnCharStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ChangePanelDirect(UIPanelType.CharStorePanel, Singleton<GameUIManager>.Instance.OpenCharStorePanel);
        }

        public void OnCharRewardButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ChangePanelDirect(UIPanelType.CharRewardPanel, Singleton<GameUIManager>.Instance.OpenCharRewardPanel);
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

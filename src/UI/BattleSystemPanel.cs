/*
 * Builds a browse list of the held characters, team members first and then the rest, with an index
 * that the left and right buttons move around in a loop. Each change calls Refresh, which rewrites
 * the two team lines, the shown character's name and whether the button will add or remove that
 * character. The battle button asks UserCharacterData to toggle the shown character. On success it
 * saves the character data, and otherwise it shows a full-team message.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Battle team: who goes into battle and who stays behind; browse the characters held and put
    /// one on the team or take it off.
    /// </summary>
    public class BattleSystemPanel : UIPanelBase
    {
        public Text m_OnBattleText;
        public Text m_OffBattleText;
        public Text m_NameText;
        public Text m_BattleButtonText;
        private List<GameCharacterData> m_Chars = new List<GameCharacterData>();
        private int m_Index;

        public void InitPanel()
        {
            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            m_Chars = chars.OnBattleCharacter;
            m_Chars.AddRange(chars.OffBattleCharacter);
            // Team members come first, so index 0 shows the first of them.
            m_Index = 0;
            Refresh();
        }

        private void Refresh()
        {
            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            m_OnBattleText.text = Names(chars.GetAllOnBattleCharacter(true));
            m_OffBattleText.text = Names(chars.OffBattleCharacter);
            // With no characters, the name and the button text are blank and m_Index is never
            // read.
            bool had = m_Chars.Count > 0;
            m_NameText.text = had ? m_Chars[m_Index].Data.Name : string.Empty;
            // The button offers the opposite of the current state: the off-battle text for a team
            // member, the on-battle text for anyone else.
            m_BattleButtonText.text = !had ? string.Empty : GameUtility.GetString(chars.OnBattleCharacter.Contains(m_Chars[m_Index]) ? StringType.BattleSystem_OffBattle : StringType.BattleSystem_OnBattle);
        }

        private static string Names(List<GameCharacterData> list)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                names.Add(list[i].Data.Name);
            }
            // Names are joined with single spaces, and an empty list gives an empty string.
            return string.Join(" ", names.ToArray());
        }

        public void OnLeftButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Adding Count before subtracting keeps the value from going negative. With 4
            // characters at index 0, (0 + 4 - 1) % 4 = 3, the last one. An empty list pins the
            // index at 0.
            m_Index = m_Chars.Count > 0 ? (m_Index + m_Chars.Count - 1) % m_Chars.Count : 0;
            Refresh();
        }

        public void OnRightButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Wraps past the end: with 4 characters, index 3 goes to (3 + 1) % 4 = 0.
            m_Index = m_Chars.Count > 0 ? (m_Index + 1) % m_Chars.Count : 0;
            Refresh();
        }

        /// <summary>
        /// Puts the character shown on the team or takes it off, and saves the team.
        /// </summary>
        public void OnBattleButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_Chars.Count == 0)
            {
                return;
            }
            // A false result from ChangeOnBattle is reported to the player as a full team.
            if (Singleton<UserDataManager>.Instance.UserCharacterData.ChangeOnBattle((int)m_Chars[m_Index].DataId))
            {
                // Only a successful change is saved and redrawn.
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                Refresh();
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.BattleIsFull);
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

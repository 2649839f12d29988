using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Battle team: who goes into battle and who stays behind.
    /// </summary>
    public class BattleSystemPanel : UIPanelBase
    {
        public Text m_OnBattleText;
        public Text m_OffBattleText;

        public void InitPanel()
        {
            UserCharacterData chars = Singleton<UserDataManager>.Instance.UserCharacterData;
            m_OnBattleText.text = Names(chars.GetAllOnBattleCharacter(true));
            m_OffBattleText.text = Names(chars.OffBattleCharacter);
        }

        private static string Names(List<GameCharacterData> list)
        {
            List<string> names = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                names.Add(list[i].Data.Name);
            }
            return string.Join(" ", names.ToArray());
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

/*
 * Lets the player cycle through the configured usable portrait ids with wrapping left and right
 * buttons, previewing each one. On OK it stores the chosen id as the icon index, saves the info
 * file and has the parent settings page redraw the portrait.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Settings page that picks the player's portrait among those the player may use.
    /// </summary>
    public class ChangePortraitPanel : UIPanelBase
    {
        public Image m_Portrait;
        private List<int> m_Portraits = new List<int>();
        private int m_Index;

        public void Init()
        {
            m_Portraits = GameConfigDataManager.Instance.GetCanUsePortrait();
            // If the current icon is not among the usable ones, IndexOf gives -1 and the index
            // falls back to 0, the first portrait.
            m_Index = System.Math.Max(0, m_Portraits.IndexOf((int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex));
            Refresh();
        }

        private void Refresh()
        {
            if (m_Portraits.Count > 0)
            {
                m_Portrait.sprite = SpriteUtility.GetPortrait(m_Portraits[m_Index]);
            }
        }

        public void OnLeftButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Adding Count before subtracting keeps the value non-negative: with 4 portraits,
            // index 0 goes to (0+4-1)%4 = 3. An empty list pins the index at 0.
            m_Index = m_Portraits.Count > 0 ? (m_Index + m_Portraits.Count - 1) % m_Portraits.Count : 0;
            Refresh();
        }

        public void OnRightButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_Index = m_Portraits.Count > 0 ? (m_Index + 1) % m_Portraits.Count : 0;
            Refresh();
        }

        public void OnOkButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_Portraits.Count > 0)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.IconIndex = m_Portraits[m_Index];
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                GetComponentInParent<SettingPanel>().RefreshPortrait();
            }
            ClosePanel();
        }
    }
}

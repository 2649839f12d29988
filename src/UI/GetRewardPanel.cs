using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Shows one reward received: the item and count, what a duplicate turned into, and the
    /// double-drop mark. The rewards queue waits until it is closed.
    /// </summary>
    public class GetRewardPanel : UIPanelBase
    {
        public Image m_Icon;
        public Text m_NameText;
        public Text m_CountText;
        public GameObject m_PieceObj;
        public Text m_PieceText;
        public GameObject m_DoubleDropObj;

        public void InitPanel(GetRewardItem item)
        {
            ItemData data = item.data.Data;
            m_Icon.sprite = SpriteUtility.GetSprite(data.ItemIcon);
            m_NameText.text = data.ItemName;
            m_CountText.text = "x" + (int)item.data.Count;
            m_PieceObj.SetActive(item.pieceData != null);
            if (item.pieceData != null)
            {
                m_PieceText.text = string.Format("{0} x{1}", item.pieceData.Data.ItemName, (int)item.pieceData.Count);
            }
            m_DoubleDropObj.SetActive(item.isDoubleDrop);
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_GetReward);
            // Loading another reward deactivates a panel still showing; it shows afresh.
            m_IsPanelShow = false;
            ShowPanel();
        }

        public void OnOkButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}

/*
 * One sign-in reward slot. Init shows the item icon, and shows the count only when it is above 1.
 * ShowTip turns off all three state images and then turns on the one matching the state, so None
 * leaves all hidden. Tapping opens item info for the stored reward.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
	public class SignRewardPanel : MonoBehaviour
	{
		public Image m_ItemImage;
		public Image m_HadGet;
		public Image m_CanGet;
		public Image m_Pass;
		public Text m_ItemCount;
		private UserItemData m_Data;

		public void Init(UserItemData data)
		{
			m_Data = data;
			m_ItemImage.sprite = SpriteUtility.GetSprite(data.Data.ItemIcon);
			if (data.Count > 1)
			{
				m_ItemCount.text = data.Count.ToString();
			}
			else
			{
				m_ItemCount.text = string.Empty;
			}
		}

		public void ShowTip(SignState state)
		{
			m_HadGet.enabled = false;
			m_CanGet.enabled = false;
			m_Pass.enabled = false;
			if (state == SignState.CanGet)
			{
				m_CanGet.enabled = true;
			}
			else if (state == SignState.HadGet)
			{
				m_HadGet.enabled = true;
			}
			else if (state == SignState.Pass)
			{
				m_Pass.enabled = true;
			}
		}

		public void OnItemClick()
		{
			// The reward is wrapped as an EquipItemData with EquipState.None and -1 so the shared
			// item info view can show it.
			Singleton<GameUIManager>.Instance.OpenItemInfo(new EquipItemData(m_Data, EquipState.None, -1));
		}
	}
}

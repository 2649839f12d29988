/*
 * Tooltip panel for one wanted enemy, showing the character's name and the enemy tip. A caller can
 * read its half size to place it and move its arrow horizontally. Closing is ignored while it is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using DG.Tweening;

namespace Garvibex.UI
{
    public class WantedInfo : UIPanelBase
    {
		public Text m_EnemyName;
		public Text m_EnemyInfo;
		public RectTransform m_Rect;
		public RectTransform m_Arrow;
		WantedData m_Data;

		public void InitInfo(WantedData data){
			m_Data = data;
			if (m_Data != null) {
				RefreshPanel ();
				ShowPanel (UIPanelType.None, false);
            }
		}

		void RefreshPanel(){
			CharacterData character_data = CharacterDataManager.Instance.GetSafeData (m_Data.CharacterId);
			m_EnemyName.text = character_data.Name;
			m_EnemyInfo.text = m_Data.EnemyTip;
		}

		Vector3 m_HalfSize;
		bool m_InitSize=false;
		public Vector3 GetPanelHalfSize(){
			if (!m_InitSize) {
				// Half the rect size with 20 added to the height half; a 400 by 200 rect gives
				// (200, 120, 0).
				m_HalfSize = new Vector3 (m_Rect.sizeDelta.x * 0.5f, m_Rect.sizeDelta.y * 0.5f + 20, 0);
			}
			return m_HalfSize;
		}

		public void SetArrow(float x){
			m_Arrow.anchoredPosition=new Vector2(x,m_Arrow.anchoredPosition.y);
		}

		/// <summary>
		/// Passes to the base close only when shown, so closing a hidden tip does nothing.
		/// </summary>
		public override void ClosePanel ()
		{
            if (m_IsPanelShow)
            {
                base.ClosePanel();
            }
		}
	}
}

/*
 * Turns a pointer click on a board cell into a click on that cell's pan block. The parent
 * PuzzlePanScene is looked up at Start, and again on click if it is still unset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.Core
{
	public class PuzzleCollider : MonoBehaviour, IPointerClickHandler
	{
		private PuzzlePanScene m_panScene;

		public PuzzleCollider()
		{

		}

		void Start()
		{
			InitPanScene ();
		}

		private void InitPanScene()
		{
			m_panScene = GetComponentInParent<PuzzlePanScene>();
		}

		// Implemented IPointerClickHandler Interface

		#region IPointerClickHandler implementation
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (m_panScene == null) {
				InitPanScene();
			}
			// The click is dropped while the scene has clicking disabled, when the local position
			// maps to an invalid coordinate, or when that cell has no pan block.
			if (!m_panScene.IsClickDisabled) {

				Coordinate coord = CoreUtility.PositionToCoordinate (transform.localPosition);
				if (CoreUtility.ValidCoordinate (coord)) {
					CorePanBlock panBlock = m_panScene.Pan.PanBlockArray [coord.x, coord.y];
					if (panBlock != null) {
						m_panScene.Click (panBlock);
					}
				}
			}
		}
		#endregion

	}
}

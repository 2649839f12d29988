/*
 * Plays the board side of mole behaviour. Each Check method just forwards to the pan's
 * CoreMoleManager. Each Perform method first runs the matching core step, then refreshes the
 * affected cells and animates their mole wrappers, then clears the core manager's lists and ends
 * the given CheckNode.
 */
using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex.Core
{
	public class PuzzleMoleManager
	{
		private PuzzlePanScene m_panScene;
		private CoreMoleManager m_coreManager;
		private PuzzleFXManager m_fxManager;

		public PuzzleMoleManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
			m_coreManager = m_panScene.Pan.MoleManager;
			m_fxManager = m_panScene.FXManager;
		}

		public bool CheckAutoMove()
		{
			return m_coreManager.CheckAutoMove ();
		}

		public bool CheckAutoRecover()
		{
			return m_coreManager.CheckAutoRecover ();
		}

		public bool CheckMoleAppear()
		{
			return m_coreManager.CheckMoleAppear ();
		}

		public void PerformAutoMove(CheckNode node)
		{
			m_coreManager.PerformAutoMove ();

			bool isPlaySound = false;

			for (int i = 0; i < m_coreManager.MovedBlocks.Count; ++i) {
				var block = m_coreManager.MovedBlocks [i];
				var wrapper = m_panScene [block.Coord];
				// The old sprite is read before RefreshCoordinate puts a new wrapper at the cell,
				// and the eaten sprite is looked up by that sprite's name. The cast below expects
				// the refreshed cell to hold a mole.
				Sprite oldSprite = wrapper.Image.sprite;
				Sprite eatenSprite = null;
				if (oldSprite) {
					eatenSprite = SpriteUtility.GetSprite (wrapper.Image.sprite.name);
				}
				m_panScene.RefreshCoordinate (block.Coord);
				var newWrapper = m_panScene [block.Coord];
				PuzzleBlockMoleWrapper moleWrapper = (PuzzleBlockMoleWrapper)newWrapper;
				moleWrapper.SetMoleState (MoleState.MoleNormal_Eat);
				moleWrapper.PlayEatenSpriteAction (eatenSprite);
				isPlaySound = true;
			}

			// Cells the moles moved away from have their images hidden.
			for (int i = 0; i < m_coreManager.MovedFromBlocks.Count; ++i) {
				var block = m_coreManager.MovedFromBlocks [i];
				m_panScene.RefreshCoordinate (block.Coord);
				var wrapper = m_panScene [block.Coord];
				if (wrapper.Image) {
					wrapper.Image.enabled = false;
				}
				isPlaySound = true;
			}

			if (isPlaySound) {
				Singleton<AudioManager>.Instance.Play (AudioType.Audio_MoleEat);
			}
			// Clear comes after both loops have read the moved lists.
			m_coreManager.Clear ();

			// Marks the eliminate check ready, passing whether blocks were switched, before this
			// node ends.
			m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(m_panScene.BlockSwitched);
			node.SetEnd ();
		}

		public void PerformAutoRecover(CheckNode node)
		{
			m_coreManager.PerformAutoRecover ();

			for (int i = 0; i < m_coreManager.AutoRecoverBlocks.Count; ++i) {
				m_panScene.RefreshCoordinate (m_coreManager.AutoRecoverBlocks [i].Coord);
				var wrapper = m_panScene [m_coreManager.AutoRecoverBlocks [i].Coord];
				PuzzleBlockMoleWrapper moleWrapper = (PuzzleBlockMoleWrapper)wrapper;
				moleWrapper.Recover ();
			}
			m_coreManager.Clear ();

			node.SetEnd ();
		}

		public void PerformMoleAppear(CheckNode node)
		{
			m_coreManager.PerformMoleAppear ();

			for (int i = 0; i < m_coreManager.AppearBlocks.Count; ++i) {
				var block = m_coreManager.AppearBlocks [i];
				// The grass FX lasts 0.7 s. The sprites swap at 0.25 s, and the node ends at 0.7
				// s, when the grass is done.
				m_fxManager.PlayAppearGrassAction(block.Coord, 0.7f);
			}

			Singleton<UnityTimer>.Instance.StartTimer(0.25f, () => {
				for (int i = 0; i < m_coreManager.AppearBlocks.Count; ++i) {
					var block = m_coreManager.AppearBlocks [i];
					var wrapper = m_panScene [block.Coord];
					Sprite oldSprite = wrapper.Image.sprite;
					Sprite eatenSprite = null;
					if (oldSprite) {
						eatenSprite = SpriteUtility.GetSprite (wrapper.Image.sprite.name);
					}
					m_panScene.RefreshCoordinate (block.Coord);
					var newWrapper = m_panScene [block.Coord];
					PuzzleBlockMoleWrapper moleWrapper = (PuzzleBlockMoleWrapper)newWrapper;
					moleWrapper.PlayEatenSpriteAction (eatenSprite);
					moleWrapper.SetMoleState (MoleState.MoleNormal_Appear);
				}

				// Clear sits inside the timer, so AppearBlocks is still filled when the delayed
				// loop reads it.
				m_coreManager.Clear ();
			});

			Singleton<UnityTimer>.Instance.StartTimer (0.7f, () => {
				node.SetEnd ();
			});
		}
	}
}

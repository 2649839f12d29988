/*
 * Shows pan-roll visuals for board cells, reading each cell's roll state and countdown from the
 * pan's CorePanRollManager. PlayPanRollAction hides the cell's pan image while a roll FX plays for
 * 0.8 s, then shows a countdown hint and the image again. PlayWrapperAction fades a block's image
 * back in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Garvibex.Core
{
	public class PuzzlePanRollManager
	{
        private PuzzlePanScene m_panScene;
        private CorePanRollManager m_corePanRollManager;

        Timer m_timer;
        /// <summary>
        /// Maps roll state to FX name. Only Pan and Block are filled, so PlayPanRollAction expects
        /// one of those two states.
        /// </summary>
        Dictionary<PanRollState, string> actionDict = new Dictionary<PanRollState, string> {};

        public PuzzlePanRollManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            m_corePanRollManager = pan.Pan.PanRollManager;
            m_timer = new Timer();
            initActionDict();
        }

        private void initActionDict()
		{
            actionDict.Add(PanRollState.Pan, "FX_PanBlock_Roll_Roll1");
            actionDict.Add(PanRollState.Block, "FX_PanBlock_Roll_Roll2");
        }


        public void Update()
        {
            m_timer.Update();
        }

		public string GetCurrentPanSpriteName(Coordinate coord)
		{
            string name = m_panScene.Pan.PanBlockArray[coord.x, coord.y].PanData.Name;
            var tempPanRollState = m_panScene.Pan.PanRollManager.GetPanRollState(coord);
            // Cells in the Block state show a fixed roll sprite instead of the pan data's own
            // name.
            if (tempPanRollState == PanRollState.Block)
		    {
                name = "PanBlock_RollPan";
            }
            return name;
        }

		public void PlayPanRollAction(Coordinate coord)
		{            
			var tempPanRollState = m_panScene.Pan.PanRollManager.GetPanRollState(coord);
			var tempAction = actionDict[tempPanRollState];
			var _image = m_panScene.PanBlockArray[coord.x, coord.y];
			_image.enabled = false;
            
            m_panScene.FXManager.PlayGeneralBlockFXFromPool(coord, tempAction, m_panScene.FXManager.BackRoot.transform, 0.8f, (GameObject obj) => {
                PlayPanRollHintAction(coord, m_corePanRollManager.RoundCD);
                _image.enabled = true;
            });
        }

        public void PlayPanRollHintAction(Coordinate coord, int currentCD){
            // currentCD indexes this array, so it must be 0, 1 or 2: 0 gives red, 1 yellow and 2
            // green.
            string[] tempActions = { "FX_PanBlock_Roll_Tips_Red", "FX_PanBlock_Roll_Tips_Yellow", "FX_PanBlock_Roll_Tips_Green" };
            string tempAction = tempActions[currentCD];
            m_panScene.FXManager.PlayGeneralBlockFXFromPool(coord, tempAction, m_panScene.FXManager.BackRoot.transform, 1f, null);
        }

        public void PlayWrapperAction(Coordinate coord)
        {
            PuzzleBlockWrapper wrapper = m_panScene[coord];
            if (wrapper != null && wrapper.Image != null)
            {
                var tempColor = wrapper.Image.color;
                // The image turns fully transparent at once, waits 0.5 s on an empty sequence's
                // delay, then fades in over 0.2 s.
                wrapper.Image.color = new Color(tempColor.r, tempColor.g, tempColor.b, 0f);
                Tween tween = DOTween.Sequence();
                tween.SetDelay(0.5f).OnComplete(
                () =>
                {
                    wrapper.Image.DOFade(1f, 0.2f);
                });
            }
        }
    }
}

/*
 * Plays the juice appearance on a board cell. Both appear effects are drawn from the FX manager's
 * pool at the given coordinate under the back FX root, each with the 1.2 argument and no callback.
 */
namespace Garvibex.Core
{
    using UnityEngine;

    public class PuzzleJuiceManager
    {
        private PuzzlePanScene m_panScene;

        public static string FX_JuiceAppear1 = "FX_PanBlock_Juice_Appear1";
        public static string FX_JuiceAppear2 = "FX_PanBlock_Juice_Appear2";

        public PuzzleJuiceManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
        }

        public void PlayJuiceAppearFx(Coordinate coord)
        {
            m_panScene.FXManager.PlayGeneralBlockFXFromPool(coord
                , FX_JuiceAppear1
                , m_panScene.FXManager.BackRoot.transform
                , 1.2f
                , null);
            m_panScene.FXManager.PlayGeneralBlockFXFromPool(coord
                , FX_JuiceAppear2
                , m_panScene.FXManager.BackRoot.transform
                , 1.2f
                , null);
        }

    }
}

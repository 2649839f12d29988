/*
 * Drives the on-screen side of bat moves for a puzzle scene. CheckBatMove asks the core bat
 * manager whether any move is pending. PerformBatMove tweens each moved block wrapper to its new
 * cell and then clears the core's pending pairs. A timer then ends the calling check node and
 * marks the eliminate check ready, so the bat moves finish before elimination is checked.
 */
namespace Garvibex.Core
{
    using PelviRio;
    using DG.Tweening;
    using UnityEngine;

    public class PuzzleBatManager
    {
        private PuzzlePanScene m_panScene;
        private CoreBatManager m_coreManager;

        public PuzzleBatManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            this.m_coreManager = m_panScene.Pan.BatManager;
        }

        /// <summary>
        /// 每个动画的执行时间。这段时间以后进行下一个动画：当前动画音效。
        /// </summary>
        private static readonly float m_batMoveTime = 0.3f;
        

        public bool CheckBatMove()
        {
           return this.m_coreManager.CheckMove();
        }
        

        /// <summary>
        /// 执行一次 Bat Move。执行完毕以后，呼叫Node.SetEnd，接着寻找Eliminate
        /// </summary>
        public void PerformBatMove(CheckNode node)
        {
            // MovedPairs keys are destinations and values are sources, which is why the arguments
            // are passed in swapped order.
            foreach (var pair in m_coreManager.MovedPairs)
            {
                PerformSingleBatMove(pair.Value, pair.Key);
            }

            m_coreManager.Clear();

            // The 0.3 s tweens plus 0.1 s give a 0.4 s wait, so every tween's OnComplete placement
            // has run before the node ends and elimination starts.
            Singleton<UnityTimer>.Instance.StartTimer(m_batMoveTime + 0.1f, () =>
            {
                node.SetEnd();
                m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(true);
            });
        }

        private void PerformSingleBatMove(Coordinate fromCoord, Coordinate toCoord)
        {
            var fromWrapper = m_panScene[fromCoord];
            var toWrapper = m_panScene[toCoord];

            Sequence fullTween = DOTween.Sequence();
            var tweener = fromWrapper.transform.DOLocalMove(toWrapper.transform.localPosition, m_batMoveTime).SetEase(Ease.Linear);
            fullTween.Insert(0, tweener);
            fullTween.OnComplete(()=>
            {
                m_panScene.Pan.PlaceBlock(fromWrapper.Block, toCoord);
                m_panScene.PlaceWrapper(fromWrapper, toCoord);
            });
        }
    }
}

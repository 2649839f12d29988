/*
 * Tracks a bat block's state on top of the shared block wrapper: the state starts at None after
 * Init, the first Refresh moves it to Idle, and SetState only stores a changed state without
 * touching any visuals.
 */
namespace Garvibex.Core
{
    using PelviRio;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class PuzzleBlockBatWrapper : PuzzleBlockWrapper
    {
        private BatState m_state;

        protected override void Init(BlockWrapperInitArg arg)
        {
            base.Init(arg);

            m_state = BatState.None;
        }

        public override void Refresh(bool isStart = false)
        {
            if (m_state == BatState.None)
            {
                SetState(BatState.Idle);
            }
        }

        public void Eliminated()
        {
        }

        public void SetState(BatState state)
        {
            if (m_state != state)
            {
                m_state = state;
            }
        }
    }
}

/*
 * Drives a mole block's animator states. The first Refresh after Init plays the appear state,
 * Recover returns the mole to idle, and Eliminated picks dead or dizzy from the block's remaining
 * life. Every state change plays the animator state whose name matches the MoleState value.
 */
namespace Garvibex.Core
{
    using PelviRio;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class PuzzleBlockMoleWrapper : PuzzleBlockWrapper
    {
        private MoleState m_moleState;
        
        protected override void Init(BlockWrapperInitArg arg)
        {
            base.Init(arg);

            m_moleState = MoleState.None;
        }

        public override void Refresh(bool isStart = false)
        {
            if (m_moleState == MoleState.None)
            {
                SetMoleState(MoleState.MoleNormal_Appear);
            }
        }

        public void Recover()
        {
            SetMoleState(MoleState.MoleNormal_Idle);
        }

        public void Eliminated()
        {
            // Life 0 means dead and 1 means dizzy; any other life value only logs an error and
            // leaves the state unchanged.
            if (m_block.Life == 0)
            {
                SetMoleState(MoleState.MoleNormal_Dead);
            }
            else if (m_block.Life == 1)
            {
                SetMoleState(MoleState.MoleNormal_Dizzy);
            }
            else
            {
                UnityEngine.Debug.LogError("Error when playing mole action");
            }
        }

        public void SetMoleState(MoleState state)
        {
            // A call with the current state plays nothing, so a running animation is not
            // restarted.
            if (m_moleState != state)
            {
                m_moleState = state;

                PlayEmotion(m_moleState.ToString());
            }
        }

        /// <summary>
        /// 播放吃东西的动画。
        /// </summary>
        public void PlayEatenSpriteAction(Sprite eatenSprite)
        {
            Vector3 spawnPos = m_panScene.CoordinateToWorldPosition(m_block.Coord);   //Special: Transform to world position to move object
            var eatenObj = Singleton<AssetManager>.Instance.LoadInstance("Ani_MoleNormal_Eat"
                , m_panScene.FXManager.FrontRoot.transform
                , Vector3.zero
                , Vector3.zero
                , Vector3.one);
            eatenObj.transform.position = spawnPos;
            var eatenImage = eatenObj.GetComponentInChildren<Image>();
            eatenImage.sprite = eatenSprite;

            // The eat effect sits under the front FX root at the block's world position and shows
            // the given sprite on its first child Image. It is despawned after 1.2 seconds.
            Singleton<AssetManager>.Instance.DeSpawn(eatenObj, 1.2f);
        }
    }
}

/*
 * Shows an energy block as Idle or Active, using the core energy manager's flag for that block,
 * and plays effects when the state flips. Each Refresh works out the state again, loads the sprite
 * named for it from a state-to-name table, and calls PlayStateChangeFX only on a change. Going
 * from Idle to Active plays a one-shot open effect, keeps a looping open-idle effect in
 * m_idleEffectObj and plays a sound. Going from Active to Idle removes that effect, fires a bullet
 * effect from the block to the enemy and plays the other sound.
 */
namespace Garvibex.Core
{
    using System.Collections.Generic;
    using PelviRio;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    public class PuzzleBlockEnergyWrapper : PuzzleBlockWrapper
    {
        private EnergyState m_energyState;
        private Dictionary<EnergyState, string> stateSpriteDict = new Dictionary<EnergyState, string>();
        private GameObject m_idleEffectObj;

        protected override void Init(BlockWrapperInitArg arg)
        {
            base.Init(arg);

            // The table is filled with Dictionary.Add, so Init must run only once per instance; a
            // second call would throw on the duplicate keys.
            initStateSpriteDict();
            
            //Set default state
            m_energyState = EnergyState.Idle;
        }

        private void initStateSpriteDict()
        {
            stateSpriteDict.Add(EnergyState.Idle, "Block_Energy_Idle");
            stateSpriteDict.Add(EnergyState.Active, "Block_Energy_Active");
        }

        public override void Refresh(bool isStart = false)
        {
            // The state before this refresh is kept so that effects fire only on a real change,
            // not on every Refresh.
            EnergyState tempPrevState = m_energyState;
            //Figure out current state
            CoreEnergyManager coreEnergyManager = m_panScene.Pan.EnergyManager;
            // A block missing from EnergyDic keeps its previous state after the error is logged,
            // so no effect plays for it.
            if (coreEnergyManager.EnergyDic.ContainsKey(m_block))
            {
                if (coreEnergyManager.EnergyDic[m_block])
                {
                    m_energyState = EnergyState.Active;
                }
                else
                {
                    m_energyState = EnergyState.Idle;
                }
            }
            else
            {
                UnityEngine.Debug.LogError("UnManagered Energy block!");
            }

            //Set sprite
            m_image.enabled = true;
            string spriteName = stateSpriteDict[m_energyState];
            m_image.sprite = SpriteUtility.GetSprite(spriteName);

            //Play FX
            if (tempPrevState != m_energyState)
            {
                PlayStateChangeFX(tempPrevState, m_energyState);
            }

        }

        private void PlayStateChangeFX(EnergyState fromState, EnergyState toState)
        {
            if (fromState == EnergyState.Idle && toState == EnergyState.Active)
            {
                PlayEnergyFX("Block_Energy_Open", true);
                PlayEnergyOpenIdleFX();
                //Play Sound
                m_panScene.Pan.EnergyManager.ChangeTypeSound(false, this.m_block.Coord);
            }
            else if (fromState == EnergyState.Active && toState == EnergyState.Idle)
            {
                RemoveEnergyOpenIdleFX();
                PlayEnergyAttackFX();

                //Play Sound
                m_panScene.Pan.EnergyManager.ChangeTypeSound(true, this.m_block.Coord);
            }
        }

        private void PlayEnergyOpenIdleFX()
        {
            m_idleEffectObj = PlayEnergyFX("Block_Energy_OpenIdle"
                , false);
        }

        private void RemoveEnergyOpenIdleFX()
        {
            RemoveEnergyFX(m_idleEffectObj);
            m_idleEffectObj = null;
        }

        /// <summary>
        /// Spawn Two FX:
        /// 1. Block_Energy_Shoot
        /// 2. Block_Energy_Bullet
        /// </summary>
        private void PlayEnergyAttackFX()
        {
            Vector3 startPos = m_panScene.CoordinateToWorldPosition(m_block.Coord);   //Special: Transform to world position to move object
            // The shoot and bullet effects hang under the front FX root rather than under this
            // block, and they are placed by world position after spawning, so the block's
            // transform does not move them.
            GameObject shootFX = Singleton<AssetManager>.Instance.LoadInstance("Block_Energy_Shoot"          //Spawn shoot FX
                , m_panScene.FXManager.FrontRoot.transform
                , Vector3.zero
                , Vector3.zero
                , Vector3.one);
            shootFX.transform.position = startPos;
            // The shoot effect is despawned after 1 second, whatever the bullet does.
            Singleton<AssetManager>.Instance.DeSpawn(shootFX, 1.0f);

            GameObject bulletFX = Singleton<AssetManager>.Instance.LoadInstance("Block_Energy_Bullet"
                , m_panScene.FXManager.FrontRoot.transform
                , Vector3.zero
                , Vector3.zero
                , Vector3.one);
            bulletFX.transform.position = startPos;
            Vector3 endPos = m_panScene.BattleMain.m_ActionManager.GetEnemyWorldPos(); ;   //Where energy will attack
            float targetScale = 0.7f;
            Sequence bulletSeq = DOTween.Sequence();
            Tweener moveTween = bulletFX.transform.DOMove(endPos, m_panScene.EnergyManager.m_energyAttackTime);    //Attack target position
            Tweener scaleTween = bulletFX.transform.DOScale(targetScale, m_panScene.EnergyManager.m_energyAttackTime);    //Attack target position
            // Join runs the scale together with the move, so the bullet shrinks to 0.7 as it
            // travels for the scene energy manager's m_energyAttackTime, and it is despawned when
            // both tweens end.
            bulletSeq.Append(moveTween).Join(scaleTween);
            bulletSeq.OnComplete(()=>{
                Singleton<AssetManager>.Instance.DeSpawn(bulletFX);        //Despawn
            });
        }

        private GameObject PlayEnergyFX(string fxName, bool autoRemove)
        {

            Vector3 spawnPos = m_panScene.CoordinateToWorldPosition(m_block.Coord);   //Special: Transform to world position to move object
            GameObject fxObj = Singleton<AssetManager>.Instance.LoadInstance(fxName
                , this.transform
                , spawnPos
                , Vector3.zero
                , Vector3.one);
            // Only one-shot effects are despawned after 1 second; looping ones are returned so the
            // caller can keep them and remove them later.
            if (autoRemove)
            {
                Singleton<AssetManager>.Instance.DeSpawn(fxObj, 1.0f);
            }
            return fxObj;
        }

        private void RemoveEnergyFX(GameObject obj)
        {
            // Unity's object truth test skips both a null reference and an object that has already
            // been destroyed.
            if (obj)
            {
                Singleton<AssetManager>.Instance.DeSpawn(obj);
            }
        }
    }
}

/*
 * Holds the scene and its core energy manager, plus m_energyAttackTime, the public duration in
 * seconds of an energy attack, 0.8 by default.
 */
namespace Garvibex.Core
{
    using PelviRio;
    using DG.Tweening;
    using UnityEngine;

    public class PuzzleEnergyManager
    {
        private PuzzlePanScene m_panScene;
        private CoreEnergyManager m_coreEnergyManager;
        public float m_energyAttackTime = 0.8f;


        public PuzzleEnergyManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            this.m_coreEnergyManager = pan.Pan.EnergyManager;
        }
    }
}

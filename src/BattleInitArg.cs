/*
 * Event payload handing a battle its level data and tutorial settings.
 */
using System;

namespace Garvibex
{
    public class BattleInitArg : EventArgs
    {
        public LevelData LevelData;
        public bool IsTutorial;
        public int TutorialId;
    }
}

using System;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
<<<<<<< HEAD
    /// A finished battle, for the end panel: won or lost, the level, the score and what it pays.
=======
    /// The result of a level, handed to the level-result panel.
>>>>>>> ui
    /// </summary>
    public class ShowGameEndArg : EventArgs
    {
        public GameEndType type;
        public LevelData data;
        public int totalScore;
        public int CashCount;
        public bool isDoubleDrop;
        public UserItemData RandomReward;
        public int RandomBossLevelId;
    }
}

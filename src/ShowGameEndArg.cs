using System;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// The result of a level, handed to the level-result panel.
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

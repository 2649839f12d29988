using System;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// A finished battle, for the end panel: won or lost, the level, the score and what it pays.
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

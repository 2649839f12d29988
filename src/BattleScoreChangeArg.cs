/*
 * Event payload carrying a single battle score value for listeners.
 */
using System;

namespace Garvibex
{
    public class BattleScoreChangeArg : EventArgs
    {
        public int Score;
    }
}

/*
 * Event payload carrying a score amount to add during battle.
 */
using System;

namespace Garvibex
{
    public class BattleAddScoreArg : EventArgs
    {
        public int Score;
    }
}

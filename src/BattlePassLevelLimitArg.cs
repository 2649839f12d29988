/*
 * Event payload pairing an enemy kill type with its block limit goals.
 */
using System;
using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex
{
    public class BattlePassLevelLimitArg : EventArgs
    {
        public EnemyKillType type;
        public List<BlockLimitData> Data;
    }
}

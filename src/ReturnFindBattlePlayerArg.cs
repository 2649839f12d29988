/*
 * Event data returning the BattleCharController list found as targets.
 */
using System;
using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex
{
    public class ReturnFindBattlePlayerArg : EventArgs
    {
        public List<BattleCharController> target;
    }
}

/*
 * Event data for a skill cast onto the board, with its targets and a buff flag.
 */
using System;
using System.Collections.Generic;
using Garvibex.Battle;

namespace Garvibex
{
    public class SkillToPanEventArg : EventArgs
    {
        public SkillToPanInfo Info;
        public bool IsInExchangeSkillBuff;
        public List<BattleCharController> Target;
    }
}

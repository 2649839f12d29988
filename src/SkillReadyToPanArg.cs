/*
 * Event data naming a skill and the character that casts it.
 */
using System;
using Garvibex.Battle;

namespace Garvibex
{
    public class SkillReadyToPanArg : EventArgs
    {
        public BattleCharController Atker;
        public SkillData skill;
    }
}

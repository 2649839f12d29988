/*
 * Event data for a battle player search: a CharacterGroup and SkillRangeData.
 */
using System;
using Garvibex.Battle;

namespace Garvibex
{
    public class RequestFindBattlePlayerArg : EventArgs
    {
        public CharacterGroup Group;
        public SkillRangeData RangeData;
    }
}

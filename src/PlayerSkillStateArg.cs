/*
 * Event data for a player skill state, with one end flag.
 */
using System;

namespace Garvibex
{
    public class PlayerSkillStateArg : EventArgs
    {
        public bool IsEnd;
    }
}

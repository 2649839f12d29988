/*
 * Event payload naming the scene level left and the one entered.
 */
using System;

namespace Garvibex
{
    public class ChangeSceneArg : EventArgs
    {
        public Level From;
        public Level To;
    }
}

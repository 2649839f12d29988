/*
 * Event data carrying the id of a tutorial that has ended.
 */
using System;

namespace Garvibex
{
    public class TutorialEndArg : EventArgs
    {
        public int ID;
    }
}

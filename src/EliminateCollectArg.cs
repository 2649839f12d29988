/*
 * Commands starts as an empty list, so handlers can add immediately.
 */
using System;
using System.Collections.Generic;
using Garvibex.Core;

namespace Garvibex
{
    public class EliminateCollectArg : EventArgs
    {
        public List<CoreCommand> Commands = new List<CoreCommand>();
    }
}

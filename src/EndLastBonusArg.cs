/*
 * An empty argument: handlers of EndLastBonusHandler get no data.
 */
using System;

namespace Garvibex
{
    public class EndLastBonusArg : EventArgs
    {
    }
}

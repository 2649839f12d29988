/*
 * Empty argument; FireEnterLastBonusEvent raises LastBonusHandler with it.
 */
using System;

namespace Garvibex
{
    public class EnterLastBonusArg : EventArgs
    {
    }
}

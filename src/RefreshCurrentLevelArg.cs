/*
 * Event data carrying one level id, Levelid, for a refresh.
 */
using System;

namespace Garvibex
{
    public class RefreshCurrentLevelArg : EventArgs
    {
        public int Levelid;
    }
}

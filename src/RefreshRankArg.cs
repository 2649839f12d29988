/*
 * Event data naming a level id and a RankType to refresh.
 */
using System;
using Garvibex.UI;

namespace Garvibex
{
    public class RefreshRankArg : EventArgs
    {
        public int Levelid;
        public RankType type;
    }
}

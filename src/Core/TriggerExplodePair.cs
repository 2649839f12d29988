using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// One explosion group: each origin with the cells it hits, and the chain of explosions that
    /// set it off.
    /// </summary>
    public class TriggerExplodePair
    {
        public Dictionary<TriggerInfo, List<Coordinate>> Pair;
        public List<TriggerInfo> Parents;

        public TriggerExplodePair(Dictionary<TriggerInfo, List<Coordinate>> pair, List<TriggerInfo> parents)
        {
            Pair = pair;
            Parents = parents;
        }
    }
}

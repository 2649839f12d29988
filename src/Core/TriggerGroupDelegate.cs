/*
 * Signature that takes two blocks and returns cell lists keyed by explosion origin.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    public delegate Dictionary<TriggerInfo, List<Coordinate>> TriggerGroupDelegate(CoreBlock block1, CoreBlock block2);
}

/*
 * Callback signature that maps a base coordinate to a list of coordinates.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    public delegate List<Coordinate> GetCoordsDelegate(Coordinate baseCoord);
}

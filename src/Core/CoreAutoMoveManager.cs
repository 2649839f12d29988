/*
 * Maps each move pattern to a function that lists candidate target coordinates on the board held
 * in m_pan. The constructor fills the pattern table, and GetAutomoveCoords picks a function by
 * pattern. Nearby tests the offsets in CoreDefine.DIRCOORDINATE around the base cell. Random scans
 * every valid coordinate on the board. Upward returns at most one cell, found among the two
 * directly above.
 */
using System;
using System.Collections.Generic;

namespace Garvibex.Core
{
    public class CoreAutoMoveManager
    {
        private CoreBlockPan m_pan;
        private Dictionary<MovePattern, GetCoordsDelegate> m_delegateDict = new Dictionary<MovePattern, GetCoordsDelegate>();

        public CoreAutoMoveManager(CoreBlockPan pan)
        {
            m_pan = pan;

            m_delegateDict.Add(MovePattern.Nearby, GetNearbyCoords);
            m_delegateDict.Add(MovePattern.Random, GetRandomCoords);
            m_delegateDict.Add(MovePattern.Upward, GetUpwardCoords);
        }

        public List<Coordinate> GetAutomoveCoords(Coordinate baseCoord, MovePattern pattern)
        {
            // The indexer throws KeyNotFoundException for any pattern the constructor did not
            // register; only Nearby, Random and Upward are present.
            GetCoordsDelegate func = m_delegateDict[pattern];
            return func(baseCoord);
        }

        private List<Coordinate> GetNearbyCoords(Coordinate baseCoord)
        {
            List<Coordinate> validList = m_pan.ValidCoords;
            List<Coordinate> rangeList = new List<Coordinate>();
            // The offsets are copied into a new list, and each one is added to baseCoord to get a
            // neighbour cell.
            List<Coordinate> dirCoord = new List<Coordinate>(CoreDefine.DIRCOORDINATE);
            for (int i = 0; i < dirCoord.Count; i++)
            {
                Coordinate nearByCoord = dirCoord[i] + baseCoord;
                // Neighbours not in ValidCoords are skipped, which also drops offsets that land
                // off the board. Contains is a linear scan of that list.
                if (!validList.Contains(nearByCoord))
                    continue;

                CoreBlock block = m_pan[nearByCoord];
                if (block == null)
                    continue;
                if (block.IsBuffEffected)
                    continue;
                // A neighbour is a candidate only if it is not buff-affected and passes IsNormal,
                // IsSkillAndNotFive or IsGift.
                if (!CoreDefine.IsNormal(block.ID) && !CoreDefine.IsSkillAndNotFive(block.ID) && !CoreDefine.IsGift(block.ID))
                    continue;

                rangeList.Add(block.Coord);
            }
            return rangeList;
        }

        private List<Coordinate> GetRandomCoords(Coordinate baseCoord)
        {
            List<Coordinate> validList = m_pan.ValidCoords;
            List<Coordinate> rangeList = new List<Coordinate>();
            for (int i = 0; i < validList.Count; i++)
            {
                Coordinate nearByCoord = validList[i];
                CoreBlock block = m_pan[nearByCoord];
                if (block == null)
                    continue;
                // This is the same test Nearby uses. A block that fails it can still qualify
                // through IsCollectBlock, even when it is buff-affected.
                bool blockIsExp = (!block.IsBuffEffected)
                        && (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID)
                        || CoreDefine.IsGift(block.ID));
                if (!blockIsExp && !CoreDefine.IsCollectBlock(block.ID))
                    continue;

                rangeList.Add(nearByCoord);
            }
            return rangeList;
        }

        private List<Coordinate> GetUpwardCoords(Coordinate baseCoord)
        {
            List<Coordinate> rangeList = new List<Coordinate>();
            // Tries y+1 and then y+2. For base (3,4), (3,5) is tried first, and (3,6) only if
            // (3,5) is invalid, empty or cannot switch.
            for (int i = 1; i <= 2; i++)
            {
                Coordinate upCoord = new Coordinate(baseCoord.x, baseCoord.y + i);
                if (!m_pan.IsValidCoord(upCoord))
                    continue;

                CoreBlock block = m_pan[upCoord];
                if (block == null)
                    continue;
                if (!block.CanSwitch)
                    continue;

                rangeList.Add(block.Coord);
                // Stops at the first switchable cell, so the list holds zero or one coordinate.
                break;
            }
            return rangeList;
        }
    }
}

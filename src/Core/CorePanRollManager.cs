/*
 * Registers flip tiles, counts rounds down and turns every tile at once when the count reaches
 * zero. Tiles are added with AddRollBlock, then Init marks each as block side up and restarts the
 * count. After that, RoundEnd runs once per round, CheckShouldPerformPanRoll tells when to flip,
 * and RollToOtherSide flips every tile and restarts the count. A block put aside by a flip is kept
 * in the tile's PanRollBlock until the tile turns back.
 */
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// Flip tiles: every RollRounds rounds they all turn over. With the block side up the cell
    /// plays as usual; turning to the pan side puts the block aside (the cell is refilled), and
    /// turning back puts it in again in place of whatever stands there.
    /// </summary>
    public class CorePanRollManager
    {
        /// <summary>
        /// Rounds between flips; it also sets the top of the RoundCD hint range.
        /// </summary>
        const int RollRounds = 3;

        CoreBlockPan m_pan;
        List<PanRollBlock> m_rollBlockList = new List<PanRollBlock>();
        /// <summary>
        /// Side of each tile cell, filled by Init; a cell missing here reads as PanRollState_None.
        /// </summary>
        Dictionary<Coordinate, PanRollState> m_states = new Dictionary<Coordinate, PanRollState>();
        /// <summary>
        /// Counted down by RoundEnd and set back to RollRounds after each flip.
        /// </summary>
        int m_currentCD = RollRounds;

        public CorePanRollManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public List<PanRollBlock> RollBlockList
        {
            get { return m_rollBlockList; }
        }

        /// <summary>
        /// Rounds left before the tiles turn.
        /// </summary>
        public int CurrentCD
        {
            get { return m_currentCD; }
        }

        /// <summary>
        /// The hint colour for the rounds left: 0 red (turns next), 1 yellow, 2 green.
        /// </summary>
        public int RoundCD
        {
            // Example: 3 rounds left gives min(2, 2) = 2, green; 1 left gives 0, red; 0 left
            // clamps -1 up to 0.
            get { return System.Math.Max(0, System.Math.Min(RollRounds - 1, m_currentCD - 1)); }
        }

        public void Reset()
        {
            m_rollBlockList.Clear();
            m_states.Clear();
            m_currentCD = RollRounds;
        }

        public void AddRollBlock(CorePanBlock panBlock)
        {
            m_rollBlockList.Add(new PanRollBlock(panBlock));
        }

        /// <summary>
        /// Must follow the AddRollBlock calls, since only tiles already listed get the Block state.
        /// </summary>
        public void Init()
        {
            m_states.Clear();
            for (int i = 0; i < m_rollBlockList.Count; i++)
            {
                m_states[m_rollBlockList[i].PanBlock.Coord] = PanRollState.Block;
            }
            m_currentCD = RollRounds;
        }

        public PanRollState GetPanRollState(Coordinate coord)
        {
            PanRollState state;
            if (m_states.TryGetValue(coord, out state))
            {
                return state;
            }
            return PanRollState.PanRollState_None;
        }

        public bool CheckPanRoll()
        {
            return m_rollBlockList.Count != 0;
        }

        public bool CheckShouldPerformPanRoll()
        {
            return m_rollBlockList.Count != 0 && m_currentCD <= 0;
        }

        public void RoundEnd()
        {
            // Stops at zero, so the count stays at 0 and the flip check stays true until
            // RollToOtherSide runs.
            if (m_rollBlockList.Count != 0 && m_currentCD > 0)
            {
                m_currentCD--;
            }
        }

        public void RollToOtherSide()
        {
            for (int i = 0; i < m_rollBlockList.Count; i++)
            {
                PanRollBlock roll = m_rollBlockList[i];
                Coordinate coord = roll.PanBlock.Coord;
                CoreBlock current = m_pan[coord];
                if (GetPanRollState(coord) == PanRollState.Block)
                {
                    // Stored even when null, so an empty cell turns back without placing anything.
                    roll.HiddenBlock = current;
                    if (current != null)
                    {
                        m_pan.RemoveBlock(current);
                    }
                    m_states[coord] = PanRollState.Pan;
                }
                else
                {
                    // Taken for any state other than Block, including a cell with no recorded
                    // state.
                    if (roll.HiddenBlock != null)
                    {
                        if (current != null)
                        {
                            // Clears the block now standing in the cell so the hidden one can take
                            // its place; CheckBeforeRemove runs only on this path, not when
                            // hiding.
                            m_pan.CheckBeforeRemove(current);
                            m_pan.RemoveBlock(current);
                        }
                        m_pan.PlaceBlock(roll.HiddenBlock, coord);
                        roll.HiddenBlock = null;
                    }
                    m_states[coord] = PanRollState.Block;
                }
            }
            // Restarts one shared countdown for all tiles.
            m_currentCD = RollRounds;
        }
    }
}

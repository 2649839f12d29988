/*
 * Spreads juice over board cells after an elimination by setting IsJuicePrepared on CorePanBlock
 * entries. TryExpandJuice reads an elimination unit. Ordinary matches spread when any matched cell
 * is already juice. Each skill explosion spreads when any centre cell is juice, where the centres
 * are the trigger blocks and the explosion's own cell, and line explosions also spread cell by
 * cell. ExpandJuice applies one of three strategies to a coordinate list. IsJuiceBlock counts a
 * prepared cell as juice, so marks set earlier in a call can carry into later expansions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex.Core
{
    /// <summary>
    /// 果汁同步管理类
    /// </summary>
    public class CoreJuiceManager
    {
        private CoreBlockPan m_pan;

        public CoreJuiceManager(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public void Reset()
        {

        }

        public void TryExpandJuice(CoreEliminateUnit unit)
        {
            // 普通消除果汁方块
            if (unit.NormalPairs.Count > 0 && unit.TriggerType != TriggerType.Skill)
            {
                ExpandJuice(JuiceExpandStrategy.Any, null, unit.NormalPairs);
            }

            // 技能引起的消除
            for (int i = 0; i < unit.TriggerPairs.Count; i++)
            {
                TriggerExplodePair pair = unit.TriggerPairs[i];
                List<Coordinate> centerCoord = new List<Coordinate>();
                // Entries 0 and 1 of TriggerBlock are read, and either may be null. Each non-null
                // one adds its cell as a centre.
                if(null != unit.TriggerBlock[0])
                    centerCoord.Add(unit.TriggerBlock[0].Coord);

                if (null != unit.TriggerBlock[1])
                    centerCoord.Add(unit.TriggerBlock[1].Coord);

                // 技能方块引起的消除扩散
                foreach (KeyValuePair<TriggerInfo, List<Coordinate>> item in pair.Pair)
                {
                    TriggerInfo info = item.Key;
                    // Each explosion gets its own copy of the centres plus its own cell, so one
                    // explosion's cell is not a centre for another.
                    List<Coordinate> upCenter = new List<Coordinate>(centerCoord);
                    upCenter.Add(info.Coord);
                    List<Coordinate> coords = item.Value;

                    TriggerInput input = new TriggerInput(info.Coord, m_pan[info.Coord], 0);
                    // For a SameColor search with a second trigger block, that block's match type
                    // is the colour to look for.
                    if (info.Method == FindBlockMethods.SameColor && null!=unit.TriggerBlock[1])
                        input.MatchID = (int)unit.TriggerBlock[1].MatchType;
                    List<Coordinate> explodeVertical = m_pan.GetTriggerExplodeBlocks(input, info.Method);
                    // With the Center strategy, the whole exploded area turns juice if any centre
                    // cell is juice.
                    ExpandJuice(JuiceExpandStrategy.Center, upCenter, explodeVertical);

                    // 直线特殊处理
                    if (CoreDefine.IsLineMethod(info.Method))
                    {
                        TriggerInput inputz = new TriggerInput(info.Coord, m_pan[info.Coord], 0);
                        List<List<Coordinate>> coordses = m_pan.GetTriggerExplodeBlocksAndGroup(inputz, info.Method);
                        for (int j = 0; j < coordses.Count; j++)
                        {
                            List<Coordinate> coordsItem = coordses[j];
                            // OneByOne spreads only past the first juice cell along each group.
                            // Example: for the group [p, q, r] with q juice, p is left, q stays
                            // juice and r is prepared.
                            ExpandJuice(JuiceExpandStrategy.OneByOne, null, coordsItem);
                        }
                    }

                    // 技能方块有水平诱发
                    List<Coordinate> explodeHorizon = new List<Coordinate>();
                    explodeHorizon.Add(item.Key.Coord);
                    // Marks the explosion's own cell when a centre cell is juice.
                    ExpandJuice(JuiceExpandStrategy.Center, upCenter, explodeHorizon);
                }
            }
        }

        private void ExpandJuice(JuiceExpandStrategy strategy, List<Coordinate> centerCoords, List<Coordinate> coords)
        {
            if (strategy == JuiceExpandStrategy.Any || strategy == JuiceExpandStrategy.Center)
            {
                bool canExpand = false;
                if (strategy == JuiceExpandStrategy.Any)
                    canExpand = (coords.FindIndex(IsJuiceCoord) != -1);
                else if (strategy == JuiceExpandStrategy.Center && null != centerCoords)
                    canExpand = (centerCoords.FindIndex(IsJuiceCoord) != -1);

                if (canExpand)
                {
                    for (int i = 0; i < coords.Count; i++)
                    {
                        Coordinate coord = coords[i];
                        // PanBlockArray is indexed directly, so every coordinate must lie within
                        // the array bounds.
                        CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];
                        if (panBlock != null && !IsJuiceBlock(panBlock))
                            PrepareJuice(panBlock);
                    }
                }
            }
            else if (strategy == JuiceExpandStrategy.OneByOne)
            {
                bool leftIsJuice = false;
                for (int i = 0; i < coords.Count; i++)
                {
                    Coordinate coord = coords[i];
                    CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];
                    if (panBlock != null)
                    {
                        if (IsJuiceBlock(panBlock))
                            leftIsJuice = true;
                        if (leftIsJuice && !IsJuiceBlock(panBlock))
                        {
                            PrepareJuice(panBlock);
                        }
                    }

                }
            }
        }

        private bool IsJuiceCoord(Coordinate coord)
        {
            bool result = false;
            // Off-board coordinates count as not juice instead of being used as array indices.
            if (m_pan.IsValidCoord(coord))
            {
                CorePanBlock panBlock = m_pan.PanBlockArray[coord.x, coord.y];
                result = IsJuiceBlock(panBlock);
            }
            return result;
        }

        private bool IsJuiceBlock(CorePanBlock panBlock)
        {
            bool result = false;
            if (null != panBlock)
                result = (panBlock.Type == PanBlockType.Juice || panBlock.IsJuicePrepared);
            return result;
        }

        private void PrepareJuice(CorePanBlock panBlock)
        {
            if (null != panBlock)
                panBlock.IsJuicePrepared = true;
        }
    }
}

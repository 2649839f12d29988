/*
 * Plays infection animations on block wrappers for the scene's inject mechanic.
 * PlayInjectSourceAnimation plays the source state on the infecting block.
 * PlayInjectDestinationAnimation finds which source in the core manager's InjectOnePairs lists
 * this block's coordinate, then picks a directional animation from where the block sits relative
 * to that source.
 */
namespace Garvibex.Core
{
    using System.Collections.Generic;
    using PelviRio;
    using DG.Tweening;
    using UnityEngine;

    public class PuzzleInjectManager
    {
        private PuzzlePanScene m_panScene;
        private CoreInjectionManager m_coreInjectManager;

        public PuzzleInjectManager(PuzzlePanScene pan)
        {
            m_panScene = pan;
            this.m_coreInjectManager = pan.Pan.InjectManager;
        }

        public void PlayInjectSourceAnimation(PuzzleBlockWrapper node)
        {
            InjectAnimState action = InjectAnimState.InfectSource_Infect;
            node.PlayEmotion(action.ToString());
        }

        /// <summary>
        /// 播放感染方向的动画： 找到自己对应的感染源，根据相对的左右上下的方向播放特效。
        /// </summary>
        public void PlayInjectDestinationAnimation(PuzzleBlockWrapper node)
        {
            CoreBlock matchSource = null;
            // Scans each source's target list and stops at the first match; if a coordinate
            // appears under several sources, the first one in enumeration order wins.
            foreach (var pair in m_coreInjectManager.InjectOnePairs)
            {
                CoreBlock source = pair.Key;
                List<CoreBlock> list = pair.Value;
                for (int i = 0; i < list.Count; i ++)
                {
                    if (list[i].Coord == node.Block.Coord)
                    {
                        matchSource = source;
                        break;
                    }
                }
                if (matchSource != null)
                {
                    break;
                }
            }
            if (matchSource != null)
            {
                // Starts from a default name, and each check below matches one neighbour offset,
                // so at most one of them overrides it. For example, source (2,3) and node (1,3)
                // match x-1 and give "nianyezuo", while a node that is not adjacent keeps the
                // default.
                string aniName = "nianyeyou";
                if (node.Block.Coord.x == matchSource.Coord.x)
                {
                    if (node.Block.Coord.y == matchSource.Coord.y + 1)
                    {
                        aniName = "nianyeyou";
                    }
                }
                if (node.Block.Coord.x == matchSource.Coord.x)
                {
                    if (node.Block.Coord.y == matchSource.Coord.y - 1)
                    {
                        aniName = "nianyexia";
                    }
                }
                if (node.Block.Coord.x == matchSource.Coord.x + 1)
                {
                    if (node.Block.Coord.y == matchSource.Coord.y)
                    {
                        aniName = "nianyeyou";
                    }
                }
                if (node.Block.Coord.x == matchSource.Coord.x - 1)
                {
                    if (node.Block.Coord.y == matchSource.Coord.y)
                    {
                        aniName = "nianyezuo";
                    }
                }
                node.PlayEmotion(aniName);
            }
            else
            {
                // A block that is not listed under any source plays nothing and only logs an
                // error.
                Debug.LogError("Can't find source infect source");
            }
        }
    }
}

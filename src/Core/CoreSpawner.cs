/*
 * Sets up the colours in play and their spawn weights on Reset. The constructor also calls Reset,
 * so the board's level config must be readable by then. Refills call Spawn, which releases a
 * collect block while its quotas allow and otherwise rolls a weighted colour. The level's
 * preplaced blocks and spawned ones feed the same two collect counters. ConfigTypeToOnBattleType
 * fills five lookups that translate one configured colour into the blocks of a colour in play.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// Chooses block types: the colours in play (the level's Percentages, weighted; every normal
    /// colour of the block table when the level names none), the mapping of configured colours
    /// onto them, refill spawning, and the collect-block quotas (CollectBlocks: id -> [total
    /// released over the level, most on the board at once]).
    /// </summary>
    public class CoreSpawner
    {
        CoreBlockPan m_pan;
        BlockType[] m_onBattleTypes = new BlockType[0];
        /// <summary>
        /// Parallel to m_onBattleTypes: m_weights[i] is the weight of m_onBattleTypes[i].
        /// </summary>
        List<int> m_weights = new List<int>();
        List<MatchType> m_onMatchTypes = new List<MatchType>();
        List<BlockType> m_onBattleAddType = new List<BlockType>();
        Dictionary<MatchType, BlockType> m_panConfigToOnBattleType = new Dictionary<MatchType, BlockType>();
        Dictionary<MatchType, BlockType> m_panConfigToAddType = new Dictionary<MatchType, BlockType>();
        Dictionary<MatchType, BlockType> m_panConfigToBombType = new Dictionary<MatchType, BlockType>();
        Dictionary<MatchType, BlockType> m_panConfigToGiftType = new Dictionary<MatchType, BlockType>();
        Dictionary<MatchType, BlockType> m_panConfigToShieldType = new Dictionary<MatchType, BlockType>();
        /// <summary>
        /// The released count covers every collect block the level has put out, preplaced or
        /// spawned, and is never lowered; the on-board count goes down as blocks leave, never below
        /// zero.
        /// </summary>
        Dictionary<int, int> m_collectReleased = new Dictionary<int, int>();
        Dictionary<int, int> m_collectOnBoard = new Dictionary<int, int>();
        SpawnMode m_spawnMode = SpawnMode.Normal;

        public CoreSpawner(CoreBlockPan pan)
        {
            m_pan = pan;
            Reset();
        }

        public BlockType[] OnBattleTypes
        {
            get { return m_onBattleTypes; }
        }

        public List<MatchType> OnMatchTypes
        {
            get { return m_onMatchTypes; }
        }

        public List<BlockType> OnBattleAddType
        {
            get { return m_onBattleAddType; }
        }

        public Dictionary<MatchType, BlockType> PanConfigToOnBattleType
        {
            get { return m_panConfigToOnBattleType; }
        }

        public Dictionary<MatchType, BlockType> PanConfigToAddType
        {
            get { return m_panConfigToAddType; }
        }

        public Dictionary<MatchType, BlockType> PanConfigToBombType
        {
            get { return m_panConfigToBombType; }
        }

        public Dictionary<MatchType, BlockType> PanConfigToGiftType
        {
            get { return m_panConfigToGiftType; }
        }

        public Dictionary<MatchType, BlockType> PanConfigToShieldType
        {
            get { return m_panConfigToShieldType; }
        }

        /// <summary>
        /// LastBonus spawns every colour in play evenly and releases no collect blocks.
        /// </summary>
        public SpawnMode SpawnMode
        {
            get { return m_spawnMode; }
            set { m_spawnMode = value; }
        }

        public void Reset()
        {
            // Empties every mapping and both collect counters before the colours are rebuilt.
            m_spawnMode = SpawnMode.Normal;
            m_panConfigToOnBattleType.Clear();
            m_panConfigToAddType.Clear();
            m_panConfigToBombType.Clear();
            m_panConfigToGiftType.Clear();
            m_panConfigToShieldType.Clear();
            m_collectReleased.Clear();
            m_collectOnBoard.Clear();

            List<BlockType> types = new List<BlockType>();
            m_weights.Clear();
            LevelPanData config = m_pan.PanConfig;
            // An entry that fails any check is dropped. If every entry fails, the table fallback
            // below takes over, so the level is left with no colours only when the table has no
            // normal ones.
            if (config != null && config.Percentages != null)
            {
                foreach (KeyValuePair<int, int> item in config.Percentages)
                {
                    if (CoreDefine.IsNormal(item.Key) && item.Value > 0 && BlockInstanceDataManager.Instance.GetData(item.Key) != null)
                    {
                        types.Add((BlockType)item.Key);
                        m_weights.Add(item.Value);
                    }
                }
            }
            if (types.Count == 0)
            {
                foreach (BlockInstanceData data in BlockInstanceDataManager.Instance.GetAllData())
                {
                    if (CoreDefine.IsNormal(data.Id))
                    {
                        types.Add((BlockType)data.Id);
                        // Equal weights, so the fallback colours spawn evenly.
                        m_weights.Add(1);
                    }
                }
            }
            m_onBattleTypes = types.ToArray();

            m_onMatchTypes.Clear();
            m_onBattleAddType.Clear();
            for (int i = 0; i < m_onBattleTypes.Length; i++)
            {
                // Each colour in play adds two entries to m_onBattleAddType, its add-move block
                // and its add-time block, so that list is twice as long as m_onBattleTypes.
                MatchType matchType = BlockInstanceDataManager.Instance.GetData((int)m_onBattleTypes[i]).MatchData.MatchType;
                m_onMatchTypes.Add(matchType);
                m_onBattleAddType.Add(CoreDefine.MatchTypeToAddMove(matchType));
                m_onBattleAddType.Add(CoreDefine.MatchTypeToAddTime(matchType));
            }
        }

        /// <summary>
        /// Maps a configured colour that is not in play onto a colour in play that no other
        /// configured colour took yet (any colour in play once all are taken).
        /// </summary>
        public void ConfigTypeToOnBattleType(MatchType configType)
        {
            if (m_onMatchTypes.Count == 0)
            {
                return;
            }
            // Starts from every colour in play and removes the colours already targeted by earlier
            // mappings, one occurrence per mapping. Mapping the same configType again also
            // excludes its own previous target before that target is overwritten.
            List<MatchType> free = new List<MatchType>(m_onMatchTypes);
            foreach (KeyValuePair<MatchType, BlockType> item in m_panConfigToOnBattleType)
            {
                MatchType used = BlockInstanceDataManager.Instance.GetData((int)item.Value).MatchData.MatchType;
                free.Remove(used);
            }
            if (free.Count == 0)
            {
                // When every colour is taken, several configured colours may end up sharing one
                // target.
                free.AddRange(m_onMatchTypes);
            }
            MatchType target = free[Random.Range(0, free.Count)];

            // All five lookups are keyed by the configured colour and point at blocks of the same
            // target colour.
            m_panConfigToOnBattleType[configType] = (BlockType)CoreDefine.MatchTypeToBlockType(target);
            m_panConfigToAddType[configType] = CoreDefine.MatchTypeToAddMove(target);
            m_panConfigToBombType[configType] = CoreDefine.MatchTypeToBomb(target);
            m_panConfigToGiftType[configType] = CoreDefine.MatchTypeToGift(target);
            m_panConfigToShieldType[configType] = CoreDefine.MatchTypeToShield(target);
        }

        /// <summary>
        /// Every configured block id; collect blocks placed by the level count toward their quota.
        /// </summary>
        public void AddPreConfigBlock(int id)
        {
            // Only the released count is raised here; the on-board count is raised separately
            // through AddCollectBlock.
            if (CoreDefine.IsCollectBlock(id))
            {
                Increase(m_collectReleased, id);
            }
        }

        public void AddCollectBlock(CoreBlock block)
        {
            Increase(m_collectOnBoard, block.ID);
        }

        /// <summary>
        /// Decrements only a positive count, so removing a block that was never tracked leaves the
        /// counters unchanged.
        /// </summary>
        public void RemoveCollectBlock(CoreBlock block)
        {
            if (m_collectOnBoard.ContainsKey(block.ID) && m_collectOnBoard[block.ID] > 0)
            {
                m_collectOnBoard[block.ID]--;
            }
        }

        static void Increase(Dictionary<int, int> dic, int id)
        {
            if (!dic.ContainsKey(id))
            {
                dic.Add(id, 0);
            }
            dic[id]++;
        }

        /// <summary>
        /// A new block for a refill, standing at coord (above the board).
        /// </summary>
        public CoreBlock Spawn(Coordinate coord)
        {
            BlockInitArg arg = new BlockInitArg(m_pan);
            arg.Coord = coord;
            arg.Id = NextCollectBlock();
            // Zero from NextCollectBlock means no collect block is due, so a colour is rolled
            // instead.
            if (arg.Id == 0)
            {
                arg.Id = (int)NextColor();
            }
            CoreBlock block = new CoreBlock(arg);
            // A spawned collect block counts toward both limits at once, unlike a preplaced one.
            if (CoreDefine.IsCollectBlock(arg.Id))
            {
                Increase(m_collectReleased, arg.Id);
                Increase(m_collectOnBoard, arg.Id);
            }
            return block;
        }

        /// <summary>
        /// Returns the first entry, in the config's iteration order, whose total and on-board
        /// limits both have room; otherwise zero. Example with [5, 2]: released 3 and on board 2
        /// gives nothing, but once one block leaves the board, on board is 1 and the id is
        /// returned. Entries with fewer than two values or an unknown id are skipped.
        /// </summary>
        int NextCollectBlock()
        {
            LevelPanData config = m_pan.PanConfig;
            if (m_spawnMode == SpawnMode.LastBonus || config == null || config.CollectBlocks == null)
            {
                return 0;
            }
            foreach (KeyValuePair<int, List<int>> item in config.CollectBlocks)
            {
                if (item.Value.Count < 2 || BlockInstanceDataManager.Instance.GetData(item.Key) == null)
                {
                    continue;
                }
                int released = m_collectReleased.ContainsKey(item.Key) ? m_collectReleased[item.Key] : 0;
                int onBoard = m_collectOnBoard.ContainsKey(item.Key) ? m_collectOnBoard[item.Key] : 0;
                if (released < item.Value[0] && onBoard < item.Value[1])
                {
                    return item.Key;
                }
            }
            return 0;
        }

        BlockType NextColor()
        {
            if (m_onBattleTypes.Length == 0)
            {
                return BlockType.None;
            }
            // LastBonus ignores the weights: each colour in play is equally likely.
            if (m_spawnMode == SpawnMode.LastBonus)
            {
                return m_onBattleTypes[Random.Range(0, m_onBattleTypes.Length)];
            }
            // Random.Range with ints excludes the upper bound, so the roll runs from 0 to total -
            // 1. With weights 50, 30 and 20 and a roll of 65, the first weight leaves 15, which
            // falls under 30 and picks the second colour.
            int total = 0;
            for (int i = 0; i < m_weights.Count; i++)
            {
                total += m_weights[i];
            }
            int roll = Random.Range(0, total);
            for (int i = 0; i < m_weights.Count; i++)
            {
                if (roll < m_weights[i])
                {
                    return m_onBattleTypes[i];
                }
                roll -= m_weights[i];
            }
            return m_onBattleTypes[m_onBattleTypes.Length - 1];
        }
    }
}

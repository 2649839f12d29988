/*
 * Keeps the state of a match-three board: a grid of blocks, a parallel grid of floor (pan) blocks,
 * a fall chain for each cell, and a set of feature managers that each get a reference back to this
 * board. InitPan reads the level tables into the grids. It then changes the type of blocks that
 * already sit in a match and relocates until CheckValidMove finds a playable swap. A turn then
 * runs in order. AddMatchedUnit and CheckMatched collect match units into m_matchedUnits, and
 * PreEliminate turns them into eliminate units with their trigger areas. Eliminate damages or
 * removes what those units cover. Generate plans fall paths, spawns refills and moves blocks, and
 * EndFalling clears the falling state. Shared collections such as m_matchedUnits,
 * m_eliminateUnits, m_turnBlockDic and m_falledBlocks carry results from one step to the next, so
 * these calls depend on that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.Core
{
    public class CoreBlockPan
    {
        /// <summary>
        /// Block layer indexed [x, y]. Row 0 of every config table maps to y = PANHEIGHT - 1, so y
        /// grows upward. Empty cells hold null.
        /// </summary>
        private CoreBlock[,] m_blockArray;  //划格
        /// <summary>
        /// Floor layer with the same indexing. After InitPan every cell holds a CorePanBlock, so
        /// several readers dereference it without a null check. PanBlockChangeToType swaps the
        /// instance but never leaves the cell empty.
        /// </summary>
        private CorePanBlock[,] m_panBlockArray;
        /// <summary>
        /// Blocks removed during the current elimination pass, stored at the cell where they were.
        /// PreEliminate clears it, RecordEliminatedBlock fills it just before RemoveBlock, and
        /// GetFirstBoneCoordinate searches it.
        /// </summary>
        private CoreBlock[,] m_eliminatedBlockArray;

        /// <summary>
        /// Result of the last CheckValidMove. Slots 0 and 1 hold the pair that was found. In the
        /// three-block case, slot 2 holds the block to move and slot 3 holds the block it swaps
        /// with.
        /// </summary>
        private CoreBlock[] m_validMatchPair = new CoreBlock[4];

        
        /// <summary>
        /// Level layout: pan, block, buff, extra and transporter tables, special block counts,
        /// collect spots and bomb countdown.
        /// </summary>
        private LevelPanData m_panConfig;
        //部分manager 和 skillspawner
        private CoreSkillSpawner m_skillSpawn;
        /// <summary>
        /// Match units waiting to be eliminated. AddMatchedUnit merges overlapping ones, and
        /// PreEliminate reads them. CheckEliminateEnd reports unfinished while any remain.
        /// </summary>
        private System.Collections.Generic.List<CoreMatchListUnit> m_matchedUnits = new System.Collections.Generic.List<CoreMatchListUnit>();
        /// <summary>
        /// Maps each block that turned neighbours when eliminated to the new blocks it placed.
        /// CheckMatched rechecks its keys for matches and then clears it.
        /// </summary>
        private System.Collections.Generic.Dictionary<CoreBlock, System.Collections.Generic.List<CoreBlock>> m_turnBlockDic = new System.Collections.Generic.Dictionary<CoreBlock, System.Collections.Generic.List<CoreBlock>>();
        /// <summary>
        /// Output of PreEliminate, one unit per matched unit, in the same order. Eliminate consumes
        /// it.
        /// </summary>
        private System.Collections.Generic.List<CoreEliminateUnit> m_eliminateUnits = new System.Collections.Generic.List<CoreEliminateUnit>();
        /// <summary>
        /// Cells whose pan type is neither Empty nor Wall, listed column by column because
        /// InitPan's outer loop runs over x. Most searches and trigger shapes filter through this
        /// list.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> m_validCoords = new System.Collections.Generic.List<Coordinate>();
        /// <summary>
        /// Every grid coordinate, listed row by row from y = 0 (see InitAllCoords).
        /// </summary>
        private System.Collections.Generic.List<Coordinate> m_allCoords = new System.Collections.Generic.List<Coordinate>();
        
        /// <summary>
        /// Transporter entry cell to exit cell. Only indices with both ends configured are stored.
        /// </summary>
        private System.Collections.Generic.Dictionary<Coordinate, Coordinate> m_TransporterIOPair = new System.Collections.Generic.Dictionary<Coordinate, Coordinate>();
        /// <summary>
        /// Inverse of m_TransporterIOPair: exit cell to entry cell.
        /// </summary>
        private System.Collections.Generic.Dictionary<Coordinate, Coordinate> m_TransporterOIPair = new System.Collections.Generic.Dictionary<Coordinate, Coordinate>();

        /// <summary>
        /// Per-cell chain objects that CalculatePath asks for the next cell to climb to and for
        /// alternative directions when it backtracks.
        /// </summary>
        private CoreCoordChain[,] m_coordChain;
        /// <summary>
        /// Skill blocks that TurnPreturnBlockToPreExplode queues for explosion. That method does
        /// not clear the list.
        /// </summary>
        private System.Collections.Generic.List<CoreBlock> m_preTurnSkillList = new System.Collections.Generic.List<CoreBlock>();
        private System.Collections.Generic.List<WaitForExplodeBlock> m_comboBlockList = new System.Collections.Generic.List<WaitForExplodeBlock>();
        /// <summary>
        /// Multi-cell special blocks placed by TryLocateSpecialBlocks. CheckAfterRemove drops those
        /// that can be collected.
        /// </summary>
        private System.Collections.Generic.List<CoreSpecialBlock> m_specialBlocks = new System.Collections.Generic.List<CoreSpecialBlock>();
        /// <summary>
        /// Blocks spawned above the envelope during Generate, keyed by spawn cell. CanFallFrom
        /// refuses a second spawn at a cell listed here, and EndFalling clears it.
        /// </summary>
        private System.Collections.Generic.Dictionary<Coordinate, CoreBlock> m_generatedBlocks = new System.Collections.Generic.Dictionary<Coordinate, CoreBlock>();
        /// <summary>
        /// Each falling block mapped to the path it takes. Generate builds it, CalculatePath merges
        /// entries, and CheckMatched clears it.
        /// </summary>
        private System.Collections.Generic.Dictionary<CoreBlock, FallPath> m_falledBlocks = new System.Collections.Generic.Dictionary<CoreBlock, FallPath>();
        /// <summary>
        /// True only while CheckGenerate runs and during the collect-spot pass of Generate. In that
        /// state CalculatePath reports success at a spawn cell without spawning there.
        /// </summary>
        private bool m_searchOnly;
        private CoreInjectionManager m_injectionManager;
        private CoreBeltManager m_beltManager;
        private CorePanRollManager m_panRollManager;
        private CoreMoleManager m_moleManager;
        private CoreBatManager m_batManager;
        private CoreCrystalManager m_crystalManager;
        private CorePreExplodeManager m_preExpManager;
        private CoreEnergyManager m_energyManager;
        private CoreShieldManager m_shieldManager;
        private CoreAutoMoveManager m_autoMoveManager;
        private CoreJuiceManager m_juiceManager;

        /// <summary>
        /// Bomb blocks registered by OnBlockGenerated. CheckBomb counts each one down.
        /// </summary>
        private System.Collections.Generic.List<CoreBlock> m_bombBlocks = new System.Collections.Generic.List<CoreBlock>();

        /// <summary>
        /// Cells hit by square-shaped skill explosions during PreEliminate, with no duplicate
        /// entries.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> m_ExplodeSquareCoords = new System.Collections.Generic.List<Coordinate>();

        //spawner
        private CoreSpawner m_spawner;
        
        private CoreEnvelop m_envelop;
        private CoreRelocator m_relocator;

        /// <summary>
        /// Allocates each grid at PANWIDTH x PANHEIGHT and builds every manager with a reference to
        /// this board. The grids stay empty until Init or Reset calls InitPan.
        /// </summary>
        public CoreBlockPan(LevelPanData panConfig)
        {
            m_panConfig = panConfig;
            m_spawner = new CoreSpawner(this);
            m_blockArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_eliminatedBlockArray = new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_panBlockArray = new CorePanBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_coordChain = new CoreCoordChain[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];
            m_skillSpawn = new CoreSkillSpawner(this);
            m_envelop = new CoreEnvelop(this);

            m_moleManager = new CoreMoleManager(this);
            m_batManager = new CoreBatManager(this);
            m_crystalManager = new CoreCrystalManager(this);
            m_injectionManager = new CoreInjectionManager(this);
            m_preExpManager = new CorePreExplodeManager(this);
            m_beltManager = new CoreBeltManager(this);
            m_panRollManager = new CorePanRollManager(this);
            m_energyManager = new CoreEnergyManager(this);
            m_shieldManager = new CoreShieldManager(this);
            m_autoMoveManager = new CoreAutoMoveManager(this);
            m_juiceManager = new CoreJuiceManager(this);
            m_relocator = new CoreRelocator(this);
        }

        public CoreBlock[] ValidMatchPair
        {
            get { return m_validMatchPair; }
            set { m_validMatchPair = value; }
        }

        public System.Collections.Generic.List<WaitForExplodeBlock> ComboList
        {
            get { return m_comboBlockList; }
        }

        public System.Collections.Generic.List<CoreMatchListUnit> MatchedUnit
        {
            get { return m_matchedUnits; }
        }

        public CoreEnvelop Envelop
        {
            get { return m_envelop; }
        }

        public System.Collections.Generic.Dictionary<CoreBlock, System.Collections.Generic.List<CoreBlock>> TurnedBlockDic
        {
            get { return m_turnBlockDic; }
        }

        public CoreBlock[,] BlockArray
        {
            get
            {
                return m_blockArray;
            }
        }

        public CorePanBlock[,] PanBlockArray
        {
            get { return m_panBlockArray; }
        }

        /// <summary>
        /// Extra (belt) blocks are owned by the belt manager. This is a pass-through to its
        /// dictionary.
        /// </summary>
        public System.Collections.Generic.Dictionary<Coordinate, CoreBlockExtra> BlockExtraDic
        {
            get { return m_beltManager.BlockExtraDic; }
        }

        public System.Collections.Generic.List<CoreBlock> BombBlocks
        {
            get { return m_bombBlocks; }
        }

        public CoreSkillSpawner SkillSpawner
        {
            get { return m_skillSpawn; }
        }

        public System.Collections.Generic.List<CoreBlock> PreTurnSkillList
        {
            get { return m_preTurnSkillList; }
        }

        public System.Collections.Generic.List<CoreSpecialBlock> SpecialBlocks
        {
            get { return m_specialBlocks; }
        }

        public System.Collections.Generic.Dictionary<CoreBlock, FallPath> FalledBlocks
        {
            get { return m_falledBlocks; }
        }

        public System.Collections.Generic.List<Coordinate> ExplodeSquareCoords
        {
            get { return m_ExplodeSquareCoords; }
        }

        public System.Collections.Generic.List<CoreBlock> BeltMovedBlocks
        {
            get { return m_beltManager.BeltMovedBlocks; }
        }

        public System.Collections.Generic.Dictionary<Coordinate, CoreBlock> GeneratedBlocks
        {
            get { return m_generatedBlocks; }
        }

        public CoreCoordChain[,] CoordChain
        {
            get { return m_coordChain; }
        }

        public CorePreExplodeManager ExplodeManager
        {
            get { return m_preExpManager; }
        }

        public CoreCrystalManager CrystalManager
        {
            get { return m_crystalManager; }
        }

        public CoreMoleManager MoleManager
        {
            get { return m_moleManager; }
        }

        public CoreBatManager BatManager
        {
            get { return m_batManager; }
        }

        public CoreBeltManager BeltManager
        {
            get { return m_beltManager; }
        }

        public CorePanRollManager PanRollManager
        {
            get { return m_panRollManager; }
        }

        public CoreEnergyManager EnergyManager
        {
            get { return m_energyManager; }
        }

        public CoreShieldManager ShieldManager
        {
            get { return m_shieldManager; }
        }

        public CoreAutoMoveManager AutoMoveManager
        {
            get { return m_autoMoveManager; }
        }

        public CoreInjectionManager InjectManager
        {
            get { return m_injectionManager; }
        }

        public LevelPanData PanConfig
        {
            get { return m_panConfig; }
        }

        /// <summary>
        /// Block types the spawner currently uses for random colours. InitPan and the random
        /// trigger shapes draw from this array.
        /// </summary>
        public BlockType[] OnBattleTypes
        {
            get { return m_spawner.OnBattleTypes; }
        }

        public System.Collections.Generic.List<MatchType> OnMatchTypes
        {
            get { return m_spawner.OnMatchTypes; }
        }

        public System.Collections.Generic.List<Coordinate> ValidCoords
        {
            get { return m_validCoords; }
        }

        public System.Collections.Generic.List<Coordinate> AllCoords
        {
            get { return m_allCoords; }
        }

        public System.Collections.Generic.List<BlockType> OnBattleAddType
        {
            get { return m_spawner.OnBattleAddType; }
        }

        public CoreSpawner Spawner
        {
            get { return m_spawner; }
        }

        public System.Collections.Generic.List<CoreEliminateUnit> EliminateUnits
        {
            get { return m_eliminateUnits; }
        }

        /// <summary>
        /// No bounds check is made, so coord must lie inside the grid. Callers check
        /// ValidCoordinate or go through m_validCoords first.
        /// </summary>
        public CoreBlock this[Coordinate coord]
        {
            get { return m_blockArray[coord.x, coord.y]; }
            set { m_blockArray[coord.x, coord.y] = value; }
        }

        #region public method

        /// <summary>
        /// InitPan must run first because InitSpecialBlocks reads the pan grid it builds. The
        /// envelope is set up last.
        /// </summary>
        public void Init()
        {
            InitPan();
            InitSpecialBlocks();
            m_envelop.Init();
        }

        /// <summary>
        /// Empties every collection and resets each listed manager, then rebuilds the grids and
        /// special blocks. m_envelop is not re-initialised here.
        /// </summary>
        public void Reset()
        {

            m_matchedUnits.Clear();
            m_eliminateUnits.Clear();
            m_turnBlockDic.Clear();
            m_falledBlocks.Clear();
            m_generatedBlocks.Clear();

            m_preTurnSkillList.Clear();
            m_specialBlocks.Clear();

            m_skillSpawn.Reset();

            // InitPan and InitAllCoords append to these lists, so they must be emptied before
            // rebuilding or every coordinate would appear twice.
            m_validCoords.Clear();
            m_allCoords.Clear();

            m_TransporterIOPair.Clear();
            m_TransporterOIPair.Clear();

            m_bombBlocks.Clear();
            m_comboBlockList.Clear();

            m_spawner.Reset();
            m_moleManager.Reset();
            m_batManager.Reset();
            m_crystalManager.Reset();
            m_preExpManager.Reset();

            m_injectionManager.Reset();
            m_beltManager.Reset();
            m_panRollManager.Reset();
            m_energyManager.Reset();
            m_shieldManager.Reset();
            m_juiceManager.Reset();
            m_relocator.Reset();
            // Rebuilds from the same m_panConfig, so cells whose config is 0 get fresh random
            // colours.
            InitPan();
            InitSpecialBlocks();
        }

        #endregion
        #region init & reset process

        /// <summary>
        /// Builds both grids from the level tables and pairs transporters. It then normalises
        /// colours, breaks ready-made matches and relocates until a move exists. Config rows are
        /// read as [PANHEIGHT - 1 - j][i], so the first row in a table is the top of the board.
        /// </summary>
        private void InitPan()
        {
            // Cells whose colour was chosen at random (config value 0). These get re-rolled
            // afterwards so the starting board does not depend on chance matches.
            System.Collections.Generic.List<Coordinate> ambigousCoords = new System.Collections.Generic.List<Coordinate>();

            System.Collections.Generic.List<System.Collections.Generic.List<int>> blockConfig = m_panConfig.BlockConfig;
            System.Collections.Generic.List<System.Collections.Generic.List<int>> buffConfig = m_panConfig.BuffConfig;

            // Transporter index mapped to {entry, exit}. Coordinate.Default marks an end that has
            // not been seen yet.
            System.Collections.Generic.Dictionary<int, Coordinate[]> transporterIndex = new System.Collections.Generic.Dictionary<int, Coordinate[]>();

            // Appends every coordinate once. Reset has already cleared the list.
            InitAllCoords();

            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate coord = new Coordinate(i, j);

                    m_blockArray[i, j] = null;
                    m_panBlockArray[i, j] = null;
                    //逆序
                    int panMix = m_panConfig.PanConfig[CoreDefine.PANHEIGHT - 1 - j][i];
                    // The transporter table is optional. When it is missing or empty, every cell
                    // gets TransporterType.None.
                    System.Collections.Generic.List<System.Collections.Generic.List<int>> transporterConfig = m_panConfig.TransporterConfig;
                    int transporterMix = (int)TransporterType.None;
                    if (transporterConfig != null && transporterConfig.Count > 0)
                    {
                        transporterMix = transporterConfig[CoreDefine.PANHEIGHT - 1 - j][i];
                    }

                    CorePanBlock panBlock = new CorePanBlock(panMix, transporterMix, coord);
                    m_panBlockArray[i, j] = panBlock;

                    // Each cell gets a chain here, but the chains are initialised only after the
                    // whole pan grid exists.
                    CoreCoordChain cooordChain = new CoreCoordChain(this, coord);
                    m_coordChain[i, j] = cooordChain;

                    // Empty and Wall cells get no block and are left out of m_validCoords.
                    if (panBlock.Type == PanBlockType.Empty || panBlock.Type == PanBlockType.Wall)
                    {

                    }
                    else if (panBlock.Type == PanBlockType.SpaceEmpty || panBlock.Type == PanBlockType.Spacex1
                        || panBlock.Type == PanBlockType.Spacex2)
                    {
                        // Space pan types count as playable cells but start without a block.
                        m_validCoords.Add(coord);
                    }
                    else
                    {
                        // Any other pan type is playable and gets a block from the block and buff
                        // tables.
                        m_validCoords.Add(coord);

                        // A missing block or buff table is treated as all zeros, so every such
                        // cell gets a random colour and no buff.
                        int blockMix = (blockConfig == null) ? 0 : blockConfig[CoreDefine.PANHEIGHT - 1 - j][i];
                        //buff + block
                        int buffMix = (buffConfig == null) ? 0 : buffConfig[CoreDefine.PANHEIGHT - 1 - j][i];

                        BlockInitArg arg = new BlockInitArg(this);
                        arg.Coord = new Coordinate(i, j);

                        // Zero means random: any on-battle type is picked, and the cell is
                        // remembered so ChangeUniqueType can revisit it.
                        if (blockMix == 0)
                        {
                            BlockType[] types = this.OnBattleTypes;
                            int index = UnityEngine.Random.Range(0, types.Length);
                            arg.Id = (int)types[index];
                            //ambigous
                            ambigousCoords.Add(new Coordinate(i, j));
                        }
                        else
                        {
                            arg.Id = blockMix;
                        }

                        arg.BuffID = buffMix;

                        //make block
                        CoreBlock block = new CoreBlock(arg);
                        // Registered with the managers as an Init spawn before it is placed into
                        // the grid.
                        OnBlockGenerated(block, BlockGenerateFromType.Init);
                        this.PlaceBlock(block, arg.Coord);

                        // A nonzero extra value puts a belt item on this cell. The belt manager
                        // sorts these once the loop ends.
                        int eliminateMix = m_panConfig.ExtraBlocks[CoreDefine.PANHEIGHT - 1 - j][i];
                        if (eliminateMix != 0)
                        {
                            CoreBlockExtra blockExt = new CoreBlockExtra(this, eliminateMix, coord);
                            m_beltManager.AddBeltBlock(blockExt);
                        }

                        // Every block cell reports its configured value to the spawner, including
                        // zeros for random cells.
                        m_spawner.AddPreConfigBlock(blockMix);
                    }

                    // Collect both ends of each transporter index. A second entry or exit with the
                    // same index logs an error and overwrites the first.
                    if (CoreDefine.IsTransporter(panBlock.TransporterType))
                    {
                        int index = panBlock.TransporterData.Index;

                        if (!transporterIndex.ContainsKey(index))
                        {
                            transporterIndex.Add(index, new Coordinate[] { Coordinate.Default, Coordinate.Default });
                        }

                        if (CoreDefine.IsTransporterIn(panBlock.TransporterType))
                        {
                            if (transporterIndex[index][0] != Coordinate.Default)
                            {
                                Debug.LogError("Place TransporterIn Error ");
                            }
                            transporterIndex[index][0] = coord;
                        }
                        else if (CoreDefine.IsTransporterOut(panBlock.TransporterType))
                        {
                            if (transporterIndex[index][1] != Coordinate.Default)
                            {
                                Debug.LogError("Place TransporterOut Error");
                            }
                            transporterIndex[index][1] = coord;
                        }
                    }

                    if (CoreDefine.IsPanRoll(panBlock.ID))
                    {
                        m_panRollManager.AddRollBlock(panBlock);
                    }
                }
            }

            // Only complete pairs are registered, in both directions. An index with a missing end
            // is dropped silently.
            foreach (KeyValuePair<int, Coordinate[]> item in transporterIndex)
            {
                if (item.Value[0] != Coordinate.Default && item.Value[1] != Coordinate.Default)
                {
                    m_TransporterIOPair.Add(item.Value[0], item.Value[1]);
                    m_TransporterOIPair.Add(item.Value[1], item.Value[0]);
                }
            }

            //reset all pile's chain
            foreach (CoreCoordChain chain in m_coordChain)
            {
                // Chains are initialised only now, once every cell has its pan block and chain
                // object.
                chain.Init();
            }

            // Random cells are revisited in the order they were recorded, and each gets a type
            // chosen by ChangeUniqueType.
            for (int i = 0; i < ambigousCoords.Count; i++)
            {
                Coordinate coord = ambigousCoords[i];
                if (this[coord] == null)
                {
                    PelviRio.GameDebug.Log("This is an empty Block");
                    continue;
                }
                //更改快要匹配的方块
                this[coord].ChangeUniqueType();
            }

            // Remaps configured colours that are not in play to on-battle colours, keeping each
            // block's kind.
            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                CoreBlock block = this[coord];
                if (block != null)
                {
                    this.AdjustTheConfigColor(block);
                }
            }

            // Crystals are handled after colour adjustment, so they see final block types.
            m_crystalManager.HandlerAllCrystal();

            //sort bet candidate block 
            m_beltManager.SortBeltBlock();

            // Roll blocks were registered during the loop. Init runs once they are all known.
            m_panRollManager.Init();

            // Pass that walks every playable block and calls ChangeUniqueType on any block that
            // currently forms a line of three or more. It runs once now and again after every
            // relocation.
            PelviRio.Callback handler = new PelviRio.Callback(() =>
            {
                for (int i = 0; i < m_validCoords.Count; i++)
                {
                    Coordinate coord = m_validCoords[i];
                    if (this[coord] == null)
                    {
                        continue;
                    }
                    CoreMatchListUnit unit = this.CheckMatchSingle(coord);
                    if (unit.Method != MatchMethod.None)
                    {
                        //change
                        this[coord].ChangeUniqueType();
                    }
                }
            });

            handler.Invoke();

            // Keeps relocating while CheckValidMove finds no playable swap. After the sixth
            // relocation count reaches 6, which is more than 5, so the loop logs an error and
            // keeps the last board.
            int count = 0;
            while (!this.CheckValidMove())
            {
                //relocate
                this.Relocate();
                this.ApplyRelocateArray();
                handler.Invoke();
                count++;
                if (count > 5)
                {
                    //too much times
                    Debug.LogError("relocate too much times but still fail");
                    break;
                }
            }

        }

        /// <summary>
        /// Row-major order: (0,0), (1,0), ... (PANWIDTH-1,0), (0,1), and so on. Loops over
        /// m_allCoords therefore run bottom row first.
        /// </summary>
        private void InitAllCoords()
        {
            for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate coord = new Coordinate(i, j);
                    m_allCoords.Add(coord);
                }
            }
        }

        /// <summary>
        /// Brings a configured block onto a colour that is in play. If its match type is not in
        /// OnMatchTypes, the spawner's tables map that colour to a substitute, and the block
        /// becomes the same kind (normal, non-five skill, add, bomb, gift, shield) in the
        /// substitute colour. For a skill, the substitute ID gives the colour, and NormalToSkill
        /// combines it with the block's original explode method.
        /// </summary>
        private void AdjustTheConfigColor(CoreBlock block)
        {
            int Type = block.ID;

            if (CoreDefine.IsMatchable(Type) && !CoreDefine.IsCrystal(Type) && !CoreDefine.IsCrystal(Type))
            {
                MatchType mType = BlockInstanceDataManager.Instance.GetData(Type).MatchData.MatchType;

                if (!OnMatchTypes.Contains(mType))
                {
                    // The colour mapping is created on first use and reused for later blocks of
                    // the same configured colour.
                    if (!m_spawner.PanConfigToOnBattleType.ContainsKey(mType))
                    {
                        m_spawner.ConfigTypeToOnBattleType(mType);
                    }

                    if (CoreDefine.IsNormal(Type))
                    {
                        Type = (int)m_spawner.PanConfigToOnBattleType[mType];
                    }
                    else if (CoreDefine.IsSkillAndNotFive(Type))
                    {
                        int onBattleID = (int)m_spawner.PanConfigToOnBattleType[mType];
                        FindBlockMethods findType = BlockInstanceDataManager.Instance.GetData(Type).ExplodeData.ExplodeType;

                        MatchType tempMatchType = BlockInstanceDataManager.Instance.GetData(onBattleID).MatchData.MatchType;
                        Type = (int)CoreDefine.NormalToSkill(tempMatchType, findType);
                    }
                    else if (CoreDefine.IsAdd(Type))
                    {
                        Type = (int)m_spawner.PanConfigToAddType[mType];
                    }
                    else if (CoreDefine.IsBomb(Type))
                    {
                        Type = (int)m_spawner.PanConfigToBombType[mType];
                    }
                    else if (CoreDefine.IsGift(Type))
                    {
                        Type = (int)m_spawner.PanConfigToGiftType[mType];
                    }
                    else if (CoreDefine.IsShield(Type))
                    {
                        Type = (int)m_spawner.PanConfigToShieldType[mType];
                    }
                }
            }

            // Blocks are only rebuilt when the ID actually changes. A shield is unregistered
            // before the type change and registered again after it.
            if (Type != block.ID)
            {
                if (CoreDefine.IsShield(Type))
                {
                    this.ShieldManager.RemoveShield(block);
                }
                BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(Type);
                block.ChangeToType(data);
                
                if (CoreDefine.IsShield(Type))
                {
                    this.ShieldManager.AddShield(block);
                }
            }
        }

        /// <summary>
        /// Expands the level's special-block counts into one object per block, then places them all
        /// on jam pan cells. Each key is expanded into a run of its own, which
        /// TryLocateSpecialBlocks relies on when it counts consecutive blocks of the same type.
        /// </summary>
        private void InitSpecialBlocks()
        {
            System.Collections.Generic.List<CoreSpecialBlock> specialArray = new System.Collections.Generic.List<CoreSpecialBlock>();
            foreach (KeyValuePair<int, int> item in m_panConfig.SpecialBlocks)
            {
                for (int i = 0; i < item.Value; i++)
                {
                    CoreSpecialBlock block = new CoreSpecialBlock(this, (BlockSpecialType)item.Key);
                    specialArray.Add(block);
                }
            }

            // With no special blocks configured, no placement is tried and m_specialBlocks stays
            // empty.
            if (specialArray.Count != 0)
            {
                bool success = this.TryLocateSpecialBlocks(specialArray, 0, specialArray.Count);
                if (!success)
                {
                    Debug.LogWarning("Can't locate the special block");
                }
            }
        }

        #endregion


        #region generate skill block
        #region host mode
        /// <summary>
        /// Turns the block at coord into a random four-type variant of its colour and queues it to
        /// explode through the pre-explode manager. An empty cell only logs an error.
        /// </summary>
        public void TurnToLastBonusSkill(Coordinate coord)
        {
            CoreBlock block = this[coord];
            if (block == null)
            {
                Debug.LogError("Change block should exist !");
                return;
            }
            System.Collections.Generic.List<BlockType> typeList = CoreDefine.NormalToFour(block.ID);

            int index = UnityEngine.Random.Range(0, typeList.Count);
            int ID = (int)typeList[index];

            block.ChangeToType(ID, 0);
            WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block, block.Data.ExplodeData);
            this.ExplodeManager.AddWaitForExplodeBlock(waitBlock);
        }
        #endregion
        #region  test mode 
       
        /// <summary>
        /// Picks a random on-battle type whose colour would not complete a line of three at coord.
        /// Each rejected type is removed before the next draw. If every type would match, the loop
        /// ends on the last type tried even though it matches. An empty type list logs and returns
        /// 0.
        /// </summary>
        public int GetUniqueType(Coordinate coord)
        {
            System.Collections.Generic.List<BlockType> List = new System.Collections.Generic.List<BlockType>(this.OnBattleTypes);

            //remove the pair  which can match by 2

            int index = 0;
            int result = 0;
            MatchType mtype = MatchType.None;
            do
            {
                if (List.Count == 0)
                {
                    Debug.Log("Error to Change Unique Type Error");
                    break;
                }

                if (result != 0)
                {
                    List.Remove((BlockType)result);
                    if (List.Count == 0)
                    {
                        break;
                    }
                }
                index = UnityEngine.Random.Range(0, List.Count);
                result = (int)List[index];
                mtype = BlockInstanceDataManager.Instance.GetData(result).MatchData.MatchType;

            } while (CheckCanMatchSingle(coord, mtype));

            return result;
        }
        #endregion

        /// <summary>
        /// Changes type and registers the new kind with its manager. The previous kind's manager is
        /// not told here.
        /// </summary>
        public void BlockChangeToType(CoreBlock block, int id, int buffid, BlockGenerateFromType fromType)
        {
            block.ChangeToType(id, buffid);
            this.OnBlockGenerated(block, fromType);
        }

        /// <summary>
        /// Same as the ID overload, but takes prepared instance data.
        /// </summary>
        public void BlockChangeToType(CoreBlock block, BlockInstanceData data, BlockGenerateFromType fromType)
        {
            block.ChangeToType(data);
            this.OnBlockGenerated(block, fromType);
        }

        /// <summary>
        /// Replaces the floor block with a new instance of id at the same cell. The transporter
        /// type is kept, so transporter pairs stay valid.
        /// </summary>
        public void PanBlockChangeToType(CorePanBlock panBlock, int id)
        {
            Coordinate coord = panBlock.Coord;
            TransporterType type = panBlock.TransporterType;
            this.RemovePanBlock(panBlock);
            CorePanBlock addBlock = new CorePanBlock(id, (int)type, coord);
            this.PlacePanBlock(addBlock, coord);
        }

        /// <summary>
        /// Creates a block from arg, places it at arg.Coord and registers it as a Spawn.
        /// </summary>
        public void GenerateBlock(BlockInitArg arg, bool isSpawn)
        {
            CoreBlock block = new CoreBlock(arg);
            this.PlaceBlock(block, arg.Coord);
            this.OnBlockGenerated(block, BlockGenerateFromType.Spawn);
        }

        /// <summary>
        /// Routes a new block to the one manager its ID belongs to. The else-if order decides the
        /// manager when an ID matches more than one test. Bombs take their countdown from the level
        /// config. Collect blocks are only handed to the spawner when they did not come from Spawn.
        /// </summary>
        public void OnBlockGenerated(CoreBlock block, BlockGenerateFromType fromType)
        {
            if (CoreDefine.IsMole(block.ID))
            {
                bool isFly = (fromType == BlockGenerateFromType.CharacterThrow);
                m_moleManager.AddMole(block, isFly);
            }
            else if (CoreDefine.IsBat(block.ID))
            {
                m_batManager.AddBat(block);
            }
            else if (CoreDefine.IsCrystal(block.ID))
            {
                m_crystalManager.AddCrystal(block);
            }
            else if (CoreDefine.IsBomb(block.ID))
            {
                block.Data.TurnData.LifeCD = m_panConfig.BombCD;
                m_bombBlocks.Add(block);
            }
            else if (CoreDefine.IsInjection(block.ID))
            {
                bool isFly = (fromType == BlockGenerateFromType.CharacterThrow);
                m_injectionManager.AddInjection(block, isFly);
            }
            else if (CoreDefine.IsCollectBlock(block.ID) && fromType != BlockGenerateFromType.Spawn)
            {
                m_spawner.AddCollectBlock(block);
            }
            else if (CoreDefine.IsEnergy(block.ID))
            {
                m_energyManager.AddEnergyBlock(block);
            }
            else if (CoreDefine.IsShield(block.ID))
            {
                m_shieldManager.AddShield(block);
            }
        }
        #endregion
        #region pan operation method

        /// <summary>
        /// The source coordinate is saved first because PlaceBlock updates from.Coord.
        /// </summary>
        public void SwitchTwoBlock(CoreBlock from, CoreBlock to)
        {
            Coordinate fromCoord = from.Coord;
            this.PlaceBlock(from, to.Coord);
            this.PlaceBlock(to, fromCoord);
        }

        public bool IsTransporterOutCoord(Coordinate coord)
        {
            return m_TransporterOIPair.ContainsKey(coord);
        }

        public bool IsTransporterInCoord(Coordinate coord)
        {
            return m_TransporterIOPair.ContainsKey(coord);
        }

        /// <summary>
        /// Returns the other end of a transporter from either side. A cell that is neither end logs
        /// an error and yields Coordinate.Default.
        /// </summary>
        public Coordinate GetTransportedCoord(Coordinate coord)
        {
            if (m_TransporterIOPair.ContainsKey(coord))
            {
                return m_TransporterIOPair[coord];
            }
            else if (m_TransporterOIPair.ContainsKey(coord))
            {
                return m_TransporterOIPair[coord];
            }
            Debug.LogError("Error , Not A Transporter coord");
            return Coordinate.Default;
        }

        /// <summary>
        /// Clears the block's recorded cell if the block is anywhere in the grid, then places it at
        /// coord. A block taken out of the grid earlier, like the collect blocks in Generate, is
        /// placed without clearing anything.
        /// </summary>
        public void MoveBlock(CoreBlock block, Coordinate coord)
        {
            foreach (CoreBlock item in m_blockArray)
            {
                if (item == block)
                {
                    this.RemoveBlock(block);
                }
            }
            this.PlaceBlock(block, coord);
        }

        /// <summary>
        /// Writes the cell and updates the block's own coordinate. The block's previous cell is
        /// left untouched, so callers clear it when needed. Passing null empties the cell.
        /// </summary>
        public void PlaceBlock(CoreBlock block, Coordinate coord)
        {
            m_blockArray[coord.x, coord.y] = block;
            if (block != null)
            {
                block.PlaceBlock(coord);
            }
        }

        public void PlacePanBlock(CorePanBlock block, Coordinate coord)
        {
            m_panBlockArray[coord.x, coord.y] = block;
            if (block != null)
            {
                block.PlacePanBlock(coord);
            }
        }

        /// <summary>
        /// Clears the cell at the block's recorded coordinate. The block keeps that coordinate.
        /// </summary>
        public void RemoveBlock(CoreBlock block)
        {
            if (block != null)
            {
                m_blockArray[block.Coord.x, block.Coord.y] = null;
            }
        }

        public void RemovePanBlock(CorePanBlock block)
        {
            if (block != null)
            {
                m_panBlockArray[block.Coord.x, block.Coord.y] = null;
            }
        }

        /// <summary>
        /// Copies whatever currently sits at coord into the eliminated snapshot. It must run before
        /// RemoveBlock, or the snapshot would record null.
        /// </summary>
        public void RecordEliminatedBlock(Coordinate coord)
        {
            if (CoreUtility.ValidCoordinate(coord))
            {
                m_eliminatedBlockArray[coord.x, coord.y] = m_blockArray[coord.x, coord.y];
            }
            else
            {
                Debug.LogError("coord is out of range");
            }
        }

        public void ClearEliminatedBlockArray()
        {
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];

                m_eliminatedBlockArray[coord.x, coord.y] = null;
            }
        }

        #endregion

        /// <summary>
        /// Counts blocks anywhere on the grid whose ID satisfies predicate. Empty cells are
        /// skipped.
        /// </summary>
        public int GetParticularBlockCount(System.Predicate<int> predicate)
        {
            int count = 0;
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate pair = m_allCoords[i];
                CoreBlock block = this[pair];
                if (block != null)
                {
                    if (predicate(block.ID))
                    {
                        count++;
                    }

                }
            }
            return count;
        }

        #region Reployment Methods

        /// <summary>
        /// The relocator writes its shuffle into RelocateArray. Nothing on the board changes until
        /// ApplyRelocateArray.
        /// </summary>
        public bool Relocate()
        {
            return m_relocator.Perform();
        }

        public CoreBlock GetRelocatedBlock(Coordinate coord)
        {
            return m_relocator.RelocateArray[coord.x, coord.y];
        }

        /// <summary>
        /// Copies every non-null relocated block into its new cell, then clears the staging array.
        /// Cells that are null in the staging array keep their current block.
        /// </summary>
        public void ApplyRelocateArray()
        {
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];
                CoreBlock block = m_relocator.RelocateArray[coord.x, coord.y];
                if (block != null)
                {
                    this.PlaceBlock(block, coord);
                }
            }
            m_relocator.ClearArray();
        }

        #endregion

        #region LB Mode Reward Methods

        /// <summary>
        /// Picks count distinct random cells holding normal blocks. When there are no more than
        /// count such cells, the full list is returned as is. Zero or negative count returns an
        /// empty list.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> GetLBRewardBaseMove(int count)
        {
            System.Collections.Generic.List<Coordinate> all = this.GetAllNormalBlockCoords();
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();
            if (all.Count <= count)
            {
                coords = all;
            }
            else
            {
                while (coords.Count < count)
                {
                    int index = UnityEngine.Random.Range(0, all.Count);
                    coords.Add(all[index]);
                    all.RemoveAt(index);
                    if (all.Count == 0)
                    {
                        break;
                    }
                }
            }
            return coords;
        }

        /// <summary>
        /// One reward per started five units of time: time 12 gives CeilToInt(2.4) = 3 cells.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> GetLBRewardBaseTime(float time)
        {
            int count = Mathf.CeilToInt(time / 5);
            return this.GetLBRewardBaseMove(count);
        }

        #endregion




        #region helper methods

        /// <summary>
        /// Playable means inside the grid, with a floor block that is neither Empty nor Wall. This
        /// does not depend on m_validCoords.
        /// </summary>
        public bool IsValidCoord(Coordinate coord)
        {
            bool result = false;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                if (panBlock != null && panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Wall)
                {
                    result = true;
                }
            }
            return result;
        }


        /// <summary>
        /// obstacle special include belt
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        private bool IsObstacleCoord(Coordinate coord)
        {
            // Only cells inside the envelope can count. An obstacle is either a block or a floor
            // block that reports IsObstacle.
            bool result = false;
            if (this.InEnvelop(coord))
            {
                CoreBlock block = this[coord];
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];

                result = (block != null && block.IsObstacle() || (panBlock != null && panBlock.IsObstacle()));
            }

            return result;
        }

        private bool IsNormalBlockCoord(Coordinate coord)
        {
            CoreBlock block = this[coord];
            // A missing block counts as not normal.
            return block == null ? false : CoreDefine.IsNormal(block.ID);
        }

        private bool IsNormalPanBlockCoord(Coordinate coord)
        {
            CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
            // True only for the plain Normal floor type.
            return panBlock == null ? false : panBlock.Type == PanBlockType.Normal;

        }

        private bool IsBlockCoord(Coordinate coord)
        {
            CoreBlock block = m_blockArray[coord.x, coord.y];
            return block != null;
        }

        private bool IsNormalSkillNoBuffCoord(Coordinate coord)
        {
            CoreBlock block = m_blockArray[coord.x, coord.y];
            // Normal colour blocks or non-five skills that carry no buff.
            bool result = block != null && (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID)) && !block.IsBuffEffected;

            return result;
        }

        /// <summary>
        /// Keeps the coordinates of inputCoords that pass predicate, in input order. The input list
        /// is not modified.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> GetCoordsGeneral(System.Collections.Generic.List<Coordinate> inputCoords, System.Predicate<Coordinate> predicate)
        {
            System.Collections.Generic.List<Coordinate> result = new System.Collections.Generic.List<Coordinate>();
            for (int i = 0; i < inputCoords.Count; i++)
            {
                Coordinate coord = inputCoords[i];

                if (predicate(coord))
                {
                    result.Add(coord);
                }
            }
            return result;
        }

        #endregion

        #region side

        /// <summary>
        /// only from valid coords
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<Coordinate> GetAllNormalBlockCoords()
        {
            // Restricted to m_validCoords, so Empty and Wall cells are never returned.
            return GetCoordsGeneral(m_validCoords, this.IsNormalBlockCoord);
        }

        /// <summary>
        /// from all coords
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<Coordinate> GetAllNormalPanCoords()
        {
            // Scans every coordinate, since floor blocks exist outside the playable area too.
            return GetCoordsGeneral(m_allCoords, this.IsNormalPanBlockCoord);
        }

        public System.Collections.Generic.List<Coordinate> GetAllBlockCoordinates()
        {
            return GetCoordsGeneral(m_allCoords, this.IsBlockCoord);
        }


        /// <summary>
        /// obstacle + belt
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<Coordinate> GetAllObstacleCoords()
        {
            // Scanned over playable cells. IsObstacleCoord adds its own envelope check.
            return GetCoordsGeneral(m_validCoords, this.IsObstacleCoord);
        }

        public System.Collections.Generic.List<Coordinate> GetAllNormalSkillNoBuffCoords()
        {
            return GetCoordsGeneral(m_validCoords, this.IsNormalSkillNoBuffCoord);
        }

        public System.Collections.Generic.List<Coordinate> GetAllBuffableCoords()
        {
            // Playable cells where CanPlaceBuff accepts a new buff.
            return GetCoordsGeneral(m_validCoords, this.CanPlaceBuff);
        }

        public System.Collections.Generic.List<Coordinate> GetAllBlockableCoords(bool shouldFindAll)
        {
            // shouldFindAll returns a copy of every playable cell. Otherwise only cells whose
            // block passes CanPlaceBlock are returned.
            System.Collections.Generic.List<Coordinate> result = null;
            if (shouldFindAll)
            {
                result = new System.Collections.Generic.List<Coordinate>(m_validCoords);
            }
            else
            {
                result = GetCoordsGeneral(m_validCoords, this.CanPlaceBlock);
            }

            return result;
        }

        public System.Collections.Generic.List<Coordinate> GetAllPanBlockableCoords(bool shouldFindAll)
        {
            // shouldFindAll returns every playable cell. Otherwise only Normal floor cells inside
            // the envelope are returned.
            System.Collections.Generic.List<Coordinate> result = null;
            if (shouldFindAll)
            {
                result = new System.Collections.Generic.List<Coordinate>(m_validCoords);
            }
            else
            {
                result = GetCoordsGeneral(m_validCoords, this.CanPlacePanBlock);
            }

            return result;
        }


        #endregion

        #region coords of target


        //which panlayer , only make sense when method is about panlayer
        public PanLayer GetPanlayer(int id)
        {
            // The first category that matches decides the layer, so an ID that passes several
            // tests takes the earliest one. Unknown IDs give PanLayer.None.
            if (CoreDefine.IsBlock(id))
            {
                return PanLayer.Block;
            }
            else if (CoreDefine.IsPanBlock(id))
            {
                return PanLayer.PanBlock;
            }
            else if (CoreDefine.IsBuff(id))
            {
                return PanLayer.Buff;
            }
            else if (CoreDefine.IsBelt(id))
            {
                return PanLayer.Extra;
            }
            else if (CoreDefine.IsSpecial(id))
            {
                return PanLayer.Special;
            }
            return PanLayer.None;
        }

        /// <summary>
        /// Filters list down to cells where the layer of priorID holds that exact ID. Jam floors
        /// match any jam ID, any extra (belt) item matches the Extra layer, and any covering
        /// special block matches the Special layer. A zero priorID yields an empty list, and cells
        /// outside the grid are skipped.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> GetPriorCoords(System.Collections.Generic.List<Coordinate> list, int priorID)
        {
            System.Collections.Generic.List<Coordinate> result = new System.Collections.Generic.List<Coordinate>();
            if (priorID != 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Coordinate coord = list[i];
                    if (CoreUtility.ValidCoordinate(coord))
                    {
                        CoreBlock targetBlock = this[coord];
                        CorePanBlock targetPanBlock = m_panBlockArray[coord.x, coord.y];

                        PanLayer panlayer = this.GetPanlayer(priorID);

                        if (panlayer == PanLayer.Block && targetBlock != null)
                        {
                            if (priorID == targetBlock.ID)
                            {
                                result.Add(coord);
                            }
                        }
                        else if (panlayer == PanLayer.Buff && targetBlock != null)
                        {
                            if (priorID == targetBlock.BuffData.Id)
                            {
                                result.Add(coord);
                            }
                        }
                        else if (panlayer == PanLayer.PanBlock && targetPanBlock != null)
                        {
                            if (CoreDefine.IsJam(priorID) && CoreDefine.IsJam(targetPanBlock.ID))
                            {
                                result.Add(coord);
                            }
                            else if (priorID == targetPanBlock.ID)
                            {
                                result.Add(coord);
                            }

                        }
                        else if (panlayer == PanLayer.Extra)
                        {
                            if (m_beltManager.BlockExtraDic.ContainsKey(coord))
                            {
                                result.Add(coord);
                            }
                        }
                        else if (panlayer == PanLayer.Special)
                        {
                            for (int j = 0; j < m_specialBlocks.Count; j++)
                            {
                                if (m_specialBlocks[j].CoverCoords.Contains(coord))
                                {
                                    result.Add(coord);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// A buff goes only on an unbuffed normal block or non-five skill inside the envelope.
        /// Empty cells are refused.
        /// </summary>
        public bool CanPlaceBuff(Coordinate coord)
        {
            if (this.InEnvelop(coord))
            {
                CoreBlock block = this[coord];
                if (block != null)
                {
                    if (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkillAndNotFive(block.ID))
                    {
                        if (!block.IsBuffEffected)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only plain Normal floors inside the envelope can take a new floor block.
        /// </summary>
        public bool CanPlacePanBlock(Coordinate coord)
        {
            if (this.InEnvelop(coord))
            {
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                if (panBlock.Type == PanBlockType.Normal)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses playable cells rather than the envelope. Any skill, fives included, is accepted as
        /// long as it is not skill-effected.
        /// </summary>
        public bool CanPlaceBlock(Coordinate coord)
        {
            if (m_validCoords.Contains(coord))
            {
                CoreBlock block = this[coord];
                if (block != null)
                {
                    if (CoreDefine.IsNormal(block.ID) || CoreDefine.IsSkill(block.ID))
                    {
                        if (!block.IsSkillEffected)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region Check Move
        /// <summary>
        /// Looks for any playable swap and records it in m_validMatchPair. The order is: a five
        /// beside a switchable matchable colour, then two adjacent switchable skills, then two
        /// same-colour blocks within two cells that a neighbouring block can complete. Returns
        /// false when none is found, which makes InitPan relocate.
        /// </summary>
        public bool CheckValidMove()
        {
            // A fresh array is used each call, so stale blocks from a previous search never
            // survive.
            m_validMatchPair = new CoreBlock[4]; // clear
            System.Collections.Generic.List<CoreBlock> fiveBlocks = new System.Collections.Generic.List<CoreBlock>();
            System.Collections.Generic.List<CoreBlock> skillBlocks = new System.Collections.Generic.List<CoreBlock>();

            bool result = false;

            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                CoreBlock block = this[coord];

                if (block != null)
                {
                    //method 1 //search S boost point
                    if (CoreDefine.IsFive(block.ID))
                    {
                        fiveBlocks.Add(block);
                    }
                    else if (CoreDefine.IsSkill(block.ID))
                    {
                        skillBlocks.Add(block);
                    }
                }


            }

            for (int i = 0; i < fiveBlocks.Count; i++)
            {
                CoreBlock block = fiveBlocks[i];

                // Directions 0 to 3 cover the four orthogonal neighbours.
                for (int j = 0; j < 4; j++)
                {
                    Coordinate coord = CoreUtility.GetCoordBaseDirection(block.Coord, (Direction)j, 1);
                    if (CoreUtility.ValidCoordinate(coord))
                    {
                        CoreBlock candidateBlock = this[coord];
                        // CanSwitch is false for an empty cell, so candidateBlock is non-null by
                        // the time its data is read.
                        if (this.CanSwitch(coord) &&
                            this.CanSwitch(block.Coord) &&
                            this.CanMatch(coord) && CoreDefine.IsMatchable(candidateBlock.Data.MatchData.MatchType))
                        {
                            m_validMatchPair[0] = block;
                            m_validMatchPair[1] = candidateBlock;
                            result = true;
                            break;
                        }
                    }
                }

                if (result)
                {
                    break;
                }
            }

            if (!result)
            {
                for (int i = 0; i < skillBlocks.Count; i++)
                {
                    CoreBlock block = skillBlocks[i];

                    for (int j = 0; j < 4; j++)
                    {
                        Coordinate coord = CoreUtility.GetCoordBaseDirection(block.Coord, (Direction)j, 1);
                        if (CoreUtility.ValidCoordinate(coord))
                        {
                            CoreBlock candidateBlock = this[coord];
                            // Both cells must be switchable and the neighbour must itself be a
                            // skill. Any two adjacent skills count as a move.
                            if (this.CanSwitch(coord) &&
                                this.CanSwitch(block.Coord) &&
                                this.CanMatch(coord) && CoreDefine.IsSkill(candidateBlock.ID))
                            {
                                m_validMatchPair[0] = block;
                                m_validMatchPair[1] = candidateBlock;
                                result = true;
                                break;
                            }
                            if (result)
                            {
                                break;
                            }
                        }
                    }


                }
            }

            //method 2
            if (!result)
            {
                // Blocks already tried as the first of a pair. FetchMatchBlockPair skips them, so
                // each pair of same-colour blocks is tested once.
                System.Collections.Generic.List<CoreBlock> bufferBlocks = new System.Collections.Generic.List<CoreBlock>();
                for (int i = 0; i < m_validCoords.Count; i++)
                {
                    CoreBlock selectedBlock = this[m_validCoords[i]];
                    if (selectedBlock == null)
                    {
                        continue;
                    }
                    System.Collections.Generic.List<CoreBlock[]> matchPair = new System.Collections.Generic.List<CoreBlock[]>();
                    if (this.FetchMatchBlockPair(selectedBlock, matchPair, bufferBlocks))
                    {
                        for (int j = 0; j < matchPair.Count; j++)
                        {
                            if (this.FetchPossibleSwitchBlock(matchPair[j]))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                    // The block is buffered only after its own pairs were tried.
                    bufferBlocks.Add(selectedBlock);
                }
            }
            return result;
        }

        /// <summary>
        /// Given two same-colour blocks in one line, either adjacent or one cell apart, lists every
        /// (source, target) swap that would make three. The target is the cell that completes the
        /// line, and the sources are its neighbours off that line. For (3,4),(3,3) these are
        /// (2,5),(4,5),(3,6) into (3,5) and (2,2),(4,2),(3,1) into (3,2). For (3,2),(3,4), (2,3)
        /// and (4,3) go into (3,3). A target must hold a block that can be swapped and matched.
        /// </summary>
        private bool FetchPossibleSwitchBlock(CoreBlock[] matchPair)
        {
            bool result = false;

            System.Collections.Generic.List<Coordinate[]> BaseRelate = new System.Collections.Generic.List<Coordinate[]>();

            if (matchPair[0] != null && matchPair[1] != null)
            {
                Coordinate coordOne = matchPair[0].Coord;
                Coordinate coordTwo = matchPair[1].Coord;

                // Vertical pair. disY is positive when coordOne is the upper block.
                if (coordOne.x == coordTwo.x)
                {
                    int disY = coordOne.y - coordTwo.y;

                    if (disY == 1)  //coordTwo equals Down
                    {
                        Coordinate coordUp = new Coordinate(coordOne.x, coordOne.y + 1);
                        if (CanSwitch(coordUp) && CanMatch(coordUp))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x - 1, coordOne.y + 1), coordUp });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x + 1, coordOne.y + 1), coordUp });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x, coordOne.y + 2), coordUp });
                        }

                        Coordinate coordDown = new Coordinate(coordTwo.x, coordTwo.y - 1);
                        if (CanSwitch(coordDown) && CanMatch(coordDown))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x - 1, coordTwo.y - 1), coordDown });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x + 1, coordTwo.y - 1), coordDown });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x, coordTwo.y - 2), coordDown });
                        }
                    }
                    else if (disY == -1) // coordOne equals Down
                    {
                        Coordinate coordDown = new Coordinate(coordOne.x, coordOne.y - 1);
                        if (CanSwitch(coordDown) && CanMatch(coordDown))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x - 1, coordOne.y - 1), coordDown });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x + 1, coordOne.y - 1), coordDown });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x, coordOne.y - 2), coordDown });
                        }

                        Coordinate coordUp = new Coordinate(coordTwo.x, coordTwo.y + 1);
                        if (CanSwitch(coordUp) && CanMatch(coordUp))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x - 1, coordTwo.y + 1), coordUp });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x + 1, coordTwo.y + 1), coordUp });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x, coordTwo.y + 2), coordUp });
                        }
                    }
                    else if (disY == 2 || disY == -2)
                    {
                        // Gap case: integer averaging finds the middle cell, and only the two side
                        // neighbours can fill it.
                        Coordinate fillCoord = new Coordinate(coordOne.x, (coordOne.y + coordTwo.y) / 2);

                        if (CanSwitch(fillCoord) && CanMatch(fillCoord))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate((coordOne.x + 1), (coordOne.y + coordTwo.y) / 2), fillCoord });
                            BaseRelate.Add(new Coordinate[] { new Coordinate((coordOne.x - 1), (coordOne.y + coordTwo.y) / 2), fillCoord });
                        }
                    }
                    else
                    {
                        for (int i = 0; i < matchPair.Length; i++)
                        {
                            UnityEngine.Debug.Log(matchPair[i].Coord.ToString());
                        }
                        Debug.LogError("Not an match pair");
                    }
                }
                else if (coordOne.y == coordTwo.y)
                {
                    // Horizontal pair. disX is -1 when coordOne is the left block.
                    int disX = coordOne.x - coordTwo.x;

                    if (disX == -1)
                    {
                        Coordinate coordLeft = new Coordinate(coordOne.x - 1, coordOne.y);
                        if (CanMatch(coordLeft) && CanSwitch(coordLeft))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x - 1, coordOne.y + 1), coordLeft });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x - 1, coordOne.y - 1), coordLeft });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x - 2, coordOne.y), coordLeft });
                        }

                        Coordinate coordRight = new Coordinate(coordTwo.x + 1, coordTwo.y);
                        if (CanMatch(coordRight) && CanSwitch(coordRight))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x + 1, coordTwo.y + 1), coordRight });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x + 1, coordTwo.y - 1), coordRight });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x + 2, coordTwo.y), coordRight });
                        }
                    }
                    else if (disX == 1)
                    {
                        Coordinate coordRight = new Coordinate(coordOne.x + 1, coordOne.y);
                        if (CanMatch(coordRight) && CanSwitch(coordRight))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x + 1, coordOne.y - 1), coordRight });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x + 1, coordOne.y + 1), coordRight });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordOne.x + 2, coordOne.y), coordRight });
                        }

                        Coordinate coordLeft = new Coordinate(coordTwo.x - 1, coordTwo.y);
                        if (CanMatch(coordLeft) && CanSwitch(coordLeft))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x - 1, coordTwo.y + 1), coordLeft });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x - 1, coordTwo.y - 1), coordLeft });
                            BaseRelate.Add(new Coordinate[] { new Coordinate(coordTwo.x - 2, coordTwo.y), coordLeft });
                        }
                    }
                    else if (disX == 2 || disX == -2)
                    {
                        Coordinate fillCoord = new Coordinate((coordOne.x + coordTwo.x) / 2, coordOne.y);
                        if (CanMatch(fillCoord) && CanSwitch(fillCoord))
                        {
                            BaseRelate.Add(new Coordinate[] { new Coordinate((coordOne.x + coordTwo.x) / 2, coordOne.y + 1), fillCoord });
                            BaseRelate.Add(new Coordinate[] { new Coordinate((coordOne.x + coordTwo.x) / 2, coordTwo.y - 1), fillCoord });
                        }
                    }
                    else
                    {
                        Debug.LogError("Not a Match pair ");
                    }
                }
                else
                {
                    Debug.LogError("Not a matchPair ");
                }
            }
            else
            {
                Debug.LogWarning("Empty match pair ");
            }

            // The first source that holds a switchable, matchable block of pair[0]'s colour wins.
            // All four blocks are recorded for the caller.
            for (int i = 0; i < BaseRelate.Count; i++)
            {
                Coordinate[] testPair = BaseRelate[i];

                if (CoreUtility.ValidCoordinate(testPair[0]))
                {
                    CoreBlock block = this[testPair[0]];
                    if (block != null && this.CanSwitch(block.Coord) && this.CanMatch(block.Coord) && this.CheckTwoBlockMatched(block, matchPair[0]))
                    {
                        m_validMatchPair[0] = matchPair[0];
                        m_validMatchPair[1] = matchPair[1];

                        m_validMatchPair[2] = block;
                        m_validMatchPair[3] = this[testPair[1]];

                        result = true;

                        break;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Looks among toCoord's neighbours, minus the one named by excludeDir, for a block of
        /// baseBlock's colour that can swap into toCoord, and writes it to blockPair[0]. In this
        /// method coordDown is y+1 and coordUp is y-1, and Direction.Down removes coordUp.
        /// </summary>
        private bool CheckCanMoveThenMatch(Coordinate toCoord, CoreBlock baseBlock, Direction excludeDir, CoreBlock[] blockPair)
        {
            System.Collections.Generic.List<Coordinate> Coords = new System.Collections.Generic.List<Coordinate>();

            Coordinate coordLeft = new Coordinate(toCoord.x - 1, toCoord.y);
            Coordinate coordRight = new Coordinate(toCoord.x + 1, toCoord.y);
            Coordinate coordDown = new Coordinate(toCoord.x, toCoord.y + 1);
            Coordinate coordUp = new Coordinate(toCoord.x, toCoord.y - 1);

            Coords.Add(coordLeft);
            Coords.Add(coordRight);
            Coords.Add(coordDown);
            Coords.Add(coordUp);

            switch (excludeDir)
            {
                case Direction.Down:
                    Coords.Remove(coordUp);
                    break;
                case Direction.Up:
                    Coords.Remove(coordDown);
                    break;
                case Direction.Left:
                    Coords.Remove(coordLeft);
                    break;
                case Direction.Right:
                    Coords.Remove(coordRight);
                    break;
                default:
                    break;
            }

            for (int i = 0; i < Coords.Count; i++)
            {
                Coordinate coord = Coords[i];

                if (CoreUtility.ValidCoordinate(coord))
                {
                    CoreBlock testBlock = this[coord];
                    if (testBlock == null)
                    {
                        PelviRio.GameDebug.Log("Empty Block");
                        continue;
                    }

                    if (this.CheckTwoBlockMatched(baseBlock, testBlock) && this.CheckTwoBlockCanSwitch(toCoord, testBlock.Coord))
                    {
                        blockPair[0] = testBlock;
                        return true;
                    }
                }

            }

            return false;
        }

        public bool CheckTwoBlockMatched(CoreBlock block1, CoreBlock block2)
        {
            // Both blocks must exist, share a match type, sit on matchable cells and have
            // matchable IDs. Two empty cells never match.
            bool result = block1 != null && block2 != null && block1.MatchType == block2.MatchType
                && CanMatch(block1.Coord) && CanMatch(block2.Coord) && CoreDefine.IsMatchable(block1.ID) && CoreDefine.IsMatchable(block2.ID);

            return result;
        }

        public bool CheckTwoBlockCanSwitch(Coordinate coord1, Coordinate coord2)
        {
            // Only orthogonal neighbours whose blocks can both be switched.
            bool result = CoreUtility.IsNextToCoordinate(coord1, coord2) && this.CanSwitch(coord1) && this.CanSwitch(coord2);
            return result;
        }
        #endregion
        #region Eliminate Process

        /// <summary>
        /// caculatedCoords is shared across every unit, so the first unit that claims a cell owns
        /// it and later units skip it.
        /// </summary>
        public void PreEliminate()
        {
            this.ClearEliminatedBlockArray();

            System.Collections.Generic.List<Coordinate> caculatedCoords = new System.Collections.Generic.List<Coordinate>();
            for (int i = 0; i < m_matchedUnits.Count; i++)
            {
                this.PreEliminateBlockInUnit(m_matchedUnits[i], caculatedCoords);
            }
        }

        /// <summary>
        /// Turns one match unit into an eliminate unit. Depending on the trigger, it records combo
        /// areas for two swapped skills, a colour sweep for a five swapped with a colour, the plain
        /// match list, the single collect or auto-move block, or the given skill or prop coords.
        /// Skill blocks found on the way are collected, then chained through TriggerSpecialBlock. A
        /// skill block from a 4/L/T/5 match is prepared at the end.
        /// </summary>
        private void PreEliminateBlockInUnit(CoreMatchListUnit unit, System.Collections.Generic.List<Coordinate> caculatedCoords)
        {
            System.Collections.Generic.List<CoreBlock> matchList = unit.MatchList;

            System.Collections.Generic.List<CoreBlock> sepcialBlocks = new System.Collections.Generic.List<CoreBlock>();
            CoreEliminateUnit eli = new CoreEliminateUnit(unit.TriggerType, unit.TriggerProperType, this);
            CoreBlock from = unit.TriggerBlock[0];
            CoreBlock to = unit.TriggerBlock[1];
            SwitchType type = this.GetSwitchType(from, to);
            eli.SwitchType = type;

            // Remembers, for each skill reached by a combo or sweep, which trigger reached it, so
            // its own explosion is recorded as that trigger's child.
            System.Collections.Generic.Dictionary<CoreBlock, TriggerInfo> parentDic = new System.Collections.Generic.Dictionary<CoreBlock, TriggerInfo>();
            //process skill switch


            if (unit.TriggerType == TriggerType.SwitchMatch || unit.TriggerType == TriggerType.AutoFall)
            {

                // Two skills were swapped, so a combo replaces an ordinary match.
                if (from != null && CoreDefine.IsSkill(from.Data.Id) && to != null && CoreDefine.IsSkill(to.Data.Id))
                {
                    // If either swapped skill is already pre-eliminated, this unit adds no combo
                    // area at all.
                    if (unit.TriggerBlock[0].EliminateState == EliminateState.PreEliminate || unit.TriggerBlock[1].EliminateState == EliminateState.PreEliminate)
                    {
                        //do nothing
                    }
                    else
                    {
                        // The combo handler returns a dictionary of trigger infos mapped to cells.
                        // Some handlers also change block types or queue delayed explosions.
                        TriggerGroupDelegate handler = this.GetTriggerGroupFunc(type);

                        System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = handler(from, to);

                        System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> processedResult = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();

                        // Five plus another skill. Every skill reached is chained and recorded in
                        // FiveMatchableBlocks, and buffed ones are recorded as their buff. Other
                        // cells are only claimed, so the lists in processedResult stay empty in
                        // this branch.
                        if ((CoreDefine.IsFive(from.ID) && CoreDefine.IsSkillAndNotFive(to.ID)) ||
                            CoreDefine.IsFive(to.ID) && CoreDefine.IsSkillAndNotFive(from.ID))
                        {
                            eli.FiveMatchableBlocks.Add(from);

                            foreach (KeyValuePair<TriggerInfo, System.Collections.Generic.List<Coordinate>> item in result)
                            {

                                processedResult.Add(item.Key, new System.Collections.Generic.List<Coordinate>());
                                caculatedCoords.Add(item.Key.Coord);
                                for (int i = 0; i < item.Value.Count; i++)
                                {
                                    Coordinate coord = item.Value[i];

                                    if (caculatedCoords.Contains(coord))
                                    {
                                        continue;
                                    }

                                    CoreBlock testBlock = this[coord];

                                    if (testBlock != null && CoreDefine.IsSkill(testBlock.ID))
                                    {
                                        sepcialBlocks.Add(testBlock);
                                        parentDic.Add(testBlock, item.Key);
                                        if (!testBlock.IsBuffEffected)
                                        {
                                            eli.FiveMatchableBlocks.Add(testBlock);
                                        }
                                        else
                                        {
                                            CoreBlockBuff blockBuff = new CoreBlockBuff(testBlock.BuffData.Id, testBlock.Coord);
                                            eli.FiveMatchableBlocks.Add(blockBuff);
                                        }
                                    }
                                    else
                                    {
                                        caculatedCoords.Add(coord);
                                    }
                                }
                            }

                        }
                        else
                        {
                            // Other combos. Each key's own cell is claimed. Skills other than the
                            // swapped pair are chained with that key as parent, and every other
                            // cell is queued to explode under the key.
                            foreach (KeyValuePair<TriggerInfo, System.Collections.Generic.List<Coordinate>> item in result)
                            {
                                if (!processedResult.ContainsKey(item.Key))
                                {
                                    processedResult.Add(item.Key, new System.Collections.Generic.List<Coordinate>());
                                    caculatedCoords.Add(item.Key.Coord);
                                }
                                else
                                {
                                    Debug.LogError("Key Exist");
                                }

                                for (int i = 0; i < item.Value.Count; i++)
                                {
                                    Coordinate coord = item.Value[i];

                                    if (caculatedCoords.Contains(coord))
                                    {
                                        continue;
                                    }

                                    CoreBlock testBlock = this[coord];
                                    if (testBlock != null && CoreDefine.IsSkill(testBlock.ID) && testBlock != to && testBlock != from)
                                    {
                                        sepcialBlocks.Add(testBlock);
                                        if (!parentDic.ContainsKey(testBlock))
                                        {
                                            parentDic.Add(testBlock, item.Key);
                                        }
                                        else
                                        {
                                            Debug.LogError("block added");
                                        }

                                    }
                                    else
                                    {
                                        processedResult[item.Key].Add(coord);
                                        caculatedCoords.Add(coord);
                                    }

                                }
                            }
                        }

                        TriggerExplodePair triggerPair = new TriggerExplodePair(processedResult, new System.Collections.Generic.List<TriggerInfo>());
                        eli.AddTriggerPair(triggerPair);
                    }
                }
                else
                {
                    // At most one of the swapped blocks is a skill.
                    bool fiveSwitched = false;
                    if (from != null && to != null)
                    {
                        // A five swapped with a block whose colour can match sweeps every block of
                        // that colour.
                        if ((CoreDefine.IsFive(from.ID) && CoreDefine.IsMatchable(to.MatchType) && to.Data.MatchData.Match) ||
                            (CoreDefine.IsFive(to.ID) && CoreDefine.IsMatchable(from.MatchType) && from.Data.MatchData.Match))
                        {
                            // The match id passed is the colour of the swapped block that is not
                            // the five.
                            TriggerInput input = new TriggerInput(unit.TriggerBlock[0], 0, (int)(CoreDefine.IsFive(from.ID) ? to : from).MatchType);
                            System.Collections.Generic.List<Coordinate> coords = GetTriggerExplodeBlocks(input, FindBlockMethods.SameColor);

                            // The sweep is keyed at the five's cell. Eliminate processes that cell
                            // along with the listed ones.
                            CoreBlock targetBlock = CoreDefine.IsFive(from.ID) ? from : to;
                            TriggerInfo info = new TriggerInfo(targetBlock.Coord, FindBlockMethods.SameColor);

                            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> pair = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
                            pair.Add(info, new System.Collections.Generic.List<Coordinate>());

                            // Skills of the swept colour are chained from the five. Other blocks
                            // are queued and claimed.
                            for (int i = 0; i < coords.Count; i++)
                            {
                                Coordinate coord = coords[i];
                                if (caculatedCoords.Contains(coord))
                                {
                                    continue;
                                }
                                CoreBlock testBlock = this[coord];
                                if (testBlock != null)
                                {
                                    if (CoreDefine.IsSkill(testBlock.ID))
                                    {
                                        sepcialBlocks.Add(testBlock);
                                        parentDic.Add(testBlock, info);
                                    }
                                    else
                                    {
                                        pair[info].Add(coord);
                                        caculatedCoords.Add(coord);
                                    }
                                }
                            }

                            TriggerExplodePair triggerPair = new TriggerExplodePair(pair, new System.Collections.Generic.List<TriggerInfo>());
                            eli.AddTriggerPair(triggerPair);
                            fiveSwitched = true;
                        }
                    }
                    // An ordinary match. Unbuffed skills in the line are chained, and everything
                    // else is claimed. Every unclaimed block, skills included, is still added as a
                    // normal pair.
                    if (!fiveSwitched)
                    {
                        for (int i = 0; i < matchList.Count; i++)
                        {
                            CoreBlock testBlock = matchList[i];
                            if (caculatedCoords.Contains(testBlock.Coord))
                            {
                                continue;
                            }
                            if (CoreDefine.IsSkill(testBlock.ID) && !testBlock.IsBuffEffected)
                            {
                                sepcialBlocks.Add(testBlock);
                            }
                            else
                            {
                                caculatedCoords.Add(testBlock.Coord);
                            }

                            eli.AddNormalPair(testBlock.Coord);
                        }
                    }
                }

            }
            else if (unit.TriggerType == TriggerType.Collect || unit.TriggerType == TriggerType.AutoMove)
            {
                // Collect and auto-move units remove only their own trigger block, and only if no
                // other unit already claimed it.
                CoreEliminateData data = unit.TriggerBlock[0].Data.EliminateData;

                if (unit.TriggerBlock[0].EliminateState != EliminateState.PreEliminate && !caculatedCoords.Contains(unit.TriggerBlock[0].Coord))
                {
                    eli.AddNormalPair(unit.TriggerBlock[0].Coord);
                    caculatedCoords.Add(unit.TriggerBlock[0].Coord);
                }

               
            }
            else if (unit.TriggerType == TriggerType.Skill || unit.TriggerType == TriggerType.Proper)
            {
                // Skill and prop units arrive with an explicit cell list. Invalid, claimed and
                // empty cells are skipped.
                System.Collections.Generic.List<Coordinate> Coords = unit.Coords;

                for (int i = 0; i < Coords.Count; i++)
                {
                    Coordinate coord = Coords[i];
                    if (!CoreUtility.ValidCoordinate(coord) || caculatedCoords.Contains(coord))
                    {
                        continue;
                    }
                    CoreBlock block = this[coord];

                    if (block == null)
                    {
                        continue;
                    }

                    // Unbuffed skills that are not yet pre-eliminated chain. Everything else,
                    // including buffed skills, is eliminated as a normal pair.
                    if (block.EliminateState != EliminateState.PreEliminate && CoreDefine.IsSkill(block.ID) && !block.IsBuffEffected)
                    {
                        sepcialBlocks.Add(block);
                    }
                    else
                    {
                        eli.AddNormalPair(block.Coord);
                        caculatedCoords.Add(coord);
                    }


                }
            }

            // Expands every collected skill into its explosion area. Each one gets its parent
            // trigger when one was recorded.
            for (int i = 0; i < sepcialBlocks.Count; i++)
            {
                //run special block
                //explode method
                CoreBlock block = sepcialBlocks[i];

                CoreExplodeData explodeData = block.Data.ExplodeData;

                TriggerInput input = new TriggerInput(block, explodeData.ExplodeArg1);

                System.Collections.Generic.List<Coordinate> explodeCoords = this.GetTriggerExplodeBlocks(input, explodeData.ExplodeType);

                System.Collections.Generic.List<TriggerInfo> parents = new System.Collections.Generic.List<TriggerInfo>();

                //for gather parent results

                if (parentDic.ContainsKey(block))
                {
                    parents.Add(parentDic[block]);
                }

                // Claims the skill's cell and area and recurses into skills inside that area.
                this.TriggerSpecialBlock(block, explodeCoords, parents, eli, caculatedCoords);

                //process SquareExplode Methods
                if (CoreDefine.IsSquareMethod(explodeData.ExplodeType))
                {
                    for (int j = 0; j < explodeCoords.Count; j++)
                    {
                        Coordinate coord = explodeCoords[j];
                        if (!this.m_ExplodeSquareCoords.Contains(coord))
                        {
                            this.m_ExplodeSquareCoords.Add(coord);
                        }
                    }
                }

            }

            // Runs after all claims, so the new skill block is positioned at the trigger block's
            // cell.
            GenerateSpecialBlock(unit, eli);
            //final
            eli.TriggerBlock[0] = unit.TriggerBlock[0];
            eli.TriggerBlock[1] = unit.TriggerBlock[1];
            eli.Method = unit.Method;

            m_eliminateUnits.Add(eli);
        }

        /// <summary>
        /// Applies every eliminate unit in order. coordsExploded is shared across units, so a cell
        /// is processed at most once per pass. Collect and auto-move units remove their blocks
        /// outright. Other units hit normal pairs and then trigger areas, with neighbour damage
        /// where allowed. Prepared skill blocks are then placed, and the block counts from all
        /// units are merged and given to the skill spawner.
        /// </summary>
        public void Eliminate()
        {
            System.Collections.Generic.List<Coordinate> coordsExploded = new System.Collections.Generic.List<Coordinate>();
            for (int i = 0; i < m_eliminateUnits.Count; i++)
            {
                CoreEliminateUnit unit = m_eliminateUnits[i];

                if (unit.TriggerType == TriggerType.AutoMove || unit.TriggerType == TriggerType.Collect)
                {
                    for (int j = 0; j < unit.NormalPairs.Count; j++)
                    {
                        Coordinate coord = unit.NormalPairs[j];
                        CoreBlock block = this[coord];
                        if (block != null)
                        {
                            // These blocks leave without damage checks and are reported as
                            // destroyed.
                            System.Collections.Generic.List<BlockStatePair> pairs = new System.Collections.Generic.List<BlockStatePair>();
                            pairs.Add(new BlockStatePair(block, true));
                            EliminatedCoordInfo info = new EliminatedCoordInfo(coord, pairs, null);
                            unit.EliTarget.AddNormalInfo(info);

                            this.CheckBeforeRemove(block);
                            this.RecordEliminatedBlock(block.Coord);
                            this.RemoveBlock(block);
                        }
                    }

                }
                else
                {
                    //process method
                    bool isSpecial = false;
                    bool gatherArounArg = true;
                    if (unit.TriggerType == TriggerType.Skill)
                    {
                        isSpecial = true;
                        gatherArounArg = true;
                    }
                    else if (unit.TriggerType == TriggerType.Proper)
                    {
                        isSpecial = true;
                        gatherArounArg = false;
                    }

                    // Juice expansion runs before any cell is eliminated.
                    m_juiceManager.TryExpandJuice(unit);

                    for (int j = 0; j < unit.NormalPairs.Count; j++)
                    {
                        Coordinate coord = unit.NormalPairs[j];

                        System.Collections.Generic.List<EliminatedCoordInfo> infos = new System.Collections.Generic.List<EliminatedCoordInfo>();
                        // The block is read before EliminateSelfArg, which can clear the cell. Its
                        // data decides neighbour damage afterwards.
                        CoreBlock block = this[coord];
                        bool selfDestroy = this.EliminateSelfArg(coord, unit, infos, coordsExploded, isSpecial, null);
                        if (selfDestroy && !block.IsBuffEffected && block != null && block.Data.ExplodeNear && gatherArounArg)
                        {
                            this.EliminateAroundArg(coord, unit, infos, coordsExploded, false, null);
                        }
                        if (infos.Count != 0)
                        {
                            unit.AddNormalInfos(infos);
                        }

                    }

                    // Trigger pairs are processed key by key. Results are grouped per trigger info
                    // so parents and children can be shown separately.
                    for (int j = 0; j < unit.TriggerPairs.Count; j++)
                    {
                        TriggerExplodePair triggerPair = unit.TriggerPairs[j];
                        System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<EliminatedCoordInfo>> results
                            = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<EliminatedCoordInfo>>();

                        foreach (KeyValuePair<TriggerInfo, System.Collections.Generic.List<Coordinate>> item in triggerPair.Pair)
                        {
                            TriggerInfo info = item.Key;

                            System.Collections.Generic.List<Coordinate> coords = item.Value;

                            results.Add(info, new System.Collections.Generic.List<EliminatedCoordInfo>());

                            Coordinate coord = info.Coord;

                            CoreBlock block = null;
                            // A key cell outside the playable area, such as one produced by a
                            // combo shape, has no block to read.
                            if (m_validCoords.Contains(coord))
                            {
                                block = this[coord];
                            }

                            // Key cells are forced, since the trigger itself sits there.
                            bool destroy = this.EliminateSelfArg(coord, unit, results[info], coordsExploded, true, info);
                            if (destroy && block != null && block.Data.ExplodeNear && gatherArounArg)
                            {
                                this.EliminateAroundArg(coord, unit, results[info], coordsExploded, false, info);
                            }

                            for (int k = 0; k < coords.Count; k++)
                            {

                                Coordinate coordN = coords[k];
                                CoreBlock blockN = this[coordN];
                                bool destroyN = this.EliminateSelfArg(coordN, unit, results[info], coordsExploded, true, info);

                                if (destroyN && blockN != null && blockN.Data.ExplodeNear && gatherArounArg)
                                {
                                    this.EliminateAroundArg(coordN, unit, results[info], coordsExploded, false, info);
                                }

                            }
                        }
                        // Parents record which trigger chain produced this pair.
                        unit.AddTriggerInfos(triggerPair.Parents, results);
                    }
                   

                }

                // The prepared skill block is placed after its cell was cleared by the match,
                // replacing whatever is there.
                if (unit.GeneratedBlock != null)
                {

                    unit.EliTarget.GenerateBlocks.Add(unit.GeneratedBlock);
                    this.PlaceBlock(unit.GeneratedBlock, unit.GeneratedBlock.Coord);

                }
            }

            // One counter summarises every unit's eliminated blocks for the skill spawner.
            CoreBlockCounter counter = new CoreBlockCounter(this);
            for (int i = 0; i < m_eliminateUnits.Count; i++)
            {
                counter.MergeCounter(m_eliminateUnits[i].Counter);
            }
            m_skillSpawn.AddBlockRange(counter.Counter);

        }

        /// <summary>
        /// Damages one cell once. Nothing happens if the cell is already in caculatedCoords. Since
        /// &amp;&amp; binds tighter than ||, a block is damaged when it is Normal type, or Nearby
        /// type under force, or a skill unit hits a block that allows skill damage. Returns whether
        /// the block was destroyed.
        /// </summary>
        public bool EliminateSelfArg(Coordinate coord, CoreEliminateUnit unit,
            System.Collections.Generic.List<EliminatedCoordInfo> explodeCoordInfos,
            System.Collections.Generic.List<Coordinate> caculatedCoords, bool force, TriggerInfo triggerInfo)
        {
            bool destroy = false;
            if (!caculatedCoords.Contains(coord))
            {
                System.Collections.Generic.List<BlockStatePair> pairs = new System.Collections.Generic.List<BlockStatePair>();
                CoreBlock block = this[coord];
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];

                destroy = false;
                if (block != null)
                {
                    if (force && block.Data.EliminateData.EliminateType == CoreEliminateType.Nearby
                    || block.Data.EliminateData.EliminateType == CoreEliminateType.Normal
                    || (unit.TriggerType == TriggerType.Skill && block.Data.EliminateData.CanEliminateBySkill))
                    {
                        destroy = this.EliminateBlockArg(coord, pairs, unit);
                    }
                }

                // Since && binds tighter than ||, a fan hit reaches the floor even if no block was
                // destroyed. Otherwise the floor is hit only when a destroyed block explodes
                // downward.
                if (destroy && block.Data.ExplodeDown || unit.IsUseFan())
                {
                    if (panBlock != null)
                    {
                        this.EliminatePanBlockArg(coord, pairs, unit);
                    }
                }

                // The cell is claimed only if something was actually recorded, so a later hit can
                // still try again.
                if (pairs.Count != 0)
                {
                    EliminatedCoordInfo info = new EliminatedCoordInfo(coord, pairs, triggerInfo);
                    explodeCoordInfos.Add(info);
                    caculatedCoords.Add(coord);
                }
            }

            return destroy;
        }

        /// <summary>
        /// Spreads damage to the four neighbours of coord that are playable, unclaimed and hold a
        /// block. Without force, only Nearby-type blocks are damaged. The floor beneath a destroyed
        /// neighbour is hit only if the block explodes downward and the floor is also Nearby type.
        /// </summary>
        public void EliminateAroundArg(Coordinate coord, CoreEliminateUnit unit,
            System.Collections.Generic.List<EliminatedCoordInfo> explodeCoords, System.Collections.Generic.List<Coordinate> caculatedCoords, bool force, TriggerInfo triggerInfo)
        {
            for (int j = 0; j <= 3; j++)
            {
                Coordinate coordAround = CoreUtility.GetCoordBaseDirection(coord, (Direction)j, 1);
                if (m_validCoords.Contains(coordAround) && !(caculatedCoords.Contains(coordAround)))
                {
                    CoreBlock blockAround = this[coordAround];

                    if (blockAround == null)
                    {
                        continue;
                    }

                    CorePanBlock panBlockAround = m_panBlockArray[coordAround.x, coordAround.y];

                    //process blockTrigger
                    bool shouldProcess = true;
                    // The filter applies only while the trigger cell still holds its block. Once
                    // that block is removed, the check is skipped.
                    if (triggerInfo != null && m_validCoords.Contains(triggerInfo.Coord) && this[triggerInfo.Coord] != null)
                    {
                        CoreBlockTriggerData triggerData = blockAround.Data.BlockTriggerData;

                        BlockType trigger = (BlockType)this[triggerInfo.Coord].ID;

                        // A block that forbids LineFive ignores neighbour damage from fives, fours
                        // and L skills.
                        if (triggerData.Forbidden == BlockTriggerType.LineFive)
                        {
                            if (CoreDefine.IsFive(trigger) || CoreDefine.IsFour(trigger) || CoreDefine.IsL(trigger))
                            {
                                shouldProcess = false;
                            }
                        }
                    }

                    if (shouldProcess)
                    {


                        System.Collections.Generic.List<BlockStatePair> pairs = new System.Collections.Generic.List<BlockStatePair>();
                        bool destroy = false;
                        if (blockAround != null)
                        {
                            if (force || blockAround.Data.EliminateData.EliminateType == CoreEliminateType.Nearby)
                            {
                                destroy = this.EliminateBlockArg(coordAround, pairs, unit);
                            }
                        }

                        if (destroy && blockAround.Data.ExplodeDown && panBlockAround != null)
                        {
                            if (force || panBlockAround.PanData.EliminateData.EliminateType == CoreEliminateType.Nearby)
                            {
                                this.EliminatePanBlockArg(coordAround, pairs, unit);
                            }
                        }

                        if (pairs.Count != 0)
                        {
                            // Claiming is tied to having recorded something, as in
                            // EliminateSelfArg.
                            caculatedCoords.Add(coordAround);
                            EliminatedCoordInfo info = new EliminatedCoordInfo(coordAround, pairs, triggerInfo);
                            explodeCoords.Add(info);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Floor damage. A Normal-type floor with a nonzero first argument takes a hit. When
        /// destroyed it becomes a plain Normal floor and collects any special blocks now able to
        /// leave. A juice-prepared floor that is not juice yet turns into juice and counts as
        /// destroyed. Any other floor is left unrecorded.
        /// </summary>
        public void EliminatePanBlockArg(Coordinate coord, System.Collections.Generic.List<BlockStatePair> eliminatedElements, CoreEliminateUnit unit)
        {
            CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
            if (panBlock != null)
            {
                bool add = false;
                bool destroy = false;
                if (panBlock.PanData.EliminateData.EliminateArg1 != 0 && panBlock.PanData.EliminateData.EliminateType == CoreEliminateType.Normal)
                {
                    bool useFan = unit.IsUseFan();
                    destroy = panBlock.Eliminate(useFan);
                    add = true;
                    //juice
                    if (destroy)
                    {
                        this.PanBlockChangeToType(panBlock, (int)PanBlockType.Normal);
                        this.CheckAfterRemove(panBlock, eliminatedElements);
                    }
                }
                else if (panBlock.IsJuicePrepared && panBlock.Type != PanBlockType.Juice)
                {

                    destroy = true;
                    add = true;
                    panBlock.ChangeToType(PanBlockType.Juice);
                }
                if (add)
                {

                    BlockStatePair pair = new BlockStatePair(panBlock);
                    if (destroy)
                    {
                        pair.IsDestroy = true;
                    }
                    else
                    {
                        pair.IsDestroy = false;
                    }
                    eliminatedElements.Add(pair);
                }
            }

        }

        /// <summary>
        /// Damages the block at coord. A buffed block only loses buff (see EliminateBuffArg) and
        /// reports not destroyed. A destroyed block is unregistered. If it turns neighbours on
        /// elimination and no fan was used, the first hit triggers the turn and reports not
        /// destroyed. A block already in m_turnBlockDic is reported destroyed but stays in the
        /// grid. Other destroyed blocks are recorded and removed.
        /// </summary>
        public bool EliminateBlockArg(Coordinate coord, System.Collections.Generic.List<BlockStatePair> elements, CoreEliminateUnit unit)
        {
            bool destroy = false;

            CoreBlock block = this[coord];
            if (block != null)
            {

                if (block.IsBuffEffected)
                {
                    this.EliminateBuffArg(coord, elements, unit);
                }
                else
                {
                    BlockStatePair pair = new BlockStatePair(block);

                    bool useFan = unit.IsUseFan();
                    destroy = block.Eliminate(useFan);
                    if (destroy)
                    {
                        this.CheckBeforeRemove(block);

                        CoreTurnData turnData = block.Data.TurnData;
                        if (turnData.TurnTrigger == WorkTrigger.Eliminated && !useFan)
                        {
                            if (!m_turnBlockDic.ContainsKey(block))
                            {
                                System.Collections.Generic.List<CoreBlock> list = new System.Collections.Generic.List<CoreBlock>();
                                m_turnBlockDic.Add(block, list);
                                // TriggerBlockTurn runs after the block is added to the
                                // dictionary, so the new blocks can be appended to its list.
                                this.TriggerBlockTurn(block);
                                destroy = false;
                            }
                        }
                        else
                        {
                            this.RecordEliminatedBlock(block.Coord);
                            this.RemoveBlock(block);
                        }
                    }

                    pair.IsDestroy = destroy;
                    elements.Add(pair);
                }
            }

            return destroy;
        }

        /// <summary>
        /// Records the buff as its own element and hits the block once. The buff counts as
        /// destroyed when the block is no longer buffed afterwards. An empty cell or unbuffed block
        /// records nothing.
        /// </summary>
        public bool EliminateBuffArg(Coordinate coord, System.Collections.Generic.List<BlockStatePair> elements, CoreEliminateUnit unit)
        {
            CoreBlock block = this[coord];

            if (block == null)
            {
                return false;
            }

            bool destroy = false;
            if (block.IsBuffEffected)
            {
                //generate blockBuff
                CoreBlockBuff blockBuff = new CoreBlockBuff(block.BuffData.Id, coord);
                BlockStatePair pair = new BlockStatePair(blockBuff);
                bool useFan = unit.IsUseFan();


                block.Eliminate(useFan);

                if (!block.IsBuffEffected)
                {
                    destroy = true;
                }
                pair.IsDestroy = destroy;
                elements.Add(pair);
            }
            return destroy;
        }

        /// <summary>
        /// Replaces every block in the turn range with a new block of TurnType and TurnBuff. A
        /// TurnType of 0 picks a random on-battle type for each cell separately. The turning block
        /// is always replaced. Others are replaced only when not skill-effected. New blocks are
        /// placed directly without registering with managers.
        /// </summary>
        private void TriggerBlockTurn(CoreBlock block)
        {
            CoreTurnData turnData = block.Data.TurnData;
            TriggerDelegate func = this.GetTriggerFunc(turnData.TurnRange);
            TriggerInput input = new TriggerInput(block, turnData.TurnRangeArg1);
            System.Collections.Generic.List<Coordinate> coords = func(input);

            for (int i = 0; i < coords.Count; i++)
            {
                Coordinate coord = coords[i];
                CoreBlock targetBlock = this[coord];
                if (targetBlock == null)
                {
                    continue;
                }

                int turnType = turnData.TurnType;
                if (turnType == 0)
                {
                    int index = UnityEngine.Random.Range(0, this.OnBattleTypes.Length);
                    turnType = (int)this.OnBattleTypes[index];
                }

                if (targetBlock == block || (targetBlock != block && !targetBlock.IsSkillEffected))
                {
                    BlockInitArg arg = new BlockInitArg(this);
                    arg.Id = turnType;
                    arg.BuffID = turnData.TurnBuff;
                    arg.Coord = coord;

                    CoreBlock turnedBlock = new CoreBlock(arg);
                    this.PlaceBlock(turnedBlock, coord);

                    // Only when the replaced block is itself a dictionary key, which the turning
                    // block always is, is the new block added to the turning block's list.
                    if (m_turnBlockDic.ContainsKey(targetBlock))
                    {
                        System.Collections.Generic.List<CoreBlock> turnedList = m_turnBlockDic[block];
                        turnedList.Add(turnedBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Matches of five, L, four or T from a swap or fall prepare a skill block of the trigger
        /// block's colour at its cell. It is only placed later by Eliminate.
        /// </summary>
        private void GenerateSpecialBlock(CoreMatchListUnit matchUnit, CoreEliminateUnit eliUnit)
        {
            CoreBlock triggerBlock = null;
            if (matchUnit.TriggerType == TriggerType.SwitchMatch || matchUnit.TriggerType == TriggerType.AutoFall)
            {
                triggerBlock = matchUnit.TriggerBlock[0];
                if (triggerBlock != null)
                {
                    MatchMethod method = matchUnit.Method;
                    if (method == MatchMethod.MatchFive || method == MatchMethod.MatchL || method == MatchMethod.MatchFourH
                        || method == MatchMethod.MatchFourV || method == MatchMethod.MatchT)
                    {
                        BlockInitArg arg = new BlockInitArg(this);
                        arg.Id = CoreDefine.GetBlockSkillID(triggerBlock.Data.MatchData.MatchType, matchUnit.Method);
                        arg.Coord = triggerBlock.Coord;
                        eliUnit.GeneratedBlock = new CoreBlock(arg);
                    }
                }
            }
        }

        /// <summary>
        /// Dry run asking whether Generate would move anything. It returns true if a collect block
        /// can drop out at a collect spot, or if any empty placeable cell, searched from the bottom
        /// row up, has a reachable fall source. m_searchOnly stops spawning, so a reachable spawn
        /// cell counts without creating a block.
        /// </summary>
        public bool CheckGenerate()
        {
            bool result = false;
            m_searchOnly = true;
            System.Collections.Generic.Dictionary<Coordinate, CoreBlock> caculatedCoords = new System.Collections.Generic.Dictionary<Coordinate, CoreBlock>();

            for (int i = 0; i < m_panConfig.CollectSpots.Count; i++)
            {
                Coordinate spot = m_panConfig.CollectSpots[i];
                FallPath path = new FallPath(this);
                // Every collect spot is tried. The first collect block reachable from one ends the
                // search.
                this.CalculatePath(path, spot, caculatedCoords, null);
                CoreBlock fromBlock = path.FromBlock;
                if (fromBlock != null && fromBlock.Data.EliminateData.EliminateType == CoreEliminateType.Collect)
                {
                    result = true;
                    break;
                }
            }

            if (!result)
            {
                System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Coordinate>> emptyRows = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Coordinate>>();
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                    {
                        Coordinate coord = new Coordinate(i, j);
                        if (!m_validCoords.Contains(coord))
                        {
                            continue;
                        }

                        CoreBlock block = this[coord];
                        CorePanBlock panBlock = this.PanBlockArray[coord.x, coord.y];
                        // Empty, playable cells whose floor accepts a block are grouped by row.
                        if (block == null && panBlock.PanData.CanPlaceBlock)
                        {
                            if (!emptyRows.ContainsKey(j))
                            {
                                System.Collections.Generic.List<Coordinate> rowCoords = new System.Collections.Generic.List<Coordinate>();
                                rowCoords.Add(coord);
                                emptyRows.Add(j, rowCoords);
                            }
                            else
                            {
                                emptyRows[j].Add(coord);
                            }
                        }
                    }
                }

                for (int row = 0; row < CoreDefine.PANHEIGHT; row++)
                {
                    if (!emptyRows.ContainsKey(row))
                    {
                        continue;
                    }

                    for (int k = 0; k < emptyRows[row].Count; k++)
                    {
                        Coordinate coord = emptyRows[row][k];
                        if (caculatedCoords.ContainsKey(coord))
                        {
                            continue;
                        }

                        FallPath path = new FallPath(this);
                        if (this.CalculatePath(path, coord, caculatedCoords, null))
                        {
                            path.RootCoord = coord;
                            result = true;
                            break;
                        }
                        // Failed cells are recorded with a null source so later searches can see
                        // they were tried.
                        caculatedCoords[coord] = path.FromBlock;
                    }

                    if (result)
                    {
                        break;
                    }
                }
            }

            m_searchOnly = false;
            return result;
        }

        /// <summary>
        /// Plans and starts one refill. Collect blocks are first drained at collect spots. Empty
        /// placeable cells are then grouped by row and solved bottom row first. Each solved path
        /// frees the cell its block leaves, and those cells are solved in turn until no new nodes
        /// appear. Depths are computed per root, and every falling block is moved to its
        /// destination and marked Falling.
        /// </summary>
        public void Generate()
        {
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Coordinate>> needCheckFallCoords = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.Dictionary<Coordinate, CoreBlock> caculatedCoords = new System.Collections.Generic.Dictionary<Coordinate, CoreBlock>();
            System.Collections.Generic.List<Coordinate> roots = new System.Collections.Generic.List<Coordinate>();

            //collect blocks fall out first
            m_searchOnly = true;
            // Each spot drains at most PANHEIGHT collect blocks. Each one is taken out of the grid
            // so the next search reaches the block above.
            for (int i = 0; i < m_panConfig.CollectSpots.Count; i++)
            {
                Coordinate spot = m_panConfig.CollectSpots[i];
                for (int j = 0; j < CoreDefine.PANHEIGHT; j++)
                {
                    FallPath path = new FallPath(this);
                    this.CalculatePath(path, spot, caculatedCoords, null);
                    CoreBlock fromBlock = path.FromBlock;
                    if (fromBlock != null && fromBlock.Data.EliminateData.EliminateType == CoreEliminateType.Collect)
                    {
                        m_falledBlocks.Add(fromBlock, path);
                        this[fromBlock.Coord] = null;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            // The main pass spawns for real.
            m_searchOnly = false;

            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate coord = m_validCoords[i];
                CoreBlock block = this[coord];
                CorePanBlock panBlock = this.PanBlockArray[coord.x, coord.y];
                if (block == null && panBlock.PanData.CanPlaceBlock)
                {
                    if (!needCheckFallCoords.ContainsKey(coord.y))
                    {
                        System.Collections.Generic.List<Coordinate> rowCoords = new System.Collections.Generic.List<Coordinate>();
                        rowCoords.Add(coord);
                        needCheckFallCoords.Add(coord.y, rowCoords);
                    }
                    else
                    {
                        needCheckFallCoords[coord.y].Add(coord);
                    }
                }
            }

            // Cells seen by a failed search. Later cells in the same pass skip them, since they
            // cannot be reached either.
            System.Collections.Generic.List<Coordinate> blockedCoords = new System.Collections.Generic.List<Coordinate>();
            for (int row = 0; row < CoreDefine.PANHEIGHT; row++)
            {
                System.Collections.Generic.List<PathCheckNode> checkNodes = new System.Collections.Generic.List<PathCheckNode>();
                if (!needCheckFallCoords.ContainsKey(row))
                {
                    continue;
                }

                for (int k = 0; k < needCheckFallCoords[row].Count; k++)
                {
                    Coordinate coord = needCheckFallCoords[row][k];
                    if (caculatedCoords.ContainsKey(coord) || blockedCoords.Contains(coord))
                    {
                        continue;
                    }

                    FallPath path = new FallPath(this);
                    System.Collections.Generic.List<Coordinate> visitedCoords = new System.Collections.Generic.List<Coordinate>();
                    // Cells on a successful path start a check node one step past the root
                    // (current = 1), so the cell the falling block vacates can be refilled next.
                    if (this.CalculatePath(path, coord, caculatedCoords, visitedCoords))
                    {
                        path.RootCoord = coord;
                        PathCheckNode node = new PathCheckNode();
                        node.current = 1;
                        node.path = path;
                        node.row = coord.y + 1;
                        checkNodes.Add(node);
                        roots.Add(coord);
                        m_falledBlocks.Add(path.FromBlock, path);
                    }
                    else
                    {
                        blockedCoords.AddRange(visitedCoords);
                    }
                    // Claims the cell with its source, or with null when no source was found.
                    caculatedCoords[coord] = path.FromBlock;
                }

                System.Collections.Generic.List<PathFindNode> findNodes = null;
                // Each round moves check nodes one step and solves the cells they free. The loop
                // ends when every node has run off its path or been used.
                do
                {
                    findNodes = this.CheckPathFindNode(checkNodes, caculatedCoords, needCheckFallCoords, roots);
                    if (findNodes.Count != 0)
                    {
                        this.CheckPath(findNodes, caculatedCoords, checkNodes);
                    }
                } while (checkNodes.Count != 0);
            }

            // Blocks sharing a root form one column of falls. Their combined node cells, in
            // first-seen order, give CheckDepth its stacking order.
            for (int i = 0; i < roots.Count; i++)
            {
                Coordinate root = roots[i];
                System.Collections.Generic.List<Coordinate> totalPath = new System.Collections.Generic.List<Coordinate>();
                System.Collections.Generic.List<CoreBlock> rootBlocks = new System.Collections.Generic.List<CoreBlock>();

                foreach (KeyValuePair<CoreBlock, FallPath> item in m_falledBlocks)
                {
                    if (item.Value.RootCoord == root)
                    {
                        rootBlocks.Add(item.Key);
                        for (int j = 0; j < item.Value.Nodes.Count; j++)
                        {
                            Coordinate nodeCoord = item.Value.Nodes[j].Coord;
                            if (!totalPath.Contains(nodeCoord))
                            {
                                totalPath.Add(nodeCoord);
                            }
                        }
                    }
                }

                for (int j = 0; j < rootBlocks.Count; j++)
                {
                    this.CheckDepth(m_falledBlocks[rootBlocks[j]], totalPath);
                }
            }

            // Nodes[0] is the path's destination, so each block jumps there now and animates along
            // its path while Falling.
            foreach (KeyValuePair<CoreBlock, FallPath> item in m_falledBlocks)
            {
                item.Key.State = BlockState.Falling;
                this.MoveBlock(item.Key, item.Value.Nodes[0].Coord);
            }
        }

        /// <summary>
        /// Advances each check node to the next cell on its path. A free playable cell becomes a
        /// find node and the node is dropped. Empty or Wall cells are stepped over. Claimed cells
        /// and the end of a path drop the node. Every row touched then adds its still-unsolved
        /// empty cells as new roots. The result is sorted by PathFindNode.CompareTo.
        /// </summary>
        private System.Collections.Generic.List<PathFindNode> CheckPathFindNode(System.Collections.Generic.List<PathCheckNode> checkNodes,
            System.Collections.Generic.Dictionary<Coordinate, CoreBlock> caculatedCoords,
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Coordinate>> needCheckFallCoords,
            System.Collections.Generic.List<Coordinate> roots)
        {
            System.Collections.Generic.List<PathFindNode> result = new System.Collections.Generic.List<PathFindNode>();
            System.Collections.Generic.List<PathCheckNode> removeNodes = new System.Collections.Generic.List<PathCheckNode>();
            System.Collections.Generic.List<int> rows = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<Coordinate> fetchedCoords = new System.Collections.Generic.List<Coordinate>();

            for (int i = 0; i < checkNodes.Count; i++)
            {
                PathCheckNode node = checkNodes[i];
                Coordinate nextCoord = Coordinate.Default;
                // Past the last node, nextCoord stays Coordinate.Default and the node is scheduled
                // for removal.
                if (node.current < node.path.Nodes.Count)
                {
                    nextCoord = node.path.Nodes[node.current].Coord;
                }
                else
                {
                    removeNodes.Add(node);
                }

                if (CoreUtility.ValidCoordinate(nextCoord))
                {
                    CorePanBlock panBlock = m_panBlockArray[nextCoord.x, nextCoord.y];
                    // fetchedCoords stops two nodes from claiming the same cell in one round.
                    if (!caculatedCoords.ContainsKey(nextCoord) && !fetchedCoords.Contains(nextCoord))
                    {
                        if (panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Wall)
                        {
                            if (!rows.Contains(node.row))
                            {
                                rows.Add(node.row);
                            }

                            PathFindNode findNode = new PathFindNode();
                            findNode.coord = nextCoord;
                            findNode.root = node.path.RootCoord;
                            result.Add(findNode);
                            fetchedCoords.Add(nextCoord);
                            removeNodes.Add(node);
                        }
                        else
                        {
                            // Stepping over an Empty or Wall cell keeps the node alive and moves
                            // it up a row.
                            node.row++;
                            node.current++;
                        }
                    }
                    else
                    {
                        removeNodes.Add(node);
                    }
                }
                else
                {
                    removeNodes.Add(node);
                }
            }

            for (int i = 0; i < removeNodes.Count; i++)
            {
                checkNodes.Remove(removeNodes[i]);
            }

            for (int i = 0; i < rows.Count; i++)
            {
                if (!needCheckFallCoords.ContainsKey(rows[i]))
                {
                    continue;
                }

                System.Collections.Generic.List<Coordinate> rowCoords = needCheckFallCoords[rows[i]];
                // Any empty cell in a touched row that nobody reached becomes its own root.
                for (int j = 0; j < rowCoords.Count; j++)
                {
                    if (!fetchedCoords.Contains(rowCoords[j]) && !caculatedCoords.ContainsKey(rowCoords[j]))
                    {
                        PathFindNode findNode = new PathFindNode();
                        findNode.root = rowCoords[j];
                        findNode.coord = rowCoords[j];
                        result.Add(findNode);
                        roots.Add(rowCoords[j]);
                    }
                }
            }

            // CompareTo sorts higher rows first and, within a row, lower x first.
            result.Sort();
            return result;
        }

        /// <summary>
        /// Finds how many occupied cells lie beneath the path's source end along the root's
        /// combined node list. It walks from that end toward index 0, counting cells with a spawned
        /// block or a grid block, and stops at the first empty one. For [a,b,c,d] with source c,
        /// occupied c and b and empty a, Depth becomes 2. If no empty cell is reached, Depth is not
        /// written.
        /// </summary>
        private void CheckDepth(FallPath path, System.Collections.Generic.List<Coordinate> totalPath)
        {
            int depth = 0;
            Coordinate lastCoord = path.Nodes[path.Nodes.Count - 1].Coord;
            if (!totalPath.Contains(lastCoord))
            {
                Debug.LogError("Error to check depth");
                return;
            }

            int index = totalPath.IndexOf(lastCoord);
            for (int i = index; i >= 0; i--)
            {
                Coordinate coord = totalPath[i];
                // The spawned-block check comes first and short-circuits the grid read for spawn
                // cells.
                if (m_generatedBlocks.ContainsKey(coord) || this[coord] != null)
                {
                    depth++;
                }
                else
                {
                    path.Depth = depth;
                    return;
                }
            }
        }

        /// <summary>
        /// Inside the envelope the source is the block already there. Outside it, a new block is
        /// spawned, recorded in m_generatedBlocks and registered as a Spawn.
        /// </summary>
        private CoreBlock GetFallBlock(Coordinate coord)
        {
            CoreBlock block;
            if (this.InEnvelop(coord))
            {
                block = this[coord];
            }
            else
            {
                block = m_spawner.Spawn(coord);
                m_generatedBlocks.Add(coord, block);
                this.OnBlockGenerated(block, BlockGenerateFromType.Spawn);
            }

            if (block == null)
            {
                PelviRio.GameDebug.LogError("Fall block should not be Null , Please Check ");
            }
            return block;
        }

        /// <summary>
        /// Solves each find node's cell in sorted order. Success adds a check node that inherits
        /// the original root and records the falling block. Every cell is claimed afterwards, even
        /// on failure.
        /// </summary>
        private void CheckPath(System.Collections.Generic.List<PathFindNode> findNodes,
            System.Collections.Generic.Dictionary<Coordinate, CoreBlock> caculatedCoords,
            System.Collections.Generic.List<PathCheckNode> pathCheckNodes)
        {
            for (int i = 0; i < findNodes.Count; i++)
            {
                PathFindNode findNode = findNodes[i];
                if (caculatedCoords.ContainsKey(findNode.coord))
                {
                    continue;
                }

                FallPath path = new FallPath(this);
                if (this.CalculatePath(path, findNode.coord, caculatedCoords, null))
                {
                    PathCheckNode node = new PathCheckNode();
                    node.current = 1;
                    node.path = path;
                    node.row = findNode.coord.y + 1;
                    pathCheckNodes.Add(node);
                    path.RootCoord = findNode.root;
                    m_falledBlocks.Add(path.FromBlock, path);
                }
                caculatedCoords.Add(findNode.coord, path.FromBlock);
            }
        }

        /// <summary>
        /// Depth-first climb from startCoord to a block that can fall into it. At each cell the
        /// path may be crossed: the first source found ends the climb, cells above the envelope
        /// lead straight up, and other cells ask their chain for the next cell. When blocked, the
        /// path steps back to the last node whose chain still has an untried direction. The climb
        /// fails when it is blocked from the start or steps back to the first node.
        /// </summary>
        private bool CalculatePath(FallPath path, Coordinate startCoord,
            System.Collections.Generic.Dictionary<Coordinate, CoreBlock> caculatedCoords,
            System.Collections.Generic.List<Coordinate> visitedCoords)
        {
            bool result = false;
            Coordinate current = startCoord;
            bool failed = false;
            // Per-call visited map, so one failed search does not block another search's climb.
            bool[,] visited = new bool[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

            do
            {
                bool isVisited = false;
                if (CoreUtility.ValidCoordinate(current))
                {
                    isVisited = visited[current.x, current.y];
                    CorePanBlock panBlock = m_panBlockArray[current.x, current.y];
                    if (panBlock != null && this.InEnvelop(current))
                    {
                        // Only in-grid cells inside the envelope with a floor are marked, so cells
                        // above the envelope can be crossed repeatedly.
                        visited[current.x, current.y] = true;
                    }
                }

                if (!isVisited && path.CanFallCross(current))
                {
                    FallPathNode node = new FallPathNode(current, Direction.Up);
                    path.AddNode(node);

                    if (this.CanFallFrom(current, caculatedCoords))
                    {
                        // The cell's block was already given to another path. This path takes it
                        // over by merging that path and dropping the old entry and claim.
                        if (caculatedCoords.ContainsKey(current))
                        {
                            CoreBlock block = caculatedCoords[current];
                            path.RemoveNode(node);
                            if (m_falledBlocks.ContainsKey(block))
                            {
                                path.MergePath(m_falledBlocks[block]);
                                m_falledBlocks.Remove(block);
                            }
                            else
                            {
                                Debug.LogError("don't know what happened, check it");
                            }
                            caculatedCoords.Remove(current);
                        }
                        else if (m_searchOnly && !this.InEnvelop(current))
                        {
                            // A search-only pass stops at the spawn cell without spawning there.
                            result = true;
                            break;
                        }
                        else
                        {
                            // The source is found, so the loop condition ends the climb.
                            path.FromBlock = this.GetFallBlock(current);
                        }
                    }
                    else if (this.UponEnvelop(current))
                    {
                        // Above the envelope there are no chains, so the climb goes straight up
                        // toward a spawn cell.
                        current += new Coordinate(0, 1);
                    }
                    else
                    {
                        current = m_coordChain[current.x, current.y].GetNextCoord();
                    }
                }
                else
                {
                    // Blocked before any node was added.
                    if (path.Nodes.Count == 0)
                    {
                        failed = true;
                        break;
                    }

                    //step back until a chain with another direction
                    FallPathNode lastNode = path.Nodes[path.Nodes.Count - 1];
                    CoreCoordChain chain = m_coordChain[lastNode.Coord.x, lastNode.Coord.y];
                    // Nodes whose chains have run out of directions are popped. Reaching the first
                    // node means no alternative exists.
                    while (chain.IsReachEnd(lastNode.Dir))
                    {
                        if (path.Nodes.IndexOf(lastNode) == 0)
                        {
                            failed = true;
                            break;
                        }
                        path.RemoveNode(lastNode);
                        lastNode = path.Nodes[path.Nodes.Count - 1];
                        chain = m_coordChain[lastNode.Coord.x, lastNode.Coord.y];
                    }

                    if (failed)
                    {
                        break;
                    }

                    // Tries the chain's next direction from the last remaining node and continues
                    // from the parent cell in that direction.
                    lastNode.Dir = chain.GetNextDirection(lastNode.Dir);
                    current = chain.GetParent(lastNode.Dir);
                }

                if (failed)
                {
                    break;
                }
            } while (path.FromBlock == null);

            // In search-only mode a reachable spawn cell counts as success even though FromBlock
            // stays null.
            result = result || path.FromBlock != null;

            // Callers that pass a list get every cell this climb marked, which Generate uses to
            // block repeat searches.
            if (visitedCoords != null)
            {
                for (int i = 0; i < m_allCoords.Count; i++)
                {
                    Coordinate coord = m_allCoords[i];
                    if (visited[coord.x, coord.y])
                    {
                        visitedCoords.Add(coord);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Falling blocks become free again and the spawn record is cleared, ready for the next
        /// Generate.
        /// </summary>
        public void EndFalling()
        {
            foreach (CoreBlock block in this.BlockArray)
            {
                if (block != null && block.State == BlockState.Falling)
                {
                    block.State = BlockState.Free;
                }
            }
            m_generatedBlocks.Clear();
        }

        /// <summary>
        /// Records one skill's explosion and recurses into skills inside it. The block is skipped
        /// if it is no longer in Normal elimination state or its cell is claimed. Its own cell is
        /// claimed first, which stops cycles between skills that hit each other. Unbuffed skills in
        /// the area are chained, and everything else is claimed under this skill's info.
        /// </summary>
        public void TriggerSpecialBlock(CoreBlock block, System.Collections.Generic.List<Coordinate> fetchedCoords,
            System.Collections.Generic.List<TriggerInfo> parents, CoreEliminateUnit unit, System.Collections.Generic.List<Coordinate> caculatedCoords)
        {
            if (block.EliminateState != EliminateState.Normal || caculatedCoords.Contains(block.Coord))
            {
                return;
            }

            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> pair = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            TriggerInfo info = new TriggerInfo(block.Coord, block.Data.ExplodeData.ExplodeType);
            pair.Add(info, new System.Collections.Generic.List<Coordinate>());

            System.Collections.Generic.List<CoreBlock> chainBlocks = new System.Collections.Generic.List<CoreBlock>();
            caculatedCoords.Add(block.Coord);

            for (int i = 0; i < fetchedCoords.Count; i++)
            {
                Coordinate coord = fetchedCoords[i];
                if (caculatedCoords.Contains(coord))
                {
                    continue;
                }

                CoreBlock testBlock = this[coord];
                if (testBlock != null && CoreDefine.IsSkill(testBlock.ID) && !testBlock.IsBuffEffected)
                {
                    chainBlocks.Add(testBlock);
                }
                else
                {
                    pair[info].Add(coord);
                    caculatedCoords.Add(coord);
                }
            }

            // The pair copies the parents list as it stands now. Each recursion appends to the
            // same list, so later pairs also record infos appended before them.
            TriggerExplodePair triggerPair = new TriggerExplodePair(pair, new System.Collections.Generic.List<TriggerInfo>(parents));
            unit.AddTriggerPair(triggerPair);

            if (chainBlocks.Count != 0)
            {
                parents.Add(info);
                for (int i = 0; i < chainBlocks.Count; i++)
                {
                    CoreBlock chainBlock = chainBlocks[i];
                    CoreExplodeData explodeData = chainBlock.Data.ExplodeData;
                    TriggerInput input = new TriggerInput(chainBlock, explodeData.ExplodeArg1);
                    System.Collections.Generic.List<Coordinate> explodeCoords = this.GetTriggerExplodeBlocks(input, explodeData.ExplodeType);
                    this.TriggerSpecialBlock(chainBlock, explodeCoords, parents, unit, caculatedCoords);
                }
            }
        }
        
        /// <summary>
        /// Names the combo for two swapped blocks. Checks are tried in order and the first hit
        /// wins. Combinations not listed, or a null block, yield SwitchType.None.
        /// </summary>
        private SwitchType GetSwitchType(CoreBlock block1, CoreBlock block2)
        {
            SwitchType result = SwitchType.None;

            if (block1 != null && block2 != null)
            {
                BlockType type1 = block1.Type;
                BlockType type2 = block2.Type;

                if (CoreDefine.IsFour(type1) && CoreDefine.IsFour(type2))
                {
                    result = SwitchType.FourFour;
                }
                else if (CoreDefine.IsFour(type1) && CoreDefine.IsL(type2) || CoreDefine.IsFour(type2) && CoreDefine.IsL(type1))
                {
                    result = SwitchType.FourL;
                }
                else if (CoreDefine.IsL(type1) && CoreDefine.IsL(type2))
                {
                    result = SwitchType.LL;
                }
                else if (CoreDefine.IsFive(type1) && CoreDefine.IsL(type2) || CoreDefine.IsFive(type2) && CoreDefine.IsL(type1))
                {
                    result = SwitchType.FiveL;
                }
                else if (CoreDefine.IsFive(type1) && CoreDefine.IsT(type2) || CoreDefine.IsFive(type2) && CoreDefine.IsT(type1))
                {
                    result = SwitchType.FiveT;
                }
                else if (CoreDefine.IsFive(type1) && CoreDefine.IsFour(type2) || CoreDefine.IsFive(type2) && CoreDefine.IsFour(type1))
                {
                    result = SwitchType.FiveFour;
                }
                else if (CoreDefine.IsT(type1) && CoreDefine.IsL(type2) || CoreDefine.IsT(type2) && CoreDefine.IsL(type1))
                {
                    result = SwitchType.TL;
                }
                else if (CoreDefine.IsT(type1) && CoreDefine.IsT(type2))
                {
                    result = SwitchType.TT;
                }
                else if (CoreDefine.IsT(type1) && CoreDefine.IsFour(type2) || CoreDefine.IsT(type2) && CoreDefine.IsFour(type1))
                {
                    result = SwitchType.FourT;
                }
                else if (CoreDefine.IsFive(type1) && CoreDefine.IsFive(type2))
                {
                    result = SwitchType.FiveFive;
                }
                else if (CoreDefine.IsFive(type1) && CoreDefine.IsNormal(type2) || CoreDefine.IsFive(type2) && CoreDefine.IsNormal(type1))
                {
                    result = SwitchType.Five;
                }
                else if (CoreDefine.IsNormal(type1) && CoreDefine.IsNormal(type2))
                {
                    result = SwitchType.Normal;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a combo type to the method that computes its areas. Types without a combo (None,
        /// Normal, Five) log and return null.
        /// </summary>
        private TriggerGroupDelegate GetTriggerGroupFunc(SwitchType type)
        {
            //return method 
            TriggerGroupDelegate handler = null;
            switch (type)
            {
                case SwitchType.FourFour:

                    handler = TriggerGroupFF;

                    break;
                case SwitchType.FourL:

                    handler = TriggerGroupFL;

                    break;
                case SwitchType.LL:

                    handler = TriggerGroupLL;

                    break;
                case SwitchType.FiveL:

                    handler = TriggerGroupFiveL;

                    break;
                case SwitchType.FiveT:

                    handler = TriggerGroupFiveT;

                    break;
                case SwitchType.FiveFour:

                    handler = TriggerGroupFiveFour;

                    break;
                case SwitchType.TL:

                    handler = TriggerGroupTL;

                    break;
                case SwitchType.TT:

                    handler = TriggerGroupTT;

                    break;
                case SwitchType.FourT:

                    handler = TriggerGroupTF;

                    break;
                case SwitchType.FiveFive:

                    handler = TriggerGroupFiveFive;

                    break;
                default:

                    Debug.Log("Group Not Found");
                    break;
            }
            return handler;
        }

        /// <summary>
        /// Maps an explode method to its shape function. Methods without an entry, such as LeftLean
        /// and RightLean, log and return null.
        /// </summary>
        public TriggerDelegate GetTriggerFunc(FindBlockMethods type)
        {
            TriggerDelegate func = null;

            switch (type)
            {
                case FindBlockMethods.Self:
                    func = this.TriggerSelf;
                    break;
                case FindBlockMethods.SquareSmall:
                    func = this.TriggerSquareSmall;
                    break;
                case FindBlockMethods.SquareBig:
                    func = this.TriggerSquareBig;
                    break;
                case FindBlockMethods.Row:
                    func = this.TriggerH;
                    break;
                case FindBlockMethods.Column:
                    func = this.TriggerV;
                    break;
                case FindBlockMethods.X:
                    func = this.TriggerX;
                    break;
                case FindBlockMethods.Cross:
                    func = this.TriggerCross;
                    break;
                case FindBlockMethods.SameColor:
                    func = this.TriggerFive;
                    break;
                case FindBlockMethods.AllBlocks:
                    func = this.TriggerAllBlocks;
                    break;
                case FindBlockMethods.Nearby:
                    func = this.TriggerNearby;
                    break;
                case FindBlockMethods.RandomRC:
                    func = this.TriggerRandomRC;
                    break;
                case FindBlockMethods.Triangle:
                    func = this.TriggerTriangle;
                    break;
                case FindBlockMethods.III:
                    func = this.TriggerIII;
                    break;
                case FindBlockMethods.FixTarge:
                    func = this.TriggerFixTarget;
                    break;
                case FindBlockMethods.Center:
                    func = this.TriggerCenter;
                    break;
                case FindBlockMethods.Envelop:
                    func = this.TriggerEnvelop;
                    break;
                case FindBlockMethods.RandomCount:
                    Debug.LogWarning("Are you sure to use random count !");
                    func = this.TriggerRandomCount;
                    break;
                case FindBlockMethods.RowOneRandom:
                    Debug.LogWarning("Are you sure to user row one random !");
                    func = this.TriggerRowOneRandom;
                    break;
                case FindBlockMethods.Mi:
                    func = this.TriggerMi;
                    break;
                default:
                    PelviRio.GameDebug.LogError("######Can't Find Trigger Func : " + type.ToString());
                    break;

            }
            return func;
        }


        /// <summary>
        /// Five with five: the first block's key covers every playable cell and the second key
        /// covers nothing.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupFiveFive(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();

            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>(m_validCoords);

            TriggerInfo info1 = new TriggerInfo(block1.Coord, FindBlockMethods.AllBlocks);
            TriggerInfo info2 = new TriggerInfo(block2.Coord, FindBlockMethods.AllBlocks);

            result.Add(info1, testList);
            result.Add(info2, new System.Collections.Generic.List<Coordinate>());

            return result;
        }

        /// <summary>
        /// L with L: the 5x5 square centred on block2, minus block1's own cell, explodes now.
        /// block1 is set to PreExplode and queued to explode again later as a big square.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupLL(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>();

            Coordinate coord = block2.Coord;
            for (int i = coord.x - 2; i <= coord.x + 2; i++)
            {
                for (int j = coord.y - 2; j <= coord.y + 2; j++)
                {
                    Coordinate testCoord = new Coordinate(i, j);
                    if (m_validCoords.Contains(testCoord) && !testList.Contains(testCoord) && testCoord != block1.Coord)
                    {
                        testList.Add(testCoord);
                    }
                }
            }

            block1.EliminateState = EliminateState.PreExplode;

            CoreExplodeData data = new CoreExplodeData();
            data.ExplodeArg1 = 2;
            data.ExplodeType = FindBlockMethods.SquareBig;

            WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block1, data);
            m_preExpManager.AddComboExplodeBlock(waitBlock);

            TriggerInfo info = new TriggerInfo(coord, FindBlockMethods.SquareBig);

            result.Add(info, testList);

            return result;
        }

        /// <summary>
        /// Four with L: the three columns through x-1..x+1 on block1's row, then the three rows
        /// through y-1..y+1 on block1's column, each under its own key. Cells already taken by an
        /// earlier line are dropped. Each line's origin appears twice, once per direction, and both
        /// copies are removed, since the origin is the key's cell.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupFL(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>();
            Coordinate baseCoord = block1.Coord;
            for (int i = baseCoord.x - 1; i <= baseCoord.x + 1; i++)
            {
                TriggerInput input = new TriggerInput();
                input.Coord = new Coordinate(i, baseCoord.y);
                if (CoreUtility.ValidCoordinate(input.Coord))
                {
                    System.Collections.Generic.List<Coordinate> tempList = GetTriggerExplodeBlocks(input, FindBlockMethods.Column);
                    TriggerInfo info = new TriggerInfo(input.Coord, FindBlockMethods.Column);
                    // The index advances only when an element is kept, because removal shifts the
                    // list.
                    for (int j = 0; j < tempList.Count;)
                    {
                        Coordinate coord = tempList[j];

                        if (!testList.Contains(coord))
                        {
                            testList.Add(coord);
                            if (coord == input.Coord)
                            {
                                tempList.RemoveAt(j);
                            }
                            else
                            {
                                j++;
                            }
                        }
                        else
                        {
                            tempList.RemoveAt(j);
                        }
                    }
                    result.Add(info, tempList);
                }

            }

            for (int i = baseCoord.y - 1; i <= baseCoord.y + 1; i++)
            {
                TriggerInput input = new TriggerInput();
                input.Coord = new Coordinate(baseCoord.x, i);
                if (CoreUtility.ValidCoordinate(input.Coord))
                {
                    System.Collections.Generic.List<Coordinate> tempList = GetTriggerExplodeBlocks(input, FindBlockMethods.Row);
                    TriggerInfo info = new TriggerInfo(input.Coord, FindBlockMethods.Row);
                    for (int j = 0; j < tempList.Count;)
                    {
                        Coordinate coord = tempList[j];

                        if (!testList.Contains(coord))
                        {
                            testList.Add(coord);
                            if (coord == input.Coord)
                            {
                                tempList.RemoveAt(j);
                            }

                            else
                            {
                                j++;
                            }
                        }
                        else
                        {
                            tempList.Remove(coord);
                        }

                    }
                    result.Add(info, tempList);
                }

            }

            return result;
        }

        /// <summary>
        /// Five with T: every block of the T's colour, the T included, becomes the T's type with
        /// its buff kept, and is listed as a colour sweep keyed at block1.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupFiveT(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>();
            CoreBlock tBlock = CoreDefine.IsT(block2.Type) ? block2 : block1;

            foreach (CoreBlock temp in m_blockArray)
            {
                if (temp != null && temp.MatchType == tBlock.MatchType && !(testList.Contains(temp.Coord)))
                {
                    temp.ChangeToType(tBlock.Data.Id, temp.BuffData.Id);
                    testList.Add(temp.Coord);
                }
            }

            TriggerInfo info = new TriggerInfo(block1.Coord, FindBlockMethods.SameColor);
            result.Add(info, testList);

            return result;
        }

        /// <summary>
        /// Five with L: every block sharing block2's colour becomes block2's type with its buff
        /// kept, and is listed under a colour sweep keyed at block1.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupFiveL(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>();

            foreach (CoreBlock temp in m_blockArray)
            {
                if (temp != null && temp.MatchType == block2.MatchType && !(testList.Contains(temp.Coord)))
                {
                    temp.ChangeToType(block2.Data.Id, temp.BuffData.Id);
                    testList.Add(temp.Coord);
                }
            }

            TriggerInfo info = new TriggerInfo(block1.Coord, FindBlockMethods.SameColor);
            result.Add(info, testList);

            return result;
        }

        /// <summary>
        /// Five with four: every block of block2's colour is listed. Each one other than block2
        /// becomes a horizontal or vertical four of its colour, each with a 50% chance from
        /// Random.Range(0, 2).
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupFiveFour(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>();

            foreach (CoreBlock temp in m_blockArray)
            {
                if (temp != null && temp.MatchType == block2.MatchType)
                {
                    testList.Add(temp.Coord);
                    if (temp != block2)
                    {
                        int alpha = CoreDefine.GetBlockSkillID(temp.MatchType, MatchMethod.MatchFourH);
                        int gamma = CoreDefine.GetBlockSkillID(temp.MatchType, MatchMethod.MatchFourV);
                        int target = (UnityEngine.Random.Range(0, 2) == 0) ? alpha : gamma;
                        temp.ChangeToType(target, temp.BuffData.Id);
                    }
                }
            }

            TriggerInfo info = new TriggerInfo(block1.Coord, FindBlockMethods.SameColor);
            result.Add(info, testList);

            return result;
        }

        /// <summary>
        /// T with L: a big square around block1, then block1's diagonals split into left and right
        /// leans, with cells already in the square left out.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupTL(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>();

            TriggerInput inputTL = new TriggerInput(block1, 2);
            System.Collections.Generic.List<Coordinate> tempList3 = GetTriggerExplodeBlocks(inputTL, FindBlockMethods.SquareBig);

            TriggerInfo infoTL = new TriggerInfo(inputTL.Coord, FindBlockMethods.SquareBig);
            result.Add(infoTL, tempList3);

            testList.AddRange(tempList3);

            TriggerInput inputXTL = new TriggerInput(block1, 0);
            System.Collections.Generic.List<Coordinate> tempList4 = GetTriggerExplodeBlocks(inputXTL, FindBlockMethods.X);

            System.Collections.Generic.List<Coordinate> leftCoords = new System.Collections.Generic.List<Coordinate>();
            System.Collections.Generic.List<Coordinate> rightCoords = new System.Collections.Generic.List<Coordinate>();

            CutLeftRight(testList, tempList4, inputXTL.Coord, leftCoords, rightCoords);

            TriggerInfo infoXTL1 = new TriggerInfo(inputXTL.Coord, FindBlockMethods.LeftLean);
            TriggerInfo infoXTL2 = new TriggerInfo(inputXTL.Coord, FindBlockMethods.RightLean);
            result.Add(infoXTL1, leftCoords);
            result.Add(infoXTL2, rightCoords);

            return result;
        }

        /// <summary>
        /// Adds total's new cells to caculated and sorts them by offset from center. Offsets with
        /// both parts the same sign go right, and all others go left. With center (4,4): (6,6) goes
        /// right, (2,6) goes left, and (4,4) itself goes left.
        /// </summary>
        private void CutLeftRight(System.Collections.Generic.List<Coordinate> caculated, System.Collections.Generic.List<Coordinate> total,
         Coordinate center, System.Collections.Generic.List<Coordinate> left, System.Collections.Generic.List<Coordinate> right)
        {
            for (int i = 0; i < total.Count; i++)
            {
                Coordinate coord = total[i];
                if (!caculated.Contains(coord))
                {
                    caculated.Add(coord);
                    Coordinate tempC = coord - center;

                    if ((tempC.x > 0 && tempC.y > 0) || (tempC.x < 0 && tempC.y < 0))
                    {
                        right.Add(coord);
                    }
                    else
                    {
                        left.Add(coord);
                    }
                }
            }
        }

        /// <summary>
        /// T with T: block2's diagonals, minus block1's cell, split into two leans. block1 is set
        /// to PreExplode and queued to explode later as an X.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupTT(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();

            TriggerInput input1 = new TriggerInput(block2, 0);
            System.Collections.Generic.List<Coordinate> tempList1 = GetTriggerExplodeBlocks(input1, FindBlockMethods.X);

            if (tempList1.Contains(block1.Coord))
            {
                tempList1.Remove(block1.Coord);
            }

            System.Collections.Generic.List<Coordinate> leftCoords = new System.Collections.Generic.List<Coordinate>();
            System.Collections.Generic.List<Coordinate> rightCoords = new System.Collections.Generic.List<Coordinate>();
            CutLeftRight(new System.Collections.Generic.List<Coordinate>(), tempList1, input1.Coord, leftCoords, rightCoords);


            TriggerInfo info1 = new TriggerInfo(input1.Coord, FindBlockMethods.LeftLean);
            TriggerInfo info2 = new TriggerInfo(input1.Coord, FindBlockMethods.RightLean);
            result.Add(info1, leftCoords);
            result.Add(info2, rightCoords);

            block1.EliminateState = EliminateState.PreExplode;

            CoreExplodeData data = new CoreExplodeData();
            data.ExplodeType = FindBlockMethods.X;

            WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block1, data);
            m_preExpManager.AddComboExplodeBlock(waitBlock);

            return result;
        }

        /// <summary>
        /// T with four: the X, then the column, then the row through block1, each cell kept only in
        /// the first list that reaches it. Every origin copy is dropped, since the origin is the
        /// key cell.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupTF(CoreBlock block1, CoreBlock block2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();

            TriggerInput input1 = new TriggerInput(block1, 0);
            System.Collections.Generic.List<Coordinate> tempList1 = new System.Collections.Generic.List<Coordinate>();

            System.Collections.Generic.List<Coordinate> tempList2 = GetTriggerExplodeBlocks(input1, FindBlockMethods.X);
            System.Collections.Generic.List<Coordinate> tempList3 = GetTriggerExplodeBlocks(input1, FindBlockMethods.Column);
            System.Collections.Generic.List<Coordinate> tempList4 = GetTriggerExplodeBlocks(input1, FindBlockMethods.Row);

            //add tempList2
            for (int i = 0; i < tempList2.Count;)
            {
                Coordinate coord = tempList2[i];

                if (!tempList1.Contains(coord))
                {
                    tempList1.Add(coord);

                    if (coord == input1.Coord)
                    {
                        tempList2.Remove(coord);
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                {
                    tempList2.Remove(coord);
                }
            }

            //add tempList3
            for (int i = 0; i < tempList3.Count;)
            {
                Coordinate coord = tempList3[i];

                if (!tempList1.Contains(coord))
                {
                    tempList1.Add(coord);
                    if (coord == input1.Coord)
                    {
                        tempList3.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                {
                    tempList3.Remove(coord);
                }
            }

            //add tempList4
            for (int i = 0; i < tempList4.Count;)
            {
                Coordinate coord = tempList4[i];
                if (!tempList1.Contains(coord))
                {
                    tempList1.Add(coord);
                    if (coord == input1.Coord)
                    {
                        tempList4.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                else
                {
                    tempList4.Remove(coord);
                }
            }


            TriggerInfo info1 = new TriggerInfo(input1.Coord, FindBlockMethods.X);
            TriggerInfo info2 = new TriggerInfo(input1.Coord, FindBlockMethods.Column);
            TriggerInfo info3 = new TriggerInfo(input1.Coord, FindBlockMethods.Row);
            result.Add(info1, tempList2);
            result.Add(info2, tempList3);
            result.Add(info3, tempList4);

            return result;
        }

        /// <summary>
        /// Four with four: the column and row through four1, with duplicates and origin copies
        /// removed. The row list goes to the Row key and the column list to the Column key.
        /// </summary>
        private System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> TriggerGroupFF(CoreBlock four1, CoreBlock four2)
        {
            System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>> result = new System.Collections.Generic.Dictionary<TriggerInfo, System.Collections.Generic.List<Coordinate>>();
            System.Collections.Generic.List<Coordinate> testList = new System.Collections.Generic.List<Coordinate>();

            TriggerInput input1 = new TriggerInput(four1, 0);
            System.Collections.Generic.List<Coordinate> tempList2 = GetTriggerExplodeBlocks(input1, FindBlockMethods.Column);
            System.Collections.Generic.List<Coordinate> tempList3 = GetTriggerExplodeBlocks(input1, FindBlockMethods.Row);

            for (int i = 0; i < tempList2.Count;)
            {
                Coordinate coord = tempList2[i];

                if (!testList.Contains(coord))
                {
                    testList.Add(coord);

                    if (coord == input1.Coord)
                    {
                        tempList2.Remove(coord);
                    }

                    else
                    {
                        i++;

                    }
                }
                else
                {
                    tempList2.Remove(coord);
                }
            }

            for (int i = 0; i < tempList3.Count;)
            {
                Coordinate coord = tempList3[i];

                if (!testList.Contains(coord))
                {
                    testList.Add(coord);

                    if (coord == input1.Coord)
                    {
                        tempList3.Remove(coord);
                    }
                    else
                    {
                        i++;

                    }

                }
                else
                {
                    tempList3.Remove(coord);
                }
            }

            TriggerInfo info1 = new TriggerInfo(input1.Coord, FindBlockMethods.Row);
            TriggerInfo info2 = new TriggerInfo(input1.Coord, FindBlockMethods.Column);
            result.Add(info1, tempList3);
            result.Add(info2, tempList2);

            return result;
        }

        #region explode Method
        private System.Collections.Generic.List<Coordinate> TriggerSelf(TriggerInput input)
        {
            return new System.Collections.Generic.List<Coordinate> { input.Block.Coord };
        }

        /// <summary>
        /// Picks random distinct playable cells while the picked count is at most input.Count, so a
        /// Count of 2 yields 3 cells when at least 3 exist. A Count of 0 logs and returns nothing.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerRandomCount(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();
            if (input.Count == 0)
            {
                PelviRio.GameDebug.Log("TriggerRandomCount equals 0 , Please Check!");
                return coords;
            }

            System.Collections.Generic.List<Coordinate> validCoords = new System.Collections.Generic.List<Coordinate>(m_validCoords);

            while (coords.Count <= input.Count)
            {
                int index = UnityEngine.Random.Range(0, validCoords.Count);
                coords.Add(validCoords[index]);

                validCoords.RemoveAt(index);

                if (validCoords.Count == 0)
                {
                    break;
                }

            }
            return coords;
        }

        /// <summary>
        /// Randomly takes either the column (RcH, walking y at input.Coord.x) or the row (RcV,
        /// walking x at input.Coord.y), each with a 50% chance. If the first choice finds no
        /// playable cells, it falls back to the other.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> TriggerRandomRC(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> fetchCoords = new System.Collections.Generic.List<Coordinate>();

            PelviRio.Callback RcH = new PelviRio.Callback(() =>
            {
                for (int i = 0; i < CoreDefine.PANHEIGHT; i++)
                {
                    Coordinate testCoord = new Coordinate(input.Coord.x, i);

                    if (m_validCoords.Contains(testCoord) && !(fetchCoords.Contains(testCoord)))
                    {
                        fetchCoords.Add(testCoord);
                    }
                }
            });
            PelviRio.Callback RcV = new PelviRio.Callback(() =>
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate testCoord = new Coordinate(i, input.Coord.y);

                    if (m_validCoords.Contains(testCoord) && !(fetchCoords.Contains(testCoord)))
                    {
                        fetchCoords.Add(testCoord);
                    }
                }
            });


            bool result = (UnityEngine.Random.Range(0, 2) == 0) ? true : false;

            if (result)
            {
                RcH.Invoke();
                if (fetchCoords.Count == 0)
                {
                    RcV.Invoke();
                }
            }
            else
            {
                RcV.Invoke();
                if (fetchCoords.Count == 0)
                {
                    RcH.Invoke();
                }
            }

            return fetchCoords;
        }

        /// <summary>
        /// Inverted triangle hanging down from a random playable cell. Row k down from the top has
        /// half-width (Count - k) / 2. With Count 3 the rows below the apex hold 3, 3 and 1 cells
        /// across y, y-1 and y-2. Even counts or counts under 3 log and return nothing.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> TriggerTriangle(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            int index = UnityEngine.Random.Range(0, m_validCoords.Count);
            Coordinate staticCoord = m_validCoords[index];

            if (input.Count % 2 == 0 || input.Count < 3)
            {
                Debug.LogError("Error to get triangle , count must odd or larger than 3");
                return coords;
            }

            int yCache = 0;
            for (int i = input.Count; i > 0; i--)
            {
                int dir = i / 2;

                for (int j = staticCoord.x - dir; j <= staticCoord.x + dir; j++)
                {
                    Coordinate t = new Coordinate(j, staticCoord.y + yCache);
                    if (m_validCoords.Contains(t) && !coords.Contains(t))
                    {
                        coords.Add(t);
                    }
                }
                yCache--;
            }

            return coords;
        }

        /// <summary>
        /// Up to input.Count distinct random cells from the envelope's top row.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> TriggerRowOneRandom(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            System.Collections.Generic.List<Coordinate> topCoords = m_envelop.GetTopCoords();

            if (topCoords.Count == 0)
            {
                Debug.LogError("Fetch Top coords error");
            }

            while (coords.Count < input.Count)
            {
                int index = UnityEngine.Random.Range(0, topCoords.Count);

                Coordinate cqTarget = topCoords[index];

                coords.Add(cqTarget);

                topCoords.RemoveAt(index);

                if (topCoords.Count == 0)
                {
                    break;
                }
            }
            return coords;
        }

        /// <summary>
        /// The column at the envelope's Left edge, then the column at its Right edge with y running
        /// from 0 to PANWIDTH - 1. Count 1 or 2 adds the Down row, and Count 2 also adds the middle
        /// row. With Up 8 and Down 1 the middle row is (8+1)/2 = 4.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> TriggerIII(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            for (int i = 0; i < CoreDefine.PANHEIGHT; i++)
            {
                Coordinate c = new Coordinate(m_envelop.Left, i);
                if (!coords.Contains(c) && m_validCoords.Contains(c))
                {
                    coords.Add(c);
                }
            }

            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                Coordinate c = new Coordinate(m_envelop.Right, i);
                if (!coords.Contains(c) && m_validCoords.Contains(c))
                {
                    coords.Add(c);
                }
            }

            if (input.Count == 1 || input.Count == 2)
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate c = new Coordinate(i, m_envelop.Down);
                    if (!coords.Contains(c) && m_validCoords.Contains(c))
                    {
                        coords.Add(c);
                    }
                }
            }

            if (input.Count == 2)
            {
                for (int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate c = new Coordinate(i, (m_envelop.Up + m_envelop.Down) / 2);
                    if (!coords.Contains(c) && m_validCoords.Contains(c))
                    {
                        coords.Add(c);
                    }
                }

            }
            return coords;
        }

        public System.Collections.Generic.List<Coordinate> TriggerFixTarget(TriggerInput input)
        {
            return new System.Collections.Generic.List<Coordinate> { input.Block.Coord };
        }

        /// <summary>
        /// A square centred on (PANWIDTH/2, PANHEIGHT/2) with half-width Count/2. Count 3 gives
        /// 3x3, and Count 4 or 5 gives 5x5.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> TriggerCenter(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            Coordinate cCoord = new Coordinate(CoreDefine.PANWIDTH / 2, CoreDefine.PANHEIGHT / 2);

            int dir = input.Count / 2;
            for (int i = cCoord.x - dir; i <= cCoord.x + dir; i++)
            {
                for (int j = cCoord.y - dir; j <= cCoord.y + dir; j++)
                {
                    Coordinate test = new Coordinate(i, j);

                    if (m_validCoords.Contains(test) && !coords.Contains(test))
                    {
                        coords.Add(test);
                    }
                }
            }

            return coords;
        }

        /// <summary>
        /// Both ends of each envelope row (value.x and value.y are the x bounds for that y) plus
        /// one cell per envelope column at that column's value.y. Duplicates are not removed.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> TriggerEnvelop(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            foreach (KeyValuePair<int, Coordinate> item in this.m_envelop.Rows)
            {
                Coordinate left = new Coordinate(item.Value.x, item.Key);
                Coordinate right = new Coordinate(item.Value.y, item.Key);

                coords.Add(left);
                coords.Add(right);
            }

            foreach (KeyValuePair<int, Coordinate> item in this.m_envelop.Columns)
            {
                Coordinate down = new Coordinate(item.Key, item.Value.y);
                coords.Add(down);
            }

            return coords;
        }

        /// <summary>
        /// Up to input.Count of the four neighbours, picked at random. Neighbours outside the grid
        /// are discarded but still use up a draw.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerNearby(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();
            Coordinate center = input.Block.Coord;
            System.Collections.Generic.List<Coordinate> temp = new System.Collections.Generic.List<Coordinate>();

            temp.Add(center + new Coordinate(0, 1));
            temp.Add(center + new Coordinate(0, -1));
            temp.Add(center + new Coordinate(1, 0));
            temp.Add(center + new Coordinate(-1, 0));

            while (coords.Count < input.Count)
            {
                int index = UnityEngine.Random.Range(0, temp.Count);
                if (CoreUtility.ValidCoordinate(temp[index]))
                {
                    coords.Add(temp[index]);
                }

                temp.RemoveAt(index);

                if (temp.Count == 0)
                {
                    break;
                }
            }
            return coords;
        }

        /// <summary>
        /// Scans the four quadrants from input.Coord and keeps playable cells whose x and y offsets
        /// are equal in size. This gives both diagonals, with the centre included once.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerX(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            for (int i = input.Coord.x; i >= 0; i--)
            {
                for (int j = input.Coord.y; j >= 0; j--)
                {
                    Coordinate test = new Coordinate(i, j);
                    if (Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x) && m_validCoords.Contains(test) && !(coords.Contains(test)))
                    {
                        coords.Add(test);
                    }
                }
            }

            for (int i = input.Coord.x; i >= 0; i--)
            {
                for (int j = input.Coord.y; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate test = new Coordinate(i, j);
                    if (Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x) && m_validCoords.Contains(test) && !(coords.Contains(test)))
                    {
                        coords.Add(test);
                    }
                }
            }

            for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = input.Coord.y; j >= 0; j--)
                {
                    Coordinate test = new Coordinate(i, j);
                    if (Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x) && m_validCoords.Contains(test) && !(coords.Contains(test)))
                    {
                        coords.Add(test);
                    }
                }
            }

            for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
            {
                for (int j = input.Coord.y; j < CoreDefine.PANHEIGHT; j++)
                {
                    Coordinate test = new Coordinate(i, j);
                    if (Mathf.Abs(j - input.Coord.y) == Mathf.Abs(i - input.Coord.x) && m_validCoords.Contains(test) && !(coords.Contains(test)))
                    {
                        coords.Add(test);
                    }
                }
            }

            return coords;
        }

        private System.Collections.Generic.List<Coordinate> TriggerSquareSmall(TriggerInput input)
        {
            return TriggerSquareCommon(input, 1);
        }

        private System.Collections.Generic.List<Coordinate> TriggerSquareBig(TriggerInput input)
        {
            return TriggerSquareCommon(input, 2);
        }

        /// <summary>
        /// With the default size, a (2*count+1) square around the block: count 1 gives 3x3 and
        /// count 2 gives 5x5. Otherwise a width-by-height rectangle starting at input.Coord and
        /// extending toward larger x and y.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerSquareCommon(TriggerInput input, int count)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            if (input.Size == BlockSize.Default)
            {
                for (int i = input.Block.Coord.x - count; i <= input.Block.Coord.x + count; i++)
                {
                    for (int j = input.Block.Coord.y - count; j <= input.Block.Coord.y + count; j++)
                    {
                        Coordinate t = new Coordinate(i, j);
                        if (m_validCoords.Contains(t) && !(coords.Contains(t)))
                        {
                            coords.Add(t);
                        }
                    }
                }
            }
            else
            {
                for (int i = input.Coord.x; i < input.Coord.x + input.Size.width; i++)
                {
                    for (int j = input.Coord.y; j < input.Coord.y + input.Size.height; j++)
                    {
                        Coordinate t = new Coordinate(i, j);
                        if (m_validCoords.Contains(t) && !(coords.Contains(t)))
                        {
                            coords.Add(t);
                        }
                    }
                }
            }
            return coords;
        }

        /// <summary>
        /// The full row and column through input.Coord, centre once.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerCross(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            for (int i = 0; i < CoreDefine.PANWIDTH; i++)
            {
                Coordinate t1 = new Coordinate(i, input.Coord.y);
                if (m_validCoords.Contains(t1) && !(coords.Contains(t1)))
                {
                    coords.Add(t1);
                }
            }

            for (int i = 0; i < CoreDefine.PANHEIGHT; i++)
            {
                Coordinate t = new Coordinate(input.Coord.x, i);

                if (m_validCoords.Contains(t) && !(coords.Contains(t)))
                {
                    coords.Add(t);
                }
            }

            return coords;
        }

        /// <summary>
        /// Cross plus both diagonals, centre once.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerMi(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> result = TriggerCross(input);
            System.Collections.Generic.List<Coordinate> tempX = TriggerX(input);

            for (int i = 0; i < tempX.Count; i++)
            {
                Coordinate t = tempX[i];
                if (!result.Contains(t))
                {
                    result.Add(t);
                }
            }

            return result;
        }

        /// <summary>
        /// The full column at the block's x, walked from input.Coord.y up and then down.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerV(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            for (int i = input.Coord.y; i < CoreDefine.PANHEIGHT; i++)
            {
                Coordinate t = new Coordinate(input.Block.Coord.x, i);
                if (m_validCoords.Contains(t) && !(coords.Contains(t)))
                {
                    coords.Add(t);
                }
            }

            for (int i = input.Coord.y; i >= 0; i--)
            {
                Coordinate t = new Coordinate(input.Block.Coord.x, i);
                if (m_validCoords.Contains(t) && !(coords.Contains(t)))
                {
                    coords.Add(t);
                }
            }

            return coords;
        }

        /// <summary>
        /// The full row at the block's y, walked from input.Coord.x right and then left.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerH(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
            {
                Coordinate t = new Coordinate(i, input.Block.Coord.y);
                if (m_validCoords.Contains(t) && !(coords.Contains(t)))
                {
                    coords.Add(t);
                }
            }

            for (int i = input.Coord.x; i >= 0; i--)
            {
                Coordinate t = new Coordinate(i, input.Block.Coord.y);
                if (m_validCoords.Contains(t) && !(coords.Contains(t)))
                {
                    coords.Add(t);
                }
            }

            return coords;
        }

        /// <summary>
        /// Playable blocks whose match type equals input.MatchID, with -1 meaning a random
        /// on-battle colour. A Count of 0, or a Count at least the number found, returns them all.
        /// Otherwise the list is shuffled and the first Count are taken.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerFive(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            int id = input.MatchID;
            if (id == -1)
            {
                BlockType[] temp = m_spawner.OnBattleTypes;
                int index = UnityEngine.Random.Range(0, temp.Length);
                id = (int)BlockInstanceDataManager.Instance.GetData((int)temp[index]).MatchData.MatchType;
            }

            System.Collections.Generic.List<Coordinate> validColorBlocks = new System.Collections.Generic.List<Coordinate>();

            for (int i = 0; i < m_validCoords.Count; i++)
            {
                Coordinate test = m_validCoords[i];

                CoreBlock block = this[test];

                if (block != null && CoreDefine.IsMatchable(block.MatchType) && (int)block.MatchType == id)
                {
                    validColorBlocks.Add(test);
                }
            }

            if (validColorBlocks.Count != 0)
            {
                if (validColorBlocks.Count <= input.Count || input.Count == 0)
                {
                    coords = validColorBlocks;
                }
                else
                {
                    CoreUtility.Shuffle<Coordinate>(validColorBlocks);
                    for (int i = 0; i < input.Count; i++)
                    {
                        coords.Add(validColorBlocks[i]);
                    }
                }
            }
            else
            {
                Debug.LogWarning("Can't find SameColor { " + input.MatchID.ToString() + " }" + "With Count : " + input.Count.ToString());
            }
            return coords;
        }

        /// <summary>
        /// Every playable cell, as a copy that callers may change.
        /// </summary>
        private System.Collections.Generic.List<Coordinate> TriggerAllBlocks(TriggerInput input)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>(m_validCoords);
            return coords;
        }

        #endregion

        #region explo helper method
        /// <summary>
        /// Flattens the grouped result. Ray-based shapes start each ray at the origin, so the
        /// origin can appear more than once.
        /// </summary>
        public System.Collections.Generic.List<Coordinate> GetTriggerExplodeBlocks(TriggerInput input, FindBlockMethods method)
        {
            System.Collections.Generic.List<Coordinate> coords = new System.Collections.Generic.List<Coordinate>();

            System.Collections.Generic.List<System.Collections.Generic.List<Coordinate>> tempList = GetTriggerExplodeBlocksAndGroup(input, method);

            for (int i = 0; i < tempList.Count; i++)
            {
                coords.AddRange(tempList[i]);
            }

            return coords;
        }

        /// <summary>
        /// </summary>
        /// <param name="input"></param>
        /// <param name="method"></param>
        /// <returns> two dimension list</returns>
        public System.Collections.Generic.List<System.Collections.Generic.List<Coordinate>> GetTriggerExplodeBlocksAndGroup(TriggerInput input, FindBlockMethods method)
        {
            // Computes a shape as separate ray lists. processFunc adds playable cells, empty ones
            // included, once per list. A block that forbids LineFive is added and then stops the
            // ray. Cells outside the playable area are skipped, but the ray continues past them.
            System.Collections.Generic.List<System.Collections.Generic.List<Coordinate>> fetchedCoordsList = new System.Collections.Generic.List<System.Collections.Generic.List<Coordinate>>();

            ProcessDelegate processFunc = (Coordinate c, System.Collections.Generic.List<Coordinate> singleList) =>
            {
                bool result = true;//is going on ?
                if (m_validCoords.Contains(c))
                {
                    CoreBlock block = this[c];

                    if (block != null)
                    {
                        if (!(singleList.Contains(c)))
                        {
                            singleList.Add(c);
                        }

                        if (block.Data.BlockTriggerData.Forbidden == BlockTriggerType.LineFive)
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        singleList.Add(c);
                    }
                }
                return result;
            };

            // Every ray starts at input.Coord itself, so the origin is in each non-empty ray. Rays
            // that collect nothing are not added.
            ProcessOneDirectionDelegate RDown = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();
                for (int i = input.Coord.y; i >= 0; i--)
                {
                    Coordinate c = new Coordinate(input.Coord.x, i);
                    if (processFunc(c, fetched) == false)
                    {
                        break;
                    }

                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            ProcessOneDirectionDelegate RUp = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();
                for (int i = input.Coord.y; i < CoreDefine.PANHEIGHT; i++)
                {
                    Coordinate c = new Coordinate(input.Coord.x, i);

                    if (processFunc(c, fetched) == false)
                    {
                        break;
                    }

                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            ProcessOneDirectionDelegate RRight = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();
                for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
                {
                    Coordinate c = new Coordinate(i, input.Coord.y);

                    if (processFunc(c, fetched) == false)
                    {
                        break;
                    }

                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            ProcessOneDirectionDelegate RLeft = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();
                for (int i = input.Coord.x; i >= 0; i--)
                {
                    Coordinate c = new Coordinate(i, input.Coord.y);

                    if (processFunc(c, fetched) == false)
                    {
                        break;
                    }

                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            ProcessOneDirectionDelegate RDownLeft = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();
                for (int i = input.Coord.x; i >= 0; i--)
                {
                    // Diagonal rays skip cells whose y leaves the grid and keep stepping in x.
                    int modY = input.Coord.y - (input.Coord.x - i);

                    Coordinate c = new Coordinate(i, modY);

                    if (modY >= 0)
                    {
                        if (processFunc(c, fetched) == false)
                        {
                            break;
                        }
                    }

                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            ProcessOneDirectionDelegate RUpLeft = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();
                for (int i = input.Coord.x; i >= 0; i--)
                {
                    int modY = input.Coord.y + (input.Coord.x - i);

                    Coordinate c = new Coordinate(i, modY);

                    if (modY < CoreDefine.PANHEIGHT)
                    {
                        if (processFunc(c, fetched) == false)
                        {
                            break;
                        }
                    }
                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            ProcessOneDirectionDelegate RDownRight = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();
                for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
                {
                    int modY = input.Coord.y - (i - input.Coord.x);

                    if (modY >= 0)
                    {
                        Coordinate c = new Coordinate(i, modY);
                        if (processFunc(c, fetched) == false)
                        {
                            break;
                        }
                    }
                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            ProcessOneDirectionDelegate RUpRight = () =>
            {
                System.Collections.Generic.List<Coordinate> fetched = new System.Collections.Generic.List<Coordinate>();

                for (int i = input.Coord.x; i < CoreDefine.PANWIDTH; i++)
                {
                    int modY = input.Coord.y + (i - input.Coord.x);

                    if (modY < CoreDefine.PANHEIGHT)
                    {
                        Coordinate c = new Coordinate(i, modY);
                        if (processFunc(c, fetched) == false)
                        {
                            break;
                        }
                    }
                }
                if (fetched.Count > 0)
                {
                    fetchedCoordsList.Add(fetched);
                }
            };

            // Column runs up then down, Row runs right then left, and X and the leans run their
            // diagonals. Any method not listed logs and returns an empty list.
            if (method == FindBlockMethods.SameColor)
            {
                System.Collections.Generic.List<Coordinate> same = this.TriggerFive(input);
                fetchedCoordsList.Add(same);
            }
            else if (method == FindBlockMethods.AllBlocks)
            {
                System.Collections.Generic.List<Coordinate> all = this.TriggerAllBlocks(input);
                fetchedCoordsList.Add(all);
            }
            else if (method == FindBlockMethods.Column)
            {
                RUp();
                RDown();
            }
            else if (method == FindBlockMethods.Row)
            {
                RRight();
                RLeft();
            }
            else if (method == FindBlockMethods.Cross)
            {
                RLeft();
                RRight();
                RUp();
                RDown();
            }
            else if (method == FindBlockMethods.X)
            {
                RDownLeft();
                RUpLeft();
                RDownRight();
                RUpRight();

            }
            else if (method == FindBlockMethods.LeftLean)
            {

                RDownLeft();
                RUpLeft();

            }
            else if (method == FindBlockMethods.RightLean)
            {

                RDownRight();
                RUpRight();

            }
            else if (method == FindBlockMethods.SquareSmall)
            {
                System.Collections.Generic.List<Coordinate> temp = this.TriggerSquareSmall(input);
                fetchedCoordsList.Add(temp);

            }
            else if (method == FindBlockMethods.SquareBig)
            {
                System.Collections.Generic.List<Coordinate> temp = this.TriggerSquareBig(input);
                fetchedCoordsList.Add(temp);
            }
            else
            {
                Debug.LogError("Not Special Trigger Explode !" + method.ToString());
            }

            return fetchedCoordsList;
        }
        public delegate bool CheckBlockDelegate(int id);

        private delegate bool ProcessDelegate(Coordinate c, System.Collections.Generic.List<Coordinate> singleList);

        private delegate void ProcessOneDirectionDelegate();

        /// <summary>
        /// Walks from center in steps of step, center excluded, over the eliminated snapshot, and
        /// returns the first cell whose removed block's ID satisfies func. Returns
        /// Coordinate.Default when the walk leaves the grid. A zero step never leaves center.
        /// </summary>
        public Coordinate GetFirstBoneCoordinate(Coordinate center, Coordinate step, CheckBlockDelegate func)
        {
            Coordinate result = Coordinate.Default;
            for (Coordinate ping = center + step; CoreUtility.ValidCoordinate(ping); ping += step)
            {
                CoreBlock block = m_eliminatedBlockArray[ping.x, ping.y];
                if (block != null)
                {
                    if (func(block.ID))
                    {
                        result = ping;
                        break;
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// A path being followed during Generate: current is the index of its next node, and row is
        /// the row that step reaches.
        /// </summary>
        public class PathCheckNode
        {
            public FallPath path;
            public int current;
            public int row;
        }

        /// <summary>
        /// Sort key y*1000 - x, ordered descending. (1,5) sorts before (2,5), which sorts before
        /// (0,3).
        /// </summary>
        public class PathFindNode : System.IComparable
        {
            public Coordinate coord;
            public Coordinate root;

            public int CompareTo(object obj)
            {
                PathFindNode other = obj as PathFindNode;
                return (other.coord.y * 1000 - other.coord.x) - (coord.y * 1000 - coord.x);
            }
        }

        /// <summary>
        /// Marks every jam floor cell as free and starts the backtracking placement over
        /// specialBlocks[start..end).
        /// </summary>
        public bool TryLocateSpecialBlocks(System.Collections.Generic.List<CoreSpecialBlock> specialBlocks, int start, int end)
        {
            //find all blockjam
            System.Collections.Generic.Dictionary<Coordinate, bool> coordStateMap = new System.Collections.Generic.Dictionary<Coordinate, bool>();

            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];

                if (CoreDefine.IsJam(panBlock.ID))
                {
                    coordStateMap.Add(coord, true);
                }
            }

            System.Collections.Generic.List<CoreSpecialBlock> locateArray = new System.Collections.Generic.List<CoreSpecialBlock>();

            System.Collections.Generic.List<CoreSpecialBlock> disabledBlock = new System.Collections.Generic.List<CoreSpecialBlock>();

            return this.TryLocateSpecialBlocks(specialBlocks, coordStateMap, locateArray, start, end, disabledBlock);
        }

        /// <summary>
        /// Places specialBlocks[start] and then the rest by backtracking. A candidate anchor is a
        /// free jam cell whose width-by-height footprint, for example (3,3),(4,3),(3,4),(4,4) for
        /// 2x2, is all inside the grid, all jam and all free. It must also not be disabled for this
        /// type. Candidates are shuffled and tried in turn, each marking its footprint taken in a
        /// copied map before recursing. Once start reaches end, every placement found is added to
        /// m_specialBlocks.
        /// </summary>
        public bool TryLocateSpecialBlocks(System.Collections.Generic.List<CoreSpecialBlock> specialBlocks,
            System.Collections.Generic.Dictionary<Coordinate, bool> coordStateMap,
            System.Collections.Generic.List<CoreSpecialBlock> locateArray, int start, int end, System.Collections.Generic.List<CoreSpecialBlock> disableArray)
        {
            bool result = false;

            if (start != end)
            {
                //extract 
                CoreSpecialBlock block = specialBlocks[start];
                BlockSpecialType type = block.Type;

                System.Collections.Generic.List<CoreSpecialBlock> probableList = new System.Collections.Generic.List<CoreSpecialBlock>();

                foreach (KeyValuePair<Coordinate, bool> item in coordStateMap)
                {
                    bool state = item.Value;
                    Coordinate coord = item.Key;

                    if (state)
                    {
                        bool allCoverFree = true;
                        System.Collections.Generic.List<Coordinate> coverCoords = new System.Collections.Generic.List<Coordinate>();

                        BlockSize size = CoreDefine.SpecialBlockSizes[type];

                        for (int i = 0; i < size.width; i++)
                        {
                            for (int j = 0; j < size.height; j++)
                            {
                                Coordinate test = new Coordinate(coord.x + i, coord.y + j);
                                if (CoreUtility.ValidCoordinate(test))
                                {
                                    coverCoords.Add(test);

                                    if (coordStateMap.ContainsKey(test))
                                    {
                                        if (!coordStateMap[test])
                                        {
                                            allCoverFree = false;
                                        }
                                    }
                                    else
                                    {
                                        allCoverFree = false;
                                    }
                                }
                                else
                                {
                                    allCoverFree = false;
                                }
                            }
                        }

                        if (allCoverFree)
                        {
                            bool isDisabled = false;
                            for (int k = 0; k < disableArray.Count; k++)
                            {
                                if (type == disableArray[k].Type && coord == disableArray[k].Coord)
                                {
                                    isDisabled = true;
                                }
                            }
                            if (!isDisabled)
                            {
                                CoreSpecialBlock sp = new CoreSpecialBlock(this, type);
                                sp.Coord = coord;

                                sp.CoverCoords = coverCoords;
                                probableList.Add(sp);
                            }
                        }
                    }
                }

                // Counts the run of same-type blocks starting here. If there are fewer candidates
                // than that, the branch fails at once.
                int count = 0;
                for (int i = start; i < end; i++)
                {
                    CoreSpecialBlock bl = specialBlocks[i];
                    if (bl.Type == type)
                    {
                        count++;
                    }
                    else
                    {
                        break;
                    }
                }

                if (probableList.Count >= count)
                {
                    CoreUtility.Shuffle(probableList);

                    for (int i = 0; i < probableList.Count; i++)
                    {
                        CoreSpecialBlock probableBlock = probableList[i];
                        System.Collections.Generic.Dictionary<Coordinate, bool> cloneMap = new System.Collections.Generic.Dictionary<Coordinate, bool>(coordStateMap);

                        for (int j = 0; j < probableBlock.CoverCoords.Count; j++)
                        {
                            cloneMap[probableBlock.CoverCoords[j]] = false;
                        }

                        System.Collections.Generic.List<CoreSpecialBlock> clonePlaceArray = new System.Collections.Generic.List<CoreSpecialBlock>(locateArray);
                        clonePlaceArray.Add(probableBlock);

                        System.Collections.Generic.List<CoreSpecialBlock> cloneDisableArray = new System.Collections.Generic.List<CoreSpecialBlock>(disableArray);

                        if (TryLocateSpecialBlocks(specialBlocks, cloneMap, clonePlaceArray, start + 1, end, cloneDisableArray))
                        {
                            result = true;
                            break;
                        }
                        else
                        {
                            cloneDisableArray.Add(probableBlock);
                        }
                    }
                }
            }
            else
            {
                m_specialBlocks.AddRange(locateArray);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Tries random anchors from validCoords until a width-by-height footprint starting there
        /// lies on playable cells that the chosen layer can take. placeCoords then holds the
        /// footprint. A failed anchor is removed and placeCoords cleared, and the method returns
        /// false once no anchors remain.
        /// </summary>
        public bool TryLocateSize(BlockSize size, System.Collections.Generic.List<Coordinate> validCoords, PanLayer layer, System.Collections.Generic.List<Coordinate> placeCoords)
        {

            System.Collections.Generic.List<Coordinate> clone = new System.Collections.Generic.List<Coordinate>(validCoords);
            bool result = false;
            while (!result)
            {
                int index = UnityEngine.Random.Range(0, clone.Count);
                Coordinate targetCoord = clone[index];
                bool fits = true;

                for (int i = targetCoord.x; i < targetCoord.x + size.width; i++)
                {
                    for (int j = targetCoord.y; j < targetCoord.y + size.height; j++)
                    {
                        Coordinate test = new Coordinate(i, j);

                        if (m_validCoords.Contains(test))
                        {
                            placeCoords.Add(test);

                            if (layer == PanLayer.PanBlock && this.CanPlacePanBlock(test) == false)
                            {
                                fits = false;
                                break;
                            }
                            else if (layer == PanLayer.Block && this.CanPlaceBlock(test) == false)
                            {
                                fits = false;
                                break;
                            }
                            else if (layer == PanLayer.Buff && this.CanPlaceBuff(test) == false)
                            {
                                fits = false;
                                break;
                            }
                        }
                        else
                        {
                            fits = false;
                            break;
                        }
                    }
                }

                if (!fits)
                {
                    placeCoords.Clear();
                    clone.Remove(targetCoord);
                    if (clone.Count == 0)
                    {
                        break;
                    }
                }
                else
                {
                    result = true;
                }


            }

            return result;
        }
        #endregion

        #region check Process

        /// <summary>
        /// Skill and prop units are queued as they are. A match unit that shares a block with
        /// queued units absorbs them, takes the shared block as its trigger and replaces them.
        /// Units with MatchMethod.None are dropped.
        /// </summary>
        public void AddMatchedUnit(CoreMatchListUnit unit)
        {
            if (unit.TriggerType == TriggerType.Skill || unit.TriggerType == TriggerType.Proper)
            {
                m_matchedUnits.Add(unit);
            }
            else if (unit.Method != MatchMethod.None)
            {//覆盖
                System.Collections.Generic.List<CoreMatchListUnit> needRemoveList = new System.Collections.Generic.List<CoreMatchListUnit>();

                for (int i = 0; i < m_matchedUnits.Count; i++)
                {
                    CoreMatchListUnit testUnit = m_matchedUnits[i];
                    CoreBlock block = testUnit.GetOverlapedBlock(unit);
                    if (block != null)
                    {
                        //match to 5
                        unit.Append(testUnit);
                        unit.TriggerBlock[0] = block;
                        needRemoveList.Add(testUnit);
                    }
                }

                for (int i = 0; i < needRemoveList.Count; i++)
                {
                    m_matchedUnits.Remove(needRemoveList[i]);
                }
                m_matchedUnits.Add(unit);
            }
        }

        /// <summary>
        /// Finds every match on the board after a fall, skipping blocks already inside a found
        /// match, and queues each as an AutoFall unit. Cells whose blocks turned neighbours are
        /// also checked at their old coordinates. Both the fall record and the turn record are
        /// cleared at the end, so this runs once per fall cycle.
        /// </summary>
        public bool CheckMatched()
        {
            bool result = false;

            System.Collections.Generic.List<CoreBlock> fetchedBlocks = new System.Collections.Generic.List<CoreBlock>();

            foreach (CoreBlock block in m_blockArray)
            {
                if (block != null && !fetchedBlocks.Contains(block))
                {
                    CoreMatchListUnit unit = this.CheckMatchSingle(block.Coord);
                    unit.TriggerType = TriggerType.AutoFall;
                    if (unit.Method != MatchMethod.None)
                    {
                        fetchedBlocks.AddRange(unit.MatchList);
                        this.AddMatchedUnit(unit);
                        if (result == false)
                        {
                            result = true;
                        }

                    }

                }
            }

            //turn down result
            foreach (KeyValuePair<CoreBlock, System.Collections.Generic.List<CoreBlock>> item in m_turnBlockDic)
            {
                if (!fetchedBlocks.Contains(item.Key))
                {
                    CoreMatchListUnit unit = this.CheckMatchSingle(item.Key.Coord);
                    if (unit.Method != MatchMethod.None)
                    {
                        fetchedBlocks.AddRange(unit.MatchList);

                        unit.TriggerType = TriggerType.AutoFall;
                        AddMatchedUnit(unit);
                        if (result == false)
                        {
                            result = true;
                        }
                    }
                }
            }

            m_falledBlocks.Clear();
            m_turnBlockDic.Clear();
            return result;
        }

        /// <summary>
        /// Pairs block with each same-colour block up to two cells away in its row and column.
        /// Blocks in buffer are skipped, and pairs are stored as [block, other].
        /// </summary>
        public bool FetchMatchBlockPair(CoreBlock block, System.Collections.Generic.List<CoreBlock[]> matchPairList, System.Collections.Generic.List<CoreBlock> buffer)
        {
            bool result = false;

            if (block != null)
            {
                //find match pair
                for (int i = block.Coord.x - 2; i <= block.Coord.x + 2; i++)
                {
                    Coordinate test = new Coordinate(i, block.Coord.y);

                    if (test != block.Coord && CoreUtility.ValidCoordinate(test))
                    {
                        CoreBlock testBlock = this[test];

                        if (testBlock != null && !(buffer.Contains(testBlock)) && this.CheckTwoBlockMatched(block, testBlock))
                        {
                            CoreBlock[] blocks = new CoreBlock[2];
                            blocks[0] = block;
                            blocks[1] = testBlock;

                            matchPairList.Add(blocks);
                            if (result == false)
                            {
                                result = true;
                            }
                        }
                    }
                }

                for (int i = block.Coord.y - 2; i <= block.Coord.y + 2; i++)
                {
                    Coordinate test = new Coordinate(block.Coord.x, i);

                    if (test != block.Coord && CoreUtility.ValidCoordinate(test))
                    {
                        CoreBlock testBlock = this[test];

                        if (testBlock != null && !(buffer.Contains(testBlock)) && this.CheckTwoBlockMatched(block, testBlock))
                        {
                            CoreBlock[] blocks = new CoreBlock[2];
                            blocks[0] = block;
                            blocks[1] = testBlock;

                            matchPairList.Add(blocks);
                            if (result == false)
                            {
                                result = true;
                            }
                        }
                    }
                }
            }



            return result;
        }

        /// <summary>
        /// Asks whether a block of matchType placed at coord would make three in a line. The cell
        /// itself is not read. Runs extend outward through blocks of that type that can match. With
        /// two such blocks to the left, pLeft = x-2 and pRight = x, so 2 &gt;= 2 returns true.
        /// </summary>
        public bool CheckCanMatchSingle(Coordinate coord, MatchType matchType)
        {
            int pLeft = coord.x;
            int pRight = coord.x;
            int pDown = coord.y;
            int pUp = coord.y;

            for (int i = coord.x - 1; i >= 0; i--)
            {
                CoreBlock testBlock = m_blockArray[i, coord.y];
                if (testBlock != null && testBlock.MatchType == matchType && testBlock.CanMatch)
                {
                    pLeft = i;
                }
                else
                {
                    break;
                }
            }

            for (int i = coord.x + 1; i < CoreDefine.PANWIDTH; i++)
            {
                CoreBlock testBlock = m_blockArray[i, coord.y];
                if (testBlock != null && testBlock.MatchType == matchType && testBlock.CanMatch)
                {
                    pRight = i;
                }
                else
                {
                    break;
                }
            }

            for (int i = coord.y - 1; i >= 0; i--)
            {
                CoreBlock testBlock = m_blockArray[coord.x, i];
                if (testBlock != null && testBlock.MatchType == matchType && testBlock.CanMatch)
                {
                    pDown = i;
                }
                else
                {
                    break;
                }
            }

            for (int i = coord.y + 1; i < CoreDefine.PANHEIGHT; i++)
            {
                CoreBlock testBlock = m_blockArray[coord.x, i];
                if (testBlock != null && testBlock.MatchType == matchType && testBlock.CanMatch)
                {
                    pUp = i;
                }
                else
                {
                    break;
                }
            }

            if (pRight - pLeft >= 2 || pUp - pDown >= 2)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// error ,match from 3 in blocksnum 
        /// </summary>
        /// <param name="coord"></param>
        /// <returns></returns>
        public CoreMatchListUnit CheckMatchSingle(Coordinate coord)
        {
            // Extends runs from coord in all four directions through blocks that match the block
            // at coord. Any run spanning three or more cells is added without the centre, and the
            // centre is added last. With a horizontal run at x 2..4 and centre 3, the list is [x2,
            // x4, x3]. CoreMatchListUnit works out the match method from this list.
            System.Collections.Generic.List<CoreBlock> fetchBlocks = new System.Collections.Generic.List<CoreBlock>();
            CoreBlock block = m_blockArray[coord.x, coord.y];
            if (block == null)
            {
                PelviRio.GameDebug.LogError("There is no Block in this coord ,Please Check it " + coord.ToString());
            }
            int pLeft = coord.x;
            int pRight = coord.x;
            int pDown = coord.y;
            int pUp = coord.y;


            for (int i = coord.x - 1; i >= 0; i--)
            {
                CoreBlock testBlock = m_blockArray[i, coord.y];
                if (testBlock != null && this.CheckTwoBlockMatched(block, testBlock))
                {
                    pLeft = i;
                }
                else
                {
                    break;
                }
            }

            for (int i = coord.x + 1; i < CoreDefine.PANWIDTH; i++)
            {
                CoreBlock testBlock = m_blockArray[i, coord.y];
                if (testBlock != null && this.CheckTwoBlockMatched(block, testBlock))
                {
                    pRight = i;
                }
                else
                {
                    break;
                }
            }

            for (int i = coord.y - 1; i >= 0; i--)
            {
                CoreBlock testBlock = m_blockArray[coord.x, i];
                if (testBlock != null && this.CheckTwoBlockMatched(block, testBlock))
                {
                    pDown = i;
                }
                else
                {
                    break;
                }
            }

            for (int i = coord.y + 1; i < CoreDefine.PANHEIGHT; i++)
            {
                CoreBlock testBlock = m_blockArray[coord.x, i];
                if (testBlock != null && this.CheckTwoBlockMatched(block, testBlock))
                {
                    pUp = i;
                }
                else
                {
                    break;
                }
            }

            if (pRight - pLeft >= 2)
            {
                //match
                for (int i = pLeft; i <= pRight; i++)
                {
                    if (i != coord.x)
                    {
                        fetchBlocks.Add(m_blockArray[i, coord.y]);
                    }
                }
            }

            if (pUp - pDown >= 2)
            {
                //match
                for (int i = pDown; i <= pUp; i++)
                {
                    if (i != coord.y)
                    {
                        fetchBlocks.Add(m_blockArray[coord.x, i]);
                    }
                }
            }

            fetchBlocks.Add(block);

            CoreMatchListUnit result = new CoreMatchListUnit(fetchBlocks, block);

            return result;
        }

        public bool CheckBeltMove()
        {
            return m_beltManager.CheckBeltMove();
        }

        /// <summary>
        /// Counts down every registered bomb once per call. Returns false only when there are no
        /// bombs.
        /// </summary>
        public bool CheckBomb()
        {
            if (m_bombBlocks.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < m_bombBlocks.Count; i++)
            {
                m_bombBlocks[i].Data.TurnData.LifeCD--;
            }
            return true;
        }

        /// <summary>
        /// Queues every pre-turn skill to explode.
        /// </summary>
        public void TurnPreturnBlockToPreExplode()
        {
            if (m_preTurnSkillList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_preTurnSkillList.Count; i++)
            {
                CoreBlock block = m_preTurnSkillList[i];
                WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block, block.Data.ExplodeData);
                m_preExpManager.AddWaitForExplodeBlock(waitBlock);
            }
        }

        /// <summary>
        /// Resets the elimination state of skill blocks on the grid to Normal and queues each one
        /// to explode. Returns whether any were queued.
        /// </summary>
        public bool TurnSkillBlockToPreExplode()
        {
            int count = 0;
            bool result = false;
            for (int i = 0; i < m_allCoords.Count; i++)
            {
                Coordinate coord = m_allCoords[i];

                CoreBlock block = this[coord];
                if (block != null && CoreDefine.IsSkill(block.Type)
                    && count < 3)
                {
                    block.EliminateState = EliminateState.Normal;

                    WaitForExplodeBlock waitBlock = new WaitForExplodeBlock(block, block.Data.ExplodeData);
                    m_preExpManager.AddWaitForExplodeBlock(waitBlock);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The chain is finished only when nothing is queued, no new match exists, and no
        /// pre-explode or combo block is waiting. Each check after the first can queue or explode
        /// blocks, so the order matters.
        /// </summary>
        public bool CheckEliminateEnd()
        {
            if (m_matchedUnits.Count != 0)
            {
                return false;
            }
            if (this.CheckMatched())
            {
                return false;
            }
            if (this.CheckPreExplodeBlock())
            {
                return false;
            }
            if (this.CheckComboBlock())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Queues a Collect unit for each collect spot that currently holds a collect block.
        /// </summary>
        private bool CheckCollectBlock()
        {
            bool result = false;

            for (int i = 0; i < m_panConfig.CollectSpots.Count; i++)
            {
                CoreBlock block = this[m_panConfig.CollectSpots[i]];
                if (block != null && block.Data.EliminateData.EliminateType == CoreEliminateType.Collect)
                {
                    CoreMatchListUnit unit = new CoreMatchListUnit(block, TriggerType.Collect);
                    this.AddMatchedUnit(unit);
                    if (!result)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// When any block is waiting to pre-explode, all of them are exploded at once.
        /// </summary>
        public bool CheckPreExplodeBlock()
        {
            bool result = m_preExpManager.CheckPreExplodeBlock();
            if (result)
            {
                m_preExpManager.ExplodeAll();
            }

            return result;
        }

        /// <summary>
        /// Combo blocks queued by the L-L and T-T combos are exploded here when any are ready.
        /// </summary>
        public bool CheckComboBlock()
        {
            bool result = m_preExpManager.CheckComboBlocks();
            if (result)
            {
                m_preExpManager.ExplodeCombo();
            }
            return result;
        }

        /// <summary>
        /// Called after a floor block is destroyed. Every special block that can now be collected
        /// is recorded as destroyed and removed from the board's list.
        /// </summary>
        public void CheckAfterRemove(CorePanBlock panBlock, System.Collections.Generic.List<BlockStatePair> pairs)
        {

            System.Collections.Generic.List<CoreSpecialBlock> juiceBlocks = new System.Collections.Generic.List<CoreSpecialBlock>();
            for (int i = 0; i < m_specialBlocks.Count; i++)
            {
                CoreSpecialBlock specialBlock = m_specialBlocks[i];


                if (specialBlock.CanCollect())
                {
                    BlockStatePair pair = new BlockStatePair(specialBlock, true);
                    pairs.Add(pair);
                    juiceBlocks.Add(specialBlock);
                }
            }

            for (int i = 0; i < juiceBlocks.Count; i++)
            {
                CoreSpecialBlock s = juiceBlocks[i];
                if (m_specialBlocks.Contains(s))
                {
                    m_specialBlocks.Remove(s);
                }
            }
        }
        /// <summary>
        /// Unregisters a block from the manager its ID belongs to, mirroring OnBlockGenerated for
        /// those kinds. It must run before the block leaves the grid.
        /// </summary>
        public void CheckBeforeRemove(CoreBlock block)
        {
            CoreAutoMoveData moveData = block.Data.AutoMoveData;

            if (CoreDefine.IsMole(block.ID))
            {
                m_moleManager.RemoveMole(block);
            }
            else if (CoreDefine.IsBat(block.ID))
            {
                m_batManager.RemoveBat(block);
            }
            else if (CoreDefine.IsCrystal(block.ID))
            {
                m_crystalManager.RemoveCrystal(block);
            }
            else if (CoreDefine.IsCollectBlock(block.ID))
            {
                m_spawner.RemoveCollectBlock(block);
            }

            else if (CoreDefine.IsInjection(block.ID))
            {
                m_injectionManager.RemoveInjection(block);
            }
            else if (CoreDefine.IsShield(block.ID))
            {
                m_shieldManager.RemoveShield(block);
            }
        }
        #endregion




        /// <summary>
        /// Advances the per-round timers of the listed managers.
        /// </summary>
        public void RoundEnd()
        {
            m_injectionManager.RoundEnd();
            m_moleManager.RoundEnd();
            m_batManager.RoundEnd();
            m_skillSpawn.RoundEnd();
            m_panRollManager.RoundEnd();
        }

        #endregion
        #region envelope method

        public bool InEnvelop(Coordinate coord)
        {
            return m_envelop.InEnvelop(coord);
        }

        public bool UponEnvelop(Coordinate coord)
        {
            return m_envelop.UponEnvelop(coord);

        }

        public bool XCrossEnvelop(Coordinate coord)
        {
            return m_envelop.XCrossEnvelop(coord);
        }
        public bool YCrossEnvelop(Coordinate coord)
        {
            return m_envelop.YCrossEnvelop(coord);
        }
        #endregion

        #region can fall
        /// <summary>
        /// Whether a fall path may pass through coord. Inside the envelope (below its top) the
        /// floor must accept blocks and any block there must be able to fall. Above the envelope
        /// only the floor is checked, and only for in-grid cells, so cells beyond the grid always
        /// pass. Anywhere else the answer is false.
        /// </summary>
        public bool CanFallCross(Coordinate coord)
        {
            if (m_envelop.UnderEnvelop(coord))
            {
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                if (!(panBlock.PanData.CanPlaceBlock))
                {
                    return false;
                }
                CoreBlock block = this[coord];
                if (block != null)
                {
                    return block.CanFall;
                }
                else
                {
                    return true;
                }
            }
            else if (m_envelop.UponEnvelop(coord))
            {
                if (CoreUtility.ValidCoordinate(coord))
                {
                    CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];
                    if (!(panBlock.PanData.CanPlaceBlock))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether coord can supply a falling block. Inside the envelope, a claimed cell qualifies
        /// if its claim holds a block, or if the claim is null but a fallable block sits there. An
        /// unclaimed cell qualifies if its block can fall and is not already falling. Above the
        /// envelope any cell qualifies unless it already spawned this pass or is a Wall.
        /// </summary>
        private bool CanFallFrom(Coordinate coord, System.Collections.Generic.Dictionary<Coordinate, CoreBlock> caculatedCoords)
        {
            if (this.InEnvelop(coord))
            {
                if (caculatedCoords.ContainsKey(coord))
                {
                    if ((caculatedCoords[coord] == null && this[coord] != null && this[coord].CanFall) || caculatedCoords[coord] != null)
                    {
                        return true;
                    }

                }
                else if (this[coord] != null && this[coord].CanFall && !m_falledBlocks.ContainsKey(this[coord]))
                {
                    return true;
                }
            }
            else if (this.UponEnvelop(coord))
            {
                if (m_generatedBlocks.ContainsKey(coord))
                {
                    return false;
                }

                if (CoreUtility.ValidCoordinate(coord) && m_panBlockArray[coord.x, coord.y].Type == PanBlockType.Wall)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        #endregion
        #region can switch

        /// <summary>
        /// A swap of two skills works without a colour match when one side sweeps a colour and the
        /// other has a matchable colour, or both sweep. It also works when both sides have a real
        /// explode method.
        /// </summary>
        private bool CanSpecialSwitch(CoreBlock from, CoreBlock to)
        {
            CoreExplodeData givenData = from.Data.ExplodeData;
            CoreExplodeData selectedData = to.Data.ExplodeData;

            MatchType givenMatch = from.Data.MatchData.MatchType;
            MatchType selectedMatch = to.Data.MatchData.MatchType;

            bool givenIsMatch = from.Data.MatchData.Match;
            bool selecteIsMatch = to.Data.MatchData.Match;

            if ((givenData.ExplodeType == FindBlockMethods.SameColor && CoreDefine.IsMatchable(selectedMatch) && selecteIsMatch) ||
                (selectedData.ExplodeType == FindBlockMethods.SameColor && CoreDefine.IsMatchable(givenMatch) && givenIsMatch) ||
                (givenData.ExplodeType == FindBlockMethods.SameColor && selectedData.ExplodeType == FindBlockMethods.SameColor))
            {
                return true;
            }

            if (givenData.ExplodeType != FindBlockMethods.None && givenData.ExplodeType != FindBlockMethods.Default
                && selectedData.ExplodeType != FindBlockMethods.None && selectedData.ExplodeType != FindBlockMethods.Default)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the blocks' current cells, so it reports whether either cell is in a match as the
        /// board stands now.
        /// </summary>
        private bool CanNormalSwitch(CoreBlock from, CoreBlock to)
        {
            CoreMatchListUnit fromUnit = this.CheckMatchSingle(from.Coord);
            CoreMatchListUnit toUnit = this.CheckMatchSingle(to.Coord);

            if (fromUnit.Method != MatchMethod.None || toUnit.Method != MatchMethod.None)
            {
                return true;
            }

            return false;
        }

        public bool CanSwitchThenMatch(CoreBlock from, CoreBlock to)
        {
            return CanSpecialSwitch(from, to) || CanNormalSwitch(from, to);
        }
        #endregion
        #region single block method

        /// <summary>
        /// False for cells outside the grid and for empty cells. Otherwise the block decides.
        /// </summary>
        public bool CanMatch(Coordinate coord)
        {
            bool result = true;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CoreBlock block = this[coord];

                if (block == null)
                {
                    result = false;
                }
                else
                {
                    result = block.CanMatch;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same as CanMatch for picking, and it also logs invalid coordinates.
        /// </summary>
        public bool CanPick(Coordinate coord)
        {
            bool result = true;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CoreBlock block = this[coord];

                if (block == null)
                {
                    result = false;
                }
                else
                {
                    result = block.CanPick;
                }
            }
            else
            {
                result = false;
                PelviRio.GameDebug.Log("Coord is invalid");
            }

            return result;
        }

        public bool CanSwitch(Coordinate coord)
        {
            bool result = true;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CoreBlock block = this[coord];

                if (block == null)
                {
                    result = false;
                }
                else
                {
                    result = block.CanSwitch;
                }
            }
            else
            {
                result = false;
            }

            return result;

        }

        /// <summary>
        /// The cell must be inside the grid and playable, and its block must allow relocation.
        /// </summary>
        public bool CanRelocate(Coordinate coord)
        {
            bool result = false;
            if (CoreUtility.ValidCoordinate(coord))
            {
                CorePanBlock panBlock = m_panBlockArray[coord.x, coord.y];

                if (panBlock.Type != PanBlockType.Empty && panBlock.Type != PanBlockType.Wall)
                {
                    CoreBlock block = this[coord];
                    if (block != null)
                    {
                        if (block.CanRelocate)
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        public System.Collections.Generic.List<Coordinate> GetTopRowCoords()
        {
            return m_envelop.GetTopCoords();
        }

        #region Tool Methods 

        /// <summary>
        /// For a non-playable cell, lists which neighbours are playable so its border can be drawn.
        /// Letters L, R, D and U are added in that order for orthogonal neighbours. A ",CornerXY"
        /// tag is added for each playable diagonal whose two adjoining orthogonals are not
        /// playable. A cell with only its left and up neighbours playable gives "LU", and one with
        /// only its lower-left diagonal gives ",CornerLD". Playable cells give an empty string.
        /// </summary>
        public string FetchEnvelopName(int x, int y)
        {
            System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();

            Coordinate test = new Coordinate(x, y);

            if (!IsValidCoord(test))
            {
                Coordinate left = CoreUtility.GetCoordBaseDirection(test, Direction.Left, 1);
                if (IsValidCoord(left))
                {
                    sbuilder.Append("L");
                }

                Coordinate right = CoreUtility.GetCoordBaseDirection(test, Direction.Right, 1);
                if (IsValidCoord(right))
                {
                    sbuilder.Append("R");
                }

                Coordinate down = CoreUtility.GetCoordBaseDirection(test, Direction.Down, 1);
                if (IsValidCoord(down))
                {
                    sbuilder.Append("D");
                }

                Coordinate up = CoreUtility.GetCoordBaseDirection(test, Direction.Up, 1);
                if (IsValidCoord(up))
                {
                    sbuilder.Append("U");
                }

                Coordinate cornerLeftDown = CoreUtility.GetCoordBaseDirection(left, Direction.Down, 1);
                Coordinate cornerLeftUp = CoreUtility.GetCoordBaseDirection(left, Direction.Up, 1);
                Coordinate cornerRightDown = CoreUtility.GetCoordBaseDirection(right, Direction.Down, 1);
                Coordinate cornerRightUp = CoreUtility.GetCoordBaseDirection(right, Direction.Up, 1);

                if (IsValidCoord(cornerLeftDown) && !IsValidCoord(left) && !IsValidCoord(down))
                {
                    sbuilder.Append(",CornerLD");
                }

                if (IsValidCoord(cornerLeftUp) && !IsValidCoord(left) && !IsValidCoord(up))
                {
                    sbuilder.Append(",CornerLU");
                }

                if (IsValidCoord(cornerRightDown) && !IsValidCoord(right) && !IsValidCoord(down))
                {
                    sbuilder.Append(",CornerRD");
                }

                if (IsValidCoord(cornerRightUp) && !IsValidCoord(right) && !IsValidCoord(up))
                {
                    sbuilder.Append(",CornerRU");
                }
            }

            return sbuilder.ToString();
        }

        #endregion





    }

}

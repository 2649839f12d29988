/*
 * Builds a board from level 100001 after loading every data table into its singleton manager, then
 * drives it with the same calls a board scene would make. Paint repaints the board with a pattern
 * that has no match, plus a few chosen cells, so each test starts from a known layout. Swap and
 * Resolve then play a move and its consequences, in that order, and the tests check the board
 * between the elimination and the refill and again after it. The managers are shared static state.
 * NewBoard reloads them for each board, and two tests add extra rows to them.
 */
using System;
using System.Collections.Generic;
using Garvibex;
using Garvibex.Core;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays a board built from a level's LevelPanData through CoreBlockPan's own calls: swaps,
    /// eliminations, refills, special blocks, the shuffle, and the score of a cascade.
    /// </summary>
    public class CoreRulesTests
    {
        // Level pans of LevelPanData: a full 9x9 board of normal tiles with random colours.
        const int LevelPanId = 100001;

        // The tables the board reads, in GameDataManager.InitManager's order.
        static readonly string[] Tables =
        {
            "MoveData", "EliminateData", "ExplodeData", "MatchData", "TurnData", "AutoMoveData",
            "BlockTriggerData", "BlockEffectData", "BlockExtraData", "BlockInstanceData", "BlockBuffData",
            "LevelPanData", "PanBlockData", "TransporterData", "BlockSpecialData", "GameConfigData",
        };

        /// <summary>
        /// Maps each table name to the singleton manager that parses it. NewBoard indexes this with
        /// every name in Tables, so a name listed there but missing here throws
        /// KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<string, IDataResolver> Managers = new Dictionary<string, IDataResolver>
        {
            { "MoveData", MoveDataManager.Instance },
            { "EliminateData", EliminateDataManager.Instance },
            { "ExplodeData", ExplodeDataManager.Instance },
            { "MatchData", MatchDataManager.Instance },
            { "TurnData", TurnDataManager.Instance },
            { "AutoMoveData", AutoMoveDataManager.Instance },
            { "BlockTriggerData", BlockTriggerDataManager.Instance },
            { "BlockEffectData", BlockEffectDataManager.Instance },
            { "BlockExtraData", BlockExtraDataManager.Instance },
            { "BlockInstanceData", BlockInstanceDataManager.Instance },
            { "BlockBuffData", BlockBuffDataManager.Instance },
            { "LevelPanData", LevelPanDataManager.Instance },
            { "PanBlockData", PanBlockDataManager.Instance },
            { "TransporterData", TransporterDataManager.Instance },
            { "BlockSpecialData", BlockSpecialDataManager.Instance },
            { "GameConfigData", GameConfigDataManager.Instance },
        };

        // Colour index 0..5 -> normal block ids 140001..140006.
        static int Normal(int color)
        {
            // No range check is made. Callers pass only the constants 0..5 or (x + 3y) % 6, so
            // Normal(5) gives 140006, the highest id used.
            return 140001 + color;
        }

        /// <summary>
        /// Builds a fresh, initialised board. Every test but the belt test starts here and then
        /// repaints the board. The belt test calls this only to get the tables loaded.
        /// </summary>
        static CoreBlockPan NewBoard()
        {
            TestData.Fresh();

            foreach (string table in Tables)
            {
                TextAsset asset = Resources.Load<TextAsset>("Data/" + table);
                // Fails with a clear assertion when a table resource is missing, instead of
                // failing later inside the manager with a null asset.
                Assert.NotNull(asset);
                // Each manager is reset right before its load. The buff and belt tests load extra
                // rows into these same singletons.
                Managers[table].ResetData();
                // The table name is the assertion message, so a failed parse names its table.
                Assert.True(Managers[table].LoadDataFromAsset(asset), table);
            }

            LevelPanData level = LevelPanDataManager.Instance.GetData(LevelPanId);
            Assert.NotNull(level);
            CoreBlockPan pan = new CoreBlockPan(level);
            // Init runs after construction. The first test shows that only then is every cell of
            // the level filled.
            pan.Init();
            return pan;
        }

        /// <summary>
        /// Repaints the board as colour (x + 3y) mod 6, which holds no match and no move, then
        /// applies the given cells (block ids).
        /// </summary>
        static void Paint(CoreBlockPan pan, Dictionary<Coordinate, int> cells)
        {
            // Walks the whole PANWIDTH x PANHEIGHT grid rather than ValidCoords, so every cell of
            // the level must already hold a block. In (x + 3y) % 6, neighbours in a row differ by
            // 1 and neighbours in a column by 3, so no two adjacent cells share a colour. Row 0
            // reads 0,1,2,3,4,5,0,1,2 and row 1 reads 3,4,5,0,1,2,3,4,5.
            for (int x = 0; x < CoreDefine.PANWIDTH; x++)
            {
                for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
                {
                    Coordinate c = new Coordinate(x, y);
                    int id = cells.ContainsKey(c) ? cells[c] : Normal((x + 3 * y) % 6);
                    // Passes 0 as the third argument. The buff test passes a buff id in that
                    // position.
                    pan.BlockChangeToType(pan[c], id, 0, BlockGenerateFromType.Init);
                }
            }
            // Checks the overrides after painting, so a layout that already matches fails here
            // instead of giving a misleading swap result.
            foreach (Coordinate c in pan.ValidCoords)
            {
                Assert.Equal(MatchMethod.None, pan.CheckMatchSingle(c).Method);
            }
        }

        /// <summary>
        /// A player's swap as the board scene makes it: refused (and swapped back) unless it
        /// matches; special pairs go off as one unit.
        /// </summary>
        static bool Swap(CoreBlockPan pan, Coordinate from, Coordinate to)
        {
            // Non-neighbours are refused here before anything moves. For example, (0,0) and (2,0)
            // are two cells apart.
            if (!pan.CheckTwoBlockCanSwitch(from, to))
            {
                return false;
            }
            CoreBlock a = pan[from];
            CoreBlock b = pan[to];
            // The blocks are switched first because CanSwitchThenMatch judges the board as it is
            // after the switch. When no match comes of it, the second switch puts a and b back in
            // their cells.
            pan.SwitchTwoBlock(a, b);
            if (!pan.CanSwitchThenMatch(a, b))
            {
                pan.SwitchTwoBlock(a, b);
                return false;
            }
            // The explode types of the two swapped blocks choose how the move is queued. If either
            // block is SameColor, one unit is queued with that block first. If both have an area
            // pattern (neither None nor Self), both go off together as one unit. Otherwise each
            // block's own line match is checked at its new cell.
            FindBlockMethods ea = a.Data.ExplodeData.ExplodeType;
            FindBlockMethods eb = b.Data.ExplodeData.ExplodeType;
            if (ea == FindBlockMethods.SameColor || eb == FindBlockMethods.SameColor)
            {
                pan.AddMatchedUnit(ea == FindBlockMethods.SameColor
                    ? new CoreMatchListUnit(a, b, TriggerType.SwitchMatch)
                    : new CoreMatchListUnit(b, a, TriggerType.SwitchMatch));
            }
            else if (ea != FindBlockMethods.None && ea != FindBlockMethods.Self && eb != FindBlockMethods.None && eb != FindBlockMethods.Self)
            {
                pan.AddMatchedUnit(new CoreMatchListUnit(a, b, TriggerType.SwitchMatch));
            }
            else
            {
                // a.Coord is now the cell a moved into, so both new positions are checked; either
                // side may be the one that matches.
                pan.AddMatchedUnit(pan.CheckMatchSingle(a.Coord));
                pan.AddMatchedUnit(pan.CheckMatchSingle(b.Coord));
            }
            return true;
        }

        /// <summary>
        /// One pass of Resolve: the units eliminated in that pass and the score StepScore gave
        /// them.
        /// </summary>
        class Step
        {
            public List<CoreEliminateUnit> Units = new List<CoreEliminateUnit>();
            public int Score;
        }

        /// <summary>
        /// The score the board scene gives a step: the match score of each match unit times the
        /// combo, plus the score of every block destroyed.
        /// </summary>
        static int StepScore(CoreCounter counter, List<CoreEliminateUnit> units, int combo)
        {
            // combo is the index of the step, so the first step multiplies match scores by 1 and
            // the next by 2. Only SwitchMatch and AutoFall units add a match score. Every unit
            // adds the score of the blocks it destroyed.
            int score = 0;
            foreach (CoreEliminateUnit unit in units)
            {
                if (unit.TriggerType == TriggerType.SwitchMatch || unit.TriggerType == TriggerType.AutoFall)
                {
                    score += counter.GetMatchScore(unit.Method) * (combo + 1);
                }
                foreach (EliminatedCoordInfo info in unit.EliTarget.EliminatedInfos.Values)
                {
                    foreach (BlockStatePair pair in info.EliminatedElements)
                    {
                        // Elements that were only hit, or that are not blocks, add nothing. Each
                        // destroyed block adds its BlockInstanceData score.
                        if (pair.IsDestroy && CoreDefine.IsBlock(pair.Block.ID))
                        {
                            score += BlockInstanceDataManager.Instance.GetData(pair.Block.ID).Score;
                        }
                    }
                }
            }
            return score;
        }

        /// <summary>
        /// Eliminates the matched units, refills, and repeats while the fall makes new matches.
        /// afterEliminate sees the board between the elimination and the refill of each step.
        /// </summary>
        static List<Step> Resolve(CoreBlockPan pan, Action<int> afterEliminate = null)
        {
            // One counter serves the whole cascade. steps.Count doubles as the combo number.
            CoreCounter counter = new CoreCounter(pan);
            List<Step> steps = new List<Step>();
            // Stops after 50 steps so a board that keeps matching cannot hang the test. The loop
            // goes on only while CheckEliminateEnd leaves new units in MatchedUnit.
            while (pan.MatchedUnit.Count != 0 && steps.Count < 50)
            {
                // PreEliminate runs before Eliminate. The units are read from EliminateUnits only
                // after both calls.
                pan.PreEliminate();
                pan.Eliminate();
                Step step = new Step();
                // Copies the units into the step before the pan's list is cleared below.
                step.Units.AddRange(pan.EliminateUnits);
                step.Score = StepScore(counter, step.Units, steps.Count);
                if (afterEliminate != null)
                {
                    // Runs before any refill, so cleared cells still read null and changed blocks
                    // can be inspected in place.
                    afterEliminate(steps.Count);
                }
                steps.Add(step);
                // The per-step collections are emptied before the refill. Otherwise the next check
                // would see the units just eliminated again.
                pan.MatchedUnit.Clear();
                pan.EliminateUnits.Clear();
                pan.ExplodeSquareCoords.Clear();

                int falls = 0;
                // Each round spawns, lets the blocks land and forgets the fallen blocks. The loop
                // stops when CheckGenerate finds nothing more to do, or after 20 rounds.
                while (pan.CheckGenerate() && falls < 20)
                {
                    pan.Generate();
                    pan.EndFalling();
                    pan.FalledBlocks.Clear();
                    falls++;
                }
                pan.CheckEliminateEnd();
            }
            return steps;
        }

        static void AssertFull(CoreBlockPan pan)
        {
            // Each valid cell must hold a block whose Coord names that same cell and whose state
            // is Free, so no block is left mid-fall.
            foreach (Coordinate c in pan.ValidCoords)
            {
                Assert.NotNull(pan[c]);
                Assert.Equal(c, pan[c].Coord);
                Assert.Equal(BlockState.Free, pan[c].State);
            }
        }

        [Fact]
        public void LevelBoardStartsFullWithAMoveAndNoMatch()
        {
            CoreBlockPan pan = NewBoard();
            // Level 100001 uses every cell of the 9x9 grid.
            Assert.Equal(CoreDefine.PANWIDTH * CoreDefine.PANHEIGHT, pan.ValidCoords.Count);
            AssertFull(pan);
            foreach (Coordinate c in pan.ValidCoords)
            {
                Assert.True(CoreDefine.IsNormal(pan[c].ID));
                Assert.Equal(MatchMethod.None, pan.CheckMatchSingle(c).Method);
            }
            // The board must start with at least one possible move.
            Assert.True(pan.CheckValidMove());
        }

        [Fact]
        public void SwapMakingThreeEliminatesAndRefills()
        {
            CoreBlockPan pan = NewBoard();
            // (2,1) is not overridden, so it keeps colour (2 + 3) % 6 = 5. Swapping it into (2,0)
            // completes 5,5,5 in row 0, and colour 2 from (2,0) moves up to (2,1).
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(0, 0), Normal(5) },
                { new Coordinate(1, 0), Normal(5) },
            });
            // Holds the three blocks that are about to be matched, so the test can later check
            // that new objects replaced them.
            List<CoreBlock> three = new List<CoreBlock> { pan[new Coordinate(0, 0)], pan[new Coordinate(1, 0)], pan[new Coordinate(2, 1)] };

            Assert.True(Swap(pan, new Coordinate(2, 1), new Coordinate(2, 0)));
            List<CoreBlock> afterEliminate = null;
            List<Step> steps = Resolve(pan, s =>
            {
                if (s == 0)
                {
                    afterEliminate = new List<CoreBlock> { pan[new Coordinate(0, 0)], pan[new Coordinate(1, 0)], pan[new Coordinate(2, 0)] };
                }
            });

            Assert.Equal(MatchMethod.MatchThree, steps[0].Units[0].Method);
            Assert.All(afterEliminate, b => Assert.Null(b));
            // All three eliminated pairs are normal blocks.
            Assert.Equal(3, steps[0].Units[0].EliTarget.NormalPairs.Count);
            AssertFull(pan);
            foreach (CoreBlock b in three)
            {
                // A block keeps its last Coord after removal, so this compares the old block with
                // whatever now fills its cell.
                Assert.NotSame(b, pan[b.Coord]);
            }
            // The column above each cleared cell came down one row.
            Assert.Equal(Normal((0 + 3) % 6), pan[new Coordinate(0, 0)].ID);
            // Before the fall, (0,1) held colour 3 and (1,1) held colour 4. These drop one row
            // into the cleared cells.
            Assert.Equal(Normal((1 + 3) % 6), pan[new Coordinate(1, 0)].ID);
        }

        [Fact]
        public void SwapWithoutMatchIsRefused()
        {
            CoreBlockPan pan = NewBoard();
            // With no overrides, (3,3) and (4,3) hold colours 0 and 1, and neither order of them
            // makes a line of three.
            Paint(pan, new Dictionary<Coordinate, int>());
            CoreBlock a = pan[new Coordinate(3, 3)];
            CoreBlock b = pan[new Coordinate(4, 3)];

            Assert.False(Swap(pan, a.Coord, b.Coord));
            // Same checks object identity, proving that Swap switched the blocks back and did not
            // just copy ids.
            Assert.Same(a, pan[new Coordinate(3, 3)]);
            Assert.Same(b, pan[new Coordinate(4, 3)]);
            Assert.Empty(pan.MatchedUnit);
            // Cells that are not neighbours never swap.
            Assert.False(Swap(pan, new Coordinate(0, 0), new Coordinate(2, 0)));
        }

        [Fact]
        public void FourAndFiveMakeTheirSpecialBlocks()
        {
            CoreBlockPan pan = NewBoard();
            // (3,0) keeps colour (3 + 0) % 6 = 3, so moving the 3 from (2,1) into (2,0) makes four
            // in a row, (0,0) to (3,0).
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(0, 0), Normal(3) },
                { new Coordinate(1, 0), Normal(3) },
                { new Coordinate(2, 1), Normal(3) },
            });
            Assert.True(Swap(pan, new Coordinate(2, 1), new Coordinate(2, 0)));
            CoreBlock four = null;
            // The new special block appears at the swapped-in cell (2,0) during the first step.
            List<Step> steps = Resolve(pan, s => { if (s == 0) four = pan[new Coordinate(2, 0)]; });
            Assert.Equal(MatchMethod.MatchFourH, steps[0].Units[0].Method);
            Assert.NotNull(four);
            Assert.True(CoreDefine.IsFour(four.ID));
            Assert.Equal(MatchType.Healer, four.MatchType);
            Assert.Equal(FindBlockMethods.Row, four.Data.ExplodeData.ExplodeType);
            AssertFull(pan);

            pan = NewBoard();
            // Adding colour 3 at (4,0) stretches the row to five, (0,0) to (4,0), once (2,0) is
            // filled.
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(0, 0), Normal(3) },
                { new Coordinate(1, 0), Normal(3) },
                { new Coordinate(4, 0), Normal(3) },
                { new Coordinate(2, 1), Normal(3) },
            });
            Assert.True(Swap(pan, new Coordinate(2, 1), new Coordinate(2, 0)));
            CoreBlock five = null;
            steps = Resolve(pan, s => { if (s == 0) five = pan[new Coordinate(2, 0)]; });
            Assert.Equal(MatchMethod.MatchFive, steps[0].Units[0].Method);
            Assert.NotNull(five);
            Assert.True(CoreDefine.IsFive(five.ID));
            Assert.Equal(FindBlockMethods.SameColor, five.Data.ExplodeData.ExplodeType);
            AssertFull(pan);
        }

        [Fact]
        public void LShapedAndTShapedMatchesMakeTheirBlocks()
        {
            // After the swap, row 0 reads 1,1,1 over (0,0) to (2,0), and (3,0) takes colour 2 from
            // (2,0). Column 2 reads 1,1,1 over (2,0) to (2,2), while (2,3) keeps colour 5.
            CoreBlockPan pan = NewBoard();
            // Row 0 and column 2 meet at the end of both in (2,0): an L.
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(0, 0), Normal(1) },
                { new Coordinate(1, 0), Normal(1) },
                { new Coordinate(2, 1), Normal(1) },
                { new Coordinate(2, 2), Normal(1) },
                { new Coordinate(3, 0), Normal(1) },
            });
            // (3,0) moves into the corner (2,0), which both lines share.
            Assert.True(Swap(pan, new Coordinate(3, 0), new Coordinate(2, 0)));
            CoreBlock l = null;
            List<Step> steps = Resolve(pan, s => { if (s == 0) l = pan[new Coordinate(2, 0)]; });
            Assert.Equal(MatchMethod.MatchL, steps[0].Units[0].Method);
            Assert.True(CoreDefine.IsL(l.ID));
            Assert.Equal(FindBlockMethods.SquareSmall, l.Data.ExplodeData.ExplodeType);

            pan = NewBoard();
            // Row 1 crosses column 2 in the middle of the row at (2,1): a T.
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(1, 1), Normal(0) },
                { new Coordinate(3, 1), Normal(0) },
                { new Coordinate(2, 2), Normal(0) },
                { new Coordinate(2, 3), Normal(0) },
                { new Coordinate(2, 0), Normal(0) },
            });
            // (2,1) had colour 5. With a 0 there, row 1 reads 0,0,0 over (1,1) to (3,1), and
            // column 2 reads 0,0,0 over (2,1) to (2,3).
            Assert.True(Swap(pan, new Coordinate(2, 0), new Coordinate(2, 1)));
            CoreBlock t = null;
            steps = Resolve(pan, s => { if (s == 0) t = pan[new Coordinate(2, 1)]; });
            Assert.Equal(MatchMethod.MatchT, steps[0].Units[0].Method);
            Assert.True(CoreDefine.IsT(t.ID));
            Assert.Equal(MatchType.Warrior, t.MatchType);
            AssertFull(pan);
        }

        [Fact]
        public void SpecialBlockExplodesItsPattern()
        {
            CoreBlockPan pan = NewBoard();
            // Asks CoreDefine for the id of an Assassin block made by a horizontal four. The test
            // expects it to clear its row.
            int rowBlock = CoreDefine.GetBlockSkillID(MatchType.Assassin, MatchMethod.MatchFourH);
            // (2,5) keeps colour (2 + 15) % 6 = 5. After the swap, row 4 has 5, the row block, and
            // 5. The swap can only be accepted if the row block counts as the same colour as its
            // neighbours.
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(0, 4), Normal(5) },
                { new Coordinate(1, 4), rowBlock },
            });
            Assert.True(Swap(pan, new Coordinate(2, 5), new Coordinate(2, 4)));

            List<CoreBlock> row = null;
            List<Step> steps = Resolve(pan, s =>
            {
                if (s == 0)
                {
                    row = new List<CoreBlock>();
                    for (int x = 0; x < CoreDefine.PANWIDTH; x++)
                    {
                        row.Add(pan[new Coordinate(x, 4)]);
                    }
                }
            });

            // The three went, and the row block took its whole row with it.
            Assert.All(row, b => Assert.Null(b));
            CoreEliminateUnit unit = steps[0].Units[0];
            Assert.NotEmpty(unit.EliTarget.TriggerExpPairs);
            TriggerInfo origin = null;
            // Keeps only the last key of the first trigger pair. The test expects that key to be
            // the row block at its own cell.
            foreach (TriggerInfo info in unit.EliTarget.TriggerExpPairs[0].Pair.Keys)
            {
                origin = info;
            }
            Assert.Equal(FindBlockMethods.Row, origin.Method);
            Assert.Equal(new Coordinate(1, 4), origin.Coord);
            AssertFull(pan);
        }

        [Fact]
        public void FiveSwappedWithABlockClearsItsColour()
        {
            CoreBlockPan pan = NewBoard();
            // The five block, CoreDefine's colour-clearing special.
            const int Five = 140049;
            // The rest of the board keeps the plain pattern, so the swapped colour is spread over
            // the whole grid.
            Paint(pan, new Dictionary<Coordinate, int> { { new Coordinate(4, 4), Five } });
            CoreBlock five = pan[new Coordinate(4, 4)];
            Assert.True(CoreDefine.IsFive(five.ID));
            // (5,4) holds colour (5 + 12) % 6 = 5 before the swap. Its MatchType is the colour the
            // five should clear.
            MatchType colour = pan[new Coordinate(5, 4)].MatchType;

            Assert.True(Swap(pan, new Coordinate(5, 4), new Coordinate(4, 4)));
            // One unit is queued, because Swap's SameColor branch puts both blocks into one unit.
            Assert.Single(pan.MatchedUnit);
            List<Coordinate> expected = new List<Coordinate> { five.Coord };
            // Built before resolving: every block of that colour, the swapped neighbour now
            // standing at (4,4) included, plus the five at its new cell.
            foreach (Coordinate c in pan.ValidCoords)
            {
                if (pan[c] != five && pan[c].MatchType == colour)
                {
                    expected.Add(c);
                }
            }
            // The pattern spreads each colour over about a sixth of the 81 cells, so the clear
            // reaches well beyond one line.
            Assert.True(expected.Count > 10);

            List<Coordinate> cleared = null;
            List<Step> steps = Resolve(pan, s =>
            {
                if (s == 0)
                {
                    // Read between the elimination and the refill, so null cells are exactly what
                    // was removed.
                    cleared = pan.ValidCoords.FindAll(c => pan[c] == null);
                }
            });

            // The five and every block of the swapped colour went, and nothing else.
            Assert.Equal(MatchMethod.Switch, steps[0].Units[0].Method);
            Assert.Equal(expected.Count, cleared.Count);
            Assert.All(expected, c => Assert.Contains(c, cleared));
            AssertFull(pan);
        }

        [Fact]
        public void RefillCheckSpawnsNothingAndTheRefillFallsIntoTheHole()
        {
            CoreBlockPan pan = NewBoard();
            Paint(pan, new Dictionary<Coordinate, int>());
            Coordinate top = new Coordinate(4, CoreDefine.PANHEIGHT - 1);
            // Opens a single hole in the top row, where a refill has to come from above the board.
            pan.RemoveBlock(pan[top]);

            // The check only looks: no block is spawned above the board yet.
            Assert.True(pan.CheckGenerate());
            Assert.Empty(pan.GeneratedBlocks);
            pan.Generate();
            Assert.NotEmpty(pan.GeneratedBlocks);
            // Every spawned block is also in FalledBlocks, so EndFalling lands it.
            Assert.All(pan.GeneratedBlocks.Values, b => Assert.True(pan.FalledBlocks.ContainsKey(b)));
            pan.EndFalling();
            pan.FalledBlocks.Clear();
            AssertFull(pan);
        }

        [Fact]
        public void BeltLoopWithALeadInGroupsEachBeltOnceAndMoves()
        {
            // The board returned here is not used. The call only loads the tables.
            NewBoard();
            // Level 100001 with belts (230001 left, 230002 right, 230003 up, 230004 down; rows top
            // first): a loop (0,0) -> (1,0) -> (1,1) -> (0,1) -> (0,0), and (2,0) leading into it.
            string[] lines = Resources.Load<TextAsset>("Data/LevelPanData").text.Split('\n');
            // Finds the level's CSV row by its id prefix and splits it on commas.
            string[] row = Array.Find(lines, l => l.StartsWith(LevelPanId + ",")).Split(',');
            List<string> grid = new List<string>();
            // Rows are written from the top row down to row 0. Within a row, cells are joined with
            // a double-quote character, and the rows are joined with '|' below.
            for (int y = CoreDefine.PANHEIGHT - 1; y >= 0; y--)
            {
                string[] cells = { "0", "0", "0", "0", "0", "0", "0", "0", "0" };
                if (y == 1) { cells[0] = "230004"; cells[1] = "230001"; }
                if (y == 0) { cells[0] = "230002"; cells[1] = "230003"; cells[2] = "230001"; }
                grid.Add(string.Join("\"", cells));
            }
            // A new id, so the edited row is added beside level 100001 instead of replacing it.
            row[0] = "900001";
            row[7] = string.Join("|", grid);
            // The header line is kept so the row parses into the same columns.
            Assert.True(LevelPanDataManager.Instance.LoadDataFromAsset(new TextAsset(lines[0] + "\n" + string.Join(",", row))));
            CoreBlockPan pan = new CoreBlockPan(LevelPanDataManager.Instance.GetData(900001));
            pan.Init();

            List<Coordinate> grouped = new List<Coordinate>();
            foreach (Dictionary<Coordinate, CoreBlockExtra> circle in pan.BeltManager.Circle)
            {
                grouped.AddRange(circle.Keys);
            }
            // Four loop belts and one lead-in belt make five cells. The set count shows that no
            // belt sits in two groups.
            Assert.Equal(5, grouped.Count);
            Assert.Equal(5, new HashSet<Coordinate>(grouped).Count);
            // One belt move must move at least one block.
            pan.BeltManager.PerformBeltMove();
            Assert.NotEmpty(pan.BeltMovedBlocks);
        }

        [Fact]
        public void MatchHitsTheBuffOfABuffedBlockAndNotItsLife()
        {
            CoreBlockPan pan = NewBoard();
            // A buff of two hits (EliminateData 12) that still matches: the shipped table has none.
            Assert.True(BlockBuffDataManager.Instance.LoadDataFromAsset(new TextAsset(
                Resources.Load<TextAsset>("Data/BlockBuffData").text.Trim() + "\n700101,chain,Pre_Chain,Chain,Chain,2,1,12,1,0,1,0,0,0,0,1")));
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(0, 0), Normal(5) },
                { new Coordinate(1, 0), Normal(5) },
            });
            CoreBlock chained = pan[new Coordinate(0, 0)];
            // The block keeps its colour, so the match is unchanged, but it now carries buff
            // 700101.
            pan.BlockChangeToType(chained, Normal(5), 700101, BlockGenerateFromType.Init);

            Assert.True(Swap(pan, new Coordinate(2, 1), new Coordinate(2, 0)));
            CoreBlock afterEliminate = null;
            int[] lives = null;
            Resolve(pan, s =>
            {
                if (s == 0)
                {
                    afterEliminate = pan[new Coordinate(0, 0)];
                    // Records the hits left on the buff, or 0 if the buff is gone, followed by the
                    // block's life.
                    lives = new[] { chained.IsBuffEffected ? chained.BuffData.EliminateData.EliminateArg1 : 0, chained.Life };
                }
            });

            // The match took one of the buff's two hits; the block under it stayed, life intact.
            Assert.Same(chained, afterEliminate);
            // One buff hit is left, and the life is the same value as before the match.
            Assert.Equal(new[] { 1, 1 }, lives);
        }

        [Fact]
        public void BoardWithoutMoveIsReshuffledToOneWithAMove()
        {
            CoreBlockPan pan = NewBoard();
            Paint(pan, new Dictionary<Coordinate, int>());
            // The plain pattern has no match and no move, so a reshuffle is needed.
            Assert.False(pan.CheckValidMove());

            Dictionary<int, int> before = new Dictionary<int, int>();
            foreach (Coordinate c in pan.ValidCoords)
            {
                // Counts the blocks of each id before the reshuffle.
                before[pan[c].ID] = before.ContainsKey(pan[c].ID) ? before[pan[c].ID] + 1 : 1;
            }

            // Relocate must succeed, and ApplyRelocateArray places the result. The checks below
            // look at the board after both calls.
            Assert.True(pan.Relocate());
            pan.ApplyRelocateArray();

            Assert.True(pan.CheckValidMove());
            Dictionary<int, int> after = new Dictionary<int, int>();
            foreach (Coordinate c in pan.ValidCoords)
            {
                // Each block's Coord must match its new cell, and no cell may start a match.
                Assert.Equal(c, pan[c].Coord);
                Assert.Equal(MatchMethod.None, pan.CheckMatchSingle(c).Method);
                after[pan[c].ID] = after.ContainsKey(pan[c].ID) ? after[pan[c].ID] + 1 : 1;
            }
            // Equal counts per id show that the reshuffle only moved blocks and never changed or
            // made them.
            Assert.Equal(before, after);
        }

        [Fact]
        public void CascadeScoresMoreThanASingleMatch()
        {
            CoreBlockPan pan = NewBoard();
            // Swapping (1,2) into column 0 makes a column of three; column 0 then drops three rows
            // and (0,3) lands between (1,0) and (2,0): a second three that nobody swapped.
            Paint(pan, new Dictionary<Coordinate, int>
            {
                { new Coordinate(0, 0), Normal(2) },
                { new Coordinate(0, 1), Normal(2) },
                { new Coordinate(1, 2), Normal(2) },
                { new Coordinate(1, 0), Normal(1) },
                { new Coordinate(2, 0), Normal(1) },
                { new Coordinate(0, 3), Normal(1) },
            });
            // (0,2) held colour 0, which moves to (1,2), while (0,0) to (0,2) become 2,2,2.
            Assert.True(Swap(pan, new Coordinate(1, 2), new Coordinate(0, 2)));
            List<Step> steps = Resolve(pan);

            // At least two steps are needed: the swapped match and the match that the fall made.
            Assert.True(steps.Count >= 2);
            Assert.Equal(TriggerType.SwitchMatch, steps[0].Units[0].TriggerType);
            Assert.Equal(MatchMethod.MatchThree, steps[0].Units[0].Method);
            Assert.Equal(TriggerType.AutoFall, steps[1].Units[0].TriggerType);
            Assert.Equal(MatchMethod.MatchThree, steps[1].Units[0].Method);

            // The same three-match scores more as the second link of a chain.
            Assert.True(steps[1].Score > steps[0].Score);
            int total = 0;
            foreach (Step step in steps)
            {
                total += step.Score;
            }
            // The cascade's later steps add to the total beyond the first step's score.
            Assert.True(total > steps[0].Score);
            AssertFull(pan);
        }
    }
}

using System;
using System.IO;
using Garvibex;
using Garvibex.Battle;
using Garvibex.Core;
using PelviRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays the battle scene's board as the Player runs it: the startup chain, then Scene2_Battle
    /// for a level, and taps and drags delivered by the engine stand-in on the block wrappers.
    /// </summary>
    public class PuzzleTests
    {
        /// <summary>
        /// Every test plays this level; the sword goal below belongs to it.
        /// </summary>
        const int Level = 150001;

        // The level's goal: swords (the red block) to collect.
        const int Sword = 140001;

        // Board state ids (PanStateID): the player's turn, the locked round, swap, elimination, fall.
        const int Idle = 1, Lock = 2, Switching = 3, Eliminate = 4, Falling = 5;

        /// <summary>
        /// One battle run; construct it, drive it with SwapIntoMatch, RunStates or EngineLoop
        /// clicks, then dispose it.
        /// </summary>
        sealed class Game : IDisposable
        {
            /// <summary>
            /// Everything written to Console.Error during the run ends up here; the tests assert it
            /// has no "Exception" and add it to failure messages.
            /// </summary>
            public readonly StringWriter Log = new StringWriter();
            /// <summary>
            /// These field initializers run before the constructor body, so they hold the values
            /// from before TestData.Fresh and the server override; Dispose puts them back.
            /// </summary>
            readonly TextWriter m_oldError = Console.Error;
            readonly string m_oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
            readonly string m_oldServer = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            public PuzzlePanScene Pan;
            public BattleMain Battle;
            public int Score;

            /// <summary>
            /// beforeBattle runs after the data and the user save are loaded but before the battle
            /// scene loads, which is where the tests hand out booster items.
            /// </summary>
            public Game(int level, Action beforeBattle = null)
            {
                TestData.Fresh();
                // Points the game's server address at a loopback port, replacing any address
                // already set.
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
                // Redirected before any game code runs, so that errors from startup land in Log
                // too.
                Console.SetError(Log);

                // Registered under the same name that LoadScene uses below.
                EngineLoop.RegisterScene("Scene2_Battle", Path.Combine(AppContext.BaseDirectory, "Scenes", "Scene2_Battle.scene"));
                Singleton<AssetManager>.Instance.InitInEditor();
                Singleton<GameDataManager>.Instance.InitInEditor();
                // The prefab copy is renamed and kept across the scene load, so the same
                // GameManager serves the battle scene.
                GameObject manager = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameManager"));
                manager.name = "GameManager";
                UnityEngine.Object.DontDestroyOnLoad(manager);
                GameManager.Instance.InitGameDataCallBack();
                // Half a second of frames lets the startup chain finish before tutorials are
                // looked up and the level is set.
                EngineLoop.Run(0.5f);
                // The level's battle tutorial (a plot over the board) is not part of these runs.
                TutorialData tutorial = TutorialDataManager.Instance.GetCanStartTutorialData(level);
                // Null when the level has no tutorial that can start; then nothing is marked
                // complete.
                if (tutorial != null)
                {
                    UserDataManager.Instance.UserInfoData.CompleteTutorial(tutorial.Id);
                }

                if (beforeBattle != null)
                {
                    beforeBattle();
                }

                // Both values are set before the scene load.
                GameManager.Instance.CurrentLevel = level;
                GameManager.Instance.FirstInPan = false;
                SceneManager.LoadScene("Scene2_Battle");
                // Subscribed before RunUntil pumps any frame, so Score stays 0 until the first
                // score change and then tracks every change after it.
                EventSystem.Instance.BattleScoreChangeHandler += (o, e) => Score = e.Score;
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    // Looked up again on each frame, since the board object only exists once the
                    // scene has loaded.
                    Pan = UnityEngine.Object.FindObjectOfType<PuzzlePanScene>();
                    return Pan != null && Pan.Fsm != null && Pan.Fsm.CurrentStateID == Idle;
                }, 10f), "the board never reached the player's turn\n" + Log);
                Battle = Pan.BattleMain;
            }

            /// <summary>
            /// Swaps a pair the board knows to match: pointer down on one block, a drag toward the
            /// other, pointer up. Returns the states the board went through until the next turn.
            /// </summary>
            public string SwapIntoMatch(int colour = 0)
            {
                // CheckValidMove fills ValidMatchPair; its second pair (slots 2 and 3) is used
                // when present, otherwise the first.
                Pan.Pan.CheckValidMove();
                CoreBlock[] pairs = Pan.Pan.ValidMatchPair;
                CoreBlock a = pairs[2] != null ? pairs[2] : pairs[0];
                CoreBlock b = pairs[2] != null ? pairs[3] : pairs[1];
                // Colour 0 keeps the board's own pair; any other id lets FindMoveOf replace it.
                if (colour != 0)
                {
                    FindMoveOf(colour, ref a, ref b);
                }
                Assert.True(a != null && b != null, "no move on the board");

                // Wrappers share their prefab's name: the one to drag gets a name of its own.
                GameObject wrapper = Pan[a.Coord].gameObject;
                string name = wrapper.name;
                wrapper.name = "SwapFrom";
                string path = "PANRoot/BlockRoot/SwapFrom";
                EngineLoop.PointerDown(path);
                // 50 units per cell toward the neighbour; for example a at (3,4) and b at (3,5)
                // gives a drag of (0, 50).
                EngineLoop.Drag(path, new Vector2((b.Coord.x - a.Coord.x) * 50, (b.Coord.y - a.Coord.y) * 50));
                EngineLoop.PointerUp(path);
                // The name is restored at once, so a later rename of another wrapper finds no
                // stale "SwapFrom".
                wrapper.name = name;
                return RunStates();
            }

            /// <summary>
            /// A swap that moves a block of the given colour into a line of its own colour, found
            /// by trying each swap on the core board and undoing it; the pair is kept when none.
            /// </summary>
            void FindMoveOf(int colour, ref CoreBlock a, ref CoreBlock b)
            {
                CoreBlockPan board = Pan.Pan;
                for (int x = 0; x < CoreDefine.PANWIDTH; x++)
                {
                    for (int y = 0; y < CoreDefine.PANHEIGHT; y++)
                    {
                        // All four directions are tried because only the moving block has to be of
                        // the colour; its partner can be any normal block on either side.
                        foreach (Coordinate step in new[] { new Coordinate(1, 0), new Coordinate(-1, 0), new Coordinate(0, 1), new Coordinate(0, -1) })
                        {
                            Coordinate c1 = new Coordinate(x, y);
                            Coordinate c2 = new Coordinate(x + step.x, y + step.y);
                            if (!CoreUtility.ValidCoordinate(c2) || !board.CheckTwoBlockCanSwitch(c1, c2))
                            {
                                continue;
                            }
                            CoreBlock from = board[c1];
                            CoreBlock to = board[c2];
                            // A swap is kept only if the moving block is of the wanted colour and
                            // its partner is a normal block.
                            if (from == null || to == null || from.ID != colour || !CoreDefine.IsNormal(to.ID))
                            {
                                continue;
                            }
                            // Swapped, tested at the cell the block now holds, then swapped back,
                            // so the core board is unchanged before the real drag.
                            board.SwitchTwoBlock(from, to);
                            bool match = board.CheckMatchSingle(from.Coord).Method != MatchMethod.None;
                            board.SwitchTwoBlock(from, to);
                            // The first hit in order of x, then y, then direction wins.
                            if (match)
                            {
                                a = from;
                                b = to;
                                return;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Runs frames until the board is back on the player (or 60 s pass), recording each
            /// state it enters.
            /// </summary>
            public string RunStates()
            {
                // Each state id is a single digit, so the record is a string such as "134521".
                string seen = Pan.Fsm.CurrentStateID.ToString();
                EngineLoop.RunUntil(() =>
                {
                    string id = Pan.Fsm.CurrentStateID.ToString();
                    // A state is appended only when it changes, so a state held for many frames
                    // appears once, while a state entered again later is appended again.
                    if (!seen.EndsWith(id))
                    {
                        seen += id;
                    }
                    // Length above 1 stops a board that starts at Idle from ending the wait at
                    // once; after 60 s the record is returned as far as it got.
                    return seen.Length > 1 && Pan.Fsm.CurrentStateID == Idle;
                }, 60f);
                return seen;
            }

            public void Dispose()
            {
                Console.SetError(m_oldError);
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_oldDataDir);
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_oldServer);
            }
        }

        [Fact]
        public void SwapIntoMatch_CascadesBackToThePlayer_WithScoreAndMoves()
        {
            using (Game game = new Game(Level))
            {
                // BattleTurn counts the moves left.
                int moves = game.Battle.BattleTurn;
                Assert.Equal(0, game.Score);

                string states = game.SwapIntoMatch();

                // The drag has already put the board into Switching when RunStates starts, so the
                // record begins at 3 and not at 1.
                Assert.StartsWith("" + Switching + Eliminate + Falling, states);
                Assert.EndsWith("" + Lock + Idle, states);
                Assert.Equal(moves - 1, game.Battle.BattleTurn);
                Assert.True(game.Score > 0, "no score after the match");
                Assert.DoesNotContain("Exception", game.Log.ToString());
            }
        }

        [Fact]
        public void Booster_FanBlowsAwayTheTappedBlock_AndCostsTheItemNotAMove()
        {
            // Two fans are given; using one should leave one in the package.
            const int fan = 90015;
            using (Game game = new Game(Level, () => UserDataManager.Instance.AddItem(fan, 2)))
            {
                int moves = game.Battle.BattleTurn;
                PuzzleProperManager props = game.Pan.ProperManager;

                // Clicking the HUD button only arms the booster; the block tap that follows uses
                // it.
                EngineLoop.Click("PANRoot/HUDRoot/FanItem/Button");
                Assert.True(props.InProperReady);
                Assert.Equal(BlockProperType.Fan, props.ProperType);

                Coordinate cell = new Coordinate(4, 4);
                CoreBlock before = game.Pan.Pan[cell];
                GameObject wrapper = game.Pan[cell].gameObject;
                string name = wrapper.name;
                wrapper.name = "Target";
                EngineLoop.Click("PANRoot/BlockRoot/Target");
                wrapper.name = name;

                string states = game.RunStates();

                Assert.Contains("" + Eliminate + Falling, states);
                Assert.EndsWith("" + Idle, states);
                Assert.False(props.InProperReady);
                // A different core block object at that cell shows the tapped block was removed
                // and refilled.
                Assert.NotSame(before, game.Pan.Pan[cell]);
                Assert.Equal(1, UserDataManager.Instance.UserPackageData.GetItemCount(fan));
                Assert.Equal(moves, game.Battle.BattleTurn);
                Assert.DoesNotContain("Exception", game.Log.ToString());
            }
        }

        [Fact]
        public void Booster_LuckStarThenFiveStarTurnTappedBlocks_WithoutASwipeBetween()
        {
            using (Game game = new Game(Level, () => { UserDataManager.Instance.AddItem(90018, 1); UserDataManager.Instance.AddItem(90014, 1); }))
            {
                PuzzleProperManager props = game.Pan.ProperManager;
                // Each booster is armed and applied to its own cell, and the board settles between
                // them, with no swipe in between.
                foreach (var (button, cell) in new[] { ("LuckStarItem", new Coordinate(4, 4)), ("FiveStarItem", new Coordinate(2, 2)) })
                {
                    EngineLoop.Click("PANRoot/HUDRoot/" + button + "/Button");
                    Assert.True(props.InProperReady, button);
                    GameObject wrapper = game.Pan[cell].gameObject;
                    string name = wrapper.name;
                    wrapper.name = "Target";
                    EngineLoop.Click("PANRoot/BlockRoot/Target");
                    wrapper.name = name;
                    // Checked right after the tap, before any frames run: the cell already holds a
                    // non-normal block.
                    Assert.False(CoreDefine.IsNormal(game.Pan.Pan[cell].ID));
                    game.RunStates();
                }
                Assert.DoesNotContain("Exception", game.Log.ToString());
            }
        }

        [Fact]
        public void PlayingToTheEnd_WinsTheLevel_WithItsStars()
        {
            using (Game game = new Game(Level))
            {
                // The end-of-last-bonus event is taken as the sign that the level was won.
                bool bonusEnded = false;
                EventSystem.Instance.EndLastBonusHandler += (o, e) => bonusEnded = true;
                LevelData level = GameManager.Instance.CurrentLevelData;

                // Swap swords into lines until the goal is met and the last bonus runs; a board short of
                // swords may spend the moves first, then five more are bought on the battle's offer.
                for (int i = 0; i < 30 && game.Pan.CurrentStage == PanStage.Running; i++)
                {
                    // With no moves left, 10 cash is given and the loop waits for the buy offer;
                    // if the stage ends instead, no offer comes and the loop stops.
                    if (game.Battle.BattleTurn == 0)
                    {
                        UserDataManager.Instance.AddCash(10);
                        Garvibex.UI.BuyTimePanel offer = UnityEngine.Object.FindObjectOfType<Garvibex.UI.BuyTimePanel>();
                        EngineLoop.RunUntil(() => offer.IsPanelShow || game.Pan.CurrentStage != PanStage.Running, 10f);
                        if (!offer.IsPanelShow)
                        {
                            break;
                        }
                        EngineLoop.Click("Canvas/BuyTimePanel/BuyButton");
                        EngineLoop.Run(1f);
                    }
                    // Prefers a move that lines up swords and falls back to the board's own pair
                    // when there is none.
                    game.SwapIntoMatch(Sword);
                }

                Assert.True(EngineLoop.RunUntil(() => GameObject.Find("GameEndPanel") != null, 120f), "no end panel\n" + game.Log);
                // Five more seconds let the end sequence finish before the stars are read.
                EngineLoop.Run(5f);

                // Level 150001 asks for 10 swords in 20 moves.
                Assert.True(bonusEnded, "the level was not won");
                Assert.Equal(PanStage.End, game.Pan.CurrentStage);
                Assert.True(game.Score >= level.Star1Score);
                // Example: a score of at least Star2Score but below Star3Score gives 2 stars.
                int stars = game.Score >= level.Star3Score ? 3 : game.Score >= level.Star2Score ? 2 : 1;
                Assert.Equal(stars, UserDataManager.Instance.UserLevelData.GetStarByLevelId(Level));
                // The final score is expected to appear quoted somewhere in the shown scene.
                Assert.Contains("\"" + game.Score + "\"", EngineLoop.Show());
                Assert.DoesNotContain("Exception", game.Log.ToString());
            }
        }
    }
}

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
        const int Level = 150001;

        // Board state ids (PanStateID): the player's turn, the locked round, swap, elimination, fall.
        const int Idle = 1, Lock = 2, Switching = 3, Eliminate = 4, Falling = 5;

        sealed class Game : IDisposable
        {
            public readonly StringWriter Log = new StringWriter();
            readonly TextWriter m_oldError = Console.Error;
            public PuzzlePanScene Pan;
            public BattleMain Battle;
            public int Score;

            public Game(int level, Action beforeBattle = null)
            {
                TestData.Fresh();
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
                Console.SetError(Log);

                EngineLoop.RegisterScene("Scene2_Battle", Path.Combine(AppContext.BaseDirectory, "Scenes", "Scene2_Battle.scene"));
                Singleton<AssetManager>.Instance.InitInEditor();
                Singleton<GameDataManager>.Instance.InitInEditor();
                GameObject manager = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameManager"));
                manager.name = "GameManager";
                UnityEngine.Object.DontDestroyOnLoad(manager);
                GameManager.Instance.InitGameDataCallBack();
                EngineLoop.Run(0.5f);

                if (beforeBattle != null)
                {
                    beforeBattle();
                }

                GameManager.Instance.CurrentLevel = level;
                GameManager.Instance.FirstInPan = false;
                SceneManager.LoadScene("Scene2_Battle");
                EventSystem.Instance.BattleScoreChangeHandler += (o, e) => Score = e.Score;
                Assert.True(EngineLoop.RunUntil(() =>
                {
                    Pan = UnityEngine.Object.FindObjectOfType<PuzzlePanScene>();
                    return Pan != null && Pan.Fsm != null && Pan.Fsm.CurrentStateID == Idle;
                }, 10f), "the board never reached the player's turn\n" + Log);
                Battle = Pan.BattleMain;
            }

            /// <summary>
            /// Swaps a pair the board knows to match: pointer down on one block, a drag toward the
            /// other, pointer up. Returns the states the board went through until the next turn.
            /// </summary>
            public string SwapIntoMatch()
            {
                Pan.Pan.CheckValidMove();
                CoreBlock[] pairs = Pan.Pan.ValidMatchPair;
                CoreBlock a = pairs[2] != null ? pairs[2] : pairs[0];
                CoreBlock b = pairs[2] != null ? pairs[3] : pairs[1];
                Assert.True(a != null && b != null, "no move on the board");

                // Wrappers share their prefab's name: the one to drag gets a name of its own.
                Pan[a.Coord].gameObject.name = "SwapFrom";
                string path = "PANRoot/BlockRoot/SwapFrom";
                EngineLoop.PointerDown(path);
                EngineLoop.Drag(path, new Vector2((b.Coord.x - a.Coord.x) * 50, (b.Coord.y - a.Coord.y) * 50));
                EngineLoop.PointerUp(path);
                Pan[b.Coord].gameObject.name = "BlockWrapper";
                return RunStates();
            }

            /// <summary>
            /// Runs frames until the board is back on the player (or 20 s pass), recording each
            /// state it enters.
            /// </summary>
            public string RunStates()
            {
                string seen = Pan.Fsm.CurrentStateID.ToString();
                EngineLoop.RunUntil(() =>
                {
                    string id = Pan.Fsm.CurrentStateID.ToString();
                    if (!seen.EndsWith(id))
                    {
                        seen += id;
                    }
                    return seen.Length > 1 && Pan.Fsm.CurrentStateID == Idle;
                }, 60f);
                return seen;
            }

            public void Dispose()
            {
                Console.SetError(m_oldError);
            }
        }

        [Fact]
        public void SwapIntoMatch_CascadesBackToThePlayer_WithScoreAndMoves()
        {
            using (Game game = new Game(Level))
            {
                int moves = game.Battle.BattleTurn;
                Assert.Equal(0, game.Score);

                string states = game.SwapIntoMatch();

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
            const int fan = 93002;
            using (Game game = new Game(Level, () => UserDataManager.Instance.AddItem(fan, 2)))
            {
                int moves = game.Battle.BattleTurn;
                PuzzleProperManager props = game.Pan.ProperManager;

                EngineLoop.Click("PANRoot/HUDRoot/FanItem/Button");
                Assert.True(props.InProperReady);
                Assert.Equal(BlockProperType.Fan, props.ProperType);

                Coordinate cell = new Coordinate(4, 4);
                CoreBlock before = game.Pan.Pan[cell];
                game.Pan[cell].gameObject.name = "Target";
                EngineLoop.Click("PANRoot/BlockRoot/Target");

                string states = game.RunStates();

                Assert.Contains("" + Eliminate + Falling, states);
                Assert.EndsWith("" + Idle, states);
                Assert.False(props.InProperReady);
                Assert.NotSame(before, game.Pan.Pan[cell]);
                Assert.Equal(1, UserDataManager.Instance.UserPackageData.GetItemCount(fan));
                Assert.Equal(moves, game.Battle.BattleTurn);
                Assert.DoesNotContain("Exception", game.Log.ToString());
            }
        }
    }
}

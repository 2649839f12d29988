using System;
using System.IO;
using Garvibex;
using Garvibex.Core;
using PelviRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PuzzleTests
    {
        [Fact]
        public void Explore()
        {
            EngineLoop.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "puzzle-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
            StringWriter log = new StringWriter();
            TextWriter old = Console.Error;
            Console.SetError(log);
            try
            {
                EngineLoop.RegisterScene("Scene2_Battle", Path.Combine(AppContext.BaseDirectory, "Scenes", "Scene2_Battle.scene"));
                Singleton<AssetManager>.Instance.InitInEditor();
                Singleton<GameDataManager>.Instance.InitInEditor();
                GameObject manager = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameManager"));
                manager.name = "GameManager";
                UnityEngine.Object.DontDestroyOnLoad(manager);
                GameManager.Instance.InitGameDataCallBack();
                EngineLoop.Run(0.5f);
                GameManager.Instance.CurrentLevel = 150001;
                GameManager.Instance.FirstInPan = false;
                SceneManager.LoadScene("Scene2_Battle");
                EngineLoop.Run(3f);
                PuzzlePanScene pan = UnityEngine.Object.FindObjectOfType<PuzzlePanScene>();
                log.WriteLine("STATE " + (pan != null && pan.Fsm != null ? pan.Fsm.CurrentStateID.ToString() : "none"));
                Garvibex.Battle.BattleMain battle = pan.BattleMain;
                int score = 0;
                EventSystem.Instance.BattleScoreChangeHandler += (o, e) => score = e.Score;
                pan.Pan.CheckValidMove();
                CoreBlock[] pairs = pan.Pan.ValidMatchPair;
                CoreBlock a = pairs[2] != null ? pairs[2] : pairs[0];
                CoreBlock b = pairs[2] != null ? pairs[3] : pairs[1];
                log.WriteLine("PAIR " + a.Coord + " " + b.Coord + " turns " + battle.BattleTurn);
                pan[a.Coord].gameObject.name = "SwapFrom";
                EngineLoop.PointerDown("PANRoot/BlockRoot/SwapFrom");
                EngineLoop.Drag("PANRoot/BlockRoot/SwapFrom", new Vector2((b.Coord.x - a.Coord.x) * 50, (b.Coord.y - a.Coord.y) * 50));
                EngineLoop.PointerUp("PANRoot/BlockRoot/SwapFrom");
                string seen = "";
                for (int i = 0; i < 300; i++)
                {
                    EngineLoop.Step();
                    string id = pan.Fsm.CurrentStateID.ToString();
                    if (!seen.EndsWith(id)) seen += id;
                }
                log.WriteLine("SEEN " + seen + " turns " + battle.BattleTurn + " score " + score);
                log.WriteLine(EngineLoop.Show());
            }
            finally
            {
                Console.SetError(old);
                File.WriteAllText("/tmp/pz/log.txt", log.ToString());
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start as a person plays it: commands typed into the Player's own entry, with the
    /// server stand-in on a free 127.0.0.1 port.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        private const string StartButton = "Canvas/Scene0/NoLoginButton/StartButton";

        private readonly string m_Dir;
        private readonly string m_Url;
        private readonly Process m_Server;

        public PlayerTests()
        {
            m_Dir = TestData.Fresh();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_Url = "http://127.0.0.1:" + port + "/";
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_Url);
            m_Server = Dotnet(Built("stubs", "GameServer", "GameServer.dll"), port.ToString());
            Assert.StartsWith("listening", m_Server.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            if (!m_Server.HasExited)
            {
                m_Server.Kill();
                m_Server.WaitForExit(5000);
            }
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }

        // What each command wrote: the Player flushes its output once per command.
        private class PerCommand : TextWriter
        {
            private readonly StringBuilder m_Current = new StringBuilder();
            public readonly List<string> Outputs = new List<string>();
            public override Encoding Encoding { get { return Encoding.UTF8; } }
            public override void Write(char value) { m_Current.Append(value); }
            public override void Flush() { Outputs.Add(m_Current.ToString()); m_Current.Clear(); }
        }

        // Commands typed one at a time, each chosen after the last one's answer.
        private class Typist : TextReader
        {
            private readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
            private readonly PerCommand m_Output = new PerCommand();
            private readonly Task<int> m_Run;

            public Typist()
            {
                m_Run = Task.Run(() => Player.Program.Run(this, m_Output));
            }

            public override string ReadLine()
            {
                return m_Lines.Take();
            }

            public string Say(string command)
            {
                int count = m_Output.Outputs.Count;
                m_Lines.Add(command);
                while (m_Output.Outputs.Count == count)
                {
                    Assert.False(m_Run.IsCompleted);
                    Thread.Sleep(10);
                }
                return m_Output.Outputs[count];
            }

            public void Quit()
            {
                m_Lines.Add("quit");
                Assert.Equal(0, m_Run.Result);
            }
        }

        // The board as show gives it: each block's kind (its picture's name, chosen or not) by its place, with the name#n of its wrapper.
        private static Dictionary<(int, int), (string Name, string Sprite)> Board(string shown)
        {
            return Regex.Matches(shown, @"(BlockWrapper#\d+) \(Block_([A-Za-z]+)\w*\) @(-?\d+),(-?\d+)").ToDictionary(
                m => ((int)Math.Round(int.Parse(m.Groups[3].Value) / 71.0), (int)Math.Round(int.Parse(m.Groups[4].Value) / 71.0)), m => (m.Groups[1].Value, m.Groups[2].Value));
        }

        private static Dictionary<(int, int), string> Sprites(Dictionary<(int, int), (string Name, string Sprite)> board)
        {
            return board.ToDictionary(e => e.Key, e => e.Value.Sprite);
        }

        // The first swap of a block with its right or upper neighbour that lines up three (or, asked so, that does not), of that kind first if one is named.
        private static (string Name, int Dx, int Dy) Swap(Dictionary<(int X, int Y), (string Name, string Sprite)> board, bool matching, string kind = null)
        {
            if (kind != null)
            {
                var ofKind = board.Where(e => e.Value.Sprite == kind).ToDictionary(e => e.Key, e => e.Value);
                foreach (var e in board.Where(e => e.Value.Sprite != kind))
                {
                    ofKind[e.Key] = (e.Value.Name, e.Value.Sprite + e.Key);
                }
                try
                {
                    return Swap(ofKind, matching);
                }
                catch (InvalidOperationException)
                {
                }
            }
            foreach (var a in board.Keys)
            {
                foreach (var b in new[] { (a.X + 1, a.Y), (a.X, a.Y + 1) }.Where(board.ContainsKey))
                {
                    var after = new Dictionary<(int X, int Y), (string Name, string Sprite)>(board) { [a] = board[b], [b] = board[a] };
                    Func<(int X, int Y), int, int, int> run = (c, dx, dy) => Enumerable.Range(1, 2).TakeWhile(k =>
                        after.TryGetValue((c.X + k * dx, c.Y + k * dy), out var o) && o.Sprite == after[c].Sprite).Count();
                    bool match = new[] { a, b }.Any(c => run(c, 1, 0) + run(c, -1, 0) >= 2 || run(c, 0, 1) + run(c, 0, -1) >= 2);
                    if (match == matching)
                    {
                        return (board[a].Name, (b.Item1 - a.X) * 50, (b.Item2 - a.Y) * 50);
                    }
                }
            }
            throw new InvalidOperationException("no such swap");
        }

        [Fact]
        public void TypedCommandsSwipeTheBoardAndPauseTheApp()
        {
            Typist player = new Typist();
            foreach (string command in new[] { "wait 8", "click " + StartButton, "wait 12", "click GameManager/UI/Battle0Plot", "click GameManager/UI/Battle0Plot", "wait 2" })
            {
                Assert.Equal(string.Empty, player.Say(command));
            }
            string shown = player.Say("show");
            var board = Board(shown);
            Assert.Equal(81, board.Count);
            Assert.Contains("Value \"15\"", shown);

            // A swipe that lines nothing up is swapped back: the same board, no move spent.
            var wrong = Swap(board, false);
            player.Say($"drag PANRoot/BlockRoot/{wrong.Name} {wrong.Dx} {wrong.Dy}");
            player.Say("wait 4");
            shown = player.Say("show");
            Assert.Equal(Sprites(board), Sprites(Board(shown)));
            Assert.Contains("Value \"15\"", shown);

            // One that matches clears the line, refills the board and spends a move.
            var right = Swap(Board(shown), true);
            player.Say($"drag PANRoot/BlockRoot/{right.Name} {right.Dx} {right.Dy}");
            player.Say("wait 6");
            shown = player.Say("show");
            Assert.NotEqual(Sprites(board), Sprites(Board(shown)));
            Assert.Equal(81, Board(shown).Count);
            Assert.Contains("Value \"14\"", shown);

            // Back from the background, the game asks the server for the player's info and its clock.
            Assert.False(PelviRio.Singleton<Garvibex.TimeManager>.Instance.HadServerTime());
            player.Say("pause");
            player.Say("resume");
            player.Say("wait 2");
            Assert.True(PelviRio.Singleton<Garvibex.TimeManager>.Instance.HadServerTime());
            player.Quit();
        }

        private static List<string> Play(params string[] commands)
        {
            PerCommand output = new PerCommand();
            Assert.Equal(0, Player.Program.Run(new StringReader(string.Join("\n", commands) + "\n"), output));
            return output.Outputs;
        }

        [Fact]
        public void StartButtonLeadsThroughTheOpeningAndARestartGoesToTheWorldMap()
        {
            List<string> seen = Play("wait 8", "show", "click " + StartButton, "wait 12", "show",
                "click GameManager/UI/Battle0Plot", "show", "click GameManager/UI/Battle0Plot", "wait 1", "show", "quit");

            // The start screen: the game manager stands and the start button is up.
            Assert.Contains("NoLoginButton\n      StartButton [Button]", seen[1]);
            Assert.Contains("\nGameManager\n", seen[1]);
            Assert.Equal(string.Empty, seen[2]);
            // A fresh install starts with the demo battle (GameUtility.DemoLevelID): the battle
            // scene with its board of blocks and the opening tutorial's plot over it; the start
            // and loading screens are gone.
            Assert.Contains("\nBattle\n", seen[4]);
            Assert.Contains("\nPANRoot\n", seen[4]);
            Assert.Contains("BlockWrapper", seen[4]);
            Assert.Contains("\n    Battle0Plot", seen[4]);
            Assert.Contains("Name \"Mate\"\n      Text \"Slimes ahead!", seen[4]);
            Assert.DoesNotContain("NoLoginButton", seen[4]);
            Assert.DoesNotContain("\nLoading\n", seen[4]);
            // A tap shows the plot's next line; the tap after its last ends it: the character met
            // in the opening joins the team, the board stays.
            Assert.Equal(string.Empty, seen[5]);
            Assert.Contains("Name \"Hero\"\n      Text \"Swipe", seen[6]);
            Assert.DoesNotContain("Battle0Plot", seen[9]);
            Assert.Contains("BlockWrapper", seen[9]);

            // Started again (a new process, as a player does), the game reads the save back: the
            // opening is done, so the start button leads to the world map.
            Process again = Dotnet(Built("Player", "Player.dll"));
            again.StandardInput.Write("wait 8\nclick " + StartButton + "\nwait 12\nshow\nquit\n");
            again.StandardInput.Close();
            string shown = again.StandardOutput.ReadToEnd();
            string log = again.StandardError.ReadToEnd();
            Assert.True(again.WaitForExit(60000));
            Assert.Contains("\nWorld\n", shown);
            Assert.DoesNotContain("\nBattle\n", shown);
            Assert.DoesNotContain("not found the file", log);
            Assert.NotNull(Saved().UserCharacterData.GetCharacterHad(60003));
        }

        [Fact]
        public void AReturningPlayerGoesToTheWorldMapAndOpensALevel()
        {
            Returning(150001);

            List<string> seen = Play("wait 8", "click " + StartButton, "wait 12", "show",
                "click Canvas/LevelButtonPanel/LevelButton2",
                "click Canvas/LevelButtonPanel/LevelButton1", "wait 2", "show",
                "click GameManager/UI/Canvas/LevelPanel/StartButton", "wait 12", "show", "quit");

            // The world map: a button per level of the first land; the won level shows its
            // number, the next one is open, the one after is locked (no number).
            Assert.Contains("\nWorld\n", seen[3]);
            Assert.Contains("MapGround_0", seen[3]);
            Assert.Matches(@"LevelButton0 \[Button\] \(LevelButton_Played\) @\S+\n      Label ""1""", seen[3]);
            Assert.Matches(@"LevelButton1 \[Button\] \(LevelButton_Current\) @\S+\n      Label ""2""", seen[3]);
            Assert.Matches(@"LevelButton2 \[Button\] \(LevelButton_Lock\) @\S+\n      Label """"", seen[3]);
            Assert.DoesNotContain("LevelPanel", seen[3]);
            // The locked level takes no tap; a tap on the open level opens the level panel.
            Assert.Contains("cannot be tapped", seen[4]);
            Assert.Contains("      LevelPanel\n        StartButton [Button]", seen[7]);
            Assert.Contains("m_currentLevel \"2\"", seen[7]);
            // Its start button spends the energy and loads that level's battle, board and all.
            Assert.Equal(string.Empty, seen[8]);
            Assert.Contains("\nBattle\n", seen[10]);
            Assert.Contains("BlockWrapper", seen[10]);
            Assert.DoesNotContain("\nWorld\n", seen[10]);
        }

        [Fact]
        public void GivingUpALostBattleLeadsBackToTheWorldMapAndASecondBattlePlays()
        {
            Returning(150001, 150002);

            // Level 3 is played against the clock: once its 60 seconds are out the battle offers
            // more time or giving up; given up, the end panel's exit leads back to the map.
            Typist player = new Typist();
            foreach (string command in new[] { "wait 8", "click " + StartButton, "wait 12", "click Canvas/LevelButtonPanel/LevelButton2", "wait 2",
                "click GameManager/UI/Canvas/LevelPanel/StartButton", "wait 75" })
            {
                Assert.Equal(string.Empty, player.Say(command));
            }
            string shown = player.Say("show");
            Assert.Contains("\nBattle\n", shown);
            Assert.Contains("GiveUpButton [Button]", shown);
            player.Say("click Canvas/BuyTimePanel/GiveUpButton");
            player.Say("wait 8");
            shown = player.Say("show");
            Assert.Contains("GameEndPanel\n        NextButton [Button]", shown);
            Assert.Contains("        ExitButton [Button]", shown);
            Assert.Equal(string.Empty, player.Say("click GameManager/UI/FrontCanvas/GameEndPanel/ExitButton"));
            player.Say("wait 12");
            shown = player.Say("show");
            Assert.Contains("\nWorld\n", shown);
            Assert.DoesNotContain("\nBattle\n", shown);
            Assert.Matches(@"LevelButton2 \[Button\] \(LevelButton_Current\) @\S+\n      Label ""3""", shown);

            // A second battle in the same session: a match clears and refills its board and spends a move.
            player.Say("click Canvas/LevelButtonPanel/LevelButton1");
            player.Say("wait 2");
            player.Say("click GameManager/UI/Canvas/LevelPanel/StartButton");
            player.Say("wait 12");
            shown = player.Say("show");
            var board = Board(shown);
            string moves = Regex.Match(shown, @"Value ""(\d+)""").Groups[1].Value;
            var right = Swap(board, true);
            player.Say($"drag PANRoot/BlockRoot/{right.Name} {right.Dx} {right.Dy}");
            player.Say("wait 6");
            shown = player.Say("show");
            Assert.NotEqual(Sprites(board), Sprites(Board(shown)));
            Assert.Equal(81, Board(shown).Count);
            Assert.Contains($"Value \"{int.Parse(moves) - 1}\"", shown);
            player.Quit();
        }

        [Fact]
        public void AWonLevelSharedGivesTheDaysShareRewardOnce()
        {
            Returning(150001);
            int cash = Saved().UserCurrencyData.Cash;
            TestData.Restart();

            // Back from the background the device has its UDID from the server, which a share needs. Level 1 again:
            // warriors lined up until its goal is met and the end panel stands.
            Typist player = new Typist();
            foreach (string command in new[] { "wait 8", "click " + StartButton, "wait 12", "pause", "resume", "wait 2", "click Canvas/LevelButtonPanel/LevelButton0", "wait 2",
                "click GameManager/UI/Canvas/LevelPanel/StartButton", "wait 12" })
            {
                player.Say(command);
            }
            string shown = player.Say("show");
            for (int i = 0; i < 20 && !shown.Contains("GameEndPanel"); i++)
            {
                // Once the goal is met the moves left clear the board, and the panel comes after.
                var board = Board(shown);
                if (board.Count == 81)
                {
                    var swap = Swap(board, true, "Warrior");
                    player.Say($"drag PANRoot/BlockRoot/{swap.Name} {swap.Dx} {swap.Dy}");
                }
                player.Say("wait 5");
                shown = player.Say("show");
            }
            player.Say("wait 8");
            shown = player.Say("show");
            Assert.Contains("ShareButton [Button]\n          SharedRewardObj\n            m_value \"+10\"", shown);

            // Shared, the level's picture gives today's reward, shown in the reward panel, and the button shows it no more.
            player.Say("click GameManager/UI/FrontCanvas/GameEndPanel/ShareButton");
            player.Say("wait 1");
            shown = player.Say("show");
            Assert.Contains("m_MessageText \"Shared! Go tell your friends", shown);
            Assert.DoesNotContain("SharedRewardObj", shown);
            Assert.Contains("GetReward\n        OkButton [Button]\n        m_Icon (Item_Cash)\n        m_NameText \"Cash\"\n        m_CountText \"x10\"", shown);
            // Closed, a second share that day gives nothing more and opens no panel.
            player.Say("click GameManager/UI/HigherCanvas/GetReward/OkButton");
            player.Say("click GameManager/UI/FrontCanvas/GameEndPanel/ShareButton");
            player.Say("wait 1");
            Assert.DoesNotContain("GetReward", player.Say("show"));
            player.Quit();
            int pay = Garvibex.ActiveDataManager.Instance.GetActiveDataByType(Garvibex.ActiveType.DoubleDrop) != null ? 10 : 5;
            Assert.Equal(cash + pay + 10, (int)Saved().UserCurrencyData.Cash);
        }

        [Fact]
        public void TheMapRollsToItsLimitsAndAnUnlockedAreaOpensItsFirstLevel()
        {
            Returning(150001, 150002, 150003, 150004);
            Saved().AddCoin(1000);
            TestData.Restart();
            TextWriter error = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            List<string> seen;
            try
            {
                seen = Play("wait 8", "click " + StartButton, "wait 12", "drag Canvas/DragPanel 0 -600", "wait 5", "drag Canvas/DragPanel 0 600", "wait 5",
                    "click Canvas/MainUI/InfoMenuButton", "wait 1", "click Canvas/MainUI/InfoMenuButton/UnLockButton", "wait 2",
                    "click GameManager/UI/Canvas/UnLockPanel/CoinButton", "wait 10", "drag Canvas/DragPanel 0 -600", "wait 5", "show", "click Canvas/MainUI/InfoMenuButton/UnLockButton", "show", "wait 3",
                    "click Canvas/LevelButtonPanel/LevelButton4", "wait 2", "click GameManager/UI/Canvas/LevelPanel/StartButton", "wait 12", "show", "quit");
            }
            finally
            {
                Console.SetError(error);
            }

            // A roll to either limit and back reads only the lands the map loaded.
            Assert.DoesNotContain("Exception", log.ToString());
            // Unlocked with coins and rolled up to, the second area shows its first level open and its name.
            Assert.Matches(@"LevelButton4 \[Button\] \(LevelButton_Current\) @\S+\n      Label ""5""", seen[15]);
            Assert.Contains("m_SceneName \"Green Forest\"", seen[15]);
            // The next unlock asks for the new area's last level.
            Assert.Contains("m_MessageText \"请先完成关卡6\"", seen[17]);
            // Its first level plays.
            Assert.Contains("\nBattle\n", seen[23]);
            Assert.Contains("BlockWrapper", seen[23]);
        }

        [Fact]
        public void ABoughtWantedRunStartsFromTheWantedPanel()
        {
            // Today's three wanted runs spent, ten diamonds to buy one more.
            Returning(150001, 150002, 150003);
            Garvibex.UserDataManager user = Saved();
            user.UserInfoData.WantedStartTime = Garvibex.GameConfigDataManager.Instance.WantedCanPlayTime;
            user.WriterToFile(Garvibex.UserDataType.InfoData);
            user.AddCash(10);
            TestData.Restart();

            List<string> seen = Play("wait 8", "click " + StartButton, "wait 12", "click Canvas/MainUI/CharMenuButton", "wait 1",
                "click Canvas/MainUI/CharMenuButton/WantedButton", "wait 2", "show", "click GameManager/UI/Canvas/WantedPanel/StartButton", "wait 2",
                "click GameManager/UI/HigherCanvas/BuyTimePanel/BuyButton", "wait 12", "show", "quit");

            Assert.Contains("m_CanStartTimeText \"<color=#FF3030>0</color>/3\"", seen[7]);
            // The start button offers a run for diamonds; bought, the run starts: the wanted battle.
            Assert.Equal(string.Empty, seen[10]);
            Assert.Contains("\nBattle\n", seen[12]);
            Assert.Contains("BlockWrapper", seen[12]);
            user = Saved();
            Assert.Equal(1, user.UserInfoData.WantedBuyTime);
            Assert.Equal(3, user.UserInfoData.WantedStartTime);
            Assert.Equal(0, (int)user.UserCurrencyData.Cash);
        }

        [Fact]
        public void TheWorldMapsMenuOpensTheStoreTheSettingsAndTheFriends()
        {
            Returning(150001);

            // Back from the background the game has the server's clock, which the store needs.
            List<string> seen = Play("wait 8", "click " + StartButton, "wait 12", "pause", "resume", "wait 2",
                "click Canvas/MainUI/CharMenuButton", "wait 1", "click Canvas/MainUI/CharMenuButton/WantedButton", "show", "wait 3",
                "click Canvas/MainUI/StoreButton", "wait 2", "show",
                "click GameManager/UI/FrontCanvas/StorePanel/ExitButton", "wait 2",
                "click Canvas/MainUI/InfoMenuButton", "wait 1", "click Canvas/MainUI/InfoMenuButton/SettingButton", "wait 2", "show",
                "click Canvas/MainUI/InfoMenuButton/FriendButton", "wait 2", "click GameManager/UI/Canvas/FriendPanel/AddFriendButton", "wait 1",
                "type GameManager/UI/FrontCanvas/AddFriendPanel/m_UDIDInput 0123abcd", "show", "quit");

            // The wanted board is locked until level 3, and its message says so.
            Assert.Contains("m_MessageText \"Locked. Reach level 3 to unlock.\"", seen[9]);
            Assert.Contains("      StorePanel\n", seen[13]);
            Assert.Equal(string.Empty, seen[14] + seen[16] + seen[18]);
            Assert.Contains("      SettingPanel\n", seen[20]);
            // The friend panel's add button asks for a friend's id, typed into its field.
            Assert.Equal(string.Empty, seen[21] + seen[23] + seen[25]);
            Assert.Contains("m_UDIDInput [InputField \"0123abcd\"]", seen[26]);
        }

        [Fact]
        public void AfterLevelOneTheWorldMapShowsTheNextTutorialsPlot()
        {
            Returning(false, 150001);

            // Level 1 won, the world map starts the equip-weapon tutorial (TutorialData 170002,
            // PassLevel 1): its plot a line a tap, gone after the last.
            List<string> seen = Play("wait 8", "click " + StartButton, "wait 12", "show",
                "click GameManager/UI/Level1Plot", "show", "click GameManager/UI/Level1Plot", "wait 1", "show", "quit");
            Assert.Contains("\nWorld\n", seen[3]);
            Assert.Contains("Level1Plot", seen[3]);
            Assert.Contains("Text \"Here are some diamonds", seen[3]);
            Assert.Contains("Text \"Open the characters", seen[5]);
            Assert.DoesNotContain("Level1Plot", seen[8]);
        }

        // A player who went through the opening (the character met there joined the team) and
        // won these levels (as a battle's end records them), saved by the game's own classes.
        private static void Returning(params int[] won)
        {
            Returning(true, won);
        }

        // ... who saw every tutorial's plot on the way, unless told not.
        private static void Returning(bool tutorialsSeen, params int[] won)
        {
            Garvibex.UserDataManager user = Saved();
            user.UserCharacterData.ForStartGame();
            foreach (int level in won)
            {
                user.UserLevelData.SetAndSaveLevelRecord(level, 1500, 2);
            }
            if (tutorialsSeen)
            {
                foreach (Garvibex.TutorialData tutorial in Garvibex.TutorialDataManager.Instance.GetAllData())
                {
                    user.UserInfoData.CompleteTutorial(tutorial.Id);
                }
            }
            TestData.Restart();
        }

        // The save as the game reads it at its start.
        private static Garvibex.UserDataManager Saved()
        {
            TestData.Restart();
            PelviRio.Singleton<Garvibex.AssetManager>.Instance.InitInEditor();
            PelviRio.Singleton<Garvibex.GameDataManager>.Instance.InitInEditor();
            PelviRio.Singleton<Garvibex.UserDataManager>.Instance.Init();
            return PelviRio.Singleton<Garvibex.UserDataManager>.Instance;
        }

        private static Process Dotnet(string dll, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(dll);
            foreach (string a in args)
            {
                info.ArgumentList.Add(a);
            }
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.UseShellExecute = false;
            return Process.Start(info);
        }

        // A project's build output in the same configuration as this test's, or this test's own
        // output when the dll was copied beside it.
        private static string Built(params string[] parts)
        {
            DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string beside = Path.Combine(bin.FullName, parts[parts.Length - 1]);
            for (DirectoryInfo d = bin; d != null; d = d.Parent)
            {
                string dll = Path.Combine(d.FullName, Path.Combine(parts[..^1]), "bin", bin.Parent.Name, bin.Name, parts[parts.Length - 1]);
                if (File.Exists(dll))
                {
                    return dll;
                }
            }
            Assert.True(File.Exists(beside), beside);
            return beside;
        }
    }
}

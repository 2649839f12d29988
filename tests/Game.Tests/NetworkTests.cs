using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Garvibex;
using Garvibex.UI;
using PelviRio;
using SimpleJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The network as the program joins it: the start scene runs GameManager's startup chain, which
    /// points NetworkManager at GAME_SERVER_URL (the server stand-in, started here on a free
    /// 127.0.0.1 port) with the game's HandlerFactory; the game's own code sends the commands, and
    /// each reply is looked for where the game's handlers put it (user data, events).
    /// </summary>
    public class NetworkTests : IDisposable
    {
        private Process m_Server;
        private readonly StringWriter m_Log = new StringWriter();
        private readonly TextWriter m_StdErr = Console.Error;
        private readonly List<ProtocolMessage> m_Replies = new List<ProtocolMessage>();

        public NetworkTests()
        {
            TestData.Fresh();
            Console.SetError(m_Log);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Console.SetError(m_StdErr);
            if (m_Server != null && !m_Server.HasExited)
            {
                m_Server.Kill();
                m_Server.WaitForExit(5000);
            }
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }

        private static UserDataManager Udm { get { return Singleton<UserDataManager>.Instance; } }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // stubs/GameServer's build output (built with this project, same configuration), started
        // on a free port, with the state file if one is named; answers its URL.
        private string StartServer(string stateFile = null)
        {
            DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string dll = null;
            for (DirectoryInfo d = bin; d != null && dll == null; d = d.Parent)
            {
                string path = Path.Combine(d.FullName, "stubs", "GameServer", "bin", bin.Parent.Name, bin.Name, "GameServer.dll");
                dll = File.Exists(path) ? path : null;
            }
            Assert.True(dll != null, "GameServer.dll not built");
            int port = FreePort();
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(dll);
            info.ArgumentList.Add(port.ToString());
            if (stateFile != null)
            {
                info.ArgumentList.Add(stateFile);
            }
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            m_Server = Process.Start(info);
            Assert.StartsWith("listening", m_Server.StandardOutput.ReadLine());
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// The Player's start: the four scenes, Scene0_Main, whose Scene0Manager loads the
        /// GameManager prefab and runs GameManager.Init until the start button shows (NetworkManager,
        /// which takes only the first Init of a process, was renewed by TestData); the player's data
        /// is cleared by the game's own call.
        /// </summary>
        private void Start(string url)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            foreach (string scene in new[] { "Scene0_Main", "Scene1_World", "Scene2_Battle", "Scene3_Loading" })
            {
                EngineLoop.RegisterScene(scene, Path.Combine(AppContext.BaseDirectory, "Scenes", scene + ".scene"));
            }
            SceneManager.LoadScene("Scene0_Main");
            Assert.True(RunUntil(() => GameObject.Find("Canvas/Scene0/NoLoginButton") is GameObject b && b.activeInHierarchy, 60f), "the start did not finish\n" + m_Log);
            Assert.True(NetworkManager.Instance.InitOk);
            Udm.ClearAllData();
            Singleton<EventSystem>.Instance.HttpCBHandler += (s, e) => m_Replies.Add(e.message);
        }

        // Frames, a few real milliseconds apart: replies come over real HTTP, and a command the
        // game's clock sees unanswered for 30 s times out.
        private static bool RunUntil(Func<bool> done, float seconds)
        {
            return EngineLoop.RunUntil(() => { Thread.Sleep(5); return done(); }, seconds);
        }

        // The next reply to that command as the handlers announced it on HttpCBHandler.
        private T Reply<T>(string id) where T : ProtocolMessage
        {
            ProtocolMessage found = null;
            Assert.True(RunUntil(() => (found = m_Replies.Find(r => r.GetId() == id)) != null, 40f), "no reply to " + id + "\n" + m_Log);
            m_Replies.Remove(found);
            return (T)found;
        }

        [Fact]
        public void EncodeAndDecodeRoundTripACommand()
        {
            Start("http://127.0.0.1:" + FreePort() + "/");
            FetchFriendsScoreCmd cmd = new FetchFriendsScoreCmd();
            cmd.uuid = "42";
            cmd.LevelId = "150003";
            cmd.Friends = new List<string> { "friend-a", "friend-b" };
            new ArchiveO(cmd).DoSomething(cmd);

            byte[] bytes = NetworkManager.Instance.encode(cmd.JSONKEY_REQUEST, cmd);
            Assert.NotEmpty(bytes);
            JsonObject back = NetworkManager.Instance.decode(cmd.JSONKEY_REQUEST, bytes);
            Assert.Equal("fetchfriendsscore", back["CmdId"]);
            Assert.Equal("42", back["HTTPUUID"]);
            Assert.Equal("150003", back["LevelId"]);
            Assert.Equal(new object[] { "friend-a", "friend-b" }, ((JsonArray)back["Friends"]).ToArray());

            // A reply in the respond description, handed on as NetworkManager hands a received one:
            // the handler keeps the friends' scores and redraws the leaderboard.
            JsonObject reply = new JsonObject();
            reply["CmdId"] = "fetchfriendsscore";
            reply["Code"] = (int)CmdCode.RespondSuccess;
            reply["LevelId"] = "150003";
            JsonObject score = new JsonObject();
            score["UDID"] = "friend-a";
            score["Score"] = "900";
            reply["Scores"] = new JsonArray { score };
            List<RefreshRankArg> refreshed = new List<RefreshRankArg>();
            Singleton<EventSystem>.Instance.RefreshRankHandler += (s, e) => refreshed.Add(e);
            NetworkManager.Instance.CallExecuteByJson(NetworkManager.Instance.decode(cmd.JSONKEY_RESPOND, NetworkManager.Instance.encode(cmd.JSONKEY_RESPOND, reply)));
            Assert.Equal(RankType.Friend, Assert.Single(refreshed).type);
            Assert.Equal(150003, refreshed[0].Levelid);
            FriendScore friend = Assert.Single(Udm.UserInfoData.GetFriendsScore(150003));
            Assert.Equal("friend-a", friend.UDID);
            Assert.Equal("900", friend.Score);
        }

        [Fact]
        public void ScoresUploadedComeBackInTheRank()
        {
            Start(StartServer());
            List<RefreshRankArg> refreshed = new List<RefreshRankArg>();
            Singleton<EventSystem>.Instance.RefreshRankHandler += (s, e) => refreshed.Add(e);
            // Two players clear the level on this device: the game sends each new record.
            foreach (var (udid, score) in new[] { ("player-1", 1200), ("player-2", 3400) })
            {
                Udm.UserInfoData.UDID = udid;
                Udm.UserLevelData.SetAndSaveLevelRecord(150001, score, 3);
                Assert.Equal(CmdCode.RespondSuccess, Reply<UpdateScoreCmd>("updatescore").code);
            }

            // The rank is asked for when first wanted; the handler keeps it and redraws the board.
            Assert.Null(Udm.UserInfoData.GetRank(150001));
            Reply<FetchRankCmd>("fetchrank");
            Assert.Equal(150001, Assert.Single(refreshed).Levelid);
            Assert.Equal(RankType.World, refreshed[0].type);
            List<UserScore> rank = Udm.UserInfoData.GetRank(150001);
            Assert.Equal(new[] { "player-2", "player-1" }, rank.ConvertAll(s => s.UDID));
            Assert.Equal(new[] { "3400", "1200" }, rank.ConvertAll(s => s.Score));

            // Another level holds nothing yet.
            Assert.Null(Udm.UserInfoData.GetRank(150002));
            Reply<FetchRankCmd>("fetchrank");
            Assert.Empty(Udm.UserInfoData.GetRank(150002));

            // The wanted rank, built from the wanted scores, belongs to the level being played.
            UpdateWantedScoreCmd wanted = new UpdateWantedScoreCmd();
            wanted.UDID = "player-1";
            wanted.Score = "56";
            NetworkManager.Instance.Send(wanted);
            Reply<UpdateWantedScoreCmd>("updatewantedscore");
            Assert.Null(Udm.UserInfoData.GetWantedRank());
            Reply<FetchRankCmd>("fetchrank");
            Assert.Equal(Singleton<GameManager>.Instance.CurrentLevel, refreshed[2].Levelid);
            UserScore best = Assert.Single(Udm.UserInfoData.GetWantedRank());
            Assert.Equal("player-1", best.UDID);
            Assert.Equal("56", best.Score);
        }

        [Fact]
        public void UploadedUserDataIsFetchedBack()
        {
            Start(StartServer());
            Udm.UserInfoData.SocialUDID = "social-1";
            Udm.UserLevelData.SetAndSaveLevelRecord(150001, 5400, 3);
            Udm.AddCoin(250);

            // Nothing is held for this account: the download fails and the player's data stays.
            Udm.SyncWebToLocal();
            Assert.NotEqual(CmdCode.RespondSuccess, Reply<FetchUserDataCmd>("fetchuserdata").code);
            Assert.Equal(5400, Udm.UserLevelData.GetScoreByLevelid(150001));

            Udm.SyncLocalToWeb();
            Assert.Equal(CmdCode.RespondSuccess, Reply<UploadAllUserDataCmd>("uploadalluserdata").code);

            // Wiped here, the data comes back from the server.
            Udm.ClearAllData();
            Assert.Equal(0, Udm.UserLevelData.GetScoreByLevelid(150001));
            Udm.UserInfoData.SocialUDID = "social-1";
            Udm.SyncWebToLocal();
            FetchUserDataCmd data = Reply<FetchUserDataCmd>("fetchuserdata");
            Assert.Equal(1, data.RespondCode);
            Assert.Equal(250, data.ServerCoin);
            Assert.Equal(5400, Udm.UserLevelData.GetScoreByLevelid(150001));
            Assert.Equal(3, Udm.UserLevelData.GetStarByLevelId(150001));
            Assert.Equal(250, (int)Udm.UserCurrencyData.Coin);
        }

        [Fact]
        public void AnActivationCodeIsRefused()
        {
            Start(StartServer());
            Assert.Equal(new[] { (int)CheckCDKEYCode.Fail }, CheckCDKEY());
        }

        [Fact]
        public void ACommandToAClosedPortEndsInTheFailurePath()
        {
            Start("http://127.0.0.1:" + FreePort() + "/");
            Assert.Equal(new[] { (int)CheckCDKEYCode.LinkServerError }, CheckCDKEY());

            // The failed request is over: the same command is taken again at once, its failure is
            // handled, and no time-out (30 s on the game's clock) answers either request again.
            CheckCDKEYCmd again = new CheckCDKEYCmd();
            again.CDKEY = "ABC123";
            Assert.True(NetworkManager.Instance.Send(again), "the failed checkcdkey still blocks it\n" + m_Log);
            Assert.Equal(CmdCode.ResolveFailed, Reply<CheckCDKEYCmd>("checkcdkey").code);
            Assert.False(RunUntil(() => m_Replies.Count > 0, 35f), "a failed checkcdkey was handled twice");
        }

        // The start screen's activation panel sends the code; the verdicts its handler passed on.
        private int[] CheckCDKEY()
        {
            List<int> codes = new List<int>();
            Singleton<EventSystem>.Instance.CheckCDKEYHandler += (s, e) => codes.Add(e.code);
            CDKEYPanel panel = GameObject.Find("Canvas/Scene0").GetComponent<Scene0Manager>().m_CDKEYObj;
            panel.m_Input.text = "ABC123";
            panel.OnOkButtonClick();
            Reply<CheckCDKEYCmd>("checkcdkey");
            return codes.ToArray();
        }

        // Back from the background: the game fetches the player's info (pause and focus both ask;
        // the second ask finds the first one in flight), and its reply fetches the mail.
        private void Resume()
        {
            EngineLoop.Pause(false);
            Assert.True(Reply<FetchUserInfoCmd>("fetchuserinfo").ServerTime > 0);
            Reply<FetchNoticeCmd>("fetchnotice");
        }

        [Fact]
        public void AFreshPlayerIsGivenAUDIDAndItsMail()
        {
            Start(StartServer());
            Assert.False(Udm.UserInfoData.HadUDID());
            Resume();
            Assert.True(Singleton<TimeManager>.Instance.HadServerTime());
            string udid = Udm.UserInfoData.UDID;
            Assert.False(string.IsNullOrEmpty(udid));

            // Another player sends energy.
            SendFriendsMessageCmd ask = new SendFriendsMessageCmd();
            ask.UDID = "player-1";
            ask.Name = "Ana";
            ask.IconIndex = 4;
            ask.NoticeArg = 3;
            ask.NoticeType = NoticeType.SendEnergyNotice.ToString();
            ask.SendFriends = new List<string> { udid };
            NetworkManager.Instance.Send(ask);
            Assert.Equal(CmdCode.RespondSuccess, Reply<SendFriendsMessageCmd>("sendfriendsmessage").code);

            int redrawn = 0;
            Singleton<EventSystem>.Instance.RefreshNoticeBoxHandler += (s, e) => redrawn++;
            Resume();
            Assert.Equal(udid, (string)Udm.UserInfoData.UDID);
            Assert.Equal(1, redrawn);
            UserNoticeData notice = Assert.Single(Udm.UserNoticeBoxData.GetDataByType(NoticeType.FriendsNotice));
            Assert.Equal(NoticeType.SendEnergyNotice, notice.NoticeType);
            Assert.Equal("player-1", notice.FromUDID);
            Assert.Equal("Ana", notice.NoticeName);
            Assert.Equal(4, notice.FromIconIndex);
            Assert.Equal(3, notice.NoticeArg);
            Assert.Equal(notice.NoticeId, (string)Udm.UserCurrencyData.LastNoticeId);
            // The mail lasts a week by the server's clock (which counts whole seconds, as does the
            // server time the game's clock starts from: up to a second more can be left).
            Assert.InRange(notice.InvalidTime.TotalDays, 6.9, 7.0 + 1.0 / 86400);

            // Nothing newer than the last notice seen; the sender's own box is empty.
            Udm.UserNoticeBoxData.FetSystemNotice();
            Assert.Empty(Reply<FetchNoticeCmd>("fetchnotice").Notices);
            Assert.Single(Udm.UserNoticeBoxData.GetDataByType(NoticeType.FriendsNotice));
            Udm.UserInfoData.UDID = "player-1";
            Udm.UserCurrencyData.LastNoticeId = "0";
            Udm.UserNoticeBoxData.FetSystemNotice();
            Assert.Empty(Reply<FetchNoticeCmd>("fetchnotice").Notices);
        }

        [Fact]
        public void TheServersGameNoticeIsTheSettingsGameNotice()
        {
            // A game notice for everyone, written into the server's state file by hand.
            string state = Path.Combine(Application.persistentDataPath, "server.json");
            File.WriteAllText(state, "{\"Notices\":[{\"Id\":1,\"NoticeType\":\"GameNotice\",\"NoticeName\":\"News\",\"NoticeInfo\":\"A new land\"}],\"LastNoticeId\":1}");
            Start(StartServer(state));
            Resume();
            UserNoticeData notice = Udm.UserNoticeBoxData.GetGameNotice(false);
            Assert.Equal("News", notice.NoticeName);
            Assert.Equal("A new land", notice.NoticeInfo);
            Assert.Empty(Udm.UserNoticeBoxData.GetDataByType(NoticeType.SystemNotice));
        }
    }
}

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
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The network: commands encoded with json/protos, posted to the server stand-in (started here
    /// on a free 127.0.0.1 port), their replies handled through the frame loop by the game's handlers.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        // Plays GameManager's part for the network: hosts the send coroutines and drains replies each frame.
        public class NetHost : MonoBehaviour
        {
            void Update()
            {
                NetworkManager.Instance.Update();
            }
        }

        private Process m_Server;
        private readonly List<ProtocolMessage> m_Replies = new List<ProtocolMessage>();

        public NetworkTests()
        {
            EngineLoop.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "network-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            // NetworkManager keeps its first Init for the process; each test starts from a fresh one.
            typeof(NetworkManager).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Activator.CreateInstance(typeof(NetworkManager), true));
        }

        public void Dispose()
        {
            if (m_Server != null && !m_Server.HasExited)
            {
                m_Server.Kill();
                m_Server.WaitForExit(5000);
            }
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // stubs/GameServer's build output, built with this project in the same configuration.
        private static string ServerDll()
        {
            DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string framework = bin.Name;
            string config = bin.Parent.Name;
            for (DirectoryInfo d = bin; d != null; d = d.Parent)
            {
                string dll = Path.Combine(d.FullName, "stubs", "GameServer", "bin", config, framework, "GameServer.dll");
                if (File.Exists(dll))
                {
                    return dll;
                }
            }
            throw new FileNotFoundException("GameServer.dll not built");
        }

        private void StartServer(int port)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(ServerDll());
            info.ArgumentList.Add(port.ToString());
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            m_Server = Process.Start(info);
            string line = m_Server.StandardOutput.ReadLine();
            Assert.StartsWith("listening", line);
        }

        // Points the game at the URL (as GameManager reads GAME_SERVER_URL) and collects every
        // reply the handlers pass to HttpCBHandler.
        private void InitNetwork(string url)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            NetHost host = new GameObject("GameManager").AddComponent<NetHost>();
            NetworkManager.Instance.Init(Environment.GetEnvironmentVariable("GAME_SERVER_URL"), new HandlerFactory(new ProtocolFactoryBase()), host);
            Singleton<EventSystem>.Instance.HttpCBHandler += (s, e) => m_Replies.Add(e.message);
        }

        private void StartAndInit()
        {
            int port = FreePort();
            StartServer(port);
            InitNetwork("http://127.0.0.1:" + port + "/");
        }

        // Sends the command and runs frames (a few real milliseconds apart, for the HTTP round
        // trip) until its reply has been handled.
        private T SendAndWait<T>(T cmd) where T : ProtocolMessage
        {
            int before = m_Replies.Count;
            Assert.True(NetworkManager.Instance.Send(cmd));
            T reply = null;
            bool done = EngineLoop.RunUntil(() =>
            {
                for (int i = before; i < m_Replies.Count; i++)
                {
                    if (m_Replies[i].GetId() == cmd.GetId())
                    {
                        reply = (T)m_Replies[i];
                        return true;
                    }
                }
                Thread.Sleep(2);
                return false;
            }, 40f);
            Assert.True(done, "no reply to " + cmd.GetId());
            Assert.NotSame(cmd, reply);
            return reply;
        }

        [Fact]
        public void EncodeAndDecodeRoundTripACommand()
        {
            InitNetwork("http://127.0.0.1:1/");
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

            // A reply in the respond description, read back into a fresh command.
            JsonObject reply = new JsonObject();
            reply["CmdId"] = "fetchfriendsscore";
            reply["Code"] = (int)CmdCode.RespondSuccess;
            reply["LevelId"] = "150003";
            JsonObject score = new JsonObject();
            score["UDID"] = "friend-a";
            score["Score"] = "900";
            reply["Scores"] = new JsonArray { score };
            JsonObject decoded = NetworkManager.Instance.decode(cmd.JSONKEY_RESPOND, NetworkManager.Instance.encode(cmd.JSONKEY_RESPOND, reply));
            FetchFriendsScoreCmd read = (FetchFriendsScoreCmd)NetworkManager.Instance.GetCmdByReceiveJson(decoded);
            new ArchiveI(decoded).DoSomething(read);
            Assert.Equal(CmdCode.RespondSuccess, read.code);
            Assert.Single(read.Scores);
            Assert.Equal("friend-a", read.Scores[0].UDID);
            Assert.Equal("900", read.Scores[0].Score);
        }

        [Fact]
        public void ScoresUploadedComeBackInTheRank()
        {
            StartAndInit();
            foreach (var (udid, score) in new[] { ("player-1", "1200"), ("player-2", "3400") })
            {
                UpdateScoreCmd up = new UpdateScoreCmd();
                up.UDID = udid;
                up.Score = score;
                up.LevelId = "150001";
                up.Progress = 1;
                up.TotalStar = 3;
                Assert.Equal(CmdCode.RespondSuccess, SendAndWait(up).code);
            }

            FetchRankCmd fetch = new FetchRankCmd();
            fetch.LevelId = "150001";
            FetchRankCmd rank = SendAndWait(fetch);
            Assert.Equal(CmdCode.RespondSuccess, rank.code);
            Assert.Equal("150001", rank.LevelId);
            Assert.Equal(new[] { "player-2", "player-1" }, rank.Scores.ConvertAll(s => s.UDID));
            Assert.Equal(new[] { "3400", "1200" }, rank.Scores.ConvertAll(s => s.Score));

            // Another level holds nothing yet.
            FetchRankCmd other = new FetchRankCmd();
            other.LevelId = "150002";
            Assert.Empty(SendAndWait(other).Scores);
        }

        [Fact]
        public void UploadedUserDataIsFetchedBack()
        {
            StartAndInit();
            JsonObject level = new JsonObject();
            JsonArray records = new JsonArray();
            records.Add(JsonUtility.AddTToJsonObject(new LevelRecord { ID = 150001, Score = 5400, Star = 3 }));
            level.Add("levels", records);

            // Nothing is held for this account: the fetch fails and asks for no wipe.
            FetchUserDataCmd none = new FetchUserDataCmd();
            none.SocialUserID = "social-1";
            none.DeviceID = "device-1";
            none.Force = 1;
            FetchUserDataCmd empty = SendAndWait(none);
            Assert.NotEqual(CmdCode.RespondSuccess, empty.code);
            Assert.NotEqual(2, empty.RespondCode);

            UploadAllUserDataCmd upload = new UploadAllUserDataCmd();
            upload.SocialUserID = "social-1";
            upload.DeviceID = "device-1";
            upload.LevelContent = level.ToString();
            upload.CurrencyContent = "{\"coin\":250,\"cash\":12}";
            upload.Progress = 1;
            upload.ShowResult = 1;
            UploadAllUserDataCmd uploaded = SendAndWait(upload);
            Assert.Equal(CmdCode.RespondSuccess, uploaded.code);
            Assert.Equal(1, uploaded.ShowResult);

            FetchUserDataCmd fetch = new FetchUserDataCmd();
            fetch.SocialUserID = "social-1";
            fetch.DeviceID = "device-2";
            fetch.Force = 1;
            FetchUserDataCmd data = SendAndWait(fetch);
            Assert.Equal(CmdCode.RespondSuccess, data.code);
            Assert.Equal(1, data.RespondCode);
            Assert.Equal(1, data.ServerProgress);
            Assert.Equal(250, data.ServerCoin);
            Assert.Equal(12, data.ServerCash);
            Assert.Equal(level.ToString(), data.LevelContent);
            LevelRecord record = new LevelRecord();
            JsonObject back = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(data.LevelContent);
            record.ReadFromFile((JsonObject)((JsonArray)back["levels"])[0]);
            Assert.Equal(5400, (int)record.Score);
            Assert.Equal(3, (int)record.Star);
        }

        [Fact]
        public void AnActivationCodeIsRefused()
        {
            StartAndInit();
            List<int> codes = new List<int>();
            Singleton<EventSystem>.Instance.CheckCDKEYHandler += (s, e) => codes.Add(e.code);
            CheckCDKEYCmd cmd = new CheckCDKEYCmd();
            cmd.CDKEY = "ABC123";
            CheckCDKEYCmd reply = SendAndWait(cmd);
            Assert.Equal(CmdCode.RespondSuccess, reply.code);
            Assert.Equal(new[] { (int)CheckCDKEYCode.Fail }, codes);
        }

        [Fact]
        public void ACommandToAClosedPortEndsInTheFailurePath()
        {
            InitNetwork("http://127.0.0.1:" + FreePort() + "/");
            List<int> codes = new List<int>();
            Singleton<EventSystem>.Instance.CheckCDKEYHandler += (s, e) => codes.Add(e.code);
            CheckCDKEYCmd cmd = new CheckCDKEYCmd();
            cmd.CDKEY = "ABC123";
            CheckCDKEYCmd reply = SendAndWait(cmd);
            Assert.Equal(CmdCode.ResolveFailed, reply.code);
            Assert.Equal(new[] { (int)CheckCDKEYCode.LinkServerError }, codes);
        }

        [Fact]
        public void MailBetweenPlayersAndTheServerClock()
        {
            StartAndInit();
            FetchUserInfoCmd info = new FetchUserInfoCmd();
            info.UDID = "player-2";
            FetchUserInfoCmd answered = SendAndWait(info);
            Assert.True(answered.ServerTime > 0);
            Assert.True(Singleton<TimeManager>.Instance.HadServerTime());

            SendFriendsMessageCmd ask = new SendFriendsMessageCmd();
            ask.UDID = "player-1";
            ask.Name = "Ana";
            ask.IconIndex = 4;
            ask.NoticeArg = 3;
            ask.NoticeType = NoticeType.SendEnergyNotice.ToString();
            ask.SendFriends = new List<string> { "player-2" };
            Assert.Equal(CmdCode.RespondSuccess, SendAndWait(ask).code);

            FetchNoticeCmd fetch = new FetchNoticeCmd();
            fetch.UDID = "player-2";
            fetch.LastNoticeID = "0";
            FetchNoticeCmd mail = SendAndWait(fetch);
            NoticeMessage notice = Assert.Single(mail.Notices);
            Assert.Equal("SendEnergyNotice", notice.NoticeType);
            Assert.Equal("player-1", notice.FromUDID);
            Assert.Equal("Ana", notice.NoticeName);
            Assert.Equal(4, notice.FromIconIndex);
            Assert.Equal(3, notice.NoticeArg);
            Assert.Equal(notice.NoticeId, mail.LastNoticeID);

            // Nothing newer than the last notice seen; the sender's own box is empty.
            FetchNoticeCmd again = new FetchNoticeCmd();
            again.UDID = "player-2";
            again.LastNoticeID = mail.LastNoticeID;
            Assert.Empty(SendAndWait(again).Notices);
            FetchNoticeCmd sender = new FetchNoticeCmd();
            sender.UDID = "player-1";
            sender.LastNoticeID = "0";
            Assert.Empty(SendAndWait(sender).Notices);
        }
    }
}

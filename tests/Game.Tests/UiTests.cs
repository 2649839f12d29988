// These tests open the game's panels through GameUIManager and act on them through taps delivered
// by the engine stand-in.
// The startup chain runs as the program runs it (GameManager.Init: tables, user data, audio, the
// managers), against the server stand-in on a free 127.0.0.1 port; a resume (as after the app was
// in the background) fetches the user info, whose reply sets the server clock the store needs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Garvibex;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own server process on its
    /// own port, and Dispose kills it. Start then runs the game's whole startup against that
    /// server.
    /// </summary>
    public class UiTests : IDisposable
    {
        private Process m_Server;
        private string m_Url;
        /// <summary>
        /// Console is process-wide, so the writer in place before this instance is kept for Dispose
        /// to put back; otherwise later code would keep writing into this instance's log.
        /// </summary>
        private readonly TextWriter m_Err = Console.Error;
        /// <summary>
        /// Gathers everything written to the error stream after construction, which NoException
        /// then searches.
        /// </summary>
        private readonly StringWriter m_Log = new StringWriter();

        public UiTests()
        {
            // Binding a listener to port 0 lets the system choose a free loopback port. The port
            // is read and the listener released at once, so the server process can bind the same
            // port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Runs "dotnet GameServer.dll <port>". Standard output is redirected so its first line
            // can be read below.
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(ServerDll());
            info.ArgumentList.Add(port.ToString());
            info.RedirectStandardOutput = true;
            info.UseShellExecute = false;
            m_Server = Process.Start(info);
            // ReadLine blocks until the server prints a line. A first line starting with
            // "listening" is taken as the sign that the server is up before any test uses it.
            Assert.StartsWith("listening", m_Server.StandardOutput.ReadLine());
            m_Url = "http://127.0.0.1:" + port + "/";
            // The engine writes its log to the error stream; a test fails on any exception in it.
            Console.SetError(m_Log);
        }

        private void NoException()
        {
            // Matches any logged exception type, since each is followed by "Exception: ". The
            // whole log becomes the failure message.
            string log = m_Log.ToString();
            Assert.False(log.Contains("Exception: "), log);
        }

        public void Dispose()
        {
            Console.SetError(m_Err);
            if (m_Server != null && !m_Server.HasExited)
            {
                // The server is killed only if it is still running, and the wait for its exit is
                // bounded at five seconds so Dispose cannot hang.
                m_Server.Kill();
                m_Server.WaitForExit(5000);
            }
            // Cleared so that a later run that does not set the URL does not reach this instance's
            // server, which is now gone.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        }

        // stubs/GameServer's build output, built with this project in the same configuration.
        private static string ServerDll()
        {
            // The base directory ends in bin/<configuration>/<target>/. The trailing separator is
            // trimmed so Name gives the last folder rather than an empty string, which makes
            // bin.Parent.Name the configuration and bin.Name the target.
            DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Walks up toward the root, trying
            // stubs/GameServer/bin/<configuration>/<target>/GameServer.dll at each level. The
            // first file found is used, so the server must be built in the same configuration and
            // target as the tests.
            for (DirectoryInfo d = bin; d != null; d = d.Parent)
            {
                string dll = Path.Combine(d.FullName, "stubs", "GameServer", "bin", bin.Parent.Name, bin.Name, "GameServer.dll");
                if (File.Exists(dll))
                {
                    return dll;
                }
            }
            // Reached only when no ancestor folder holds the built server.
            throw new FileNotFoundException("GameServer.dll not built");
        }

        /// <summary>
        /// Find paths under the root named "UI" that Start's scene file creates. The canvas names
        /// come from GameUIManager.
        /// </summary>
        private const string Front = "UI/m_FrontCanvas/";
        private const string Base = "UI/m_Canvas/";
        private const string Higher = "UI/m_HigherCanvas/";

        /// <summary>
        /// Looked up on every use rather than cached, so that after Start(true) the tests see
        /// whatever instance Singleton answers at that point.
        /// </summary>
        private static UserDataManager Udm { get { return Singleton<UserDataManager>.Instance; } }
        private static GameUIManager Gui { get { return Singleton<GameUIManager>.Instance; } }

        /// <summary>
        /// A fresh save folder (unless kept), the scene holding the UI manager, and the game's
        /// startup chain.
        /// </summary>
        private void Start(bool keepSave = false)
        {
            // Restart keeps the contents of the data folder, while Fresh empties it. Either way
            // the engine and the game's process-long statics are reset.
            if (keepSave)
            {
                TestData.Restart();
            }
            else
            {
                TestData.Fresh();
            }
            // Set before the startup chain, so every request in this run goes to this instance's
            // server.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_Url);
            // The single scene line puts GameUIManager on a root object named "UI", which matches
            // the path prefixes above.
            string scene = Path.Combine(Path.GetTempPath(), "uitest-ui.scene");
            File.WriteAllText(scene, "UI: GameUIManager\n");
            EngineLoop.RegisterScene("UiTest", scene);
            UnityEngine.SceneManagement.SceneManager.LoadScene("UiTest");
            // One frame runs, so the loaded scene's objects exist before the asset index and the
            // game manager start.
            EngineLoop.Step();
            Singleton<AssetManager>.Instance.Init();
            Singleton<AssetManager>.Instance.LoadInstance("GameManager");
            Singleton<GameManager>.Instance.Init();
            Assert.True(EngineLoop.RunUntil(() => Singleton<GameManager>.Instance.InitOk, 600f));
            // Pausing and then resuming acts as a return from the background, which fetches the
            // user info. The wait that follows polls until that reply has set TimeManager's server
            // time. Sleep gives the real HTTP exchange wall-clock time between frames.
            EngineLoop.Pause(true);
            EngineLoop.Pause(false);
            Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return Singleton<TimeManager>.Instance.HadServerTime(); }, 60f));
            // The store's first-visit plot is not part of these runs.
            Udm.UserInfoData.CompleteTutorial(179001);
        }

        /// <summary>
        /// How much of an item the player holds: coins and diamonds are currencies, the rest is in
        /// the package.
        /// </summary>
        private static int Holding(int itemId)
        {
            // Item 90001 is read from the Coin balance and the cash item from Cash. Every other id
            // is counted in the package.
            if (itemId == 90001)
            {
                return (int)Udm.UserCurrencyData.Coin;
            }
            if (itemId == GameUtility.CashItemId)
            {
                return (int)Udm.UserCurrencyData.Cash;
            }
            return Udm.UserPackageData.GetItemCount(itemId);
        }

        private static bool Shown(string path)
        {
            GameObject go = GameObject.Find(path);
            return go != null && go.activeInHierarchy;
        }

        private static void Tap(string path)
        {
            // Fails with EngineLoop.Show's dump when the target is not active. After the click,
            // one second is run so the click's effects settle before the assertions.
            Assert.True(Shown(path), path + " is not on screen:\n" + EngineLoop.Show());
            EngineLoop.Click(path);
            EngineLoop.Run(1f);
        }

        [Fact]
        public void StoreItemBoughtWithCoinsAndRefusedWithoutThem()
        {
            Start();
            StoreItemData row = StoreItemDataManager.Instance.GetAllStoreItemData()[0];
            // The price charged is the discount price whenever the row is flagged as discounted.
            int price = row.IsInDisCount ? row.DisCountPrice : row.Price;
            // Adding price + 5 leaves exactly five coins after one purchase, as asserted below,
            // provided the fresh save starts with none. For example, with a price of 100, the
            // purse goes 105 → 5.
            Udm.AddCoin(price + 5);
            int coins = (int)Udm.UserCurrencyData.Coin;
            // Read before the panel opens, so the assertions measure only this purchase.
            int had = Udm.UserPackageData.GetItemCount(row.ItemId);

            Assert.True(Gui.OpenStorePanel(StoreType.Item));
            EngineLoop.Run(1f);
            Tap(Front + "StorePanel/ItemGird/m_Scroll/content/StoreItemItem0");
            Tap(Front + "BuyItemPanel/BuyButton");
            Assert.Equal(coins - price, (int)Udm.UserCurrencyData.Coin);
            Assert.Equal(had + row.Count, Udm.UserPackageData.GetItemCount(row.ItemId));
            Assert.False(Shown(Higher + "ConfBox"));

            // Five coins left: the same purchase now opens the not-enough box and spends nothing.
            Tap(Front + "StorePanel/ItemGird/m_Scroll/content/StoreItemItem0");
            Tap(Front + "BuyItemPanel/BuyButton");
            Assert.True(Shown(Higher + "ConfBox"));
            Assert.Equal(5, (int)Udm.UserCurrencyData.Coin);
            Assert.Equal(had + row.Count, Udm.UserPackageData.GetItemCount(row.ItemId));
            NoException();
        }

        [Fact]
        public void DiamondItemBoughtReachesThePlayer()
        {
            Start();
            // The day's rows are drawn at random: one whose goods are counted as bought (a gift box opens
            // into its contents, and a player still in the opening has the energy filled at each save).
            List<StoreCashData> rows = StoreCashDataManager.Instance.GetALLDataTodayShow();
            // Gift boxes open into their contents, and energy is refilled at each save, so neither
            // adds a plain count. The index is kept because the list object's name carries it,
            // which assumes the panel lists the rows in this same order.
            int index = rows.FindIndex(r => new UserItemData(r.ItemId, 1).Data.ItemType is not (ItemType.GiftBox or ItemType.Energy));
            StoreCashData row = rows[index];
            Udm.AddCash(row.Price);
            int cash = (int)Udm.UserCurrencyData.Cash;
            // Holding checks the currency or the package, depending on what the row sells.
            int had = Holding(row.ItemId);

            Assert.True(Gui.OpenStorePanel(StoreType.Cash));
            EngineLoop.Run(1f);
            Tap(Front + "StorePanel/CashGird/m_Scroll/content/StoreCashItem" + index);
            Tap(Front + "BuyItemPanel/BuyButton");
            Assert.Equal(cash - row.Price, (int)Udm.UserCurrencyData.Cash);
            Assert.Equal(had + row.Count, Holding(row.ItemId));
            NoException();
        }

        [Fact]
        public void RealMoneyCoinPackStaysUnbought()
        {
            Start();
            // The first coin pack is bought with real money. Five seconds are run to give billing
            // time to answer, after which both the unchanged coins and IsFirstCharge show that no
            // purchase was recorded.
            StoreCoinData pack = StoreCoinDataManager.Instance.GetFirstThreeData()[0];
            int coins = (int)Udm.UserCurrencyData.Coin;

            Assert.True(Gui.OpenStorePanel(StoreType.Coin));
            EngineLoop.Run(1f);
            Tap(Front + "StorePanel/CoinGird/m_Scroll/content/StoreCoinItem0");
            EngineLoop.Run(5f);
            Assert.Equal(coins, (int)Udm.UserCurrencyData.Coin);
            Assert.True(Udm.UserCurrencyData.IsFirstCharge(pack.Id));
            NoException();
        }

        [Fact]
        public void SignInClaimedOnceThenDailyTaskClaimed()
        {
            Start();
            DateTime now = Singleton<TimeManager>.Instance.GetTimeNow();
            SignData today = SignDataManager.Instance.GetTodaySigeData(now);
            // The sign-in slot follows the hour of the server clock: before 12 gives First, before
            // 18 gives Second, and later gives Third. For example, 14:30 gives Second.
            SignType slot = now.Hour < 12 ? SignType.First : (now.Hour < 18 ? SignType.Second : SignType.Third);
            UserItemData reward = slot == SignType.First ? today.FirstReward : (slot == SignType.Second ? today.SecondReward : today.ThirdReward);
            int had = Holding(reward.ItemId);

            Gui.OpenActivePanel();
            EngineLoop.Run(1f);
            Tap(Base + "ActivePanel/SignPanel/CanGetButton");
            Assert.True(Udm.UserCurrencyData.IsSignRewardGet(today.Id, slot));
            int after = Holding(reward.ItemId);
            Assert.Equal(had + reward.Count, after);

            // The claim button is gone, and stays gone when the events panel is opened again.
            Assert.False(Shown(Base + "ActivePanel/SignPanel/CanGetButton"));
            // Leaving and reopening checks that the claim is read back from the save data, not
            // only that the button was hidden in the open panel.
            Tap(Base + "ActivePanel/ExitButton");
            Gui.OpenActivePanel();
            EngineLoop.Run(1f);
            Assert.True(Shown(Base + "ActivePanel/SignPanel"));
            Assert.False(Shown(Base + "ActivePanel/SignPanel/CanGetButton"));
            Assert.Equal(after, Holding(reward.ItemId));

            // Signing in finished the daily "Sign in" task: its row sorts first and claims it.
            DailyTaskData task = DailyTaskDataManager.Instance.GetAllData().Find(t => t.TaskType == DailyTaskType.Sign);
            Assert.False(Udm.UserInfoData.IsDailyTaskRewardComplete(task.Id));
            int before = Holding(task.Reward.ItemId);
            // ActiveItem2 switches to the daily task list. DailyTaskItem0 is its first row, where
            // a finished task is expected to sort.
            Tap(Base + "ActivePanel/Gird/m_Scroll/content/ActiveItem2");
            Tap(Base + "ActivePanel/DailyTask/Gird/m_Scroll/content/DailyTaskItem0");
            Assert.True(Udm.UserInfoData.IsDailyTaskRewardComplete(task.Id));
            Assert.Equal(before + task.Reward.Count, Holding(task.Reward.ItemId));
            NoException();
        }

        [Fact]
        public void MailAttachmentClaimed()
        {
            Start();
            // A bonus notice carrying 300, whose claim is expected to raise Cash by exactly 300.
            Udm.UserNoticeBoxData.AddNotice(new UserNoticeData(300, NoticeType.BonusNotice));
            int cash = (int)Udm.UserCurrencyData.Cash;

            Gui.OpenNoticePanel();
            EngineLoop.Run(1f);
            Tap(Base + "SystemNoticePanel/Gird/m_Scroll/content/NoticeItem0/OpenButton");
            Tap(Base + "SystemNoticePanel/InfoPanel/RewardButton");
            Assert.Equal(cash + 300, (int)Udm.UserCurrencyData.Cash);
            Assert.Empty(Udm.UserNoticeBoxData.GetDataByType(NoticeType.SystemNotice));
            NoException();
        }

        [Fact]
        public void FriendRequestsDeclinedAndAccepted()
        {
            Start();
            // Two friend requests with different UDIDs, so declining one and accepting the other
            // can be told apart.
            foreach (string udid in new[] { "udid-a", "udid-b" })
            {
                UserNoticeData request = new UserNoticeData(0, NoticeType.AddFriendNotice);
                request.FromUDID = udid;
                Udm.UserNoticeBoxData.AddNotice(request);
            }

            Gui.OpenNoticePanel();
            EngineLoop.Run(1f);
            Tap(Base + "SystemNoticePanel/Tabs/FriendsTab");
            // The first row's sender is recorded before declining, so the check afterwards knows
            // which friend must be absent.
            string declined = Udm.UserNoticeBoxData.GetDataByType(NoticeType.FriendsNotice)[0].FromUDID;
            Tap(Base + "SystemNoticePanel/Gird/m_Scroll/content/NoticeItem0/AcceptButton/DeclineButton");
            // Assert.Single both checks that exactly one request remains and hands it back for the
            // accept step.
            UserNoticeData left = Assert.Single(Udm.UserNoticeBoxData.GetDataByType(NoticeType.FriendsNotice));
            Tap(Base + "SystemNoticePanel/Gird/m_Scroll/content/NoticeItem0/AcceptButton");
            Assert.Empty(Udm.UserNoticeBoxData.GetDataByType(NoticeType.FriendsNotice));
            Assert.Null(Udm.UserInfoData.GetFriendInfoByUDID(declined));
            Assert.NotNull(Udm.UserInfoData.GetFriendInfoByUDID(left.FromUDID));

            // The new friend asks for energy: accepted, it is sent on leaving the mailbox, and not
            // again when the mailbox is opened and left once more.
            Tap(Base + "SystemNoticePanel/ExitButton");
            int sent = 0;
            // Counts only replies to "sendfriendsmessage". The handler is added after the first
            // exit, so earlier traffic is not counted.
            Singleton<EventSystem>.Instance.HttpCBHandler += (s, e) => sent += e.message.GetId() == "sendfriendsmessage" ? 1 : 0;
            UserNoticeData ask = new UserNoticeData(0, NoticeType.RequestEnergyNotice);
            ask.FromUDID = left.FromUDID;
            Udm.UserNoticeBoxData.AddNotice(ask);
            Gui.OpenNoticePanel();
            EngineLoop.Run(1f);
            Tap(Base + "SystemNoticePanel/Tabs/FriendsTab");
            Tap(Base + "SystemNoticePanel/Gird/m_Scroll/content/NoticeItem0/AcceptButton");
            Tap(Base + "SystemNoticePanel/ExitButton");
            Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return sent == 1; }, 60f));
            Gui.OpenNoticePanel();
            EngineLoop.Run(1f);
            Tap(Base + "SystemNoticePanel/ExitButton");
            // The result is ignored: this waits up to three seconds for any second send, and the
            // count must still be one afterwards.
            EngineLoop.RunUntil(() => { Thread.Sleep(5); return sent > 1; }, 3f);
            Assert.Equal(1, sent);
            // The friend's mail on the server holds the one gift.
            string me = Udm.UserInfoData.UDID;
            // To read the friend's mail, the player's UDID is switched to the friend's and
            // LastNoticeId is set back to "0", so the fetch starts from the beginning. A changed
            // LastNoticeId then marks the reply as handled.
            Udm.UserInfoData.UDID = left.FromUDID;
            Udm.UserCurrencyData.LastNoticeId = "0";
            Udm.UserNoticeBoxData.FetSystemNotice();
            Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(2); return (string)Udm.UserCurrencyData.LastNoticeId != "0"; }, 60f));
            // Exactly one SendEnergyNotice must be among the friend notices, and its sender must
            // be the player's original UDID.
            UserNoticeData gift = Assert.Single(Udm.UserNoticeBoxData.GetDataByType(NoticeType.FriendsNotice), n => n.NoticeType == NoticeType.SendEnergyNotice);
            Assert.Equal(me, gift.FromUDID);
            NoException();
        }

        [Fact]
        public void EnergyAskedOfFriendsCountsTheDailyTask()
        {
            Start();
            UserNoticeData friend = new UserNoticeData(0, NoticeType.AddFriendNotice);
            friend.FromUDID = "udid-a";
            // The friend is added directly, without going through the mailbox.
            Udm.UserInfoData.AddFriend(friend);

            Gui.OpenFriendRequestPanel(NoticeType.RequestEnergyNotice);
            EngineLoop.Run(1f);
            Tap(Front + "RequestEnergyPanel/SendButton");
            // A single send from the request panel counts once toward the RequestEnergy daily
            // task.
            Assert.Equal(1, Udm.UserInfoData.GetDailyTaskCount(DailyTaskType.RequestEnergy));
            NoException();
        }

        [Fact]
        public void MusicTurnedOffStaysOffAfterReload()
        {
            Start();
            Assert.True(Singleton<AudioManager>.Instance.IsMusicOpen);
            Gui.OpenSettingPanel();
            EngineLoop.Run(1f);
            Tap(Base + "SettingPanel/MusicButton");
            Assert.False(Singleton<AudioManager>.Instance.IsMusicOpen);

            // Restarting with the save kept shows that music-off was stored in UserInfoData and
            // applied to AudioManager at startup, while the sound effects stay on.
            Start(true);
            Assert.False(Udm.UserInfoData.IsMusicOpen);
            Assert.False(Singleton<AudioManager>.Instance.IsMusicOpen);
            Assert.True(Singleton<AudioManager>.Instance.IsAudioOpen);
            NoException();
        }
    }
}

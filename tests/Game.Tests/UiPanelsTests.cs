// A panel of the ui-panels part driven as the program drives it: opened through GameUIManager,
// acted on through taps the engine stand-in delivers.
using System;
using System.IO;
using Garvibex;
using Garvibex.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class UiPanelsTests : IDisposable
    {
        private string m_Dir;

        // A fresh save folder and a scene whose one root holds GameUIManager (its canvases are the
        // engine's placeholders); then the start-up Scene0Manager runs: the asset index, the game
        // manager prefab and its chain (tables, user data, audio, the managers) until it is done.
        private UserDataManager Boot()
        {
            m_Dir = TestData.Fresh();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/");
            string scene = Path.Combine(m_Dir, "ui.scene");
            File.WriteAllText(scene, "UIRoot: GameUIManager\n");
            EngineLoop.RegisterScene("UiPanels", scene);
            SceneManager.LoadScene("UiPanels");
            EngineLoop.Step();
            Singleton<AssetManager>.Instance.Init();
            Assert.NotNull(Singleton<AssetManager>.Instance.LoadInstance("GameManager"));
            Singleton<GameManager>.Instance.Init();
            // The update check asks the (absent) server over real HTTP, so real time is let pass too.
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            while (!EngineLoop.RunUntil(() => Singleton<GameManager>.Instance.InitOk, 1f))
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "the start-up did not finish");
                System.Threading.Thread.Sleep(20);
            }
            return Singleton<UserDataManager>.Instance;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            if (m_Dir != null && Directory.Exists(m_Dir))
            {
                Directory.Delete(m_Dir, true);
            }
        }

        private static bool Active(string path)
        {
            GameObject go = GameObject.Find(path);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void EnergyLevelUpCostsCoinsTooFewShowsTheBoxAndTheRealMoneyLevelStaysUnbought()
        {
            UserDataManager udm = Boot();
            // A player who has passed no level gets level 1 and full energy back on every save.
            udm.UserLevelData.SetAndSaveLevelRecord(150001, 4200, 3);
            const string lvup = "UIRoot/m_FrontCanvas/EnergyPanel/EnergyLvUpButton";
            Singleton<GameUIManager>.Instance.OnOpenEnergyPanel(null);
            Assert.True(EngineLoop.RunUntil(() => Active(lvup), 2f));

            // Level 2 asks 500 coins: with none the not-enough box shows and nothing changes.
            EngineLoop.Click(lvup);
            Assert.True(EngineLoop.RunUntil(() => Active("UIRoot/m_HigherCanvas/ConfBox"), 2f));
            Assert.Equal(1, (int)udm.UserCurrencyData.EnergyLv);

            udm.AddCoin(600);
            EngineLoop.Click(lvup);
            Assert.Equal(2, (int)udm.UserCurrencyData.EnergyLv);
            Assert.Equal(100, (int)udm.UserCurrencyData.Coin);
            Assert.Equal(40, udm.UserCurrencyData.GetMaxEnergy());
            Assert.Equal("2", GameObject.Find("UIRoot/m_FrontCanvas/EnergyPanel/m_EnergyLvText").GetComponent<UnityEngine.UI.Text>().text);

            // Level 3 is bought with real money: billing answers unpaid, the level stays.
            EngineLoop.Click(lvup);
            EngineLoop.Run(1f);
            Assert.Equal(2, (int)udm.UserCurrencyData.EnergyLv);
            Assert.Equal(100, (int)udm.UserCurrencyData.Coin);

            // The level survives a reload of the save.
            TestData.Restart();
            UserDataManager again = Singleton<UserDataManager>.Instance;
            again.Init();
            Assert.Equal(2, (int)again.UserCurrencyData.EnergyLv);
        }

        [Fact]
        public void UnLockPanelShowsTheCoinPriceAndRefusesTooFewCoins()
        {
            UserDataManager udm = Boot();
            // Every level of the first area passed: the next area asks to be unlocked.
            for (int id = 150001; id <= 150004; id++)
            {
                udm.UserLevelData.SetAndSaveLevelRecord(id, 4200, 1);
            }
            UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(udm.UserLevelData.TryUnLockLevel);
            Singleton<GameUIManager>.Instance.OpenUnLockPanel();
            Assert.True(EngineLoop.RunUntil(() => Active("UIRoot/m_Canvas/UnLockPanel/CoinButton"), 2f));
            Assert.Equal(data.NeedCoin.ToString(), GameObject.Find("UIRoot/m_Canvas/UnLockPanel/m_NeedCoin").GetComponent<UnityEngine.UI.Text>().text);

            udm.AddCoin(data.NeedCoin - 1 - (int)udm.UserCurrencyData.Coin);
            EngineLoop.Click("UIRoot/m_Canvas/UnLockPanel/CoinButton");
            Assert.True(EngineLoop.RunUntil(() => Active("UIRoot/m_HigherCanvas/ConfBox"), 2f));
            Assert.Equal(data.Id - 1, udm.UserLevelData.UnLockLevelId);
            Assert.Equal(data.NeedCoin - 1, (int)udm.UserCurrencyData.Coin);
        }

        [Fact]
        public void ItemInfoOfACurrencyCountsWhatThePurseHolds()
        {
            UserDataManager udm = Boot();
            udm.AddCoin(110);
            Singleton<GameUIManager>.Instance.OpenItemInfo(90001);
            ItemInfoManager info = null;
            Assert.True(EngineLoop.RunUntil(() => (info = UnityEngine.Object.FindObjectOfType<ItemInfoManager>()) != null, 2f));
            Assert.Equal(udm.UserCurrencyData.Coin.ToString(), info.m_CountText.text);
        }

        [Fact]
        public void TeamMemberTakenOffPutBackAndTakenOffForGood()
        {
            UserDataManager udm = Boot();
            udm.UserCharacterData.ForStartGame();
            udm.UserCharacterData.OnBattleInfoIsDirty = false;
            const string button = "UIRoot/m_FrontCanvas/BattleSystemPanel/BattleButton";
            Singleton<GameUIManager>.Instance.OpenBattleSystemPanel(null);
            Assert.True(EngineLoop.RunUntil(() => Active(button), 2f));

            EngineLoop.Click(button);
            Assert.True(udm.UserCharacterData.IsOnlyHeroOnBattle());
            Assert.True(udm.UserCharacterData.OnBattleInfoIsDirty);
            EngineLoop.Click(button);
            Assert.False(udm.UserCharacterData.IsOnlyHeroOnBattle());
            EngineLoop.Click(button);
            TestData.Restart();
            udm = Singleton<UserDataManager>.Instance;
            udm.Init();
            Assert.True(udm.UserCharacterData.IsOnlyHeroOnBattle());
        }
    }
}

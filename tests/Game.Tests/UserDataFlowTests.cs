// UserDataManager end to end. It fixes its save folder the first time it is used in a process (a
// static path from GAME_DATA_DIR), so each test empties the process's one data folder (TestData).
using System;
using System.IO;
using System.Reflection;
using Garvibex;
using PelviRio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UserDataFlowTests
    {
        private static string Dir;

        // The tables a fresh install reads, from Assets/Resources: energy levels, the game config
        // row (one energy point every 300 seconds), the items, characters and levels.
        private static void Fresh()
        {
            Dir = TestData.Fresh();
            Load(EnergyLvDataManager.Instance, "EnergyLvData");
            Load(GameConfigDataManager.Instance, "GameConfigData");
            Load(ItemDataManager.Instance, "ItemData");
            Load(CharacterDataManager.Instance, "CharacterData");
            Load(LevelDataManager.Instance, "LevelData");
        }

        private static void Load(IDataResolver table, string name)
        {
            table.ResetData();
            Assert.True(table.LoadDataFromAsset(Resources.Load<TextAsset>("Data/" + name)), name);
        }

        [Fact]
        public void FreshInstallChangeReloadDamagedFileAndEnergy()
        {
            Fresh();
            var udm = Singleton<UserDataManager>.Instance;
            udm.Init();
            Assert.True(udm.InitOk);
            foreach (var n in new[] { "InfoData", "LevelData", "CurrencyData", "CharacterData", "PackageData", "NoticeBoxData" })
                Assert.True(File.Exists(Path.Combine(Dir, n)), n);
            Assert.Equal(60001, (int)udm.UserCharacterData.HeroData.DataId);
            Assert.Equal(30, (int)udm.UserCurrencyData.Energy);
            Assert.Equal(1, (int)udm.UserCurrencyData.EnergyLv);
            Assert.Equal(0, (int)udm.UserCurrencyData.Coin);
            Assert.True(udm.IsPlayerFirstInGame);

            udm.AddCoin(500);
            udm.AddCoin(-120);
            udm.AddItem(93001, 2);
            udm.AddItem(GameUtility.CashItemId, 15);
            udm.UserLevelData.SetAndSaveLevelRecord(150001, 4200, 3);
            Assert.False(udm.IsPlayerFirstInGame);
            udm.AddEnergy(-6);
            Assert.Equal(24, (int)udm.UserCurrencyData.Energy);
            udm.SaveBackUp();

            EngineLoop.Reset();
            var udm2 = Singleton<UserDataManager>.Instance;
            Assert.NotSame(udm, udm2);
            udm2.Init();
            Assert.Equal(380, (int)udm2.UserCurrencyData.Coin);
            Assert.Equal(15, (int)udm2.UserCurrencyData.Cash);
            Assert.Equal(2, udm2.UserPackageData.GetItemCount(93001));
            Assert.Equal(3, udm2.UserLevelData.GetStarByLevelId(150001));
            Assert.Equal(4200, udm2.UserLevelData.GetScoreByLevelid(150001));
            Assert.Equal(24, (int)udm2.UserCurrencyData.Energy);

            // A damaged main file and a missing one come back from the backup.
            File.WriteAllText(Path.Combine(Dir, "CurrencyData"), "garbage!!\n");
            File.Delete(Path.Combine(Dir, "PackageData"));
            EngineLoop.Reset();
            var udm3 = Singleton<UserDataManager>.Instance;
            udm3.Init();
            Assert.Equal(380, (int)udm3.UserCurrencyData.Coin);
            Assert.Equal(2, udm3.UserPackageData.GetItemCount(93001));

            // Energy comes back one point per 300 s of the engine's clock, up to the cap.
            Singleton<EnergyManager>.Instance.Init();
            Assert.True(Singleton<EnergyManager>.Instance.IsStartTimer);
            EngineLoop.Run(301f);
            Assert.Equal(25, (int)udm3.UserCurrencyData.Energy);
            EngineLoop.Run(600f);
            Assert.Equal(27, (int)udm3.UserCurrencyData.Energy);
            EngineLoop.Run(3000f);
            Assert.Equal(30, (int)udm3.UserCurrencyData.Energy);
            Assert.False(Singleton<EnergyManager>.Instance.IsStartTimer);

            // Spent energy is saved with its timer and read back by a new manager.
            udm3.AddEnergy(-10);
            EngineLoop.Reset();
            Singleton<TimeManager>.Instance.DebugTime = 0;
            var udm4 = Singleton<UserDataManager>.Instance;
            udm4.Init();
            Assert.Equal(20, (int)udm4.UserCurrencyData.Energy);
        }
    }
}

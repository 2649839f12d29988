/*
 * Covers the game's data tables as read from the Resources folder. GameDataManager loads every
 * table through the frame loop, AssetManager pools prefabs, and the CSV row parsers handle bad
 * rows, list columns and duplicate ids. Events and store prices are checked against TimeManager's
 * clock. Each test gets a fresh data directory from TestData and captures Console.Error, so the
 * loaders' error lines can be asserted on; Dispose puts stderr back and clears any assets path a
 * test set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Garvibex;
using PelviRio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tables read from Assets/Resources through the game's own loaders and row parsers.
    /// </summary>
    public class GameDataTests : IDisposable
    {
        /// <summary>
        /// Collects whatever the loaders write to Console.Error; tests search its text for error
        /// lines.
        /// </summary>
        readonly StringWriter m_Log = new StringWriter();
        /// <summary>
        /// Kept so Dispose can restore it, since Console.SetError changes the writer for the whole
        /// process.
        /// </summary>
        readonly TextWriter m_StdErr = Console.Error;
        readonly string m_Dir;

        public GameDataTests()
        {
            // The fresh directory also roots the substitute assets folder built by the bad-row
            // test.
            m_Dir = TestData.Fresh();
            Console.SetError(m_Log);
        }

        public void Dispose()
        {
            Console.SetError(m_StdErr);
            // Clears an AssetsPath a test pointed elsewhere so it does not carry into the next
            // test.
            EngineLoop.AssetsPath = null;
        }

        static string Header(string table)
        {
            // Returns the first line of the real table, so hand-written rows keep the column
            // layout the parser expects. It reads through EngineLoop.AssetsPath, so it must be
            // called before a test redirects that path.
            return File.ReadAllLines(Path.Combine(EngineLoop.AssetsPath, "Resources", "Data", table + ".csv"))[0];
        }

        [Fact]
        public void GameDataManagerLoadsEveryTableThroughTheFrameLoop()
        {
            // The start's order: the resource index, the GameManager prefab it names, then the
            // tables, a frame or two each.
            Singleton<AssetManager>.Instance.Init();
            Assert.NotNull(Singleton<AssetManager>.Instance.LoadInstance("GameManager"));
            Singleton<GameDataManager>.Instance.Init();
            // Steps frames until InitOK turns true; false means 60 seconds passed without it.
            Assert.True(EngineLoop.RunUntil(() => Singleton<GameDataManager>.Instance.InitOK, 60f));

            string log = m_Log.ToString();
            Assert.DoesNotContain("ResourcesXML is NULL", log);
            Assert.DoesNotContain("load CSV error", log);
            // Compared to three decimal places, since InitProgress is a float.
            Assert.Equal(6f, Singleton<GameManager>.Instance.InitProgress, 3);
            Assert.NotNull(LevelDataManager.Instance.GetData(GameUtility.DemoLevelID));
            Assert.Equal(60001, CharacterDataManager.Instance.GetData(60001).Id);
            // Cross-table link: the character's DefaultWeapon id must resolve in the item table.
            Assert.NotNull(ItemDataManager.Instance.GetData(CharacterDataManager.Instance.GetData(60001).DefaultWeapon));
            Assert.Equal(30, EnergyLvDataManager.Instance.GetData(1).MaxEnergy);
            // GameManager.InitGameDataCallBack went on to load the player's data.
            Assert.True(EngineLoop.RunUntil(() => Singleton<UserDataManager>.Instance.InitOk, 5f));
        }

        [Fact]
        public void CachedPrefabsComeFromThePoolAndGoBack()
        {
            AssetManager assets = Singleton<AssetManager>.Instance;
            assets.Init();
            bool cached = false;
            assets.CacheGameObject("LevelButton", 2, () => cached = true);
            Assert.True(EngineLoop.RunUntil(() => cached, 5f));
            EngineLoop.Run(0.2f);

            GameObject button = assets.LoadInstance("LevelButton");
            Assert.True(button.activeSelf);
            Assert.Same(assets.transform, button.transform.parent);
            GameObject second = assets.LoadInstance("LevelButton");
            // While the first button is still out, the pool hands out a different instance.
            Assert.NotSame(button, second);
            Assert.Same(assets.transform, second.transform.parent);
            assets.DeSpawn(button);
            Assert.False(button.activeSelf);
            // After DeSpawn deactivates it, the same object is reused instead of a new one being
            // made.
            Assert.Same(button, assets.LoadInstance("LevelButton"));
        }

        [Fact]
        public void BadRowIsReportedAndLeftOut()
        {
            // A copy of the assets folder whose SkillData table ends in a row with a word where the
            // type column wants a number.
            string header = Header("SkillData");
            string assets = Path.Combine(m_Dir, "Assets");
            Directory.CreateDirectory(Path.Combine(assets, "Resources", "Data"));
            // Two valid rows with a blank line between them, then row 300003 with "Damage" in the
            // type column.
            File.WriteAllText(Path.Combine(assets, "Resources", "Data", "SkillData.csv"),
                header + "\r\n300001,1,100,0,0,3,0,0,0\r\n\r\n300002,6,3,200,0,0,0,0,0\r\n300003,Damage,1,0,0,0,0,0,0\r\n");
            // From here Resources.Load reads from the copied folder.
            EngineLoop.AssetsPath = assets;

            TextAsset asset = Resources.Load<TextAsset>("Data/SkillData");
            // The manager is shared, so rows from earlier loads are cleared before counting.
            SkillDataManager.Instance.ResetData();
            bool ok = SkillDataManager.Instance.LoadDataFromAsset(asset);

            Assert.False(ok);
            Assert.Contains("Error: load CSV error", m_Log.ToString());
            // Only two rows: the blank line adds no row and the bad row is dropped, not
            // half-filled.
            Assert.Equal(2, SkillDataManager.Instance.GetAllData().Count);
            // The row after the blank line is still parsed in full.
            Assert.Equal(SkillType.MultipleDamage, SkillDataManager.Instance.GetData(300002).Type);
            Assert.Equal(200, SkillDataManager.Instance.GetData(300002).TypeArg2);
            Assert.Null(SkillDataManager.Instance.GetData(300003));
        }

        [Fact]
        public void ListColumnsAndDuplicateIds()
        {
            // Board 7 twice: the second row replaces the first, and every list kind of the board
            // format is read from its one column.
            string row = "160001" + string.Concat(System.Linq.Enumerable.Repeat("\"160001", 8));
            string full = row + string.Concat(System.Linq.Enumerable.Repeat("|" + row, 8));
            string text = Header("LevelPanData") + "\n"
                + "7," + full + "," + full + ",,,5,,,,,,,0\n"
                + "7,160001\"160004|160010\"160001,140001\"0|0\"140002,,140001\"30|140002\"70,4,200000\"1,,140001\"1\"2|140003,1\"2|3\"4,,7|8,15\n";
            LevelPanDataManager.Instance.ResetData();
            Assert.True(LevelPanDataManager.Instance.LoadDataFromAsset(new TextAsset(text)));

            LevelPanData pan = LevelPanDataManager.Instance.GetData(7);
            // The duplicate id keeps one entry, the later row.
            Assert.Single(LevelPanDataManager.Instance.GetAllData());
            // "160001\"160004|160010\"160001" splits on '|' into rows and on '"' into entries,
            // giving [160001,160004] and [160010,160001].
            Assert.Equal(new[] { 160004, 160010 }, new[] { pan.PanConfig[0][1], pan.PanConfig[1][0] });
            Assert.Equal(new List<int> { 0, 140002 }, pan.BlockConfig[1]);
            // An empty list column gives an empty collection, not null.
            Assert.Empty(pan.BuffConfig);
            // Pairs split on '"' into key and value: "140002\"70" maps 140002 to 70.
            Assert.Equal(70, pan.Percentages[140002]);
            Assert.Equal(4, pan.BombCD);
            Assert.Equal(1, pan.SpecialBlocks[200000]);
            Assert.Empty(pan.ExtraBlocks);
            // The first id is the key and the rest its list; "140003" alone gives an empty list.
            Assert.Equal(new List<int> { 1, 2 }, pan.CollectBlocks[140001]);
            Assert.Empty(pan.CollectBlocks[140003]);
            // "1\"2|3\"4" becomes two coordinates; index 1 is (3,4).
            Assert.Equal(new Coordinate(3, 4), pan.CollectSpots[1]);
            // Here '|' separates plain list entries.
            Assert.Equal(new List<int> { 7, 8 }, pan.PanSize);
            Assert.Equal(15, pan.BerryPercentage);
        }

        [Fact]
        public void EventsAndStoreDiscountEndWithTheGameClock()
        {
            // A double-drop event of this hour only: open now, shut once the clock is an hour on.
            TimeManager time = Singleton<TimeManager>.Instance;
            time.InitLocalTime();
            int hour = time.GetTimeNow().Hour;
            ActiveDataManager.Instance.ResetData();
            // The open window runs from the current hour to the next, so the event is open now.
            Assert.True(ActiveDataManager.Instance.LoadDataFromAsset(new TextAsset(Header("ActiveData") + "\n9,2,2026-01-01 00,2030-01-01 00,"
                + hour + "," + (hour + 1) + ",,Double Drop,Active_DoubleDrop,2,,Active_Icon_DoubleDrop,1\n")));
            ActiveData drop = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DoubleDrop);
            Assert.True(drop != null && drop.IsOpen);
            // DebugTime is an offset in minutes, so 60 moves the clock an hour on, past the
            // window.
            time.DebugTime = 60;
            Assert.Null(ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DoubleDrop));
            // IsOpen is checked against the current clock, so the reference kept from before also
            // reads closed.
            Assert.False(drop.IsOpen);

            // The table's sale (8 tenths of the price, until 2030-01-01): 90004 at 40 of its 50, and
            // the full price once the sale is over.
            time.DebugTime = 0;
            ActiveDataManager.Instance.ResetData();
            Assert.True(ActiveDataManager.Instance.LoadDataFromAsset(Resources.Load<TextAsset>("Data/ActiveData")));
            StoreItemDataManager.Instance.ResetData();
            Assert.True(StoreItemDataManager.Instance.LoadDataFromAsset(Resources.Load<TextAsset>("Data/StoreItemData")));
            Assert.Equal(40, StoreItemDataManager.Instance.GetPriceByItem(90004));
            // Sets the offset to the minutes from now to a day past the sale's end, so the full
            // price returns.
            time.DebugTime = (int)(new DateTime(2030, 1, 2) - time.GetTimeNow()).TotalMinutes;
            Assert.Equal(50, StoreItemDataManager.Instance.GetPriceByItem(90004));
            // TimeManager is a shared singleton, so the offset is zeroed for later tests.
            time.DebugTime = 0;
        }
    }
}

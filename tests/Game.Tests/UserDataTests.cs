/*
 * Exercises the save path in pieces: WriteProgress turns the level blocks into one JsonObject with
 * JsonUtility.AddTToJsonObject, SaveFile encrypts its text into a main file and a prefixed backup
 * file, and LoadFile and the blocks' ReadFromFile turn them back into objects. A second test feeds
 * parsed JSON to JsonUtility's readers and writers and to UserCurrencyData. A third advances the
 * engine clock and reads TimeManager. Each test starts with FreshDataDir, and Dispose resets the
 * engine loop and deletes the folder that FreshDataDir recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using Garvibex;
using PelviRio;
using SimpleJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// User data and saves. UserDataManager itself waits for the network commands it calls, so
    /// these tests drive the pieces it joins: the blocks' WriteToFile/ReadFromFile, JsonUtility,
    /// Encrypt and the save file format (a line of ciphertext; the backup copy with its prefix),
    /// and the game clock the energy, sign-in and daily rules read.
    /// </summary>
    public class UserDataTests : IDisposable
    {
        // The key string and the backup prefix as UserDataManager names them.
        private const string SaveKey = "<SAVE_ENCRYPTION_KEY>";
        /// <summary>
        /// Written in front of the backup ciphertext; LoadFile removes it by its length alone and
        /// does not compare the characters.
        /// </summary>
        private const string BackupKey = "DAC0YOCH";

        /// <summary>
        /// Stays null until FreshDataDir runs, and Dispose checks for null, so a test that never
        /// calls FreshDataDir deletes nothing.
        /// </summary>
        private string m_DataDir;

        private string FreshDataDir()
        {
            m_DataDir = TestData.Fresh();
            return m_DataDir;
        }

        public void Dispose()
        {
            // Reset comes before the folder is deleted so the singletons and clock built in this
            // test are not reused by the next one.
            EngineLoop.Reset();
            if (m_DataDir != null && Directory.Exists(m_DataDir))
            {
                Directory.Delete(m_DataDir, true);
            }
        }

        // What UserDataManager.EncryptAndSave and SaveBackUp write, and DecryptAndLoad and
        // ReadFromBackUp read back.
        private static void SaveFile(string name, JsonObject json, bool backup)
        {
            // The same JSON gives different ciphertext on each call, as the check at the end of
            // the first test shows, so files cannot be compared as text.
            string text = Encrypt.EncryptString(json.ToString(), SaveKey);
            // The backup name is the main name with "BACKUP" in front, so "LevelData" is backed up
            // as "BACKUPLevelData" in the same folder.
            string path = Application.persistentDataPath + "/" + (backup ? "BACKUP" + name : name);
            using (StreamWriter sw = new FileInfo(path).CreateText())
            {
                // WriteLine adds a line break after the ciphertext; DecryptString accepts that
                // trailing "\r\n".
                sw.WriteLine(backup ? BackupKey + text : text);
            }
        }

        private static string LoadFile(string name, bool backup)
        {
            string path = Application.persistentDataPath + "/" + (backup ? "BACKUP" + name : name);
            // A missing file gives the same empty string as a file that fails to decrypt, so
            // callers handle both as no data.
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            string text;
            using (StreamReader sr = new StreamReader(path))
            {
                text = sr.ReadToEnd();
            }
            if (backup)
            {
                text = text.Substring(BackupKey.Length);
            }
            return Encrypt.DecryptString(text, SaveKey);
        }

        // The level block's shape: passed levels with score and stars, unlocks, and the world tree.
        private static JsonObject WriteProgress(List<LevelRecord> levels, LevelUnLock unlock, WorldTreePlantData plant)
        {
            JsonObject data = new JsonObject();
            JsonArray array = new JsonArray();
            foreach (LevelRecord level in levels)
            {
                array.Add(JsonUtility.AddTToJsonObject(level));
            }
            // These three keys, "levels", "unlockdata" and "plant", are the ones the first test
            // reads back from the parsed object.
            data.Add("levels", array);
            data.Add("unlockdata", JsonUtility.AddTToJsonObject(unlock));
            data.Add("plant", JsonUtility.AddTToJsonObject(plant));
            return data;
        }

        [Fact]
        public void SavedBlocksReloadEqualAndDamagedMainFileFallsBackToBackup()
        {
            FreshDataDir();
            Singleton<TimeManager>.Instance.InitLocalTime();
            // The plant time is taken from the game clock 30 minutes in the past. At 239 it is
            // compared within one second rather than exactly.
            DateTime planted = Singleton<TimeManager>.Instance.GetTimeNow().AddMinutes(-30);

            var levels = new List<LevelRecord>
            {
                new LevelRecord { ID = 100001, Score = 5400, Star = 3 },
                new LevelRecord { ID = 100002, Score = 1200, Star = 1 },
            };
            var unlock = new LevelUnLock(150002, new List<int> { 4, 7 });
            var plant = new WorldTreePlantData { Index = 2, ItemId = 95003, StartPlantTime = planted, CanGet = true };

            JsonObject json = WriteProgress(levels, unlock, plant);
            SaveFile("LevelData", json, false);
            // The same JSON is saved to both files so the backup can still be read after the main
            // file is damaged further down.
            SaveFile("LevelData", json, true);

            // The file holds one line of ciphertext, not the JSON.
            string raw = File.ReadAllText(Application.persistentDataPath + "/LevelData");
            Assert.DoesNotContain("100001", raw);
            // The saved file must be one line of ciphertext, with only the trailing line break
            // trimmed off.
            Assert.Single(raw.TrimEnd().Split('\n'));

            // Reloaded into new objects, equal.
            var loaded = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(LoadFile("LevelData", false));
            var levelsBack = new List<LevelRecord>();
            // SimpleJson returns JSON arrays as List<object>, with a JsonObject for each element.
            foreach (object o in (List<object>)loaded["levels"])
            {
                var record = new LevelRecord();
                Assert.True(record.ReadFromFile((JsonObject)o));
                levelsBack.Add(record);
            }
            Assert.Equal(2, levelsBack.Count);
            Assert.Equal(100001, (int)levelsBack[0].ID);
            Assert.Equal(5400, (int)levelsBack[0].Score);
            Assert.Equal(3, (int)levelsBack[0].Star);
            Assert.Equal(1, (int)levelsBack[1].Star);

            var unlockBack = new LevelUnLock();
            Assert.True(unlockBack.ReadFromFile((JsonObject)loaded["unlockdata"]));
            Assert.Equal(150002, unlockBack.UnLockId);
            Assert.Equal(new List<int> { 4, 7 }, unlockBack.UnLockFriendIconIndex);

            var plantBack = new WorldTreePlantData();
            Assert.True(plantBack.ReadFromFile((JsonObject)loaded["plant"]));
            Assert.Equal(2, plantBack.Index);
            Assert.Equal(95003, plantBack.ItemId);
            Assert.True(plantBack.CanGet);
            Assert.InRange((plantBack.StartPlantTime - planted).TotalSeconds, -1, 1);

            // A damaged main file and one of another key decrypt to nothing, which Load treats as
            // missing; the backup still gives the data.
            File.WriteAllText(Application.persistentDataPath + "/LevelData", raw.Substring(0, raw.Length / 2) + "\n");
            // Half of the ciphertext decrypts to the empty string rather than throwing an
            // exception.
            Assert.Equal(string.Empty, LoadFile("LevelData", false));
            Assert.Equal(string.Empty, Encrypt.DecryptString(raw, "another key"));
            char[] flipped = raw.TrimEnd().ToCharArray();
            // Sets the middle character to 'A', or to 'B' when it already is 'A', so the text
            // changes by exactly one character. That single change must also decrypt to empty.
            flipped[flipped.Length / 2] = flipped[flipped.Length / 2] == 'A' ? 'B' : 'A';
            Assert.Equal(string.Empty, Encrypt.DecryptString(new string(flipped), SaveKey));
            File.WriteAllText(Application.persistentDataPath + "/LevelData", string.Empty);
            Assert.Equal(string.Empty, LoadFile("LevelData", false));
            // Only the backup gives the data now, and it matches the saved JSON text character for
            // character.
            Assert.Equal(json.ToString(), LoadFile("LevelData", true));

            // The cipher is keyed by the key string and salted per save.
            Assert.NotEqual(Encrypt.EncryptString("{}", SaveKey), Encrypt.EncryptString("{}", SaveKey));
            // Decryption still works when the ciphertext has a trailing "\r\n", like a line read
            // back from a file.
            Assert.Equal("{}", Encrypt.DecryptString(Encrypt.EncryptString("{}", SaveKey) + "\r\n", SaveKey));
        }

        [Fact]
        public void JsonReadersTakeWhatTheParserGives()
        {
            FreshDataDir();
            // One object holding an integer, a float, a bool, a numeric string, two arrays and an
            // object whose keys are strings.
            var data = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(
                "{\"coin\":250,\"energy\":12.0,\"onermb\":true,\"freecall\":\"1700000000\",\"starreward\":[3,5,8]," +
                "\"codereward\":[\"AB12\",\"CD34\"],\"rechargecount\":{\"7\":60,\"9\":6}}");

            ObscuredInt coin, energy, missing;
            ObscuredBool onermb;
            ObscuredString freecall;
            Assert.True(JsonUtility.TryGetInt(data, "coin", out coin));
            // The value 12.0 is read by TryGetInt as 12; the fallback 0 is not used.
            Assert.True(JsonUtility.TryGetInt(data, "energy", out energy, 0));
            // A missing key returns false and sets the out value to the fallback, so missing
            // becomes 1.
            Assert.False(JsonUtility.TryGetInt(data, "cash", out missing, 1));
            Assert.True(JsonUtility.TryGetBool(data, "onermb", out onermb));
            Assert.True(JsonUtility.TryGetString(data, "freecall", out freecall));
            Assert.Equal(250, (int)coin);
            Assert.Equal(12, (int)energy);
            Assert.Equal(1, (int)missing);
            Assert.True((bool)onermb);
            Assert.Equal("1700000000", (string)freecall);

            var stars = new List<ObscuredInt>();
            var codes = new List<ObscuredString>();
            var recharge = new Dictionary<ObscuredInt, ObscuredInt>();
            Assert.True(JsonUtility.AnalysisIntList(data, "starreward", stars));
            Assert.True(JsonUtility.AnalysisStringList(data, "codereward", codes));
            // The JSON keys "7" and "9" are strings; AnalysisIntDic turns them into ObscuredInt
            // keys, so recharge[7] is 60.
            Assert.True(JsonUtility.AnalysisIntDic(data, "rechargecount", recharge));
            Assert.Equal(new[] { 3, 5, 8 }, stars.ConvertAll(s => (int)s).ToArray());
            Assert.Equal(new[] { "AB12", "CD34" }, codes.ConvertAll(s => (string)s).ToArray());
            Assert.Equal(60, (int)recharge[7]);

            // The currency block reads the same keys over what it held: a claimed recharge reward
            // the save does not list is gone.
            var currency = new UserCurrencyData();
            // Marks reward 7 as claimed before reading. ReadFromFile replaces that state with what
            // the data lists, so 7 is no longer claimed afterwards.
            currency.AddChargeActiveGet(7);
            Assert.True(currency.ReadFromFile(data));
            Assert.Equal(250, (int)currency.Coin);
            Assert.False(currency.IsChargeActiveGet(7));

            // Written back, parsed again, the same.
            var written = new JsonObject();
            written.Add("starreward", JsonUtility.AddListToJsonArray(stars));
            written.Add("codereward", JsonUtility.AddListToJsonArray(codes));
            written.Add("rechargecount", JsonUtility.AddDicToJsonObject(recharge));
            // Writing the collections back and parsing the result again must give the same list
            // and dictionary values.
            var again = (JsonObject)SimpleJson.SimpleJson.DeserializeObject(written.ToString());
            var stars2 = new List<ObscuredInt>();
            var recharge2 = new Dictionary<ObscuredInt, ObscuredInt>();
            JsonUtility.AnalysisIntList(again, "starreward", stars2);
            JsonUtility.AnalysisIntDic(again, "rechargecount", recharge2);
            Assert.Equal(stars.ConvertAll(s => (int)s), stars2.ConvertAll(s => (int)s));
            Assert.Equal(6, (int)recharge2[9]);
        }

        [Fact]
        public void GameClockRunsWithTheEngineAndTurnsTheDay()
        {
            FreshDataDir();
            TimeManager time = Singleton<TimeManager>.Instance;
            // InitLocalTime runs before GetTimeNow so the start time and its stamp come from the
            // started clock.
            time.InitLocalTime();
            DateTime start = time.GetTimeNow();
            string startStamp = time.GetTimeNowStamp();

            EngineLoop.Run(600f);

            Assert.InRange((time.GetTimeNow() - start).TotalSeconds, 599, 601);
            // The start stamp is now about 600 seconds in the past, so the time left until it is
            // negative, near -600.
            Assert.InRange(time.GetLeftTime(startStamp).TotalSeconds, -602, -598);
            Assert.InRange(time.GetDeviceRunTime(), 599, 601);
            // Parsing a stamp of now back into a time may lag the clock by up to about one second,
            // but it must never be ahead of it.
            Assert.InRange((time.GetTime(time.GetTimeNowStamp()) - time.GetTimeNow()).TotalSeconds, -1.01, 0.01);
            Assert.False(time.IsNewDay(time.GetTimeNowStamp()));

            // A day later (debug shift, in minutes) the daily rules start over.
            time.DebugTime += 24 * 60;
            // DebugTime is counted in minutes, so adding 24 * 60 moves the clock one day ahead.
            // The start stamp then belongs to an earlier day.
            Assert.True(time.IsNewDay(startStamp));
            // An empty stamp counts as a new day, so daily rules apply when no time has been
            // saved.
            Assert.True(time.IsNewDay(string.Empty));
        }
    }
}

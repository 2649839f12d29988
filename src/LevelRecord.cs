/*
 * Holds one level's best result (level id, score and star count) and moves it to and from a JSON
 * object under short keys. The values are kept in anti-cheat obscured ints and cast to plain ints
 * only when written out. ReadFromFile clears the record first, so any field it does not read stays
 * 0.
 */
namespace Garvibex
{
    using PelviRio;
    using CodeStage.AntiCheat.ObscuredTypes;
    public class LevelRecord : IUserData
    {
        public ObscuredInt ID = 0;

        public ObscuredInt Score = 0;

        public ObscuredInt Star = 0;

        private static readonly ObscuredString IDKEY = "id";

        private static readonly ObscuredString SCOREKEY = "sc";

        private static readonly ObscuredString STARKEY = "sa";

        /// <summary>
        /// Progress for this record is its stored score.
        /// </summary>
        public int Progress
        {
            get
            {
                return Score;
            }
        }

        public bool ReadFromFile(SimpleJson.JsonObject data)
        {
            ClearData();
            // The && chain stops at the first key that fails, so later fields are not read and
            // keep the 0 that ClearData just set; the result is true only when all three keys are
            // read.
            return JsonUtility.TryGetInt(data, IDKEY, out ID, 0) &&
                JsonUtility.TryGetInt(data, SCOREKEY, out Score, 0) &&
                JsonUtility.TryGetInt(data, STARKEY, out Star, 0);
        }

        public void WriteToFile(SimpleJson.JsonObject data)
        {
            // Each value is cast to int so the JSON holds plain numbers under the same keys
            // ReadFromFile looks for.
            data.Add(IDKEY, (int)ID);
            data.Add(SCOREKEY, (int)Score);
            data.Add(STARKEY, (int)Star);
        }

        public void ClearData()
        {
            ID = 0;
            Score = 0;
            Star = 0;
        }
    };
}

/*
 * Holds one world-tree plant slot: its index, the planted item id, the planting start time and a
 * flag for whether the harvest can be taken. The values are moved to and from a JSON object under
 * short keys. The start time is kept as a timestamp string and is turned into a DateTime through
 * TimeManager on every read and write of StartPlantTime. ReadFromFile clears the slot first, so
 * any field it does not reach keeps its cleared value.
 */
namespace Garvibex
{
    using PelviRio;
    using CodeStage.AntiCheat.ObscuredTypes;
    public class WorldTreePlantData : IUserData
    {
        private static readonly ObscuredString INDEXKEY = "index";

        private static readonly ObscuredString ITEMIDKEY = "id";

        private static readonly ObscuredString STARTPLANTTIMEKEY = "time";

        private static readonly ObscuredString CANGETKEY = "can";

        private ObscuredInt m_Index = 0;

        public int Index
        {
            get
            {
                return m_Index;
            }
            set
            {
                m_Index = value;
            }
        }

        private ObscuredInt m_ItemId = 0;

        public int ItemId
        {
            get
            {
                return m_ItemId;
            }
            set
            {
                m_ItemId = value;
            }
        }

        /// <summary>
        /// The time is stored as the string TimeManager produces, which is also the form written to
        /// JSON.
        /// </summary>
        private ObscuredString m_StartPlantTimeStamp = string.Empty;

        public System.DateTime StartPlantTime
        {
            get
            {
                // Converted again on every read, so callers get a new DateTime each time rather
                // than a cached one.
                return TimeManager.Instance.GetTime(m_StartPlantTimeStamp);
            }
            set
            {
                m_StartPlantTimeStamp = TimeManager.Instance.GetTimeStamp(value, true);
            }
        }

        private ObscuredBool m_CanGet = false;

        public bool CanGet
        {
            get
            {
                return m_CanGet;
            }
            set
            {
                m_CanGet = value;
            }
        }
        
        /// <summary>
        /// This slot reports no progress; the value is fixed at 0.
        /// </summary>
        public int Progress
        {
            get
            {
                return 0;
            }
        }

        public bool ReadFromFile(SimpleJson.JsonObject data)
        {
            ClearData();

            // The chain stops at the first key that fails, so the later fields keep the values
            // ClearData set. It returns true only when all four keys are read.
            return JsonUtility.TryGetInt(data, INDEXKEY, out m_Index, 0) &&
                JsonUtility.TryGetInt(data, ITEMIDKEY, out m_ItemId, 0) &&
                JsonUtility.TryGetString(data, STARTPLANTTIMEKEY, out m_StartPlantTimeStamp) &&
                JsonUtility.TryGetBool(data, CANGETKEY, out m_CanGet);
        }

        public void WriteToFile(SimpleJson.JsonObject data)
        {
            data.Add(INDEXKEY, (int)m_Index);
            data.Add(ITEMIDKEY, (int)m_ItemId);
            // Casts unwrap the obscured values so the JSON stores a plain string and bool.
            data.Add(STARTPLANTTIMEKEY, (string)m_StartPlantTimeStamp);
            data.Add(CANGETKEY, (bool)m_CanGet);
        }

        public void ClearData()
        {
            m_Index = 0;
            m_ItemId = 0;
            m_StartPlantTimeStamp = string.Empty;
            m_CanGet = false;
        }
    };
}

using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// One special battle object row: its kind, model prefab and, for battle blocks, the goals it
    /// carries (type"count|type"count).
    /// </summary>
    public class BattleSpeObjectData : CSVData
    {
        private BattleSpeObjType m_Type;
        private string m_ModelName = string.Empty;
        private List<CollectData> m_BlockLimit = new List<CollectData>();

        public BattleSpeObjType Type { get { return m_Type; } }
        public string ModelName { get { return m_ModelName; } }
        public List<CollectData> BlockLimit { get { return m_BlockLimit; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_Type = (BattleSpeObjType)csv.GetInt;
            m_ModelName = csv.GetString;
            m_BlockLimit = csv.GetListT<CollectData>();
            return ret;
        }
    }
}

namespace Garvibex
{
    using System;
    using CodeStage.AntiCheat.ObscuredTypes;
    using SimpleJson;

    /// <summary>
    /// 道具数据类，每个数据项对应游戏中的一份道具
    /// </summary>
    public class UserItemData : CSVData, IUserData
    {
        /// <summary>
        /// 存储道具Json文件的道具Id标记
        /// </summary>
        private static readonly ObscuredString ITEMIDKEY = "id";
        /// <summary>
        /// 存储道具Json文件的道具数量的标记
        /// </summary>
        private static readonly ObscuredString COUNTKEY = "co";
        /// <summary>
        /// 保存道具的Id
        /// </summary>
        private ObscuredInt m_ItemId;
        /// <summary>
        /// 道具数量
        /// </summary>
        private ObscuredInt m_Count;
        /// <summary>
        /// 道具数据
        /// </summary>
        private ItemData m_Data;

        /// <summary>
        /// 获取及设置道具Id
        /// </summary>
        public ObscuredInt ItemId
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
        /// 获取及设置道具数量
        /// </summary>
        public ObscuredInt Count
        {
            get
            {
                return m_Count;
            }
            set
            {
                m_Count = value;
            }
        }

        /// <summary>
        /// 获取道具数量
        /// </summary>
        public int Progress
        {
            get
            {
                return m_Count;
            }
        }

        /// <summary>
        /// 此道具的设定数据
        /// </summary>
        public ItemData Data
        {
            get
            {
                // The table row is fetched again when nothing is cached, when the item id is 0, or
                // when the cached row has id 0. A row cached for a real id is otherwise kept until
                // ItemId no longer matches it.
                if (null == m_Data || m_ItemId == 0 || m_Data != null && m_Data.Id == 0 || m_Data.Id != (int)m_ItemId)
                {
                    m_Data = ItemDataManager.Instance.GetSafeData(m_ItemId);
                }

                return m_Data;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserItemData()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="itemid">道具Id</param>
        /// <param name="count">道具数量</param>
        public UserItemData(int itemid, int count)
        {
            m_ItemId = itemid;
            m_Count = count;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="attachment">附件</param>
        public UserItemData(Attachment attachment)
        {
            m_ItemId = attachment.ItemId;
            m_Count = attachment.Count;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data">道具数据</param>
        public UserItemData(ItemData data)
        {
            // A standalone item built from a table row starts with a count of 1.
            m_ItemId = (data ?? Data).Id;
            m_Count = 1;
        }

        /// <summary>
        /// 从Json文件中读取道具数据
        /// </summary>
        /// <param name="data">Json文件</param>
        /// <returns>读取结果</returns>
        public bool ReadFromFile(JsonObject data)
        {
            ClearData();

            // The count is read only if the id is read successfully. When the id key is missing,
            // the method returns false and the count stays 0 from ClearData.
            return JsonUtility.TryGetInt(data, ITEMIDKEY, out m_ItemId, 0) &&
            JsonUtility.TryGetInt(data, COUNTKEY, out m_Count, 0);
        }

        /// <summary>
        /// 将道具数据存储到Json文件中
        /// </summary>
        /// <param name="data">Json文件</param>
        public void WriteToFile(JsonObject data)
        {
            // The short keys "id" and "co" must match the ones ReadFromFile uses, or saved items
            // load back as id 0 and count 0.
            data.Add(ITEMIDKEY.ToString(), (int)m_ItemId);
            data.Add(COUNTKEY.ToString(), (int)m_Count);
        }

        /// <summary>
        /// 清空道具数据
        /// </summary>
        public void ClearData()
        {
            m_ItemId = 0;
            m_Count = 0;
        }

        /// <summary>
        /// 通过CSV文件获取道具数据
        /// </summary>
        /// <param name="ItemData">道具数据</param>
        /// <returns></returns>
        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;
            var dataListCSV = new CSVUtility(ItemData);

            // Table columns are read in order, first the item id and then the count, so their
            // order in the row must match. The result is always true.
            m_ItemId = dataListCSV.GetInt;
            m_Count = dataListCSV.GetInt;

            return result;
        }
    }
}

/*
 * Holds board-layout rows and scene-name rows, each parsed by position from CSV and served by a
 * singleton manager over GameDataBase. LevelPanData turns one row into nested int lists, int
 * dictionaries and coordinate lists that describe a board, and fills in a default size when the
 * row gives none. LevelSceneDataManager maps a LevelScene value to its display name by scanning
 * its rows.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Adds no lookups of its own; rows are fetched by id through the base class.
    /// </summary>
    public class LevelPanDataManager : GameDataBase<LevelPanData>
    {
        LevelPanDataManager() { }
        private static LevelPanDataManager m_Instance = new LevelPanDataManager();
        public static LevelPanDataManager Instance { get { return m_Instance; } }
    }

    public class LevelPanData : CSVData
    {
        private List<List<int>> m_panConfig;
        private List<List<int>> m_transporterConfig;
        private List<List<int>> m_blockConfig;
        private List<List<int>> m_buffConfig;
        private Dictionary<int, int> m_percentages;
        private int m_bombCD;
        private Dictionary<int, int> m_specialBlocks;
        private List<List<int>> m_extraBlocks;
        private Dictionary<int, List<int>> m_collectBlocks;
        private List<Coordinate> m_collectSpots;
        private List<int> m_panSize;

        // 宝石出现概率
        private int m_berryPercentage;

        public LevelPanData() { }

        public List<List<int>> PanConfig { get { return m_panConfig; } }
        public List<List<int>> TransporterConfig { get { return m_transporterConfig; } }
        public List<List<int>> BlockConfig { get { return m_blockConfig; } }
        public List<List<int>> BuffConfig { get { return m_buffConfig; } }
        public Dictionary<int, int> Percentages { get { return m_percentages; } }
        public int BombCD { get { return m_bombCD; } }
        public Dictionary<int, int> SpecialBlocks { get { return m_specialBlocks; } }
        public List<List<int>> ExtraBlocks { get { return m_extraBlocks; } }
        public Dictionary<int, List<int>> CollectBlocks { get { return m_collectBlocks; } }
        public List<Coordinate> CollectSpots { get { return m_collectSpots; } }
        public List<int> PanSize { get { return m_panSize; } }
        //  宝石出现概率
        public int BerryPercentage { get { return m_berryPercentage; } }

        /// <summary>
        /// Columns are read in a fixed order that differs from the property order: the transporter
        /// layout comes after the collect spots, and the berry chance comes last. The CSV must
        /// follow this sequence.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;  //读取成功
            CSVUtility csvutility = new CSVUtility(ItemData);

            m_Id = csvutility.GetInt;
            m_panConfig = csvutility.GetIntDyadicList;
            m_blockConfig = csvutility.GetIntDyadicList;
            m_buffConfig = csvutility.GetIntDyadicList;
            m_percentages = csvutility.GetIIDic;
            m_bombCD = csvutility.GetInt;
            m_specialBlocks = csvutility.GetIIDic;
            m_extraBlocks = csvutility.GetIntDyadicList;
            m_collectBlocks = csvutility.GetILDic;
            m_collectSpots = csvutility.GetCoordList;
            m_transporterConfig = csvutility.GetIntDyadicList;
            m_panSize = csvutility.GetIntList;
            // An empty size cell falls back to CoreDefine.PANWIDTH then PANHEIGHT, so in that case
            // width sits at index 0 and height at index 1.
            if (m_panSize.Count == 0)
            {
                m_panSize.Add(CoreDefine.PANWIDTH);
                m_panSize.Add(CoreDefine.PANHEIGHT);
            }

            //  宝石概率
            m_berryPercentage = csvutility.GetInt;
            return ret;
        }
    }

    public class LevelSceneDataManager : GameDataBase<LevelSceneData>
    {
        LevelSceneDataManager() { }
        private static LevelSceneDataManager m_Instance = new LevelSceneDataManager();
        public static LevelSceneDataManager Instance { get { return m_Instance; } }

        /// <summary>
        /// Linear scan that returns the name from the first row whose scene matches, or an empty
        /// string when no row matches.
        /// </summary>
        public string GetSceneName(LevelScene scene)
        {
            string name = string.Empty;
            foreach (var item in m_DataList)
            {
                var data = (LevelSceneData)item.Value;
                if (data.LevelScene == scene)
                {
                    name = data.SceneName;
                    break;
                }
            }

            return name;
        }
    }

    public class LevelSceneData : CSVData
    {
        private LevelScene m_LevelScene;
        private string m_SceneName;

        public LevelSceneData() { }
        public LevelScene LevelScene { get { return m_LevelScene; } }
        public string SceneName { get { return m_SceneName; } }

        /// <summary>
        /// Reads the id, the scene value and the name in that order.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            m_Id = csvutility.GetInt;
            m_LevelScene = (LevelScene)csvutility.GetInt;
            m_SceneName = csvutility.GetString;
            return ret;
        }
    }


}

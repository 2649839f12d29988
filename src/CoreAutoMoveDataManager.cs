/*
 * Defines the auto-move table and its row type, with AutoMoveDataManager as its single shared
 * instance. Each row holds an id, a description, a move type and a move pattern.
 */
using PelviRio;

namespace Garvibex
{
    public class AutoMoveDataManager : GameDataBase<CoreAutoMoveData>
    {
        private AutoMoveDataManager()
        {
        }

        private static AutoMoveDataManager m_Instance = new AutoMoveDataManager();

        public static AutoMoveDataManager Instance
        {
            get { return m_Instance; }
        }
    }

    public class CoreAutoMoveData : CSVData
    {
        string m_description;
        AutoMoveType m_autoMoveType;
        MovePattern m_movePat;

        public CoreAutoMoveData()
        {
        }

        public AutoMoveType MoveType
        {
            get { return m_autoMoveType; }
        }

        public MovePattern MovePat
        {
            get { return m_movePat; }
        }

        /// <summary>
        /// Reads four columns in order and always returns true; the two integers are cast to enums
        /// unchecked, so a number outside either enum is kept as is.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;

            CSVUtility csv = new CSVUtility(ItemData);

            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_autoMoveType = (AutoMoveType)(csv.GetInt);
            m_movePat = (MovePattern)(csv.GetInt);

            return result;
        }

        /// <summary>
        /// Copies id, move type and pattern, leaving the description unchanged.
        /// </summary>
        public void CopyDataFrom(CoreAutoMoveData data)
        {
            m_Id = data.Id;
            m_autoMoveType = data.MoveType;
            m_movePat = data.MovePat;
        }
    }
}

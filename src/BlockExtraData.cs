/*
 * Parses one conveyor piece row and can copy another row's id, prefab and direction into itself.
 */
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A conveyor-belt piece and the direction it carries blocks.
    /// Columns: Id, Description, Prefab, Direction.
    /// </summary>
    public class BlockExtraData : CSVData
    {
        string m_description;
        string m_prefab = string.Empty;
        /// <summary>
        /// Stays NotDeside until ParseCSV or CopyDataFrom sets a direction.
        /// </summary>
        Direction m_direction = Direction.NotDeside;

        public string Prefab
        {
            get { return m_prefab; }
        }

        public Direction Direction
        {
            get { return m_direction; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_prefab = csv.GetString;
            // The integer column is cast straight to Direction, so any number in the table becomes
            // the stored value.
            m_direction = (Direction)csv.GetInt;
            return true;
        }

        public void CopyDataFrom(BlockExtraData data)
        {
            m_Id = data.Id;
            m_prefab = data.Prefab;
            m_direction = data.Direction;
        }
    }
}

/*
 * Parses a block-trigger table row into its id and the BlockTriggerType it forbids, and can copy
 * both from another row.
 */
using PelviRio;
using Garvibex.Core;

namespace Garvibex
{
    /// <summary>
    /// Which explosions leave a block alone. Columns: Id, Description, Forbidden.
    /// </summary>
    public class CoreBlockTriggerData : CSVData
    {
        string m_description;
        BlockTriggerType m_forbidden;

        public BlockTriggerType Forbidden
        {
            get { return m_forbidden; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            // The column's integer becomes the enum value by a plain cast.
            m_forbidden = (BlockTriggerType)csv.GetInt;
            return true;
        }

        /// <summary>
        /// Copies the id and forbidden value but not the description; a null argument throws.
        /// </summary>
        public void CopyDataFrom(CoreBlockTriggerData data)
        {
            m_Id = data.Id;
            m_forbidden = data.Forbidden;
        }
    }
}

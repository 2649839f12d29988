/*
 * Holds one parsed row of turn rules. ParseCSV reads eight columns in order through one CSVUtility
 * cursor and casts the trigger and range integers to their enums. CopyDataFrom copies every field
 * except the description. LifeCD is the only settable value, so a copied row can run its own
 * countdown.
 */
using PelviRio;
using Garvibex.Core;

namespace Garvibex
{
    /// <summary>
    /// How a block converts the cells around it. TurnType 0 turns into a random colour in play;
    /// LifeCD is a countdown (bombs start at the level's BombCD).
    /// Columns: Id, Description, TurnTrigger, TurnRange, TurnRangeArg1, TurnType, TurnBuff, LifeCD.
    /// </summary>
    public class CoreTurnData : CSVData
    {
        string m_description;
        WorkTrigger m_turnTrigger;
        FindBlockMethods m_turnRange = FindBlockMethods.None;
        int m_turnRangeArg1;
        int m_turnType;
        int m_turnBuff;
        int m_lifeCD;

        public WorkTrigger TurnTrigger
        {
            get { return m_turnTrigger; }
        }

        public FindBlockMethods TurnRange
        {
            get { return m_turnRange; }
        }

        public int TurnRangeArg1
        {
            get { return m_turnRangeArg1; }
        }

        public int TurnType
        {
            get { return m_turnType; }
        }

        public int TurnBuff
        {
            get { return m_turnBuff; }
        }

        public int LifeCD
        {
            get { return m_lifeCD; }
            set { m_lifeCD = value; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            // Each Get call advances the cursor, so the order of these reads must match the column
            // order in the table.
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_turnTrigger = (WorkTrigger)csv.GetInt;
            m_turnRange = (FindBlockMethods)csv.GetInt;
            m_turnRangeArg1 = csv.GetInt;
            m_turnType = csv.GetInt;
            m_turnBuff = csv.GetInt;
            m_lifeCD = csv.GetInt;
            return true;
        }

        /// <summary>
        /// All copied values are ints or enums, so setting LifeCD afterwards changes only this
        /// instance and not the row it was copied from.
        /// </summary>
        public void CopyDataFrom(CoreTurnData data)
        {
            m_Id = data.Id;
            m_turnTrigger = data.TurnTrigger;
            m_turnRange = data.TurnRange;
            m_turnRangeArg1 = data.TurnRangeArg1;
            m_turnType = data.TurnType;
            m_turnBuff = data.TurnBuff;
            m_lifeCD = data.LifeCD;
        }
    }
}

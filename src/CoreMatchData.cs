/*
 * Holds one parsed row of match rules, read in column order by ParseCSV. CopyDataFrom overwrites
 * this row's id, match flag and colour with those of another row.
 */
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Whether a block takes part in line matches, and its colour.
    /// Columns: Id, Description, Match, MatchType.
    /// </summary>
    public class CoreMatchData : CSVData
    {
        string m_description;
        bool m_match;
        MatchType m_matchType = MatchType.None;

        public bool Match
        {
            get { return m_match; }
        }

        public MatchType MatchType
        {
            get { return m_matchType; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_match = csv.GetBool;
            // The colour integer is cast straight to MatchType. The None default lasts only until
            // ParseCSV or CopyDataFrom runs.
            m_matchType = (MatchType)csv.GetInt;
            return true;
        }

        public void CopyDataFrom(CoreMatchData data)
        {
            m_Id = data.Id;
            m_match = data.Match;
            m_matchType = data.MatchType;
        }
    }
}

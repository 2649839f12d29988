/*
 * One wanted-enemy row: a character id, a tip string, a first drop and a normal drop item, and a
 * number of seconds to add. The character's data is fetched from CharacterDataManager during
 * parsing and kept on the row.
 */
using UnityEngine;

namespace Garvibex
{
    public class WantedData : CSVData
    {
        private int                         m_CharacterId;
        private CharacterData               m_CharData;
        private string                      m_EnemyTip;
        private UserItemData                m_FirstDrop;
        private UserItemData              m_NormalDrop;
        private int                         m_AddSec;

        public int              CharacterId { get { return m_CharacterId; } }
        public CharacterData    CharData { get { return m_CharData; } }
        public string           EnemyTip { get { return m_EnemyTip; } }
        public UserItemData     FirstDrop { get { return m_FirstDrop; } }
        public UserItemData   NormalDrop { get { return m_NormalDrop; } }
        public int              AddSec { get { return m_AddSec; } }        

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_CharacterId = CSVUtility.GetInt;
            // Looked up right after the character id is read, so CharacterDataManager's table is
            // consulted while this one loads. CharData holds whatever GetSafeData returned at that
            // moment.
            m_CharData = CharacterDataManager.Instance.GetSafeData(m_CharacterId);
            m_EnemyTip = CSVUtility.GetString;
            m_FirstDrop = CSVUtility.GetT<UserItemData>();
            m_NormalDrop = CSVUtility.GetT<UserItemData>();
            m_AddSec = CSVUtility.GetInt;

            return bResult;
        }
    }
}

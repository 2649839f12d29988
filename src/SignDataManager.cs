using System;
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// Singleton over the daily sign-in rows.
    /// </summary>
    public class SignDataManager : GameDataBase<SignData>
    {
        private SignDataManager()
        {
        }

        private static SignDataManager m_Instance = new SignDataManager();

        public static SignDataManager Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// The row of the given day, or null when that day has none.
        /// </summary>
        public SignData GetTodaySigeData(DateTime now)
        {
            SignData ret = null;
            foreach (KeyValuePair<int, CSVData> kvp in m_DataList)
            {
                SignData data = (SignData)kvp.Value;
                if (data.DateTime.Date == now.Date)
                {
                    ret = data;
                    break;
                }
            }
            return ret;
        }
    }
}

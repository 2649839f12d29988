/*
 * Keeps the singleton table of activity rows and decides which activities to show.
 * GetAllActiveData walks every row and marks fixed activities open by player state and timed ones
 * by CheckOpenTime. It then sorts through ActiveData.CompareTo. Both public methods write IsOpen
 * on the stored rows themselves, so every holder of a row sees the flag change.
 */
using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class ActiveDataManager : GameDataBase<ActiveData>
    {
        private ActiveDataManager()
        {
        }

        /// <summary>
        /// Built once when the type initialises; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static ActiveDataManager m_Instance = new ActiveDataManager();

        /// <summary>
        /// Returns Sign and DailyTask rows always, SevenDayReward and OneRMBBuy rows only while the
        /// player has not finished them, and visible timed rows; timed rows with ActiveCanSee false
        /// are left out.
        /// </summary>
        public List<ActiveData> GetAllActiveData()
        {
            List<ActiveData> Datas = new List<ActiveData>();
            List<ActiveData> unopendata = new List<ActiveData>();

            foreach (KeyValuePair<int, CSVData> kvp in m_DataList)
            {
                ActiveData data = kvp.Value as ActiveData;

                switch (data.Type)
                {
                    case ActiveType.SevenDayReward:
                    {
                        if (!UserDataManager.Instance.UserCurrencyData.HadSevenDayRewardAllGet())
                        {
                            data.IsOpen = true;
                            Datas.Add(data);
                        }
                        break;
                    }
                    case ActiveType.Sign:
                    {
                        data.IsOpen = true;
                        Datas.Add(data);
                        break;
                    }
                    case ActiveType.DailyTask:
                    {
                        data.IsOpen = true;
                        Datas.Add(data);
                        break;
                    }
                    case ActiveType.OneRMBBuy:
                    {
                        if (!UserDataManager.Instance.UserCurrencyData.IsOneRMBHadBuy())
                        {
                            data.IsOpen = true;
                            Datas.Add(data);
                        }

                        break;
                    }
                    default:
                    {
                        if (data.ActiveCanSee)
                        {
                            if (data.CheckOpenTime())
                            {
                                Datas.Add(data);
                            }
                            else
                            {
                                // Closed rows are held back so a closed activity is listed only
                                // when no row of its type made it in.
                                unopendata.Add(data);
                            }
                        }
                        break;
                    }
                }
            }

            // Datas grows inside this loop, so among several closed rows sharing a type only the
            // first one met is added.
            for (int i = 0; i < unopendata.Count; i++)
            {
                if (Datas.Find(s => s.Type == unopendata[i].Type) == null)
                {
                    Datas.Add(unopendata[i]);
                }
            }

            // Uses CompareTo: open rows first, then by Id.
            Datas.Sort();

            return Datas;
        }


        /// <summary>
        /// Stops at the first visible row of the type in enumeration order. The four fixed types
        /// return without a time check and others only if CheckOpenTime passes. Otherwise it
        /// returns null, even when a later row of that type would pass.
        /// </summary>
        public ActiveData GetActiveDataByType(ActiveType type)
        {
            ActiveData data = null;
            foreach (KeyValuePair<int, CSVData> kvp in m_DataList)
            {
                ActiveData ad = kvp.Value as ActiveData;
                if (ad.Type == type && ad.ActiveCanSee)
                {
                    if (ad.Type == ActiveType.DailyTask ||
                          ad.Type == ActiveType.OneRMBBuy ||
                          ad.Type == ActiveType.SevenDayReward ||
                          ad.Type == ActiveType.Sign
                        )
                    {
                        data = ad;
                    }
                    else if (ad.CheckOpenTime())
                    {
                        data = ad;
                    }
                    break;
                }
            }

            return data;
        }

        public static ActiveDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}

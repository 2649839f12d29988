/*
 * Parses one group-equipment effect string of the form count:effect#effect#..., where each
 * effect's fields are separated by double quotes. The number before the colon becomes NeedCount.
 * Each non-empty effect becomes a DecBattleLimitData when its first field is "8", and a plain
 * EquipEffectData otherwise; both kinds share one list.
 */
using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class GroupEquipEffectData
    {
        private int m_NeedCount;
        private List<EquipEffectData> m_Data = new List<EquipEffectData>();
        public GroupEquipEffectData()
        {
        }
        public GroupEquipEffectData(string effectStr)
        {
            try
            {
                string[] fstr = effectStr.Split(':');
                // A string with no colon, or with more than one, leaves NeedCount at 0 and the
                // list empty. A non-numeric count throws, is caught and logged, with the same
                // result. A throw partway through the effects keeps the ones already added.
                if (fstr.Length == 2)
                {
                    m_NeedCount = int.Parse(fstr[0]);
                    string[] temp = fstr[1].Split('#');
                    for (int i = 0; i < temp.Length; i++)
                    {
                        // Empty pieces, such as the one after a trailing #, are skipped.
                        if (!string.IsNullOrEmpty(temp[i]))
                        {
                            string[] strData = temp[i].Split('"');
                            if (strData.Length > 0 && strData[0] == "8")
                            {
                                DecBattleLimitData tempData = new DecBattleLimitData();
                                tempData.ParseCSV(strData);
                                m_Data.Add(tempData);
                            }
                            else
                            {
                                EquipEffectData tempData = new EquipEffectData();
                                tempData.ParseCSV(strData);
                                m_Data.Add(tempData);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PelviRio.GameDebug.Log("Get GroupEquipEffectData Error!" + e.Message);
            }
        }

        public int NeedCount
        {
            get { return m_NeedCount; }
        }
        public List<EquipEffectData> Data
        {
            get { return m_Data; }
        }
    }
}

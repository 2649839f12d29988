/*
 * Singleton table of cumulative sign-in rewards keyed by row id. Both queries scan every row and
 * keep those whose DateTime is in the same month as the given date, per
 * GameUtility.IsDateSameMonth. The second query also drops rewards already marked claimed for
 * SignType.Total and keeps the smallest NeedCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    #region SignDataManager

    public class TotalSignDataManager : GameDataBase<TotalSignData>
    {
        #region singletion

        private static TotalSignDataManager m_Instance = new TotalSignDataManager();
        public static TotalSignDataManager Instance { get { return m_Instance; } }
        private TotalSignDataManager()
        { }

        #endregion

        #region 数据操作

        /// <summary>
        /// 获取此月的数据 
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        public List<TotalSignData> GetAllDataInMonth(DateTime now)
        {
            // The list follows m_DataList enumeration order and is empty when no row matches the
            // month.
            List<TotalSignData> TempList = new List<TotalSignData>();

            foreach (KeyValuePair<int, CSVData> KVP in m_DataList)
            {
                TotalSignData TempData = (TotalSignData)KVP.Value;

                if(GameUtility.IsDateSameMonth(now,TempData.DateTime))
                {
                    TempList.Add(TempData);
                }
            }

            return TempList;
        }
        /// <summary>
        /// 此月最小未领取的奖励
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        public TotalSignData GetMinDataUnGet(DateTime now)
        {
            TotalSignData Result = null;

            foreach (KeyValuePair<int, CSVData> KVP in m_DataList)
            {
                TotalSignData TempData = (TotalSignData)KVP.Value;

                if(GameUtility.IsDateSameMonth(now, TempData.DateTime))
                {
                    if(PelviRio.Singleton<UserDataManager>.Instance.UserCurrencyData.IsSignRewardGet(KVP.Key, SignType.Total)==false)
                    {
                        // Replaces the current pick only on a strictly smaller NeedCount, so on a
                        // tie the row seen first stays. E.g. unclaimed counts 7, 3, 3 pick the
                        // first 3. Returns null when every row of the month is claimed or none
                        // exists.
                        if ((Result != null && Result.NeedCount > TempData.NeedCount) || Result == null)
                        {
                            Result = TempData;
                        }
                    }
                }
            }

            return Result;
        }

        #endregion
    }

    #endregion
}

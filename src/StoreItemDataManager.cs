/*
 * Singleton table of item-store rows that decides on every read whether each row is discounted. An
 * active DisCount event from ActiveDataManager overrides the rows' own dates and applies its rate
 * and label. Otherwise a row is discounted only while its own start and end window is open. The
 * result is written back into the shared row objects, and GetPriceByItem reads that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public class StoreItemDataManager : GameDataBase<StoreItemData>
    {
        #region singletion

        private static StoreItemDataManager m_Instance = new StoreItemDataManager();
        public static StoreItemDataManager Instance { get { return m_Instance; } }
        private StoreItemDataManager()
        { }

        #endregion

        #region 获取数据
        /// <summary>
        /// 获取商店物品数据
        /// </summary>
        /// <returns></returns>
        public List<StoreItemData> GetAllStoreItemData()
        {
            List<StoreItemData> ResultList = new List<StoreItemData>();

            // Each row is re-evaluated on every call, so a closed window stops being reported the
            // next time the list is built.
            foreach (var Item in m_DataList)
            {
                StoreItemData TempData = (StoreItemData)Item.Value;
                
                //活动
                TempData.IsInDisCount = false;
                // Queried once per row. A non-null result discounts every row, whatever its own
                // dates.
                ActiveData ActiveData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DisCount);
                if (ActiveData != null)
                {
                    TempData.IsInDisCount = true;
                    // ActiveArg1 is read as tenths, like DisCount: a price of 200 with ActiveArg1
                    // 7 gives (int)(200 * 0.7) = 140, and any fraction is truncated.
                    TempData.DisCountPrice = (int)(TempData.Price * (ActiveData.ActiveArg1 * 0.1f));
                    TempData.RealDisCountStr = ActiveData.ActiveArg2;
                }
                else
                {
                    //是否打折
                    if (!string.IsNullOrEmpty(TempData.StartTime) && !string.IsNullOrEmpty(TempData.EndTime))
                    {
                        TimeSpan StartTime = PelviRio.Singleton<TimeManager>.Instance.GetLeftTime(TempData.StartDateTime);
                        TimeSpan EndTime = PelviRio.Singleton<TimeManager>.Instance.GetLeftTime(TempData.EndDateTime);
                        // The window counts as open only when the start span's TotalHours is below
                        // zero and the end span's is above zero. Exactly zero on either side
                        // counts as closed.
                        if (StartTime.TotalHours < 0 && EndTime.TotalHours > 0)
                        {
                            TempData.IsInDisCount = true;
                            // E.g. Price 100 with DisCount 8 gives DisCountPrice 80, and the row's
                            // own DisCountStr becomes the label.
                            TempData.DisCountPrice = (int)(TempData.Price * (TempData.DisCount * 0.1f));
                            TempData.RealDisCountStr = TempData.DisCountStr;
                        }
                    }
                }
                // Rows outside any discount have IsInDisCount cleared at the top of the loop; the
                // price and label fields keep their last values but are not used without the flag.
                ResultList.Add(TempData);
            }

            return ResultList;
        }
        /// <summary>
        /// 通过物品ID获取商店数据
        /// </summary>
        /// <param name="itemid">物品id</param>
        /// <returns></returns>
        public StoreItemData GetDataByItemId(int itemid)
        {
            // Stops at the first row whose ItemId matches and runs the same discount check on that
            // row only. Returns null when no row matches.
            StoreItemData Result = null;

            foreach (var Item in m_DataList)
            {
                StoreItemData TempData = (StoreItemData)Item.Value;
                if (TempData.ItemId == itemid)
                {
                    TempData.IsInDisCount = false;
                    //活动
                    ActiveData ActiveData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DisCount);
                    if (ActiveData != null)
                    {
                        TempData.IsInDisCount = true;
                        TempData.DisCountPrice = (int)(TempData.Price * (ActiveData.ActiveArg1 * 0.1f));
                        TempData.RealDisCountStr = ActiveData.ActiveArg2;
                    }
                    else
                    {
                        //是否打折
                        if (!string.IsNullOrEmpty(TempData.StartTime) && !string.IsNullOrEmpty(TempData.EndTime))
                        {
                            TimeSpan StartTime = PelviRio.Singleton<TimeManager>.Instance.GetLeftTime(TempData.StartDateTime);
                            TimeSpan EndTime = PelviRio.Singleton<TimeManager>.Instance.GetLeftTime(TempData.EndDateTime);
                            if (StartTime.TotalHours < 0 && EndTime.TotalHours > 0)
                            {
                                TempData.IsInDisCount = true;
                                TempData.DisCountPrice = (int)(TempData.Price * (TempData.DisCount * 0.1f));
                                TempData.RealDisCountStr = TempData.DisCountStr;
                            }
                        }
                    }
                    Result = TempData;
                    break;
                }
            }

            return Result;
        }
        /// <summary>
        /// 通过id获取价格
        /// </summary>
        /// <param name="itemid"></param>
        /// <returns></returns>
        public int GetPriceByItem(int itemid)
        {
            // Returns 0 for an unknown item id. Otherwise it returns the discounted price if the
            // fresh check in GetDataByItemId set the flag, else the full price.
            int Result = 0;

            StoreItemData Data = GetDataByItemId(itemid);
            if(Data!=null)
            {
                if(Data.IsInDisCount)
                {
                    Result = Data.DisCountPrice;
                }
                else
                {
                    Result = Data.Price;
                }
            }

            return Result;
        }
        #endregion
    }
}

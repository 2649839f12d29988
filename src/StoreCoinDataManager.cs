/*
 * Singleton table of coin packs offering two reads: a linear search by store product name, and the
 * first three rows in m_DataList's enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public class StoreCoinDataManager : GameDataBase<StoreCoinData>
    {
        #region singletion

        private static StoreCoinDataManager m_Instance = new StoreCoinDataManager();
        public static StoreCoinDataManager Instance { get { return m_Instance; } }
        private StoreCoinDataManager()
        { }

        #endregion

        #region 获取数据

        /// <summary>
        /// 通过商品名字获取数据
        /// </summary>
        /// <param name="productName"></param>
        /// <returns></returns>
        public StoreCoinData GetDataByProductName(string productName)
        {
            // Returns the first row whose ProductName equals productName by string equality, or
            // null when none matches.
            StoreCoinData Result = null;

            foreach (var Item in m_DataList)
            {
                StoreCoinData TempData = (StoreCoinData)Item.Value;
                if (TempData.ProductName == productName)
                {
                    Result = TempData;
                    break;
                }
            }

            return Result;
        }
        /// <summary>
        /// 获取前3个商品数据 临时办法 写死
        /// </summary>
        /// <returns></returns>
        public List<StoreCoinData> GetFirstThreeData()
        {
            // Stops once three rows are collected. With fewer rows the list holds them all, and an
            // empty table gives an empty list.
            List<StoreCoinData> ResultList = new List<StoreCoinData>();
            foreach (var Item in m_DataList)
            {
                ResultList.Add((StoreCoinData)Item.Value);

                if(ResultList.Count>=3)
                {
                    break;
                }
            }
            return ResultList;
        }

        #endregion
    }
}

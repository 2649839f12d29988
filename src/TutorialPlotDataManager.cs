/*
 * Singleton table of tutorial plot steps. GetPlotDataByIndex gathers every step whose PlotIndex
 * equals the given string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public class TutorialPlotDataManager : GameDataBase<TutorialPlotData>
    {
        #region singletion

        private static TutorialPlotDataManager m_Instance = new TutorialPlotDataManager();
        public static TutorialPlotDataManager Instance { get { return m_Instance; } }
        private TutorialPlotDataManager()
        { }

        #endregion

        /// <summary>
        /// 通过Idex获取同一个引导的所有步骤
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public List<TutorialPlotData> GetPlotDataByIndex(string index)
        {
            // Steps come back in m_DataList enumeration order with no sorting. An unknown index
            // yields an empty list rather than null. Matching is exact string equality, so case or
            // whitespace differences do not match.
            List<TutorialPlotData> DataList = new List<TutorialPlotData>();

            foreach(var Item in m_DataList)
            {
                TutorialPlotData TempData = (TutorialPlotData)Item.Value;
                if(TempData.PlotIndex == index)
                {
                    DataList.Add(TempData);
                }
            }

            return DataList;
        }
    }
}

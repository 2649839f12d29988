/*
 * Singleton table of cash-store offers that builds the player's daily selection. While
 * HadRandomCashStore is false, it draws random ids, saves them in the user info data, sets the
 * flag and writes that data to file, so later calls reuse the same picks. Each picked offer then
 * gets its remaining count recomputed from the per-id counts kept in the user data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public class StoreCashDataManager : GameDataBase<StoreCashData>
    {
        #region singletion

        /// <summary>
        /// Created by the static initializer; the private constructor keeps this the only instance.
        /// </summary>
        private static StoreCashDataManager m_Instance = new StoreCashDataManager();
        public static StoreCashDataManager Instance { get { return m_Instance; } }
        private StoreCashDataManager()
        { }

        #endregion

        #region 获取数据

        /// <summary>
        /// 获取随机出来的商品数据
        /// </summary>
        /// <returns></returns>
        public List<StoreCashData> GetALLDataTodayShow()
        {
            List<StoreCashData> ReslutList = new List<StoreCashData>() ;

            // Maps offer id to a count that is subtracted from each offer's cap below; ids absent
            // from the map count as zero.
            Dictionary<int, int> CanBuyCountData = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.GetCashItemCanBuyCount();
            if(!PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.HadRandomCashStore)
            {
                // The draw's result is saved exactly as returned. The flag and file write that
                // follow make sure the draw happens only once until the flag is cleared elsewhere.
                List<int> RandomIndex = MathUtility.GetMultiRandom(3, 5, 1);
                PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.SetCashStoreRandomItem(RandomIndex);
                PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.HadRandomCashStore = true;
                PelviRio.Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
            }

            //加入随机出来的商品
            List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> RandomData = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.GetCashStoreRandomItem();
            for (int i = 0; i < RandomData.Count; i++ )
            {
                // Stored ids with no matching row are skipped, so the result can be shorter than
                // the stored pick list.
                StoreCashData TempData = GetData(RandomData[i]);
                if(TempData!=null)
                {
                    int BuyCount = 0;
                    if(CanBuyCountData.ContainsKey(TempData.Id))
                    {
                        BuyCount = CanBuyCountData[TempData.Id];
                    }
                    // E.g. a cap of 5 with 2 recorded gives CanBuyCount 3. The row object held by
                    // the table is modified, so every holder of it sees the new value.
                    TempData.CanBuyCount = TempData.CanBuyMaxCount - BuyCount;

                    ReslutList.Add(TempData);
                }
            }

            return ReslutList;
        }
        /// <summary>
        /// 通过ItemId获取数据Id
        /// </summary>
        /// <param name="itemid"></param>
        /// <returns></returns>
        public int GetCashDataIdByItemId(int itemid)
        {
            // Returns the row key of the first offer whose ItemId matches, or 0 when none does.
            int Result = 0;

            foreach (var Item in m_DataList)
            {
                StoreCashData TempData = (StoreCashData)Item.Value;
                if (TempData.ItemId == itemid)
                {
                    Result = Item.Key;
                    break;
                }
            }

            return Result;
        }

        #endregion
    }
}

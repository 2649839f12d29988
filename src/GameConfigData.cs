/*
 * The single row of global settings: energy timing and price, portrait character ids, summon,
 * divination and learning costs, learning reward counts, card draw weights, play and purchase
 * limits, per-platform first-level rewards, world tree values, failure adjustment values and share
 * rewards. ParseCSV never assigns m_Id, so every data row loads under key 0, and
 * GameConfigDataManager reads it with GetData(0). If the file holds several data rows, the last
 * one replaces the others.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public class GameConfigData : CSVData
    {
        /// <summary>
        /// Initialized empty, unlike the other list fields, which stay null until ParseCSV runs. A
        /// default-constructed instance therefore has null PassLevel1 lists and a null
        /// SharedReward.
        /// </summary>
        List<int> m_Portrait = new List<int>();
        int m_ReplyEnergyTime;
        int m_BuyEnergyCoin;
        int m_CallOneStoreCost;
        int m_CallTenStoreCost;
        int m_FreeCallTime;
        int m_DivinationCost;
        int m_CallDivCardAgainCost;
        int m_FinishLearnCost;
        int m_LearnSixHourCost;
        int m_LearnTwelveHourCost;

        int m_DivCardWeaponRP;
        int m_DivCardEquipRP;
        int m_DivCardCharRP;
        int m_DivCardPieceRP;
        /// <summary>
        /// HighLevel play count, buy cost and buy count; the m_Wanted fields below hold the
        /// matching trio.
        /// </summary>
        int m_HighLevelCanPlayTime;
        int m_HighLevelBuyTimeCost;
        int m_HighLevelCanBuyTime;

        int m_SkillCostBlock;

        //Android
        List<UserItemData> m_PassLevel1_Android;
        //IOS
        List<UserItemData> m_PassLevel1_IOS;

        //启动随机提示
        List<string> m_Scene0LoadingTip;

        //学习6小时奖励的宝箱数量
        int m_LearnRewardItemSix;
		//12小时的奖励数量
		int m_LearnRewardItemTwelve;

        //世界树扣果实，可以领取果实的间隔
        int m_MingFruitCanGetTime;

        //世界树收获的花费比例
        float m_WorldTreeFinishCost;

        //失败次数之前不调整
        int m_FailCountBeforeAdjust;

        //失败之后的百分比
        int m_FailMinPercentage;

        int m_WantedBuyTimeCost;
        int m_WantedCanPlayTime;
        int m_WantedCanBuyTime;

        //分享奖励
        List<int> m_SharedReward;

        public int ReplyEnergyTime
        {
            get { return m_ReplyEnergyTime; }
        }

        public int BuyEnergyCoin
        {
            get { return m_BuyEnergyCoin; }
        }
        /// <summary>
        /// Returns the stored list itself, so a caller that changes it changes the configuration
        /// for every later reader, including GameConfigDataManager.
        /// </summary>
        public List<int> Portrait
        {
            get { return m_Portrait; }
        }

        public int CallOneStoreCost
        {
            get { return m_CallOneStoreCost; }
        }

        public int CallTenStoreCost
        {
            get { return m_CallTenStoreCost; }
        }

        public int FreeCallTime
        {
            get { return m_FreeCallTime; }
        }

        //限时神殿相关的内容
        public int DivinationCost
        {
            get { return m_DivinationCost; }
        }

        public int CallDivCardAgainCost
        {
            get { return m_CallDivCardAgainCost; }
        }

        public int FinishLearnCost
        {
            get { return m_FinishLearnCost; }
        }

        public int LearnSixHourCost
        {
            get { return m_LearnSixHourCost; }
        }

        public int LearnTwelveHourCost
        {
            get { return m_LearnTwelveHourCost; }
        }

        //抽卡的卡牌权重
        public int DivCardWeaponRP
        {
            get { return m_DivCardWeaponRP; }
        }

        public int DivCardEquipRP
        {
            get { return m_DivCardEquipRP; }
        }

        public int DivCardCharRP
        {
            get { return m_DivCardCharRP; }
        }

        public int DivCardPieceRP
        {
            get { return m_DivCardPieceRP; }
        }

        /// <summary>
        /// Both platform lists are always present after parsing; GameConfigDataManager chooses
        /// between them at compile time.
        /// </summary>
        public List<UserItemData> PassLevel1_Android
        {
            get { return m_PassLevel1_Android; }
        }

        public List<UserItemData> PassLevel1_IOS
        {
            get { return m_PassLevel1_IOS; }
        }

        public int HighLevelCanPlayTime
        {
            get { return m_HighLevelCanPlayTime; }
        }

        public int HighLevelBuyTimeCost
        {
            get { return m_HighLevelBuyTimeCost; }
        }

        public int HighLevelCanBuyTime
        {
            get { return m_HighLevelCanBuyTime; }
        }

        public int SkillCostBlock
        {
            get { return m_SkillCostBlock; }
        }
        public int LearnRewardItemSix
        {
            get { return m_LearnRewardItemSix; }
        }

        public int LearnRewardItemTwelve
        {
            get { return m_LearnRewardItemTwelve; }
        }

        public int MingFruitCanGetTime
        {
            get { return m_MingFruitCanGetTime; }
        }

        public float WorldTreeFinishCost
        {
            get { return m_WorldTreeFinishCost; }
        }

        public int FailCountBeforeAdjust
        {
            get { return m_FailCountBeforeAdjust; }
        }

        public int FailMinPercentage
        {
            get { return m_FailMinPercentage; }
        }

        public int WantedBuyTimeCost
        {
            get { return m_WantedBuyTimeCost; }
        }

        public int WantedCanPlayTime
        {
            get { return m_WantedCanPlayTime; }
        }

        public int WantedCanBuyTime
        {
            get { return m_WantedCanBuyTime; }
        }

        /// <summary>
        /// Returns the stored list itself; GameConfigDataManager documents what each position
        /// holds.
        /// </summary>
        public List<int> SharedReward
        {
            get { return m_SharedReward; }
        }

        /// <summary>
        /// Column order: energy reply time, energy coin price, portrait list, then the integer
        /// settings from CallOneStoreCost to SkillCostBlock in declaration order. After those come
        /// the two platform reward lists, the two learning reward counts, the fruit interval, one
        /// float, the two failure settings, the wanted trio and finally the shared reward list. A
        /// new column needs a read at the matching position.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility u = new CSVUtility(ItemData);
            // There is no id column; the very first column is already a setting.
            m_ReplyEnergyTime = u.GetInt;
            m_BuyEnergyCoin = u.GetInt;
            m_Portrait = u.GetIntList;
            m_CallOneStoreCost = u.GetInt;
            m_CallTenStoreCost = u.GetInt;
            m_FreeCallTime = u.GetInt;
            m_DivinationCost = u.GetInt;
            m_CallDivCardAgainCost = u.GetInt;
            m_FinishLearnCost = u.GetInt;
            m_LearnSixHourCost = u.GetInt;
            m_LearnTwelveHourCost = u.GetInt;
            m_DivCardWeaponRP = u.GetInt;
            m_DivCardEquipRP = u.GetInt;
            m_DivCardCharRP = u.GetInt;
            m_DivCardPieceRP = u.GetInt;
            m_HighLevelCanPlayTime = u.GetInt;
            m_HighLevelBuyTimeCost = u.GetInt;
            m_HighLevelCanBuyTime = u.GetInt;

            m_SkillCostBlock = u.GetInt;


            // Both lists are read whatever the build target, so the file must always carry both
            // columns.
            m_PassLevel1_Android = u.GetListT<UserItemData>();
            m_PassLevel1_IOS = u.GetListT<UserItemData>();
            m_LearnRewardItemSix = u.GetInt;
			m_LearnRewardItemTwelve = u.GetInt;
            m_MingFruitCanGetTime = u.GetInt;
            // The only column read as a float.
            m_WorldTreeFinishCost = u.GetFloat;
            m_FailCountBeforeAdjust = u.GetInt;
            m_FailMinPercentage = u.GetInt;

            m_WantedBuyTimeCost = u.GetInt;
            m_WantedCanPlayTime = u.GetInt;
            m_WantedCanBuyTime = u.GetInt;

            m_SharedReward = u.GetIntList;
            return ret;
        }
    }

}

using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class GameConfigDataManager : GameDataBase<GameConfigData>
    {
        private GameConfigDataManager()
        {
        }

        private static GameConfigDataManager m_instance = new GameConfigDataManager();

        public int ReplyEnergyTime
        {
            get { return GetData(0).ReplyEnergyTime; }
        }

        public int BuyEnergyCoin
        {
            get { return GetData(0).BuyEnergyCoin; }
        }

        public List<int> Portrait
        {
            get { return GetData(0).Portrait; }
        }
        public string GetIconStr(int iconindex)
        {
            string ret = string.Empty;

            if (iconindex < GetData(0).Portrait.Count)
            {
                int dataid = GetData(0).Portrait[iconindex];
                ret = CharacterDataManager.Instance.GetSafeData(dataid).ProfileName;
            }

            return ret;
        }

        /// <summary>
        /// 可以用来设置resource界面显示的角色信息list
        /// 玩家目前拥有且出战过的角色
        /// </summary>
        /// <returns>The can use portrait.</returns>
        public List<int> GetCanUsePortrait()
        {
            List<int> ret = new List<int>();
            List<GameCharacterData> onBattle = UserDataManager.Instance.UserCharacterData
                    .GetAllOnBattleCharacter(true);
            onBattle.AddRange(UserDataManager.Instance.UserCharacterData.OffBattleCharacter);

            for (int i = 0; i < Portrait.Count; i++)
            {
                //如果存在就作为预选项
                if (onBattle.Exists(s => (int)s.DataId == Portrait[i]))
                {
                    ret.Add(i);
                }
            }

            return ret;
        }



        public int CallOneStoreCost
        {
            get { return GetData(0).CallOneStoreCost; }
        }

        public int CallTenStoreCost
        {
            get { return GetData(0).CallTenStoreCost; }
        }
        public int FreeCallTime
        {
            get { return GetData(0).FreeCallTime; }
        }

        //限时神殿
        public int DivinationCost
        {
            get { return GetData(0).DivinationCost; }
        }
        public int CallDivCardAgainCost
        {
            get { return GetData(0).CallDivCardAgainCost; }
        }

        //修行的台阶。。
        public int FinishLearnCost
        {
            get { return GetData(0).FinishLearnCost; }
        }
        public int LearnSixHourCost
        {
            get { return GetData(0).LearnSixHourCost; }
        }
        public int LearnTwelveHourCost
        {
            get { return GetData(0).LearnTwelveHourCost; }
        }

        //抽卡的权重
        public int DivCardWeaponRP
        {
            get { return GetData(0).DivCardWeaponRP; }
        }
        public int DivCardEquipRP
        {
            get { return GetData(0).DivCardEquipRP; }
        }
        public int DivCardCharRP
        {
            get { return GetData(0).DivCardCharRP; }
        }
        public int DivCardPieceRP
        {
            get { return GetData(0).DivCardPieceRP; }
        }

        public List<UserItemData> GetPassLevelReward()
        {
            List<UserItemData> ret = null;

            #if UNITY_IPHONE
            ret = GetData(0).PassLevel1_IOS;
			#elif UNITY_ANDROID
            ret = GetData(0).PassLevel1_Android;
#endif

            return ret;
        }


        public int HighLevelCanPlayTime
        {
            get { return GetData(0).HighLevelCanPlayTime; }
        }

        public int HighLevelBuyTimeCost
        {
            get { return GetData(0).HighLevelBuyTimeCost; }
        }

        public int HighLevelCanBuyTime
        {
            get { return GetData(0).HighLevelCanBuyTime; }
        }

        public int SkillCostBlock
        {
            get { return GetData(0).SkillCostBlock; }
        }

        public int LearnRewardItemSix
        {
            get { return GetData(0).LearnRewardItemSix; }
        }

        public int LearnRewardItemTwelve
        {
            get { return GetData(0).LearnRewardItemTwelve; }
        }

        public int MingFruitCanPlantTime
        {
            get { return GetData(0).MingFruitCanGetTime; }
        }

        public float WorldTreeFinishCost
        {
            get { return GetData(0).WorldTreeFinishCost; }
        }

        /// <summary>
        /// 失败次数及其之前不调整
        /// </summary>
        /// <value>The fail count before adjust.</value>
        public int FailCountBeforeAdjust
        {
            get { return GetData(0).FailCountBeforeAdjust; }
        }

        /// <summary>
        /// 失败后最低成功率
        /// </summary>
        /// <value>The fail minimunm percentage.</value>
        public int FailMinPercentage
        {
            get { return GetData(0).FailMinPercentage; }
        }

        public int WantedBuyTimeCost
        {
            get { return GetData(0).WantedBuyTimeCost; }
        }

        public int WantedCanPlayTime
        {
            get { return GetData(0).WantedCanPlayTime; }
        }

        public int WantedCanBuyTime
        {
            get { return GetData(0).WantedCanBuyTime; }
        }

        /// <summary>
        /// 配置表里的奖励信息    -最新版本--生成分享图片集合
        /// 位置1：能量；
		/// 位置2：武器id；
		/// 位置3：防具id；
		/// 位置4：饰品id；
		/// 位置5：角色id；
		/// 位置6：武器覆套
		/// 位置7：防具覆套
        /// </summary>
        /// <value>The shared reward.</value>
        public List<int> SharedReward
        {
            get { return GetData(0).SharedReward; }
        }

        public static GameConfigDataManager Instance
        {
            get { return GameConfigDataManager.m_instance; }
        }
	}
}

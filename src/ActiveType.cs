namespace Garvibex

{
    public enum ActiveType
    {
        /// <summary>
        /// None is 0, the default for an unset field; Sign is 1.
        /// </summary>
        None = 0,
        Sign, //签到
        DoubleDrop, //双倍掉落
        DisCount, //商品折扣
        Recharge,   //充值福利
        RandomBoss,   //随机关卡
        SevenDayReward,   //七日登陆
        DailyTask,    //每日任务
        OneRMBBuy,  //特价商品
    }
    
}

namespace Garvibex
{
    public enum BlockBuffType
    {
        None = 0,
        /// <summary>
        /// Values are set explicitly, so reordering members keeps every stored number.
        /// </summary>
        Ice = 700001, //冰封
        Toxic = 700002, // 潮湿（会随回合数扣除血量）
        Chain = 700003, // 碎星（消除伤害增加）
        Berry = 700004, // 蓝莓（回合结束回复血量）
        BuffEnd = 700005, //buff作用结束
    }
}

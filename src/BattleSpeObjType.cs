namespace Garvibex
{
    public enum BattleSpeObjType
    {
        /// <summary>
        /// None is 0, the default for an unset field; BuffText is 5.
        /// </summary>
        None = 0,
        Barracks,       //兵营
        Shield,         //盾
        Food,           //遗留食物
        BattleBlock,    //战场方块
        BuffText,       //冰霜潮湿碎星层数
    }

}

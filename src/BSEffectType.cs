namespace Garvibex
{
    public enum BSEffectType
    {
        /// <summary>
        /// Self is 0, so an unset effect target means Self.
        /// </summary>
        Self,   //自身
        BlockAndMates,  //作用到方块和己方
        BlockAndEnemy,  //作用到方块和敌方
        Blocks,         //只作用到方块
        Mates,          //作用到己方
        Enemy,          //只作用到敌军
    }

}

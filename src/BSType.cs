namespace Garvibex
{
    public enum BSType
    {
        /// <summary>
        /// Values run 1 to 7 and none is 0, so default(BSType) matches no member.
        /// </summary>
        TurnBlock = 1,  //翻牌
        EmptyRow = 2,  //空行
        Clean,  //清场
        DeScore,    //扣分
        Eliminate,  //消除方块
        SkillCost,  //主动技能cost
        AbsorbAttack,   //吸取攻击
    }
}

namespace Garvibex
{
    public enum BattleBuffType
    {
        /// <summary>
        /// None is 0, the default for an unset field; ExChangeSkill is 8.
        /// </summary>
        None = 0,
        Damage, //伤害
        MoveLimit, //限制行走
        AtkChange, //攻击力变化
        DefChange, //防御力变化
        MaxHpChange, //最大血量变化
        UnDamage, //无法受到伤害
        Mock, //嘲讽
        QualityDouble, //品质翻倍
        ExChangeSkill,   //将主动技能和被动技能交换一下
    }


}

namespace Garvibex.Battle
{
    /// <summary>
    /// A character's pose, played by CharacterFSM.
    /// </summary>
    public enum CharActionType
    {
        None = 0,
        Idle,
        Run,
        Attack,
        Skill,
        Hit,
        Die,
        MoveBack,
        Victory,
        Fail,
        Vertigo,
        PreAttack,
        Disappear,
    }
}

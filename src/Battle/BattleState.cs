namespace Garvibex.Battle
{
    /// <summary>
    /// The battle's states; each value is the id its state class answers.
    /// </summary>
    public enum BattleState
    {
        None = 0,
        InitBattle = 1,
        PlayerMove = 2,
        EnemyMove = 3,
        PassLevel = 4,
        LevelFail = 5,
    }
}

namespace Garvibex.Battle
{
    /// <summary>
    /// Whether a level's goals include beating the enemy, and if so whether it is beaten.
    /// </summary>
    public enum EnemyKillType
    {
        None,
        Alive,
        Dead,
    }
}

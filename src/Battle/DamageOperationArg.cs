namespace Garvibex.Battle
{
    /// <summary>
    /// What a buff value is worked out against: the base value it changes (0 when there is none).
    /// </summary>
    public class DamageOperationArg
    {
        public int BaseValue;
    }
}

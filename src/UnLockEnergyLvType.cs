namespace Garvibex
{
    /// <summary>
    /// What raises the energy cap to an EnergyLvData row (column 2); 0 means no condition.
    /// </summary>
    public enum UnLockEnergyLvType
    {
        Coin = 1,
        Level,
        RMB,
    }
}

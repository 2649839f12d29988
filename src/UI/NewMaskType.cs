namespace Garvibex.UI
{
    /// <summary>
    /// The "new" badges. GameUIManager.RefreshAllNewMask walks the values 0 to 16; 0 is no badge.
    /// </summary>
    public enum NewMaskType
    {
        None = 0,
        CharLvUp = 1,
        CharStore = 2,
        CharReward = 3,
        CompoundItem = 4,
        DailyTask = 5,
        EnergyLvUp = 6,
        FreeCall = 7,
        NewEquip = 8,
        SystemNotice = 9,
        FriendNotice = 10,
        SevenDayReward = 11,
        Sign = 12,
        StarQuest = 13,
        WorldTree = 14,
        WantedCanPlay = 15,
        DivCanCallCard = 16,
    }
}

namespace Garvibex.UI
{
    /// <summary>
    /// The "new" badges. GameUIManager.RefreshAllNewMask walks the values 0 to 16.
    /// </summary>
    public enum NewMaskType
    {
        CharLvUp = 0,
        CharStore = 1,
        CharReward = 2,
        CompoundItem = 3,
        DailyTask = 4,
        EnergyLvUp = 5,
        FreeCall = 6,
        NewEquip = 7,
        SystemNotice = 8,
        FriendNotice = 9,
        SevenDayReward = 10,
        Sign = 11,
        StarQuest = 12,
        WorldTree = 13,
        WantedCanPlay = 14,
        DivCanCallCard = 15,
    }
}

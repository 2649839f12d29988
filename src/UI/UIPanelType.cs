/*
 * Gives each panel an identity, and every UIPanelBase passes its own value when it shows itself.
 * None is 0 and each later member takes the next number, so inserting or reordering members shifts
 * the value of every member after it.
 */
namespace Garvibex.UI
{
    /// <summary>
    /// Which panel a UIPanelBase is; the number is also the panel's row id in the UIAnimationData table.
    /// </summary>
    public enum UIPanelType
    {
        /// <summary>
        /// 0 is no panel; ActivePanel is 1 and WorldTreePanel, the last member, is 38.
        /// </summary>
        None = 0,
        ActivePanel,
        BattleSystemPanel,
        BuyItemPanel,
        CallHallPanel,
        CallStorePanel,
        ChangeNamePanel,
        CharBottomMenuPanel,
        CharRewardPanel,
        CharStorePanel,
        CharacterSystemPanel,
        ConfirmationBox,
        DivinationPanel,
        EnergyPanel,
        EquipmentSystemPanel,
        FriendPanel,
        FriendRequestPanel,
        GameEndPanel,
        HighLevelPanel,
        InfoBottomMenuPanel,
        LevelPanel,
        LvUpSystemPanel,
        NewCharPanel,
        NoticeInfoPanel,
        PackagePanel,
        PortraitPanel,
        QuickGainPanel,
        RandomRewardPanel,
        SettingPanel,
        SignDesPanel,
        StarQuestPanel,
        StorePanel,
        SystemNoticePanel,
        TotalSignInfoPanel,
        UnLockPanel,
        WantedEndPanel,
        WantedPanel,
        WorldMain,
        WorldTreePanel,
    }
}

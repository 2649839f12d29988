/*
 * Rebuilds a grid from the player's package, skipping entries with a count of 0, and hands it to
 * GameUIManager with m_MinSlotCount to be padded. A click on a held item stores it in m_Selected
 * and picks one action by type: seeds open the seed panel, random boxes and pieces with enough
 * copies ask for confirmation first, and anything else opens the item info. The confirmed actions
 * read m_Selected later, change the package and currencies, save the package data, show the reward
 * and redraw the grid.
 */
using System.Collections.Generic;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Inventory: every item held, padded with empty slots. A seed opens seed compounding, a
    /// random box is opened, a piece with enough copies is compounded, anything else shows its
    /// info.
    /// </summary>
    public class PackagePanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public int m_MinSlotCount = 20;
        /// <summary>
        /// Set on each click that passes the null check. UseRandomItem and CompoundPiece run later
        /// from the confirm box and read it.
        /// </summary>
        private EquipItemData m_Selected;

        public void InitPanel()
        {
            ShowPanelDirect(UIPanelType.PackagePanel);
            Refresh();
        }

        private void Refresh()
        {
            m_Gird.ClearData(true);
            List<UserItemData> items = Singleton<UserDataManager>.Instance.UserPackageData.Package;
            for (int i = 0; i < items.Count; i++)
            {
                if ((int)items[i].Count > 0)
                {
                    m_Gird.AddData(new PackageItemData(items[i], OnItemClick, -1));
                }
            }
            Singleton<GameUIManager>.Instance.AddNullItemToGird(m_Gird, m_MinSlotCount);
            m_Gird.Validate();
        }

        private void OnItemClick(EquipItemData data)
        {
            // A click without both a table row and a held entry, such as one from a slot built
            // from a row alone, does nothing.
            if (data.ItemData == null || data.UserItemData == null)
            {
                return;
            }
            m_Selected = data;
            // Piece data is looked up only for pieces; a piece without it falls through to the
            // item info.
            PieceData piece = data.ItemData.ItemType == ItemType.Piece ? data.ItemData.GetPieceData() : null;
            if (data.ItemData.ItemType == ItemType.Seed)
            {
                // Refresh is handed to the seed panel as its callback.
                Singleton<GameUIManager>.Instance.OpenSeedLvUpPanel(data, Refresh);
            }
            else if (data.ItemData.ItemType == ItemType.RandomItem)
            {
                Singleton<GameUIManager>.Instance.OpenConBox(GameUtility.GetString(StringType.UseItem_RandomBoxAskString), UseRandomItem);
            }
            else if (piece != null && (int)data.UserItemData.Count >= piece.NeedCount)
            {
                // Example: holding 12 of a piece that needs 10 asks to compound it, while holding
                // 9 shows its info instead.
                Singleton<GameUIManager>.Instance.OpenConBox(GameUtility.GetString(StringType.CompoundPiece_ItemAskString), CompoundPiece);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenItemInfo(data);
            }
        }

        private void UseRandomItem()
        {
            Singleton<GameUIManager>.Instance.CloseConBox();
            int id = m_Selected.ItemData.Id;
            // The reward is rolled before the box is used, so a null roll leaves the box in the
            // package.
            UserItemData reward = m_Selected.ItemData.GetRandomItem();
            if (reward != null && Singleton<UserDataManager>.Instance.UserPackageData.UseItem(id))
            {
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                // AddItem's result is passed to the reward panel as the piece shown beside the
                // reward.
                UserItemData piece = Singleton<UserDataManager>.Instance.AddItem(reward);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(reward, piece);
            }
            Refresh();
        }

        private void CompoundPiece()
        {
            Singleton<GameUIManager>.Instance.CloseConBox();
            PieceData piece = m_Selected.ItemData.GetPieceData();
            // Cash is checked first, so with too little cash no pieces are used.
            if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < piece.NeedCash)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
            else if (!Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_Selected.ItemData.Id, piece.NeedCount))
            {
                // Reached when UseItem returns false for the needed count.
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CompoundPiece_PieceNotEnough);
            }
            else
            {
                // A cost of 0 skips the cash change.
                if (piece.NeedCash > 0)
                {
                    Singleton<UserDataManager>.Instance.AddCash(-piece.NeedCash);
                }
                // The compounded result is a single item of CompoundItemId.
                UserItemData item = new UserItemData(piece.CompoundItemId, 1);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item, Singleton<UserDataManager>.Instance.AddItem(item));
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CompoundItem);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_Compound);
            }
            // Redraws the grid whatever the outcome, including the cash and piece failures.
            Refresh();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

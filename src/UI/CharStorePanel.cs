/*
 * Shows one unowned character at a time. Each Refresh rebuilds the list of usable characters the
 * user does not own, clamps the index into it, and shows the name with held and needed piece
 * counts. Compounding checks pieces and cash and asks for confirmation. It then spends the pieces
 * and any cash, saves the package, adds the new character item and refreshes, so the new character
 * drops out of the list.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Character store: browse the characters not owned yet with the pieces held for each, and
    /// make one from its pieces.
    /// </summary>
    public class CharStorePanel : UIPanelBase
    {
        public Text m_NameText;
        public Text m_PieceText;
        private List<int> m_CharIds = new List<int>();
        private int m_Index;

        public void InitPanel()
        {
            m_Index = 0;
            ShowPanelDirect(UIPanelType.CharStorePanel);
            Refresh();
        }

        private void Refresh()
        {
            m_CharIds = CharacterDataManager.Instance.GetAllCanUseCharacter().FindAll(id => Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(id) == null);
            if (m_CharIds.Count == 0)
            {
                m_NameText.text = string.Empty;
                m_PieceText.text = GameUtility.GetString(StringType.NoCanExchangePiece);
                return;
            }
            // The modulo wraps the right button's unbounded increment and also re-clamps the index
            // when the list shrinks after a compound. With 3 characters, index 3 becomes 0.
            m_Index = m_Index % m_CharIds.Count;
            m_NameText.text = CharacterDataManager.Instance.GetData(m_CharIds[m_Index]).Name;
            UserItemData piece = Singleton<UserDataManager>.Instance.UserPackageData.GetPieceCountByCharId(m_CharIds[m_Index]);
            // Without piece data the needed count stays 0. With no piece held at all, the text
            // reads 0/0.
            int need = 0;
            if (piece != null && piece.Data.GetPieceData() != null)
            {
                need = piece.Data.GetPieceData().NeedCount;
            }
            m_PieceText.text = string.Format("{0}/{1}", piece != null ? (int)piece.Count : 0, need);
        }

        public void OnLeftButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_Index = m_CharIds.Count > 0 ? (m_Index + m_CharIds.Count - 1) % m_CharIds.Count : 0;
            Refresh();
        }

        public void OnRightButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The increment is not wrapped here; Refresh takes it modulo the list size.
            m_Index++;
            Refresh();
        }

        public void OnCompoundButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_CharIds.Count == 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.ExChange_ExchangeButtonNoPiece);
                return;
            }
            UserItemData piece = Singleton<UserDataManager>.Instance.UserPackageData.GetPieceCountByCharId(m_CharIds[m_Index]);
            PieceData data = piece != null ? piece.Data.GetPieceData() : null;
            // A missing piece or missing piece data counts as not enough pieces. The cash check
            // runs only once the pieces suffice, and neither failure opens the confirmation box.
            if (data == null || (int)piece.Count < data.NeedCount)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CompoundPiece_PieceNotEnough);
            }
            else if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < data.NeedCash)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
            else
            {
                // The lambda captures this piece and data, so the confirmed compound uses the
                // values checked here rather than a fresh lookup.
                Singleton<GameUIManager>.Instance.OpenConBox(GameUtility.GetString(StringType.CompoundPiece_CharAskString), () => Compound(piece, data));
            }
        }

        private void Compound(UserItemData piece, PieceData data)
        {
            Singleton<GameUIManager>.Instance.CloseConBox();
            // Pieces are spent first. If UseItem fails, no cash is taken and nothing is added, but
            // the page still refreshes.
            if (Singleton<UserDataManager>.Instance.UserPackageData.UseItem((int)piece.ItemId, data.NeedCount))
            {
                if (data.NeedCash > 0)
                {
                    Singleton<UserDataManager>.Instance.AddCash(-data.NeedCash);
                }
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                UserItemData item = new UserItemData(data.CompoundItemId, 1);
                Singleton<UserDataManager>.Instance.AddItem(item);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item);
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CompoundPiece_Success);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharStore);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_Compound);
            }
            Refresh();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

/*
 * Shows divination cash, the held card and the price of the next draw, all read from user data on
 * each Refresh. The first draw costs divination cash, and once a card is held, drawing again costs
 * regular cash. Either way a card is drawn from the special lottery and stored, and the badge is
 * refreshed.
 */
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Divination: draw today's card for divination cash, or draw again for cash.
    /// </summary>
    public class DivinationPanel : UIPanelBase
    {
        public Text m_DiCashText;
        public Text m_CardText;
        public Text m_CostText;

        public void InitPanel()
        {
            ShowPanelDirect(UIPanelType.DivinationPanel);
            Refresh();
        }

        private void Refresh()
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            string desc, value;
            info.GetDivCardString(out desc, out value);
            m_DiCashText.text = ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash).ToString();
            // An empty description shows no card. Otherwise the text reads like "Desc x3", using
            // the value from GetDivCardString.
            m_CardText.text = desc.Length > 0 ? desc + " x" + value : string.Empty;
            // The shown cost follows the same rule as the click handler, so the label matches what
            // the next draw will charge.
            m_CostText.text = (info.IsHadDivCard() ? GameConfigDataManager.Instance.CallDivCardAgainCost : GameConfigDataManager.Instance.DivinationCost).ToString();
        }

        public void OnDivinationButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            bool again = Singleton<UserDataManager>.Instance.UserInfoData.IsHadDivCard();
            int cost = again ? GameConfigDataManager.Instance.CallDivCardAgainCost : GameConfigDataManager.Instance.DivinationCost;
            // Each branch checks only the currency it will spend: divination cash on a first draw
            // and cash on a redraw, each with its own shortage response.
            if (!again && (int)currency.DiCash < cost)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.DivCashNotEnough);
                return;
            }
            if (again && (int)currency.Cash < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return;
            }
            if (again)
            {
                Singleton<UserDataManager>.Instance.AddCash(-cost);
                Singleton<GameAnalysisManager>.Instance.SendBuyDivinationCallCardEvent(cost);
            }
            else
            {
                Singleton<UserDataManager>.Instance.AddDivCash(-cost);
                Singleton<GameAnalysisManager>.Instance.SendDivinationCallCardEvent();
            }
            // The currency is spent before the draw, and a null draw leaves the stored card as it
            // was.
            UserItemData card = SpeLotteryDataManager.Instance.RandomOne();
            if (card != null)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SetDivCard(card);
            }
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_Divination);
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.DivCanCallCard);
            Refresh();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}

/*
 * Clears the input when opened. On redeem it looks up the trimmed code and checks it in order:
 * unknown code, code already used, then another code of the same group already used. Only a code
 * that passes all three is recorded with its group id, saved to currency data, granted as items
 * and shown in a reward panel before the page closes.
 */
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Settings page that redeems a gift code for its rewards, once per code.
    /// </summary>
    public class CodeExChangePanel : UIPanelBase
    {
        public InputField m_CodeInput;

        public void InitPanel()
        {
            m_CodeInput.text = string.Empty;
            ShowPanel();
        }

        public void OnExchangeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            string code = m_CodeInput.text.Trim();
            CodeRewardData data = CodeRewardDataManager.Instance.GetRewardDataByCode(code);
            if (data == null)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CodeReward_ErrorCode);
            }
            else if (currency.IsCodeRewardGet(code))
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CodeReward_HadGetCode);
            }
            else if (currency.IsCodeGroupGet(data.Id))
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CodeReward_HadGetSameGroupCode);
            }
            else
            {
                // The code is recorded and saved before the reward is added, so the same code
                // fails the used-code check on any later attempt.
                currency.AddCodeReward(code, data.Id);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                Singleton<UserDataManager>.Instance.AddItem(data.Reward);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(data.Reward);
                ClosePanel();
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}

/*
 * Shows a modal confirmation panel with a message and OK/Cancel buttons, and remembers what to run
 * when each is pressed. Every Open overload sets the text, stores one OK callback (plain or taking
 * one object argument) and clears the other, then sets the button labels and shows the panel.
 * OpenExitGame uses exit-game labels instead of the normal ones. The button handlers play a click
 * sound and dispatch to the stored callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class ConfirmationBox : UIPanelBase
    {
        public Text m_Text;
        public Text m_OkButtonText;
        public Text m_CancelButtonText;

        /// <summary>
        /// The Open methods keep m_OkCallBack and m_OkCallBackT1 mutually exclusive, so OK runs at
        /// most one of them.
        /// </summary>
        private Callback m_OkCallBack = null;
        private Callback<object> m_OkCallBackT1 = null;
        /// <summary>
        /// Only the argument overload assigns m_Callbackarg1, which is passed unchanged to
        /// m_OkCallBackT1.
        /// </summary>
        private object m_Callbackarg1 = null;
        private Callback m_CancelCallBack = null;
        
        public void Open(string text, Callback okcallback)
        {
            m_Text.text = text;
            m_OkCallBack = okcallback;
            m_OkCallBackT1 = null;
            // Clearing the cancel callback stops one left over from an earlier Open from firing on
            // this box.
            m_CancelCallBack = null;

            RefreshButtonText();
            ShowPanel(UIPanelType.ConfirmationBox, true,true);
        }

        public void Open(string text, Callback<object> Okcallback, object arg1)
        {
            m_Text.text = text;
            m_OkCallBack = null;
            m_OkCallBackT1 = Okcallback;
            m_Callbackarg1 = arg1;
            m_CancelCallBack = null;

            RefreshButtonText();
            ShowPanel(UIPanelType.ConfirmationBox, true, true);
        }

        public void Open(string text, Callback okcallback, Callback cancelcallback)
        {
            m_Text.text = text;
            m_OkCallBack = okcallback;
            m_OkCallBackT1 = null;
            m_CancelCallBack = cancelcallback;

            RefreshButtonText();
            ShowPanel(UIPanelType.ConfirmationBox, true, true);
        }

        public void OpenExitGame(string text, Callback okcallback)
        {
            m_Text.text = text;
            m_OkCallBack = okcallback;
            m_OkCallBackT1 = null;
            m_CancelCallBack = null;
            // The labels are set directly rather than through RefreshButtonText, so the next
            // regular Open is what restores the normal labels.
            m_OkButtonText.text = GameUtility.GetString(StringType.ConBox_ExitGameOkText);
            m_CancelButtonText.text=GameUtility.GetString(StringType.ConBox_ExitGameCancelText);

            ShowPanel(UIPanelType.ConfirmationBox, true, true);
        }

        private void RefreshButtonText()
        {
            m_OkButtonText.text = GameUtility.GetString(StringType.ConBox_NormalOkText);
            m_CancelButtonText.text=GameUtility.GetString(StringType.ConBox_NormalCancelText);
        }

        //点击事件
        public void OnOKButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The plain callback takes precedence, and if both are null OK only plays the sound;
            // this path does not call ClosePanel, unlike cancel.
            if (m_OkCallBack != null)
            {
                m_OkCallBack();
            }
            else if(m_OkCallBackT1 != null)
            {
                m_OkCallBackT1(m_Callbackarg1);
            }
        }

        //点击事件
        public void OnCancelButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The panel closes before the cancel callback runs, so the callback sees it already
            // closed.
            ClosePanel();

            if (m_CancelCallBack != null)
            {
                m_CancelCallBack();
            }
        }
    }
}

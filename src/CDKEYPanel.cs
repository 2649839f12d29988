/*
 * Takes a six-character activation code and sends it in a check command over the network, showing
 * a message for any other length; DebugClick raises the check-result event locally with code 1.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using Garvibex;
using Garvibex.UI;


public class CDKEYPanel : UIPanelBase {
    public InputField m_Input;
    public void OnOkButtonClick()
    {
        string cdkey = m_Input.text;
        if (string.IsNullOrEmpty(cdkey) || cdkey.Length != 6)
        {
            GameUIManager.Instance.ShowMessage("无效的激活码!");
        }
        else
        {
            CheckCDKEYCmd cmd = new CheckCDKEYCmd();
            cmd.CDKEY = cdkey;
            NetworkManager.Instance.Send(cmd);
        }
    }

    public void OnExitButtonClick()
    {
    }


    private int m_Count = 0;
    public void DebugClick()
    {
        m_Count ++;
        // m_Count is never reset, so every click from the tenth on fires the event.
        if (m_Count >= 10)
        {                    

            CheckCDKEYArg arg = new CheckCDKEYArg();
            arg.code = 1;
            EventSystem.Instance.FireCheckCDKEYEvent(this, arg);
        }
    }
}

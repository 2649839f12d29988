/*
 * Shows an unlocked feature's icon and text. The id and type overloads look up UnLockFuncData and
 * pass it to the data overload, doing nothing when the lookup returns null.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class UnLockFuncPanel : UIPanelBase
    {
        public Image m_UnLockFuncImg;
        public Text m_UnLockText;

        public void InitPanel(UnLockFuncData data)
        {

            m_UnLockFuncImg.sprite = SpriteUtility.GetSprite(data.UnLockFuncIcon);
            m_UnLockText.text = data.UnLockFuncText;

            ShowPanel(UIPanelType.None, true, true);
        }

        public void InitPanel(int unlockfuncid)
        {
            UnLockFuncData unlockfuncdata = UnLockFuncDataManager.Instance.GetData(unlockfuncid);
            if (unlockfuncdata != null)
            {
                InitPanel(unlockfuncdata);
            }
        }

        public void InitPanel(UnLockFuncType type,Callback closecallback)
        {
            UnLockFuncData unlockfuncdata = UnLockFuncDataManager.Instance.FindDataByType(type);
            if (unlockfuncdata != null)
            {
                // The close callback is registered only when data is found, and before the panel
                // is shown.
                SetCloseCallBack(closecallback);
                InitPanel(unlockfuncdata);
            }
        }
    }
}

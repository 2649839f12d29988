using System;

namespace Garvibex
{
    /// <summary>
    /// The hub's Fire methods for the events raised by the network handlers.
    /// </summary>
    public partial class EventSystem
    {
        public void FireHttpCBEvent(object sender, HttpCallBackArg arg)
        {
            if (HttpCBHandler != null)
            {
                HttpCBHandler(sender, arg);
            }
        }

        public void FireRefreshNoticeBoxEvent(object sender, EventArgs arg)
        {
            if (RefreshNoticeBoxHandler != null)
            {
                RefreshNoticeBoxHandler(sender, arg);
            }
        }
    }
}

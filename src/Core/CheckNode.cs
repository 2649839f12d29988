/*
 * Tracks one tagged check through the Ready, InProgress and End states, along with a sticky
 * block-switched flag. SetReady can raise the flag but never lowers it, so once any SetReady call
 * passes true the flag stays set through later SetReady calls. Only SetEnd clears it.
 */
using DG.Tweening;

namespace Garvibex.Core
{
    public class CheckNode
    {
        public CheckTag Tag;

        CheckNodeStatus m_status;

        public CheckNodeStatus Status
        {
            get
            {
                return m_status;
            }
        }

        bool m_isBlockSwitched;

        public bool IsBlockSwitched
        {
            get { return m_isBlockSwitched; }
        }
        /// <summary>
        /// Sets the ready.
        /// </summary>
        /// <param name="isBlockSwitched">If set to <c>true</c> is block switched.</param>
        public void SetReady(bool isBlockSwitched)
        {
            if (!m_isBlockSwitched && isBlockSwitched)
            {
                m_isBlockSwitched = true;
            }
            m_status = CheckNodeStatus.Ready;
        }

        public void SetInProgress()
        {
            m_status = CheckNodeStatus.InProgress;
        }

        public void SetEnd()
        {
            m_isBlockSwitched = false;
            m_status = CheckNodeStatus.End;
        }

        public CheckNode(CheckTag tag)
        {
            Tag = tag;
            // The constructor reuses SetEnd, so a new node starts in End with the flag cleared.
            SetEnd();
        }
    }
}

/*
 * Keeps a "new" marker on its GameObject in step with the new-mask state for one type (Normal) or
 * for any of several types (Multi). State is read from GameUIManager at Start and again when the
 * app resumes from pause. Between those reads it is updated from RefreshNewMaskHandler events.
 * Every change goes through SetNewMask, which calls GameUtility.AddNewMask only when the visible
 * state actually flips.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    public class NewMaskItem : MonoBehaviour
    {
        public NewMaskItemType m_Type;
        public NewMaskType m_SignType;
        public List<NewMaskType> m_MultiType = new List<NewMaskType>();
        /// <summary>
        /// Last state passed to AddNewMask; starting false means an initial false result adds
        /// nothing.
        /// </summary>
        bool m_NowHadNewMask = false;
        // Use this for initialization
        void Start()
        {
            // Reads the current state before subscribing, so the marker is correct even if no
            // event arrives.
            RefreshNewMask();
            RegistEvent();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

        void OnApplicationPause(bool paused)
        {
            // Only on resume: events raised while paused may have been missed, so the state is
            // read again.
            if (paused == false)
            {
                RefreshNewMask();
            }
        }

        void RegistEvent()
        {
            Singleton<EventSystem>.Instance.RefreshNewMaskHandler += RefreshNewMaskEvent;
        }

        void UnRegistEvent()
        {
            // The instance is checked first because OnDestroy can run while singletons are already
            // being torn down.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshNewMaskHandler -= RefreshNewMaskEvent;
            }
        }

        void RefreshNewMask()
        {
            // Stays false for any m_Type other than Normal or Multi, so such items never show a
            // marker.
            bool show = false;
            if (m_Type == NewMaskItemType.Normal)
            {
                show = Singleton<GameUIManager>.Instance.GetIsNewMask(m_SignType);
            }
            else if (m_Type == NewMaskItemType.Multi)
            {
                // Any single type being new is enough; the loop stops at the first hit.
                for (int i = 0; i < m_MultiType.Count; i++)
                {
                    if (Singleton<GameUIManager>.Instance.GetIsNewMask(m_MultiType[i]) == true)
                    {
                        show = true;
                        break;
                    }
                }
            }
            SetNewMask(show);
        }
        void RefreshNewMaskEvent(object obj, RefreshNewMaskArg arg)
        {
            if (m_Type == NewMaskItemType.Normal)
            {
                if (m_SignType == arg.type)
                {
                    // For Normal items the event value is taken as-is without querying the
                    // manager.
                    SetNewMask(arg.HadNew);
                }
            }
            else if (m_Type == NewMaskItemType.Multi)
            {
                if (m_MultiType.Contains(arg.type))
                {
                    bool show = false;
                    // A true event for one member settles it, but a false one cannot hide the
                    // marker alone, because other members may still be new. For example, with
                    // types A and B where B is new, an event "A no longer new" rechecks all
                    // members and keeps the marker shown.
                    if (arg.HadNew == true)
                    {
                        show = true;
                    }
                    else
                    {
                        for (int i = 0; i < m_MultiType.Count; i++)
                        {
                            if (Singleton<GameUIManager>.Instance.GetIsNewMask(m_MultiType[i]) == true)
                            {
                                show = true;
                                break;
                            }
                        }
                    }
                    SetNewMask(show);
                }
            }
        }
        void SetNewMask(bool show)
        {
            if (m_NowHadNewMask != show)
            {
                m_NowHadNewMask = show;
                GameUtility.AddNewMask(this.gameObject, m_NowHadNewMask);
            }
        }
    }
}

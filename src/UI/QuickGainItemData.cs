/*
 * Defines the data behind each quick-gain row: a Type tag the row uses to pick its layout, and an
 * OnClick that runs a callback supplied by the owning panel. Level entries resolve a level id into
 * the list of levels to start. Call-store and divination entries carry a plain callback. The base
 * class does nothing on click and keeps Type as None.
 */
using UnityEngine;
using PelviRio.UI;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public enum QuickGainType
    {
        None,
        Level,
        CallStore,
        Divination,
    }

    public class QuickGainItemData : IDragItemData
    {
        public QuickGainType Type;
        public virtual void OnClick()
        {

        }
    }

    /// <summary>
    /// A level id resolves to the whole pool of high levels for a High level, or to just itself for
    /// a Normal level. A missing id or any other level type leaves the list empty, and
    /// QuickGainPanel drops such entries.
    /// </summary>
    public class Level_QuickGainItemData : QuickGainItemData
    {
        Callback<List<int>> m_CallBack;
        List<int> m_Level = new List<int>();
        public List<int> Level
        {
            get { return m_Level; }
        }
        public Level_QuickGainItemData(int levelid, Callback<List<int>> callback)
        {
            LevelData leveldata = LevelDataManager.Instance.GetData(levelid);
            if (leveldata != null)
            {
                if (leveldata.LevelType == LevelType.High)
                {
                    m_Level.AddRange(LevelDataManager.Instance.GetAllHighLevelByPool(leveldata.LevelPool));
                }
                else if (leveldata.LevelType == LevelType.Normal)
                {
                    m_Level.Add(levelid);
                }
            }
           
            m_CallBack = callback;
            Type = QuickGainType.Level;
        }

        public override void OnClick()
        {
            if (m_CallBack != null)
            {
                // Passes the whole resolved list, so a pool entry starts with all of its levels.
                m_CallBack.Invoke(m_Level);
            }
        }
    }

    public class CallStore_QuickGainItemData : QuickGainItemData
    {
        Callback m_CallBack;
        public CallStore_QuickGainItemData(Callback callback)
        {
            m_CallBack = callback;
            Type = QuickGainType.CallStore;
        }
        public override void OnClick()
        {
            if (m_CallBack != null)
            {
                m_CallBack.Invoke();
            }
        }
    }

    public class Divination_QuickGainItemData : QuickGainItemData
    {
        Callback m_CallBack;
        public Divination_QuickGainItemData(Callback callback)
        {
            m_CallBack = callback;
            Type = QuickGainType.Divination;
        }
        public override void OnClick()
        {
            if (m_CallBack != null)
            {
                m_CallBack.Invoke();
            }
        }
    }
}

/*
 * Debug panel that shows device run time, device start time, current time and whether server time
 * was received. Its buttons shift the debug time offset, grant items, currencies and energy, pass
 * every level and unlock blocks for the hero. InitPanel must run first to fill the labels and show
 * the panel, and RefreshTime runs again after each time change.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex.UI;
using Garvibex;
using PelviRio;
using UnityEngine.UI;
using System;

public class DEBUGPanel : UIPanelBase {
    public InputField m_TimeInput;
    public Text m_RunTime;
    public Text m_StartTime;
    public Text m_NowTime;
    public Text m_NetTime;

    public Text m_SocialId;

    public InputField m_ItemIdInput;

    public void InitPanel()
    {
        RefreshTime();
        m_SocialId.text = string.Format("type:{0},Id:{1}", UserDataManager.Instance.UserInfoData.Socialtype.ToString(),UserDataManager.Instance.UserInfoData.SocialUDID);
        ShowPanel(UIPanelType.None, true, true);
    }

    private void RefreshTime()
    {
        double runtime = TimeManager.Instance.GetDeviceRunTime();
        // Runtime is truncated to whole seconds, and hours come from Math.Round of TotalHours, so
        // 4000 seconds shows as 1:6:40.
        TimeSpan span = new TimeSpan(0, 0, (int)runtime);
        m_RunTime.text = string.Format("系统运行时间:{0}:{1}:{2}   Sec:{3}", Math.Round(span.TotalHours), span.Minutes, span.Seconds, runtime);


        // The stored start timestamp string is shown raw next to the DateTime that TimeManager
        // parses from it.
        string startTime = UserDataManager.Instance.UserInfoData.GetDeviceStartTime();
        DateTime time = TimeManager.Instance.GetTime(startTime);
        m_StartTime.text = string.Format("系统开机时间{0}    TimeStamp:{1}", time, startTime);
        m_NowTime.text = TimeManager.Instance.GetTimeNow().ToString();

        if (TimeManager.Instance.HadServerTime())
        {
            m_NetTime.text = "已获取到网络时间";

        }
        else
        {
            m_NetTime.text = "未获取到网络时间";
        }
    }

    public void ChangeSystemTime()
    {
        if (!string.IsNullOrEmpty(m_TimeInput.text))
        {
            try
            {
                // The entered integer adds to DebugTime cumulatively, so entering 5 twice shifts
                // it by 10; text that int.Parse rejects ends in the error message.
                int change = int.Parse(m_TimeInput.text);
                TimeManager.Instance.DebugTime += change;
                RefreshTime();
            }
            catch (Exception)
            {

                GameUIManager.Instance.ShowMessage("输入错误!");
            }
        }
    }

    public void GetItem()
    {
        if (!string.IsNullOrEmpty(m_ItemIdInput.text))
        {
            // Accepts "id" for a single item or "id|count", so "1001|5" adds five; input with more
            // than one separator adds nothing.
            string[] id = m_ItemIdInput.text.Split('|');
            if (id.Length == 1)
            {
                int itemid = int.Parse(id[0]);
                UserDataManager.Instance.AddItem(itemid, 1);
            }
            else if (id.Length == 2)
            {
                int itemid = int.Parse(id[0]);
                int itemcount = int.Parse(id[1]);
                UserDataManager.Instance.AddItem(itemid, itemcount);
            }
        }
    }

    public void GetAllItem()
    {
        // Adds one of every item in the item table.
        List<ItemData> items = ItemDataManager.Instance.GetAllData();
        for (int i = 0; i < items.Count; i++)
        {
            UserDataManager.Instance.AddItem(items[i].Id, 1);
        }
    }

    public void AddCash()
    {
        UserDataManager.Instance.AddCash(10000,true,true);
    }

    public void AddCoin()
    {        
        UserDataManager.Instance.AddCoin(10000,true,true);
    }

    public void AddEnergy()
    {
        UserDataManager.Instance.AddEnergy(100,true,true);
    }

    public void AddDiCash()
    {
        UserDataManager.Instance.AddDivCash(10000,true,true);
    }

    public void PassAllLevel()
    {
        UserDataManager.Instance.UserLevelData.PassAllLevel();
    }

    public void AndroidBackButton()
    {
        PlatFormManager.Instance.OnAndroidReturnButtonClick();
    }

    public void SixBlockTypeButton()
    {
        UserDataManager.Instance.UserCharacterData.HeroGetAllBlock();
    }
}

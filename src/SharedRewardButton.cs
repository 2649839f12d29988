/*
 * Share button that shows the pending share reward and, on click, sets the platform's
 * TryGetSharedReward flag. A share-success event marks the reward as taken and hides it. Init sets
 * up the display, PanelExit clears the flag, and the event subscription lasts from Start to
 * OnDestroy.
 */
using UnityEngine;
using Garvibex.UI;
using Garvibex;
using PelviRio;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class SharedRewardButton : MonoBehaviour {
    public SharedRewardObj m_RewardObj;
    public Button m_SharedButton;
    private bool m_HadGetReward = false;
    void Start()
    {
        m_SharedButton.onClick.AddListener(OnClick);
        RegistEvent();
    }

    void OnDestroy()
    {
        UnRegistEvent();
    }

    #region 事件
    private void RegistEvent()
    {
        EventSystem.Instance.SharedSuccessHandler += SharedSuccessEvent;
    }

    private void UnRegistEvent()
    {
        if (EventSystem.Instance != null)
        {
            EventSystem.Instance.SharedSuccessHandler -= SharedSuccessEvent;
        }
    }
    #endregion

    public void Init()
    {
        int canGetReward = UserDataManager.Instance.UserInfoData.CanGetSharedReward();
        // A count of zero or less hides the reward badge; a positive count also re-allows the
        // click after an earlier success.
        if (canGetReward > 0)
        {
            m_HadGetReward = false;
            m_RewardObj.gameObject.SetActive(true);
            m_RewardObj.Init(canGetReward);
        }
        else
        {
            m_RewardObj.gameObject.SetActive(false);
        }
    }

    private void SharedSuccessEvent(object obj, EventArgs arg)
    {
        m_HadGetReward = true;
        m_RewardObj.gameObject.SetActive(false);
    }

    private void OnClick()
    {
        // After a share success, clicks set no flag until Init or PanelExit resets m_HadGetReward.
        if (!m_HadGetReward)
        {
            PlatFormManager.Instance.TryGetSharedReward = true;
        }
    }

    public void PanelExit()
    {
        PlatFormManager.Instance.TryGetSharedReward = false;
        m_HadGetReward = false;
    }
}

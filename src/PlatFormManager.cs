using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// The bridge to the platform's SDKs (sign-in, payment, sharing, reports). This build runs on
    /// no platform with an SDK: sign-in never logs anyone in, a purchase is never paid, a share goes
    /// to WeChat's stand-in, and nothing is sent anywhere.
    /// </summary>
    public class PlatFormManager : Singleton<PlatFormManager>
    {
        #region FIELDS

        private SocialType m_ChannelType = SocialType.None;
        private bool m_SocialSDKInitOk = false;
        private bool m_IsSDKButtonHide = false;
        private bool m_TryGetSharedReward = false;
        private string m_CheckreceiptProduct = string.Empty;
        //订单号 -> 商品名
        private Dictionary<string, string> m_ChargeOrderDic = new Dictionary<string, string>();

        #endregion

        #region PROPERTY

        /// <summary>
        /// Set while a share is made for its reward.
        /// </summary>
        public bool TryGetSharedReward
        {
            get { return m_TryGetSharedReward; }
            set { m_TryGetSharedReward = value; }
        }

        /// <summary>
        /// The product of the payment in progress.
        /// </summary>
        public string CheckreceiptProduct
        {
            get { return m_CheckreceiptProduct; }
            set { m_CheckreceiptProduct = value ?? string.Empty; }
        }

        /// <summary>
        /// Orders started and not yet confirmed: order id to product name.
        /// </summary>
        public Dictionary<string, string> ChargeOrderDic
        {
            get { return m_ChargeOrderDic; }
        }

        #endregion

        #region Init

        public void InitBugly()
        {
            GameDebug.Log("PlatFormManager: no crash report on this platform");
        }

        public void Init()
        {
            m_ChannelType = SocialType.None;
            m_ChargeOrderDic.Clear();
            m_CheckreceiptProduct = string.Empty;
        }

        /// <summary>
        /// There is no social SDK here, so its start reports failure.
        /// </summary>
        public void InitSocialSDK()
        {
            SocialSDKInitCallBack(false);
        }

        public void SocialSDKInitCallBack(bool success)
        {
            m_SocialSDKInitOk = success;
            GameDebug.Log("PlatFormManager: social SDK init " + (success ? "ok" : "unavailable"));
        }

        #endregion

        #region Channel

        public int GetChannelType()
        {
            return (int)m_ChannelType;
        }

        public string GetChannelTypeString()
        {
            return m_ChannelType.ToString();
        }

        public string GetSDKExtra()
        {
            return string.Empty;
        }

        /// <summary>
        /// The Android activity object; none off Android.
        /// </summary>
        public AndroidJavaObject GetAndroidJavaObject()
        {
            return null;
        }

        #endregion

        #region Social

        /// <summary>
        /// Sign-in is not available: the player is told and stays logged out.
        /// </summary>
        public void SocialSDKLogin()
        {
            GameDebug.Log("PlatFormManager: social login unavailable");
            Singleton<UI.GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
        }

        /// <summary>
        /// Forgets the social account on this device.
        /// </summary>
        public void SocialSDKLogOut()
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            info.Socialtype = SocialType.None;
            info.SocialUDID = string.Empty;
            info.SocialPortrait = null;
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
        }

        /// <summary>
        /// Asks the SDK to log out; nobody is logged in here.
        /// </summary>
        public void SocialSDKCallLogOut()
        {
            GameDebug.Log("PlatFormManager: social logout");
        }

        /// <summary>
        /// No social SDK, so no friends to fetch from it.
        /// </summary>
        public void FetchSocialFriends()
        {
            GameDebug.Log("PlatFormManager: no social friends");
        }

        /// <summary>
        /// The server's answer about the social account's saved game: with one there the player
        /// chooses which game to keep, else the usual sync decides (and uploads this one).
        /// </summary>
        public void FetchSocialProgressCallBack(FetchSocialProgressCmd cmd)
        {
            Singleton<UI.GameUIManager>.Instance.ScreenLoading(false, 0);
            if (cmd.code == CmdCode.RespondSuccess && cmd.RespondCode == 1)
            {
                Singleton<UI.GameUIManager>.Instance.OpenSyncSocialPanel(cmd.ServerProgress, cmd.ServerCoin, cmd.ServerCash);
            }
            else
            {
                Singleton<UserDataManager>.Instance.TrySyncData();
            }
        }

        public void ReportRoleInfo()
        {
        }

        public void ReportLevelChange()
        {
        }

        /// <summary>
        /// WeChat answers the share a frame later, after the tap has armed its reward.
        /// </summary>
        public void ShareImgToWeChatMoments(string path)
        {
            WeChatShare.ShareImageToMoments(path, SharedCallBack);
        }

        private void SharedCallBack(bool success)
        {
            if (success)
            {
                Singleton<UI.GameUIManager>.Instance.ShowMessage(StringType.Shared_Success);
                if (m_TryGetSharedReward)
                {
                    UserItemData reward = Singleton<UserDataManager>.Instance.UserInfoData.GetSharedReward();
                    if (reward != null)
                    {
                        Singleton<UI.GameUIManager>.Instance.OpenGetRewardForSharedReward(reward);
                    }
                    EventSystem.Instance.FireSharedSuccessEvent(this, EventArgs.Empty);
                }
            }
            else
            {
                Singleton<UI.GameUIManager>.Instance.ShowMessage(StringType.Shared_Fail);
            }
            m_TryGetSharedReward = false;
        }

        public void MoreGameButtonClick()
        {
            GameDebug.Log("PlatFormManager: more games unavailable");
        }

        public void OnOpenAppWithUrl(string url)
        {
            GameDebug.Log("PlatFormManager: opened with url " + url);
        }

        public void HideSDKButton(bool hide)
        {
            m_IsSDKButtonHide = hide;
        }

        /// <summary>
        /// The back key asks whether to leave the game.
        /// </summary>
        public void OnAndroidReturnButtonClick()
        {
            Singleton<UI.GameUIManager>.Instance.OpenExitGameConBox(GameUtility.GetString(StringType.AndroidReturn_ExitWorld), Application.Quit);
        }

        #endregion

        #region Billing

        /// <summary>
        /// No payment is possible here: the purchase is answered as not paid.
        /// </summary>
        public void StartBuySomething(string productName)
        {
            GameDebug.Log("PlatFormManager: purchase not paid, " + productName);
            m_CheckreceiptProduct = string.Empty;
            Singleton<UI.GameUIManager>.Instance.ShowMessage("支付失败");
        }

        /// <summary>
        /// A payment the platform confirmed: a coin pack goes through the store's success flow,
        /// any other product is the one-off offer.
        /// </summary>
        public void BuySomethingSuccessCallBack(string product)
        {
            StoreCoinData data = StoreCoinDataManager.Instance.GetDataByProductName(product);
            if (data != null)
            {
                Singleton<UI.GameUIManager>.Instance.OpenStoreBuySuccess(data);
            }
            else
            {
                Singleton<UserDataManager>.Instance.UserCurrencyData.OneRMBHadBuy();
            }
            m_CheckreceiptProduct = string.Empty;
        }

        #endregion
    }
}

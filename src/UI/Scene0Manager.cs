/*
 * Drives the title scene: one-time asset and GameManager bootstrap, the loading bar, and the
 * animated login/start buttons. Start waits 1.3 seconds, initializes AssetManager and GameManager
 * unless the shared HadInitGameManager flag shows an earlier pass already did, and then subscribes
 * to the login and logout events. Update polls the managers each frame. It shows download progress
 * while updating and rotating tips while GameManager initializes, then shows the UI once InitOk is
 * set. A URL stored by OnOpenAppWithUrl is held until then and forwarded at that moment. Login
 * events swap which pair of buttons pops in; the start button loads either the demo battle or the
 * world map.
 */
using UnityEngine;
using Garvibex.UI;
using PelviRio;
using Garvibex;
using System;
using System.Resources;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Garvibex.UI
{
    public class Scene0Manager : MonoBehaviour
    {
        /// <summary>
        /// Set once the UI has been shown, so Update's init block stops running.
        /// </summary>
        private bool m_Init = false;
        public GameObject m_UI = null;
        public GameObject m_NoLoginButtonObj;
        public Animator m_StartGameButton = null;
        public Transform m_ChangeAccButton = null;
        public Animator m_SocialLoginButton = null;
        public Transform m_GuestLoginButton = null;
        public Animator m_WebChatLoginButton = null;
        public Animator m_QQLoginButton = null;
        public GameObject m_MoreGameButton = null;
        public Text m_SocialLoginButtonText = null;
        /// <summary>
        /// Duration of each button's pop-in tween in ShowStartGameButton. It also sets when the
        /// second button starts.
        /// </summary>
        public float m_ButtonDoScaleTime = 0.5f;
        public CDKEYPanel m_CDKEYObj = null;
        public Slider m_Slider = null;
        public Text m_SliderText = null;
        public GameObject DEBUGPanel;
        public GameObject LOGPanel;
        /// <summary>
        /// Pool of tips shown while GameManager initializes; an empty list yields empty tip text.
        /// </summary>
        public List<string> Scene0LoadingTip = new List<string>();
        private bool m_IsInLogining = false;
        /// <summary>
        /// Remaining progress before the next tip change. It starts at 0, so the first init frame
        /// shows a tip at once.
        /// </summary>
        private float m_LoadingStep = 0f;
        private float m_LastProgress = 0f;

        /// <summary>
        /// URL handed in by OnOpenAppWithUrl. It is forwarded to PlatFormManager only after
        /// initialization completes.
        /// </summary>
        private string m_OnOpenWithUrl = string.Empty;

        void Start()
        {
            // The flag lives on the AssetManager singleton, so returning to this scene skips
            // re-initialization. The event subscription still happens on every Start.
            Singleton<UnityTimer>.Instance.StartTimer(1.3f, () =>
             {
                 if (!Singleton<AssetManager>.Instance.HadInitGameManager)
                 {
                     DEBUGPanel.SetActive(false);
                     LOGPanel.SetActive(false);
                     Singleton<AssetManager>.Instance.Init();
                     GameObject gameobj = Singleton<AssetManager>.Instance.LoadInstance("GameManager");
                     if (gameobj != null)
                     {
                         m_Slider.gameObject.SetActive(true);
                         Singleton<GameManager>.Instance.Init();
                         Singleton<AssetManager>.Instance.HadInitGameManager = true;
                     }
                 }
                 RegisterEvent();
             });
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        private void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.SocialLoginSuccessHandler += SocialLoginSuccess;
            Singleton<EventSystem>.Instance.SocialLoginOutHandler += SocialLogOutSuccess;
        }

        private void UnRegisterEvent()
        {
            // Checks the event system instance for null before unsubscribing.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.SocialLoginSuccessHandler -= SocialLoginSuccess;
                Singleton<EventSystem>.Instance.SocialLoginOutHandler -= SocialLogOutSuccess;
            }
        }

        void Update()
        {
            // Three phases in priority order: update download, then GameManager init, then
            // completion.
            if (!m_Init && Singleton<AssetManager>.Instance.HadInitGameManager)
            {
                if (Singleton<UpdateManager>.Instance.IsStartUpdate)
                {
                    int curSize = Singleton<UpdateManager>.Instance.HadDownLoadSize;
                    int totalSize = Singleton<UpdateManager>.Instance.TotleUpdateSize;
                    m_SliderText.text = string.Format("{0}KB/{1}KB", curSize, totalSize);
                    // Shows the download fraction, e.g. 256 of 1024 KB gives 0.25.
                    m_Slider.value = (float)curSize / (float)totalSize;
                }
                else if (!Singleton<GameManager>.Instance.InitOk)
                {
                    // Counts down by how far InitProgress advanced since last frame; a new tip
                    // appears each time the total advance reaches 2. E.g. step 2, progress moving
                    // from 1 to 3.5 leaves -0.5, so the tip changes and the step resets to 2.
                    m_LoadingStep -= Singleton<GameManager>.Instance.InitProgress - m_LastProgress;
                    m_LastProgress = Singleton<GameManager>.Instance.InitProgress;
                    if (m_LoadingStep <= 0)
                    {
                        m_LoadingStep = 2f;
                        m_SliderText.text = GetLoadingTip();
                    }
                    // The slider shows one tenth of InitProgress, e.g. progress 5 gives 0.5.
                    m_Slider.value = Singleton<GameManager>.Instance.InitProgress * 0.1f;
                }
                else
                {
                    if (Singleton<GameManager>.Instance.InitOk)
                    {
                        m_Slider.gameObject.SetActive(false);
                        ShowUI();
                        m_Init = true;
                        if (!string.IsNullOrEmpty(m_OnOpenWithUrl))
                        {
                            Singleton<PlatFormManager>.Instance.OnOpenAppWithUrl(m_OnOpenWithUrl);
                        }
                    }
                }
            }
        }

        private string GetLoadingTip()
        {
            string tip = string.Empty;
            if (Scene0LoadingTip.Count > 0)
            {
                int index = MathUtility.GetIntRandom(Scene0LoadingTip.Count, 0);
                tip = Scene0LoadingTip[index];
            }

            return tip;
        }

        public void ShowUI()
        {
            ShowMainUI();
            // The more-game button is visible only when the channel type equals
            // YISDK_OFFLINE_AIYOUXI.
            bool ismingame = (Singleton<PlatFormManager>.Instance.GetChannelType() == (int)SocialType.YISDK_OFFLINE_AIYOUXI);
            m_MoreGameButton.SetActive(ismingame);
        }

        private void ShowCDKeyUI()
        {
            // Subscribes the result handler before opening the key panel. Each call adds another
            // subscription.
            Singleton<EventSystem>.Instance.CheckCDKEYHandler += CheckCDKEYhandler;
            m_CDKEYObj.ShowPanel(UIPanelType.None, true, true);
        }

        private void ShowMainUI()
        {
            ShowNoLoginButton();
        }

        private void CheckCDKEYhandler(object obj, CheckCDKEYArg arg)
        {
            // Fail and ServerError share the invalid-key message. Success records the key through
            // GetCDKEY, closes the panel and re-shows the UI. Codes without a case pass an empty
            // message.
            CheckCDKEYCode code = (CheckCDKEYCode)arg.code;
            string message = string.Empty;
            switch (code)
            {
                case CheckCDKEYCode.Fail:
                case CheckCDKEYCode.ServerError:
                    message = "无效的激活码!";
                    break;
                case CheckCDKEYCode.LinkServerError:
                    message = "连接服务器失败!请确保您的网络通畅后重试.";
                    break;
                case CheckCDKEYCode.Success:
                    message = "游戏激活成功";
                    Singleton<UserDataManager>.Instance.UserInfoData.GetCDKEY();
                    m_CDKEYObj.ClosePanel();
                    ShowUI();
                    break;
                default:
                    break;
            }
            Singleton<GameUIManager>.Instance.ShowMessage(message);
        }

        private void ShowSocialLoginUI()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
            else
            {
                // SDK login is requested only while m_IsInLogining is false.
                if (!m_IsInLogining)
                {
                    Singleton<PlatFormManager>.Instance.SocialSDKLogin();
                }
            }
        }

        private void ShowStartGameButton(bool isshow)
        {
            // Disables all four animators and scales all six buttons to zero first, so only the
            // chosen pair becomes visible. The WeChat and QQ buttons stay hidden.
            m_StartGameButton.enabled = false;
            m_SocialLoginButton.enabled = false;
            m_WebChatLoginButton.enabled = false;
            m_QQLoginButton.enabled = false;
            m_StartGameButton.transform.localScale = Vector3.zero;
            m_ChangeAccButton.localScale = Vector3.zero;
            m_SocialLoginButton.transform.localScale = Vector3.zero;
            m_GuestLoginButton.localScale = Vector3.zero;
            m_WebChatLoginButton.transform.localScale = Vector3.zero;
            m_QQLoginButton.transform.localScale = Vector3.zero;

            Transform oneButton = null;
            Transform twoButton = null;
            // Logged in shows start game plus change account; logged out shows social login plus
            // guest.
            if (isshow)
            {
                oneButton = m_StartGameButton.transform;
                twoButton = m_ChangeAccButton;
            }
            else
            {
                oneButton = m_SocialLoginButton.transform;
                twoButton = m_GuestLoginButton;
            }

            // Sequence one button and two button
            Sequence seq_one = DOTween.Sequence();
            // Each button's Animator is enabled only after its scale tween completes.
            seq_one.Insert(0f, oneButton.DOScale(1.0f, m_ButtonDoScaleTime).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                Animator oneanimator = oneButton.GetComponent<Animator>();
                if (oneanimator != null)
                {
                    oneanimator.enabled = true;
                }
            }));
            // The second button starts at 60% of the first's duration, e.g. 0.3s of a 0.5s tween,
            // so the sequence ends at 0.8s.
            seq_one.Insert(m_ButtonDoScaleTime * 0.6f, twoButton.DOScale(1.0f, m_ButtonDoScaleTime).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                Animator twoanimator = twoButton.GetComponent<Animator>();
                if (twoanimator != null)
                {
                    twoanimator.enabled = true;
                }
            }));

            seq_one.Play();
        }

        private void ShowNoLoginButton()
        {
            m_NoLoginButtonObj.SetActive(true);
            m_NoLoginButtonObj.transform.localScale = Vector3.zero;

            // Pops the no-login group in over a fixed 0.5s, then enables the first Animator found
            // among its children.
            m_NoLoginButtonObj.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                Animator oneanimator = m_NoLoginButtonObj.GetComponentInChildren<Animator>();
                if (oneanimator != null)
                {
                    oneanimator.enabled = true;
                }
            });
        }

        private void SocialLoginSuccess(object obj, EventArgs arg)
        {
            ShowStartGameButton(true);
        }

        private void SocialLogOutSuccess(object obj, EventArgs arg)
        {
            ShowStartGameButton(false);
        }

        public void SocialLoginButtonClick()
        {
            ShowSocialLoginUI();
        }

        public void GuestLoginButtonClick()
        {
            StartGameButtonClick();
        }

        /// <summary>
        /// A first-time player goes straight to the Battle level with the demo level, but only if
        /// that level's data exists; otherwise the World level loads.
        /// </summary>
        public void StartGameButtonClick()
        {
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_GameStart);
            LevelData data = LevelDataManager.Instance.GetData(GameUtility.DemoLevelID);
            if (Singleton<UserDataManager>.Instance.IsPlayerFirstInGame && data != null)
            {
                Singleton<GameManager>.Instance.CurrentLevel = GameUtility.DemoLevelID;
                Singleton<GameAnalysisManager>.Instance.SendFirstStartLoading();
                LevelManager.Instance.LoadLevel(Level.Battle, null);
            }
            else
            {
                LevelManager.Instance.LoadLevel(Level.World, null);
            }
        }

        /// <summary>
        /// Calls both PlatFormManager logout methods, in this order. The button swap back happens
        /// in SocialLogOutSuccess if SocialLoginOutHandler is raised.
        /// </summary>
        public void ChangeAccButtonClick()
        {
            Singleton<PlatFormManager>.Instance.SocialSDKCallLogOut();
            Singleton<PlatFormManager>.Instance.SocialSDKLogOut();
        }

        public void OnOpenAppWithUrl(string url)
        {
            m_OnOpenWithUrl = url;
        }

        public void MoreGameButtonClick()
        {
            Singleton<PlatFormManager>.Instance.MoreGameButtonClick();
        }
    }
}

/*
 * Fills the settings panel with the player's name, portrait and account id, and the on/off state
 * of music, sound effects and push messages. It also routes each settings button to a sub-panel, a
 * toggle or a message. InitPanel does the first fill and shows the panel. Each toggle handler
 * changes its setting through AudioManager or UserInfoData, then calls RefreshMusicAndAudio, which
 * rebuilds every label and cross image from UserInfoData. RefreshName and RefreshPortrait are
 * public and can be rerun alone after a name or portrait change.
 */
using PelviRio;
using UnityEngine.UI;
namespace Garvibex.UI
{
    public class SettingPanel : UIPanelBase
    {
        public Image m_Portrait;
        public Text m_NameText;
        public Text m_UDIDText;
        public CodeExChangePanel m_CodePanel;
        public ChangePortraitPanel m_PortraitPanel;
        public ChangeNamePanel m_ChangeNamePanel;
        public GameInfoPanel m_GameInfoPanel;
        public Image m_MusicCloseImage;
        public Image m_AudioCloseImage;
        public Image m_AppPushCloseImage;
        public Text m_MusicText;
        public Text m_AudioText;
        public Text m_AppPushText;

        public void InitPanel()
        {
            RefreshName();
            RefreshPortrait();
            // Without a UDID, the account text is left as it was.
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                m_UDIDText.text = string.Format("游戏账号:{0}",Singleton<UserDataManager>.Instance.UserInfoData.UDID);
            RefreshMusicAndAudio();
            ShowPanel(UIPanelType.SettingPanel, true, true);
        }

        private void RefreshMusicAndAudio()
        {
            // Each cross image is enabled exactly when its setting is off, so the icon and the
            // label are driven by the same flag.
            m_MusicText.text = Singleton<UserDataManager>.Instance.UserInfoData.IsMusicOpen ? "音乐开启" : "音乐关闭";
            m_AudioText.text = Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen ? "音效开启" : "音效关闭";
            m_AppPushText.text = Singleton<UserDataManager>.Instance.UserInfoData.IsAppPushOpen ? "推送消息" : "关闭消息";
            m_MusicCloseImage.enabled = !Singleton<UserDataManager>.Instance.UserInfoData.IsMusicOpen;
            m_AudioCloseImage.enabled = !Singleton<UserDataManager>.Instance.UserInfoData.IsAudioOpen;
            m_AppPushCloseImage.enabled = !Singleton<UserDataManager>.Instance.UserInfoData.IsAppPushOpen;
        }

        public void RefreshName()
        {
            m_NameText.text = Singleton<UserDataManager>.Instance.UserInfoData.Name;
        }
        public void RefreshPortrait()
        {
            // A social portrait, when present, takes precedence over the built-in portrait chosen
            // by IconIndex.
            if(Singleton<UserDataManager>.Instance.UserInfoData.SocialPortrait!=null)
            {
                m_Portrait.sprite = Singleton<UserDataManager>.Instance.UserInfoData.SocialPortrait;
            }
            else
                m_Portrait.sprite = SpriteUtility.GetPortrait((int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex);
        }
        public void OnChangeNameButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The name panel is filled before it is shown.
            m_ChangeNamePanel.InitPanel();
            m_ChangeNamePanel.ShowPanel(UIPanelType.ChangeNamePanel, true, true);
        }
        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }

        public void OnCodeChangeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CodePanel.InitPanel();
        }
        public void OnChangePortraitClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Portrait changes are refused with a tip while a social portrait is set, which
            // matches the precedence used in RefreshPortrait.
            if(Singleton<UserDataManager>.Instance.UserInfoData.SocialPortrait!=null)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.MSDK_ChangePortraitTip);
            }else
            {
                m_PortraitPanel.Init();
                m_PortraitPanel.ShowPanel(UIPanelType.PortraitPanel, true, true);
            }
          
        }

        public void OnMusicButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The current state is read from AudioManager, while the labels afterwards are redrawn
            // from UserInfoData.
            if (Singleton<AudioManager>.Instance.IsMusicOpen)
                Singleton<AudioManager>.Instance.PauseBackgroundMusic();
            else if (!Singleton<AudioManager>.Instance.IsMusicOpen)
                Singleton<AudioManager>.Instance.Resume();
            RefreshMusicAndAudio();
        }
        public void OnAudioButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<AudioManager>.Instance.IsAudioOpen)
                Singleton<AudioManager>.Instance.CloseAudio();
            else if (!Singleton<AudioManager>.Instance.IsAudioOpen)
                Singleton<AudioManager>.Instance.OpenAudio();
            RefreshMusicAndAudio();
        }
        public void OnAppButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Push messages are flipped directly on UserInfoData, with no AudioManager call.
            Singleton<UserDataManager>.Instance.UserInfoData.IsAppPushOpen = !Singleton<UserDataManager>.Instance.UserInfoData.IsAppPushOpen;
            RefreshMusicAndAudio();
        }
      

        public void OnSecButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_GameInfoPanel.InitPanel();
        }
        public void OnCusSerButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.ShowMessage(StringType.Setting_CusSerTip);
        }
        public void OnGameNoticeButtonClick()
        {
           // If no notice is returned, a tip is shown instead of the notice panel.
           UserNoticeData data= Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetGameNotice(true);
            if(data!=null)
            {
                Singleton<GameUIManager>.Instance.OpenGameNoticePanel(data);
            }else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.GameNotice_NoNoticeTip);
            }
        }
    }
}

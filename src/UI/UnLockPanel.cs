/*
 * Offers three ways to unlock the level held in TryUnLockLevel: three recorded friend helpers,
 * paying its coin price, or owning its required star count. InitPanel fills the friend icons,
 * price and star slider and stores whether the friend and star routes are open. The click handlers
 * rely on those stored flags. The coin handler instead checks the live balance. Each successful
 * route calls UnLockLevel and closes the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class UnLockPanel : UIPanelBase
    {
		public List<Image> m_FriendIcon;
		public Text m_FriendButtonText;
		public Text m_NeedCoin;
		public Slider m_StarSilder;
		public Text m_SilderText;
		public Text m_StarButtonText;

		/// <summary>
		/// Set by InitPanel and read by the click handlers. If the level lookup returns null, they
		/// keep their values from the previous showing.
		/// </summary>
		bool m_FriendCanUnLock=false;
		bool m_StarCanUnLock=false;
		int m_NeedCoinValue;

		public void InitPanel(){
            
			UnLockLevelData data= UnLockLevelDataManager.Instance.GetData (Singleton<UserDataManager>.Instance.UserLevelData.TryUnLockLevel);
			if (data != null) {
                #region Friend
                List<int> friends = Singleton<UserDataManager>.Instance.UserLevelData.GetUnLockFriend(data.Id);
                // Three or more recorded helpers switch the friend button from its invite label to
                // its unlock label.
                if (friends.Count >= 3) {
					m_FriendCanUnLock = true;
					m_FriendButtonText.text = "解锁";
				} else {
					m_FriendCanUnLock = false;
					m_FriendButtonText.text = "邀请";
				}
				// Icon slots beyond the helper count are hidden, and helpers beyond the number of
				// slots are not shown.
				for (int i = 0; i < m_FriendIcon.Count; i++) {
					bool friend_state = i < friends.Count ? true : false;
					m_FriendIcon [i].enabled = friend_state;
                    if (friend_state)
                    {
                        m_FriendIcon[i].sprite = SpriteUtility.GetPortrait(friends[i]);
                    }
				}
                #endregion

                #region Coin
				m_NeedCoin.text = data.NeedCoin.ToString();
				m_NeedCoinValue = data.NeedCoin;
                #endregion

                #region star
				int allstar = Singleton<UserDataManager>.Instance.UserLevelData.GetALLStarCount ();
				if (allstar >= data.NeedStar) {
					m_StarCanUnLock = true;
					m_StarSilder.value = 1;
					m_StarButtonText.text = "解锁";
				} else {
					m_StarCanUnLock = false;
					// Partial progress: 12 of 30 stars sets the slider to 0.4.
					m_StarSilder.value = (float)allstar / (float)data.NeedStar;
					m_StarButtonText.text = "前往";
				}
				m_SilderText.text = string.Format ("{0}/{1}", allstar, data.NeedStar);
                #endregion
			}
			ShowPanel (UIPanelType.UnLockPanel, true, true);
		}

		public void OnFriendUnLockClick(){
            Singleton<AudioManager>.Instance.PlayButtonClick();
			if (m_FriendCanUnLock) {
				Singleton<UserDataManager> .Instance.UserLevelData.UnLockLevel ();
				ClosePanel ();
			} else {
				Singleton<GameUIManager>.Instance.OpenFriendRequestPanel (NoticeType.RequestUnLockNotice);
			}
		}

		public void OnCoinUnLockClick(){
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Uses the balance at click time, not a value cached by InitPanel.
            if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_NeedCoinValue) {
				Singleton<UserDataManager> .Instance.AddCoin (-m_NeedCoinValue);
				Singleton<UserDataManager> .Instance.UserLevelData.UnLockLevel ();
				ClosePanel ();
			} else {
				Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel ();
			}
		}

		public void OnStarUnLockClick(){
            Singleton<AudioManager>.Instance.PlayButtonClick();
			if (m_StarCanUnLock) {
				Singleton<UserDataManager> .Instance.UserLevelData.UnLockLevel ();
				ClosePanel ();
			} else {
				// Not enough stars: finds the first level in the unlock's scene that lacks three
				// stars and fires an event carrying its id, then closes.
				UnLockLevelData data = UnLockLevelDataManager.Instance.GetData (Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevelId);
				if (data != null) {
					RefreshCurrentLevelArg arg = new RefreshCurrentLevelArg();
					arg.Levelid = LevelDataManager.Instance.GetFirstNot3StarLevelInLevelScene (data.UnLockLevelScene);
					Singleton<EventSystem>.Instance.FireRefreshCurrentLevelEvent(this, arg);
				}
				ClosePanel ();
			}
		}

        public  void OnExitButtonClick()
        {
			Singleton<AudioManager>.Instance.PlayButtonClick();
			ClosePanel();
        }
    }
}

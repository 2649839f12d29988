/*
 * Shows a full-screen reveal for a newly obtained item, using a 3D avatar for characters and a
 * flat icon for anything else. The public RefreshPanel picks the path by item type, plays an open
 * animation and starts a timer. When the timer fires, it optionally slides in a conversion notice
 * and clears m_InAnim. m_InAnim is the gate that keeps OnScreenClick and ShareButtonClick inert
 * until the reveal finishes. Closing invokes the stored callback, and sharing needs the item saved
 * in m_NewItem.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using DG.Tweening;

namespace Garvibex.UI
{
    public class NewCharPanel : UIPanelBase
    {
        public AvatarRenderImage m_CharShow;
        public Image m_WeaponAndEquip;

        public RectTransform m_TextBg;

        public Text m_HadCharText;

        public Text m_ItemName;
        public Text m_ItemDes;

        public GameObject m_ShareButton;

        public Animator m_OpenAnimator;

        public SharedRewardButton m_SharedRewardButton;
        /// <summary>
        /// Stored on every refresh and invoked by OnScreenClick after the panel closes; null means
        /// nothing runs on close.
        /// </summary>
        Callback m_CloseCallBack;

        /// <summary>
        /// Kept so ShareButtonClick can build its screenshot from the item's icon and type.
        /// </summary>
        ItemData m_NewItem;
        /// <summary>
        /// Set true at the start of each public refresh and false only inside the timer callback,
        /// so clicks during the opening animation are ignored.
        /// </summary>
        bool m_InAnim = true;

        /// <summary>
        /// Character path, reached only through the public overload, which has already set m_InAnim
        /// and m_NewItem; this overload never sets m_InAnim to true itself.
        /// </summary>
        void RefreshPanel(int charid, UserItemData changeTopieceData,
            Callback closecallback = null)
        {
            GameCharacterData gamedata = new GameCharacterData(charid);
            m_CloseCallBack = closecallback;

            ShowPanelDirect(UIPanelType.NewCharPanel, false);
            m_WeaponAndEquip.enabled = false;
            m_CharShow.Init(gamedata);
            m_ItemName.text = gamedata.Data.Name;
            m_ItemDes.text = gamedata.Data.CharAtkDes;
            m_TextBg.gameObject.SetActive(false);
            m_OpenAnimator.Play("NewCharPanel_CharOpen");
            // The same delay is used on both paths; once it elapses the avatar plays its attack
            // action and input is unlocked.
            Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(25), () =>
            {
                m_CharShow.TriggerAction(Battle.CharActionType.Attack);

                // A non-null changeTopieceData means the item was converted into other items, so
                // the notice is formatted with that item's count and name.
                if (changeTopieceData != null)
                {
                    m_TextBg.gameObject.SetActive(true);
                    m_HadCharText.text = string.Format("已拥有,将为你转化为{0}个{1}",
                        changeTopieceData.Count, changeTopieceData.Data.ItemName);
                    // The notice is reset off-screen at x = -600 and then tweened to x = 0 over
                    // 0.3 s after a 0.5 s delay, with an overshoot ease.
                    m_TextBg.anchoredPosition = new Vector2(-600f, -253);
                    // Kills any tween left from a previous reveal so two slides never fight over
                    // the same position.
                    m_TextBg.DOKill();
                    m_TextBg.DOAnchorPosX(0f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
                }
                m_InAnim = false;
            });
        }

        /// <summary>
        /// Entry point for both paths; characters go to the private overload, and every other item
        /// type shows its icon sprite instead of the avatar.
        /// </summary>
        public void RefreshPanel(ItemData data, UserItemData changeTopieceData,
            Callback closecallback = null)
        {
            m_InAnim = true;
            m_NewItem = data;
            if (data.ItemType == ItemType.Character)
            {
                RefreshPanel(data.GetCharacterId(),changeTopieceData,closecallback);
                m_SharedRewardButton.Init();
            }
            else
            {
                m_CloseCallBack = closecallback;

                ShowPanelDirect(UIPanelType.NewCharPanel, false);
                // Hides the avatar render so a character from an earlier reveal does not stay
                // behind the icon.
                m_CharShow.HideRender(true);

                m_WeaponAndEquip.enabled = true;
                m_WeaponAndEquip.sprite = SpriteUtility.GetSprite(data.ItemIcon);
                m_ItemName.text = m_NewItem.ItemName;
                m_ItemDes.text = m_NewItem.ItemDes;
                m_TextBg.gameObject.SetActive(false);

                m_OpenAnimator.Play("NewCharPanel_ItemOpen");
                Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(25), () =>
                {
                    if (changeTopieceData != null)
                    {
                        m_TextBg.gameObject.SetActive(true);
                        m_HadCharText.text = string.Format("已拥有,将为你转化为{0}个{1}",
                            changeTopieceData.Count, changeTopieceData.Data.ItemName);
                        m_TextBg.anchoredPosition = new Vector2(-600f, -253);
                        m_TextBg.DOKill();
                        m_TextBg.DOAnchorPosX(0f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.5f);
                    }
                    m_InAnim = false;
                });
                m_SharedRewardButton.Init();
            }
        }

        /// <summary>
        /// Ignored while m_InAnim is true; otherwise it tears the panel down before running the
        /// close callback, so the callback sees the panel already closed.
        /// </summary>
        public void OnScreenClick()
        {
            if (m_InAnim == false)
            {
                m_SharedRewardButton.PanelExit();
                m_NewItem = null;
                m_CharShow.HideRender(true);
                ClosePanelDirect(true);
                if (m_CloseCallBack != null)
                {
                    m_CloseCallBack.Invoke();
                }
            }
        }

        public void ShareButtonClick()
        {
            if (m_InAnim == false)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                // Sharing needs a device identifier; without one, a message is shown and no
                // screenshot is taken.
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                {
                    Sprite charSprite = null;
                    // Rank stays 0 here, and only the item icon and type vary in the generated
                    // screenshot.
                    int rank = 0;

                    charSprite = SpriteUtility.GetSprite(m_NewItem.ItemIcon);
                    string path = Singleton<ScreenShotManager>.Instance.GetNewItemShot("newItemShot", charSprite, rank, m_NewItem.ItemType);
                    Singleton<PlatFormManager>.Instance.ShareImgToWeChatMoments(path);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
                }
            }
        }
    }
}

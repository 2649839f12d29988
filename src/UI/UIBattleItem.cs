/*
 * Drives one battle item button. Init reads the item's config and the user's counts, then calls
 * Reset, which sets the lock state, tip text and count badge for the current level type. A click
 * either fires a block-proper event when stock exists, or opens the buy panel when none is left.
 * UseItem takes stock from the session pool first, then the timed pool, then the saved package,
 * and RefreshCount redraws the badge afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvibex.Core;
using PelviRio;
using DG.Tweening;

namespace Garvibex.UI
{
	/// <summary>
	/// UI道具
	/// </summary>
    public class UIBattleItem : MonoBehaviour
    {
        public GameObject m_ItemObj;
        /// <summary>
        /// Must name an ItemType.BattleItem entry; otherwise Init only logs an error and leaves the
        /// usage fields unset.
        /// </summary>
        public int m_ItemId;
        public Button m_Button;
        public Text m_CountText;
        public Text m_TipText;
        public Image m_ItemImage;
        public Image m_AddImage;
        public PuzzlePanScene m_panScene;
        public GameObject m_highlight;
        public GameObject m_disable;
        public GameObject m_specialDisable;
        public GameObject m_today;
        public GameObject m_free;

        [HideInInspector]
        public int m_Count;
        [HideInInspector]
        public int m_TempCount;
        [HideInInspector]
        public bool m_isLock;

        private int m_currentUsage;
        /// <summary>
        /// The per-level use cap, taken from the proper effect's Arg.
        /// </summary>
        private int m_validUsage;
        /// <summary>
        /// Timed stock read from UserInfoData; RefreshCount and Init both reload it.
        /// </summary>
        private int m_limitTimeCount;
        private ItemData m_itemData;
        private BlockProperType m_type;
        private bool m_isHinted;

        /// <summary>
        /// Sprite names for the count badge; RefreshCount picks one by which pool it is showing, or
        /// AddBG when that pool is empty.
        /// </summary>
        private string NormalBG = "Battle_ItemCountBg";
        private string CurrentBG = "Battle_ItemCountBg_Green";
        private string LimitBG = "Battle_ItemCountBg_Yellow";
        private string AddBG = "Battle_ItemAdd";


        public bool isHinted
        {
            get
            {
                return m_isHinted;
            }
        }
        public ItemData BattleItemData
        {
            get
            {
                return m_itemData;
            }
        }
        /// <summary>
        /// m_type is set before Reset runs, because Reset decides whether to hide and lock the item
        /// by checking for AddMove.
        /// </summary>
        public void Init()
        {
            m_itemData =  ItemDataManager.Instance.GetData(m_ItemId);
            if (m_itemData != null && m_itemData.ItemType == ItemType.BattleItem)
            {
                m_currentUsage = 0;
                m_validUsage = m_itemData.GetProperEffect().Arg;
                m_limitTimeCount = Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount(m_ItemId);
                m_Count = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_ItemId);
                m_type = m_itemData.GetProperEffect().Type;
                m_isHinted = false;
                Reset();
            }
            else
            {
                Debug.LogError("Please Check , it's not a battle item ");
            }
        }

        /// <summary>
        /// Disable(false) here only clears the overlays if the item is already unlocked; a locked
        /// item keeps them until ReleaseItem clears the flag first.
        /// </summary>
        public void Reset()
        {
            m_currentUsage = 0;
            Disable(false);
            Highlight(false);
            m_TempCount = 0;
            m_isHinted = false;
            UnHint();
            RefreshCount();
            // In Wanted levels every item is locked and AddMove is also hidden. In other levels
            // only AddMove is hidden and locked, until HintAddMoveItem(true) shows it.
            if (Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.Wanted)
            {
                m_TipText.text = GameUtility.GetString(StringType.BattleItem_Unable);
                if (m_type == BlockProperType.AddMove)
                {
                    m_ItemObj.SetActive(false);
                }
                LockItem();
            }
            else
            {
                m_TipText.text = GameUtility.GetString(StringType.BattleItem_UseLimit);
                if(m_type == BlockProperType.AddMove)
                {
                    m_ItemObj.SetActive(false);
                    LockItem();
                }
                else
                {
                    ReleaseItem();
                }
            }
        }

        public void OnClick()
        {
            if(!m_isLock)
            {
                if (m_panScene.CanUseProper())
                {
                    // All three pools count. For example, package 0, session 0 and timed 2 gives
                    // 2, which is above 0, so the item is used rather than bought.
                    if (m_TempCount + m_Count + m_limitTimeCount > 0)
                    {
                        Highlight(true);
                        ItemData itemdata = ItemDataManager.Instance.GetData(m_ItemId);
                        // Highlight is already on at this point, but the event fires only while
                        // the pan scene's state machine is in state 1.
                        if (itemdata != null && itemdata.ItemType == ItemType.BattleItem && m_panScene.Fsm.CurrentStateID == 1)
                        {
                            BlockProperArg arg = new BlockProperArg();
                            arg.Proper = itemdata.GetProperEffect();
                            arg.Item = this;
                            Singleton<EventSystem>.Instance.FireBlockProperEvent(this, arg);
                        }
                    }
                    else
                    {
                        StoreItemData data = StoreItemDataManager.Instance.GetDataByItemId(m_ItemId);
                        if(data != null)
                        {
                            // CloseBuyItemPanel is passed as the callback, and it rereads the
                            // counts so a purchase shows on the badge.
                            Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, CloseBuyItemPanel, null);
                        }
                    }
                }
            }
            else if(m_isLock)
            {
                //show tip
                ShowTip();
            }
        }
       
        private void ShowTip()
        {
            // Killing the earlier fade makes every tap restart from opaque white and fade out over
            // two seconds.
            m_TipText.DOKill();
            m_TipText.color = Color.white;
            m_TipText.DOFade(0, 2);
        }

        public void Highlight(bool highlight, bool once = false)
        {
            m_highlight.SetActive(highlight);
            m_panScene.ProperHighLightPan(highlight);
        }
        /// <summary>
        /// Showing an overlay has an effect only while the item is locked, and hiding it only while
        /// unlocked. This is why LockItem and ReleaseItem set m_isLock before calling Disable. The
        /// special overlay is chosen when session or timed stock remains.
        /// </summary>
        public void Disable(bool disable)
        {
            if (disable)
            {
                if(m_isLock)
                {
                    if (m_TempCount > 0 || m_limitTimeCount > 0)
                    {
                        m_specialDisable.SetActive(true);
                    }
                    else
                    {
                        m_disable.SetActive(true);
                    }
                }
            }
            else
            {
                if(!m_isLock)
                {
                    m_specialDisable.SetActive(false);
                    m_disable.SetActive(false);
                }
            }
        }
        public void ShowTemp()
        {
            m_free.SetActive(true);
            m_today.SetActive(false);
        }
        public void ShowNormal()
        {
            m_free.SetActive(false);
            m_today.SetActive(false);
        }
        public void ShowLimit()
        {
            m_free.SetActive(false);
            m_today.SetActive(true);
        }
        private void CloseBuyItemPanel()
        {
            RefreshCount();
        }
        /// <summary>
        /// True while this level's uses are below the cap. With a cap of 3 and 3 uses made, it
        /// returns false.
        /// </summary>
        public bool CheckUsage()
        {
            return m_currentUsage >= m_validUsage ? false : true;
        }
        /// <summary>
        /// With a cap of 3 and 1 use made, this returns 2.
        /// </summary>
        public int CanUseTime()
        {
            return m_validUsage - m_currentUsage;
        }
        public void LockItem()
        {
            m_isLock = true;
            Disable(true);
        }
        public void ReleaseItem()
        {
            m_isLock = false;
            Disable(false);
        }
        /// <summary>
        /// Timed stock is spent through UserInfoData, and package stock is saved to file only when
        /// UseItem reports success. The per-level use count rises in every case.
        /// </summary>
        public void UseItem()
        {
            if (m_TempCount > 0)
            {
                m_TempCount--;
            }
            else if (m_limitTimeCount > 0)
            {
                m_limitTimeCount--;
                Singleton<UserDataManager>.Instance.UserInfoData.UseTempItem(m_ItemId);
            }
            else
            {
                if (Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_ItemId))
                {
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                }
            }
            m_currentUsage++;
            RefreshCount();
        }

        /// <summary>
        /// Reloads the timed and package counts but keeps m_TempCount as it is. The priority is
        /// session, then timed, then package. With all three at 0, the count text is empty and the
        /// badge shows the add sprite.
        /// </summary>
        public void RefreshCount()
        {
            int count = 0;
            m_limitTimeCount = Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount(m_ItemId);
            m_Count = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_ItemId);
            string bgstr = string.Empty;
            if (m_TempCount != 0)
            {
                ShowTemp();
                count = m_TempCount;
                bgstr = CurrentBG;
            }
            else if (m_limitTimeCount != 0)
            {
                ShowLimit();
                count = m_limitTimeCount;
                bgstr = LimitBG;
            }
            else
            {
                ShowNormal();
                count = m_Count;
                bgstr = NormalBG;
            }
            if (count <= 0)
            {
                m_CountText.text = string.Empty;
                m_AddImage.sprite = SpriteUtility.GetSprite(AddBG);
            }
            else
            {
                m_CountText.text = count.ToString();
                m_AddImage.sprite = SpriteUtility.GetSprite(bgstr);
            }
            ItemData data = ItemDataManager.Instance.GetData(m_ItemId);
            m_ItemImage.sprite = SpriteUtility.GetSprite(data.ItemIcon);
        }

        private void Hint()
        {
            m_isHinted = true;
            Animator animator = GetComponent<Animator>();
            if(animator != null)
            {
                animator.enabled = true;
            }
        }
        /// <summary>
        /// Turns the Animator off and resets the local rotation, so the button is left upright.
        /// </summary>
        private void UnHint()
        {
            m_isHinted = false;
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.enabled = false;
            }
            transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// After Reset, this is the only way in this class to show and unlock an AddMove item;
        /// passing false hides it and locks it again.
        /// </summary>
        public void HintAddMoveItem(bool hint)
        {
            if (hint)
            {
                m_ItemObj.SetActive(true);
                Hint();
                ReleaseItem();
            }
            else
            {
                m_ItemObj.SetActive(false);
                UnHint();
                LockItem();
            }
            
        }

        /// <summary>
        /// Spawns the fly effect under m_ItemObj at the icon's local position and hands the effect
        /// the item's icon name.
        /// </summary>
        public void PlayUseAction()
        {
            Vector3 startPos = m_ItemImage.transform.localPosition;
            GameObject go = Singleton<AssetManager>.Instance.LoadInstance("FX_ProperItem_Fly", m_ItemObj.transform, startPos, Vector3.zero, Vector3.one);
            if(go != null)
            {
                string url = m_itemData.ItemIcon;
                ProperItemEffect effect = go.GetComponent<ProperItemEffect>();
                effect.Play(url);
            }
        }
	}
}

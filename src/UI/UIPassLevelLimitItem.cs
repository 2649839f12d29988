/*
 * Displays one level goal slot: an icon, the remaining count, a completion mark and optional boss
 * text. Show fills the slot from a BlockLimitData and reloads the icon only when the slot was
 * hidden or its goal type changed. It resolves the sprite name from one of three data tables,
 * chosen by the type's GetHead value. Hide clears the slot and marks it hidden, so the next Show
 * reloads the icon. ShowBoss and ShowWantedBoss switch the icon to the boss sprite; m_BossText is
 * optional and checked for null at each use.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIPassLevelLimitItem : MonoBehaviour
    {
        public Image m_Bg;
        public Image m_Image;
        public Text m_Count;
        public Image m_Complete;
        public Text m_BossText;
        /// <summary>
        /// Starts true so the first Show always loads an icon.
        /// </summary>
        private bool m_IsHide = true;
        private CollectType m_ShowType;

        public void ChangeWantedBossProgress(int progress)
        {
            this.m_Count.text = progress.ToString();
        }

        /// <summary>
        /// Swaps one specific sprite name for another; every other name passes through unchanged.
        /// </summary>
        private string ChangeSpaceBlock(string spaceblock)
        {
            return ((spaceblock == "PanBlock_Jam_1") ? "PanBlock_Jam_2" : spaceblock);
        }

        public void DoTargetShow()
        {
            TweenUtility.ShowIcon(this.m_Image.transform);
        }

        /// <summary>
        /// Leaves the icon, count and boss text transparent at double scale; nothing in this class
        /// brings them back.
        /// </summary>
        public void FadeImageAndCount()
        {
            this.m_Image.color = new Color(1f, 1f, 1f, 0f);
            this.m_Count.color = new Color(1f, 1f, 1f, 0f);
            this.m_Count.rectTransform.localScale = new Vector3(2f, 2f);
            if (this.m_BossText != null)
            {
                this.m_BossText.color = new Color(1f, 1f, 1f, 0f);
                this.m_BossText.rectTransform.localScale = new Vector3(2f, 2f);
            }
        }

        public void Hide()
        {
            this.m_Bg.enabled = false;
            this.m_Image.enabled = false;
            this.m_Count.text = string.Empty;
            this.m_IsHide = true;
            if (this.m_BossText != null)
            {
                this.m_BossText.enabled = false;
            }
        }

        public bool IsHide
        {
            get
            {
                return this.m_IsHide;
            }
        }

        public CollectType ShowType
        {
            get
            {
                return this.m_ShowType;
            }
        }

        /// <summary>
        /// The completion mark is shown in place of the count and boss text, never together with
        /// them.
        /// </summary>
        public void SetComplete(bool show)
        {
            this.m_Complete.enabled = show;
            this.m_Count.enabled = !show;
            if (this.m_BossText != null)
            {
                this.m_BossText.enabled = !show;
            }
        }

        public void Show(BlockLimitData data)
        {
            bool wasHidden = this.m_IsHide;
            this.m_IsHide = false;
            this.m_Bg.enabled = true;
            this.m_Count.text = data.Count.ToString();
            // A count of 0 or below shows the completion mark: Count 0 hides the number and shows
            // the mark.
            this.SetComplete(data.Count <= 0);
            if (wasHidden || this.m_ShowType != data.Type)
            {
                // The type is stored before the lookup, so a type with no sprite is not looked up
                // again on the next Show.
                this.m_ShowType = data.Type;
                string spriteName = string.Empty;
                int typeId = (int) data.Type;
                // Head values other than the three cases leave the sprite name empty.
                switch (Singleton<GameDataManager>.Instance.GetHead(typeId))
                {
                    case 14:
                    {
                        BlockInstanceData instanceData = BlockInstanceDataManager.Instance.GetData(typeId);
                        if (instanceData != null)
                        {
                            spriteName = instanceData.Name;
                        }
                        break;
                    }
                    case 16:
                    {
                        PanBlockData panBlockData = PanBlockDataManager.Instance.GetData(typeId);
                        if (panBlockData != null)
                        {
                            spriteName = panBlockData.Name;
                        }
                        break;
                    }
                    case 20:
                    {
                        CoreBlockSpecialData specialData = BlockSpecialDataManager.Instance.GetData(typeId);
                        if (specialData != null)
                        {
                            spriteName = specialData.Name;
                        }
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(spriteName))
                {
                    spriteName = this.ChangeSpaceBlock(spriteName);
                    this.m_Image.enabled = true;
                    this.m_Image.sprite = SpriteUtility.GetSprite(spriteName);
                }
                else
                {
                    // Without a sprite the slot shows only its background: the icon is hidden and
                    // the count text cleared.
                    this.m_Count.text = string.Empty;
                    this.m_Image.enabled = false;
                }
            }
        }

        /// <summary>
        /// With boss text present, the count is blanked and the boss text shown; without it, a
        /// fixed text goes into the count label.
        /// </summary>
        public void ShowBoss()
        {
            this.m_Image.enabled = true;
            this.m_Image.sprite = SpriteUtility.GetSprite("Battle_Boss");
            if (this.m_BossText != null)
            {
                this.m_Count.text = string.Empty;
                this.m_BossText.enabled = true;
            }
            else
            {
                this.m_Count.text = "击杀";
            }
        }

        /// <summary>
        /// Sets only the icon; the count is updated separately through ChangeWantedBossProgress.
        /// </summary>
        public void ShowWantedBoss()
        {
            this.m_Image.enabled = true;
            this.m_Image.sprite = SpriteUtility.GetSprite("Battle_Boss");
        }
    }
}

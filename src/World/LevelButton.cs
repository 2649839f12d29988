/*
 * Overlays a UI button on a 3D world-map marker for one level slot, which may group several level
 * ids. A slot with more than one id is treated as a high level. Init stores the world manager, the
 * ids, the marker's renderer and the slot index, then sets the label, star, sprite, glow and drop
 * icon from the user's progress. The world manager calls InitPos to project the marker into UI
 * space and scale the button, hiding it when the marker is not visible or the scale is not
 * positive. A drag on the button is passed to the manager, and a click starts the slot's levels.
 */
using Garvibex.UI;
using PelviRio;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.World
{
    public class LevelButton : MonoBehaviour, IDragHandler
    {
        public CanvasGroup m_Group;
        public UnityEngine.UI.Image m_Image;
        public UnityEngine.UI.Text m_LevelLabel;
        public GameObject m_LevelCurrent;
        public GameObject m_LevelCurrentAnim;
        public List<GameObject> m_StarObj;
        public UnityEngine.UI.Button m_Button;
        public UI.RewardItemText m_LevelLabelText;
        public GameObject m_HighLevelFX;

        public GameObject m_DropObj;
        public UnityEngine.UI.Image m_DropIcon;

        private List<int> m_LevelId;
        private WorldMain m_manager;
        private Renderer m_ButtonRender;
        private int m_ButtonIndex;
        private int m_LevelStar;
        private RectTransform m_LevelButtonRect;
        private bool m_IsHide = true;
        private float m_ScreenYPos;

        public Renderer ButtonRender { get { return m_ButtonRender; } }

        public bool IsHide { get { return m_IsHide; } }

        public float ScreenYPos { get { return m_ScreenYPos; } }

        public void Init(WorldMain main, List<int> levelid, GameObject button, int index)
        {
            m_manager = main;
            m_LevelId = levelid;
            m_ButtonRender = button.GetComponent<Renderer>();
            m_LevelButtonRect = GetComponent<RectTransform>();
            m_ButtonIndex = index;

            InitLevelInfo();
        }

        private void InitLevelInfo()
        {
            // The label is the 1-based slot number, so index 0 shows "1".
            m_LevelLabel.text = (m_ButtonIndex + 1).ToString();
            // Only one star object is enabled, the one at index stars minus one. For example, 3
            // stars enables only m_StarObj[2], and 0 stars enables none.
            m_LevelStar = GameUtility.GetMaxStarInLevelList(m_LevelId);

            for (int i = 0; i < m_StarObj.Count; i++)
            {
                if (i == m_LevelStar - 1)
                {
                    m_StarObj[i].SetActive(true);
                }
                else
                {
                    m_StarObj[i].SetActive(false);
                }
            }

            bool ishigh = m_LevelId.Count > 1;
            // Slots past the current progress index do not take raycasts on their image, so they
            // receive neither clicks nor drags there.
            bool candrag = m_ButtonIndex <= UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
            m_Image.raycastTarget = candrag;

            // There are four cases: locked (the number is hidden), the current slot, a passed high
            // level and a passed normal level. High levels add the glow except when locked.
            if (!candrag)
            {
                m_LevelLabel.text = string.Empty;
                if (ishigh)
                {
                    InitHighLevel(false);
                    m_Image.sprite = SpriteUtility.GetSprite("LevelButton_HighLevelLock");
                }
                else
                {
                    m_Image.sprite = SpriteUtility.GetSprite("LevelButton_Lock");
                }
            }
            else if (m_ButtonIndex == UserDataManager.Instance.UserLevelData.CurrentLevelIndex)
            {
                // The number's style reuses the reward-state colours: CanReward for current,
                // InProgress for passed high and Complete for passed normal.
                m_LevelLabelText.SetRewardType(UIRewardType.CanReward, false);
                if (ishigh)
                {
                    InitHighLevel(true);
                    m_Image.sprite = SpriteUtility.GetSprite("LevelButton_HighLevelCurrent");
                }
                else
                {
                    m_Image.sprite = SpriteUtility.GetSprite("LevelButton_Current");
                }
            }
            else if (ishigh)
            {
                InitHighLevel(true);
                m_LevelLabelText.SetRewardType(UIRewardType.InProgress, false);
                m_Image.sprite = SpriteUtility.GetSprite("LevelButton_HighLevel");
            }
            else
            {
                m_LevelLabelText.SetRewardType(UIRewardType.Complete, false);
                m_Image.sprite = SpriteUtility.GetSprite("LevelButton_Played");
            }

            // The drop icon is shown only for high levels.
            if(ishigh)
            {
                ShowDrop(true);
            }
            else
            {
                ShowDrop(false);
            }
        }

        private void InitHighLevel(bool show)
        {
            m_HighLevelFX.SetActive(show);
        }

        private void ShowDrop(bool show)
        {
            m_DropObj.SetActive(show);
            if(show)
            {
                // The drop for a high level is looked up by its first level id. If no data is
                // found, the drop object stays visible with whatever sprite it already had.
                var data = HighLevelRewardDataManager.Instance.GetDataByLevel(m_LevelId[0]);
                if (data != null)
                {
                    m_DropIcon.sprite = SpriteUtility.GetSprite(data.ShowIconName);
                }
            }
        }

        public void InitPos()
        {
            // Renderer.isVisible is false when no camera renders the marker, and the button is
            // then hidden.
            if (m_ButtonRender.isVisible)
            {
                // The manager decides a per-slot scale, and a value of zero or less hides the
                // button.
                float scale = m_manager.GetButtonShowScale(m_ButtonIndex);
                if (scale > 0)
                {
                    // The order matters. Hide(false) sets alpha to 1 and SetScale then overrides
                    // it, so a scale of 0.5 gives alpha 0.5 and a half-size button.
                    Hide(false);
                    FixPos();
                    SetScale(scale);
                }
                else
                {
                    Hide(true);
                }
            }
            else
            {
                Hide(true);
            }
        }

        private void FixPos()
        {
            Vector3 pos = m_manager.Get3DToUIPos(m_ButtonRender.gameObject);
            // The z value is zeroed in world and local space so the button stays on the canvas
            // plane.
            transform.position = new Vector3(pos.x, pos.y, 0);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

            // This records the world-space y after placement and exposes it through ScreenYPos.
            m_ScreenYPos = transform.position.y;

            if (m_LevelButtonRect != null)
            {
                // With sizeDelta at zero, the rect's size equals the span of its anchors.
                m_LevelButtonRect.sizeDelta = Vector2.zero;
            }
        }

        private void Hide(bool ishide)
        {
            // m_IsHide starts as true, so the button counts as hidden until the first InitPos
            // shows it.
            m_IsHide = ishide;
            if (ishide)
            {
                // Hiding uses alpha and raycast blocking rather than deactivating the object.
                m_Group.alpha = 0.0f;
                m_Group.blocksRaycasts = false;
            }
            else
            {
                m_Group.alpha = 1.0f;
                m_Group.blocksRaycasts = true;
            }
        }

        private void SetScale(float t)
        {
            m_Group.alpha = t;
            transform.localScale = new Vector3(t, t, t);
        }

        public void OnButtonClick()
        {
            // Input is locked and a sound plays before the whole id list of this slot is handed to
            // StartLevel.
            GameUIManager.Instance.LockScreen(true, true);
            AudioManager.Instance.Play(AudioType.Audio_LevelButton);
            GameUIManager.Instance.StartLevel(m_LevelId);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only the pointer delta is forwarded, so the map scrolls under the button.
            m_manager.OnDrag(eventData.delta);
        }

        public LevelScene GetLevelScene()
        {
            // The scene is taken from the first level id. The result is None if the list is empty
            // or no data exists.
            LevelScene ls = LevelScene.None;
            if(m_LevelId.Count > 0)
            {
                var data = LevelDataManager.Instance.GetData(m_LevelId[0]);
                if(data != null)
                {
                    ls = data.LevelScene;
                }
            }
            return ls;
        }
    }
}

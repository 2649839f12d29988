/*
 * Keeps one character's HUD standing over its head and shows its state. Each LateUpdate, and each
 * SetTarget or SetWorldCamera call, projects the target's head point through the battle camera to
 * the screen and back through the UI camera. SetMateShow and SetHp store what they are given,
 * write it to the labels, bar and leader mark, and the getters read it back. Damage numbers and
 * clear counts are new instances loaded through AssetManager with this transform passed in.
 */
namespace Garvibex.Battle
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using PelviRio;
    using Garvibex.UI;

    /// <summary>
    /// The HUD that follows one battle character: its health bar, for a mate the colour(s) it
    /// attacks with and its clear counts, for the enemy the countdown of its announced skill, and
    /// the floating damage numbers.
    /// </summary>
    public class UICharHpController : MonoBehaviour
    {
        public GameObject m_MateShow;
        public GameObject m_EnemyShow;
        public Image m_SkillImage;
        public Text m_SkillText;
        public Slider m_HpSlider;
        public Text m_HpText;
        public GameObject m_LeaderMark;
        public Text m_BlockTypeText;
        /// <summary>
        /// Height above the character's feet the HUD stands at, in world units.
        /// </summary>
        public float m_HeadHeight = 2.0f;

        private Transform m_Target;
        private Camera m_WorldCamera;
        private Camera m_UICamera;
        private BlockType m_BlockType;
        /// <summary>
        /// The colours listed after the weapon colour. Only a leader fills this list, and each
        /// SetMateShow call clears it first.
        /// </summary>
        private List<BlockType> m_AddedTypes = new List<BlockType>();
        private int m_Hp;
        private int m_MaxHp;

        public BlockType MateBlockType { get { return m_BlockType; } }
        public int Hp { get { return m_Hp; } }
        public int MaxHp { get { return m_MaxHp; } }

        public void SetTarget(Transform target, Camera worldCamera, Camera uiCamera)
        {
            m_Target = target;
            m_WorldCamera = worldCamera;
            m_UICamera = uiCamera;
            // Places the HUD at once, so it is already over the character before the next
            // LateUpdate runs.
            FollowTarget();
        }

        public void SetWorldCamera(Camera worldCamera)
        {
            m_WorldCamera = worldCamera;
            FollowTarget();
        }

        public void SetMateShow(BlockType type, List<BlockType> addedTypes, bool isLeader)
        {
            m_BlockType = type;
            m_AddedTypes.Clear();
            // A non-leader's added types are dropped even when passed, so only its weapon colour
            // is shown.
            if (isLeader && addedTypes != null)
            {
                m_AddedTypes.AddRange(addedTypes);
            }
            if (m_LeaderMark != null)
            {
                m_LeaderMark.SetActive(isLeader);
            }
            if (m_BlockTypeText != null)
            {
                // The ids carry no enum names, so each prints as its number: weapon colour 3 with
                // leader types 5 and 7 gives "3,5,7".
                string text = type.ToString();
                for (int i = 0; i < m_AddedTypes.Count; i++)
                {
                    text += "," + m_AddedTypes[i];
                }
                m_BlockTypeText.text = text;
            }
        }

        public void SetHp(int hp, int maxHp)
        {
            m_Hp = hp;
            m_MaxHp = maxHp;
            if (m_HpSlider != null)
            {
                // A fraction of the maximum: 30 of 120 gives 0.25. A maximum of zero or less shows
                // an empty bar instead of dividing by zero.
                m_HpSlider.value = maxHp > 0 ? (float)hp / maxHp : 0;
            }
            if (m_HpText != null)
            {
                m_HpText.text = hp + "/" + maxHp;
            }
        }

        public void ShowUI(bool isShow)
        {
            // Only the health bar is toggled; the mark, colour text and skill parts keep their
            // current state.
            if (m_HpSlider != null)
            {
                m_HpSlider.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// A pop-up ("Battle_EliminateCount_{colour id}") with the number of blocks of that colour this
        /// mate's move cleared.
        /// </summary>
        public void ShowEliminateCount(int count, BlockType type)
        {
            // The prefab is picked by the colour's numeric id, so colour 3 loads
            // "Battle_EliminateCount_3"; a count of 12 shows as "x12".
            GameObject obj = AssetManager.Instance.LoadInstance(string.Format("Battle_EliminateCount_{0}", (int)type), transform);
            if (obj != null)
            {
                CharacterEliminateShow show = obj.GetComponent<CharacterEliminateShow>();
                if (show != null)
                {
                    show.Init("x" + count);
                }
            }
        }

        public void AddDamageShow(DamageShow damage)
        {
            GameObject obj = AssetManager.Instance.LoadInstance("Battle_DamageShow", transform);
            if (obj != null)
            {
                Text text = obj.GetComponent<Text>();
                if (text != null)
                {
                    text.text = damage.text;
                    text.color = damage.color;
                }
                CharacterDamageShow show = obj.GetComponent<CharacterDamageShow>();
                if (show != null)
                {
                    show.Init();
                }
            }
        }

        /// <summary>
        /// Unity runs LateUpdate after every Update, so the HUD follows where the character ended
        /// up this frame.
        /// </summary>
        void LateUpdate()
        {
            FollowTarget();
        }

        /// <summary>
        /// Stands over the character's head: its world point seen by the battle camera, put back on
        /// the UI camera's plane.
        /// </summary>
        private void FollowTarget()
        {
            if (m_Target != null && m_WorldCamera != null)
            {
                // The head point: with the feet at y 0 and the default height of 2, the point at y
                // 2 is projected.
                Vector3 screen = m_WorldCamera.WorldToScreenPoint(m_Target.position + new Vector3(0, m_HeadHeight, 0));
                if (m_UICamera != null)
                {
                    // The screen point's z is its depth from the battle camera; setting it to the
                    // UI camera's near clip distance puts the HUD on that plane.
                    screen.z = m_UICamera.nearClipPlane;
                    transform.position = m_UICamera.ScreenToWorldPoint(screen);
                }
                else
                {
                    // Without a UI camera, the screen pixel coordinates are used directly as the
                    // world position, at z 0.
                    transform.position = new Vector3(screen.x, screen.y, 0);
                }
            }
        }
    }
}

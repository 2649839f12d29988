/*
 * A tab button that reports clicks to an IToggleManager by index and swaps its sprite between open
 * and closed images. Init stores the manager and index and hooks the Button's click; IsOn switches
 * the sprite looked up by name through SpriteUtility.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using Garvibex;

namespace Garvibex.UI
{
    public class ToggleBaseItem : MonoBehaviour, IToggleItem
    {
        public string m_OpenImageName;
        public string m_CloseImageName;

        protected Button m_Button = null;
        protected bool m_IsOn = false;
        protected int m_Index;
        protected IToggleManager m_Manager = null;

        /// <summary>
        /// Finds the Button component on first access and caches it.
        /// </summary>
        public Button button
        {
            get
            {
                if (m_Button == null)
                {
                    m_Button = GetComponent<Button>();
                }
                return m_Button;
            }
        }

        /// <summary>
        /// Each call adds another click listener, so a repeated Init would report each click more
        /// than once.
        /// </summary>
        public void Init(IToggleManager manager, int index)
        {
            m_Manager = manager;
            m_Index = index;
            button.onClick.AddListener(ButtonClick);
        }

        private void ButtonClick()
        {
            if (m_Manager != null)
            {
                m_Manager.ToggleClick(m_Index);
            }
        }

        /// <summary>
        /// Reapplies the sprite only when the state changes, unless force is set. It reads m_Button
        /// directly, so the button property must have been accessed first, as Init does.
        /// </summary>
        public virtual void IsOn(bool ison, bool force)
        {
            if (m_IsOn != ison || force)
            {
                m_IsOn = ison;
                string imagename = ison ? m_OpenImageName : m_CloseImageName;
                m_Button.image.sprite = SpriteUtility.GetSprite(imagename);
            }
        }
    }
}

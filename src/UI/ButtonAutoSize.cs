/*
 * Switches the Button and Image on the same object together. Disabling stops clicks and tints the
 * image with m_DisableColor. Enabling sets the tint to white rather than any earlier colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Greys out a Button and stops its clicks while disabled.
    /// </summary>
    public class ButtonAutoSize : MonoBehaviour
    {
        public Color m_DisableColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        public void SetDisable(bool disable)
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.interactable = !disable;
            }
            Image image = GetComponent<Image>();
            if (image != null)
            {
                image.color = disable ? m_DisableColor : Color.white;
            }
        }
    }
}

/*
 * Sets a Text on this object to one of four inspector colours according to a UIRewardType, and can
 * also enable a Button on the same object only for claimable rewards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Recolours a Text for the reward state.
    /// </summary>
    public class RewardItemText : MonoBehaviour
    {
        public Color m_NoneColor = Color.white;
        /// <summary>
        /// The claimable default has the same values as Unity's Color.yellow (1, 0.92, 0.016),
        /// fully opaque.
        /// </summary>
        public Color m_CanRewardColor = new Color(1f, 0.92f, 0.016f, 1f);
        public Color m_InProgressColor = Color.white;
        /// <summary>
        /// Completed rewards default to an opaque mid grey.
        /// </summary>
        public Color m_CompleteColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        /// <summary>
        /// With changeButton, a Button on this object can be pressed only while the reward can be
        /// claimed.
        /// </summary>
        public void SetRewardType(UIRewardType type, bool changeButton = true)
        {
            // None, and any value not matched below, keeps the none colour.
            Color color = m_NoneColor;
            switch (type)
            {
                case UIRewardType.CanReward:
                    color = m_CanRewardColor;
                    break;
                case UIRewardType.InProgress:
                    color = m_InProgressColor;
                    break;
                case UIRewardType.Complete:
                    color = m_CompleteColor;
                    break;
            }
            // Without a Text on this object the colour step is skipped, but the button is still
            // updated.
            Text text = GetComponent<Text>();
            if (text != null)
            {
                text.color = color;
            }
            if (changeButton)
            {
                Button button = GetComponent<Button>();
                if (button != null)
                {
                    // InProgress, Complete and None all disable the button.
                    button.interactable = type == UIRewardType.CanReward;
                }
            }
        }
    }
}

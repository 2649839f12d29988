using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Swaps an Image's sprite to the one named for the reward state.
    /// </summary>
    public class RewardItemSprite : MonoBehaviour
    {
        public string m_NoneSprite;
        public string m_CanRewardSprite;
        public string m_InProgressSprite;
        public string m_CompleteSprite;

        /// <summary>
        /// With changeButton, a Button on this object can be pressed only while the reward can be
        /// claimed.
        /// </summary>
        public void SetRewardType(UIRewardType type, bool changeButton = true)
        {
            string name = m_NoneSprite;
            switch (type)
            {
                case UIRewardType.CanReward:
                    name = m_CanRewardSprite;
                    break;
                case UIRewardType.InProgress:
                    name = m_InProgressSprite;
                    break;
                case UIRewardType.Complete:
                    name = m_CompleteSprite;
                    break;
            }
            Image image = GetComponent<Image>();
            if (image != null && !string.IsNullOrEmpty(name))
            {
                image.sprite = SpriteUtility.GetSprite(name);
            }
            if (changeButton)
            {
                Button button = GetComponent<Button>();
                if (button != null)
                {
                    button.interactable = type == UIRewardType.CanReward;
                }
            }
        }
    }
}

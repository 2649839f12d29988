namespace Garvibex.Core
{
    using UnityEngine;

    /// <summary>
    /// Refresh here never calls the base, so the mask image, life CD, buff and animation checks of
    /// the base Refresh are not run for this block.
    /// </summary>
    public class PuzzleBlockAddWrapper : PuzzleBlockWrapper
    {
        // override method. Should refresh the sprite by different states. Only the PuzzleBlockWrapper Instance can call this method.
        public override void Refresh(bool isStart = false)
        {
            string blockName = m_block.Name;
            if (!string.IsNullOrEmpty(blockName))     //only if the wrapper has a valid name.
            {
                if (!m_image.sprite || !m_image.sprite.name.Equals(blockName))   //record the perfomance, check sprite first
                {
                    m_image.sprite = SpriteUtility.GetSprite(blockName);     //set image sprite according to name.
                    m_image.enabled = true;
                }
            }

            string subImageName = m_block.Data.GetAddSubImage();
            // Only the exact empty string is treated as missing; a null from GetAddSubImage goes
            // on to GetSprite.
            if (subImageName != string.Empty)
            {
                m_subImage.sprite = SpriteUtility.GetSprite(subImageName);
            }
            else
            {
                UnityEngine.Debug.LogError("not found name of m_subImage");
            }
        }
    }
}

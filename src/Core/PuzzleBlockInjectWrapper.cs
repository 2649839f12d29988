namespace Garvibex.Core
{
    using UnityEngine;
    using UnityEngine.UI;

    public class PuzzleBlockInjectWrapper : PuzzleBlockWrapper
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

            // Arg 2 shows the animated source; arg 1 shows a plain infected block with its static
            // sprite back on.
            int blockArg = m_block.Data.EliminateData.EliminateArg1;
            if (blockArg == 2)    //2 refers to source block
            {
                // The animator replaces the static image, so the image is hidden once it exists.
                this.InitAnimator();
                if (m_image != null)
                {
                    m_image.enabled = false;
                }
            }
            else if (blockArg == 1)    //1 refers to inject block
            {
                RemoveAnimator(true);
            }
            else
            {
                // Any value other than 1 or 2 lands here, not only 0.
                Debug.LogError("Inject wrapper refresh error: arg is 0");
            }

            CheckBuff();
        }
    }
}

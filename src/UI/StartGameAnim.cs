/*
 * Runs a 3, 2, 1, Start countdown on one Text as soon as the object starts. Each step scales the
 * label to 1.5 and fades it out over one second. The whole object is destroyed when the last step
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StartGameAnim : MonoBehaviour
    {
        public Text m_Text;

        void Start()
        {
            // Kills any tweens still running on the label's transform so they cannot fight the new
            // sequence.
            m_Text.rectTransform.DOKill();
            ResetText("3");
            Sequence seq = DOTween.Sequence();
            // The label changes when each step's scale and fade have both ended, so ResetText undoes
            // that step's scale and fade before the next one begins.
            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1));
            seq.Join(m_Text.DOFade(0, 1));
            seq.AppendCallback(()=> {
                ResetText("2");
            });
            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1));
            seq.Join(m_Text.DOFade(0, 1));
            seq.AppendCallback(()=> {
                ResetText("1");
            });
            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1));
            seq.Join(m_Text.DOFade(0, 1));
            seq.AppendCallback(()=> {
                ResetText("Start");
            });
            // Append returns the sequence itself, so OnComplete applies to the whole sequence and
            // fires only after the final joined fade has also ended.
            seq.Append(m_Text.rectTransform.DOScale(1.5f, 1)).OnComplete(()=> {
                GameObject.Destroy(gameObject);
            });
            seq.Join(m_Text.DOFade(0, 1));

            
        }

        /// <summary>
        /// Restores full scale and opaque white, so each new number starts from the same look.
        /// </summary>
        private void ResetText(string count)
        {
            m_Text.text = count;
            m_Text.rectTransform.localScale = Vector3.one;
            m_Text.color = Color.white;
        }

    }
}

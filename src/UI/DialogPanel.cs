/*
 * Pops up a character speech bubble with a random line and sound for a given type, scales it in
 * with DOTween and can shrink it away after a delay. ShowDialog resets and arms the timer. Update
 * advances the timer each frame and starts the shrink once. StopDialog hides the bubble at once.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Garvibex.UI
{
    public class DialogPanel : MonoBehaviour
    {
        public Text m_CharDiglog;
        public Image m_DiglogImg;
        public float m_ShowDiglogTime = 0.5f;

        private float m_DiglogTimer;
        /// <summary>
        /// Each ShowDialog overwrites this value, and the timer starts at the call, so the grow
        /// animation counts toward it: with a stay of 5 and a show time of 0.5, the shrink starts
        /// about 5 seconds after the call.
        /// </summary>
        private float m_DiglogStayTime = 5f;
        private bool m_StartDiglogTimer;

        private void Update()
        {
            if (m_StartDiglogTimer)
            {
                m_DiglogTimer += Time.deltaTime;

                if (m_DiglogTimer > m_DiglogStayTime)
                {
                    // The flag is cleared right after this, so the shrink tween starts only once.
                    m_DiglogImg.rectTransform.DOScale(0, m_ShowDiglogTime);
                    m_StartDiglogTimer = false;
                }
            }
        }

        public void ShowDialog(DialogType type, bool needAutohide, float staytime)
        {
            m_DiglogStayTime = staytime;
            // Killing running tweens without completing them stops an earlier grow or shrink from
            // fighting the new one, and zeroing the scale makes the bubble always grow from
            // nothing.
            m_DiglogImg.rectTransform.DOKill(false);
            m_DiglogImg.rectTransform.localScale = Vector3.zero;

            DialogValue value = DialogDataManager.Instance.RandomOne(type);
            m_CharDiglog.text = value.Dialog;
            Singleton<AudioManager>.Instance.PlayCharSound(value.Sound);
            // OutBack overshoots past full size briefly before settling at one.
            m_DiglogImg.rectTransform.DOScale(Vector3.one, m_ShowDiglogTime).SetEase(Ease.OutBack);
            m_DiglogTimer = 0f;
            m_StartDiglogTimer = false;

            if (needAutohide)
            {
                // Only an auto-hide request starts the timer; a false value leaves it stopped.
                m_StartDiglogTimer = true;
            }
        }

        public void StopDialog()
        {
            m_StartDiglogTimer = false;
            m_DiglogImg.rectTransform.DOKill(false);
            m_DiglogImg.rectTransform.localScale = Vector3.zero;
        }
    }
}

/*
 * Plays a short pop-up of an item icon. Play sets the sprite at full opacity, then moves the
 * object up 50 local units while fading it out over m_Duration, and hands the object back to
 * AssetManager when the sequence ends.
 */
using UnityEngine;
using DG.Tweening;
using PelviRio;

namespace Garvibex
{
    public class ProperItemEffect : MonoBehaviour
    {
        /// <summary>
        /// Seconds taken by both the rise and the fade.
        /// </summary>
        public float m_Duration;
        public void Init()
        {
        }

        public void Play(string iconName)
        {
            var tempImage = GetComponent<UnityEngine.UI.Image>();
            tempImage.sprite = SpriteUtility.GetSprite(iconName);
            tempImage.color = new Color(tempImage.color.r, tempImage.color.g, tempImage.color.b, 1f);

            var newPositionY = transform.localPosition.y + 50f;

            Sequence rootSequence = DOTween.Sequence();
            Sequence contentSequence = DOTween.Sequence();

            contentSequence.Insert(0f, transform.DOLocalMoveY(newPositionY, m_Duration, false));
            contentSequence.Insert(0f, tempImage.DOFade(0, m_Duration));
            
            rootSequence.Append(contentSequence);
            rootSequence.OnComplete(() =>
            {
                Singleton<AssetManager>.Instance.DeSpawn(gameObject);
            });
            rootSequence.Play();
		}
	}
}

/*
 * Plays a floating label made of a Text and an Image. The text is set first, then the label scales
 * up to 1.5, rises 50 units while fading, and is handed back to AssetManager's DeSpawn when it
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class CharacterEliminateShow : MonoBehaviour
    {
        public float m_ScaleDuration;
        public float m_Duration;
        public Text m_Text;
        public Image m_Image;

        public void Init(string text)
        {
            m_Text.text = text;
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScale(1.5f, m_ScaleDuration));
            float end = transform.localPosition.y + 50.0f;
            Sequence innerseq = DOTween.Sequence();
            innerseq.Insert(0, transform.DOLocalMoveY(end, m_Duration));
            innerseq.Insert(0, m_Text.DOFade(0, m_Duration));
            // The Image fades on the same timeline as the Text, so both reach zero alpha at the
            // same moment.
            innerseq.Insert(0, m_Image.DOFade(0, m_Duration));
            seq.Append(innerseq);
            seq.OnComplete(End);
            seq.Play();
        }

        private void End()
        {
            PelviRio.Singleton<AssetManager>.Instance.DeSpawn(gameObject);
        }
    }
}

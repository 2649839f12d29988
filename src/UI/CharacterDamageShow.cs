/*
 * Plays a floating hit number on this object's Text. It first scales the text up to 1.5, then
 * drifts it upward while fading it out, and finally hands the object back to AssetManager's
 * DeSpawn.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class CharacterDamageShow : MonoBehaviour
    {
        public float m_ScaleDuration;
        public float m_Duration;

        public void Init()
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScale(1.5f, m_ScaleDuration));
            Text text = GetComponent<Text>();
            // The target is relative to where the text starts, so a start at local y 20 ends at y
            // 70.
            float end = transform.localPosition.y + 50.0f;
            Sequence innerseq = DOTween.Sequence();
            innerseq.Insert(0, transform.DOLocalMoveY(end, m_Duration));
            innerseq.Insert(0, text.DOFade(0, m_Duration));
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

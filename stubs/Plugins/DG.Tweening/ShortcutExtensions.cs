// Stands in for DOTween's shortcut extensions (DOMove, DOScale, DOFade, DOPath...) on engine components.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    // Tweens a value held as a Vector3 (a float uses x, a Vector2 x and y) between its start and end.
    internal sealed class ValueTweener : Tweener
    {
        private readonly Func<Vector3> m_Getter;
        private readonly Action<Vector3> m_Setter;
        private readonly Vector3 m_End;
        private readonly bool m_Snapping;
        private readonly bool m_Angles;
        private Vector3 m_Start;
        private Vector3 m_Change;

        public ValueTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping = false, bool angles = false)
        {
            m_Target = target;
            m_Getter = getter;
            m_Setter = setter;
            m_End = end;
            m_Duration = duration;
            m_Snapping = snapping;
            m_Angles = angles;
        }

        internal override float Length()
        {
            return (m_Relative ? m_End : m_End - m_Getter()).magnitude;
        }

        internal override void Startup()
        {
            base.Startup();
            m_Start = m_Getter();
            if (m_Relative) m_Change = m_End;
            else if (m_Angles) m_Change = new Vector3(DeltaAngle(m_Start.x, m_End.x), DeltaAngle(m_Start.y, m_End.y), DeltaAngle(m_Start.z, m_End.z));
            else m_Change = m_End - m_Start;
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        internal override void Apply(float fraction, int loopOffset)
        {
            Vector3 v = m_Start + m_Change * (fraction + loopOffset);
            if (m_Snapping) v = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));
            m_Setter(v);
        }
    }

    public static class ShortcutExtensions
    {
        #region Transform
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => new Vector3(target.localPosition.x, 0f, 0f),
                v => { Vector3 p = target.localPosition; p.x = v.x; target.localPosition = p; }, new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => new Vector3(target.localPosition.y, 0f, 0f),
                v => { Vector3 p = target.localPosition; p.y = v.x; target.localPosition = p; }, new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new ValueTweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, false, true);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new ValueTweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, false, true);
        }

        /// <summary>
        /// gizmoColor is ignored in this stub; in DOTween it only sets the colour of the path gizmo
        /// drawn in the editor's scene view.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new TweenerCore<Vector3, Path, PathOptions>(target, new Path(path, pathType, pathMode, resolution, false), duration);
        }

        /// <summary>
        /// gizmoColor is ignored here as well; in DOTween it only colours the path gizmo drawn in
        /// the editor.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new TweenerCore<Vector3, Path, PathOptions>(target, new Path(path, pathType, pathMode, resolution, true), duration);
        }
        #endregion

        #region RectTransform
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener(target, () => new Vector3(target.anchoredPosition.x, 0f, 0f),
                v => { Vector2 p = target.anchoredPosition; p.x = v.x; target.anchoredPosition = p; }, new Vector3(endValue, 0f, 0f), duration, snapping);
        }
        #endregion

        #region UI
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new ValueTweener(target, () => new Vector3(target.color.a, 0f, 0f),
                v => { Color c = target.color; c.a = v.x; target.color = c; }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return new ValueTweener(target, () => new Vector3(target.color.a, 0f, 0f),
                v => { Color c = target.color; c.a = v.x; target.color = c; }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener(target, () => new Vector3(target.alpha, 0f, 0f), v => target.alpha = v.x, new Vector3(endValue, 0f, 0f), duration);
        }
        #endregion

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(t => ReferenceEquals(t.m_Target, target), complete);
        }
    }
}

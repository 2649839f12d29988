// Stands in for DOTween's chained settings and controls (SetEase, OnComplete, Append, Kill...).
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // A Sequence keeps no ease in this stub, so SetEase on it does nothing and its
            // timeline always runs linearly; in DOTween a Sequence takes an ease (Linear by
            // default) that shapes its whole timeline.
            Tweener tweener = t as Tweener;
            if (tweener != null) tweener.m_Ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.m_Delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null) return t;
            t.m_Loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null) t.m_Relative = true;
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            if (t != null && t.m_Parent == null) t.m_SpeedBased = isSpeedBased;
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.m_LookAhead = lookAhead < 0f ? 0f : lookAhead;
            return t;
        }

        #region callbacks
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_OnStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_OnUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_OnStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_OnComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_OnKill = action;
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            if (t != null) t.m_OnWaypointChange = action;
            return t;
        }
        #endregion

        #region Sequence
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(0f, t, true, false);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(0f, t, false, true);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.Insert(atPosition, t, false, false);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.InsertCallback(s.m_Duration, callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AppendInterval(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.PrependInterval(interval);
            return s;
        }
        #endregion
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.m_Playing = true;
            return t;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (!includeLoops || t.m_Loops == 1) return t.m_Duration;
            return t.m_Loops < 0 ? float.PositiveInfinity : t.m_Duration * t.m_Loops;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            // A tween inside a sequence is skipped silently here; DOTween also refuses to kill a
            // nested tween but logs a warning about it.
            if (t == null || t.m_Parent != null) return;
            t.Kill(complete);
            DOTween.Remove(t);
        }
    }
}

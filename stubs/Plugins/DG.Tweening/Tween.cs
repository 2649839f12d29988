// Stands in for DOTween's tween core: tweens, sequences and the manager that runs them on the engine's frame clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only these eight curves exist in this stub; DOTween's Ease has many more, among them
    /// InOutSine, InOutQuad, the Elastic family and Flash.
    /// </summary>
    public enum Ease { Linear, InSine, OutQuad, InCubic, OutCubic, InBack, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// Only Fast exists here; DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// DOTween also offers Sidescroller2D, which this stub lacks.
    /// </summary>
    public enum PathMode { Ignore, Full3D, TopDown2D }

    public abstract class Tween
    {
        internal float m_Delay;
        internal float m_Duration;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal bool m_Relative;
        internal bool m_SpeedBased;
        internal object m_Target;
        internal Sequence m_Parent;

        internal bool m_Active = true;
        internal bool m_Playing = true;
        internal bool m_Started;
        internal bool m_StartupDone;
        internal bool m_Complete;
        internal float m_DelayElapsed;
        internal float m_Time = -1f;

        internal TweenCallback m_OnStart;
        internal TweenCallback m_OnUpdate;
        internal TweenCallback m_OnStepComplete;
        internal TweenCallback m_OnComplete;
        internal TweenCallback m_OnKill;
        internal TweenCallback<int> m_OnWaypointChange;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal float FullDuration { get { return m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops; } }

        internal bool TargetDestroyed
        {
            get { UnityEngine.Object o = m_Target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; }
        }

        // Reads start values; called the first time the tween is reached.
        internal virtual void Startup() { }

        // Puts the target where it belongs at this point of the timeline (0..FullDuration).
        internal abstract void Render(float time, float previous);

        // Moves the tween to a point of its timeline (its delay excluded) and fires what was passed.
        internal void MoveTo(float time)
        {
            if (!m_StartupDone)
            {
                m_StartupDone = true;
                if (!TargetDestroyed) Startup();
            }
            time = Math.Max(0f, Math.Min(time, FullDuration));
            if (FullDuration - time < 1e-5f) time = FullDuration;
            float previous = m_Time;
            m_Time = time;
            if (!m_Started)
            {
                m_Started = true;
                m_OnStart?.Invoke();
            }
            if (time < FullDuration) m_Complete = false;
            Render(time, previous);
            m_OnUpdate?.Invoke();
            if (m_Duration > 0f && time > previous)
            {
                int passed = LoopIndex(time, true) - LoopIndex(Math.Max(previous, 0f), true);
                for (int i = 0; i < passed; i++) m_OnStepComplete?.Invoke();
            }
            else if (m_Duration <= 0f && previous < 0f)
            {
                m_OnStepComplete?.Invoke();
            }
            if (time >= FullDuration && !m_Complete)
            {
                m_Complete = true;
                m_OnComplete?.Invoke();
            }
        }

        // The loop that contains this time; with 'finished' a time on a loop's end counts that loop as done.
        internal int LoopIndex(float time, bool finished)
        {
            if (m_Duration <= 0f) return 0;
            int index = (int)Math.Floor(time / m_Duration + 1e-5f);
            return finished || m_Loops < 0 ? index : Math.Min(index, m_Loops - 1);
        }

        // Where inside one loop this time falls (0..duration), after yoyo turns.
        internal float LoopTime(float time, out int loop)
        {
            loop = LoopIndex(time, false);
            if (m_Duration <= 0f) return 0f;
            float t = Math.Max(0f, Math.Min(time - loop * m_Duration, m_Duration));
            if (m_LoopType == LoopType.Yoyo && (loop & 1) == 1) t = m_Duration - t;
            return t;
        }

        // One frame of a tween that is not inside a sequence.
        internal void Advance(float dt)
        {
            if (!m_Playing) return;
            if (m_DelayElapsed < m_Delay)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < m_Delay) return;
                dt = m_DelayElapsed - m_Delay;
            }
            MoveTo(Math.Max(m_Time, 0f) + dt);
        }

        internal void Kill(bool complete)
        {
            if (!m_Active) return;
            if (complete && m_Loops >= 0 && !m_Complete) MoveTo(FullDuration);
            m_Active = false;
            m_OnKill?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal Ease m_Ease = Ease.OutQuad;

        // Path length or value distance; a speed-based tween takes length / speed seconds.
        internal virtual float Length() { return 0f; }

        internal override void Startup()
        {
            if (m_SpeedBased && m_Parent == null)
            {
                float speed = m_Duration;
                m_Duration = speed > 0f ? Length() / speed : 0f;
            }
        }

        internal override void Render(float time, float previous)
        {
            int loop;
            float t = LoopTime(time, out loop);
            float fraction = m_Duration > 0f ? t / m_Duration : 1f;
            if (!TargetDestroyed)
            {
                Apply(EaseCurve.Evaluate(m_Ease, fraction), m_LoopType == LoopType.Incremental ? loop : 0);
            }
        }

        // Sets the target's value at this eased fraction, shifted by whole loops for incremental tweens.
        internal abstract void Apply(float fraction, int loopOffset);
    }

    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
            public int Order;
            public float Start { get { return Tween == null ? At : At + Tween.m_Delay; } }
            public float End { get { return Tween == null ? At : Start + Tween.FullDuration; } }
        }

        private readonly List<Item> m_Items = new List<Item>();
        private float m_LastInsert;

        internal Sequence() { }

        internal void Insert(float at, Tween t, bool append, bool join)
        {
            if (t == null || t == this || t.m_Parent != null) return;
            if (append) at = m_Duration;
            else if (join) at = m_LastInsert;
            t.m_Parent = this;
            t.m_SpeedBased = false;
            if (t.m_Loops < 0) t.m_Loops = 1;
            DOTween.Remove(t);
            Item item = new Item { At = at, Tween = t, Order = m_Items.Count };
            m_Items.Add(item);
            m_LastInsert = at;
            m_Duration = Math.Max(m_Duration, item.End);
        }

        internal void InsertCallback(float at, TweenCallback callback)
        {
            m_Items.Add(new Item { At = at, Callback = callback, Order = m_Items.Count });
            m_Duration = Math.Max(m_Duration, at);
        }

        internal void AppendInterval(float interval)
        {
            m_LastInsert = m_Duration;
            m_Duration += interval;
        }

        internal void PrependInterval(float interval)
        {
            foreach (Item item in m_Items) item.At += interval;
            m_LastInsert = 0f;
            m_Duration += interval;
        }

        internal override void Render(float time, float previous)
        {
            int loop;
            float now = LoopTime(time, out loop);
            if (previous < 0f)
            {
                Seek(-1f, now);
                return;
            }
            int lastLoop;
            float before = LoopTime(previous, out lastLoop);
            if (loop != lastLoop)
            {
                // A loop ended since the last frame: finish it, then come back to where the new loop begins.
                bool backwards = m_LoopType == LoopType.Yoyo && (lastLoop & 1) == 1;
                float edge = backwards ? 0f : m_Duration;
                Seek(before, edge);
                before = m_LoopType == LoopType.Yoyo ? edge : -1f;
                if (before < 0f) Seek(edge, 0f);
            }
            Seek(before, now);
        }

        // Moves every part from one point of one loop to another, in time order (reverse order going back).
        private void Seek(float from, float to)
        {
            List<Item> items = new List<Item>(m_Items);
            bool forward = to >= from;
            items.Sort((a, b) => a.Start != b.Start ? (forward ? a.Start.CompareTo(b.Start) : b.Start.CompareTo(a.Start)) : (forward ? a.Order - b.Order : b.Order - a.Order));
            foreach (Item item in items)
            {
                if (!m_Active) return;
                if (item.Tween == null)
                {
                    if (forward && item.At > from && item.At <= to) item.Callback?.Invoke();
                    continue;
                }
                if (forward ? (to >= item.Start && from < item.End) : (from >= item.Start && to < item.End))
                {
                    item.Tween.MoveTo(to - item.Start);
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> m_Tweens = new List<Tween>();
        private static TweenRunner m_Runner;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int KillAll(bool complete = false)
        {
            return Kill(t => true, complete);
        }

        internal static int Kill(Predicate<Tween> match, bool complete)
        {
            List<Tween> hit = m_Tweens.FindAll(t => t.m_Active && match(t));
            foreach (Tween t in hit)
            {
                t.Kill(complete);
                m_Tweens.Remove(t);
            }
            return hit.Count;
        }

        internal static void Add(Tween t)
        {
            if (m_Runner == null)
            {
                // No runner yet, or the engine destroyed it (and with it every scene these tweens belonged to).
                m_Tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                m_Runner = go.AddComponent<TweenRunner>();
            }
            m_Tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            m_Tweens.Remove(t);
        }

        internal static void Update(TweenRunner runner)
        {
            if (runner != m_Runner) return;
            float dt = Time.deltaTime;
            foreach (Tween t in m_Tweens.ToArray())
            {
                if (!t.m_Active) continue;
                try
                {
                    if (t.TargetDestroyed) t.Kill(false);
                    else t.Advance(dt);
                    if (t.m_Complete && t.m_Active) t.Kill(false);
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween callback failed: " + e);
                    t.m_Active = false;
                }
            }
            m_Tweens.RemoveAll(t => !t.m_Active);
        }

        internal static void Stopped(TweenRunner runner)
        {
            if (runner != m_Runner) return;
            m_Runner = null;
            m_Tweens.Clear();
        }
    }

    // The hidden, kept object whose Update drives every tween.
    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(this);
        }

        private void OnDestroy()
        {
            DOTween.Stopped(this);
        }
    }

    internal static class EaseCurve
    {
        public static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }
}

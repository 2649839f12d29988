// Stands in for Unity's coroutine types: Coroutine, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Wait;
        int m_Frame;
        float m_Until;
        internal bool m_Done, m_Stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= m_Frame) return false;
            switch (m_Wait)
            {
                case WaitForSeconds _: return Time.time >= m_Until - 1e-5f;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.m_Done || c.m_Stopped;
                default: return true;
            }
        }

        // Stops it for good, running the routines' finally blocks.
        internal void Dispose()
        {
            m_Stopped = true;
            while (m_Stack.Count > 0)
            {
                try { (m_Stack.Pop() as IDisposable)?.Dispose(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Runs the routine (and the routines it yields) up to its next wait.
        internal void Advance()
        {
            while (m_Stack.Count > 0 && !m_Stopped)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { m_Stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                m_Frame = Time.frameCount;
                if (y is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
                return;
            }
            m_Done = true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        int m_FramesLeft, m_Frames;
        readonly Action m_OnDone;
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : m_Frames == 0 ? 0f : 0.9f * (m_Frames - m_FramesLeft) / m_Frames; } }

        /// <summary>
        /// The operation completes after the given count of Tick calls, one per Step, rather than
        /// when real work ends. Progress rises toward 0.9 in even steps, for example 0.45 after one
        /// frame of two, and reads 1 once isDone is set.
        /// </summary>
        internal AsyncOperation(int frames, Action onDone)
        {
            m_Frames = m_FramesLeft = frames;
            m_OnDone = onDone;
            EngineLoop.s_Operations.Add(this);
        }

        internal void Tick()
        {
            if (m_FramesLeft > 0) m_FramesLeft--;
            if (m_FramesLeft > 0) return;
            EngineLoop.s_Operations.Remove(this);
            m_OnDone?.Invoke();
            isDone = true;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly string m_Path;
        readonly Type m_Type;
        Object m_Asset;
        bool m_Loaded;

        internal ResourceRequest(string path, Type type) : base(2, null) { m_Path = path; m_Type = type; }
        public Object asset
        {
            get
            {
                if (!m_Loaded) { m_Asset = Resources.Load(m_Path, m_Type); m_Loaded = true; }
                return m_Asset;
            }
        }
    }
}

// Stands in for Thread Ninja (CielaSpike): coroutines that start on a worker thread and jump into the frame loop and back.
using System;
using System.Collections;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpToUnity = new object();
        public static readonly object JumpBack = new object();
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return behaviour.StartCoroutine(new NinjaRoutine(behaviour, routine).Run());
        }
    }

    internal class NinjaRoutine
    {
        private readonly MonoBehaviour m_Host;
        private readonly IEnumerator m_Routine;
        private volatile bool m_Stopped;

        public NinjaRoutine(MonoBehaviour host, IEnumerator routine)
        {
            m_Host = host;
            m_Routine = routine;
        }

        // The engine coroutine: waits frame by frame while a worker runs the routine, and runs it here after JumpToUnity.
        public IEnumerator Run()
        {
            try
            {
                bool background = true;
                while (true)
                {
                    if (background)
                    {
                        Task<bool> worker = Task.Factory.StartNew(RunInBackground, TaskCreationOptions.LongRunning);
                        while (!worker.IsCompleted) yield return null;
                        if (worker.IsFaulted) ExceptionDispatchInfo.Capture(worker.Exception.InnerException).Throw();
                        if (!worker.Result) yield break;
                        background = false;
                    }
                    if (!m_Routine.MoveNext()) yield break;
                    object current = m_Routine.Current;
                    if (current == Ninja.JumpBack) background = true;
                    else if (current != Ninja.JumpToUnity) yield return current;
                }
            }
            finally
            {
                m_Stopped = true;
            }
        }

        // Runs the routine until it asks for the frame loop (true) or ends (false); waits for what it yields.
        private bool RunInBackground()
        {
            while (!m_Stopped && m_Host != null && m_Routine.MoveNext())
            {
                object current = m_Routine.Current;
                if (current == Ninja.JumpToUnity) return true;
                WaitHandle wait = current is IAsyncResult async ? async.AsyncWaitHandle : current as WaitHandle;
                while (wait != null && !m_Stopped && !wait.WaitOne(50))
                {
                    if (m_Host == null) m_Stopped = true;
                }
            }
            return false;
        }
    }
}

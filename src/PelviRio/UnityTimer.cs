/*
 * Runs callbacks after a delay in seconds or a number of frames, as coroutines on this singleton
 * or on a caller's host object. Only StartTimerInPID timers get an id: their coroutines stay in
 * m_Timers until they fire or Stop removes them. StopALL ends every coroutine on this object,
 * though not those started on a host.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// Delayed callbacks on the frame clock, run as coroutines on this kept object or on a given host.
    /// </summary>
    public class UnityTimer : Singleton<UnityTimer>
    {
        /// <summary>
        /// Each StartTimerInPID call pre-increments it, so ids start at 1.
        /// </summary>
        private int m_LastPID;
        private Dictionary<int, Coroutine> m_Timers = new Dictionary<int, Coroutine>();

        public static void Start(MonoBehaviour host, float delay, Callback callback)
        {
            Instance.StartTimer(host, delay, callback);
        }

        public void StartTimer(float delay, Callback callback)
        {
            StartCoroutine(Delay(delay, callback));
        }

        public void StartTimer(MonoBehaviour host, float delay, Callback callback)
        {
            host.StartCoroutine(Delay(delay, callback));
        }

        public int StartTimerInPID(float delay, Callback callback)
        {
            int pid = ++m_LastPID;
            m_Timers[pid] = StartCoroutine(Delay(delay, () =>
            {
                // The entry goes before the callback runs, so a later Stop with this id does
                // nothing.
                m_Timers.Remove(pid);
                callback();
            }));
            return pid;
        }

        public void Stop(int pid)
        {
            Coroutine timer;
            if (m_Timers.TryGetValue(pid, out timer))
            {
                StopCoroutine(timer);
                m_Timers.Remove(pid);
            }
        }

        public void StopALL()
        {
            StopAllCoroutines();
            m_Timers.Clear();
        }

        public void WaitForFrame(int frames, Callback callback)
        {
            StartCoroutine(Frames(frames, callback));
        }

        private IEnumerator Delay(float delay, Callback callback)
        {
            yield return new WaitForSeconds(delay);
            callback();
        }

        private IEnumerator Frames(int frames, Callback callback)
        {
            // With zero or fewer frames the loop never yields, so the callback runs at once,
            // inside StartCoroutine.
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            callback();
        }
    }
}

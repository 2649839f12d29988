// Stands in for the engine's animation components: Animator (parameters and the last state played), AnimatorStateInfo, StateMachineBehaviour and legacy Animation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// Any name is accepted here without the engine's missing-parameter warning, and a trigger
        /// stays set until ResetTrigger instead of being used up by a transition.
        /// </summary>
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        [NonSerialized] string m_State;
        [NonSerialized] float m_StateTime;
        public float speed = 1f;

        public void Play(string stateName)
        {
            m_State = stateName;
            m_StateTime = Time.time;
        }

        public void SetTrigger(string name) { m_Parameters[name] = true; }
        public void ResetTrigger(string name) { m_Parameters.Remove(name); }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public int GetInteger(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public float GetFloat(string name) { object v; return m_Parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }

        // normalizedTime counts played seconds at this speed, each state taken as one second long.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State, (Time.time - m_StateTime) * speed);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string m_Name;

        public AnimatorStateInfo(string name, float normalizedTime)
        {
            m_Name = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name.EndsWith("." + m_Name));
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animation : Behaviour
    {
        [NonSerialized] string m_Playing;

        public bool isPlaying { get { return m_Playing != null; } }
        public bool IsPlaying(string name) { return m_Playing == name; }
        public void Stop() { m_Playing = null; }

        /// <summary>
        /// This always reports success, even when no clip has that name, whereas the engine returns
        /// false.
        /// </summary>
        public bool Play(string animation)
        {
            m_Playing = animation;
            return true;
        }
    }
}

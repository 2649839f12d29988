/*
 * Builds a pose state machine on first use, with one state for each pose except None and a
 * transition from every state to every state, then ticks it each frame. Every public member first
 * makes sure the machine exists, so calls made before Awake still work. A pose is requested by a
 * transition whose id matches that pose, and each state holds the length of its timed pose.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// A character's pose machine: one state per CharActionType, each playing the animation of
    /// that name on the character's Animator. Any pose can follow any other; attack, skill and hit
    /// go back to idle once played. It sets itself up from the GameObject when added.
    /// </summary>
    public class CharacterFSM : MonoBehaviour, IFSMSystem, IFSMHost
    {
        /// <summary>
        /// When left unset, it is looked up among the children, inactive ones included.
        /// </summary>
        public Animator animator;

        protected FSMSystem m_FSM;

        public IFSMState CurrentState
        {
            get
            {
                InitFSM();
                return m_FSM.CurrentState;
            }
        }

        /// <summary>
        /// The cast holds because each state's id is its pose value.
        /// </summary>
        public CharActionType CurrentAction { get { return (CharActionType)CurrentState.GetUniqueId(); } }

        protected virtual void Awake()
        {
            InitFSM();
        }

        protected virtual void Update()
        {
            // Skipped while the machine has not been built.
            if (m_FSM != null)
            {
                m_FSM.Update(this);
            }
        }

        /// <summary>
        /// Idle comes first, so a new character stands idle.
        /// </summary>
        protected void InitFSM()
        {
            // Runs only once; later calls return here.
            if (m_FSM != null)
            {
                return;
            }
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>(true);
            }
            m_FSM = new FSMSystem();
            // Every enum value is listed, so a new pose gets its own state and transitions without
            // other changes.
            CharActionType[] actions = (CharActionType[])System.Enum.GetValues(typeof(CharActionType));
            for (int i = 0; i < actions.Length; i++)
            {
                if (actions[i] != CharActionType.None)
                {
                    m_FSM.AddState(new CharacterState(actions[i], DefaultLength(actions[i])));
                }
            }
            // Pairs every state with every state, itself included, keyed by the target's id; the
            // null check skips ids with no state, such as None.
            for (int i = 0; i < actions.Length; i++)
            {
                IFSMState from = m_FSM.GetState((int)actions[i]);
                if (from == null)
                {
                    continue;
                }
                for (int j = 0; j < actions.Length; j++)
                {
                    IFSMState to = m_FSM.GetState((int)actions[j]);
                    if (to != null)
                    {
                        from.AddTransition(new CharacterTransition(actions[j]), to);
                    }
                }
            }
        }

        /// <summary>
        /// Only attack, skill and hit go back to idle by default; every other pose lasts until
        /// another is triggered.
        /// </summary>
        private static float DefaultLength(CharActionType action)
        {
            switch (action)
            {
                case CharActionType.Attack: return 0.5f;
                case CharActionType.Skill: return 0.6f;
                case CharActionType.Hit: return 0.3f;
                default: return 0;
            }
        }

        /// <summary>
        /// Seconds the pose plays before going back to idle; 0 for a pose that stays.
        /// </summary>
        public float GetActionLength(CharActionType action)
        {
            InitFSM();
            // An id with no state yields 0.
            CharacterState state = m_FSM.GetState((int)action) as CharacterState;
            return state != null ? state.Length : 0;
        }

        /// <summary>
        /// A length of 0 makes the pose stay instead of timing out.
        /// </summary>
        public void SetActionLength(CharActionType action, float length)
        {
            InitFSM();
            CharacterState state = m_FSM.GetState((int)action) as CharacterState;
            if (state != null)
            {
                state.Length = length;
            }
        }

        public bool IsValidState(IFSMState state)
        {
            InitFSM();
            return m_FSM.IsValidState(state);
        }

        public void PerformTransition(IFSMTransition transition, IFSMHost host)
        {
            InitFSM();
            m_FSM.PerformTransition(transition, host);
        }

        public void TriggerAction(CharActionType action)
        {
            // Since every pose is connected to every other, any pose can be requested from
            // whichever one is current.
            PerformTransition(new CharacterTransition(action), this);
        }

        public void TriggerIdle() { TriggerAction(CharActionType.Idle); }
        public void TriggerRun() { TriggerAction(CharActionType.Run); }
        public void TriggerAttack() { TriggerAction(CharActionType.Attack); }
        public void TriggerSkill() { TriggerAction(CharActionType.Skill); }
        public void TriggerHit() { TriggerAction(CharActionType.Hit); }
        public void TriggerDie() { TriggerAction(CharActionType.Die); }
        public void TriggerVertigo() { TriggerAction(CharActionType.Vertigo); }
        public void TriggerPreAtttack() { TriggerAction(CharActionType.PreAttack); }

        /// <summary>
        /// Virtual so a subclass can do more when the character disappears.
        /// </summary>
        public virtual void TriggerDisappear()
        {
            TriggerAction(CharActionType.Disappear);
        }

        /// <summary>
        /// Asked each frame while the disappear pose runs.
        /// </summary>
        public virtual void DisappearReason()
        {
        }
    }
}

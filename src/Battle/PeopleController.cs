using UnityEngine;
using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// Plays the end of the feeding animation on a helper character through an Animator bool.
    /// </summary>
    public class PeopleController : MonoBehaviour
    {
        /// <summary>
        /// The put down parameter name.
        /// </summary>
        public const string PutDownParameterName = "feedingEnd";

        /// <summary>
        /// The m_animator.
        /// </summary>
        private Animator m_animator; 

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            // The Animator must be on the same object; if it is missing, the error is logged and
            // PlayFeedingEnd only logs again.
            m_animator = GetComponent<Animator>();

            if (m_animator == null)
            {
                GameDebug.LogError("Cannot find animator on game object, missing component");
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Plays the feeding end.
        /// </summary>
        public void PlayFeedingEnd()
        {
            if (m_animator != null)
            {
                m_animator.SetBool(PutDownParameterName, true);
            }
            else
            {
                GameDebug.LogError("The animator is null.");
            }
        }
    }
}

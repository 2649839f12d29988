/*
 * Slides three cloud objects between fixed positions according to a progress value passed to
 * RefreshLock, and plays an "open" animation on request. Below a threshold the clouds' animator
 * object is hidden. During the two-second unlock animation, RefreshLock is ignored so the
 * animation is not overridden.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    public class UnLockCloud : MonoBehaviour
	{
		public GameObject m_MinCloud;
        public GameObject m_LeftCloud;
        public GameObject m_RightCloud;

        public Animator m_Animator;
        /// <summary>
        /// End points for the slides. RefreshLock lerps from each Min value to its Max value, so
        /// the middle cloud moves from y 180 down to -160 and the side clouds move inward.
        /// </summary>
        float m_MidCloudMaxY = -160f;
        float m_MidCloudMinY = 180;
        float m_LeftCloudMinX = -658;
        float m_LeftCloudMaxX = -190;
        float m_RightCloudMinX = 600;
        float m_RightCloudMaxX = 170;

        bool m_InUnlockAnim=false;

        public void Init()
        {
            
        }

        public void RefreshLock(float t)
        {
            if (!m_InUnlockAnim)
            {
                bool can_unlock = t > 0.3f ? true : false;
        
                // Maps t above 0.3 onto progress, and Mathf.Lerp clamps the result. For example, t
                // 0.5 gives 0.268 and t 1.0 gives 0.938; only t above about 1.046 reaches the end
                // positions.
                float progress = Mathf.Lerp(0, 1, (t - 0.3f) * 1.34f);
                if (can_unlock)
                {
                    m_Animator.gameObject.SetActive(true);
                    float midy=Mathf.Lerp(m_MidCloudMinY, m_MidCloudMaxY, progress);
                    m_MinCloud.transform.localPosition = new Vector3(20, midy, 0);
                    float leftx = Mathf.Lerp(m_LeftCloudMinX, m_LeftCloudMaxX, progress);
                    m_LeftCloud.transform.localPosition = new Vector3(leftx, 3, 0);
                    float rightx = Mathf.Lerp(m_RightCloudMinX, m_RightCloudMaxX, progress);
                    m_RightCloud.transform.localPosition = new Vector3(rightx, 30, 0);
                }
                else
                {
                    m_Animator.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Blocks RefreshLock for two seconds. The timer then clears the bool, hides the animator
        /// object and lets RefreshLock position the clouds again.
        /// </summary>
        public void UnLockAnim()
        {
            m_InUnlockAnim = true;
            m_Animator.SetBool("open",true);
            Singleton<UnityTimer>.Instance.StartTimer(2, delegate
            {
                m_Animator.SetBool("open",false);
                m_Animator.gameObject.SetActive(false);
                m_InUnlockAnim = false;
            });
        }
	}
}

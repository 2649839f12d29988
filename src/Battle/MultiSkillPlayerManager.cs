/*
 * Runs one unit of the multi-skill intro. It places a character at its anchor and slides its
 * camera viewport in from the right edge into a vertical strip. InitManager must run before
 * StartAnim, because it sets the target strip that FixedUpdate moves toward.
 */
namespace Garvibex.Battle
{
    using System;
    using UnityEngine;
    using PelviRio;
    using DG.Tweening;

    public class MultiSkillPlayerManager : MonoBehaviour
    {
        public GameObject m_PlayerPos;
        public Camera m_Camera;

        private float m_targetRectX;
        private bool m_StartFixRect = false;
        private float m_CameraFixTimer = 0;
        private float m_CameraFixTotalTime;
        private void FixedUpdate()
        {
            // Lerps the viewport x from 1, just past the right edge, to the target over the given
            // time. It then snaps exactly to the target and stops.
            if (m_StartFixRect)
            {
                m_CameraFixTimer += Time.fixedDeltaTime;
                if (m_CameraFixTimer >= m_CameraFixTotalTime)
                {
                    m_Camera.rect = new Rect(m_targetRectX, m_Camera.rect.y, m_Camera.rect.width, m_Camera.rect.height);
                    m_StartFixRect = false;
                }
                else
                {
                    float t = m_CameraFixTimer / m_CameraFixTotalTime;
                    float targetX = Mathf.Lerp(1.0f, m_targetRectX, t);
                    m_Camera.rect = new Rect(targetX, m_Camera.rect.y, m_Camera.rect.width, m_Camera.rect.height);
                }
            }
        }

        public void InitManager(BattleMovePlayer player, int Index, int Count)
        {
            player.Controller.transform.position = m_PlayerPos.transform.position;
            player.Controller.transform.localEulerAngles = m_PlayerPos.transform.eulerAngles;
            // Each unit gets an equal share of the screen width. With Count 3 and Index 2, the
            // width is 0.333 and the strip starts at x 0.667.
            float width = 1.0f / Count;
            // The viewport starts fully off-screen at x 1. A y of 0.655 with height 1 keeps only
            // the top part of the screen visible.
            m_Camera.rect = new Rect(1.0f, 0.655f, width, 1.0f);
            m_targetRectX = width * Index;
            
        }

        public void StartAnim(float time)
        {
            m_CameraFixTimer = 0;
            m_CameraFixTotalTime = time;
            // Setting the flag last means FixedUpdate begins interpolating with the timer already
            // reset.
            m_StartFixRect = true;
        }
    }
}

/*
 * Spawns a character prefab on the map and keeps it in an idle loop. Init loads the prefab under
 * this object, places it at the first waypoint, gets or adds a CharacterFSM and starts a random
 * wait. Update counts the wait down. When it expires, a Run character walks to a random other
 * waypoint and starts a new wait on arrival, while a StandAction character plays its attack and
 * starts a new wait at once. Nothing moves until Init has run.
 */
using PelviRio;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.World
{
    public class MapCharManager : MonoBehaviour
    {
        public string m_CharPrefabName;
        public MapCharType m_Type = MapCharType.Run;
        public List<GameObject> m_MoveRoot = new List<GameObject>();
        public float m_MoveTime = 1.0f;
        public int m_MinStaySec = 1;
        public int m_MaxStaySec = 5;

        private bool m_CanMove;
        private int m_CurrentRoot;
        private Battle.CharacterFSM m_FSM;
        private Renderer m_Renderer;

        private float m_Timer;
        private bool m_StartTimer;

        private void Update()
        {
            if (m_StartTimer)
            {
                // The timer fires once per StartTimer call and then stays off until it is
                // restarted.
                m_Timer-= Time.deltaTime;
                if (m_Timer <= 0.0f)
                {
                    m_StartTimer = false;
                    if(m_Type == MapCharType.Run)
                    {
                        // A Run character with fewer than two waypoints never gets m_CanMove, so
                        // after the first wait it stays idle.
                        if(m_CanMove)
                        {
                            PlayNextStep();
                        }
                    }
                    else if(m_Type == MapCharType.StandAction)
                    {
                        PlayStandAction();
                    }
                }
            }
        }

        private void Hide(bool ishide)
        {
            if(m_FSM != null && m_FSM.animator != null)
            {
                m_FSM.animator.enabled = !ishide;
            }
        }

        public void Init()
        {
            GameObject obj = AssetManager.Instance.LoadInstance(m_CharPrefabName);
            if (obj != null)
            {
                obj.transform.SetParent(transform);
                if (m_MoveRoot.Count > 0)
                {
                    // The character starts at the first waypoint's local pose, or at the origin if
                    // there are no waypoints.
                    obj.transform.localPosition = m_MoveRoot[0].transform.localPosition;
                    obj.transform.localEulerAngles = m_MoveRoot[0].transform.localEulerAngles;
                }
                else
                {
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localEulerAngles = Vector3.zero;
                }
                Battle.CharacterFSM fsm = obj.GetComponent<Battle.CharacterFSM>();
                // A FSM added here is put in idle at once. InitWaitTime below triggers idle again
                // either way.
                if (fsm == null)
                {
                    fsm = obj.AddComponent<Battle.CharacterFSM>();
                    fsm.TriggerIdle();
                }
                m_Renderer = obj.GetComponentInChildren<Renderer>();
                m_FSM = fsm;

                m_CurrentRoot = 0;
                // Movement needs at least two waypoints, because each step must go to a waypoint
                // other than the current one.
                if (m_MoveRoot.Count > 1)
                {
                    m_CanMove = true;
                }                

                InitWaitTime();
            }
            
        }

        private void PlayNextStep()
        {
            // An index is drawn and redrawn by recursion whenever it equals the current waypoint.
            int step = MathUtility.GetIntRandom(m_MoveRoot.Count, 0);
            if(step == m_CurrentRoot)
            {
                PlayNextStep();
                return;
            }
            else
            {
                m_CurrentRoot = step;
                GameObject obj = m_MoveRoot[step];
                m_FSM.TriggerRun();
                m_FSM.transform.LookAt(obj.transform);
                // Only the yaw from LookAt is kept, so the character stays upright.
                Vector3 cureuler = new Vector3(0,m_FSM.transform.localEulerAngles.y,0);
                m_FSM.transform.localEulerAngles = cureuler;
                // m_MoveTime acts as seconds per unit of distance with a linear ease. For example,
                // 1.0 over 4 units takes 4 seconds.
                float distance = Vector3.Distance(m_FSM.transform.localPosition, obj.transform.localPosition);
                // On arrival, InitWaitTime returns the character to idle and starts the next wait.
                m_FSM.transform.DOLocalMove(obj.transform.localPosition, m_MoveTime * distance).SetEase(Ease.Linear).OnComplete(InitWaitTime);
            }
        }

        private void PlayStandAction()
        {
            m_FSM.TriggerAttack();
            StartTimer();
        }

        private void InitWaitTime()
        {
            m_FSM.TriggerIdle();
            StartTimer();
        }

        private void StartTimer()
        {
            // The wait is a whole number of seconds drawn between the min and max settings.
            int time = MathUtility.GetIntRandom(m_MaxStaySec, m_MinStaySec);
            m_Timer = time;
            m_StartTimer = true;
        }
    }
}

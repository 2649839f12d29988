/*
 * Controls a partner character in battle. InitContoller unsubscribes and then resubscribes
 * ShowEliminateInfo to the global eliminate event, so repeated initialization never stacks
 * handlers; OnDestroy removes it. Each eliminate event forwards per-block-type counts to the HP
 * UI: a leader shows its own type plus its LeaderAddedType list, while others show only their own
 * type. Disappearing switches the character to its pet form and triggers that form's death.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using Garvibex.Core;

namespace Garvibex.Battle
{
    public class MateController : BattleCharController
    {
        public MateInfo Info
        {
            get
            {
                return m_CharInfo as MateInfo;
            }
        }
        //初始化伙伴
        public void InitContoller(MateInfo Info, Coordinate battlepos)
        {
            // Removing before adding keeps exactly one subscription, however many times the
            // controller is reinitialized.
            UnRegistEvent();
            RegistEvent();
            m_IsDead = false;
            m_IsInit = false;
            m_CharInfo = Info;
            m_Group = CharacterGroup.Mate;
            m_currentHp = Info.Hp;
            Init(battlepos);
            m_IsInit = true;
        }
        private void OnDestroy()
        {
            UnRegistEvent();
        }

        void RegistEvent()
        {
            EventSystem.Instance.EliminateHandler += ShowEliminateInfo;
        }
        void UnRegistEvent()
        {
            // The null check lets OnDestroy run even when the event system instance is
            // unavailable.
            if (EventSystem.Instance!=null)
            {
                EventSystem.Instance.EliminateHandler -= ShowEliminateInfo;
            }

        }

        /// <summary>
        /// Disappearing is shown through the pet form: the character switches to it, then its state
        /// machine plays the death.
        /// </summary>
        public override void TriggerDisappear()
        {
            ChangeToPet(true);
            PetFSM.TriggerDie();
        }
        public override void DisappearReason()
        {
            // Only a living partner returns to idle when it disappears.
            if (!IsDead)
            {
                PerformTransition(new StartIdleTransition(), this);
            }
        }
        public void RebirthShow(float showtime)
        {
        }
        public override void SetUI(UICharHpController uicontroller)
        {
            base.SetUI(uicontroller);
            uicontroller.m_MateShow.SetActive(true);
            uicontroller.m_EnemyShow.SetActive(false);
            uicontroller.SetMateShow(Info.blockType, Info.LeaderAddedType,Info.isLeader);
        }
        private void ShowEliminateInfo(object obj, EliminateArg arg)
        {
            
            // Each entry in arg.Counter pairs a block type id with its eliminated count.
            foreach (var item in arg.Counter)
            {
              BlockType type=(BlockType)item.Key;
             // A leader can match several types, so it keeps scanning all entries.
             if(Info.isLeader)
                {
                  if ((type == Info.blockType) || Info.LeaderAddedType.Contains(type))
                  {
                      m_UIController.ShowEliminateCount(item.Value, type);
                  }
                  
                }
              else
                {
                  if (type == Info.blockType)
                    {
                      m_UIController.ShowEliminateCount(item.Value, type);
                      // A non-leader has only one type, so it stops after the first match.
                      break;
                  }
                  
              }
            }
            
        }

        public override bool IsPlayerHadSkill()
        {
            bool had = false;
            // A MatchAtkSkill of 0 means no skill.
            had = !(Info.MatchAtkSkill == 0);
            return had;
        }
        /// <summary>
        /// The character and its HP panel are shown or hidden together.
        /// </summary>
        public void ShowChar(bool isshow)
        {
            gameObject.SetActive(isshow);
            m_UIController.gameObject.SetActive(isshow);
        }
    }
}

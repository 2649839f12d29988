/*
 * Drives one enemy in battle: InitContoller resets its state from an EnemyInfo, copies the current
 * level's collect targets and rebuilds a per-skill trigger table. FindActiveSkillCanUse is the
 * central query. It returns an armed delayed skill once its countdown allows. Otherwise it scans
 * the trigger table for a skill whose time, turn or HP condition is met, and either returns that
 * skill or arms it as the delayed skill, with a countdown particle and step text. m_DelaySkill is
 * shared by that query, RefreshDelaySkill, MoveLimitStateRefresh and RefreshCharState, and
 * RefreshDelaySkillShow mirrors it into the HP UI. When HP reaches zero RefreshCharState enters
 * the m_UnDeadState phase, and TriggerDisappear later animates the enemy away before handing off
 * to the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using PelviRio;
using Garvibex.UI;
using Garvibex.Core;

namespace Garvibex.Battle
{
    public class EnemyController:BattleCharController
    {
        /// <summary>
        /// Skill id to its trigger tracking, filled by ResetSkillCdMap. FindActiveSkillCanUse walks
        /// it in dictionary order and stops at the first skill whose condition is met.
        /// </summary>
        Dictionary<int, SkillUseInfo> m_ActiveSkillCdMap = new Dictionary<int, SkillUseInfo>();
        /// <summary>
        /// The single skill counting down before it fires, or null. While it is set, no other skill
        /// is picked from the trigger table.
        /// </summary>
        private DelaySkill m_DelaySkill;
        bool m_CanBeKill = false;
        //敌人死后的死亡特效
        GameObject m_UnDeadParticle;
        //敌人死亡后进入第二阶段
        bool m_UnDeadState = false;
        //预备技能计数光圈特效
        GameObject m_HoldonParticle;
        private List<int> m_SkillUsedInTrun = new List<int>();
        /// <summary>
        /// Collect target types of the current level. IsTypeCollect reads them so that
        /// block-converting skills which would make a needed type are not swapped by an exchange
        /// buff.
        /// </summary>
        List<CollectType> m_LevelCollectType = new List<CollectType>();
        /// <summary>
        /// Typed view of the base m_CharInfo. The 'as' cast yields null if the stored info is not
        /// an EnemyInfo.
        /// </summary>
        public EnemyInfo Info
        {
            get
            {
                return m_CharInfo as EnemyInfo;
            }
        }
        //初始化敌人
        public void InitContoller(EnemyInfo Info)
        {
            m_IsDead = false;
            // The init flag is lowered while the fields are rewritten and raised again only after
            // Init has run at the end.
            m_IsInit = false;
            m_UnDeadState = false;
            m_CharInfo = Info;
            m_Group = CharacterGroup.Enemy;
            m_currentHp = Info.Hp;
            // Dropping the pending skill and, on the next line, its countdown particle lets a
            // reused controller start without a leftover countdown.
            m_DelaySkill = null;
            m_LevelCollectType.Clear();
            RemoveHoldonParicle();
            // Reads the level held by GameManager, so the current level data must be set before an
            // enemy is initialized.
            LevelData levelData=GameManager.Instance.CurrentLevelData;
            for (int i = 0; i < levelData.CollectTarget.Count;i++)
            {
                m_LevelCollectType.Add(levelData.CollectTarget[i].Type);
            }
            // The death particle is kept and only hidden, so RefreshCharState can reactivate it
            // instead of creating a second one.
            if (m_UnDeadParticle != null)
            {
                m_UnDeadParticle.SetActive(false);
            }
            // ResetSkillCdMap reads Info, so it has to run after m_CharInfo is assigned above.
            ResetSkillCdMap();
            Init(new Coordinate(0, 0));
            m_IsInit = true;
           
        }
        /// <summary>
        /// Showing or hiding the HP display goes together with the flag, so the bar is visible
        /// exactly when the enemy is marked killable.
        /// </summary>
        public void SetCanBeKill(bool can)
        {
            m_CanBeKill = can;
            HpShowUI.gameObject.SetActive(m_CanBeKill);
        }
        //重新读取怪物技能cd
        private void ResetSkillCdMap()
        {
            m_SkillUsedInTrun.Clear();
            m_ActiveSkillCdMap.Clear();
            // Ids whose SkillData lookup returns null get no entry and can never be chosen. A
            // duplicate id in ActiveSkill overwrites the earlier entry with a fresh one built from
            // TriggerValue.
            for (int i = 0; i < Info.ActiveSkill.Count; i++)
            {

                SkillData skilldata = SkillDataManager.Instance.GetData(Info.ActiveSkill[i]);
                if (skilldata!=null)
                {
                    SkillUseInfo skill = new SkillUseInfo(skilldata.TriggerValue);
                    m_ActiveSkillCdMap[Info.ActiveSkill[i]] = skill;
                }
            }
                
        }
        /// <summary>
        /// Advances an armed skill's countdown by one step and refreshes its text. It does nothing
        /// when no skill is armed or when IsPlayerCanMove is false.
        /// </summary>
        public void RefreshDelaySkill()
        {
            if (m_DelaySkill != null&& IsPlayerCanMove) 
            {
                m_DelaySkill.RefreshStep();
                RefreshDelaySkillShow();
            }
        }
        /// <summary>
        /// Movement limits cancel an armed skill. If its countdown particle exists, the particle is
        /// removed, an effect is shown and the idle animation starts. The pending skill is then
        /// cleared and the skill text hidden.
        /// </summary>
        public override void MoveLimitStateRefresh()
        {
            if (m_DelaySkill != null)
            {
                if (m_HoldonParticle != null)
                {
                    RemoveHoldonParicle();
                    ShowEffect(40037);
                    
                    TriggerIdle();
                }
                m_DelaySkill = null;
                RefreshDelaySkillShow();
            }
            
        }
        //查找出要使用的技能ID
        public int FindActiveSkillCanUse(int Turn, float time, bool checkTime,  LimitType limittype, bool onlycheck,bool use=false)
        {
            int skillid = 0;
            // An enemy with no HP left, or one that cannot move, always yields 0.
            if (m_currentHp>0&& IsPlayerCanMove)
            {
                if (checkTime)
                {
                    //秒为单位的技能名则需要回合数减小一
                    Turn--;
                    // In time mode a pending skill is reported once its Delay is 1 or less, but it
                    // stays armed here.
                    if (m_DelaySkill != null&&m_DelaySkill.Delay <= 1)
                    {
                        skillid = m_DelaySkill.SkillId;
                    }
                }
                else
                {
                    // In move mode IsTrigger decides. With use set, the skill is consumed and the
                    // text cleared, so the next call can arm or pick another skill.
                    if (m_DelaySkill != null && m_DelaySkill.IsTrigger())
                    {
                        skillid = m_DelaySkill.SkillId;
                        if (use)
                        {
                            //将延迟技能重置为空
                            m_DelaySkill=null;
                            RefreshDelaySkillShow();
                        }
                    }
                    
                }
                // The table is scanned only when nothing is armed and nothing was found. A skill
                // that is armed but not yet due makes the call return 0.
                if (m_DelaySkill == null && skillid == 0)
                {
                   
                    foreach (var item in m_ActiveSkillCdMap)
                    {
                        SkillData skilldata = SkillDataManager.Instance.GetSafeData(item.Key);
                        bool usebydelay = false;
                        // Worked cases: onlycheck false with TriggerDelayStep 2 gives true;
                        // onlycheck false with no delay and use true gives true; onlycheck true
                        // always gives false.
                        if (!onlycheck && (skilldata.TriggerDelayStep > 0 || use))
                        {
                            usebydelay = true;
                        }
                        // BattleTime skills match only when limittype is time and are checked
                        // against the whole seconds. BattleTurn skills match only when limittype
                        // is move and are checked against Turn. SelfLift skills are checked
                        // against current HP whatever the limit type.
                        if ((limittype == LimitType.time && skilldata.TriggerType == SkillTriggerType.BattleTime && item.Value.IsSkillCanUseByTriggerValue((int)time, usebydelay, false)) ||
                            (limittype == LimitType.move && skilldata.TriggerType == SkillTriggerType.BattleTurn && item.Value.IsSkillCanUseByTriggerValue(Turn, usebydelay, true))||
                        (skilldata.TriggerType==SkillTriggerType.SelfLift&& item.Value.IsSkillCanUseByTriggerValue(m_currentHp, usebydelay, false))) 
                        {
                            //若技能加入了延迟机制则放入延后机制之中
                            if (skilldata.TriggerDelayStep>0)
                            {
                                // A skill with a delay is armed rather than returned, so skillid
                                // stays 0 for this call. Under onlycheck it is neither armed nor
                                // returned, but the scan still stops at it.
                                if (!onlycheck)
                                {
                                    m_DelaySkill = new DelaySkill(item.Key, skilldata.TriggerDelayStep);
                                    TriggerPreAtttack();
                                    RefreshDelaySkillShow();
                                    SetHoldonParticle();
                                }
                                    
                                break;
                            }
                            //设置技能ID
                            skillid = item.Key;
                            break;
                        }
                    }
                }
                if (skillid != 0)
                {
                    //在转换技能中将不能替换方块替换技能
                    bool bfind = true;
                    // A Block-type skill whose conversion could create a type the level must
                    // collect keeps its own id. bfind turns false and the exchange buff below is
                    // skipped.
                    SkillData skilldata = SkillDataManager.Instance.GetData(skillid);
                    if (skilldata!=null&&skilldata.Type==SkillType.Block)
                    {
                        BlockSkillData blockSkillDat = BlockSkillDataManager.Instance.GetData(skilldata.TypeArg1);
                        if (blockSkillDat!=null)
                        {
                            // Normal is the fallback when ToType is empty. Otherwise one entry is
                            // picked at random, with the upper bound exclusive for integers.
                            CollectType blocktype=CollectType.Normal;
                            if (blockSkillDat.ToType.Count>0)
                            {
                                blocktype = (CollectType)blockSkillDat.ToType[Random.Range(0, blockSkillDat.ToType.Count)];
                            }
                            CollectType blockbufftype = (CollectType)blockSkillDat.ToBuffType;
                            if (IsTypeCollect(blocktype)||
                                IsTypeCollect(blockbufftype))
                            {
                                bfind = false;
                            }
                        }
                    }
                    if (bfind)
                    {
                        // The first ExChangeSkill buff in the list replaces the chosen id with
                        // that buff's value, computed from a default DamageOperationArg.
                        for (int i = 0; i < m_BuffDataMap.Count; i++)
                        {
                            if (m_BuffDataMap[i].Data.Type == BattleBuffType.ExChangeSkill)
                            {
                                skillid = m_BuffDataMap[i].Data.GetBuffValue(new DamageOperationArg());
                                break;
                            }
                        }
                    }
                    
                }
            }
            
            return skillid;
        }
        /// <summary>
        /// 添加预备技能倒计时显示特效
        /// </summary>
        void SetHoldonParticle()
        {
            // The particle is created only once. Arming again while it exists reuses it.
            if (m_HoldonParticle==null)
            {
                m_HoldonParticle = ParticleFactory.CreatParticle(40036, transform);
            }
        }
        /// <summary>
        /// 移除预备技能倒计时显示特效
        /// </summary>
        public void RemoveHoldonParicle()
        {
            // Returns the particle to AssetManager and clears the field, so SetHoldonParticle can
            // create a new one later.
            if (m_HoldonParticle != null)
            {
                AssetManager.Instance.DeSpawn(m_HoldonParticle);
                m_HoldonParticle = null;
            }
        }
        /// <summary>
        /// Switches the panel to the enemy layout. The skill icon and text stay hidden until a
        /// delayed skill is armed. The UI is hidden at the end after the HP is set.
        /// </summary>
        public override void SetUI(UICharHpController uicontroller)
        {
            base.SetUI(uicontroller);
            uicontroller.m_MateShow.SetActive(false);
            uicontroller.m_EnemyShow.SetActive(true);
            uicontroller.m_SkillImage.enabled = false;
            uicontroller.m_SkillText.text = string.Empty;
            UpdateHp();
            m_UIController.ShowUI(false);
        }
        private bool IsTypeCollect(CollectType type)
        {
            bool bfind = false;
            for (int i = 0; i < m_LevelCollectType.Count; i++)
            {
                if (m_LevelCollectType[i]==type)
                {
                    bfind = true;
                }
            }
            return bfind;
        }
        /// <summary>
        /// HP is clamped at zero. For example, 30 HP taking 50 damage becomes 0, and 0 is returned.
        /// </summary>
        public override int GetDamage(int Damage)
        {
            m_currentHp -= Damage;
            m_currentHp = (m_currentHp < 0) ? 0 : m_currentHp;
            return m_currentHp;
        }
        public override void ChangeHpShow(int changehp)
        {
            // Once IsDead is set, HP changes no longer update the display.
            if (!IsDead)
            {
                base.ChangeHpShow(changehp);
                ShowHpUI(true);
            }
        }
        /// <summary>
        /// At zero HP the enemy is marked dead, loses its countdown particle and is stunned. The
        /// one-time steps — removing buffs, hiding the UI, clearing the pending skill and showing
        /// the death particle — are guarded by m_UnDeadState, which InitContoller resets.
        /// </summary>
        public override void RefreshCharState()
        {
            if (m_currentHp<=0)
            {
                m_IsDead = true;
                RemoveHoldonParicle();
                TriggerVertigo();
                if (!m_UnDeadState)
                {
                    DelAllBuff();
                    m_UIController.gameObject.SetActive(false);
                    m_UnDeadState = true;
                    m_DelaySkill = null;
                    // The particle is created on the first death and reactivated on later ones,
                    // because InitContoller only hides it.
                    if (m_UnDeadParticle==null)
                    {
                        m_UnDeadParticle = ParticleFactory.CreatParticle(40013, transform);
                    }else
                    {
                        m_UnDeadParticle.SetActive(true);
                    }
                    
                }
                

            }
        }
        /// <summary>
        /// Despawns the death particle and shows an effect. After one timer it starts a spin, a
        /// rise and a one-second shrink to scale 0. After a second timer it calls
        /// base.TriggerDisappear, so the base handling runs only after the animation.
        /// </summary>
        public override void TriggerDisappear()
        {
            if (m_UnDeadParticle!=null)
            {
                AssetManager.Instance.DeSpawn(m_UnDeadParticle);
                m_UnDeadParticle = null;
            }
            ShowEffect(40012);
            
            UnityTimer.Instance.StartTimer(1, () =>
            {
                transform.DOLocalRotate(new Vector3(0, 275, 270), 0.25f).SetLoops(1,LoopType.Incremental).SetEase(Ease.Linear);
                transform.DOLocalMoveY(0.9f, 1.0f);
                transform.DOScale(0, 1.0f);
                UnityTimer.Instance.StartTimer(1, () =>
                {
                    base.TriggerDisappear();
                });
            });
            
        }
        /// <summary>
        /// Mirrors m_DelaySkill into the panel. For example, Delay 3 shows "X 3步"; with no pending
        /// skill the icon and text are cleared.
        /// </summary>
        void RefreshDelaySkillShow()
        {
            if (m_DelaySkill != null)
            {
                m_UIController.m_SkillImage.enabled = true;
                m_UIController.m_SkillText.text = string.Format("X {0}步", m_DelaySkill.Delay);
            }
            else
            {
                m_UIController.m_SkillImage.enabled = false;
                m_UIController.m_SkillText.text = string.Empty;
            }
        }

        public override bool IsPlayerHadSkill()
        {
            // True when any active skill is configured, even if none of them resolved to
            // SkillData.
            return Info.ActiveSkill.Count>0;
        }
    }


}

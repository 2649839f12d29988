namespace Garvibex.Battle
{
    using System.Collections.Generic;
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// One character in a battle (base of MateController and EnemyController): its place in the
    /// formation, its health and HUD, its buffs and passive skills, hit and death, and for a mate
    /// the pet form it takes when it falls.
    /// </summary>
    public class BattleCharController : CharacterFSM
    {
        protected bool m_IsDead = false;
        protected bool m_IsInit = false;
        protected CharacterInfo m_CharInfo;
        protected CharacterGroup m_Group;
        protected int m_currentHp;
        protected UICharHpController m_UIController;
        protected List<BuffUseInfo> m_BuffDataMap = new List<BuffUseInfo>();

        private Coordinate m_BattlePos;
        private Camera m_BattleCamera;
        private CharacterFSM m_PetFSM;
        private bool m_IsPet = false;

        #region Properties
        public CharacterInfo CharInfo { get { return m_CharInfo; } }
        public CharacterGroup CharGroup { get { return m_Group; } }
        public Coordinate BattlePos { get { return m_BattlePos; } }
        public bool IsDead { get { return m_IsDead; } }
        public bool IsInit { get { return m_IsInit; } }
        public int CurrentHp { get { return m_currentHp; } }
        public int MaxHp
        {
            get
            {
                int hp = m_CharInfo != null ? m_CharInfo.Hp : 0;
                return hp + GetBuffValue(BattleBuffType.MaxHpChange, hp);
            }
        }
        public List<BuffUseInfo> Buffs { get { return m_BuffDataMap; } }

        /// <summary>
        /// Only a character whose row gives it health can lose it and fall (a team member's row
        /// has Hp 0: it takes hits but cannot fall).
        /// </summary>
        public bool HasHp { get { return MaxHp > 0; } }

        /// <summary>
        /// Alive, set up, and held by no move-limit buff.
        /// </summary>
        public bool IsPlayerCanMove
        {
            get { return m_IsInit && !m_IsDead && !HadBuff(BattleBuffType.MoveLimit); }
        }

        /// <summary>
        /// The HUD's object (what the pool takes back).
        /// </summary>
        public GameObject UIController
        {
            get { return m_UIController != null ? m_UIController.gameObject : null; }
        }

        /// <summary>
        /// The health bar of the HUD.
        /// </summary>
        public Component HpShowUI
        {
            get
            {
                if (m_UIController == null)
                {
                    return null;
                }
                return m_UIController.m_HpSlider != null ? (Component)m_UIController.m_HpSlider : m_UIController.transform;
            }
        }

        /// <summary>
        /// The pet form's pose machine: a CharacterFSM on a child object, else this character's own.
        /// </summary>
        public CharacterFSM PetFSM
        {
            get
            {
                if (m_PetFSM == null)
                {
                    CharacterFSM[] fsms = GetComponentsInChildren<CharacterFSM>(true);
                    for (int i = 0; i < fsms.Length; i++)
                    {
                        if (fsms[i] != this)
                        {
                            m_PetFSM = fsms[i];
                            break;
                        }
                    }
                    if (m_PetFSM == null)
                    {
                        m_PetFSM = this;
                    }
                }
                return m_PetFSM;
            }
        }
        public bool IsPet { get { return m_IsPet; } }
        #endregion

        /// <summary>
        /// Called by the subclass once its info is set: takes the slot, clears the buffs, times
        /// the poses from the model data and stands idle.
        /// </summary>
        public void Init(Coordinate pos)
        {
            InitFSM();
            m_BattlePos = pos;
            m_BuffDataMap.Clear();
            if (m_IsPet)
            {
                ChangeToPet(false);
            }
            if (m_CharInfo != null && m_CharInfo.ModelData != null)
            {
                CharModelData model = m_CharInfo.ModelData;
                if (model.AttackTime > 0) SetActionLength(CharActionType.Attack, model.AttackTime);
                if (model.ConjureTime > 0) SetActionLength(CharActionType.Skill, model.ConjureTime);
                if (model.HitTime > 0) SetActionLength(CharActionType.Hit, model.HitTime);
            }
            TriggerIdle();
            UpdateHp();
        }

        #region HUD
        public virtual void SetUI(UICharHpController uicontroller)
        {
            m_UIController = uicontroller;
            if (uicontroller != null)
            {
                uicontroller.gameObject.SetActive(true);
                uicontroller.SetTarget(transform, m_BattleCamera, null);
                UpdateHp();
            }
        }

        /// <summary>
        /// The camera the HUD follows this character with (the battle camera, or the skill
        /// show-time camera).
        /// </summary>
        public void SetUIBattleCamera(Camera camera)
        {
            m_BattleCamera = camera;
            if (m_UIController != null)
            {
                m_UIController.SetWorldCamera(camera);
            }
        }

        public void UpdateHp()
        {
            if (m_UIController != null)
            {
                m_UIController.SetHp(m_currentHp, MaxHp);
            }
        }

        public void ShowHpUI(bool isShow)
        {
            if (m_UIController != null)
            {
                m_UIController.ShowUI(isShow);
            }
        }

        /// <summary>
        /// The health has changed by changehp (already applied): the bar follows.
        /// </summary>
        public virtual void ChangeHpShow(int changehp)
        {
            UpdateHp();
        }

        public void AddDamageShow(DamageShow damage)
        {
            if (m_UIController != null && damage != null)
            {
                m_UIController.AddDamageShow(damage);
            }
        }
        #endregion

        #region Hit and death
        /// <summary>
        /// Takes the damage (none under an UnDamage buff, or without health) and answers the health
        /// left, never below 0.
        /// </summary>
        public virtual int GetDamage(int Damage)
        {
            if (HasHp && !HadBuff(BattleBuffType.UnDamage))
            {
                m_currentHp -= Damage;
                m_currentHp = m_currentHp < 0 ? 0 : m_currentHp;
            }
            return m_currentHp;
        }

        /// <summary>
        /// Heals up to the full health and answers the health now.
        /// </summary>
        public int Heal(int value)
        {
            if (!m_IsDead && HasHp)
            {
                m_currentHp += value;
                int max = MaxHp;
                m_currentHp = m_currentHp > max ? max : m_currentHp;
            }
            return m_currentHp;
        }

        /// <summary>
        /// True once the health is gone, even before the death has played.
        /// </summary>
        public bool IsTriggerDead()
        {
            return HasHp && m_currentHp <= 0;
        }

        /// <summary>
        /// Once the hits have landed: with no health left the character dies, loses its buffs and
        /// leaves the field.
        /// </summary>
        public virtual void RefreshCharState()
        {
            if (HasHp && m_currentHp <= 0 && !m_IsDead)
            {
                m_IsDead = true;
                DelAllBuff();
                ShowHpUI(false);
                TriggerDisappear();
            }
        }

        /// <summary>
        /// A move-limit buff has just landed.
        /// </summary>
        public virtual void MoveLimitStateRefresh()
        {
            TriggerVertigo();
        }

        public virtual bool IsPlayerHadSkill()
        {
            return false;
        }

        public void ShowEffect(int particleId)
        {
            ParticleFactory.CreatParticle(particleId, null, transform.position, transform.eulerAngles, true);
        }

        /// <summary>
        /// A hit effect at the character's "HitPos" child (its middle without one), or at its feet.
        /// </summary>
        public void ShowHitEffect(int particleId, SkillHitPos hitPos)
        {
            if (particleId == 0 || hitPos == SkillHitPos.None)
            {
                return;
            }
            Vector3 pos = transform.position;
            if (hitPos == SkillHitPos.HitPos)
            {
                Transform hit = transform.Find("HitPos");
                pos = hit != null ? hit.position : transform.position + new Vector3(0, 1, 0);
            }
            ParticleFactory.CreatParticle(particleId, null, pos, transform.eulerAngles, true);
        }

        /// <summary>
        /// The mate's pet form: shown instead of the model (or back).
        /// </summary>
        public void ChangeToPet(bool isPet)
        {
            m_IsPet = isPet;
            CharacterFSM pet = PetFSM;
            if (pet != this)
            {
                pet.gameObject.SetActive(isPet);
                if (animator != null && animator.gameObject != gameObject && animator.gameObject != pet.gameObject)
                {
                    animator.gameObject.SetActive(!isPet);
                }
            }
        }
        #endregion

        #region Buffs and passive skills
        /// <summary>
        /// A buff of the same row replaces the old one; a move limit stops the character at once.
        /// </summary>
        public void AddBuff(BattleBuffData data, int skillId)
        {
            if (data == null || m_IsDead)
            {
                return;
            }
            m_BuffDataMap.RemoveAll(b => b.Data.Id == data.Id);
            m_BuffDataMap.Add(new BuffUseInfo(data, skillId));
            if (data.Type == BattleBuffType.MoveLimit)
            {
                MoveLimitStateRefresh();
            }
        }

        public bool HadBuff(BattleBuffType type)
        {
            return m_BuffDataMap.Exists(b => b.Data.Type == type);
        }

        /// <summary>
        /// The sum of the buffs of that type, worked out against baseValue.
        /// </summary>
        public int GetBuffValue(BattleBuffType type, int baseValue)
        {
            int result = 0;
            DamageOperationArg arg = new DamageOperationArg();
            arg.BaseValue = baseValue;
            for (int i = 0; i < m_BuffDataMap.Count; i++)
            {
                if (m_BuffDataMap[i].Data.Type == type)
                {
                    result += m_BuffDataMap[i].Data.GetBuffValue(arg);
                }
            }
            return result;
        }

        public void DelAllBuff()
        {
            m_BuffDataMap.Clear();
        }

        /// <summary>
        /// Clears the harmful buffs: damage over time, move limits, and lowered attack or defence.
        /// </summary>
        public void DelDeBuff()
        {
            bool wasLimited = HadBuff(BattleBuffType.MoveLimit);
            m_BuffDataMap.RemoveAll(b => b.Data.Type == BattleBuffType.Damage || b.Data.Type == BattleBuffType.MoveLimit ||
                ((b.Data.Type == BattleBuffType.AtkChange || b.Data.Type == BattleBuffType.DefChange) && b.Data.Value < 0));
            if (wasLimited && !m_IsDead)
            {
                TriggerIdle();
            }
        }

        public List<BuffUseInfo> FindBuffCheck(BuffCheckTime checkTime)
        {
            return m_BuffDataMap.FindAll(b => b.CheckTime == checkTime);
        }

        /// <summary>
        /// A turn has passed for the buffs: spent ones drop off; a character freed from a move
        /// limit stands up again.
        /// </summary>
        public void CheckBuffTime()
        {
            bool wasLimited = HadBuff(BattleBuffType.MoveLimit);
            for (int i = m_BuffDataMap.Count - 1; i >= 0; i--)
            {
                if (m_BuffDataMap[i].CountDown())
                {
                    m_BuffDataMap.RemoveAt(i);
                }
            }
            if (wasLimited && !HadBuff(BattleBuffType.MoveLimit) && !m_IsDead)
            {
                TriggerIdle();
            }
        }

        /// <summary>
        /// The passive skills of this character that fire on that trigger (none once dead).
        /// </summary>
        public List<int> FindIfPassiveSkillUse(SkillTriggerType triggerType)
        {
            List<int> result = new List<int>();
            if (m_CharInfo != null && !m_IsDead)
            {
                for (int i = 0; i < m_CharInfo.PassiveSkill.Count; i++)
                {
                    SkillData data = SkillDataManager.Instance.GetData(m_CharInfo.PassiveSkill[i]);
                    if (data != null && data.TriggerType == triggerType)
                    {
                        result.Add(data.Id);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The character's turn is over: it stands idle again unless it is dead or held.
        /// </summary>
        public void EndTurn()
        {
            if (!m_IsDead && IsPlayerCanMove && CurrentAction != CharActionType.PreAttack)
            {
                TriggerIdle();
            }
        }
        #endregion

        /// <summary>
        /// Leaves the battle: the HUD goes back to the pool (unless already there) and the
        /// character is destroyed.
        /// </summary>
        public void DestroySelf()
        {
            DelAllBuff();
            if (m_UIController != null && AssetManager.Instance != null && m_UIController.transform.parent != AssetManager.Instance.transform)
            {
                AssetManager.Instance.DeSpawn(m_UIController.gameObject);
            }
            m_UIController = null;
            m_IsInit = false;
            Destroy(gameObject);
        }
    }
}

// 专用战斗物体
namespace Garvibex.Battle
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using PelviRio;
    using Garvibex.Core;
    using Garvibex.Battle;
    using Garvibex.UI;

    /// <summary>
    /// Result of one damage calculation: the amount plus flags for miss, resist, crit, reduced
    /// damage and whether it came from a normal attack, which defaults to true.
    /// </summary>
    public class SkillDamage
    {
        private int m_Value;
        private bool m_IsMiss = false;
        private bool m_IsResist = false;
        private bool m_IsCrit = false;
        private bool m_IsReduction = false; // 是否减了伤害
        private bool m_IsNormalAtk = true; // 是否是普通攻击

        public SkillDamage(int value, bool ismiss = false)
        {
            m_Value = value;
            m_IsMiss = ismiss;
        }

        /// <summary>
        /// Copies the value and the miss, crit, resist and reduction flags. IsNormalAtk is not
        /// copied and starts at true.
        /// </summary>
        public SkillDamage(SkillDamage copy)
        {
            m_Value = copy.Value;
            m_IsMiss = copy.IsMiss;
            m_IsCrit = copy.IsCrit;
            m_IsResist = copy.IsResist;
            m_IsReduction = copy.IsReduction;
        }

        public SkillDamage()
        {

        }

        public int Value { get { return m_Value; } set { m_Value = value; } }
        public bool IsMiss { get { return m_IsMiss; } set { m_IsMiss = value; } }
        public bool IsResist { get { return m_IsResist; } set { m_IsResist = value; } }
        public bool IsCrit { get { return m_IsCrit; } set { m_IsCrit = value; } }
        public bool IsReduction { get { return m_IsReduction; } set { m_IsReduction = value; } }
        public bool IsNormalAtk { get { return m_IsNormalAtk; } set { m_IsNormalAtk = value; } }

    }

    /// <summary>
    /// 战斗中的专用物件基类
    /// </summary>
    public abstract class BattleSpeObject
    {
        /// <summary>
        /// Configuration for this object. ObjectType reports None while it is null, and the base
        /// Build does nothing without it.
        /// </summary>
        protected BattleSpeObjectData m_Data; // 数据
        protected GameObject m_GameObject; // Unity GameObject

        protected BattleSpeObject()
        {

        }

        // 属性
        public BattleSpeObjectData Data { get { return m_Data; } }
        public GameObject SpeObject { get { return m_GameObject; } }
        public BattleSpeObjType ObjectType
        {
            get
            {
                BattleSpeObjType result = BattleSpeObjType.None;
                if(m_Data != null)
                {
                    result = m_Data.Type;
                }
                return result;
            }
        }


        // 方法
        
        /// <summary>
        /// 建造专用战斗物体
        /// </summary>
        /// <param name="buildPos">建造位置</param>
        public virtual GameObject Build(Transform buildPos)
        {
            // Loads the model only once: an existing instance is returned unchanged. Nothing is
            // loaded without data or a build position.
            if(m_GameObject == null && m_Data != null && buildPos != null)
            {
                m_GameObject = Singleton<AssetManager>.Instance.LoadInstance(m_Data.ModelName);
                if(m_GameObject != null)
                {
                    // The model is placed at the build point's world position and rotation without
                    // being parented to it.
                    m_GameObject.transform.position = buildPos.position;
                    m_GameObject.transform.rotation = buildPos.rotation;
                }
            }
            return m_GameObject;
        }
        /// <summary>
        /// 销毁物体
        /// </summary>
        public virtual void Destroy()
        {
            if(m_GameObject != null)
            {
                // Hands the instance back through the asset manager's DeSpawn instead of
                // destroying it directly.
                Singleton<AssetManager>.Instance.DeSpawn(m_GameObject);
            }
        }

        /// <summary>
        /// 游戏中回合使用一次
        /// </summary>
        public virtual void UseageInLogic()
        {

        }

    }

    /// <summary>
    /// 护盾物体
    /// </summary>
    public class ShieldObject : BattleSpeObject
    {
        /// <summary>
        /// Remaining shield uses. UseageInLogic spends one per round, and CanUse is true while the
        /// value is above zero.
        /// </summary>
        private int m_ShieldHp; // 持有的护盾HP
        private CharacterGroup m_ShieldGroup; // 拥有护盾的阵营
        // 副件
        private Transform m_AtkPos; // 发射点
        private Transform m_HitPos; // 受击效果点
        private GameObject m_NormalState; // 正常状态
        private GameObject m_LastOneState; // 最后一次使用状态
        /// <summary>
        /// The start, normal and lastone children are visual states. RefreshState shows normal
        /// while more than one use remains and lastone at one or fewer.
        /// </summary>
        private GameObject m_StartState; // 开始状态

        /// <summary>
        /// 护盾物体
        /// </summary>
        /// <param name="data">护盾专用NPC数据</param>
        /// <param name="ShieldHp">护盾HP</param>
        /// <param name="group">护盾归属哪个阵营</param>
        public ShieldObject(BattleSpeObjectData data, int ShieldHp, CharacterGroup group)
        {
            m_Data = data;
            m_ShieldHp = ShieldHp;
            m_ShieldGroup = group;
        }

        // 属性
        public int ShieldHp { get { return m_ShieldHp; } } // 护盾HP
        public CharacterGroup ShieldGroup { get { return m_ShieldGroup; } } // 护盾阵营
        public Transform AtkPos { get { return m_AtkPos; } } // 发射点
        public Transform HitPos { get { return m_HitPos; } } // 受击位置
        public bool CanUse
        {
            get
            {
                bool result = false;
                if(m_ShieldHp > 0)
                {
                    result = true;
                }
                return result;
            }
        }

        public override GameObject Build(Transform buildPos)
        {
            // After the base build, the code looks up the fire and hit points and the normal and
            // lastone states by name, hiding both states while the start state is shown.
            GameObject result = base.Build(buildPos);
            if(result != null)
            {
                // 根据对象层级寻找各点
                GameObject atkPosObj = GameUtility.FindAllChildByName(result, "AtkPos");
                if(atkPosObj != null)
                {
                    m_AtkPos = atkPosObj.transform;
                }
                GameObject hitPosObj = GameUtility.FindAllChildByName(result, "HitPos");
                if (hitPosObj !=  null)
                {
                    m_HitPos = hitPosObj.transform;
                }

                m_NormalState = GameUtility.FindChildByName(result, "normal");
                if(m_NormalState != null)
                {
                    m_NormalState.SetActive(false);
                }
                m_LastOneState = GameUtility.FindChildByName(result, "lastone");
                if (m_LastOneState != null)
                {
                    m_LastOneState.SetActive(false);
                }
                m_StartState = GameUtility.FindAllChildByName(result, "start");
                if(m_StartState != null)
                {
                    m_StartState.SetActive(true);
                    // After 3 seconds the normal or lastone state is shown, and half a second
                    // later the start state is hidden. RefreshState hides start only when normal
                    // and lastone both exist, which is why the second timer hides it on its own.
                    Singleton<UnityTimer>.Instance.StartTimer(3.0f, () =>
                        {
                            RefreshState();
                            Singleton<UnityTimer>.Instance.StartTimer(0.5f, () =>
                                {
                                    m_StartState.SetActive(false);
                                });
                        });

                }

            }
            
            
            return result;
        }

        public override void Destroy()
        {
            // Re-enables all three state children and raises the shield-destroy event when an
            // EventSystem instance exists. Only then is the model despawned.
            if (m_NormalState != null)
            {
                m_NormalState.SetActive(true);
            }
            if (m_LastOneState != null)
            {
                m_LastOneState.SetActive(true);
            }
            if (m_StartState != null)
            {
                m_StartState.SetActive(true);
            }

            if(Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.FireBattleShieldDestroyEvent(this, null);
            }
            base.Destroy();
        }
        /// <summary>
        /// 重设HP 后续有需要会使用
        /// </summary>
        /// <param name="hp">HP数值</param>
        public void ResetHp(int hp)
        {
            // ResetHp only raises the shield. ResetHp(3) with 5 left keeps 5, while ResetHp(8)
            // sets 8. The display is refreshed either way.
            if(hp > m_ShieldHp)
            {
                m_ShieldHp = hp;
            }
            RefreshState();
        }
        /// <summary>
        /// 游戏中回合使用一次
        /// </summary>
        public override void UseageInLogic()
        {
            // Spends one use per round but neither refreshes visuals nor destroys the shield;
            // Useage does both.
            m_ShieldHp--;
        }
        /// <summary>
        /// 使用创伤 Hp表示，可以减掉HP
        /// </summary>
        /// <param name="showHpState">展示的HP状态</param>
        /// <param name="callback">回调</param>
        public void Useage(int showHpState, Callback callback)
        {
            // 粒子特效
            if(m_AtkPos != null)
            {
                ParticleFactory.CreatParticle(40048, m_HitPos);
            }
            // Useage does not change the HP itself, so the visuals and the destroy check show
            // whatever UseageInLogic has already spent. At 0 or below, the object is destroyed
            // after the callback runs.
            RefreshState();
            
            if(callback != null)
            {
                callback();
            }

            if(m_ShieldHp <= 0)
            {
                Destroy();
            }
        }
        
        /// <summary>
        /// 刷新状态
        /// </summary>
        private void RefreshState()
        {
            // Does nothing unless both the normal and lastone children exist. For example, 3 uses
            // left shows normal, while 1 or 0 shows lastone.
            if(m_NormalState != null && m_LastOneState != null)
            {
                if (m_StartState != null)
                {
                    m_StartState.SetActive(false);
                }
                bool normal = m_ShieldHp > 1;
                m_NormalState.SetActive(normal);
                m_LastOneState.SetActive(!normal);
            }
        }
    }

    /// <summary>
    /// 底板物件，用于可消除底板
    /// </summary>
    public class BattleBlockObject : BattleSpeObject
    {
        private Transform m_AtkPos;
        BattleBlockManager m_Manager;
        /// <summary>
        /// Per-object copies of the data's limits, so progress is counted on these copies and not
        /// on the data's own limit list.
        /// </summary>
        private List<BlockLimitData> m_Limit = new List<BlockLimitData>(); // 底板物件的消除限制

        public BattleBlockObject(BattleSpeObjectData data)
        {
            m_Data = data;
            
            for (int i = 0; i < data.BlockLimit.Count; i++)
            {
                m_Limit.Add(new BlockLimitData(data.BlockLimit[i].Type, data.BlockLimit[i].Count));
            }
        }
        // 属性
        public Transform AtkPos { get { return m_AtkPos; } }

        public override GameObject Build(Transform buildPos)
        {
            GameObject result = base.Build(buildPos);
            if(result != null)
            {
                GameObject atkPosObj = GameUtility.FindAllChildByName(result, "AtkPos");
                if(atkPosObj != null)
                {
                    m_AtkPos = atkPosObj.transform;
                }

                // build完成后取targetx
                BattleBlockManager m_mng = result.GetComponent<BattleBlockManager>();
                if (m_mng != null)
                {
                    m_Manager = m_mng;
                    // The manager shows the initial targets as soon as the model is built, and
                    // Useage refreshes it after each collection.
                    m_Manager.RefreshTarget(m_Limit);
                }
            }
            
            return result;
        }

        /// <summary>
        /// 游戏中回合使用一次
        /// </summary>
        public override void UseageInLogic()
        {
            // Each round collects once on every limit whose Count is still above zero.
            for (int i = 0; i < m_Limit.Count; i++)
            {
                // 未限制完成的以回合消除计算
                if (m_Limit[i].Count > 0)
                {
                    m_Limit[i].Collect();
                }
            }
        }

        /// <summary>
        /// 可以使用的方法，检查底板限制
        /// </summary>
        /// <param name="type">消除类型</param>
        /// <param name="count">消除数量</param>
        /// <returns>底板是否可以销毁,true可销毁/not false不可销毁</returns>
        public bool Useage(CollectType type, int count)
        {
            // Only limits of the matching type that are not yet complete take the count. With no
            // limits at all, CheckLimit is true, so the first call destroys the block and returns
            // true.
            bool result = false;
            for (int i = 0; i < m_Limit.Count; i++)
            {
                if (m_Limit[i].Type == type && !m_Limit[i].LimitComplete())
                {
                    m_Limit[i].Collect(count);
                    if (m_Manager != null)
                    {
                        m_Manager.RefreshTarget(m_Limit);
                    }
                }
            }
            // 限制检查
            if (CheckLimit())
            {
                Destroy();
                result = true;
            }
            return result;
        }
        /// <summary>
        /// 检查是否限制完成了
        /// </summary>
        /// <returns>消除完成了吗？true是，false否</returns>
        private bool CheckLimit()
        {
            bool result = true;
            for (int i = 0; i < m_Limit.Count; i++)
            {
                if (!m_Limit[i].LimitComplete())
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// 获得当前的Limit信息的对应transform,如果有限制，返回transform，不存在限制返回null
        /// </summary>
        /// <param name="type">查询的方块类型</param>
        /// <returns>对应方块类型的限制Transform</returns>
        public Transform GetLimitSprit(BlockType type)
        {
            // Checks every limit and keeps the last match, comparing the collect type and block
            // type by their integer values. Limit i maps to entry i of the manager's target
            // sprites.
            Transform result = null;
            for (int i = 0; i < m_Limit.Count; i++)
            {
                if ((int)m_Limit[i].Type == (int)type && !m_Limit[i].LimitComplete())
                {
                    result = m_Manager.m_TargetSprite[i].transform;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// buff专用物件，用于场上buff的展示
    /// </summary>
    public class BuffEffectTextObj : BattleSpeObject
    {
        private SkillData m_skillData;
        private BuffText m_Script;
        /// <summary>
        /// BUff效果展示物体构造方法
        /// </summary>
        /// <param name="data">技能数据</param>
        public BuffEffectTextObj(SkillData data)
        {
            // The data always comes from entry 5 of the data manager. Build does not use its model
            // name and loads a prefab named from the skill id instead.
            m_Data = BattleSpeObjectDataManager.Instance.GetData(5);
            m_skillData = data;
        }
        // 属性
        public SkillData skillData{ get { return m_skillData; } }
        public BuffText Script { get { return m_Script; } }

        /// <summary>
        /// Build方法需要传入的类型限制
        /// </summary>
        /// <param name="buildPos">展示位置 using TopBlockTransform</param>
        /// <returns>返回Build后的gameobject 不成功则返回null</returns>
        public override GameObject Build(Transform buildPos)
        {
            // The prefab name comes from the skill id, so skill 12 loads BuffText_12.
            string modelName = string.Format("BuffText_{0}", m_skillData.Id);
            m_GameObject = Singleton<AssetManager>.Instance.LoadInstance(modelName);
            if(m_GameObject != null)
            {
                // Unlike the base Build, the text is parented to the build point at its origin
                // with unit scale.
                m_GameObject.transform.SetParent(buildPos);
                m_GameObject.transform.localPosition = Vector3.zero;
                m_GameObject.transform.localScale = Vector3.one;
                m_Script = m_GameObject.GetComponent<BuffText>();
                if(m_Script != null)
                {
                    m_Script.Init(m_skillData);
                }
            }
            return m_GameObject;
        }

        /// <summary>
        /// 游戏中回合使用一次
        /// </summary>
        public override void UseageInLogic()
        {
            if(m_Script != null)
            {
                // Buff skills count a round only when their buff data has a positive Time, and
                // block skills always count. Shield skills are counted in UseUnDamage instead. The
                // object is removed once the text reports completion.
                if (m_skillData.Type == SkillType.Buff)
                {
                    BattleBuffData data = BattleBuffDataManager.Instance.GetData(m_skillData.TypeArg1);
                    if(data != null && data.Time > 0)
                    {
                        m_Script.Useage();
                    }
                }else if(m_skillData.Type == SkillType.Block)
                {
                    m_Script.Useage();
                }
                
                if(m_Script.IsComplete())
                {
                    Destroy();
                }
            }
        }

        /// <summary>
        /// 屏蔽伤害后使用回合
        /// </summary>
        public void UseUnDamage()
        {
            // Counts one use each time damage is blocked, and only for shield skills.
            if(m_skillData.Type == SkillType.Shield)
            {
                m_Script.Useage();
                if (m_Script.IsComplete())
                {
                    Destroy();
                }
            }
            
        }

        public void Refresh()
        {
            if(m_Script != null && m_skillData != null)
            {
                // Re-runs Init on the existing text with the current skill data, without loading a
                // new instance.
                m_Script.Init(m_skillData);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}

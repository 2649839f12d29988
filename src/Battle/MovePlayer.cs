/*
 * Holds the per-character data the battle uses to run and rank moves. ActionCharacterInfo records
 * a board position with an attack type and count. HeroActionInfo extends it with the full list of
 * eliminations and a skill check against the hero's leader types. BattleMovePlayer turns either
 * kind into the object the battle acts on, paired with a character controller.
 * BattleHpComparePlayer orders candidates so that the living character with the lowest HP comes
 * first.
 */
namespace Garvibex.Battle
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Garvibex.Core;

    /// <summary>
    /// 战斗移动的角色信息
    /// </summary>
    public class ActionCharacterInfo
    {
        protected Coordinate m_Pos; // 位置
        protected CoreAttackType m_AtkType; // 攻击类型
        protected int m_AtkCount; // 攻击次数
        /// <summary>
        /// Only HeroActionInfo sets this to true, and BattleMovePlayer reads it before casting to
        /// HeroActionInfo.
        /// </summary>
        protected bool m_HeroInfo = false; // 是不是英雄信息
        /// <summary>
        /// Takes the attack type and count directly from one elimination record.
        /// </summary>
        public ActionCharacterInfo(Coordinate pos, BlockEliminateInfo info)
        {
            m_Pos = pos;
            m_AtkType = info.attackType;
            m_AtkCount = info.count;
            m_HeroInfo = false;
        }
        /// <summary>
        /// A plain move with a single normal attack.
        /// </summary>
        public ActionCharacterInfo(Coordinate pos)
        {
            m_Pos = pos;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 1;
            m_HeroInfo = false;
        }
        /// <summary>
        /// Leaves every field at its default. HeroActionInfo uses this constructor and assigns each
        /// field itself.
        /// </summary>
        public ActionCharacterInfo()
        {

        }

        public Coordinate Pos { get { return m_Pos; } }
        public CoreAttackType AtkType { get { return m_AtkType; } }
        public int AtkCount { get { return m_AtkCount; } }
        public bool HeroInfo { get { return m_HeroInfo; } }
    }

    /// <summary>
    /// 英雄信息拓展
    /// </summary>
    public class HeroActionInfo : ActionCharacterInfo
    {
        private List<BlockEliminateInfo> m_EliminateCount = new List<BlockEliminateInfo>(); // 消除种类
        /// <summary>
        /// Starts as a normal attack with a count of 0. It switches to Skill as soon as any
        /// elimination has a type in the hero's LeaderAddedType together with a Skill attack type.
        /// For example, records A (Normal) and B (Skill) with B's type in the leader list give
        /// Skill.
        /// </summary>
        public HeroActionInfo(Coordinate pos, CoreEliminateInfoCommand command, MateController hero)
        {
            m_Pos = pos;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 0;
            m_EliminateCount.AddRange(command.info);
            m_HeroInfo = true;

            // 检查攻击类型
            for (int i = 0; i < m_EliminateCount.Count; i++)
            {
                // Reads command.info, which holds the same entries in the same order as
                // m_EliminateCount after the AddRange.
                BlockEliminateInfo info = command.info[i];
                if(hero.Info.LeaderAddedType.Contains(info.type) && info.attackType == CoreAttackType.Skill)
                {
                    m_AtkType = CoreAttackType.Skill; // 技能攻击
                    break;
                }
            }
        }

        public List<BlockEliminateInfo> EliminateCount { get { return m_EliminateCount; } }
    }

    /// <summary>
    /// 战斗中角色移动对象
    /// </summary>
    public class BattleMovePlayer
    {
        private Coordinate m_Pos; // 现在位置
        private CoreAttackType m_AtkType; // 攻击类型
        private int m_AtkCount; // 攻击次数
        private BattleCharController m_Controller; // 角色控制器
        private List<BlockEliminateInfo> m_ActionInfo = new List<BlockEliminateInfo>(); // 英雄的行动信息
        private bool m_IsMoved = false; // 是否已经移动完
        private bool m_IsPlayerCanMove = true; // 是否是玩家可操作的角色
        /// <summary>
        /// 战斗移动角色构造
        /// </summary>
        /// <param name="pos">当前位置</param>
        /// <param name="controller">角色控制器</param>
        /// <param name="playerCanMove">是否是玩家可移动角色</param>
        public BattleMovePlayer(Coordinate pos, BattleCharController controller, bool playerCanMove = true)
        {
            // Defaults to one normal attack, and the action info list stays empty.
            m_Pos = pos;
            m_Controller = controller;
            m_IsPlayerCanMove = playerCanMove;
            m_IsMoved = false;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 1;
        }
        /// <summary>
        /// 战斗移动角色构造
        /// </summary>
        /// <param name="controller">角色控制器</param>
        /// <param name="playerCanMove">是否是玩家可移动角色</param>
        public BattleMovePlayer(BattleCharController controller, bool playerCanMove = true)
        {
            // Takes the position from the controller's current BattlePos instead of a passed
            // coordinate.
            m_Pos = controller.BattlePos;
            m_Controller = controller;
            m_IsPlayerCanMove = playerCanMove;
            m_IsMoved = false;
            m_AtkType = CoreAttackType.Normal;
            m_AtkCount = 1;
        }
        /// <summary>
        /// 战斗移动角色构造
        /// </summary>
        /// <param name="info">移动角色信息</param>
        /// <param name="playerCanMove">是否是玩家移动角色</param>
        public BattleMovePlayer(ActionCharacterInfo info, BattleCharController controller, bool playerCanMove = true)
        {
            m_Pos = info.Pos;
            m_AtkType = info.AtkType;
            m_AtkCount = info.AtkCount;
            m_Controller = controller;
            m_IsPlayerCanMove = playerCanMove;
            m_IsMoved = false;
            // For hero info, the list reference itself is stored, so this object and the
            // HeroActionInfo share one elimination list. Any other info leaves the empty list.
            if(info.HeroInfo)
            {
                HeroActionInfo heroInfo = (HeroActionInfo)info;
                m_ActionInfo = heroInfo.EliminateCount;
            }
        }

        // 属性
        public Coordinate Pos { get { return m_Pos; } } 
        public CoreAttackType AtkType { get { return m_AtkType; } }
        public int AtkCount { get { return m_AtkCount; } }
        public BattleCharController Controller { get { return m_Controller; } }
        public bool IsPlayerCanMove { get { return m_IsPlayerCanMove; } }
        public List<BlockEliminateInfo> ActionInfo { get { return m_ActionInfo; } }
        /// <summary>
        /// IsMoved is the only field that can change after construction.
        /// </summary>
        public bool IsMoved { get { return m_IsMoved; } set { m_IsMoved = value; } }
    }

    /// <summary>
    /// 战斗中寻找血量最少角色的结构
    /// </summary>
    public class BattleHpComparePlayer : IComparable
    {
        private Coordinate m_Pos;
        private int m_Hp;
        private int m_RebirthHp;
        /// <summary>
        /// 构造楼层移动结构
        /// </summary>
        /// <param name="pos">角色位置</param>
        /// <param name="hp">角色HP</param>
        /// <param name="rebirthHp">角色复活HP</param>
        public BattleHpComparePlayer(Coordinate pos, int hp, int rebirthHp = 0)
        {
            m_Pos = pos;
            m_Hp = hp;
            m_RebirthHp = rebirthHp;
        }

        // 属性
        public Coordinate Pos { get { return m_Pos; } }
        public int Hp { get { return m_Hp; } }
        public int Rebirth { get { return m_RebirthHp; } }
        // hp有效值
        public int EffectiveValue
        {
            get
            {
                // Falls back to rebirth HP when current HP is 0. For example, hp 0 with rebirth 20
                // gives 20, while hp 35 gives 35.
                int value = m_Hp == 0 ? m_RebirthHp : m_Hp;
                return value;
            }
        }

        /// <summary>
        /// Sorting ascending puts living characters with lower HP first: 30 against 50 gives -20.
        /// Characters at 0 HP with higher rebirth HP come first: rebirth 10 against 40 gives 30,
        /// which places the 40 ahead. Any living character sorts before one at 0 HP.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            BattleHpComparePlayer player = obj as BattleHpComparePlayer;
            if(player.Hp != 0 && m_Hp != 0)
            {
                result = m_Hp - player.Hp;
            }
            else if(player.Hp == 0 && m_Hp == 0)
            {
                result = player.m_RebirthHp - m_RebirthHp;
            }
            else
            {
                // One alive and one at zero: the alive one sorts first.
                result = m_Hp != 0 ? -1 : 1;
            }
            return result;
        }
    }
}

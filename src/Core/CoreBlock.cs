/*
 * BlockInitArg carries a block id, an optional buff id, a coordinate and the owning pan into the
 * CoreBlock constructor. A CoreBlock is one cell's content on the board: a base layer
 * (m_blockData) and an optional buff layer (m_buffData), with m_isBuffEffect marking whether the
 * buff layer is active. When it is active, the buff layer decides picking, switching, matching,
 * falling, relocation and which elimination count is spent. Eliminate spends that count, removing
 * the buff when it runs out or reporting that the base block needs further elimination. The
 * ChangeToType overloads and the random changes replace base data while keeping a gift's collect
 * id, and ChangeUniqueType rerolls against the pan's match check.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;

namespace Garvibex.Core
{
    public class BlockInitArg
    {
        public int Id;
        public int BuffID;
        public Coordinate Coord;
        public CoreBlockPan Pan;
		public string Name;
        public BlockInitArg(CoreBlockPan pan)
        {
            Pan = pan;
        }
    }

    /// <summary>
    /// Block is the basic object on the panel
    /// Block id may change during battle
    /// </summary>
    [Serializable]
    public class CoreBlock : ICollectable
    {
        bool m_isPicked;
        EliminateState m_eliminate;
        Coordinate m_coord;
        protected CoreBlockPan m_pan;
        bool m_isBuffEffect = false;
        BlockState m_blockState;//格子状态

        /// <summary>
        /// Filled through CopyDataFrom into a new object, rather than holding the manager's
        /// instance directly.
        /// </summary>
        BlockInstanceData m_blockData;
        BlockBuffData m_buffData;//格子如果变为了障碍方块则格子本身的id并不会变化，此时存储该障碍方块

        public CoreBlock(BlockInitArg arg)
        {
            m_pan = arg.Pan;
            m_coord = arg.Coord;
            m_eliminate = EliminateState.Normal;

            //BlockInstanceData 用来存储优先级小的方块信息
            m_blockData = new BlockInstanceData();
            m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(arg.Id));

            //如果初始的Buffid存在
            if (arg.BuffID != 0)
            {
                // The buff layer is active only when a non-zero buff id was given.
                m_isBuffEffect = true;
                m_buffData = new BlockBuffData();
                m_buffData.CopyDataFrom(BlockBuffDataManager.Instance.GetData(arg.BuffID));    
            }
            else
            {
                m_isBuffEffect = false;
                // Even without a buff an empty BlockBuffData is kept, so members such as
                // IsObstacle can read its Id without a null check.
                m_buffData = new BlockBuffData();
            }
        }

        //存储了格子的状态
        public BlockState State
        {
            get
            {
                return m_blockState;
            }
            set
            {
                m_blockState = value;
            }
        }

        public bool IsPicked
        {
            get
            {
                return m_isPicked;
            }
        }

        public BlockType Type
        {
            get
            {
                return (BlockType)ID;
            }
        }

        public int ID
        {
            get
            {
                return m_blockData.Id;
            }
        }

        /// <summary>
        /// Life is the base layer's remaining elimination count.
        /// </summary>
        public int Life
        {
            get
            {
                return Data.EliminateData.EliminateArg1;
            }
            set
            {
                // The setter adds one whatever value is assigned, so Life++ in Recover raises the
                // count by exactly one.
                Data.EliminateData.EliminateArg1++;
            }
        }

        public virtual string Name
        {
            get
            {
                // A non-zero count is appended to the name; for example, name "x" with count 2
                // gives "x_2".
                if (m_blockData.EliminateData.EliminateArg1 != 0)
                {
                    return string.Format("{0}_{1}", m_blockData.Name, m_blockData.EliminateData.EliminateArg1.ToString());
                }
                else
                {
                    return m_blockData.Name;
                }
            }
            set
            {
                m_blockData.Name = value;
            }
        }

        public string BuffName
        {
            get
            {
                // With no active buff layer the buff name is empty.
                if (m_isBuffEffect)
                {
                    if (m_buffData.EliminateData.EliminateArg1 != 0)
                    {
                        return string.Format("{0}_{1}", m_buffData.Name, m_buffData.EliminateData.EliminateArg1.ToString());
                    }
                    else
                    {
                        return m_buffData.Name;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                m_buffData.Name = value;
            }
        }

        public bool IsBuffEffected
        {
            get
            {
                return m_isBuffEffect;
            }
        }

        public BlockInstanceData Data
        {
            get
            {
                return m_blockData;
            }
            set
            {
                m_blockData = value;
            }
        }
        public BlockBuffData BuffData
        {
            get
            {
                return m_buffData;
            }
        }

        public Coordinate Coord
        {
            get
            {
                return m_coord;
            }
            set
            {
                m_coord = value;
            }
        }

        public EliminateState EliminateState
        {
            get
            {
                return m_eliminate;
            }
            set
            {
                m_eliminate = value;
            }
        }

        /// <summary>
        /// 最高优先级的方块决定了格子是否能被点击
        /// </summary>
        public bool CanPick
        {
            get
            {
                if (m_isBuffEffect)
                {
                    // Reads the same Switch flag that CanSwitch uses, taken from the active layer.
                    return m_buffData.MoveData.Switch;
                }
                else
                {
                    return m_blockData.MoveData.Switch;
                }
            }
        }

        /// <summary>
        /// 最高格子决定一个方块的状态
        /// </summary>
        public bool CanSwitch
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.MoveData.Switch;
                }
                else
                {
                    return m_blockData.MoveData.Switch;
                }
            }
        }

        /// <summary>
        /// 最高格子决定一个方块的状态
        /// </summary>
        public bool CanMatch
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.MatchData.Match;
                }
                else
                {
                    return m_blockData.MatchData.Match;
                }
            }
        }

        /// <summary>
        /// 最高格子决定一个方块的状态
        /// </summary>
        public bool CanFall
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.MoveData.Fall;
                }
                else
                {
                    return m_blockData.MoveData.Fall;
                }
            }
        }
        public bool CanRelocate
        {
            get
            {
                if (m_isBuffEffect)
                {
                    return m_buffData.Relocate;
                }
                else
                {
                    return m_blockData.Relocate;
                }
            }
        }

        public MatchType MatchType
        {
            get
            {
                // Always taken from the base layer, even while a buff is active.
                return m_blockData.MatchData.MatchType;
            }
        }

        public bool IsSkillEffected
        {
            get
            {
                // True when a buff layer is active or the base id is a skill block.
                if (m_isBuffEffect)
                {
                    return true;
                }
                else
                {
                    if (CoreDefine.IsSkill(m_blockData.Id))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        public int LifeCD
        {
            get
            {
                return m_blockData.TurnData.LifeCD;
            }
            set
            {
                m_blockData.TurnData.LifeCD = value;
            }
        }

        public bool IsHurt
        {
            get
            {
                // Compares the current count with the configured count for this ID. For example,
                // configured 3 and current 2 means the block is hurt.
                return Life!=BlockInstanceDataManager.Instance.GetData(ID).EliminateData.EliminateArg1;
            }
        }

        public virtual Vector3 Position
        {
            get
            {
                return CoreUtility.CoordinateToPosition(Coord);
            }
        }

        public bool CanTrigger
        {
            get
            {
                return m_blockData.CanTrigger;
            }
        }

        //选择某个格子
        public void Pick()
        {
            // Picking is idempotent. UnPick clears the flag unconditionally.
            if(m_isPicked==false)
                m_isPicked = true;
        }

        public void UnPick()
        {
            m_isPicked = false;
        }

        public void RemoveBuff()
        {
            m_isBuffEffect = false;
            // Replaces the buff with an empty one, so the base layer decides again.
            m_buffData = new BlockBuffData();
        }

        public void Recover()
        {
            Life++;

            // Once the count is back to its configured value, RecoverCD is restored from
            // configuration.
            if (!IsHurt)
            {
                m_blockData.EliminateData.RecoverCD = BlockInstanceDataManager.Instance.GetData(ID).EliminateData.RecoverCD;
            }
        }
        
        public virtual void PlaceBlock(Coordinate coord)
        {
            m_coord = coord;
        }

       /// <summary>
       /// 消耗次数，当消耗次数耗完的时候，方块变为普通方块
       /// </summary>
       /// <param name="useFan"></param>
       /// <returns></returns>
        public virtual bool Eliminate(bool useFan)
        {
            bool needMoreEliminate=false;
            // The active layer's elimination data is used. An Id of 0 means no elimination data,
            // and the method returns false.
            CoreEliminateData data = IsBuffEffected ? m_buffData.EliminateData : Data.EliminateData;
            if (data.Id != 0)
            {
                if (CoreDefine.IsEnergy(ID))
                {
                    // Energy blocks hand elimination to the pan's energy manager and spend no
                    // count here.
                    m_pan.EnergyManager.EliminateBlock(this);
                }
                else
                {
                    if (CoreDefine.IsInjection(ID))
                    {
                        // Injection blocks only raise the manager's flag, then continue with the
                        // normal count handling.
                        m_pan.InjectManager.IsInjectionEliminated = true;
                    }
                    if (data.EliminateArg1 >= 0)
                    {
                        //消耗次数
                        int consum = useFan ? data.EliminateArg1 : 1;
                        data.EliminateArg1 -= consum;

                        if (data.EliminateArg1 <= 0)
                        {
                            data.EliminateArg1 = 0;//方块的剩余消耗次数为0
                            if (IsBuffEffected)
                            {
                                RemoveBuff();
                            }
                            else
                            {
                                needMoreEliminate = true;
                            }
                        }
                    }
                }

            }
            return needMoreEliminate;
        }

        /// <summary>
        /// 更改方块的类型
        /// </summary>
        /// <param name="blockInstanceID"></param>
        /// <param name="buffID"></param>
        public void ChangeToType(int blockInstanceID, int buffID)
        {
            // Gift status is judged from the block's id before the change, and its collect id is
            // restored afterward.
            bool IsGift = CoreDefine.IsGift(ID);
            int blockCollectId = 0;
            if (IsGift)
            {
                blockCollectId = m_blockData.BlockCollectID;
            }

            // The base data changes only when blockInstanceID is a block id. The buff layer is set
            // or cleared in every case.
            if (CoreDefine.IsBlock(blockInstanceID))
            {
                var data = BlockInstanceDataManager.Instance.GetData(blockInstanceID);
                m_blockData.CopyDataFrom(data);
            }

            //当格子变为障碍物方块时，原本的格子不会变化。但是对应的格子数据中存储了障碍方块的数据
            if (buffID != 0)
            {
                m_isBuffEffect = true;
                m_buffData = new BlockBuffData();
                m_buffData.CopyDataFrom(BlockBuffDataManager.Instance.GetData(buffID));
            }
            else
            {
                m_isBuffEffect = false;
                m_buffData = new BlockBuffData();
            }

            if (IsGift)
            {
                m_blockData.BlockCollectID = blockCollectId;
            }
        }

        /// <summary>
        /// 把当前的方块变更为另外一个种类的方块
        /// </summary>
        /// <param name="data"></param>
        public void ChangeToType(BlockInstanceData data)
        {
            bool IsGift = CoreDefine.IsGift(ID);
            int blockCollectId = 0;
            if (IsGift)
            {
                blockCollectId = m_blockData.BlockCollectID;
            }

            // Stores the passed object itself rather than copying it, so later edits through
            // either reference affect this block.
            m_blockData = data;  

            if (IsGift)
            {
                m_blockData.BlockCollectID = blockCollectId;
            }
        }

        public virtual void Remove()
        {
            // Clears this block's cell in the pan. The block keeps its own Coord.
            m_pan[Coord] = null;
        }

        /// <summary>
        /// Change to a block that on the stage
        /// Not Include Jam Block
        /// Include Skill Block
        /// 怪物发动技能变为相似方块
        /// </summary>
        public void ChangeRandomType()
        {
            // Picks uniformly from the pan's on-battle types, with an exclusive upper bound. The
            // buff layer is left untouched.
            BlockType[] blocktypes = m_pan.OnBattleTypes;
            int selectid = UnityEngine.Random.Range(0, blocktypes.Length);
            int blockid = (int)blocktypes[selectid];

            m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(blockid));
        }

        /// <summary>
        /// 变动后需要进行逻辑判断防止出现构成三消的情形
        /// 变为战场上存在的种类块，包括野生方块与精灵方块
        /// </summary>
        public void ChangeUniqueType()
        {
            // A local copy of the types, so failed types can be removed without touching the pan's
            // array.
            List<BlockType> blocktypes = new List<BlockType>( m_pan.OnBattleTypes);
            int selectid = UnityEngine.Random.Range(0, blocktypes.Count);
            int blockid = (int)blocktypes[selectid];

            m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(blockid));

            CoreMatchListUnit userdmatch = m_pan.CheckMatchSingle(Coord);

            // Each type that still forms a match at Coord is removed and another is drawn. For
            // example, with [A,B,C], if A completes a three the next pick is from [B,C]. If no
            // types remain, an error is logged and the last type is kept.
            while (
                userdmatch.Method == MatchMethod.MatchFive ||
                userdmatch.Method == MatchMethod.MatchFourH ||
                userdmatch.Method == MatchMethod.MatchFourV ||
                userdmatch.Method == MatchMethod.MatchL ||
                userdmatch.Method == MatchMethod.MatchT ||
                userdmatch.Method == MatchMethod.MatchThree
                )
            {
                blocktypes.Remove(( BlockType)m_blockData.Id);
                if (blocktypes.Count == 0)
                {
                    GameDebug.LogError("Change Unique Type Error");
                    break;
                }
                selectid = UnityEngine.Random.Range(0, blocktypes.Count);
                blockid = (int)blocktypes[selectid];
                 m_blockData.CopyDataFrom(BlockInstanceDataManager.Instance.GetData(blockid));

                userdmatch = m_pan.CheckMatchSingle(Coord);
            }
        }

        public bool ShouldCollectNow()
        {
            bool shouldCollect = false;
            // Only shield and collect blocks can be collected. They are collected when their
            // coordinate is one of the pan's configured collect spots.
            if (CoreDefine.IsShield(ID)||CoreDefine.IsCollectBlock(ID))
            {
                shouldCollect = m_pan.PanConfig.CollectSpots.Contains(m_coord);
            }
            return shouldCollect;
        }

        public bool IsObstacle()
        {
            // Either layer can make the cell an obstacle. Without a buff, the empty buff data's Id
            // is checked.
            return CoreDefine.IsObstacle(ID) || CoreDefine.IsObstacle(m_buffData.Id);
        }
    }
}

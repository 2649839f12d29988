using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;
using Garvibex.UI;

namespace Garvibex.Core
{
    /// <summary>
    /// The boosters of the board. A booster button arms its prop (LoadProper); the next tap on a
    /// cell applies it (fan, luck star, five star), or the next swap is let through without a
    /// match (force switch). A prop is paid for on its item only once it has acted.
    /// </summary>
    public class PuzzleProperManager : MonoBehaviour
    {
        /// <summary>
        /// The prop that last acted; Running until the board is back on the player.
        /// </summary>
        public class ProperState
        {
            public BlockProperType Type;

            public ProperStage Stage;

            public ProperState(BlockProperType type, ProperStage stage)
            {
                Type = type;
                Stage = stage;
            }
        }

        /// <summary>
        /// The booster buttons of the HUD.
        /// </summary>
        public List<UIBattleItem> Items = new List<UIBattleItem>();

        PuzzlePanScene m_panScene;

        BlockProper m_proper;

        UIBattleItem m_item;

        ProperState m_currentState;

        public ProperState CurrentState
        {
            get { return m_currentState; }
            set { m_currentState = value; }
        }

        /// <summary>
        /// A prop is armed and waits for its cell or its swap.
        /// </summary>
        public bool InProperReady
        {
            get { return m_proper != null; }
        }

        public BlockProperType ProperType
        {
            get { return m_proper != null ? m_proper.Type : BlockProperType.None; }
        }

        public void AtStart(PuzzlePanScene scene)
        {
            m_panScene = scene;

            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] != null)
                {
                    Items[i].m_panScene = scene;
                    Items[i].Init();
                }
            }

            Singleton<EventSystem>.Instance.CollectProperHandler -= HandleCollectProper;
            Singleton<EventSystem>.Instance.CollectProperHandler += HandleCollectProper;
        }

        void OnDestroy()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.CollectProperHandler -= HandleCollectProper;
            }
        }

        public void Reset()
        {
            UnLoadProper();
            m_currentState = null;

            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] != null)
                {
                    Items[i].Reset();
                }
            }
        }

        /// <summary>
        /// An armed prop is dropped once the level leaves normal play (last bonus, end).
        /// </summary>
        public void Update()
        {
            if (m_proper != null && m_panScene != null && m_panScene.CurrentStage != PanStage.Running)
            {
                UnLoadProper();
            }
        }

        /// <summary>
        /// Arms the prop of a booster button. Tapping the armed button again disarms it; a button
        /// whose uses this level are spent stays unarmed.
        /// </summary>
        public void LoadProper(BlockProper proper, UIBattleItem item)
        {
            if (proper == null || item == null)
            {
                return;
            }

            if (m_item == item)
            {
                UnLoadProper();
                return;
            }

            UnLoadProper();

            if (!item.CheckUsage() || proper.Type == BlockProperType.None)
            {
                item.Highlight(false);
                return;
            }

            if (proper.Type == BlockProperType.AddMove)
            {
                PerformAddMove(proper.Arg, item);
                return;
            }

            m_proper = proper;
            m_item = item;
            m_item.Highlight(true);
        }

        void UnLoadProper()
        {
            if (m_item != null)
            {
                m_item.Highlight(false);
            }
            m_proper = null;
            m_item = null;
        }

        /// <summary>
        /// The armed prop has acted: its item pays one use and the prop runs until the board is
        /// back on the player.
        /// </summary>
        void UseProper()
        {
            BlockProperType type = ProperType;
            UIBattleItem item = m_item;

            UnLoadProper();

            if (item != null)
            {
                item.UseItem();
            }

            m_currentState = new ProperState(type, ProperStage.Running);
        }

        /// <summary>
        /// The fan blows away the block in the tapped cell, whatever its life.
        /// </summary>
        public void PerformFanProper(Coordinate coord)
        {
            CoreBlock block = m_panScene.Pan[coord];
            if (block == null)
            {
                return;
            }

            CoreMatchListUnit unit = new CoreMatchListUnit(new List<Coordinate> { coord }, TriggerType.Proper, BlockProperType.Fan, coord);
            unit.TriggerBlock[0] = block;
            m_panScene.Pan.AddMatchedUnit(unit);

            UseProper();

            m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(false);
        }

        /// <summary>
        /// The luck star turns the tapped plain block into one of the special blocks of its colour.
        /// </summary>
        public void PerformLuckStar(Coordinate coord)
        {
            CoreBlock block = m_panScene.Pan[coord];
            if (block == null || !CoreDefine.IsNormal(block.ID))
            {
                return;
            }

            List<BlockType> types = CoreDefine.NormalToSkill(block.ID);
            if (types.Count == 0)
            {
                return;
            }

            TurnBlock(block, (int)types[UnityEngine.Random.Range(0, types.Count)]);
        }

        /// <summary>
        /// The five star turns the tapped plain block into a five block.
        /// </summary>
        public void PerformFiveStar(Coordinate coord)
        {
            CoreBlock block = m_panScene.Pan[coord];
            if (block == null || !CoreDefine.IsNormal(block.ID))
            {
                return;
            }

            TurnBlock(block, CoreDefine.GetBlockSkillID(block.Data.MatchData.MatchType, MatchMethod.MatchFive));
        }

        void TurnBlock(CoreBlock block, int id)
        {
            block.ChangeToType(id, 0);

            m_panScene.ChangeWrapper(block);
            m_panScene.RefreshCoordinate(block.Coord);

            UseProper();

            // A turn plays nothing on the board: the player has it back at once.
            m_currentState = null;
        }

        /// <summary>
        /// Extra moves act at once: the battle's limit grows by the item's moves and the item is spent.
        /// </summary>
        void PerformAddMove(int count, UIBattleItem item)
        {
            item.Highlight(false);

            RefreshLimitArg arg = new RefreshLimitArg();
            arg.type = AddType.Move;
            arg.count = count;
            Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, arg);
            Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);

            item.UseItem();
        }

        /// <summary>
        /// The force switch is armed: the next swap goes through without a match.
        /// </summary>
        public bool IsSwitchProper()
        {
            return ProperType == BlockProperType.ForceSwitch;
        }

        /// <summary>
        /// Swapping is refused while a prop that acts on a tapped cell is armed.
        /// </summary>
        public bool CanSwitchBlock()
        {
            return m_proper == null || ProperType == BlockProperType.ForceSwitch;
        }

        /// <summary>
        /// The forced swap is done: the force switch is paid for.
        /// </summary>
        public void SwitchEnd()
        {
            if (ProperType == BlockProperType.ForceSwitch)
            {
                UseProper();
            }
        }

        /// <summary>
        /// A shuffle moved every block, so a prop aimed at a cell is dropped.
        /// </summary>
        public void RelocateEnd()
        {
            if (m_proper != null && ProperType != BlockProperType.ForceSwitch)
            {
                UnLoadProper();
            }
        }

        /// <summary>
        /// The booster button of an item id (the collect id of a prop block).
        /// </summary>
        public UIBattleItem GetItemById(int id)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] != null && Items[i].m_ItemId == id)
                {
                    return Items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Out of moves the extra-moves button shows and unlocks; once moves are added it hides again.
        /// </summary>
        public void HintAddMove(bool hint)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] != null && Items[i].BattleItemData != null && Items[i].BattleItemData.GetProperEffect().Type == BlockProperType.AddMove)
                {
                    Items[i].HintAddMoveItem(hint);
                }
            }
        }

        public void HandleRefreshCount()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] != null)
                {
                    Items[i].RefreshCount();
                }
            }
        }

        /// <summary>
        /// A prop block collected on the board reached its button: free uses for this level.
        /// </summary>
        void HandleCollectProper(object sender, CollectProperArg arg)
        {
            UIBattleItem item = GetItemById(arg.Id);
            if (item != null)
            {
                item.m_TempCount += arg.Count;
                item.RefreshCount();
            }
        }
    }
}

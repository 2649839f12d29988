/*
 * Transition token with unique id 2 and a readable label. The enemy move state passes it to
 * request a return to the player turn.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// 开始玩家移动的转换检查
    /// </summary>
    public class BattleStartPlayerMoveTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 2;
        }

        public override string ToString()
        {
            return "Start Player Move transition";
        }
    }
}

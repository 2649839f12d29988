/*
 * Transition token with unique id 1. The fail and pass-level states pass it to restart battle
 * initialisation when a reset is triggered.
 */
namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// 初始化战场转移检测，在第一次进入开始初始化战场
    /// </summary>
    public class StartInitTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 1;
        }

        public override string ToString()
        {
            return "Start Init Battle transition";
        }
    }

}

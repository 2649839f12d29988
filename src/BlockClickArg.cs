/*
 * Event argument types that carry a clicked Coordinate and a turn-switch flag.
 */
using System;

namespace Garvibex
{
    #region 事件参数

    public class BlockClickArg : EventArgs
    {
        public Coordinate coord;
    }

    public class BattleTurnEndArg : EventArgs
    {
        public bool IsThisTurnSwitch;//是否是本回合切换前调用的函数
    }

    #endregion
}

namespace Garvibex
{
    public enum AfterTurnType
    {
        /// <summary>
        /// None is 0, the default for an unset field; EndGame is 4.
        /// </summary>
        None = 0,
        Eliminate, //爆掉
        Keep, //保留
        ChangeRandomColor, //变色
        EndGame, // 失败
    }

}

namespace Garvibex
{
    public enum BSAttachType
    {
        /// <summary>
        /// Fly is 0, so an unset attach type means Fly.
        /// </summary>
        Fly, //飞行
        Directly //直接
    }

}

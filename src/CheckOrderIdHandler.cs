using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// A paid order grants its product once and leaves the pending list; any other answer leaves it
    /// pending.
    /// </summary>
    public class CheckOrderIdHandler : CmdHandler
    {
        /// <summary>
        /// The RespondCode of a paid order.
        /// </summary>
        public const int PAID = 1;

        public CheckOrderIdHandler(ProtocolMessage cmd) : base(cmd)
        {
        }

        protected override void OnReceive(ProtocolMessage msg)
        {
            CheckOrderIdCmd cmd = (CheckOrderIdCmd)msg;
            if (cmd.code == CmdCode.RespondSuccess && cmd.RespondCode == PAID && !string.IsNullOrEmpty(cmd.ProductName))
            {
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveUnCheckOrderId(cmd.OrderId))
                {
                    Singleton<PlatFormManager>.Instance.BuySomethingSuccessCallBack(cmd.ProductName);
                }
            }
        }
    }
}

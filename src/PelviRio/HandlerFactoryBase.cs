namespace PelviRio
{
    /// <summary>
    /// Gives the handler of each command, and the factory that makes commands from their ids.
    /// </summary>
    public abstract class HandlerFactoryBase
    {
        private ProtocolFactoryBase m_ProtocolFactory;

        protected HandlerFactoryBase(ProtocolFactoryBase pf)
        {
            m_ProtocolFactory = pf;
        }

        public ProtocolFactoryBase ProtocolFactory
        {
            get { return m_ProtocolFactory; }
        }

        public abstract INetworkHandlerBase GetHandler(ProtocolMessage cmd);
    }
}

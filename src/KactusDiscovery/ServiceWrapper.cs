using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a WCF channel of contract T to the application server over net.tcp.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// The channel to the server, created by the constructor.
        /// </summary>
        public T Channel { get; private set; }

        /// <summary>
        /// Creates the channel to net.tcp://{valueA}/{valueB}: valueA is the server as host:port,
        /// valueB the name of the service. The contract requires sessions, which net.tcp gives.
        /// </summary>
        public ServiceWrapper(string valueA, string valueB)
        {
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }
    }
}

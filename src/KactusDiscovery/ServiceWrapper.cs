using System.ServiceModel;

namespace KactusDiscovery
{
    // Canal WCF (net.tcp, con sesión) hacia el servidor de aplicaciones Kactus.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        // pValueA: servidor y puerto (localhost:8090); pValueB: nombre del servicio (KNmNoredWCF).
        public ServiceWrapper(string pValueA, string pValueB)
        {
            // SecurityMode.None must match the server's binding, or the net.tcp handshake fails.
            ChannelFactory<T> vFactory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress("net.tcp://" + pValueA + "/" + pValueB));
            // The channel connects on its first call, so a wrong address only fails then.
            Channel = vFactory.CreateChannel();
        }
    }
}

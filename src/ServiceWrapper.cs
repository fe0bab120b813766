using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens a channel to the service contract T at net.tcp://{server}:{port}/{name of T}; the
    /// binding has no security, and net.tcp gives the session that the contract requires.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string port)
        {
            EndpointAddress address = new EndpointAddress(String.Format("net.tcp://{0}:{1}/{2}", server, port, typeof(T).Name));
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), address).CreateChannel();
        }
    }
}

// Stand-in for the application server: hosts the service contract on net.tcp at the address that
// ServiceWrapper builds for localhost and the port given as the only argument, until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmBenesBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKNmBenesWCF), new NetTcpBinding(SecurityMode.None),
                String.Format("net.tcp://localhost:{0}/{1}", port, typeof(IKNmBenesWCF).Name));
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Open(Int32.Parse(args[0]));
            Console.WriteLine("AppServer listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

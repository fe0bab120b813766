using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace KNmBenesBD.Tests
{
    /* The stand-in application server, hosted in the test process on a free loopback port */
    public sealed class StandIn : IDisposable
    {
        public readonly int Port;
        private ServiceHost host;

        public StandIn()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServer.Program.Open(Port);
        }

        /* A KNmBenes on this server, logged in as user */
        public KNmBenes Connect(string user)
        {
            KNmBenes benes = new KNmBenes();
            benes.Set_Appserver("localhost", Port.ToString());
            object dataOut;
            string error;
            benes.ProgramLogin(new object[] { user }, out dataOut, out error);
            return benes;
        }

        /* Closes the host, which ends every session, and opens it again on the same port */
        public void Restart()
        {
            host.Close();
            host = AppServer.Program.Open(Port);
        }

        public void Dispose()
        {
            host.Close();
        }
    }
}

using System;
using System.Runtime.InteropServices;
using Midas;
using Xunit;

namespace KNmBenesBD.Tests
{
    /* A dropped connection, a refused login and a server fault, each on a stand-in of its own */
    public class ErrorPathTests
    {
        [Fact]
        public void DroppedConnectionIsRetriedOnANewSessionLoggedInAgain()
        {
            using (StandIn server = new StandIn())
            using (KNmBenes benes = server.Connect("ana"))
            {
                IAppServer app = benes;
                object param = null, ownerData = null;
                int errorCount, recsOut;
                app.AS_ApplyUpdates("dropped", "r1", 0, out errorCount, ref ownerData);
                // The company goes only to the session that is about to be dropped.
                benes.AsignaEmpresa(new object[] { "ACME" });
                // Closing the host ends the session, so the next call works only if KNmBenes opens
                // a new session and logs in again.
                server.Restart();

                // Providers are static on the server, so r1 written before the restart is still
                // there.
                Assert.Equal("r1", app.AS_GetRecords("dropped", -1, out recsOut, 0, "", ref param, ref ownerData));
                object dataOut;
                benes.Generic(new object[0], out dataOut);
                // The user is back but the company is null, which shows a fresh session that was
                // logged in again without AsignaEmpresa being repeated.
                Assert.Equal(new object[] { "ana", null }, dataOut);
            }
        }

        [Fact]
        public void DroppedConnectionIsComErrorWhereNotRetried()
        {
            using (StandIn server = new StandIn())
            using (KNmBenes benes = server.Connect("ana"))
            {
                // The session ends, and Generic and AS_Execute are not retried, so the lost
                // connection surfaces as a COMException.
                server.Restart();
                object dataOut, param = null, ownerData = null;
                Assert.Throws<COMException>(() => benes.Generic(new object[0], out dataOut));
                Assert.Throws<COMException>(() => ((IAppServer)benes).AS_Execute("sql", "select 1", ref param, ref ownerData));
            }
        }

        [Fact]
        public void RetryAfterARefusedLoginCarriesTheServersText()
        {
            using (StandIn server = new StandIn())
            using (KNmBenes benes = server.Connect(""))
            {
                server.Restart();
                object dataOut;
                string error;
                // The retry logs in with the empty user again, so the server's refusal text
                // becomes the exception's message.
                var e = Assert.Throws<COMException>(() => benes.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal("ProgramLogin: no user name was given", e.Message);
            }
        }

        [Fact]
        public void ServerFaultIsComErrorWithItsReason()
        {
            using (StandIn server = new StandIn())
            using (KNmBenes benes = server.Connect(""))
            {
                // Connect("") leaves the session not logged in, so the server faults and its
                // reason becomes the message.
                var e = Assert.Throws<COMException>(() => benes.BuscarFechaServidor());
                Assert.Equal("BuscarFechaServidor: the session has not logged in", e.Message);
            }
        }
    }
}

using System;
using System.Runtime.InteropServices;
using Midas;
using Xunit;

namespace KNmBenesBD.Tests
{
    /* One test a job, through KNmBenes as a client uses it */
    public class KNmBenesTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// One StandIn serves the whole class, and the server's database and providers are static,
        /// so each test uses provider and table names of its own.
        /// </summary>
        private readonly StandIn server;

        public KNmBenesTests(StandIn server)
        {
            this.server = server;
        }

        /* Adds each record to the provider through AS_ApplyUpdates */
        private static void Apply(IAppServer app, string providerName, params string[] records)
        {
            object ownerData = null;
            int errorCount;
            foreach (string record in records)
                app.AS_ApplyUpdates(providerName, record, 0, out errorCount, ref ownerData);
        }

        [Fact]
        public void CallBeforeSetAppserverIsComError()
        {
            IKNmBenes benes = new KNmBenes();
            // With no channel set, the NullReferenceException reaches the caller wrapped in a
            // COMException.
            var e = Assert.Throws<COMException>(() => benes.BuscarFechaServidor());
            Assert.Contains("NullReferenceException", e.Message);
        }

        [Fact]
        public void ProgramLoginAcceptsAUserAndRefusesNone()
        {
            using (KNmBenes benes = new KNmBenes())
            {
                IKNmBenes client = benes;
                client.Set_Appserver("localhost", server.Port.ToString());
                object dataOut;
                string error;
                // A refused login returns 1 with the reason, and the same session can still log in
                // afterwards.
                Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Assert.Equal("ProgramLogin: no user name was given", error);
                Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.Equal(new object[] { "ana" }, dataOut);
            }
        }

        [Fact]
        public void GenericSeesTheCompanyAndSendsDBNullAsOneEmptyItem()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IKNmBenes client = benes;
                client.AsignaEmpresa(new object[] { "ACME" });
                object dataOut;
                // The result counts only the items sent, and dataOut puts the session's user and
                // company ahead of them.
                Assert.Equal(2, client.Generic(new object[] { "a", 7 }, out dataOut));
                Assert.Equal(new object[] { "ana", "ACME", "a", 7 }, dataOut);
                // DBNull.Value is sent as a single empty item, so the count is 1.
                Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "ana", "ACME", "" }, dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidorIsTheServersDate()
        {
            using (KNmBenes benes = server.Connect("ana"))
                Assert.InRange(benes.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void EjecutarSQLReturnsRowsOrTheError()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IKNmBenes client = benes;
                object dataOut;
                string error;
                Assert.Equal(0, client.EjecutarSQL(new object[] { "select 1, 'x', NULL union all select 2, 'y', 3" }, out dataOut, out error));
                // SQLite integers come back as long, NULL as null, and the two rows are flattened
                // into one array.
                Assert.Equal(new object[] { 1L, "x", null, 2L, "y", 3L }, dataOut);
                Assert.Equal(1, client.EjecutarSQL(new object[] { "select nope" }, out dataOut, out error));
                // The error carries SQLite's own message.
                Assert.Contains("no such column: nope", error);
            }
        }

        [Fact]
        public void ActualizarSalidasReachesTheServer()
        {
            // Passes as long as the server raises no fault; there is nothing to compare.
            using (KNmBenes benes = server.Connect("ana"))
                benes.ActualizarSalidas("NM001");
        }

        [Fact]
        public void BuscarPathProgramaArregloGivesAPathForEachProgram()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                object dataOut;
                benes.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "p", "A", "ana", out dataOut);
                // Each path is params, user type, user and program code joined with '/'.
                Assert.Equal(new object[] { "p/A/ana/NM001", "p/A/ana/NM002" }, dataOut);
            }
        }

        [Fact]
        public void GenerarRMTCountsTheItems()
        {
            using (KNmBenes benes = server.Connect("ana"))
                Assert.Equal(3, benes.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void AppliedUpdatesComeBackFromGetRecords()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IAppServer app = benes;
                object ownerData = null;
                int errorCount;
                // The server returns null, which arrives here as DBNull.Value.
                Assert.Equal(DBNull.Value, app.AS_ApplyUpdates("records", "r1", 0, out errorCount, ref ownerData));
                app.AS_ApplyUpdates("records", "r2", 0, out errorCount, ref ownerData);
                Assert.Equal(0, errorCount);

                object param = 5;
                int recsOut;
                // A Count of 1 reads only the first record; -1 below reads all of them, joined
                // with '\n'.
                Assert.Equal("r1", app.AS_GetRecords("records", 1, out recsOut, 0, null, ref param, ref ownerData));
                Assert.Equal(1, recsOut);
                // After the call, Params reads as an empty string, not the 5 that was sent.
                Assert.Equal("", param);
                param = new object[] { 1, 2 };
                Assert.Equal("r1\nr2", app.AS_GetRecords("records", -1, out recsOut, 0, "", ref param, ref ownerData));
                Assert.Equal(2, recsOut);
            }
        }

        [Fact]
        public void GetProviderNamesListsProvidersWithRecords()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IAppServer app = benes;
                Apply(app, "names", "r1");
                // The names come back as one '\n'-joined string, and other tests' providers may be
                // in it too.
                Assert.Contains("names", ((string)app.AS_GetProviderNames()).Split('\n'));
            }
        }

        [Fact]
        public void GetParamsCountsTheProvidersRecords()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IAppServer app = benes;
                Apply(app, "params", "r1", "r2");
                object ownerData = null;
                Assert.Equal(2, app.AS_GetParams("params", ref ownerData));
            }
        }

        [Fact]
        public void RowRequestReturnsTheRecordAtTheRow()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IAppServer app = benes;
                Apply(app, "rows", "r0", "r1");
                object ownerData = null;
                // Row is a zero-based index into the provider's records.
                Assert.Equal("r1", app.AS_RowRequest("rows", 1, 0, ref ownerData));
            }
        }

        [Fact]
        public void DataRequestSendsTheItemsAndDBNullAsOneEmptyItem()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IAppServer app = benes;
                Assert.Equal("a\nb", app.AS_DataRequest("data", new object[] { "a", "b" }));
                Assert.Equal("", app.AS_DataRequest("data", DBNull.Value));
            }
        }

        [Fact]
        public void ExecuteRunsTheCommandOnTheServersDatabase()
        {
            using (KNmBenes benes = server.Connect("ana"))
            {
                IAppServer app = benes;
                object param = null, ownerData = null;
                // The table lives for as long as the test process, so running this twice in one
                // process fails on create.
                app.AS_Execute("sql", "create table executed (a)", ref param, ref ownerData);
                app.AS_Execute("sql", "insert into executed values (42)", ref param, ref ownerData);
                object dataOut;
                string error;
                benes.EjecutarSQL(new object[] { "select a from executed" }, out dataOut, out error);
                Assert.Equal(new object[] { 42L }, dataOut);
            }
        }

        [Fact]
        public void DisposeEndsTheSession()
        {
            KNmBenes benes = server.Connect("ana");
            benes.Dispose();
            // After Dispose, a call gets a COMException rather than a server answer.
            Assert.Throws<COMException>(() => benes.BuscarFechaServidor());
        }
    }
}

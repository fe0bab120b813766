// Stand-in for the application server's service: one instance per session; it prints each call and
// computes every answer from what it receives or holds. The SQLite database and the providers'
// records live in memory, shared by all sessions for the life of the server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mono.Data.Sqlite;
using KNmBenesBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerService : IKNmBenesWCF
    {
        private static readonly SqliteConnection Db = OpenDb();
        private static readonly Dictionary<string, List<string>> Providers = new Dictionary<string, List<string>>();

        private string user;
        private object company;

        private static SqliteConnection OpenDb()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            return connection;
        }

        /* Prints the call */
        private static void Log(string operation, params object[] args)
        {
            Console.WriteLine("{0}({1})", operation, String.Join(", ", args.Select(Show)));
        }

        private static string Show(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "[" + String.Join(", ", items.Select(Show)) + "]";
        }

        /* Prints the call and refuses it on a session that has not logged in */
        private void Enter(string operation, params object[] args)
        {
            Log(operation, args);
            if (user == null)
                throw new FaultException(operation + ": the session has not logged in");
        }

        /* Runs one statement; returns the values of the rows read, row after row, NULL as null */
        private static object[] Execute(string sql)
        {
            List<object> values = new List<object>();
            lock (Db)
            {
                using (SqliteCommand command = new SqliteCommand(sql, Db))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        for (int i = 0; i < reader.FieldCount; i++)
                            values.Add(reader.IsDBNull(i) ? null : reader.GetValue(i));
                }
            }
            return values.ToArray();
        }

        /* The provider's records; the caller holds the lock on Providers */
        private static List<string> Records(string providerName)
        {
            List<string> records;
            if (!Providers.TryGetValue(providerName, out records))
                Providers[providerName] = records = new List<string>();
            return records;
        }

        private static int ItemCount(object[] items)
        {
            return items == null ? 0 : items.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Enter("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Providers)
                Records(ProviderName).Add(Convert.ToString(Delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Enter("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            lock (Providers)
            {
                List<string> records = Records(ProviderName);
                string[] read = (Count == -1 ? records : records.Take(Count)).ToArray();
                RecsOut = read.Length;
                return String.Join("\n", read);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Enter("AS_DataRequest", ProviderName, Data);
            return String.Join<object>("\n", Data);
        }

        public object AS_GetProviderNames()
        {
            Enter("AS_GetProviderNames");
            lock (Providers)
                return String.Join("\n", Providers.Where(p => p.Value.Count > 0).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Enter("AS_GetParams", ProviderName, OwnerData);
            lock (Providers)
                return Records(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Enter("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            lock (Providers)
                return Records(ProviderName)[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Enter("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            try
            {
                Execute(CommandText);
            }
            catch (SqliteException exc)
            {
                throw new FaultException(exc.Message);
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            pStError = null;
            string name = ItemCount(pDataIN) > 0 ? Convert.ToString(pDataIN[0]) : null;
            if (String.IsNullOrWhiteSpace(name))
            {
                pStError = "ProgramLogin: no user name was given";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Enter("Generic", (object)pDataIN);
            pDataOUT = new object[] { user, company }.Concat(pDataIN ?? new object[0]).ToArray();
            return ItemCount(pDataIN);
        }

        public DateTime BuscarFechaServidor()
        {
            Enter("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Enter("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Enter("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(code => (object)String.Join("/", pStParams, pStTipUsua, pStCodUsua, code)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Enter("GenerarRMT", (object)pDataIN);
            return ItemCount(pDataIN);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Enter("AsignaEmpresa", (object)pDataIN);
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Enter("EjecutarSQL", (object)pDataIN);
            pDataOUT = null;
            pStError = null;
            try
            {
                pDataOUT = Execute(Convert.ToString(pDataIN[0]));
                return 0;
            }
            catch (SqliteException exc)
            {
                pStError = exc.Message;
                return 1;
            }
        }
    }
}

/*
 * Exposes a WCF service to COM clients: KNmBenes holds one channel to the service and forwards
 * each COM call to the matching IKNmBenesWCF operation. On the way it turns DBNull and variant
 * arguments into object arrays, and turns WCF exceptions into COMException. Set_Appserver must run
 * first to build the channel and remember the server and port, and ProgramLogin next, which
 * remembers its input. Those saved values let InicializaServer rebuild the channel and log in
 * again, after which several methods repeat the failed call once. Dispose closes or aborts the
 * channel.
 */
using System;
using System.ServiceModel;
using KactusDiscovery;
using KNmBenesBD.ServiceReference;
using System.Runtime.InteropServices;

namespace KNmBenesBD
{ 
    /// <summary>
    /// The Guid and ProgId are the identity COM clients use to create this class, and AutoDual
    /// exposes every public member through a generated dual class interface, so changing public
    /// members alters the interface clients bind to.
    /// </summary>
    [ComVisible(true)]
    [Guid("3052CDC5-D6C7-4C58-B398-2E00075E6FEE")]
    [ProgId("KNmBenesBD.KNmBenes")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmBenes : KNmBenesBD.IKNmBenes, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service; it stays null until Set_Appserver runs, so a call made earlier
        /// fails with a NullReferenceException that the catch-all clauses turn into a COMException.
        /// </summary>
        private IKNmBenesWCF com;
        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer; g_data_out and
        /// g_Txterror only receive the output of that replayed login.
        /// </summary>
        private object  g_data_in;
        private object  g_data_out;
        private String  g_Txterror;
        /// <summary>
        /// Server and port saved by Set_Appserver so InicializaServer can rebuild a channel to the
        /// same endpoint.
        /// </summary>
        private String g_server;
        private String g_port;

        /// <summary>
        /// Text shown instead of the exception message when a timeout is not retried, and from
        /// Generic to AsignaEmpresa also for a communication failure; it tells the user the
        /// inactivity time was exceeded and to log in again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";     
        /// <summary>
        /// Leaves com null; a COM client must call Set_Appserver and then ProgramLogin before any
        /// other method.
        /// </summary>
        public KNmBenes()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the saved server and port, then replays the last login. Only a
        /// login result of 1 throws, carrying the service's error text; the 0 that ProgramLogin
        /// returns when the login itself hits a communication or timeout failure does not throw, so
        /// the caller goes on to its retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string server, string port)
        {
            g_server = server;
            g_port = port;
            // The previous channel is aborted before it is replaced, so its connection is released
            // at once even when it has faulted.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The saved server and port are set before this, so a later reconnect reaches the same
            // endpoint as the channel built here.
            com = new ServiceWrapper<IKNmBenesWCF>(server, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies client changes through the service. On a communication or timeout failure it
        /// reconnects and repeats the call once; an exception from that repeat is not caught by the
        /// sibling catch clauses, so it reaches the COM caller unwrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its clause must stay first,
            // or service faults would trigger a reconnect instead of being reported;
            // TimeoutException is not a CommunicationException and needs its own clause.
            try
            {
                object objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is handed to the COM client as DBNull.Value rather than null; both
                // retry paths do the same.
                if (objResult == null)
                    return System.DBNull.Value;
                else
                    return objResult;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                // The retry reuses the same arguments; if the new login returns 1,
                // InicializaServer throws a COMException and the call is not repeated.
                InicializaServer();
                object objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (objResult == null)
                    return System.DBNull.Value;
                else
                    return objResult;
            }
            catch (TimeoutException exc)
            {
                InicializaServer();
                object objResult = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (objResult == null)
                    return System.DBNull.Value;
                else
                    return objResult;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Reads records. Params is normalised before the call: DBNull becomes "" and any non-array
        /// value is wrapped, so DBNull ends up as { "" }, 5 as { 5 }, and an object[] such as { 1,
        /// 2 } goes through unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";


            object[] arrParams = null;

            if (Params is System.Object[] && !(Params is System.DBNull))
            {
                arrParams = (Object[])Params;
            }
            else
            {
                arrParams = new object[1];
                arrParams[0] = Params;
            }
            try
            {
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                
                // Params is set to "" after the call, so whatever the service writes back into
                // arrParams does not reach the COM caller.
                Params = "";
                return objResult;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

                Params = "";
                return objResult;
            }
            catch (TimeoutException exc)
            {
                InicializaServer();
                // As in AS_ApplyUpdates, a timeout here also leads to a reconnect and one repeat
                // with the same normalised arrParams.
                object objResult = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);

                Params = "";
                return objResult;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Sends a data request. Data is cast before the try block, so a value that is neither
        /// DBNull nor an object array fails with an InvalidCastException that none of these
        /// handlers convert.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrData;

            if (!(Data is System.DBNull))
                arrData = (Object[])Data;
            else
            {
                // DBNull is sent as a one-element array holding an empty string.
                arrData = new object[1];
                arrData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arrData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            /* Hay que reconectarse */
            catch (CommunicationException exc)
            {
                // Only a communication failure is retried here; a timeout is reported with the
                // Message text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrData);
            }
            /* El tiempo de intercambio ha sido superado */
            catch (TimeoutException exc)
            {
                // The message is the exception type name followed directly by the Message text,
                // with no separator between them.
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Like AS_GetParams and AS_RowRequest, it reconnects and retries once after a
        /// communication failure but reports a timeout as a COMException.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); 
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, no failure is retried: a communication failure is reported
        /// with its own exception message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try 
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// Logs in on the current channel. The input is saved before the cast, so later reconnects
        /// replay it even if this call fails. A communication or timeout failure is not thrown: it
        /// returns 0 with p_data_out set to 0 and p_txtError holding the exception message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The input must be an object array; any other type raises an
                // InvalidCastException, which the last clause reports as a COMException carrying
                // only its message.
                object [] p_data = (Object[])p_data_in;

                Object[] temp;
                // temp receives the service's object[] and is then stored in the object out
                // parameter that COM sees.
                int i_return = com.ProgramLogin(p_data, out temp, out p_txtError);
                p_data_out = temp;

                return i_return;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                p_data_out = 0;
                p_txtError = exc.Message;

                return 0;
            }
            catch (TimeoutException exc)
            {
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.Message);
            }
        }

        /// <summary>
        /// Runs a generic operation; DBNull input becomes { "" } as in AS_DataRequest, the cast of
        /// other input happens outside the try, and no failure is retried.
        /// </summary>
        public Int32 Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrData;

            if (pDataIN is System.DBNull)
            {
                arrData = new object[1];
                arrData[0] = "";
            }
            else
            {
                arrData = (Object[])pDataIN;
            }

            try
            {
                Object[] temp;
                int i_return = com.Generic(arrData, out temp);
                pDataOUT = temp;

                return i_return;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + exc.Message);
            }
        }

        /// <summary>
        /// This and the following methods up to AsignaEmpresa never reconnect; communication and
        /// timeout failures are reported as the type name, two spaces and the Message text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                Object[] temp;
                // The array argument is cast inside the try, so a value of the wrong type is
                // reported through the catch-all as a COMException with its type name.
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out temp);
                pDataOUT = temp;
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public Int32 GenerarRMT(object pDataIN)
        {
            try
            {
                // A null input gets past the cast and goes to the service as null.
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The cast sits inside the try, so a non-array input is reported through the
                // catch-all rather than escaping as an InvalidCastException.
                object[] arrData = (Object[])pDataIN;
                com.AsignaEmpresa(arrData);
            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// Runs SQL through the service. On a communication or timeout failure it reconnects,
        /// recasts pDataIN and repeats the call once, so pDataOUT and pStError then come from that
        /// repeat.
        /// </summary>
        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] arrData;

            try
            {
                arrData = (Object[])pDataIN;
                Object[] temp;
                int i_return = com.EjecutarSQL(arrData, out temp, out pStError);
                pDataOUT = temp;

                return i_return;

            }
            catch (FaultException exc)
            {
                throw new COMException(exc.Message);
            }
            catch (CommunicationException exc)
            {
                InicializaServer();
                arrData = (Object[])pDataIN;
                Object[] temp;
                int i_return = com.EjecutarSQL(arrData, out temp, out pStError);
                pDataOUT = temp;
                return i_return;
            }
            catch (TimeoutException exc)
            {
                InicializaServer();
                arrData = (Object[])pDataIN;
                Object[] temp;
                int i_return = com.EjecutarSQL(arrData, out temp, out pStError);
                pDataOUT = temp;
                return i_return
                    ;
            }
            catch (Exception exc)
            {
                throw new COMException(exc.GetType().FullName + "  " + exc.Message);
            }
        }

        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted instead; if
        /// Set_Appserver never ran, com is null and nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                    ((IClientChannel)com).Close();
            }
        }
    }
}

/*
 * Exposes a sessionful WCF service to COM clients. Each AS_* member and each IAppServerGateway
 * method casts its variant arguments to the service's object-array types, forwards the call
 * through com, and turns WCF errors into COMException. Set_Appserver must run first to build the
 * channel, and ProgramLogin should follow, because InicializaServer replays the endpoint values
 * and login data these two calls store. Some methods rebuild the channel, log in again and repeat
 * the call once after a lost connection; others only report the failure. FaultException derives
 * from CommunicationException, so it is caught first and keeps the server's own message.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmRqcneBD
{
    /// <summary>
    /// Registered for COM under this ProgId and GUID; AutoDual gives late-bound and early-bound
    /// callers a class interface covering all public members.
    /// </summary>
    [ProgId("KNmRqcneBD.KNmRqcne")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("CDC99682-00B5-4782-8B09-3E2DB74E11E6")]
    public class KNmRqcne : IAppServerGateway, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy channel to the service. It stays null until Set_Appserver runs, and a call made
        /// before then throws NullReferenceException inside a try, which the general catch reports
        /// as a COMException.
        /// </summary>
        KNmRqcneBD.ServiceReference.IKNmRqcneWCF com = null;
        /// <summary>
        /// Input of the most recent ProgramLogin call, replayed by InicializaServer to log in again
        /// on a new channel.
        /// </summary>
        private object g_data_in = null;
        /// <summary>
        /// Receive the output and error text of a replayed login; only the error text is read, and
        /// only when that login fails.
        /// </summary>
        private object g_data_out = null;
        private string g_Txterror = null;
        /// <summary>
        /// Endpoint values from the most recent Set_Appserver call, used to rebuild the channel
        /// after a lost connection.
        /// </summary>
        private string g_valueA = null;
        private string g_valueB = null;

		/// <summary>
		/// Fixed text appended to the exception's type name when a call times out or loses its
		/// connection. In the AS_* methods and in Generic it follows the type name directly; in the
		/// other methods it follows two spaces.
		/// </summary>
		String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KNmRqcne()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored endpoint values and logs in again with the stored
        /// login data. It is called only from catch clauses that recover from a lost connection or
        /// a timeout. A ProgramLogin result of 1 counts as a failed login and raises a COMException
        /// with the returned error text. Any other result, including the 0 that ProgramLogin
        /// returns when the new channel cannot connect, lets the caller go on and repeat its own
        /// call.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // Writes into the fields rather than into locals; g_Txterror then carries the message
            // used just below.
            int result = ProgramLogin(g_data_in, out this.g_data_out, out this.g_Txterror);
            if (result == 1)
                throw new COMException(this.g_Txterror);
        }

        /// <summary>
        /// This replaces the channel, aborting the previous one, which may be faulted.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            // Stored before the channel is built, so a later reconnect uses the same endpoint even
            // if building the channel below throws.
            this.g_valueA = valueA;
            this.g_valueB = valueB;
            if (com != null)
                ((IClientChannel)com).Abort();
            // A new channel starts a new session under the contract's SessionMode.Required, so
            // InicializaServer follows this call with ProgramLogin on it.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmRqcneWCF>(valueA, valueB).Channel;
        }

        //--- APPSERVER -----
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant instead of an empty one.
                if (res == null)
                    return System.DBNull.Value;
                return res;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                // Sends the same delta a second time on the new channel. An exception from this
                // second attempt is not caught by the sibling catch clauses, so it reaches the COM
                // caller as thrown.
                InicializaServer();

                object res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                    return System.DBNull.Value;
                return res;
            }
            catch (TimeoutException ex)
            {
                // TimeoutException does not derive from CommunicationException, so it needs its
                // own catch. The server may already have applied the delta, so after logging in
                // again it is not sent twice: the timeout is reported.
                InicializaServer();

                throw new COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                // Any other error, such as a call on a null channel, is reported as its full type
                // name followed directly by its message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string in place of a null command text or a DBNull
            // parameter value.
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";

            Object[] p;
            // The contract takes Params as object[], so an array passes through and any other
            // value is wrapped. For example, Params = 5 becomes {5}, and DBNull becomes {""}.
            if (Params is Object[])
            {
                p = (Object[])Params;
            }
            else
            {
                p = new Object[1] { Params };
            }

            try
            {
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                // After each successful call the caller's Params is set to an empty string, so the
                // array the service returns through ref p is not passed back.
                Params = "";
                return res;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                InicializaServer();

                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return res;
            }
            catch (TimeoutException)
            {
                // Unlike in AS_ApplyUpdates, a timeout here is followed by a fresh login and one
                // repeat of the read.
                InicializaServer();

                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p, ref OwnerData);
                Params = "";
                return res;
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] d;
            // Any value that is not DBNull is cast to object[] before the try. A non-array
            // argument therefore raises InvalidCastException to the caller unwrapped, and null
            // becomes a null array that is sent as it is.
            if (!(Data is DBNull))
            {
                d = (Object[])Data;
            }
            else
            {
                d = new Object[1] { "" };
            }

            try
            {
                return com.AS_DataRequest(ProviderName, d);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                InicializaServer();

                return com.AS_DataRequest(ProviderName, d);
            }
            catch (TimeoutException ex)
            {
                // A timeout is reported without reconnecting, so the channel that timed out stays
                // in com.
                throw new COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                // Follows the same recovery pattern as AS_DataRequest: one reconnect and retry
                // after a lost connection, and only a report after a timeout.
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by ref, so the value the service returns replaces the
                // caller's, whether it comes from the first attempt or from the retry.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row goes to the service unchanged as object, and arrays depend on the contract's
                // known type object[].
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // There is no reconnect here: a lost connection is reported with the communication
                // error's own message, and the channel is left in com.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #region MetodosInterface
        /// <summary>
        /// Logs in over the current channel and returns the service's result code. The input is
        /// stored in g_data_in before the cast, so InicializaServer replays the most recent login,
        /// even one whose cast failed. A lost connection or a timeout does not throw: the result is
        /// 0, p_txtError holds the exception message, and p_data_out is a boxed 0 instead of an
        /// array.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The cast sits inside the try, so a non-array input reaches the general catch and
                // is reported with its message only.
                var dataIn = (Object[])p_data_in;
                Object[] dataOut;
                int res = com.ProgramLogin(dataIn, out dataOut, out p_txtError);
                p_data_out = dataOut;
                return res;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] arrData;
            // DBNull is replaced by {""}, and anything else is cast to object[] before the try, so
            // a non-array argument raises InvalidCastException unwrapped.
            if (pDataIN is System.DBNull)
            {
                arrData = new object[1] { "" };
            }
            else
            {
                arrData = (Object[])pDataIN;
            }
            try
            {
                Object[] arrRetorno;
                int ret = com.Generic(arrData, out arrRetorno);
                pDataOUT = arrRetorno;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // There is no reconnect: a lost connection and a timeout give the same report, the
                // type name followed directly by Message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Failures are formatted as type name, two spaces, then text. For example, a
                // timeout gives System.TimeoutException, two spaces, then Message.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Sends the code and waits for the reply, with no result returned; failures are
                // reported without reconnecting.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast sits inside the try, so a non-array argument is reported as a
                // COMException through the general catch, unlike in Generic.
                Object[] arrPrograma = (Object[])pArrPrograma;
                Object[] arrRetorno;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out arrRetorno);
                pDataOUT = arrRetorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The cast sits inside the try as in BuscarPathProgramaArreglo, and the service's
                // integer result is returned unchanged.
                Object[] arrData = (Object[])pDataIN;
                return com.GenerarRMT(arrData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] arrData = (Object[])pDataIN;
                // Failures are reported without reconnecting, and com keeps the channel that
                // failed until Set_Appserver or a method that recovers replaces it.
                com.AsignaEmpresa(arrData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] arrData = (Object[])pDataIN;
                Object[] arrRetorno;
                int ret = com.EjecutarSQL(arrData, out arrRetorno, out pStError);
                pDataOUT = arrRetorno;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                InicializaServer();

                // arrData from the try block is out of scope in the catch, so the input is cast
                // again before the statement is sent once more on the new channel.
                Object[] arrData = (Object[])pDataIN;
                Object[] arrRetorno;
                int ret = com.EjecutarSQL(arrData, out arrRetorno, out pStError);
                pDataOUT = arrRetorno;
                return ret;
            }
            catch (TimeoutException ex)
            {
                // The server may already have run the SQL, so after logging in again it is not run
                // twice: the timeout is reported.
                InicializaServer();

                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                Object[] arrData = (Object[])pDataIn;
                Object[] arrRetorno;
                int ret = com.Progreso(arrData, out arrRetorno, out pStError);
                pDataOut = arrRetorno;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) //in case connection was lost, reconnect
            {
                // A lost connection and a timeout both lead to a new login and one repeat of the
                // call. A failure of that repeat leaves the method unwrapped.
                InicializaServer();

                Object[] arrData = (Object[])pDataIn;
                Object[] arrRetorno;
                int ret = com.Progreso(arrData, out arrRetorno, out pStError);
                pDataOut = arrRetorno;
                return ret;
            }
            catch (TimeoutException)
            {
                // Unlike in EjecutarSQL, a timeout here is retried after logging in again.
                InicializaServer();

                Object[] arrData = (Object[])pDataIn;
                Object[] arrRetorno;
                int ret = com.Progreso(arrData, out arrRetorno, out pStError);
                pDataOut = arrRetorno;
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenericMethod(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                // Same shape as Progreso but without recovery: every failure becomes a
                // COMException, and the channel is kept.
                Object[] arrData = (Object[])pDataIn;
                Object[] arrRetorno;
                int ret = com.GenericMethod(arrData, out arrRetorno, out pStError);
                pDataOut = arrRetorno;
                return ret;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Does nothing if Set_Appserver never ran. Otherwise it aborts a faulted channel, because
        /// Close on a faulted WCF channel throws, and closes any other channel gracefully.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }
}

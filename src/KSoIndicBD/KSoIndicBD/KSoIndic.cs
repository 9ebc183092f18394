/*
 * Exposes a COM-creatable object that passes calls from COM clients on to a session-mode WCF
 * service through the channel held in com. Set_Appserver must run first to build the channel, and
 * ProgramLogin must run next to log in. Both remember their arguments so that InicializaServer can
 * rebuild the channel and replay the login. Every AS_ method except AS_Execute reconnects and
 * retries once after a CommunicationException; the remaining methods turn each failure into a
 * COMException without retrying. COM variants arrive as object and are cast to object[] for the
 * service, and results come back the same way.
 */
using System;
using System.Runtime.InteropServices;
using KSoIndicBD.ServiceReference;
using KactusDiscovery;

namespace KSoIndicBD
{
    /// <summary>
    /// AutoDual publishes the public members to both early- and late-bound COM clients, and the
    /// ProgId lets them create the object by name.
    /// </summary>
    [Guid("417AA664-4E02-46C9-96CC-329F16E18D2F")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ProgId("KSoIndicBD.KSoIndic")]

    public class KSoIndic : KSoIndicBD.IKSoIndic, Midas.IAppServer, IDisposable
    {
        public KSoIndic()
        {
        }

        /// <summary>
        /// Inactivity-timeout text that is appended after the exception type name for timeouts and,
        /// in most methods of the second region, for communication failures. It is never combined
        /// with the exception's own message.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// WCF channel proxy, null until Set_Appserver runs. Calling a service method earlier
        /// raises a NullReferenceException, which the method's general catch clause wraps as a
        /// COMException.
        /// </summary>
        IKSoIndicWCF com = null;
        /// <summary>
        /// The last login input, kept so that InicializaServer can replay the same login after a
        /// reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// These receive the outputs of a replayed login; only g_Txterror is read, as the text of
        /// the COMException when the replay fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// The endpoint arguments remembered by Set_Appserver so the channel can be rebuilt.
        /// </summary>
        private string g_direccionServidor;
        private string g_nombreServicio;

        /// <summary>
        /// Rebuilds the channel from the stored address and service name, then replays the stored
        /// login. A login result of 0, including the 0 that ProgramLogin returns on a timeout,
        /// becomes a COMException carrying g_Txterror. It relies on Set_Appserver and ProgramLogin
        /// having run earlier, and because ProgramLogin never calls it, a failed replay cannot
        /// recurse.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_direccionServidor, g_nombreServicio);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 0)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        #region Metodos Implementados WCF: KSoIndic

        public void Set_Appserver(String direccionServidor, String nombreServicio)
        {
            g_direccionServidor = direccionServidor;
            g_nombreServicio = nombreServicio;
            // Each call creates a fresh proxy, which is how InicializaServer gets a new channel
            // after a communication failure.
            com = (new ServiceWrapper<IKSoIndicWCF>(direccionServidor, nombreServicio)).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its clause must come first.
            // Faults raised by the service are reported as COMException, and only transport
            // failures reach the reconnect-and-retry branch. TimeoutException is not a
            // CommunicationException, so it has its own clause.
            try
            {
                Object oAS_ApplyUpdates;
                oAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref OwnerData);
                // A null reply is returned as DBNull.Value, which a COM client sees as a Null
                // variant instead of an empty reference.
                if (oAS_ApplyUpdates == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return oAS_ApplyUpdates;
                }
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and repeats the call once. An exception thrown by this retry leaves
                // the method unwrapped, because sibling catch clauses do not handle exceptions
                // raised inside a catch block.
                InicializaServer();
                Object oAS_ApplyUpdates;
                oAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref OwnerData);
                if (oAS_ApplyUpdates == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return oAS_ApplyUpdates;
                }
            }
            catch (System.TimeoutException e)
            {
                // The type name and the inactivity text are joined with two spaces here, but with
                // no separator in the other AS_ methods.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object Params, ref object OwnerData)
        {
            // COM callers may pass Null values, so these are normalized: the service always gets a
            // string command and an array of parameters.
            if (CommandText == null) { CommandText = ""; };
            if (Params is DBNull) { Params = ""; };
            Object[] arrParams;
            // The service contract takes ref object[], so Params is forced into that shape. An
            // array passes through unchanged and any other value is wrapped. For example, DBNull
            // becomes "" and then { "" }, and 5 becomes { 5 }.
            if (Params is Object[] && !(Params is DBNull))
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
                Object oAS_GetRecords;
                oAS_GetRecords = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                // The caller's Params is reset to an empty string, so any values the service
                // writes back into arrParams do not reach COM.
                Params = "";
                return oAS_GetRecords;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The same single retry as in AS_ApplyUpdates, reusing the already normalized
                // arrParams.
                InicializaServer();
                Object oAS_GetRecords;
                oAS_GetRecords = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return oAS_GetRecords;
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(String ProviderName, object Data)
        {
            Object[] arrArgumentos;

            // Data is cast outside the try block. A value that is neither DBNull nor an object[]
            // therefore raises InvalidCastException directly instead of a COMException. DBNull
            // becomes the one-element array { "" }.
            if (!(Data is DBNull))
            {
                arrArgumentos = (Object[])Data;
            }
            else
            {
                arrArgumentos = new object[1];
                arrArgumentos[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, arrArgumentos);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // If this retry throws, the exception propagates unwrapped, as in the other AS_
                // retries.
                return com.AS_DataRequest(ProviderName, arrArgumentos);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The retry needs no input preparation because the call has no parameters.
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }

        public object AS_GetParams(String ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(String ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by ref to the proxy, so whatever the service returns in it
                // reaches the COM caller.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + this.Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(String ProviderName, String CommandText, ref object Params, ref object OwnerData)
        {
            // Unlike the other AS_ methods, a CommunicationException here is not retried after
            // reconnecting. It is rethrown as a COMException carrying the transport message.
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }


        }
        #endregion

        #region Metodos Implementados WCF: KSoIndicBD
        /// <summary>
        /// Funcion para login del programa
        /// <para>p_data_in = Claves de inicialización para el WS</para>
        /// <para>p_data_out = Arreglo donde retornará los datos de inicio</para>
        /// <para>p_txtError = Error retornado por el Ws o la conexión</para>
        /// <returns>1 = OK, 0 = Error</returns>
        /// </summary>
        public int ProgramLogin(Object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so a later reconnect replays
                // this input even if this login fails.
                g_data_in = p_data_in;

                // The input must be an object[]. Any other value raises InvalidCastException,
                // which the general catch reports as a COMException with the cast message.
                Object[] pDataIN = (Object[])p_data_in;
                Object[] pDataOUT;
                int retLogin = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return retLogin;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                if (((System.ServiceModel.IClientChannel)com).State != System.ServiceModel.CommunicationState.Opened)
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);
                }
                else
                {
                    throw new System.Runtime.InteropServices.COMException(e.Message);                    
                }
            }
            catch (System.TimeoutException e)
            {
                // p_data_out becomes a boxed 0 instead of an array, so callers must check the
                // return value before treating the output as an array.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;  //cuando no hay conexion debe retornar 0 en vez de entregar una excepción de conexión, permitiendo tratar el error desde el programa de KSo.NET
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }
        
        /// <summary>
        /// Funcion generica para realizar la comunicacion interna entre los programas en Us y WS
        /// <para>pDataIN = Datos de entrada a procesados por el WS</para>
        /// <para>pDataOUT = Datos de salida procesados por el WS</para>
        /// <returns>1 = OK, 0 = Error</returns>
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] arrArgumentos;

            // DBNull from COM becomes the one-element array { "" }. Any other non-array value
            // fails the cast before the try and escapes as InvalidCastException.
            if (pDataIN is DBNull)
            {
                arrArgumentos = new object[1];
                arrArgumentos[0] = "";
            }
            else
            {
                arrArgumentos = (Object[])pDataIN;
            }

            try
            {
                Object[] pDataOUTINT;
                int retGeneric = com.Generic(arrArgumentos, out pDataOUTINT);
                pDataOUT = pDataOUTINT;
                return retGeneric;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // Communication failures are not retried here. The reported text is the exception
                // type name followed directly by the inactivity message, with no separator.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Metodo para obtener la fecha del servidor con DateTime.Now de la maquina donde reside el WS
        /// </summary>
        /// <returns>DateTime.Now de la maquina del WS</returns>
        public DateTime BuscarFechaServidor()
        {
            // From here through EjecutarSQL, each method makes one service call with no reconnect.
            // Errors other than faults are reported as the exception type name, two spaces, then
            // either the inactivity text or the exception's own message.
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The program code is passed through unchanged, and nothing is returned, so only
                // an exception signals failure.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a program list that is not an array is reported
                // as a COMException naming InvalidCastException.
                Object[] pArrPrograConv = (Object[])pArrPrograma;
                Object[] pDataOUTINT;
                com.BuscarPathProgramaArreglo(pArrPrograConv, pStParams, pStTipUsua, pStCodUsua, out pDataOUTINT);
                // The object[] result goes back through the object out parameter, so COM receives
                // it as a variant array.
                pDataOUT = pDataOUTINT;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's integer result is returned as is; an input that is not an array is
                // reported like any other error, by type name and message.
                Object[] pDataINConv = (Object[])pDataIN;
                return com.GenerarRMT(pDataINConv);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message) ;
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The converted array is sent and nothing comes back, so only an exception signals
                // failure.
                Object[] pDataINConv = (Object[])pDataIN;
                com.AsignaEmpresa(pDataINConv);                
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] pDataINConv = (Object[])pDataIN;
                Object[] pDataOUTINT;
                // The return code and pStError come straight from the service. Transport failures
                // are thrown as COMException and never reported through pStError.
                int retEjecutaSQL = com.EjecutarSQL(pDataINConv, out pDataOUTINT, out pStError);
                pDataOUT = pDataOUTINT;
                return retEjecutaSQL;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message) ;
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public void Dispose()
        {

            // Does nothing when Set_Appserver never ran. Closing a faulted WCF channel throws, so
            // a faulted channel is aborted instead.
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }

            }
        }
        #endregion
    }
}

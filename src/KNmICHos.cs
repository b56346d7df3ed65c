using KactusDiscovery;
using KNmICHosBD.ServiceReference;
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmICHosBD
{
    /// <summary>
    /// COM class exposed to desktop clients through an AutoDual interface. Each call is passed to a
    /// session-based WCF channel, and every error reaches the caller as a COMException.
    /// </summary>
    [ComVisible(true)]
    [Guid("DB0C6DCF-FC94-46A0-B5D6-282FD1B2673F")]
    [ProgId("KNmICHosBD.KNmICHos")] 
    [ClassInterface(ClassInterfaceType.AutoDual)]

    public class KNmICHos : IKNmICHos, IAppServer, IDisposable
    {
        private IKNmICHosWCF com;
        /// <summary>
        /// Shown to the COM caller after a timeout or a communication error on calls that do not
        /// reconnect.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login input kept so InicializaServer can log in again after the channel is lost.
        /// </summary>
        object g_data_in ;
        object g_data_out ;
        string g_Txterror ;
        /// <summary>
        /// Endpoint values kept from Set_Appserver so the channel can be rebuilt after a drop.
        /// </summary>
        string g_host;
        string g_port;
        

        /// <summary>
        /// Rebuilds the channel from the values saved by Set_Appserver and repeats the login with
        /// the last data given to ProgramLogin. Both must have run once before, or the channel and
        /// login data are unset.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host , g_port);
            // ProgramLogin returns 0 on communication or timeout errors, so only a result of 1
            // stops the retry here; the caller then gets the service's error text.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        #region IAppServer Members

        /// <summary>
        /// A dropped link or a timeout triggers one reconnect, login and retry. An error during the
        /// retry is not caught here and is not wrapped as a COMException.
        /// </summary>
        public object AS_ApplyUpdates([MarshalAs(UnmanagedType.BStr)] string ProviderName, object Delta, int MaxErrors, [MarshalAs(UnmanagedType.Struct)] out int ErrorCount, [MarshalAs(UnmanagedType.Struct), In, Out] ref object OwnerData)
        {
            object datosRetorno;
            try
            {
                datosRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                
                // A null result is turned into DBNull so the COM caller receives a variant and not
                // a null reference.
                if (datosRetorno == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return datosRetorno;
                }   
            }
            catch (FaultException exFault)
            {
                // Fault messages come from the server and are passed on without the exception type
                // name.
                throw new COMException(exFault.Message);

            }
            catch (CommunicationException)
            {
                InicializaServer();
                datosRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (datosRetorno == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return datosRetorno;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                datosRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (datosRetorno == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return datosRetorno;
                }
            }
            catch (Exception e)
            {
                // The exception type name is joined to the message with no separator.
                throw new COMException(e.GetType().FullName + e.Message );
            }
        }

        /// <summary>
        /// Retries once after reconnecting on a communication error or a timeout.
        /// </summary>
        public object AS_GetRecords(
          [MarshalAs(UnmanagedType.BStr)] string ProviderName,
          int Count,
          [MarshalAs(UnmanagedType.Struct)] out int RecsOut,
          int Options,
          [MarshalAs(UnmanagedType.BStr)] string CommandText,
          [MarshalAs(UnmanagedType.Struct), In, Out] ref object Params,
          [MarshalAs(UnmanagedType.Struct), In, Out] ref object OwnerData
          )
        {
            // A null CommandText is sent as an empty string, so the service always receives a
            // string.
            if (CommandText == null)
                CommandText = "";

            // DBNull from the COM caller becomes an empty string before wrapping, so the service
            // sees a one-element array holding "" rather than DBNull.
            if (Params is DBNull)
                Params = "";

            object[] arrParams;
            // The service contract takes object[] for Params, so a single value is wrapped in a
            // one-element array; an array is passed through as it stands.
            if (Params is object[])
                arrParams = (object[])Params;
            else
            {
                arrParams = new object[1];
                arrParams[0] = Params;
            }

            try
            {
                object datosReturn;
                
                    datosReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                
                // Params is reset to an empty string after the call; the array the service returns
                // through ref is not passed back to the caller.
                Params = "";
                return datosReturn;
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();

                object datosReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return datosReturn;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object datosReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrParams, ref OwnerData);
                Params = "";
                return datosReturn;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message );
            }
        }

        /// <summary>
        /// A non-DBNull Data must be an object[]; any other type fails the cast before the try, so
        /// that error is not turned into a COMException.
        /// </summary>
        public object AS_DataRequest([MarshalAs(UnmanagedType.BStr)] string ProviderName, [MarshalAs(UnmanagedType.Struct)] object Data)
        {
            object[] p;
            if (!(Data is DBNull))
                p = (object[])Data;
            else
            {
                // DBNull is sent as a one-element array holding an empty string.
                p = new object[1];
                p[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }


        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams([MarshalAs(UnmanagedType.BStr)] string ProviderName, [MarshalAs(UnmanagedType.Struct), In, Out] ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest([MarshalAs(UnmanagedType.BStr)] string ProviderName, [MarshalAs(UnmanagedType.Struct)] object Row, int RequestType, [MarshalAs(UnmanagedType.Struct), In, Out] ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// No reconnect is tried here: a dropped link goes straight to the caller as a
        /// COMException.
        /// </summary>
        public void AS_Execute([MarshalAs(UnmanagedType.BStr)]string ProviderName, [MarshalAs(UnmanagedType.BStr)] string CommandText,
          [MarshalAs(UnmanagedType.Struct), In, Out] ref object Params, [MarshalAs(UnmanagedType.Struct), In, Out] ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException exFault)
            {
                throw new COMException(exFault.Message);

            }
            catch (CommunicationException exCom)
            {
                throw new COMException(exCom.Message);

            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Must be called before any other member; every call goes through the channel created
        /// here. The old channel is aborted before a new one replaces it.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IKNmICHosWCF>(host, port).Channel;
        }
        #endregion
        #region IDisposable Members

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// A faulted channel cannot be closed cleanly, so it is aborted; any other state is closed
        /// normally.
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
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
        #endregion



        #region Proyecto

        /// <summary>
        /// The input must be an object[]. It is stored before the cast so a later reconnect can log
        /// in with it again.
        /// </summary>
        public int ProgramLogin(object p_data_in,
                          out object p_data_out,
                          out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int retorno = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return retorno;
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;

            }
            catch (TimeoutException x)
            {
                p_data_out = 0;
                p_txtError = x.Message;
                return 0;
            }
            catch (Exception e)
            {

                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN,
                           out object pDataOUT)
        {

            object[] pData;
            // DBNull is sent as a one-element array holding an empty string; any other value must
            // be an object[].
            if (pDataIN is DBNull)
                pData = new object[1] { "" };
            else
                pData = (object[])pDataIN;

            try
            {
                object[] pDataOut;
                int retorno = com.Generic(pData, out pDataOut);
                pDataOUT = pDataOut;
                return retorno;
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName +  Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }



        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma,
                                              string pStParams,
                                              string pStTipUsua,
                                              string pStCodUsua,
                                              out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma;
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pData = (object[])pDataIN;
                return com.GenerarRMT(pData);
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pData = (object[])pDataIN;
                com.AsignaEmpresa(pData );
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The only business operation that reconnects and retries once. The input cast is repeated
        /// inside each retry handler.
        /// </summary>
        public int EjecutarSQL(object pDataIN,
                                    out object pDataOUT,
                                    out string pStError)
        {
            try
            {
                object[] pData = (object[])pDataIN;
                object[] pDataOut;
                int retorno = com.EjecutarSQL(pData, out pDataOut, out  pStError);
                pDataOUT = pDataOut;
                return retorno;
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pData = (object[])pDataIN;
                object[] pDataOut;
                int retorno = com.EjecutarSQL(pData, out pDataOut, out  pStError);
                pDataOUT = pDataOut;
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pData = (object[])pDataIN;
                object[] pDataOut;
                int retorno = com.EjecutarSQL(pData, out pDataOut, out  pStError);
                pDataOUT = pDataOut;
                return retorno;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }






        public int procesar(object pDataIn,
                                   out object pDataOut,
                                   out string pStError)
        {
            try
            {
                object[] pDatain = (object[])pDataIn;
                object[] pDataout;
                int retorno = com.procesar(pDatain, out pDataout, out pStError);
                pDataOut = pDataout;
                return retorno;
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int progreso(object pDataIn,
                                    out object pDataOut,
                                    out string pStError)
        {
            try
            {
                object[] pDatain = (object[])pDataIn;
                object[] pDataout;
                int retorno = com.progreso(pDatain, out pDataout, out pStError);
                pDataOut = pDataout;
                return retorno;
            }
            catch (FaultException x)
            {
                throw new COMException(x.Message);
            }
            catch (CommunicationException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException x)
            {
                throw new COMException(x.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        #endregion

    }
}

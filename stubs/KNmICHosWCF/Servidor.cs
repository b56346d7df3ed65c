// Stand-in for the application server: it answers the IKNmICHosWCF contract from what each call receives.
using KNmICHosBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace KNmICHosWCF
{
    /// <summary>
    /// One instance per session. Every operation but ProgramLogin needs a login first, and a session
    /// idle for longer than the limit is aborted, as the real server ends it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKNmICHosWCF
    {
        static string g_usuario;
        static string g_clave;
        static double g_segundosInactivo;

        bool ingresado;
        DateTime ultimaLlamada;
        List<string> proveedores = new List<string>();

        public static ServiceHost Iniciar(int puerto, string usuario, string clave, double segundosInactivo)
        {
            g_usuario = usuario;
            g_clave = clave;
            g_segundosInactivo = segundosInactivo;
            ServiceHost host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IKNmICHosWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Iniciar(int.Parse(args[0]), args[1], args[2], double.Parse(args[3]));
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Checks the login and the idle limit, notes the call and writes its console line. False
        /// means the session was aborted and the answer will not reach the client.
        /// </summary>
        bool Atender(string operacion, object argumento)
        {
            if (!ingresado)
            {
                throw new FaultException("Debe ingresar primero");
            }
            if ((DateTime.Now - ultimaLlamada).TotalSeconds > g_segundosInactivo)
            {
                OperationContext.Current.Channel.Abort();
                return false;
            }
            ultimaLlamada = DateTime.Now;
            object[] arreglo = argumento as object[];
            Console.WriteLine(operacion + " " + (arreglo != null ? string.Join(",", arreglo) : argumento));
            return true;
        }

        bool AtenderProveedor(string operacion, string ProviderName)
        {
            if (!Atender(operacion, ProviderName))
            {
                return false;
            }
            if (!proveedores.Contains(ProviderName))
            {
                proveedores.Add(ProviderName);
            }
            return true;
        }

        #region IAppServer

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ErrorCount = 0;
            return AtenderProveedor("AS_ApplyUpdates", ProviderName) ? Delta : null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return AtenderProveedor("AS_GetRecords", ProviderName) ? CommandText + "|" + string.Join(",", Params) : null;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return AtenderProveedor("AS_DataRequest", ProviderName) ? string.Join(",", Data) : null;
        }

        public object AS_GetProviderNames()
        {
            return Atender("AS_GetProviderNames", "") ? string.Join(",", proveedores) : null;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return AtenderProveedor("AS_GetParams", ProviderName) ? ProviderName : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return AtenderProveedor("AS_RowRequest", ProviderName) ? Row : null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            if (AtenderProveedor("AS_Execute", ProviderName))
            {
                Params = CommandText;
            }
        }
        #endregion

        #region Proyecto
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            Console.WriteLine("ProgramLogin " + pDataIN[0]);
            if (pDataIN.Length != 2 || !g_usuario.Equals(pDataIN[0]) || !g_clave.Equals(pDataIN[1]))
            {
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            ingresado = true;
            ultimaLlamada = DateTime.Now;
            pDataOUT = new object[] { g_usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return Atender("Generic", pDataIN) ? pDataIN.Length : 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Atender("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Atender("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma.Select(codigo => (object)(codigo + " " + pStParams)).ToArray();
            Atender("BuscarPathProgramaArreglo", pArrPrograma);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return Atender("GenerarRMT", pDataIN) ? pDataIN.Length : 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Atender("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Reflejar("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Reflejar("procesar", pDataIn, out pDataOut, out pStError);
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Reflejar("progreso", pDataIn, out pDataOut, out pStError);
        }

        /// <summary>
        /// EjecutarSQL, procesar and progreso give their input back with its length.
        /// </summary>
        int Reflejar(string operacion, object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            pStError = "";
            return Atender(operacion, pDataIN) ? pDataIN.Length : 0;
        }
        #endregion
    }
}

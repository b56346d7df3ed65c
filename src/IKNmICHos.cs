using System;
using System.Runtime.InteropServices;

namespace KNmICHosBD
{
    /// <summary>
    /// COM-visible interface for the business operations; Set_Appserver must be called before any
    /// other member.
    /// </summary>
    [ComVisible(true)]
    [Guid("C6EEEEC0-97A2-4159-9F7C-D6D29E36EEE4")]
    public interface IKNmICHos
    {
        void Set_Appserver(string host, string port);
        /// <summary>
        /// p_data_in must be an object[]. A result of 1 means the login failed, and p_txtError
        /// holds the reason.
        /// </summary>
        int ProgramLogin(object p_data_in ,
                         out object p_data_out,
                         out string p_txtError);

        int Generic(object pDataIN,
                    out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma,
                                       string pStParams,
                                       string pStTipUsua,
                                       string pStCodUsua,
                                       out object pDataOUT);

        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        /// <summary>
        /// pDataIN must be an object[]. Communication errors and timeouts are retried once after
        /// logging in again.
        /// </summary>
        int EjecutarSQL(object pDataIN,
                                    out object pDataOUT,
                                    out string pStError);

        int procesar(object pDataIn,
                                    out object pDataOut,
                                    out string pStError);

        int progreso(object pDataIn,
                                    out object pDataOut,
                                    out string pStError);
    }

}

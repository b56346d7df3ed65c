using System;
using System.ServiceModel;
using System.CodeDom.Compiler;

namespace KNmICHosBD.ServiceReference
{
    [ServiceContractAttribute(Namespace = "http://kactus", ConfigurationName = "ServiceReference.IKNmICHosWCF", SessionMode = SessionMode.Required)]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IKNmICHosWCF
    {


        #region IAppServer

        [OperationContractAttribute(Action = "http://kactus/IKNmICHosWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKNmICHosWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKNmICHosWCF/AS_GetRecords", ReplyAction = "http://kactus/IKNmICHosWCF/AS_GetRecordsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKNmICHosWCF/AS_DataRequest", ReplyAction = "http://kactus/IKNmICHosWCF/AS_DataRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContractAttribute(Action = "http://kactus/IKNmICHosWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKNmICHosWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContractAttribute(Action = "http://kactus/IKNmICHosWCF/AS_GetParams", ReplyAction = "http://kactus/IKNmICHosWCF/AS_GetParamsResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKNmICHosWCF/AS_RowRequest", ReplyAction = "http://kactus/IKNmICHosWCF/AS_RowRequestResponse")]
        [ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKNmICHosWCF/AS_Execute", ReplyAction = "http://kactus/IKNmICHosWCF/AS_ExecuteResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        #endregion

        #region Proyecto
        [OperationContract(Action = "http://kactus/IKNmICHosWCF/ProgramLogin", ReplyAction = "http://kactus/IKNmICHosWCF/ProgramLoginResponse")]
        [ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN,
           out object[] pDataOUT,
           out string pStError);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/Generic", ReplyAction = "http://kactus/IKNmICHosWCF/GenericResponse")]
        [ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN,
           out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKNmICHosWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKNmICHosWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKNmICHosWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma,
                                               string pStParams,
                                               string pStTipUsua,
                                               string pStCodUsua,
                                               out object[] pDataOUT);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/GenerarRMT", ReplyAction = "http://kactus/IKNmICHosWCF/GenerarRMTResponse")]
        [ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKNmICHosWCF/AsignaEmpresaResponse")]
        [ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/EjecutarSQL", ReplyAction = "http://kactus/IKNmICHosWCF/EjecutarSQLResponse")]
        [ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN,
                                               out object[] pDataOUT,
                                               out string pStError);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/procesar", ReplyAction = "http://kactus/IKNmICHosWCF/procesarResponse")]
        [ServiceKnownType(typeof(object[]))]
        int procesar(object[] pDataIn,
                                          out object[] pDataOut,
                                          out string pStError);

        [OperationContract(Action = "http://kactus/IKNmICHosWCF/progreso", ReplyAction = "http://kactus/IKNmICHosWCF/progresoResponse")]
        [ServiceKnownType(typeof(object[]))]
        int progreso(object[] pDataIn,
                                          out object[] pDataOut,
                                          out string pStError);
        #endregion
    }
}

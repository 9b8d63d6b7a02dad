/*
 * COM-visible contract, under a fixed GUID, for the gateway's operations besides the AppServer
 * ones. Every payload crosses COM as object or string, and the implementing class casts these to
 * the object arrays the WCF service expects.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmRqcneBD
{
    [Guid("081159DC-E646-4BDA-969C-9F4793006A71")]
    [ComVisible(true)]
    public interface IAppServerGateway
    {
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Returns the service's result code; the gateway also calls this to log in again, and
        /// treats 1 as a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        int Progreso(object pDataIn, out object pDataOut, out string pStError);

        int GenericMethod(object pDataIn, out object pDataOut, out string pStError);
    }
}

/*
 * Defines the COM-visible contract for configuring the server connection, logging in and making
 * the general-purpose data calls. KSoIndic implements it by forwarding each call to a WCF service.
 */
using System;
using System.Runtime.InteropServices;

namespace KSoIndicBD
{
    [Guid("4B43F40D-A25E-47A4-893C-410C44FCA331")]
    [ComVisible(true)]
    public interface IKSoIndic
    {
        void Set_Appserver(String direccionServidor, String nombreServicio);

        /// <summary>
        /// Parameters are typed as object so that COM variant arrays can pass through; the
        /// implementation casts them to object[].
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        // Metodos Genericos del KSoIndic
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

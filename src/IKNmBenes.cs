using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmBenesBD.ServiceReference;

namespace KNmBenesBD
{   
    /// <summary>
    /// COM interface for the non-provider operations; its GUID and member order make up the binary
    /// contract that existing clients are compiled against.
    /// </summary>
    [ComVisible(true)]
    [Guid("557AE23A-56D1-4C35-9E09-220B405E8329")]
    public interface IKNmBenes
    {
        /* Seleccina el Server y su puerto, esta función debe ser ejecutada de primero */
        void Set_Appserver(string server, string port);

        /* INicio de sesion de la aplicación que se debe ejecutar siempre despues de Set_Appserver */
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out String p_txtError);

        /* Ejecuta una operación genérica en el servidor */
        Int32 Generic(object pDataIN, out object pDataOUT);

        /* Retorna la fecha del servidor */
        DateTime BuscarFechaServidor();

        /* Actualiza las salidas del programa */
        void ActualizarSalidas(String pStCodProg);

        /* Busca el path de un arreglo de Programas */
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);

        /* Genera el RMT */
        Int32 GenerarRMT(Object pDataIN);

        /* Asigna la empresa */
        void AsignaEmpresa(Object pDataIN);

        /* Ejecuta una sentencia SQL */
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }
}

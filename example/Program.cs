// Does a desktop COM client's part; there is no COM registry here, so the class is created with new.
using KNmICHosBD;
using System;

namespace Ejemplo
{
    class Program
    {
        /// <summary>
        /// Arguments: host, port, user, password, SQL text. Errors reach the client as COMException;
        /// under Mono, Set_Appserver also throws the socket's error when no server listens.
        /// </summary>
        static int Main(string[] args)
        {
            using (KNmICHos servidor = new KNmICHos())
            {
                try
                {
                    servidor.Set_Appserver(args[0], args[1]);
                    object datosSalida;
                    string error;
                    if (servidor.ProgramLogin(new object[] { args[2], args[3] }, out datosSalida, out error) == 1)
                    {
                        Console.WriteLine(error);
                        return 1;
                    }
                    Console.WriteLine("Fecha del servidor: " + servidor.BuscarFechaServidor());

                    int retorno = servidor.EjecutarSQL(new object[] { args[4] }, out datosSalida, out error);
                    Console.WriteLine("EjecutarSQL: " + retorno + " " + ((object[])datosSalida)[0]);

                    int registros;
                    object parametros = "1";
                    object datosPropios = null;
                    object datos = servidor.AS_GetRecords("Proveedor", -1, out registros, 0, args[4], ref parametros, ref datosPropios);
                    Console.WriteLine("AS_GetRecords: " + registros + " " + datos);
                    return 0;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return 1;
                }
            }
        }
    }
}

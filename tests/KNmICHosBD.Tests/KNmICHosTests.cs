using KNmICHosBD;
using KNmICHosWCF;
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace KNmICHosBD.Tests
{
    /// <summary>
    /// Starts the stand-in application server once on a localhost port, with an idle limit of one
    /// second.
    /// </summary>
    public class ServidorFixture : IDisposable
    {
        public const string Puerto = "8531";
        /// <summary>
        /// The idle limit here is one second, so the two-second sleeps in the Inactividad tests
        /// always exceed it and the server aborts that session.
        /// </summary>
        public ServiceHost Host = Servidor.Iniciar(int.Parse(Puerto), "usuario", "clave", 1);

        public void Dispose()
        {
            Host.Close();
        }
    }

    /// <summary>
    /// Drives KNmICHos through IKNmICHos and IAppServer, as a COM client does.
    /// </summary>
    public class KNmICHosTests : IClassFixture<ServidorFixture>, IDisposable
    {
        KNmICHos knmichos = new KNmICHos();
        IKNmICHos servidor;
        IAppServer appServer;

        public KNmICHosTests()
        {
            servidor = knmichos;
            appServer = knmichos;
            // Each test builds its own KNmICHos, and SinIngresar_DevuelveElTextoDelServidor relies
            // on this instance not having logged in yet.
            servidor.Set_Appserver("localhost", ServidorFixture.Puerto);
        }

        public void Dispose()
        {
            knmichos.Dispose();
        }

        void Ingresar()
        {
            object datosSalida;
            string error;
            Assert.Equal(0, servidor.ProgramLogin(new object[] { "usuario", "clave" }, out datosSalida, out error));
        }

        [Fact]
        public void ProgramLogin_ValidaUsuarioYClave()
        {
            object datosSalida;
            string error;
            Assert.Equal(1, servidor.ProgramLogin(new object[] { "usuario", "otra" }, out datosSalida, out error));
            Assert.Equal("Usuario o clave no válidos", error);

            Assert.Equal(0, servidor.ProgramLogin(new object[] { "usuario", "clave" }, out datosSalida, out error));
            Assert.Equal(new object[] { "usuario" }, (object[])datosSalida);
        }

        [Fact]
        public void Generic_EnviaDBNullComoVacio()
        {
            Ingresar();
            object datosSalida;
            // The server echoes its input, so { "" } with a count of 1 is what the client sent in
            // place of DBNull.
            Assert.Equal(1, servidor.Generic(DBNull.Value, out datosSalida));
            Assert.Equal(new object[] { "" }, (object[])datosSalida);

            Assert.Equal(2, servidor.Generic(new object[] { "a", 7 }, out datosSalida));
            Assert.Equal(new object[] { "a", 7 }, (object[])datosSalida);
        }

        [Fact]
        public void BuscarFechaServidor_DaLaHoraDelServidor()
        {
            Ingresar();
            // A one-minute window either side absorbs the time the call takes and keeps this from
            // depending on exact clock ticks.
            Assert.InRange(servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_Terminan()
        {
            Ingresar();
            servidor.ActualizarSalidas("PRG01");
            servidor.AsignaEmpresa(new object[] { "EMP01" });
        }

        [Fact]
        public void Procesos_DevuelvenLoCalculadoPorElServidor()
        {
            Ingresar();
            object datosSalida;
            string error;
            servidor.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "-x", "A", "usuario", out datosSalida);
            Assert.Equal(new object[] { "P1 -x", "P2 -x" }, (object[])datosSalida);

            Assert.Equal(3, servidor.GenerarRMT(new object[] { "a", "b", "c" }));

            Assert.Equal(1, servidor.procesar(new object[] { "lote" }, out datosSalida, out error));
            Assert.Equal(new object[] { "lote" }, (object[])datosSalida);

            Assert.Equal(2, servidor.progreso(new object[] { "lote", 50 }, out datosSalida, out error));
            Assert.Equal(new object[] { "lote", 50 }, (object[])datosSalida);
            Assert.Equal("", error);
        }

        [Fact]
        public void EjecutarSQL_DevuelveResultadoYSalida()
        {
            Ingresar();
            object datosSalida;
            string error;
            Assert.Equal(1, servidor.EjecutarSQL(new object[] { "select 1" }, out datosSalida, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])datosSalida);
            Assert.Equal("", error);
        }

        [Fact]
        public void AppServer_LlamadasDelProveedor()
        {
            Ingresar();
            int registros;
            object propios = null;
            object parametros = DBNull.Value;
            // With DBNull params and a null command, the server joins two empty texts into "|" and
            // counts one parameter. parametros then comes back as "".
            Assert.Equal("|", appServer.AS_GetRecords("Clientes", -1, out registros, 0, null, ref parametros, ref propios));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);

            // A scalar parameter reaches the server as a one-element array: the count is 1 and the
            // text is "select|5".
            parametros = 5;
            Assert.Equal("select|5", appServer.AS_GetRecords("Clientes", -1, out registros, 0, "select", ref parametros, ref propios));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);

            parametros = new object[] { "a", "b" };
            Assert.Equal("select|a,b", appServer.AS_GetRecords("Clientes", -1, out registros, 0, "select", ref parametros, ref propios));
            Assert.Equal(2, registros);

            int errores;
            Assert.Equal(new byte[] { 1, 2 }, appServer.AS_ApplyUpdates("Pedidos", new byte[] { 1, 2 }, 0, out errores, ref propios));
            // A null delta comes back as DBNull.Value, not null.
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Pedidos", null, 0, out errores, ref propios));

            Assert.Equal("", appServer.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal("a,b", appServer.AS_DataRequest("Clientes", new object[] { "a", "b" }));
            Assert.Equal("Clientes", appServer.AS_GetParams("Clientes", ref propios));
            Assert.Equal("fila", appServer.AS_RowRequest("Clientes", "fila", 0, ref propios));

            parametros = "";
            // The server writes the command text into Params, so "delete" here shows the ref
            // argument is copied back to the caller.
            appServer.AS_Execute("Clientes", "delete", ref parametros, ref propios);
            Assert.Equal("delete", parametros);

            // Names are listed in the order this session first used them: Clientes from
            // AS_GetRecords, then Pedidos from AS_ApplyUpdates.
            Assert.Equal("Clientes,Pedidos", appServer.AS_GetProviderNames());
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Ingresar();
            knmichos.Dispose();
            // Once disposed, a call fails with a COMException, the same exception type the other
            // server errors arrive as.
            Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
        }

        [Fact]
        public void SinIngresar_DevuelveElTextoDelServidor()
        {
            COMException error = Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
            // The fault text from the server reaches the caller unchanged as the COMException
            // message.
            Assert.Equal("Debe ingresar primero", error.Message);
        }

        [Fact]
        public void Inactividad_ReconectaYRepite()
        {
            Ingresar();
            object datosSalida;
            string error;
            // After the server aborts the idle session, this call still has to return the echoed
            // input.
            Thread.Sleep(2000);
            Assert.Equal(1, servidor.EjecutarSQL(new object[] { "select 1" }, out datosSalida, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])datosSalida);

            // A second idle gap checks the same path through IAppServer.
            Thread.Sleep(2000);
            int registros;
            object parametros = "x";
            object propios = null;
            Assert.Equal("select|x", appServer.AS_GetRecords("Clientes", -1, out registros, 0, "select", ref parametros, ref propios));
        }

        [Fact]
        public void Inactividad_SinReconexionAvisaAlUsuario()
        {
            Ingresar();
            Thread.Sleep(2000);
            // After the same idle gap, BuscarFechaServidor ends in an error that asks the user to
            // log in again. The call is not repeated as EjecutarSQL and AS_GetRecords are above.
            // Contains is used because the message may carry more text.
            COMException error = Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", error.Message);
        }
    }
}

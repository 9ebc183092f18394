/*
 * Runs KSoIndic against a live app server process. xUnit builds one Servidor on port 8531 for the
 * whole class and passes it to each test, so tests share that server and the records it stores.
 * Each test makes its own KSoIndic and calls Set_Appserver before anything else. Through Conecta,
 * each test logs in as "ana", because the server faults every call from a session that has not
 * done ProgramLogin.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace KSoIndicBD.Tests
{
    public class KSoIndicTests : IClassFixture<Servidor>
    {
        readonly Servidor servidor;

        public KSoIndicTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        static KSoIndic Conecta(Servidor servidor)
        {
            KSoIndic kso = new KSoIndic();
            kso.Set_Appserver(servidor.Direccion, Servidor.Servicio);
            kso.ProgramLogin(new object[] { "ana" }, out object dataOut, out string txtError);
            return kso;
        }

        [Fact]
        public void ConectaYHaceLogin()
        {
            using KSoIndic kso = new KSoIndic();
            kso.Set_Appserver(servidor.Direccion, Servidor.Servicio);
            Assert.Equal(1, kso.ProgramLogin(new object[] { "ana" }, out object dataOut, out string txtError));
            Assert.Equal("ana", ((object[])dataOut)[0]);
            // An empty user name makes the server return 0 with "Usuario no valido" instead of
            // faulting.
            Assert.Equal(0, kso.ProgramLogin(new object[] { "" }, out dataOut, out txtError));
            Assert.Equal("Usuario no valido", txtError);
        }

        [Fact]
        public void EscribeYLeePorUnProveedor()
        {
            using KSoIndic kso = Conecta(servidor);
            object ownerData = null;
            // The server splits the delta on '\n' into two records and returns null, which the
            // client is expected to give back as DBNull.Value. With Count -1, all records are read
            // back joined by '\n', so recsOut is 2.
            Assert.Equal(DBNull.Value, kso.AS_ApplyUpdates("Empleados", "1;ana\n2;luis", 0, out int errorCount, ref ownerData));
            object parametros = DBNull.Value;
            object registros = kso.AS_GetRecords("Empleados", -1, out int recsOut, 0, null, ref parametros, ref ownerData);
            Assert.Equal("1;ana\n2;luis", Encoding.UTF8.GetString((byte[])registros));
            Assert.Equal(2, recsOut);
            Assert.Equal("", parametros);
            Assert.Contains("Empleados", ((string)kso.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void OtrasLlamadasDelProveedor()
        {
            using KSoIndic kso = Conecta(servidor);
            object ownerData = null;
            Assert.Equal("Cargos", kso.AS_GetParams("Cargos", ref ownerData));
            // The server answers Data.Length + ":" + the joined items, so "1:" means DBNull.Value
            // arrived as one item that prints as empty text.
            Assert.Equal("1:", kso.AS_DataRequest("Cargos", DBNull.Value));
            Assert.Equal("fila", kso.AS_RowRequest("Cargos", "fila", 1, ref ownerData));
            object parametros = null;
            kso.AS_Execute("Cargos", "DELETE FROM Cargos", ref parametros, ref ownerData);
            Assert.Equal("DELETE FROM Cargos", parametros);
        }

        [Fact]
        public void LlamadasDeKactus()
        {
            using KSoIndic kso = Conecta(servidor);
            // Generic and EjecutarSQL echo their input on the server, so dataOut shows the input
            // after the round trip: DBNull.Value comes back as one empty string.
            Assert.Equal(1, kso.Generic(DBNull.Value, out object dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal(1, kso.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out string stError));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal(2, kso.GenerarRMT(new object[] { "a", "b" }));
            kso.AsignaEmpresa(new object[] { "01" });
            kso.ActualizarSalidas("KNmEmple");
            kso.BuscarPathProgramaArreglo(new object[] { "KNmEmple" }, "p", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "KNmEmple", "p", "U", "ana" }, dataOut);
            Assert.InRange(kso.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ErrorDelServidorLlegaComoCOMException()
        {
            using KSoIndic kso = Conecta(servidor);
            object parametros = DBNull.Value, ownerData = null;
            // An unknown provider makes the server throw a FaultException, which the client is
            // expected to raise as a COMException with the same message.
            COMException e = Assert.Throws<COMException>(() => kso.AS_GetRecords("SinRegistros", -1, out int recsOut, 0, null, ref parametros, ref ownerData));
            Assert.Equal("El proveedor SinRegistros no tiene registros", e.Message);
        }

        [Fact]
        public void DisposeCierraLaSesion()
        {
            KSoIndic kso = Conecta(servidor);
            kso.Dispose();
            Assert.Throws<COMException>(() => kso.BuscarFechaServidor());
        }

        [Fact]
        public void RecuperaLaSesionCaidaConElLoginGuardado()
        {
            using Servidor reiniciado = new Servidor(8532);
            using KSoIndic kso = Conecta(reiniciado);
            // This test has its own server on port 8532, so restarting it leaves the shared one
            // alone. The new process has no providers and no logged-in session, so the calls below
            // pass only if the client reconnects and repeats ProgramLogin with the data it sent
            // before.
            reiniciado.Dispose();
            reiniciado.Inicia();
            object ownerData = null, parametros = DBNull.Value;
            Assert.Equal(DBNull.Value, kso.AS_ApplyUpdates("Turnos", "noche", 0, out int errorCount, ref ownerData));
            object registros = kso.AS_GetRecords("Turnos", -1, out int recsOut, 0, null, ref parametros, ref ownerData);
            Assert.Equal("noche", Encoding.UTF8.GetString((byte[])registros));
        }

        [Fact]
        public void SinServidorElLoginFallaYDisposeAbortaElCanal()
        {
            KSoIndic kso = new KSoIndic();
            kso.Set_Appserver("net.tcp://localhost:8539/", Servidor.Servicio);
            // Nothing listens on port 8539, so login fails as a COMException, and the Dispose
            // after it must not throw.
            Assert.Throws<COMException>(() => kso.ProgramLogin(new object[] { "ana" }, out object dataOut, out string txtError));
            kso.Dispose();
        }
    }
}

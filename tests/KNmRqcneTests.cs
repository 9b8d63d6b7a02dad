using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRqcneBD;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Opens the stand-in application server in-process on a free port.
    /// </summary>
    public class Servidor : IDisposable
    {
        /// <summary>
        /// Binding to port 0 on loopback lets the system pick a free port, which is read and then
        /// released for the host; the initializer runs before the constructor, so the port is set
        /// before Open.
        /// </summary>
        public int Puerto = PuertoLibre();
        public ServiceHost Host;

        public Servidor()
        {
            Host = AppServer.Program.Open(Puerto);
        }

        public static int PuertoLibre()
        {
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        /// <summary>
        /// A client as a COM caller holds it: connected to this server and logged in as the user.
        /// </summary>
        public KNmRqcne Conectado(string usuario = "ana")
        {
            var cliente = new KNmRqcne();
            cliente.Set_Appserver("localhost:" + Puerto, "KNmRqcneWCF");
            object datos;
            string error;
            // An empty user gets 1 instead of 0, so a failed login stops the test here.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { usuario }, out datos, out error));
            return cliente;
        }

        public void Dispose()
        {
            Host.Close();
        }
    }

    /// <summary>
    /// xUnit makes one Servidor for the class and disposes it after the last test; the host keeps
    /// one service instance per session, so each client has its own user and provider list.
    /// </summary>
    public class KNmRqcneTests : IClassFixture<Servidor>
    {
        private readonly Servidor servidor;

        public KNmRqcneTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void CallBeforeSetAppserverFailsNamingNullReference()
        {
            IAppServerGateway cliente = new KNmRqcne();
            // No address is set, so the failure comes from inside the client, expected as a
            // COMException naming the .NET exception type.
            var ex = Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            Assert.Contains("NullReferenceException", ex.Message);
        }

        [Fact]
        public void ProgramLoginReturnsServerAnswer()
        {
            IAppServerGateway cliente = new KNmRqcne();
            cliente.Set_Appserver("localhost:" + servidor.Puerto, "KNmRqcneWCF");
            object datos;
            string error;

            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario no válido", error);

            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out datos, out error));
            var salida = (object[])datos;
            Assert.Equal("ana", salida[0]);
            Assert.IsType<DateTime>(salida[1]);
        }

        [Fact]
        public void BuscarFechaServidorReturnsServerDate()
        {
            IAppServerGateway cliente = servidor.Conectado();
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void GatewayCallsReturnWhatServerComputed()
        {
            IAppServerGateway cliente = servidor.Conectado();
            object salida;
            string error;

            // DBNull.Value is expected to arrive as a one-item array holding an empty string,
            // which the server echoes and counts as 1.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);

            cliente.ActualizarSalidas("NM001");
            cliente.BuscarPathProgramaArreglo(new object[] { "a", "b" }, "/p", "U", "ana", out salida);
            // The server appends the second argument to each item: "a" + "/p" gives "a/p".
            Assert.Equal(new object[] { "a/p", "b/p" }, salida);
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
            cliente.AsignaEmpresa(new object[] { 7 });

            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal(new object[] { "select 1" }, salida);
            Assert.Equal(0, cliente.Progreso(new object[] { 50 }, out salida, out error));
            Assert.Equal(new object[] { 50 }, salida);
            Assert.Equal(0, cliente.GenericMethod(new object[] { "m", 2 }, out salida, out error));
            Assert.Equal(new object[] { "m", 2 }, salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void DataProviderCallsReturnWhatServerComputed()
        {
            Midas.IAppServer cliente = servidor.Conectado();
            object propietario = "";
            int cuenta;

            object parametros = 5;
            // The text is provider:command:params length; the scalar 5 is expected to arrive as a
            // one-item array, hence 1.
            Assert.Equal("Empleados:select:1", cliente.AS_GetRecords("Empleados", 10, out cuenta, 0, "select", ref parametros, ref propietario));
            Assert.Equal(10, cuenta);
            Assert.Equal("", parametros);

            // The server returns null, expected here as DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("Cargos", "delta", 0, out cuenta, ref propietario));
            Assert.Equal(0, cuenta);
            Assert.Equal(1, cliente.AS_DataRequest("Cargos", DBNull.Value));
            Assert.Equal("Cargos", cliente.AS_GetParams("Cargos", ref propietario));
            Assert.Equal("fila", cliente.AS_RowRequest("Cargos", "fila", 1, ref propietario));
            cliente.AS_Execute("Cargos", "update", ref parametros, ref propietario);
            // Providers are listed in first-use order without repeats, so Cargos, used five times,
            // appears once.
            Assert.Equal("Empleados,Cargos", cliente.AS_GetProviderNames());
        }

        [Fact]
        public void CallAfterDisposeFails()
        {
            KNmRqcne cliente = servidor.Conectado();
            cliente.Dispose();
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }

        [Fact]
        public void ServerFaultBecomesComExceptionWithServerText()
        {
            // Logging in first lets the server reach its empty-name check instead of refusing the
            // session; the fault text must arrive unchanged.
            Midas.IAppServer cliente = servidor.Conectado();
            object propietario = "";
            var ex = Assert.Throws<COMException>(() => cliente.AS_GetParams("", ref propietario));
            Assert.Equal("Proveedor no encontrado: ''", ex.Message);
        }

        [Fact]
        public void NonArrayInputFailsNamingInvalidCast()
        {
            IAppServerGateway cliente = servidor.Conectado();
            var ex = Assert.Throws<COMException>(() => cliente.GenerarRMT("no es arreglo"));
            Assert.Contains("InvalidCastException", ex.Message);
        }

        [Fact]
        public void LostConnectionReconnectsWithLastLogin()
        {
            // Its own host, since this test restarts it; Dispose closes the host that Host holds
            // at the end, which is the reopened one.
            using (var propio = new Servidor())
            {
                KNmRqcne cliente = propio.Conectado("luis");
                // Mono's client can hang on a channel first used after its host has closed, so
                // these log in before.
                KNmRqcne otro = propio.Conectado();
                KNmRqcne tercero = propio.Conectado();
                KNmRqcne cuarto = propio.Conectado();
                // The new host starts sessions with no user, so a call needing a login succeeds
                // only if the client logs in again.
                propio.Host.Close();
                propio.Host = AppServer.Program.Open(propio.Puerto);

                object parametros = new object[] { 1, 2 };
                object propietario = "";
                int cuenta;
                // Two params reach the server, showing the client reconnected and logged in again
                // before repeating the call.
                Assert.Equal("Nomina:q:2", cliente.AS_GetRecords("Nomina", 1, out cuenta, 0, "q", ref parametros, ref propietario));

                // A lost session is expected to end here in the inactivity-timeout text, not a
                // retried call.
                var ex = Assert.Throws<COMException>(() => otro.BuscarFechaServidor());
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);

                // A timed-out update may already be applied on the server, so it is not sent again.
                ex = Assert.Throws<COMException>(() => tercero.AS_ApplyUpdates("Cargos", "delta", 0, out cuenta, ref propietario));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
                object salida;
                string error;
                ex = Assert.Throws<COMException>(() => cuarto.EjecutarSQL(new object[] { "update" }, out salida, out error));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            }
        }
    }
}

using System;
using KNmRqcneBD;

namespace Example
{
    /// <summary>
    /// Does a COM caller's part: connects, logs in, asks the server's date and some records.
    /// Arguments: server (host:port), service name, user.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var cliente = new KNmRqcne();
            IAppServerGateway gateway = cliente;
            Midas.IAppServer appServer = cliente;

            gateway.Set_Appserver(args[0], args[1]);

            object datosLogin;
            string error;
            int login = gateway.ProgramLogin(new object[] { args[2] }, out datosLogin, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + string.Join(", ", (object[])datosLogin) + " " + error);

            Console.WriteLine("BuscarFechaServidor: " + gateway.BuscarFechaServidor());

            int registros;
            object parametros = DBNull.Value;
            object propietario = "";
            object datos = appServer.AS_GetRecords("Empleados", 10, out registros, 0, "", ref parametros, ref propietario);
            Console.WriteLine("AS_GetRecords: " + datos + " (" + registros + " registros)");

            cliente.Dispose();
        }
    }
}

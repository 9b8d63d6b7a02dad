// Stand-in for the application server, which can't be had here: it hosts the session contract
// IKNmRqcneWCF on Mono's own WCF so that KNmRqcne has a server to talk to.
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KNmRqcneBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        /// <summary>
        /// Hosts the service on net.tcp://localhost:{port}/KNmRqcneWCF, one instance per session,
        /// and runs until killed. The port is the first argument, 8523 when none is given.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8523;
            Open(port);
            Console.WriteLine("Servidor de aplicaciones escuchando en net.tcp://localhost:" + port + "/KNmRqcneWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the host of the service on the given port and returns it.
        /// </summary>
        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(KNmRqcneWCF));
            host.AddServiceEndpoint(typeof(IKNmRqcneWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmRqcneWCF");
            // Without this, Mono sends the client no text with a FaultException.
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }
    }
}

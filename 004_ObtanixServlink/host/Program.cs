using System;
using System.ServiceModel;
using System.Threading;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// The shared serial host: serves SharedSerial on EndpointConfiguration's endpoint, with the
    /// service running on one synchronization context, until Ctrl+C or the process is stopped.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            using (var context = new ServiceSynchronizationContext())
            {
                var host = new ServiceHost(typeof(SharedSerial));
                host.AddServiceEndpoint(typeof(ISharedSerial), EndpointConfiguration.CreateBinding(), EndpointConfiguration.AddressString);
                host.Description.Behaviors.Add(new SynchronizationContextBehavior(context));
                try
                {
                    host.Open();
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    // The endpoint is served already (by a host started by hand), so this one leaves.
                    Console.Error.WriteLine("SharedSerialHost: " + e.Message);
                    return;
                }
                Console.WriteLine("SharedSerialHost listening on " + EndpointConfiguration.AddressString);

                var stopped = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stopped.Set(); };
                stopped.WaitOne();
                host.Abort();
            }
        }
    }
}

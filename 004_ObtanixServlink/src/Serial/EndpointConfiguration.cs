using System;
using System.ServiceModel.Channels;
using System.ServiceModel;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Settings for the local named pipe endpoint shared by service and clients.
    /// </summary>
    public static class EndpointConfiguration
    {
        public const string AddressString = "net.pipe://localhost/ServlinkSerial";
        
        public static Binding CreateBinding(TimeSpan openTimeout)
        {
            var binding = new NetNamedPipeBinding();
            binding.OpenTimeout = openTimeout;
            // Sends never time out, so long operations are not cut off.
            binding.SendTimeout = TimeSpan.MaxValue;
            binding.ReceiveTimeout = TimeSpan.FromMinutes(1);
            // Closing waits only briefly before the channel is torn down.
            binding.CloseTimeout = TimeSpan.FromMilliseconds(100);
            return binding;
        }

        public static Binding CreateBinding()
        {
            // Default opening wait of five seconds.
            return CreateBinding(TimeSpan.FromSeconds(5));
        }
    }
}

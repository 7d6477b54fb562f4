using System;
using System.ServiceModel.Channels;
using System.ServiceModel;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Settings for the local endpoint shared by service and clients: TCP on loopback (Mono has no
    /// duplex named pipes), port from the SERVLINK_SERIAL_TCP_PORT setting, 8731 by default.
    /// </summary>
    public static class EndpointConfiguration
    {
        internal const string PortSetting = "SERVLINK_SERIAL_TCP_PORT";
        internal const string DefaultPort = "8731";

        public static string AddressString =>
            "net.tcp://localhost:" + (Environment.GetEnvironmentVariable(PortSetting) ?? DefaultPort) + "/ServlinkSerial";
        
        public static Binding CreateBinding(TimeSpan openTimeout)
        {
            var binding = new NetTcpBinding(SecurityMode.None);
            binding.OpenTimeout = openTimeout;
            // Sends practically never time out (Mono rejects TimeSpan.MaxValue), so long operations are not cut off.
            binding.SendTimeout = TimeSpan.FromMilliseconds(int.MaxValue);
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

using System;
using System.Threading;
using System.Timers;
using Obtanix.Servlink.Serial.Encoding;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Opens a channel, then sends the connect packet until the device answers with its slave
    /// connect; each unanswered retry first lets the subclass reconfigure the channel (for example
    /// the next baud rate). Timer events are posted to the creating thread's context.
    /// </summary>
    internal abstract class ConnectionBuilder : IDisposable, Reader.IListener
    {
        /// <summary>Size of the receive buffer announced to the device in the connect packet.</summary>
        const int HostBufferSize = 4095;
        const int ConnectRetryMilliseconds = 500;

        protected ConnectionBuilder(IChannelBuilder channelBuilder, SessionStatusDispatcher statusDispatcher)
        {
            _channelBuilder = channelBuilder;
            _statusDispatcher = statusDispatcher;
            _synchronizationContext = SynchronizationContext.Current;
            _connectTimer = new System.Timers.Timer(ConnectRetryMilliseconds);
            _connectTimer.Elapsed += ConnectTimerElapsed;
        }

        protected abstract void Reconfigure(IChannel channel);

        public void CreateConnection(Action<Connection> connectionCreated)
        {
            // The channel builder is not aborted: it cancels its own earlier request, and a
            // telephone builder keeps its open line and connected call for the new channel.
            CloseChannel();
            _connectionCreated = connectionCreated;
            _channelBuilder.CreateChannel(ChannelCreated, ChannelFailed);
        }

        public void Abort()
        {
            _channelBuilder.Abort();
            CloseChannel();
        }

        void CloseChannel()
        {
            _connectTimer.Stop();
            _connectionCreated = null;
            if (_channel != null)
            {
                ReleaseChannel();
                _channel.Close();
                _channel = null;
            }
        }

        public void Dispose()
        {
            Abort();
            _connectTimer.Dispose();
            _channelBuilder.Dispose();
        }

        public void AcceptConnect(byte[] serviceData)
        {
            if (_channel == null)
                return;
            _connectTimer.Stop();
            Connection connection;
            try
            {
                connection = Connection.CreateConnection(_channel, serviceData, _statusDispatcher);
            }
            catch (Exception e)
            {
                _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging, "ConnectionBuilder.AcceptConnect( ): " + e.Message);
                SendConnect();
                return;
            }
            // The channel now belongs to the connection.
            ReleaseChannel();
            _channel = null;
            var connectionCreated = _connectionCreated;
            _connectionCreated = null;
            connectionCreated(connection);
        }

        public void AcceptCorrupt(int sequenceNumber, byte[] unstuffedData)
        {
        }

        public void AcceptFramingError()
        {
        }

        public void AcceptGoBackN(int sequenceNumber, byte[] serviceData)
        {
        }

        public void AcceptMessage(int sequenceNumber, byte[] serviceData)
        {
        }

        public void AcceptSelectiveRepeat(int sequenceNumber, byte[] serviceData)
        {
        }

        void ChannelCreated(IChannel channel)
        {
            if (_connectionCreated == null)
            {
                channel.Close();
                return;
            }
            _channel = channel;
            _reader = new Reader(this, _synchronizationContext);
            _channel.DataAvailable += _reader.AcceptByte;
            SendConnect();
        }

        void ChannelFailed(Exception e)
        {
            _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging,
                "Unable to open " + _channelBuilder.ChannelName + ": " + e.Message);
        }

        void SendConnect()
        {
            try
            {
                Packet.CreateConnect(HostBufferSize).WriteTo(_channel.Output);
            }
            catch (Exception e)
            {
                _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging, "ConnectionBuilder.SendConnect( ): " + e.Message);
            }
            _connectTimer.Start();
        }

        void ConnectTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _synchronizationContext.Post(s =>
            {
                // A tick posted before the connection was made or aborted finds no channel.
                if (_channel == null)
                    return;
                _connectTimer.Stop();
                try
                {
                    Reconfigure(_channel);
                }
                catch (Exception ex)
                {
                    _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging, "ConnectionBuilder.Reconfigure( ): " + ex.Message);
                }
                SendConnect();
            }, null);
        }

        void ReleaseChannel()
        {
            _channel.DataAvailable -= _reader.AcceptByte;
        }

        readonly IChannelBuilder _channelBuilder;
        readonly SessionStatusDispatcher _statusDispatcher;
        readonly SynchronizationContext _synchronizationContext;
        readonly System.Timers.Timer _connectTimer;
        Action<Connection> _connectionCreated;
        IChannel _channel;
        Reader _reader;
    }
}

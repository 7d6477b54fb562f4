/*
 * Owns one link to a serial port or telephone line, built asynchronously by a connection builder
 * that hands the result to ConnectionCreated. Status moves from Connecting to Connected there. A
 * CommunicationFailed event from the link runs Reconnect, which disposes the link, returns to
 * Connecting and asks the builder again. Observers hear of these changes through the status
 * dispatcher, and exchange calls go straight to the current link, which is null while
 * reconnecting. Dispose moves to Disposed for good, after which a late ConnectionCreated is
 * ignored.
 */
using System;
using System.Diagnostics;

namespace Obtanix.Servlink.Serial
{
    sealed class Session : IDisposable
    {
        public const int DefaultPriority = 250;

        public Session (string portName,int[] baudRates)
        {
            // The dispatcher comes from a field initializer, which runs before this constructor
            // body, so it is already set here.
            _connectionBuilder = new SerialConnectionBuilder(portName,baudRates,_statusDispatcher);
            _portName = portName;
            Connect();
        }

        public Session (string lineName,string phoneNumber)
        {
            _connectionBuilder = new TelephoneConnectionBuilder(lineName,phoneNumber,_statusDispatcher);
            _portName = lineName;
            Connect();
        }

        public void Dispose ()
        {
            if (IsDisposed)
                return;

            // Prevent any activity
            _status = SessionStatus.Disposed;

            // Stop the Status Dispatcher so observers won't be called with late notifications
            _statusDispatcher = null;

            // Because Disposed was set before the builder is disposed, a connection the builder
            // still delivers is dropped by ConnectionCreated.
            _connectionBuilder.Dispose();
            CloseConnection();
        }

        public void AddObserver (ISessionObserver observer)
        {
            _statusDispatcher.Add(observer);

            // An observer added while connected is told at once, since the Connected notice for it
            // has already gone out.
            if (IsConnected)
                observer.SessionConnected(this);
        }

        public void RemoveObserver (ISessionObserver observer)
        {
            _statusDispatcher.Remove(observer);
        }

        public bool IsConnected => _status == SessionStatus.Connected;

        bool IsDisposed => _status == SessionStatus.Disposed;

        public string PortName => _portName;

        /// <summary>
        /// These read the current connection, so between teardown and reconnection they throw
        /// NullReferenceException, as the tests expect for BeginMessageExchange.
        /// </summary>
        public byte MaxExchangeCount => _connection.MaxExchangeCount;

        public ushort MaxDeviceInByteCount => _connection.MaxDeviceInByteCount;

        public ushort MaxDeviceOutByteCount => _connection.MaxDeviceOutByteCount;

        public void BeginMessageExchange (MessageExchange messageExchange)
        {
            _connection.BeginMessageExchange(messageExchange);
        }

        public void AbortMessageExchanges (System.Collections.Generic.ICollection<MessageExchange> exchanges)
        {
            _connection.AbortMessageExchanges(exchanges);
        }

        public void Reconnect ()
        {
            // Only a connected session reconnects, so further failures or calls while a new
            // connection is pending are ignored.
            if (_status != SessionStatus.Connected)
                return;

            // Tear-down connection
            CloseConnection();

            // Recreate connection
            IndicateReconnecting();

            try
            {
                Connect();
            }
            catch (Exception e)
            {
                // A failed attempt is reported as a diagnostic event instead of thrown, leaving
                // the session in Connecting.
                _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging,"Servlink: " + e);
            }
        }

        void Connect ()
        {
            Debug.Assert(!IsDisposed,"Session.Connect called after Session has been disposed");
            _connectionBuilder.CreateConnection(ConnectionCreated);
        }

        void ConnectionCreated (Connection connection)
        {
            if (IsDisposed)
                return;

            try
            {
                _connection = connection;
                _connection.CommunicationFailed += CommunicationFailed;
                IndicateConnected();
            }
            catch (Exception e)
            {
                _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging,"Session.ConnectionCreated( ): " + e);
            }
        }

        void CloseConnection ()
        {
            if (_connection == null)
                return;

            // Unsubscribing first means the discarded connection can no longer drive Reconnect on
            // this session.
            _connection.CommunicationFailed -= CommunicationFailed;
            _connection.Dispose();
            _connection = null;
        }

        void CommunicationFailed ()
        {
            Reconnect();
        }

        void IndicateConnected ()
        {
            _status = SessionStatus.Connected;
            _statusDispatcher.IndicateConnected(this);
        }

        void IndicateReconnecting ()
        {
            _status = SessionStatus.Connecting;
            _statusDispatcher.IndicateReconnecting(this);
        }

        readonly string _portName;
        readonly ConnectionBuilder _connectionBuilder;

        Connection _connection;
        SessionStatus _status = SessionStatus.Connecting;
        SessionStatusDispatcher _statusDispatcher = new SessionStatusDispatcher();
    }
}

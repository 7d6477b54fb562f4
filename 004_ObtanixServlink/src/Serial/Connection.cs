/*
 * Runs request-reply exchanges with a device over an IChannel after it has connected. Channel
 * bytes feed a Reader, which is given the same context and calls back into the Accept methods. A
 * reply is matched to an entry in _sent, freeing a window slot that the next exchange from _queued
 * then takes. A timer posts CheckTimeouts to the captured context, which resends late exchanges. A
 * failed send, or an exchange past its retry limit, raises CommunicationFailed once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;
using Obtanix.Servlink.Serial.Encoding;
using Obtanix.Utility;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Message exchanges over a connected channel. At most MaxExchangeCount exchanges are sent and
    /// unanswered at a time; the rest wait by priority. An exchange past its response time is
    /// resent, and one past its retry limit fails the connection. An aborted exchange that was
    /// already sent keeps its slot until its reply comes, which is then not delivered.
    /// Timer events are posted to the creating thread's context.
    /// </summary>
    internal sealed class Connection : IDisposable, Reader.IListener
    {
        /// <summary>
        /// Sets how often sent exchanges are checked, so a resend can come up to this much after
        /// the response time lapses.
        /// </summary>
        const int RetryTimerMilliseconds = 100;

        /// <summary>
        /// The slave connect data is the request count limit (one byte) and the request and reply
        /// byte count limits (two big-endian bytes each).
        /// </summary>
        public static Connection CreateConnection(IChannel channel, byte[] slaveConnectData, SessionStatusDispatcher statusDispatcher)
        {
            // Example: bytes 03 01 00 00 80 give MaxExchangeCount 3, MaxDeviceInByteCount 256 and
            // MaxDeviceOutByteCount 128.
            if (slaveConnectData == null || slaveConnectData.Length != 5)
                throw new FormatException("Slave connect data must be 5 bytes long.");
            return new Connection(channel, slaveConnectData[0],
                (ushort)(slaveConnectData[1] << 8 | slaveConnectData[2]),
                (ushort)(slaveConnectData[3] << 8 | slaveConnectData[4]), statusDispatcher);
        }

        public Connection(IChannel channel, byte maxExchangeCount, ushort maxDeviceInByteCount, ushort maxDeviceOutByteCount,
                          SessionStatusDispatcher statusDispatcher)
        {
            _channel = channel;
            MaxExchangeCount = maxExchangeCount;
            MaxDeviceInByteCount = maxDeviceInByteCount;
            MaxDeviceOutByteCount = maxDeviceOutByteCount;
            _statusDispatcher = statusDispatcher;
            // Captured here, so the constructor must run on the thread whose context is to receive
            // the timer checks and channel diagnostics.
            _synchronizationContext = SynchronizationContext.Current;
            _reader = new Reader(this, _synchronizationContext);
            // Every received byte goes straight to the Reader, on whatever thread the channel
            // raises DataAvailable.
            _channel.DataAvailable += _reader.AcceptByte;
            _channel.DiagnosticEventOccurred += ChannelDiagnosticEvent;
            _retryTimer = new System.Timers.Timer(RetryTimerMilliseconds);
            _retryTimer.Elapsed += RetryTimerElapsed;
            _retryTimer.Start();
        }

        public event Action CommunicationFailed;

        public byte MaxExchangeCount { get; }

        public ushort MaxDeviceInByteCount { get; }

        public ushort MaxDeviceOutByteCount { get; }

        public void BeginMessageExchange(MessageExchange messageExchange)
        {
            // When the window is full nothing is sent; the exchange waits in _queued until a reply
            // frees a slot.
            if (_sent.Count < MaxExchangeCount)
                Send(messageExchange);
            else
                _queued.Enqueue(messageExchange, messageExchange.Priority);
        }

        public void AbortMessageExchanges(ICollection<MessageExchange> exchanges)
        {
            foreach (var exchange in exchanges)
            {
                // Abort only marks the exchange; one already in _sent keeps its slot there until
                // its reply arrives.
                exchange.Abort();
                _queued.Remove(exchange);
            }
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _retryTimer.Stop();
            _retryTimer.Dispose();
            // Unsubscribing before the channel closes means bytes it still delivers no longer
            // reach the Reader.
            _channel.DataAvailable -= _reader.AcceptByte;
            _channel.DiagnosticEventOccurred -= ChannelDiagnosticEvent;
            _channel.AbortPendingIo();
            _channel.Close();
        }

        public void AcceptMessage(int sequenceNumber, byte[] serviceData)
        {
            // The first sent exchange whose StoreReply accepts the number and data takes the
            // reply.
            var index = _sent.FindIndex(s => s.Value.StoreReply(sequenceNumber, serviceData));
            if (index < 0)
            {
                Indicate(DiagnosticEventEnum.UnexpectedMessage, "Reply with sequence number " + sequenceNumber + " matches no exchange");
                return;
            }
            var exchange = _sent[index].Value;
            _sent.RemoveAt(index);
            if (!exchange.Aborted)
                exchange.DeliverReply();
            // _disposed is checked on each pass because Send can raise CommunicationFailed, and
            // its handlers run inside this loop.
            while (!_disposed && _queued.Count > 0 && _sent.Count < MaxExchangeCount)
                Send(_queued.Dequeue());
        }

        public void AcceptConnect(byte[] serviceData)
        {
            Indicate(DiagnosticEventEnum.UnexpectedMessage, "Connect reply on an open connection");
        }

        public void AcceptCorrupt(int sequenceNumber, byte[] unstuffedData)
        {
            Indicate(DiagnosticEventEnum.CorruptMessage, "Corrupt packet, sequence number " + sequenceNumber);
        }

        public void AcceptFramingError()
        {
            Indicate(DiagnosticEventEnum.FramingError, "Framing error");
        }

        /// <summary>The device asks for the exchange with this number and all sent after it.</summary>
        public void AcceptGoBackN(int sequenceNumber, byte[] serviceData)
        {
            // Example: if _sent holds numbers 4, 5 and 6 and the device asks for 5, exchanges 5
            // and 6 are offered for resend; an unknown number gives index -1 and nothing is
            // resent.
            var index = _sent.FindIndex(s => s.Key == sequenceNumber);
            for (int i = Math.Max(index, 0); index >= 0 && i < _sent.Count; i++)
                Resend(() => _sent[i].Value.ResendIf(_sent[i].Key, _channel.Output), DiagnosticEventEnum.DeviceInitiatedResend);
        }

        public void AcceptSelectiveRepeat(int sequenceNumber, byte[] serviceData)
        {
            // Every sent exchange is offered the requested number, and ResendIf decides whether it
            // resends.
            foreach (var sent in _sent.ToArray())
                Resend(() => sent.Value.ResendIf(sequenceNumber, _channel.Output), DiagnosticEventEnum.DeviceInitiatedResend);
        }

        void Send(MessageExchange exchange)
        {
            // Sequence numbers run 1 to 15, the four bits a packet carries.
            _sequenceNumber = _sequenceNumber % 15 + 1;
            // The entry is added before writing, so an exchange whose write throws still holds its
            // slot.
            _sent.Add(new KeyValuePair<int, MessageExchange>(_sequenceNumber, exchange));
            try
            {
                exchange.Send(_channel.Output, _sequenceNumber);
            }
            catch (IOException e)
            {
                Fail(e.Message);
            }
        }

        void Resend(Func<bool> resend, DiagnosticEventEnum diagnosticEvent)
        {
            try
            {
                if (resend())
                    Indicate(diagnosticEvent, "Message resent");
            }
            catch (IOException e)
            {
                Fail(e.Message);
            }
        }

        void RetryTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers raises Elapsed on a pool thread; posting runs the check on the
            // connection's context instead.
            _synchronizationContext.Post(s => CheckTimeouts(), null);
        }

        void CheckTimeouts()
        {
            var now = DateTime.Now;
            // A copy is iterated, and _disposed is checked on each entry, because
            // CommunicationFailed handlers run inside this loop.
            foreach (var sent in _sent.ToArray())
            {
                if (_disposed)
                    return;
                if (!sent.Value.TimedOut(now))
                    continue;
                // The first exchange past its limit fails the connection and ends the check, so
                // later entries are not resent.
                if (sent.Value.RetryLimitExceeded)
                {
                    Fail("Retry limit exceeded, sequence number " + sent.Key);
                    return;
                }
                Resend(() => { sent.Value.Resend(_channel.Output); return true; }, DiagnosticEventEnum.Resend);
            }
        }

        void Fail(string reason)
        {
            // Fail reports and raises the event at most once, and never after disposal.
            if (_disposed || _failed)
                return;
            _failed = true;
            _retryTimer.Stop();
            Indicate(DiagnosticEventEnum.Debugging, "Communication failed: " + reason);
            CommunicationFailed?.Invoke();
        }

        void ChannelDiagnosticEvent(string message)
        {
            // Channel diagnostics come from the channel's thread and are posted so they reach the
            // dispatcher on the connection's context.
            _synchronizationContext.Post(s => Indicate(DiagnosticEventEnum.Debugging, message), null);
        }

        void Indicate(DiagnosticEventEnum diagnosticEvent, string message)
        {
            // Diagnostics that arrive after disposal are dropped, including ones posted earlier.
            if (!_disposed)
                _statusDispatcher.IndicateDiagnosticEvent(diagnosticEvent, message);
        }

        readonly IChannel _channel;
        readonly SessionStatusDispatcher _statusDispatcher;
        readonly SynchronizationContext _synchronizationContext;
        readonly Reader _reader;
        readonly System.Timers.Timer _retryTimer;
        /// <summary>
        /// Holds sent, unanswered exchanges with their sequence numbers, in send order; its Count
        /// is the part of the window in use.
        /// </summary>
        readonly List<KeyValuePair<int, MessageExchange>> _sent = new List<KeyValuePair<int, MessageExchange>>();
        readonly PriorityQueue<MessageExchange> _queued = new PriorityQueue<MessageExchange>();
        int _sequenceNumber;
        bool _disposed;
        bool _failed;
    }
}

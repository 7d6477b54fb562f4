/*
 * Opens a serial port as an IChannel and keeps retrying once a second until it succeeds or is
 * aborted. CreateChannel stores the success and failure callbacks and makes a first attempt. A
 * failed attempt reports the exception and starts a one-shot timer, whose elapsed handler posts
 * the next attempt to the SynchronizationContext captured at construction. A successfully opened
 * port is also handed over through that context, so the created callback runs there.
 */
using System;
using System.Threading;
using System.Timers;
using Obtanix.SerialCommunication;

namespace Obtanix.Servlink.Serial
{
    internal sealed class SerialPortBuilder : IChannelBuilder, IDisposable
    {
        private readonly SynchronizationContext _synchronizationContext;
        private readonly string _portName;
        private readonly int _baudRate;
        private Action<IChannel> _channelCreated;
        private Action<Exception> _channelFailed;
        private readonly System.Timers.Timer _retryTimer;
        private int RetryIntervalMilliseconds = 1000;

        public SerialPortBuilder(string portName, int baudRate, SessionStatusDispatcher statusDispatcher)
        {
            if (String.IsNullOrEmpty(portName))
                throw new ArgumentException("portName");
            _baudRate = baudRate;
            // Must be constructed on a thread that has a SynchronizationContext, because every
            // retry and every delivery is posted to it.
            _synchronizationContext = SynchronizationContext.Current;
            _portName = portName;
            _retryTimer = new System.Timers.Timer(RetryIntervalMilliseconds);
            // One-shot: a new wait starts only after a failed attempt, so retries never overlap.
            _retryTimer.AutoReset = false;
            _retryTimer.Elapsed += RetryTimerElapsed;
        }

        public void Dispose()
        {
            Abort();
            _retryTimer.Dispose();
        }

        public void CreateChannel(Action<IChannel> created, Action<Exception> failed)
        {
            Abort();
            _channelCreated = created;
            _channelFailed = failed;
            CreateChannel();
        }

        public void Abort()
        {
            _retryTimer.Stop();
            // Clearing _channelCreated stops pending retries, and it makes an already posted
            // delivery dispose the port instead of handing it over.
            _channelCreated = null;
        }

        public string ChannelName { get { return _portName; } }

        private void CreateChannel()
        {
            if (_channelCreated == null)
            {
                return;
            }
            SerialPortStream serialStream = null;
            try
            {
                serialStream = SerialPortStream.CreateSerialPort(_portName);
                serialStream.BaudRate = _baudRate;
            }
            catch (Exception e)
            {
                if (serialStream != null)
                {
                    serialStream.Dispose();
                    serialStream = null;
                }
                // The failure callback runs once per failed attempt: first on the caller's thread,
                // then on the captured context for each retry.
                _channelFailed(e);
                _retryTimer.Start();
                return;
            }
            _synchronizationContext.Post(s =>
            {
                Action<IChannel> created = _channelCreated;
                if (created == null)
                {
                    serialStream.Dispose();
                    return;
                }
                created(serialStream);
            }, null);
        }

        private void RetryTimerElapsed(object sender, ElapsedEventArgs e)
        {
            _synchronizationContext.Post(state=>CreateChannel(), null);
        }
    }
}

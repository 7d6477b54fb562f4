/*
 * Produces a serial channel from a modem call placed through TAPI. CreateChannel opens the named
 * line, then either reuses a call that is still connected or starts dialing. The outcome arrives
 * later through MakeCallCompleted and CallStateChanged, which repost themselves to the
 * SynchronizationContext captured at construction. A Connected state wraps the call's comm handle
 * in a SerialPortStream for the created callback; a failed dial, Disconnected or Idle closes the
 * line and calls the failed callback. Both callbacks are cleared after either outcome or after
 * Abort, so each request gets at most one answer.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Obtanix.SerialCommunication;
using Obtanix.Servlink.Telephone;

namespace Obtanix.Servlink.Serial
{
    internal sealed class TelephonePortBuilder : IChannelBuilder, IDisposable
    {
        private const string TraceCategory = "Servlink Telephone";
        private readonly SynchronizationContext _synchronizationContext;
        private readonly string _lineName;
        private readonly string _phoneNumber;
        private readonly SessionStatusDispatcher _statusDispatcher;
        private readonly TapiManager _tapi;
        private TapiCall _call;
        private TapiLine _line;
        private Action<IChannel> _channelCreated;
        private Action<Exception> _createFailed;
        private bool _disposed;

        public TelephonePortBuilder(string lineName, string phoneNumber, SessionStatusDispatcher statusDispatcher)
        {
            // A null or empty phone number is rejected before any TAPI work is done.
            if (String.IsNullOrEmpty(phoneNumber))
            {
                throw new ArgumentException("Can't connect without a phone number");
            }
            _synchronizationContext = SynchronizationContext.Current;
            _statusDispatcher = statusDispatcher;
            _lineName = lineName;
            _phoneNumber = phoneNumber;
            _tapi = new TapiManager("Toolkit");
            // If TAPI cannot be initialized, the failure is traced under TraceCategory and the
            // constructor throws.
            if (!_tapi.Initialize())
            {
                var message = "Unable to initialize the TAPI subsystem.";
                Trace.WriteLine(message, TraceCategory);
                throw new Exception(message);
            }
        }

        public void Dispose()
        {
            CloseLine();
            // Null when the constructor threw before creating it (no phone number).
            _tapi?.Shutdown();
            // After an explicit Dispose the finalizer is skipped; _disposed covers the path where
            // the finalizer itself calls Dispose.
            GC.SuppressFinalize(this);
            _disposed = true;
        }

        /// <summary>
        /// Runs only when Dispose was not called: it cleans up, then Debug.Fail flags the missed
        /// call in debug builds.
        /// </summary>
        ~TelephonePortBuilder()
        {
            if (!_disposed)
            {
                Dispose();
                Debug.Fail(GetType() + " disposed by GC; missing Close/Dispose call?");
            }
        }

        /// <summary>
        /// Exceptions thrown while opening the line or starting the call close the line and
        /// propagate to the caller; the failed callback is not invoked for them.
        /// </summary>
        public void CreateChannel(Action<IChannel> created, Action<Exception> failed)
        {
            _channelCreated = created;
            _createFailed = failed;
            try
            {
                OpenLine();
                OpenCall();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex, TraceCategory);
                CloseLine();
                throw;
            }
        }

        public void Abort()
        {
            // With both callbacks cleared, later call events can no longer deliver a channel or
            // report a failure.
            CloseLine();
            _channelCreated = null;
            _createFailed = null;
        }

        public string ChannelName { get { return _lineName; } }

        private bool IsDisposed
        {
            // Reflects the TAPI manager's state rather than _disposed; posted callbacks check it
            // and return once TAPI reports itself disposed.
            get { return _tapi.IsDisposed; }
        }

        private void OpenLine()
        {
            // The line stays open across attempts until CloseLine runs, so a repeated
            // CreateChannel reuses it.
            if (_line != null)
            {
                return;
            }
            _line = _tapi.GetLineByName(_lineName, false);
            if (_line == null)
            {
                var message = String.Format("Unable to access the TAPI Line named {0}.  Call cannot be placed.", _lineName);
                Trace.WriteLine(message, TraceCategory);
                throw new ApplicationException(message);
            }

            _line.CallStateChanged += CallStateChanged;
            _line.Changed += LineChanged;
            _line.Open(MediaModes.DataModem);
        }

        private void OpenCall()
        {
            // A call left connected from an earlier attempt is reused, and in that case the
            // channel is delivered synchronously inside CreateChannel.
            if (_call != null && _call.CallState == CallState.Connected)
            {
                OpenSerialPort();
            }
            else
            {
                // Otherwise the number is translated to its dialable form and dialed
                // asynchronously. Completion goes to MakeCallCompleted, and call progress goes to
                // CallStateChanged.
                var dialableNumber = _line.TranslateNumber(_phoneNumber, TranslationOptions.None).DialableNumber;
                _line.BeginMakeCall(dialableNumber, null, new MakeCallParams(), MakeCallCompleted);
            }
        }

        private void MakeCallCompleted(TapiCall call)
        {
            // When invoked under any other context, the method reposts itself to the captured one
            // and returns, so its work runs there.
            if (!ReferenceEquals(SynchronizationContext.Current, _synchronizationContext))
            {
                _synchronizationContext.Post(s => MakeCallCompleted(call), null);
                return;
            }
            if (IsDisposed)
            {
                return;
            }
            if (call == null)
            {
                // A null call means dialing failed; the failure is reported and _call is left
                // null.
                OpenFailed(new ApplicationException("Call could not be made."));
            }
            _call = call;
        }

        private void CallStateChanged(object sender, CallStateEventArgs args)
        {
            if (!ReferenceEquals(SynchronizationContext.Current, _synchronizationContext))
            {
                _synchronizationContext.Post(s => CallStateChanged(sender,args) , null);
                return;
            }
            if (IsDisposed)
            {
                return;
            }
            // Every state change is first reported as a debugging diagnostic carrying the state's
            // name.
            _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging, args.CallState.ToString()); 
            switch (args.CallState)
            {
                case CallState.Dialtone:
                    _statusDispatcher.IndicateTelephoneCallStatusChanged(TelephoneCallStatus.Dialtone);
                    break;
                case CallState.Dialing:
                    _statusDispatcher.IndicateTelephoneCallStatusChanged(TelephoneCallStatus.Dialing);
                    break;
                case CallState.Proceeding:
                    _statusDispatcher.IndicateTelephoneCallStatusChanged(TelephoneCallStatus.Proceeding);
                    break;
                case CallState.Ringback:
                    _statusDispatcher.IndicateTelephoneCallStatusChanged(TelephoneCallStatus.Ringback);
                    break;
                // Busy only reports status; a failure is reported only on Disconnected or Idle.
                case CallState.Busy:
                    _statusDispatcher.IndicateTelephoneCallStatusChanged(TelephoneCallStatus.Busy);
                    break;
                // Once Connected, OpenSerialPort delivers the channel and clears the callbacks, so
                // a later Disconnected or Idle only closes the line.
                case CallState.Connected:
                    _statusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging, "Telephone modems connected");
                    _statusDispatcher.IndicateTelephoneCallStatusChanged(TelephoneCallStatus.Connected);
                    OpenSerialPort();
                    break;
                case CallState.Disconnected:
                    OpenFailed(new ApplicationException("Call was disconnected."));
                    break;
                   
                case CallState.Idle:
                    OpenFailed(new ApplicationException());
                    break;
            }
        }

        /// <summary>Establishes the serial port from the specified call.</summary>
        private void OpenSerialPort()
        {
            // Nothing to do if the request was aborted or has already been answered.
            if (_channelCreated == null || _createFailed == null)
            {
                return;
            }

            try
            {
                var handle = _call.GetCommHandle();
                var port = new SerialPortStream(handle);
                // The callbacks are cleared only after created returns, so if created throws, the
                // catch reports that exception through failed as well.
                _channelCreated(port);
                _createFailed = null;
                _channelCreated = null;
            }
            catch (Exception ex)
            {
                OpenFailed(ex);
            }
        }

        /// <summary>Closes the line, and calls the failed delegate.</summary>
        private void OpenFailed(Exception e)
        {
            // The line is closed even when no request is pending, as happens after a successful
            // connection.
            CloseLine();
            if (_channelCreated == null || _createFailed == null)
            {
                return;
            }
            _createFailed(e);
            _createFailed = null;
            _channelCreated = null;
        }

        /// <summary>Close the line</summary>
        private void CloseLine()
        {
            if (_line == null)
            {
                return;
            }
            // Close applies only to an open line, but the line object is disposed and dropped
            // either way, so the next OpenLine fetches it anew.
            if (_line.IsOpen)
            {
                _line.Close();
            }
            _line.Dispose();
            _line = null;
        }

        private void LineChanged(object sender, LineInfoChangeEventArgs args)
        {
        }
    }
}

/*
 * Client proxy for the serial service. Create builds the callback object without opening anything;
 * Open connects within the binding's open timeout and starts the heartbeat. Every operation goes
 * through Invoke, which restarts the heartbeat timer, so HeartBeat is sent only after a gap
 * without calls, which keeps the service's receive timer from expiring. Service callbacks land on
 * CallbackObject and are re-raised as this proxy's events, either through the given
 * ISynchronizeInvoke or, when that is null, on the thread pool.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.ServiceModel;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Duplex client of the local service. A 5-second heartbeat keeps the session alive
    /// when the client is idle.
    /// </summary>
    public class SharedSerialClient : DuplexClientBase<ISharedSerial>, IDisposable
    {
        public static SharedSerialClient Create (ISynchronizeInvoke synchronizingObject,TimeSpan openTime)
        {
            var callbackObj = new CallbackObject(synchronizingObject);
            return new SharedSerialClient(callbackObj,openTime);
        }

        SharedSerialClient (CallbackObject callbackObj,TimeSpan openTimeout)
            : base(callbackObj,EndpointConfiguration.CreateBinding(openTimeout),new EndpointAddress(EndpointConfiguration.AddressString))
        {
            _callbackObj = callbackObj;
            // Subscribed once here; Open starts the timer and Close disposes it, so a closed proxy
            // cannot heartbeat again.
            _heartBeatTimer.Elapsed += _heartBeatTimer_Elapsed;
        }

        public void Open ()
        {
            // Mono's TCP transport does not apply the binding's open timeout (an open whose
            // connection the host never takes waits forever), so it is applied here.
            var opening = Task.Run(() => base.Open());
            // WaitAny returns -1 when the timeout passes first, which is its only result below
            // zero.
            if (Task.WaitAny(new Task[] { opening },Endpoint.Binding.OpenTimeout) < 0)
                throw new TimeoutException("The serial service proxy did not open within " + Endpoint.Binding.OpenTimeout);
            // Rethrows a failure from base.Open as itself rather than wrapped in an
            // AggregateException.
            opening.GetAwaiter().GetResult();
            _heartBeatTimer.Start();
        }

        public void Close ()
        {
            // Stops heartbeats before the channel is torn down.
            _heartBeatTimer.Dispose();

            // A closed or faulted channel needs no teardown.
            if (State == CommunicationState.Closed || State == CommunicationState.Faulted)
                return;

            // A graceful close of the duplex channel hangs under Mono, so the channel is torn down
            // with Abort. Mono's service does not see an aborted channel close: without a
            // CloseSession first, the port is handed on only after the receive timeout.
            Abort();
        }

        // ClientBase's Dispose calls its own Close, which hangs under Mono.
        void IDisposable.Dispose ()
        {
            Close();
        }

        public void OpenSession (string portName,int[] baudRates)
        {
            Invoke(() => Channel.OpenSession(portName,baudRates));
        }

        public void OpenTelephoneSession (string lineName,string telephoneNumber)
        {
            Invoke(() => Channel.OpenTelephoneSession(lineName,telephoneNumber));
        }

        public void CloseSession ()
        {
            Invoke(() => Channel.CloseSession());
        }

        public void ReconnectSession ()
        {
            Invoke(() => Channel.ReconnectSession());
        }

        public void ExchangeMessages (ushort exchangeId,byte[] requestMessage,float maxResponseSeconds
                                     ,byte maxRetryCount,ushort priority)
        {
            Invoke(() => Channel.ExchangeMessages(exchangeId,requestMessage,maxResponseSeconds,maxRetryCount,priority));
        }

        public void AbortMessageExchanges (ushort[] exchangeIds)
        {
            // An empty list returns without a service call and without restarting the heartbeat
            // timer.
            if (exchangeIds.Length < 1)
                return;

            Invoke(() => Channel.AbortMessageExchanges(exchangeIds));
        }

        public event Action<bool,byte,ushort,ushort> Connected
        {
            // Handlers live on the callback object, which raises them when the service calls back.
            add { _callbackObj.SessionConnected += value; }
            remove { _callbackObj.SessionConnected -= value; }
        }

        public event Action<ushort,byte[],DateTime> MessagesExchanged
        {
            add { _callbackObj.MessagesExchanged += value; }
            remove { _callbackObj.MessagesExchanged -= value; }
        }

        public event Action Reconnecting
        {
            add { _callbackObj.SessionReconnecting += value; }
            remove { _callbackObj.SessionReconnecting -= value; }
        }

        public event Action<DiagnosticEventEnum,string> DiagnosticEvent
        {
            add { _callbackObj.SessionDiagnosticEvent += value; }
            remove { _callbackObj.SessionDiagnosticEvent -= value; }
        }

        public event Action<int> BaudRateChanged
        {
            add { _callbackObj.SessionBaudRateChanged += value; }
            remove { _callbackObj.SessionBaudRateChanged -= value; }
        }

        public event Action OwnershipAcquired
        {
            add { _callbackObj.SessionOwnershipAcquired += value; }
            remove { _callbackObj.SessionOwnershipAcquired -= value; }
        }

        public event Action<TelephoneCallStatus> TelephoneCallStatusChanged
        {
            add { _callbackObj.SessionTelephoneCallStatusChanged += value; }
            remove { _callbackObj.SessionTelephoneCallStatusChanged -= value; }
        }

        void Invoke (Action action)
        {
            // Any call counts as activity, so the next heartbeat is due 5 seconds after this call
            // starts.
            ResetHeartBeatTimer();

            try
            {
                action();
            }
            catch
            {
                // Only a faulted channel is aborted; a FaultException from the service leaves the
                // channel usable and the heartbeat running.
                if (State == CommunicationState.Faulted)
                {
                    _heartBeatTimer.Stop();
                    Abort();
                }

                throw;
            }
        }

        void ResetHeartBeatTimer ()
        {
            _heartBeatTimer.Stop();
            _heartBeatTimer.Start();
        }

        void _heartBeatTimer_Elapsed (object sender,ElapsedEventArgs e)
        {
            try
            {
                 // Runs on a timer thread every 5 seconds while the timer runs, because AutoReset
                 // defaults to true; failures are swallowed here, and a channel left faulted is
                 // aborted by the next call made through Invoke.
                 Channel.HeartBeat();
            }
            catch { }
        }

        /// <summary>
        /// WCF does not post these callbacks to a synchronization context; TriggerEvent does the
        /// marshalling instead.
        /// </summary>
        [CallbackBehavior(UseSynchronizationContext = false,ConcurrencyMode = ConcurrencyMode.Single,IncludeExceptionDetailInFaults = true)]    
        class CallbackObject : ISharedSerialCallback
        {
            public CallbackObject (ISynchronizeInvoke synchronizingObject)
            {
                _synchronizingObject = synchronizingObject;
            }

            public event Action<bool,byte,ushort,ushort> SessionConnected;
            public event Action<ushort,byte[],DateTime> MessagesExchanged;
            public event Action SessionReconnecting;
            public event Action<DiagnosticEventEnum,string> SessionDiagnosticEvent;
            public event Action<int> SessionBaudRateChanged;
            public event Action SessionOwnershipAcquired;
            public event Action<TelephoneCallStatus> SessionTelephoneCallStatusChanged;

            public void Connected (bool isOwner,byte maxExchangeCount,ushort maxDeviceInByteCount,ushort maxDeviceOutByteCount)
            {
                TriggerEvent(SessionConnected,isOwner,maxExchangeCount,maxDeviceInByteCount,maxDeviceOutByteCount);
            }

            public void Reconnecting ()
            {
                // Passing null for the params array makes arguments null, which DynamicInvoke and
                // BeginInvoke accept for a delegate without parameters.
                TriggerEvent(SessionReconnecting,null);
            }

            public void ExchangeMessagesCompleted (ushort exchangeId,byte[] replyMessage,DateTime whenCompleted)
            {
                TriggerEvent(MessagesExchanged,exchangeId,replyMessage,whenCompleted);
            }

            public void DiagnosticEvent (DiagnosticEventEnum type,string message)
            {
                TriggerEvent(SessionDiagnosticEvent,type,message);
            }

            public void BaudRateChanged (int baudRate)
            {
                TriggerEvent(SessionBaudRateChanged,baudRate);
            }

            public void OwnershipAcquired ()
            {
                TriggerEvent(SessionOwnershipAcquired,null);
            }

            public void TelephoneCallStatusChanged (TelephoneCallStatus status)
            {
                TriggerEvent(SessionTelephoneCallStatusChanged,status);
            }

            void TriggerEvent (Delegate eventDelegate,params object[] arguments)
            {
                // The event field was copied into eventDelegate when the caller passed it, so null
                // here means no handlers were attached at that moment.
                if (eventDelegate == null)
                    return;

                if (_synchronizingObject == null)
                {
                    // Thread-pool invocation gives no order between events, and an exception from
                    // a handler stays in the unobserved task.
                    Task.Run(() => eventDelegate.DynamicInvoke(arguments));

                }
                else
                {
                    // Queued on the synchronizing object without waiting for the handler to
                    // finish.
                    _synchronizingObject.BeginInvoke(eventDelegate,arguments);
                }
            }

            readonly ISynchronizeInvoke _synchronizingObject;
        }

        /// <summary>
        /// Repeats every 5000 ms until Close disposes it.
        /// </summary>
        readonly Timer _heartBeatTimer = new Timer(5000);
        readonly CallbackObject _callbackObj;
    }
}

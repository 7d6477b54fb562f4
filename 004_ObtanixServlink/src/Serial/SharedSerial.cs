/*
 * WCF duplex service, one instance per client channel, that lets several clients share serial-port
 * and telephone sessions kept by the static SharedSessions. Opening a session registers this
 * instance as an observer. Session notices and completed exchanges are turned into callbacks to
 * the client, queued one after another on a task chain. Exchanges are tracked by the client's id
 * from ExchangeMessages until they complete or are aborted, or until the session reconnects or
 * closes. Every operation restarts a receive timer; its expiry, or a faulted or closed channel,
 * posts CloseSession to the synchronization context captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Obtanix.Servlink.Serial
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession,ConcurrencyMode = ConcurrencyMode.Single,AutomaticSessionShutdown = true,UseSynchronizationContext = true,IncludeExceptionDetailInFaults = true)]
    public class SharedSerial : ISharedSerial, ISessionObserver
    {
        public SharedSerial ()
        {
            // Captured here so that ChannelBecameUnusable, called from timer or channel threads,
            // can post CloseSession back to this context.
            _synchronizationContext = SynchronizationContext.Current;
            // Mono's service channel raises neither Faulted nor Closed, not even when the receive
            // timeout passes, so a client not heard from within that timeout is dropped here.
            _receiveTimer.Elapsed += ChannelBecameUnusable;
            Trace.WriteLine(GetType().Name + " created");
        }

        public void HeartBeat ()
        {
            Heard();
        }

        public void OpenSession (string portName,int[] baudRates)
        {
            Heard();

            try
            {
                // Closing first releases any session this client already holds, so opening another
                // port switches sessions rather than adding one.
                CloseSession();
                // The callback is set after leaving (which clears it) and before opening, because
                // AddObserver may report Connected at once; it is cleared again on failure.
                _callback = OperationContext.Current.GetCallbackChannel<ISharedSerialCallback>();

                try
                {
                    _session = _sharedSessions.AddSessionUser(portName,baudRates,out _isOwner,OwnershipAcquired);
                }
                catch (IOException e)
                {
                    // Turned into a FaultException so the message reaches the client as a fault
                    // instead of faulting the channel.
                    throw new FaultException(e.Message);
                }
                catch (ArgumentException e)
                {
                    throw new FaultException(e.Message);
                }

                OperationContext.Current.Channel.Faulted += ChannelBecameUnusable;
                OperationContext.Current.Channel.Closed += ChannelBecameUnusable;

                _session.AddObserver(this);
            }
            catch
            {
                _callback = null;
                throw;
            }
        }

        public void OpenTelephoneSession (string lineName,string telephoneNumber)
        {
            Heard();

            try
            {
                CloseSession();
                _callback = OperationContext.Current.GetCallbackChannel<ISharedSerialCallback>();

                try
                {
                    _session = _sharedSessions.AddSessionUser(lineName,telephoneNumber,out _isOwner,OwnershipAcquired);
                }
                catch (IOException e)
                {
                    throw new FaultException(e.Message);
                }
                catch (ArgumentException e)
                {
                    throw new FaultException(e.Message);
                }

                OperationContext.Current.Channel.Faulted += ChannelBecameUnusable;
                OperationContext.Current.Channel.Closed += ChannelBecameUnusable;

                _session.AddObserver(this);
            }
            catch
            {
                _callback = null;
                throw;
            }
        }

        public void CloseSession ()
        {
            if (_session == null)
                return;

            _session.RemoveObserver(this);
            _isOwner = false;
            _callback = null;
            // The observer is removed first, and the same OwnershipAcquired delegate given when
            // joining is passed back to RemoveSessionUser.
            _sharedSessions.RemoveSessionUser(_session,OwnershipAcquired);
            _session = null;
            // Pending exchanges are forgotten, not aborted, and their ids become free; a
            // completion that runs while _callback is null sends nothing.
            _exchangesById.Clear();
        }

        public void ReconnectSession ()
        {
            Heard();
            if (_session == null)
                return;

            _session.Reconnect();
            // Reconnect disposes the connection holding these exchanges, so their ids are released
            // for reuse.
            _exchangesById.Clear();
        }

        public void ExchangeMessages (ushort exchangeId,byte[] requestMessage,float maxResponseSeconds
                                     ,byte maxRetryCount,ushort priority)
        {
            Heard();
            EnsureConnected();

            // Ids are unique only among pending exchanges; an id becomes free again once its reply
            // is delivered or it is aborted.
            if (_exchangesById.ContainsKey(exchangeId))
            {
                throw new FaultException
                      ("Invalid exchangeId value; value is associated with an existing pending exchange.");
            }

            // Because maxRetryCount is a byte, retry limiting is always on; the seconds become the
            // reply deadline for each send.
            var exchange = new MessageExchange(exchangeId,requestMessage,TimeSpan.FromSeconds(maxResponseSeconds)
                                              ,maxRetryCount,priority,MessagesExchanged);

            _session.BeginMessageExchange(exchange);
            // Recorded after BeginMessageExchange, so an exchange the session refused with an
            // exception leaves no id behind.
            _exchangesById.Add(exchangeId,exchange);
        }

        public void AbortMessageExchanges (ushort[] exchangeIds)
        {
            Heard();
            // Abort requests made while no connected session exists are dropped silently; unknown
            // or already completed ids are skipped below.
            if (_session == null || !_session.IsConnected)
                return;

            var exchanges = new List<MessageExchange>();

            foreach (var id in exchangeIds)
            {
                if (_exchangesById.ContainsKey(id))
                {
                    exchanges.Add(_exchangesById[id]);
                    _exchangesById.Remove(id);
                }
            }

            _session.AbortMessageExchanges(exchanges);
        }

        void ChannelBecameUnusable (object sender,EventArgs e)
        {
            _synchronizationContext.Post(s => CloseSession(),null);
        }

        void Heard ()
        {
            // Stop then Start restarts the full interval; AutoReset is false, so each expiry fires
            // once.
            _receiveTimer.Stop();
            _receiveTimer.Start();
        }

        void OwnershipAcquired ()
        {
            // Set before the notice is queued, so a later Connected callback reports the new
            // ownership.
            _isOwner = true;
            InvokeCallbackAsynch(() => _callback.OwnershipAcquired());
        }

        void MessagesExchanged (ushort exchangeId,byte[] replyMessage,DateTime whenCompleted)
        {
            // Removing the id lets the client reuse it as soon as the reply is delivered.
            _exchangesById.Remove(exchangeId);
            InvokeCallbackAsynch(() => _callback.ExchangeMessagesCompleted(exchangeId,replyMessage,whenCompleted));
        }

        void EnsureConnected ()
        {
            if (_session == null)
            {
                throw new FaultException
                      ("A session must be opened prior to invoking this operation.");
            }
            if (!_session.IsConnected)
            {
                throw new FaultException
                      ("The session must be connected when invoking this operation; session is connecting.");
            }
        }

        void ISessionObserver.SessionConnected (Session session)
        {
            // The limits are read now, while the connection exists, because the queued callback
            // runs later; _isOwner, by contrast, is read when the callback runs.
            var maxExchgCount = session.MaxExchangeCount;
            var maxInByteCount = session.MaxDeviceInByteCount;
            var maxOutByteCount = session.MaxDeviceOutByteCount;
            InvokeCallbackAsynch(() => _callback.Connected(_isOwner,maxExchgCount,maxInByteCount,maxOutByteCount));
        }

        void ISessionObserver.SessionReconnecting (Session session)
        {
            // The connection holding the pending exchanges is being replaced, so their ids are
            // dropped before the client is told.
            _exchangesById.Clear();
            InvokeCallbackAsynch(() => _callback.Reconnecting());
        }

        void ISessionObserver.DiagnosticEvent (DiagnosticEventEnum diagnosticEvent,string message)
        {
            InvokeCallbackAsynch(() => _callback.DiagnosticEvent(diagnosticEvent,message));
        }

        void ISessionObserver.BaudRateChanged (int baudRate)
        {
            InvokeCallbackAsynch(() => _callback.BaudRateChanged(baudRate));
        }

        void ISessionObserver.TelephoneCallStatusChanged (TelephoneCallStatus status)
        {
            InvokeCallbackAsynch(() => _callback.TelephoneCallStatusChanged(status));
        }

        void InvokeCallbackAsynch (Action action)
        {
            // Chained on one task per client, so notifications keep their order and never race to
            // open the callback channel (Mono opens it on first use and refuses a second opening).
            _callbacks = _callbacks.ContinueWith(previous =>
            {
                try
                {
                    // _callback is read when the task runs, so a notice queued before CloseSession
                    // or before a failure is dropped.
                    if (_callback == null)
                        return;

                    // Any state other than Opened counts as a lost client: the callback is
                    // cleared, and every later notice is dropped too.
                    if (((ICommunicationObject)_callback).State != CommunicationState.Opened)
                    {
                        _callback = null;
                        return;
                    }

                    action();
                }
                catch (ObjectDisposedException)
                {
                    _callback = null;
                }
                catch (CommunicationException)
                {
                    _callback = null;
                }
                catch (Exception e)
                {
                    // Other errors are only traced, and the callback is kept for later notices.
                    Trace.WriteLine(e);
                }
            });
        }

        ISharedSerialCallback _callback;
        /// <summary>
        /// A completed task starts the chain.
        /// </summary>
        Task _callbacks = Task.FromResult(0);
        bool _isOwner;
        Session _session;

        /// <summary>
        /// Static, so all service instances, one per client, share the same sessions.
        /// </summary>
        static SharedSessions _sharedSessions = new SharedSessions();
        readonly SynchronizationContext _synchronizationContext;
        /// <summary>
        /// The interval is the binding's receive timeout, so a client that is silent that long
        /// counts as gone.
        /// </summary>
        readonly System.Timers.Timer _receiveTimer =
            new System.Timers.Timer(EndpointConfiguration.CreateBinding().ReceiveTimeout.TotalMilliseconds) { AutoReset = false };
        readonly Dictionary<ushort,MessageExchange> _exchangesById = new Dictionary<ushort,MessageExchange>();
    }
}

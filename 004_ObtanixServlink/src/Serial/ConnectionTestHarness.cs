/*
 * Drives a real Connection in unit tests with its collaborators faked through TypeMock: the
 * channel's output is an in-memory stream, diagnostic events sent to the status dispatcher are
 * recorded, and a FakeTimer lets a test fire the retry timer by hand. The Connection is built
 * lazily on the first call to BeginMessageExchange, AbortMessageExchanges or ReceiveReply.
 * MaxPendingCount must therefore be set before any of them, and RetryTimerElapsed works only after
 * one has run. A communication failure sets a wait handle that AssertCommunicationFailure blocks
 * on.
 */
using System;
using System.Linq;
using System.Threading;
using System.IO;
using System.Timers;
using System.Collections.Generic;
using NUnit.Framework;
using TypeMock;
using TypeMock.ArrangeActAssert;
using Obtanix.Utility;

namespace Obtanix.Servlink.Serial
{
    internal class ConnectionTestHarness : IDisposable
    {
        private Connection _connection;
        private FakeTimer _retryTimer;
        private readonly List<DiagnosticEventEnum> _diagnosticEvents = new List<DiagnosticEventEnum>();
        private readonly MemoryStream _output = new MemoryStream();
        /// <summary>
        /// Manual-reset, so once a failure has been signalled every later
        /// AssertCommunicationFailure call returns at once.
        /// </summary>
        private readonly ManualResetEvent _communicationFailed = new ManualResetEvent(false);

        public ConnectionTestHarness()
        {
            MaxPendingCount = 1;
        }
        
        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Dispose();
            }
        }

        public MemoryStream Output
        {
            get { return _output; }
        }

        public int MaxPendingCount { get; set; }

        public void AssertCommunicationFailure()
        {
            // Waits up to 10 seconds for CommunicationFailed to run, then fails the test.
            if (!_communicationFailed.WaitOne(TimeSpan.FromSeconds(10)))
            {
                Assert.Fail("Timed out waiting for communication failure");
            }
        }
        
        public void BeginMessageExchange(MessageExchange msgExchg)
        {
            Connection.BeginMessageExchange(msgExchg);
        }

        public void AbortMessageExchanges(ICollection<MessageExchange> msgExchgs)
        {
            Connection.AbortMessageExchanges(msgExchgs);
        }

        public void ReceiveReply(int sequenceNumber, byte[] serviceData)
        {
            Connection.AcceptMessage(sequenceNumber, serviceData);
        }

        public int ReportedResendCount
        {
            get { return _diagnosticEvents.Count(e => e == DiagnosticEventEnum.Resend); }
        }

        public void RetryTimerElapsed()
        {
            _retryTimer.Elapsed();
        }

        private Connection Connection
        {
            get
            {
                if (_connection == null)
                {
                    var channel = Isolate.Fake.Instance<IChannel>();
                    var sessionStatus = Isolate.Fake.Instance<SessionStatusDispatcher>();
                    // TypeMock matches this call by method only, so every IndicateDiagnosticEvent
                    // call is routed to DiagnosticEventOccurred, whatever its arguments.
                    Isolate.WhenCalled(() => sessionStatus.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging, null))
                        .DoInstead(DiagnosticEventOccurred);
                    Stream s = new SimulationStream();
                    Isolate.WhenCalled(() => channel.Output).WillReturn(Output);
                    // Created before the Connection because FakeTimer swaps the next Timer
                    // instance for its fake, and that fake is the timer RetryTimerElapsed fires.
                    _retryTimer = new FakeTimer();
                    // MaxPendingCount is cast to byte, so values above 255 wrap; 256 becomes 0.
                    _connection = new Connection(channel, (byte) MaxPendingCount, 256, 256, sessionStatus);
                    _connection.CommunicationFailed += CommunicationFailed;
                }
                return _connection;
            }
        }

        private void DiagnosticEventOccurred(MethodCallContext ctxt)
        {
            var diag = (DiagnosticEventEnum)ctxt.Parameters[0];
            var message = (string) ctxt.Parameters[1];
            _diagnosticEvents.Add(diag);
        }

        private void CommunicationFailed()
        {
            _communicationFailed.Set();
            _connection.Dispose();
        }
    }
}

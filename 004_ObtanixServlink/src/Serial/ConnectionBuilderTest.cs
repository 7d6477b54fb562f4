/*
 * NUnit tests that drive ConnectionBuilder through its connect handshake. Typemock Isolator fakes
 * the channel builder, status dispatcher, timer and the static Connection.CreateConnection. Each
 * test captures the callback the builder passes to CreateChannel and invokes it by hand with a
 * fake channel, standing in for the channel opening. The test then checks the connect packets
 * written to the channel's output stream and feeds AcceptConnect to finish or fail the connection.
 * Results come back through the completion callback into the shared _connection field, which SetUp
 * and TearDown reset around every test.
 */
using System;
using System.IO;
using Obtanix.Servlink.Serial.Encoding;
using Obtanix.Utility;

namespace Obtanix.Servlink.Serial
{
    using System.Timers;
    using NUnit.Framework;
    using TypeMock.ArrangeActAssert;

    [TestFixture]
    public sealed class ConnectionBuilderTest
    {
        #region Setup/Teardown

        [SetUp]
        public void SetUp()
        {
            // NUnit reuses one fixture instance for all its tests, so the expected stream must be
            // emptied here or each test would append another connect packet to it.
            _expectedConnectStream.SetLength(0);
            // Builds the reference connect packet with the same Packet API the builder uses. Tests
            // compare only its length against what was written to the fake channel, not its bytes.
            Packet.CreateConnect(4095).WriteTo(_expectedConnectStream);

            // Installs a test synchronization context for each test, so code the builder posts to
            // the current context runs under it. TearDown clears it again.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new TestSynchContext());
        }

        [TearDown]
        public void TearDown()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            // Clearing the shared result keeps a connection from an earlier test from satisfying
            // or breaking a later null check.
            _connection = null;
        }

        #endregion

        #region Tests

        [Test]
        [Isolated]
        public void TestCreateConnection()
        {
            // Test a typical, successful flow through the connection builder.

            IChannelBuilder mockChannelBuilder = Isolate.Fake.Instance<SerialPortBuilder>();

            // The CreateChannel fake does not open anything. It only stores the success callback,
            // first parameter, so the test decides when the channel is "ready".
            Action<IChannel> createChannelFinished = null;
            Isolate.WhenCalled(() => mockChannelBuilder.CreateChannel(null, null))
                .DoInstead((context) =>
                {
                    createChannelFinished = context.Parameters[0] as Action<IChannel>;
                });

            var mockStatusDispatcher = Isolate.Fake.Instance<SessionStatusDispatcher>();

            // Swap.NextInstance makes the next Timer the builder constructs be this fake, so Stop
            // and Start calls can be observed. It must be arranged before the builder is created.
            var connectTimer = Isolate.Fake.Instance<Timer>();
            Isolate.Swap.NextInstance<Timer>().With(connectTimer);
            bool connectTimerStopped = false;
            Isolate.WhenCalled(() => connectTimer.Stop()).DoInstead((callContext) => connectTimerStopped = true);

            var fakedConnection = Isolate.Fake.Instance<Connection>();
            // The static factory is faked to hand back a known instance, so AreSame below proves
            // the builder passed on exactly what CreateConnection returned.
            Isolate.WhenCalled(() => Connection.CreateConnection(null, null, null)).WillReturn(fakedConnection);

            var mockChannel = Isolate.Fake.Instance<IChannel>();

            var outputStream = new MemoryStream();
            Isolate.WhenCalled(() => mockChannel.Output).WillReturn(outputStream);

            var builder = new TestConnectionBuilder(mockChannelBuilder, mockStatusDispatcher); // partially faked object under test
            // The completion callback is the only path by which the built connection reaches the
            // test.
            builder.CreateConnection(retConn => _connection = retConn);

            // Simulates the channel opening. In response, the builder is expected to write one
            // connect packet to the channel's Output, checked by length next.
            createChannelFinished.Invoke(mockChannel);

            Assert.AreEqual(_expectedConnectStream.Length, outputStream.Length,
                "Output stream is not correct.");

            // An empty payload is enough here, because the faked CreateConnection ignores it. The
            // builder should stop the connect timer and complete with the faked connection.
            builder.AcceptConnect(new byte[] { });

            Assert.IsTrue(connectTimerStopped, "connectTimerStopped");
            Assert.IsNotNull(_connection);
            Assert.AreSame(_connection, fakedConnection);

            Isolate.Verify.WasCalledWithAnyArguments(() => mockChannelBuilder.CreateChannel(null, null));
            Isolate.Verify.WasCalledWithAnyArguments(() => Connection.CreateConnection(null, null, null));
        }

        [Test]
        [Isolated]
        public void TestCreateConnectionException()
        {
            IChannelBuilder mockChannelBuilder = Isolate.Fake.Instance<SerialPortBuilder>();

            Action<IChannel> createChannelFinished = null;
            Isolate.WhenCalled(() => mockChannelBuilder.CreateChannel(null, null))
                .DoInstead(context => { createChannelFinished = context.Parameters[0] as Action<IChannel>; });

            var mockStatusDispatcher = Isolate.Fake.Instance<SessionStatusDispatcher>();

            // Starts with a value other than Debugging. The final assertion can then pass only if
            // the dispatcher was actually called with Debugging.
            var eventType = DiagnosticEventEnum.FramingError;
            // The replacement records the event type from the real call's first parameter, not
            // from the placeholder arguments in the lambda.
            Isolate.WhenCalled(() => mockStatusDispatcher.IndicateDiagnosticEvent(DiagnosticEventEnum.Debugging, null))
                .DoInstead(callContext => { eventType = (DiagnosticEventEnum) callContext.Parameters[0]; });

            var connectTimer = Isolate.Fake.Instance<Timer>();
            Isolate.Swap.NextInstance<Timer>().With(connectTimer);
            bool connectTimerStopped = false;
            Isolate.WhenCalled(() => connectTimer.Stop()).DoInstead(callContext => { connectTimerStopped = true; });
            bool connectTimerRestarted = false;
            Isolate.WhenCalled(() => connectTimer.Start()).DoInstead(callContext => { connectTimerRestarted = true; });

            var fakedConnection = Isolate.Fake.Instance<Connection>();
            // Makes connection creation fail. The test expects the builder to absorb the
            // exception, report a Debugging diagnostic, restart the connect timer, and never call
            // the completion callback.
            Isolate.WhenCalled(() => Connection.CreateConnection(null, null, null)).WillThrow(new FormatException());

            var mockChannel = Isolate.Fake.Instance<IChannel>();
            var outputStream = new MemoryStream();
            Isolate.WhenCalled(() => mockChannel.Output).WillReturn(outputStream);

            // partially faked object under test
            var builder = new TestConnectionBuilder(mockChannelBuilder, mockStatusDispatcher);
            builder.CreateConnection(retConn => _connection = retConn);

            createChannelFinished.Invoke(mockChannel);

            Assert.AreEqual(_expectedConnectStream.Length, outputStream.Length, "Output stream is not correct.");

            // Reset here so that only a Start triggered by the failed AcceptConnect counts, not
            // any Start during the initial connect.
            connectTimerRestarted = false;
            builder.AcceptConnect(new byte[] {});

            Assert.IsTrue(connectTimerStopped, "connect Timer Not Stopped");
            Assert.IsTrue(connectTimerRestarted, "connect Timer Not Restarted");
            Assert.AreEqual(DiagnosticEventEnum.Debugging, eventType, "diagnostic event indicated");
            Assert.IsNull(_connection);

            Isolate.Verify.WasCalledWithAnyArguments(() => mockChannelBuilder.CreateChannel(null, null));
            Isolate.Verify.WasCalledWithAnyArguments(() => Connection.CreateConnection(null, null, null));
        }

        [Test]
        [Isolated]
        public void TestCreateConnectionExceptionWithRetry()
        {
            IChannelBuilder mockChannelBuilder = Isolate.Fake.Instance<SerialPortBuilder>();

            Action<IChannel> createChannelFinished = null;
            Isolate.WhenCalled(() => mockChannelBuilder.CreateChannel(null, null))
                .DoInstead(context => { createChannelFinished = context.Parameters[0] as Action<IChannel>; });

            var mockStatusDispatcher = Isolate.Fake.Instance<SessionStatusDispatcher>();

            // The closure variable controls the fake. While it is null, every CreateConnection
            // call throws. Once it is assigned, later calls return it.
            Connection connection = null;
            Isolate.WhenCalled(() => Connection.CreateConnection(null, null, null))
                .DoInstead(callContext =>
                {
                    if (connection == null) throw new FormatException();

                    return connection;
                });

            var mockChannel = Isolate.Fake.Instance<IChannel>();
            var outputStream = new MemoryStream();
            Isolate.WhenCalled(() => mockChannel.Output).WillReturn(outputStream);

            // partially faked object under test
            var builder = new TestConnectionBuilder(mockChannelBuilder, mockStatusDispatcher);
            builder.CreateConnection(retConn => _connection = retConn);

            createChannelFinished.Invoke(mockChannel);

            Assert.AreEqual(_expectedConnectStream.Length, outputStream.Length,
                "Output stream is not correct.");
            // The first reply fails inside CreateConnection, so no connection may be delivered
            // yet.
            builder.AcceptConnect(new byte[] { });
            Assert.IsNull(_connection);

            // set up the mock call to indicate that the connection is now OK; the retry should now see
            // this and finish the connect operation successfully
            connection = Isolate.Fake.Instance<Connection>();

            // By now the connection factory succeeds, so this reply completes the connection. Two
            // connect packets, double the reference length, must have been written in total.
            builder.AcceptConnect(new byte[] { });
            Assert.IsNotNull(_connection, "Connection was null.");
            Assert.AreEqual(_expectedConnectStream.Length * 2, outputStream.Length,
                "Output stream is not correct on retry.");
            Assert.AreSame(_connection, connection);

            Isolate.Verify.WasCalledWithAnyArguments(() => mockChannelBuilder.CreateChannel(null, null));
            Isolate.Verify.WasCalledWithAnyArguments(() => Connection.CreateConnection(null, null, null));
        }

        [Test]
        [Isolated]
        public void TestCreateConnectionChannelFailure()
        {
            IChannelBuilder mockChannelBuilder = Isolate.Fake.Instance<SerialPortBuilder>();

            // The failure callback is the second parameter of CreateChannel. The success callback
            // is never captured, so only the failure path can run.
            Action<Exception> createChannelFailed = null;
            Isolate.WhenCalled(() => mockChannelBuilder.CreateChannel(null, null))
                .DoInstead(context => createChannelFailed = context.Parameters[1] as Action<Exception>);

            bool diagEventCalled = false;
            var eventEnum = DiagnosticEventEnum.Debugging;
            var msg = string.Empty;
            var mockStatusDispatcher = Isolate.Fake.Instance<SessionStatusDispatcher>();
            Isolate.WhenCalled(() => mockStatusDispatcher.IndicateDiagnosticEvent(eventEnum, msg))
                .DoInstead(context => diagEventCalled = true);

            var builder = new TestConnectionBuilder(mockChannelBuilder, mockStatusDispatcher);
            builder.CreateConnection(retConn => _connection = retConn);

            // Reporting a channel failure should produce a diagnostic event and no connection.
            createChannelFailed.Invoke(new Exception("Test exception"));

            Assert.IsNull(_connection);
            Assert.IsTrue(diagEventCalled);

            Isolate.Verify.WasCalledWithAnyArguments(() => mockChannelBuilder.CreateChannel(null, null));
        }

        [Test]
        [Isolated]
        public void TestCreateConnectionReconfigureChannel()
        {
            // Neither the timer nor CreateConnection is faked here, so the builder's real timer
            // drives the retry during the sleep below.
            IChannelBuilder mockChannelBuilder = Isolate.Fake.Instance<SerialPortBuilder>();

            Action<IChannel> createChannelFinished = null;
            Isolate.WhenCalled(() => mockChannelBuilder.CreateChannel(null, null))
                .DoInstead((context) => { createChannelFinished = context.Parameters[0] as Action<IChannel>; });

            var mockStatusDispatcher = Isolate.Fake.Instance<SessionStatusDispatcher>();

            var mockChannel = Isolate.Fake.Instance<IChannel>();
            var outputStream = new MemoryStream();
            Isolate.WhenCalled(() => mockChannel.Output).WillReturn(outputStream);

            var builder = new TestConnectionBuilder(mockChannelBuilder, mockStatusDispatcher); // partially faked object under test
            builder.CreateConnection(retConn => _connection = retConn);

            createChannelFinished.Invoke(mockChannel);

            Assert.AreEqual(_expectedConnectStream.Length, outputStream.Length,
                "Output stream is not correct.");

            // let the reconfigure (retry) happen
            System.Threading.Thread.Sleep(600);
            // With no reply within the 600 ms sleep, the builder is expected to have resent the
            // connect packet, and called Reconfigure on the channel, checked at the end.
            Assert.AreEqual(_expectedConnectStream.Length * 2, outputStream.Length,
                "Output stream is not correct on retry.");

            // Aborting an unanswered connect must leave the completion callback uncalled.
            builder.Abort();

            Assert.IsNull(_connection);

            Isolate.Verify.WasCalledWithAnyArguments(() => mockChannelBuilder.CreateChannel(null, null));
            Assert.IsTrue(((TestConnectionBuilder)builder).AssertReconfigureWasCalled());
        }

        [Test]
        [Isolated]
        public void TestCreateConnectionWithRetry()
        {
            // Test a typical, successful flow through the connection builder.

            IChannelBuilder mockChannelBuilder = Isolate.Fake.Instance<SerialPortBuilder>();

            Action<IChannel> createChannelFinished = null;
            Isolate.WhenCalled(() => mockChannelBuilder.CreateChannel(null, null))
                .DoInstead((context) => { createChannelFinished = context.Parameters[0] as Action<IChannel>; });

            var mockStatusDispatcher = Isolate.Fake.Instance<SessionStatusDispatcher>();

            // Unlike the reconfigure test, a faked connection is returned, so a reply arriving
            // after the automatic resend still completes normally.
            var fakedConnection = Isolate.Fake.Instance<Connection>();
            Isolate.WhenCalled(() => Connection.CreateConnection(null, null, null)).WillReturn(fakedConnection);

            var mockChannel = Isolate.Fake.Instance<IChannel>();
            var outputStream = new MemoryStream();
            Isolate.WhenCalled(() => mockChannel.Output).WillReturn(outputStream);

            var builder = new TestConnectionBuilder(mockChannelBuilder, mockStatusDispatcher); // partially faked object under test
            builder.CreateConnection(retConn => _connection = retConn);

            createChannelFinished.Invoke(mockChannel);

            Assert.AreEqual(_expectedConnectStream.Length, outputStream.Length,
                "Output stream is not correct.");

            // let the retry happen
            System.Threading.Thread.Sleep(600);
            Assert.AreEqual(_expectedConnectStream.Length * 2, outputStream.Length,
                "Output stream is not correct on retry.");

            builder.AcceptConnect(new byte[] { });
            Assert.IsNotNull(_connection);
            Assert.AreSame(_connection, fakedConnection);

            Isolate.Verify.WasCalledWithAnyArguments(() => mockChannelBuilder.CreateChannel(null, null));
            Isolate.Verify.WasCalledWithAnyArguments(() => Connection.CreateConnection(null, null, null));
        }
        #endregion

        /// <summary>
        /// Written by the completion callbacks passed to CreateConnection, and read by the
        /// assertions. It is null until a connection is delivered.
        /// </summary>
        internal Connection _connection;
        private MemoryStream _expectedConnectStream = new MemoryStream();
    }

    /// <summary>
    /// A subclass of the builder under test that replaces channel reconfiguration with a flag. No
    /// real serial settings are touched, and tests can check whether the builder asked for a
    /// reconfigure.
    /// </summary>
    class TestConnectionBuilder : ConnectionBuilder
    {
        public TestConnectionBuilder(IChannelBuilder channelBuilder, SessionStatusDispatcher statusDispatcher)
            : base(channelBuilder, statusDispatcher)
        { }

        /// <summary>
        /// Skips the base behaviour entirely. Only records that the builder requested
        /// reconfiguration of the channel.
        /// </summary>
        protected override void Reconfigure(IChannel channel)
        {
            _reconfigureWasCalled = true;
        }

        public bool AssertReconfigureWasCalled()
        {
            return _reconfigureWasCalled;
        }

        /// <summary>
        /// Stays false until Reconfigure runs. It is never reset, so it reports any call since
        /// construction.
        /// </summary>
        private bool _reconfigureWasCalled = false;
    }
}

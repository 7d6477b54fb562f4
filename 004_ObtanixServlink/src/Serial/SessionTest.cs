/*
 * NUnit tests for Session that never open a port. The connection builder is swapped for a TypeMock
 * fake whose CreateConnection stores the completion callback instead of connecting, so each test
 * chooses when a connection arrives by invoking that callback with a faked Connection.
 * CreateSession performs this setup and completes the first connection; the tests then check
 * observer notices, forwarded properties and exchanges, reconnection and disposal.
 * MockManager.Init and Verify bracket every test, so event expectations such as ExpectRemoveEvent
 * are checked at teardown.
 */
using System;
using NUnit.Framework;
using TypeMock;
using TypeMock.ArrangeActAssert;

namespace Obtanix.Servlink.Serial
{
    [TestFixture]
    public sealed class SessionTest
    {
        [SetUp]
        public void Setup ()
        {
            MockManager.Init();
        }

        [TearDown]
        public void TearDown ()
        {
            _createConnectionFinished = null;
            // Fails the test if an expected event subscription or removal on the mocked connection
            // did not happen.
            MockManager.Verify();
        }

        [Test]
        public void TestSerialConstruction ()
        {
            const string portName = "port";
            var connectionBuilder = Isolate.Fake.Instance<SerialConnectionBuilder>();
            // The next SerialConnectionBuilder that Session constructs becomes this fake, which is
            // how the builder made inside the constructor is replaced.
            Isolate.Swap.NextInstance<SerialConnectionBuilder>().With(connectionBuilder);

            Action<Connection> connectionCreated = null;
            Isolate.WhenCalled(() => connectionBuilder.CreateConnection(null))
            .DoInstead(c => connectionCreated = c.Parameters[0] as Action<Connection>);

            // An empty baud rate list is enough because the fake builder never uses it.
            _session = new Session(portName,new int[0]);
            Assert.That(connectionCreated,Is.Not.Null,"session is not creating a connection");
            Assert.AreEqual(portName,_session.PortName,"PortName was incorrect");
        }

        [Test]
        public void TestTelephoneConstruction ()
        {
            const string lineName = "line";
            var connectionBuilder = Isolate.Fake.Instance<TelephoneConnectionBuilder>();
            Isolate.Swap.NextInstance<TelephoneConnectionBuilder>().With(connectionBuilder);

            Action<Connection> connectionCreated = null;
            Isolate.WhenCalled(() => connectionBuilder.CreateConnection(null))
            .DoInstead(c => connectionCreated = c.Parameters[0] as Action<Connection>);

            _session = new Session(lineName,"555-0100");
            Assert.That(connectionCreated,Is.Not.Null,"session is not creating a connection");
            Assert.AreEqual(lineName,_session.PortName,"PortName was incorrect");
        }

        [Test]
        public void TestConnected ()
        {
            CreateSession();

            // SharedSerial is faked here only because it implements ISessionObserver.
            ISessionObserver observer = Isolate.Fake.Instance<SharedSerial>();
            _session.AddObserver(observer);
            // The observer joins after the session has connected, so this checks the immediate
            // notice that AddObserver sends.
            Isolate.Verify.WasCalledWithExactArguments(() => observer.SessionConnected(_session));
            Assert.IsTrue(_session.IsConnected,"IsConnected was incorrect");
        }

        [Test]
        public void TestReconnect ()
        {
            VerifyReconnecting(() => _session.Reconnect());
        }

        [Test]
        public void TestReconnecting ()
        {
            // Firing the mocked CommunicationFailed event must lead to the same teardown as
            // calling Reconnect directly.
            VerifyReconnecting(() => _communicationFailed.Fire());
        }

        void VerifyReconnecting (Action initiateReconnect)
        {
            CreateSession();
            // Reconnect must unsubscribe from the old connection; this expectation is verified in
            // TearDown.
            _connectionMk.ExpectRemoveEvent("CommunicationFailed");

            ISessionObserver observer = Isolate.Fake.Instance<SharedSerial>();
            _session.AddObserver(observer);

            // Tear-down initiated
            initiateReconnect();
            Isolate.Verify.WasCalledWithExactArguments(() => _connection.Dispose());
            Isolate.Verify.WasCalledWithExactArguments(() => observer.SessionReconnecting(_session));

            Assert.IsFalse(_session.IsConnected,"IsConnected while reconnecting");
            // Between teardown and reconnection the session has no connection, so forwarding an
            // exchange throws NullReferenceException.
            Assert.Throws<NullReferenceException>(() => _session.BeginMessageExchange(MessageExchange),"Send() while reconnecting");

            // Reconnect
            Isolate.Verify.WasCalledWithAnyArguments(() => _connectionBuilder.CreateConnection(null));
            // The same fake connection is delivered again to finish the reconnect.
            _createConnectionFinished(_connection);
            Assert.IsTrue(_session.IsConnected,"IsConnected after re-connected");
        }

        [Test]
        public void TestConnectionProperties ()
        {
            CreateSession();

            // Each pair matches whatever the fake returns, and the verifications below confirm
            // that Session actually read each value from the connection.
            Assert.AreEqual(_connection.MaxExchangeCount,_session.MaxExchangeCount,"MaxExchangeCount incorrect");
            Assert.AreEqual(_connection.MaxDeviceInByteCount,_session.MaxDeviceInByteCount,"MaxDeviceInByteCount incorrect");
            Assert.AreEqual(_connection.MaxDeviceOutByteCount,_session.MaxDeviceOutByteCount,"MaxDeviceOutByteCount incorrect");

            Isolate.Verify.WasCalledWithExactArguments(() => _connection.MaxExchangeCount);
            Isolate.Verify.WasCalledWithExactArguments(() => _connection.MaxDeviceInByteCount);
            Isolate.Verify.WasCalledWithExactArguments(() => _connection.MaxDeviceOutByteCount);
        }

        [Test]
        public void TestSend ()
        {
            CreateSession();
            _session.BeginMessageExchange(MessageExchange);
            Isolate.Verify.WasCalledWithExactArguments(() => _connection.BeginMessageExchange(MessageExchange));
        }

        [Test]
        public void TestDispose ()
        {
            CreateSession();
            _connectionMk.ExpectRemoveEvent("CommunicationFailed");

            _session.Dispose();
            Assert.IsFalse(_session.IsConnected,"IsConnected was incorrect");

            Isolate.Verify.WasCalledWithExactArguments(() => _connection.Dispose());
            Isolate.Verify.WasCalledWithExactArguments(() => _connectionBuilder.Dispose());
        }

        void CreateSession ()
        {
            _connectionBuilder = Isolate.Fake.Instance<SerialConnectionBuilder>();
            Isolate.Swap.NextInstance<SerialConnectionBuilder>().With(_connectionBuilder);

            _createConnectionFinished = null;
            Isolate.WhenCalled(() => _connectionBuilder.CreateConnection(null))
            .DoInstead(c => _createConnectionFinished = c.Parameters[0] as Action<Connection>);

            _connection = Isolate.Fake.Instance<Connection>();
            _connectionMk = MockManager.GetMockOf(_connection);
            // The expectation must exist before the session subscribes; the returned MockedEvent
            // lets tests raise CommunicationFailed later.
            _communicationFailed = _connectionMk.ExpectAddEvent("CommunicationFailed");

            _session = new Session("port",new int[0]);
            // Completing the first connection leaves the session Connected with its handler
            // attached.
            _createConnectionFinished(_connection);
        }

        /// <summary>
        /// A null request and null delegate are enough because the faked connection never sends or
        /// completes the exchange.
        /// </summary>
        static readonly MessageExchange MessageExchange = new MessageExchange(0,null,new TimeSpan(),0,0,null);

        Session _session;
        SerialConnectionBuilder _connectionBuilder;
        Connection _connection;
        Mock<Connection> _connectionMk;
        MockedEvent _communicationFailed;
        Action<Connection> _createConnectionFinished;
    }
}

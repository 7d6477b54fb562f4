/*
 * Specifies through tests how SharedSessions shares Session objects between users and passes
 * ownership from one user to the next. Each test swaps the next constructed Session for a TypeMock
 * fake, so no real port or call is opened. The tests check the out flag that says whether the
 * caller became owner, that a second user of the same name gets the same session, that removing a
 * user disposes the session, and which ownership callback runs when the first user leaves.
 */
using NUnit.Framework;
using TypeMock;
using TypeMock.ArrangeActAssert;
using Obtanix.SerialCommunication;
using Obtanix.Utility;

namespace Obtanix.Servlink.Serial
{
    [TestFixture]
    public sealed class SharedSessionsTest
    {
        private SharedSessions _sharedSessions;

        [SetUp]
        public void Setup()
        {
            // MockManager.Init here and MockManager.Verify in TearDown bracket each test for
            // TypeMock's older mocking API; Isolate-based fakes are used alongside it.
            MockManager.Init();
            _sharedSessions = new SharedSessions();
        }

        [TearDown]
        public void TearDown()
        {
            _sharedSessions = null;
            MockManager.Verify();
        }

        /// <summary>
        /// The first caller for a given port name is expected to come back with ownershipAcquired
        /// set.
        /// </summary>
        [Test]
        public void TestAddSessionUserSerialPort()
        {
            var ownershipAcquired = false;
            var fakeSession = Isolate.Fake.Instance<Session>();
            //The manager doesn't give sessions out
            Isolate.Swap.NextInstance<Session>().With(fakeSession);
            
            //Create the session
            var result = _sharedSessions.AddSessionUser("Port", new int[0], out ownershipAcquired, OwnershipAcquired);

            //Verify
            Assert.NotNull(result, "Session was null");
            Assert.IsTrue(ownershipAcquired, "IsOwner was not changed");
        }

        /// <summary>
        /// The same check, using the overload that takes a line name and a phone number.
        /// </summary>
        [Test]
        public void TestAddSessionUserModem()
        {
            var ownershipAcquired = false;
            var fakeSession = Isolate.Fake.Instance<Session>();
            //The manager doesn't give sessions out
            Isolate.Swap.NextInstance<Session>().With(fakeSession);

            //Create the session
            var result = _sharedSessions.AddSessionUser("Line", "555-0100", out ownershipAcquired, OwnershipAcquired);

            //Verify
            Assert.NotNull(result, "Session was null");
            Assert.IsTrue(ownershipAcquired, "IsOwner was not changed");
        }

        [Test]
        public void TestAddUserExistingSession()
        {
            // Setup
            var portName = "Port";
            // An empty rate array; the same array instance is passed to both AddSessionUser calls.
            var sequenceRates = new int[0];
            var ownershipAcquired = false;
            var fakeSession = Isolate.Fake.Instance<Session>();
            
            //The manager doesn't give sessions out
            Isolate.Swap.NextInstance<Session>().With(fakeSession);
            
            //Create the session
            var session = _sharedSessions.AddSessionUser(portName, sequenceRates, out ownershipAcquired, OwnershipAcquired);

            //Verify
            Assert.NotNull(session, "Session was null");
            Assert.IsTrue(ownershipAcquired, "IsOwner was not changed");

            //Add a fake user
            Assert.AreEqual (session, _sharedSessions.AddSessionUser(portName, sequenceRates, out ownershipAcquired, OwnershipAcquired));
            // The second user of the same name gets the same Session back and is not made owner.
            // Only one Session was swapped, so constructing another session could not have
            // returned the fake.
            Assert.IsFalse(ownershipAcquired, "IsOwner was not changed");
        }

        /// <summary>
        /// Removing the only user is expected to dispose the session.
        /// </summary>
        [Test]
        public void TestRemoveSessionUser()
        {
            // Setup
            var portName = "Port";
            var ownershipAcquired = false;
            var session = Isolate.Fake.Instance<Session>();
            
            //The manager doesn't give sessions out
            Isolate.Swap.NextInstance<Session>().With(session);
            // PortName returns the name the session was added under.
            Isolate.WhenCalled(() => session.PortName).DoInstead(c => portName);
           
            var fakeSession = _sharedSessions.AddSessionUser(portName, new int[0], out ownershipAcquired, OwnershipAcquired);

            //Execute
            _sharedSessions.RemoveSessionUser(fakeSession, OwnershipAcquired);

            //Verify
            Isolate.Verify.WasCalledWithExactArguments(() => session.Dispose());
        }

        [Test]
        public void TestRemoveSessionUserTransferOwner()
        {
            // Setup
            var portName = "Port";
            var sequenceRates = new int[0];
            var ownershipAcquired = false;
            var session = Isolate.Fake.Instance<Session>();
            
            //The manager doesn't give sessions out
            Isolate.Swap.NextInstance<Session>().With(session);

            //Setup the "first user"
            Isolate.WhenCalled(() => session.PortName).DoInstead(c => portName);
            var fakeSession = _sharedSessions.AddSessionUser(portName, sequenceRates, out ownershipAcquired, OwnershipAcquired);
            Assert.IsTrue(ownershipAcquired, "IsOwner was not changed");

            //Setup the "second user"
            var ownershipTransferred = false;
            // The second user's callback sets a flag, and removing the first user is expected to
            // invoke it, handing ownership over.
            Assert.AreEqual(fakeSession, _sharedSessions.AddSessionUser(portName, sequenceRates, out ownershipAcquired, () => ownershipTransferred = true));
            Assert.IsFalse(ownershipAcquired, "IsOwner was not changed");

            //Execute - remove the "first user" this should have the ownership passed
            _sharedSessions.RemoveSessionUser(fakeSession, OwnershipAcquired);

            //Verify
            Assert.IsTrue(ownershipTransferred, "Ownership was not transferred");
        }

        [Test]
        public void TestRemoveSessionUserInvalidSession()
        {
            // Setup
            var portName = "Port";
            var ownershipAcquired = false;
            var session = Isolate.Fake.Instance<Session>();

            //The manager doesn't give sessions out
            Isolate.Swap.NextInstance<Session>().With(session);
            // Unlike TestRemoveSessionUser, the fake reports a different port name from the one it
            // was added under, and Dispose is still expected.
            Isolate.WhenCalled(()=> session.PortName).DoInstead(c=>"WrongPort");

            var fakeSession = _sharedSessions.AddSessionUser(portName, new int[0], out ownershipAcquired, OwnershipAcquired);

            //Execute
            _sharedSessions.RemoveSessionUser(fakeSession, OwnershipAcquired);

            //Verify
            Isolate.Verify.WasCalledWithExactArguments(() => session.Dispose());
        }

        [Test]
        public void TestRemoveSessionUserDontTransferOwner()
        {
            // Setup
            var portName = "Port";
            var sequenceRates = new int[0];
            var ownershipAcquired = false;
            var session = Isolate.Fake.Instance<Session>();
            
            //The manager doesn't give sessions out
            Isolate.Swap.NextInstance<Session>().With(session);
            Isolate.WhenCalled(() => session.PortName).DoInstead(c => portName);
            
            //Setup the "first user"
            var ownershipTransferred = false;
            // Here the first user's callback carries the flag. The removal below passes
            // OwnershipAcquired, the delegate the second user registered with, and the flag must
            // stay false.
            var fakeSession1 = _sharedSessions.AddSessionUser(portName, sequenceRates, out ownershipAcquired, () => ownershipTransferred=true);

            //Setup the "second user"
            Assert.AreEqual(fakeSession1, _sharedSessions.AddSessionUser(portName, sequenceRates, out ownershipAcquired, OwnershipAcquired));

            //Execute - remove the "first user" this should have the ownership passed
            _sharedSessions.RemoveSessionUser(fakeSession1, OwnershipAcquired);

            //Verify
            Assert.IsFalse(ownershipTransferred, "Ownership was transferred");
        }

        #region Helper Methods

        /// <summary>
        /// A do-nothing ownership callback. Each use of this method group creates a new delegate,
        /// but delegates for the same method and target are equal under Delegate.Equals, so the one
        /// passed to RemoveSessionUser equals the one passed earlier to AddSessionUser.
        /// </summary>
        private void OwnershipAcquired()
        {
        }

        #endregion
    }
}

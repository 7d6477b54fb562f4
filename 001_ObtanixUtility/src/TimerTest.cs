/*
 * Tests the Timer wrapper without real time passing. Typemock fakes the next System.Timers.Timer,
 * so the wrapper's Elapsed subscription is captured in _timerElapsed and each test invokes that
 * handler directly. The two actions given to the wrapper record themselves in _timerEvent, so an
 * assertion can tell which path ran, or that none did.
 */
using TypeMock.ArrangeActAssert;
using NUnit.Framework;
using System;
using System.Timers;
using System.ComponentModel;


namespace Obtanix.Utility
{
    [TestFixture]
    [Isolated]
    public class TimerTest
    {
        readonly Action _elapsedAction;

        readonly Action<Exception> _exceptionAction;

        Exception _elapsedException;

        Delegate _timerEvent;

        ElapsedEventHandler _timerElapsed;

        Timer _timer;

        public TimerTest()
        {
            // Throws the exception a test placed in _elapsedException; otherwise it signals that
            // the elapsed path ran.
            _elapsedAction = () =>  // this is the event handler for the timer
            {
                if (_elapsedException != null)
                {
                    throw _elapsedException;
                }

                _timerEvent = _elapsedAction;
            };

            _exceptionAction = (exception) => // event handler for exceptions.  this acts as our event
            {                                 // signal
                _timerEvent = _exceptionAction;
            };
        }

        [SetUp]
        public void SetUp()
        {
            _timerEvent = null;
            _elapsedException = null;

            // NextInstance makes the System.Timers.Timer created inside the wrapper's constructor
            // be this fake.
            var sysTimer = Isolate.Fake.NextInstance<System.Timers.Timer>();

            // this is the interesting interception
            Isolate.WhenCalled(() => sysTimer.Elapsed += null)
                .DoInstead(call => _timerElapsed = (ElapsedEventHandler) call.Parameters[0]);

            // Cleared before construction; the handler is captured when the constructor below
            // subscribes to Elapsed.
            _timerElapsed = null;

            // Start throws unless a synchronizing object is set, so the fake one is assigned here.
            _timer = new Timer(_elapsedAction, _exceptionAction)
            {
                Interval = 1000.0, SynchronizingObject = FakeSynchronizeObject()
            };

            Assert.That(sysTimer.SynchronizingObject, Is.EqualTo(_timer.SynchronizingObject), "not using synchronizing object");
        }

        [TearDown]
        public void TearDown()
        {
            _timer.Dispose();
        }

        [Test]
        public void TestElapsedAction()
        {
            _timer.Start();

            _timerElapsed.Invoke(_timer, null);

            Assert.That(_timerEvent, Is.EqualTo(_elapsedAction), "elapsed event not signaled");
        }

        [Test]
        public void TestNoEventsAfterStop()
        {
            _timer.Start();
            _timer.Stop();

            // call the elapsed event to see what happens when the timer is stopped
            _timerElapsed.Invoke(_timer, null);

            // Stop sets the stopped flag, so the captured handler returns before calling either
            // action.
            Assert.That(_timerEvent, Is.Null, "event signaled after Stop() was called");
        }

        [Test]
        public void TestExceptionAction()
        {
            _elapsedException = new Exception("exception in elapsed event handler");

            _timer.Start();

            _timerElapsed.Invoke(_timer, null);

            // The wrapper catches the thrown exception and passes it to the exception action
            // instead of rethrowing, because that action is not null.
            Assert.That(_timerEvent, Is.EqualTo(_exceptionAction), "wrong event signaled");
        }

        private ISynchronizeInvoke FakeSynchronizeObject()
        {
            var fakeSynchronizeInvoke = Isolate.Fake.Instance<ISynchronizeInvoke>();

            Isolate.WhenCalled(()=> fakeSynchronizeInvoke.InvokeRequired)
                .WillReturn(true);

            // BeginInvoke is made to run the delegate synchronously with its argument array and
            // return null, so a marshalled call would complete within the test.
            Isolate.WhenCalled(()=> fakeSynchronizeInvoke.BeginInvoke(null, null))
                .DoInstead(call =>
                {
                    var synchMethod = (Delegate)(call.Parameters[0]);
                    synchMethod.DynamicInvoke((object[])(call.Parameters[1]));
                    return null;
                });

            return fakeSynchronizeInvoke;
        } 
    }
}

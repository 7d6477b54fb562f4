/*
 * Tests of Session against a serial device on a pseudo-terminal. Open starts DeviceStandIn with
 * its arguments and a ServiceSynchronizationContext. It creates the session through the context's
 * Send, so the session and its timers live on the context's thread. SessionEvents observes the
 * session and turns its events into text lines that WaitFor matches. Exchanges are begun and
 * aborted through Send too. TearDown disposes in order: the session on the context, then the
 * context, then the device. Each test has 60 seconds.
 */
using System;
using System.Linq;
using NUnit.Framework;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Sessions as SharedSerial creates them, on the service's synchronization context, against
    /// the serial device stand-in on a pseudo-terminal.
    /// </summary>
    [TestFixture, Timeout(60000)]
    public sealed class SessionTests
    {
        [SetUp]
        public void SetUp()
        {
            // A new event log per test, so no test matches another's lines.
            _events = new SessionEvents();
        }

        [TearDown]
        public void TearDown()
        {
            // The session must be disposed before the context. After Dispose the context drops
            // Post calls, and Send would fail adding to the completed queue.
            if (_session != null)
                _context.Send(s => _session.Dispose(), null);
            _session = null;
            // Null checks are needed because ReportsAPortThatCannotBeOpened creates no device.
            _context?.Dispose();
            _device?.Dispose();
            _context = null;
            _device = null;
        }

        [Test]
        public void ConnectsToDevice()
        {
            // The event text carries the window size agreed with the device, here 3.
            Open("--window 3", 9600);
            Assert.AreEqual("connected 3", _events.WaitFor("connected"));
        }

        [Test]
        public void HuntsForTheDeviceBaudRate()
        {
            // The session starts at 9600 and the device answers at 19200. The unanswered connect
            // retries, 500 ms apart, reconfigure the channel until it reaches 19200.
            Open("--baud 19200", 9600, 19200);
            _events.WaitFor("baud 19200");
            _events.WaitFor("connected");
        }

        [Test]
        public void ExchangesMessagesWithinTheSendWindow()
        {
            // Five exchanges with a window of 2 keep some waiting. The device log must show no
            // overflow, so at most two were outstanding at any time.
            Open("--window 2 --delay 100", 9600);
            _events.WaitFor("connected");
            for (ushort id = 1; id <= 5; id++)
                Exchange(id, 3);
            // A request resent after a slow reply is answered after later ones, so order is not checked.
            var replies = Enumerable.Range(1, 5).Select(id => _events.WaitFor("reply")).ToList();
            // Exchange id 1 sends bytes 1,2,3, which come back as "reply 1 01-02-03".
            CollectionAssert.AreEquivalent(Enumerable.Range(1, 5).Select(id => "reply " + id + " 0" + id + "-02-03"), replies);
            Assert.IsFalse(_device.Log.Any(line => line.Contains("overflow")), "device window overrun");
        }

        [Test]
        public void ResendsAfterADroppedReply()
        {
            Open("", 9600);
            _events.WaitFor("connected");
            // The device drops its first reply, so the 0.7-second timeout must trigger a resend.
            _device.Command("drop 1");
            Exchange(1, 3);
            _events.WaitFor("Resend");
            _events.WaitFor("reply 1");
        }

        [Test]
        public void FailsPastTheRetryLimitAndReconnects()
        {
            Open("", 9600);
            _events.WaitFor("connected");
            // With the device silent and one retry allowed, the exchange gives up and the session
            // reconnects. It reconnects once "talk" resumes replies.
            _device.Command("silent");
            Exchange(1, 1);
            _events.WaitFor("Resend");
            _events.WaitFor("reconnecting");
            _device.Command("talk");
            _events.WaitFor("connected");
            Exchange(2, 1);
            _events.WaitFor("reply 2");
        }

        [Test]
        public void AbortsSentAndQueuedExchanges()
        {
            // A window of 1 and a 500 ms delay keep exchange 1 in flight and exchange 2 queued
            // when both are aborted.
            Open("--window 1 --delay 500", 9600);
            _events.WaitFor("connected");
            var sent = Exchange(1, 3);
            var queued = Exchange(2, 3);
            _context.Send(s => _session.AbortMessageExchanges(new[] { sent, queued }), null);
            Exchange(3, 3);
            Assert.AreEqual("reply 3 03-02-03", _events.WaitFor("reply"));
            // " 02-02-03" in the log would mean the queued exchange reached the device.
            Assert.IsFalse(_device.Log.Any(line => line.Contains(" 02-02-03")), "aborted queued exchange was sent");
        }

        [Test]
        public void ReportsAPortThatCannotBeOpened()
        {
            _context = new ServiceSynchronizationContext();
            _context.Send(s =>
            {
                // The channel fails to open, which the connection builder reports as a Debugging
                // diagnostic starting "Unable to open".
                _session = new Session("/dev/no-such-port", new[] { 9600 });
                _session.AddObserver(_events);
            }, null);
            StringAssert.Contains("Unable to open /dev/no-such-port", _events.WaitFor("Debugging"));
        }

        void Open(string deviceArguments, params int[] baudRates)
        {
            _device = new DeviceStandIn(deviceArguments);
            _context = new ServiceSynchronizationContext();
            _context.Send(s =>
            {
                _session = new Session(_device.PortName, baudRates);
                _session.AddObserver(_events);
            }, null);
        }

        MessageExchange Exchange(ushort id, byte maxRetryCount)
        {
            // The payload is {id, 2, 3} with a 0.7-second timeout. Replies go to _events.Replied.
            var exchange = new MessageExchange(id, new byte[] { (byte)id, 2, 3 }, TimeSpan.FromSeconds(0.7),
                                               maxRetryCount, Session.DefaultPriority, _events.Replied);
            _context.Send(s => _session.BeginMessageExchange(exchange), null);
            return exchange;
        }

        SessionEvents _events;
        ServiceSynchronizationContext _context;
        DeviceStandIn _device;
        Session _session;
    }
}

/*
 * An NUnit fixture that drives SharedSerialClient against a SharedSerialHost through the
 * environment the host reads. One-time setup creates two DeviceStandIn objects and sets the host
 * port, the TAPI line table and the GC settings before any host starts, so hosts started later
 * inherit them. Activate turns every client event into a text line in a ClientEvents queue, and
 * tests wait for line prefixes rather than for callbacks. Tests that need another endpoint swap
 * the port variable and restore it in finally. Teardown kills only hosts on this fixture's port
 * that did not exist at setup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using NUnit.Framework;

namespace Obtanix.Servlink.Serial
{
    /// <summary>
    /// Client programs as a user writes them: activate the host (which starts SharedSerialHost.exe
    /// beside the assemblies), then work through SharedSerialClient, against the device stand-ins.
    /// </summary>
    [TestFixture, Timeout(120000)]
    public sealed class SharedSerialHostTests
    {
        [OneTimeSetUp]
        public void StartDevices()
        {
            _device = new DeviceStandIn("--window 2");
            _modem = new DeviceStandIn("--number 5550100");
            // One port for the whole fixture, so every test after activation talks to the same
            // host.
            Environment.SetEnvironmentVariable(EndpointConfiguration.PortSetting, FreePort());
            // Maps the line name the telephone tests pass to the modem device's port; any other
            // name, such as "No such line", has no entry.
            Environment.SetEnvironmentVariable("SERVLINK_TAPI_LINES", "Stand-in modem=" + _modem.PortName);
            // A small nursery makes the host collect garbage, and run finalizers, within moments.
            Environment.SetEnvironmentVariable("MONO_GC_PARAMS", "nursery-size=256k");
            // Read after the port variable is set, so only hosts already serving this fixture's
            // port are spared at teardown.
            _earlierHosts = HostIds();
        }

        [OneTimeTearDown]
        public void StopHostAndDevices()
        {
            // GetProcessById throws ArgumentException for a process that has already exited, which
            // is ignored.
            foreach (var id in HostIds().Except(_earlierHosts))
                try { Process.GetProcessById(id).Kill(); } catch (ArgumentException) { }
            _device.Dispose();
            _modem.Dispose();
        }

        [Test]
        public void OpensASessionAndExchangesMessagesThroughTheHost()
        {
            using (var client = Activate(out var events))
            {
                client.OpenSession(_device.PortName, new[] { 19200, 9600 });
                // Two rates are offered and the test expects the host to report 9600.
                events.WaitFor("baud 9600");
                events.WaitFor("connected True 2");
                client.ExchangeMessages(1, new byte[] { 1, 2, 3 }, 1f, 3, Session.DefaultPriority);
                // BitConverter.ToString renders {1, 2, 3} as "01-02-03".
                events.WaitFor("reply 1 01-02-03");
                client.CloseSession();
            }
        }

        [Test]
        public void OpeningASessionAgainWithoutClosingStillNotifiesTheClient()
        {
            using (var client = Activate(out var events))
            {
                client.OpenSession(_device.PortName, new[] { 9600 });
                events.WaitFor("connected True");
                client.OpenSession(_device.PortName, new[] { 9600 });
                // WaitFor counts every matching line since activation, so a count of 2 proves the
                // second open produced its own notification.
                events.WaitFor("connected True", 2);
                client.CloseSession();
            }
        }

        [Test]
        public void FindsAHostStartedByHand()
        {
            var port = Environment.GetEnvironmentVariable(EndpointConfiguration.PortSetting);
            // A fresh port makes the hand-started host the only one listening there; it inherits
            // the variable.
            Environment.SetEnvironmentVariable(EndpointConfiguration.PortSetting, FreePort());
            var host = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "SharedSerialHost.exe") + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true
            });
            var trace = new StringWriter();
            var listener = new TextWriterTraceListener(trace);
            try
            {
                // Reading the first output line blocks until the host says it is listening, so
                // activation cannot race its startup.
                StringAssert.StartsWith("SharedSerialHost listening", host.StandardOutput.ReadLine());
                Trace.Listeners.Add(listener);
                Activate(out _).Close();
                // Activation traces nothing with "Starting", which shows it found the running host
                // instead of launching one.
                StringAssert.DoesNotContain("Starting", trace.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                host.Kill();
                Environment.SetEnvironmentVariable(EndpointConfiguration.PortSetting, port);
            }
        }

        [Test]
        public void OpeningGivesUpWhenTheHostDoesNotAnswer()
        {
            var port = Environment.GetEnvironmentVariable(EndpointConfiguration.PortSetting);
            // The listener accepts connections at the socket level but never answers, so the 500
            // ms open times out.
            var silentHost = new TcpListener(IPAddress.Loopback, 0);
            silentHost.Start();
            Environment.SetEnvironmentVariable(EndpointConfiguration.PortSetting, ((IPEndPoint)silentHost.LocalEndpoint).Port.ToString());
            var client = SharedSerialClient.Create(null, TimeSpan.FromMilliseconds(500));
            try
            {
                Assert.Throws<TimeoutException>(client.Open);
            }
            finally
            {
                // Abort tears the channel down without another exchange with the silent listener.
                client.Abort();
                silentHost.Stop();
                Environment.SetEnvironmentVariable(EndpointConfiguration.PortSetting, port);
            }
        }

        [Test]
        public void SecondClientGetsOwnershipWhenTheFirstLeaves()
        {
            var first = Activate(out var firstEvents);
            first.OpenSession(_device.PortName, new[] { 9600 });
            firstEvents.WaitFor("connected True");
            var second = Activate(out var secondEvents);
            second.OpenSession(_device.PortName, new[] { 9600 });
            // The first client owns the device, so the second connects without ownership and gets
            // it only after the first closes.
            secondEvents.WaitFor("connected False");
            first.CloseSession();
            first.Close();
            secondEvents.WaitFor("ownership");
            second.Close();
        }

        [Test]
        public void DialsAndExchangesMessagesOverATelephoneCall()
        {
            var client = Activate(out var events);
            client.OpenTelephoneSession("Stand-in modem", "555-0100");
            events.WaitFor("call Dialing");
            events.WaitFor("call Connected");
            events.WaitFor("connected True");
            client.ExchangeMessages(7, new byte[] { 7, 8 }, 1f, 3, Session.DefaultPriority);
            events.WaitFor("reply 7 07-08");
            client.CloseSession();
            client.Close();
        }

        [Test]
        public void ReconnectsOverTheCallAfterALinkFailure()
        {
            var client = Activate(out var events);
            client.OpenTelephoneSession("Stand-in modem", "555-0100");
            events.WaitFor("connected True");
            _modem.Command("drop 2");
            client.ExchangeMessages(7, new byte[] { 7 }, 1f, 1, Session.DefaultPriority);
            events.WaitFor("reconnecting");
            // Cumulative count: the reconnect must produce a second "connected True" after the
            // first.
            events.WaitFor("connected True", 2);
            client.ExchangeMessages(8, new byte[] { 8 }, 1f, 3, Session.DefaultPriority);
            events.WaitFor("reply 8 08");
            client.CloseSession();
            client.Close();
        }

        [Test]
        public void MistakenDialsAreReportedAndTheHostLivesOn()
        {
            var client = Activate(out var events);
            // Both mistakes come back as faults with the host's messages, and the same client then
            // dials again.
            Assert.That(() => client.OpenTelephoneSession("Stand-in modem", ""),
                Throws.InstanceOf<FaultException>().With.Message.EqualTo("Can't connect without a phone number"));
            Assert.That(() => client.OpenTelephoneSession("No such line", "555-0100"),
                Throws.InstanceOf<FaultException>().With.Message.StartsWith("Unable to access the TAPI Line named No such line."));
            // A number other than the modem's is expected to report a busy call and a diagnostic.
            client.OpenTelephoneSession("Stand-in modem", "555-0199");
            events.WaitFor("call Busy");
            events.WaitFor("Debugging Unable to open Stand-in modem: Call was disconnected.");
            client.CloseSession();
            client.Close();
        }

        [Test]
        public void DialsLoseNoNotification()
        {
            // InlineInvoke runs callbacks in arrival order, so the exact sequence of lines can be
            // compared.
            var client = Activate(out var events, new InlineInvoke());
            for (var dial = 1; dial <= 10; dial++)
            {
                client.OpenTelephoneSession("Stand-in modem", "555-0100");
                // The count grows with each dial because lines are never removed.
                events.WaitFor("connected True", dial);
                client.CloseSession();
            }
            var oneDial = new[] { "Debugging Dialtone", "call Dialtone", "Debugging Dialing", "call Dialing", "Debugging Proceeding",
                "call Proceeding", "Debugging Connected", "Debugging Telephone modems connected", "call Connected", "connected True 4" };
            // Ten copies of the ten-line sequence, 100 lines in order, with nothing lost or
            // reordered between dials.
            CollectionAssert.AreEqual(Enumerable.Repeat(oneDial, 10).SelectMany(lines => lines), events.Lines);
            client.Close();
        }

        [Test]
        public void PortThatDoesNotExistGivesAFault()
        {
            var client = Activate(out var events);
            client.OpenSession("/dev/no-such-port", new[] { 9600 });
            // Opening a missing port is reported only as a diagnostic; the fault comes when
            // messages are exchanged.
            events.WaitFor("Debugging Unable to open /dev/no-such-port");
            Assert.Catch<FaultException>(() => client.ExchangeMessages(1, new byte[] { 1 }, 1f, 3, Session.DefaultPriority));
            client.Close();
        }

        static SharedSerialClient Activate(out ClientEvents events, ISynchronizeInvoke synchronizingObject = null)
        {
            // Passing null leaves callback threading to the client; tests that compare exact order
            // pass InlineInvoke.
            var client = SharedSerialHostActivation.ActivateHostSync(synchronizingObject);
            Assert.IsNotNull(client, "host activation failed");
            // An out parameter cannot be captured by a lambda, so the handlers close over this
            // local copy.
            var lines = events = new ClientEvents();
            // Byte counters are left out so lines stay comparable across runs.
            client.Connected += (isOwner, count, inBytes, outBytes) => lines.Add("connected " + isOwner + " " + count);
            client.MessagesExchanged += (id, reply, when) => lines.Add("reply " + id + " " + BitConverter.ToString(reply));
            client.Reconnecting += () => lines.Add("reconnecting");
            // The type comes first, giving lines such as "Debugging Unable to open ...".
            client.DiagnosticEvent += (type, message) => lines.Add(type + " " + message);
            client.BaudRateChanged += baudRate => lines.Add("baud " + baudRate);
            client.OwnershipAcquired += () => lines.Add("ownership");
            client.TelephoneCallStatusChanged += status => lines.Add("call " + status);
            return client;
        }

        /// <summary>
        /// Hosts on this fixture's port, not other worktrees': under Mono the host's process name is the runtime's, so its
        /// command line and environment are read.
        /// </summary>
        static int[] HostIds() => Directory.GetDirectories("/proc").Select(d => Path.GetFileName(d)).Where(d => d.All(char.IsDigit))
            .Where(d => { try { return File.ReadAllText("/proc/" + d + "/cmdline").Contains("SharedSerialHost.exe")
                && File.ReadAllText("/proc/" + d + "/environ").Contains(EndpointConfiguration.PortSetting + "=" + Environment.GetEnvironmentVariable(EndpointConfiguration.PortSetting) + "\0"); }
                catch (IOException) { return false; } })
            .Select(int.Parse).ToArray();

        /// <summary>
        /// Port 0 lets the system choose an unused port; the listener is stopped so the host can
        /// bind it.
        /// </summary>
        static string FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            return port;
        }

        /// <summary>Runs client events at once on the thread that received them, in their order.</summary>
        sealed class InlineInvoke : ISynchronizeInvoke
        {
            public bool InvokeRequired => false;
            /// <summary>
            /// Runs the delegate before returning and gives no IAsyncResult, so EndInvoke has
            /// nothing to wait on.
            /// </summary>
            public IAsyncResult BeginInvoke(Delegate method, object[] args) { method.DynamicInvoke(args); return null; }
            public object EndInvoke(IAsyncResult result) => null;
            public object Invoke(Delegate method, object[] args) => method.DynamicInvoke(args);
        }

        /// <summary>Callbacks arrive on pool tasks in no set order, so lines are found, not taken.</summary>
        sealed class ClientEvents
        {
            public void Add(string line) => _lines.Enqueue(line);

            public IEnumerable<string> Lines => _lines;

            /// <summary>
            /// Polls every 50 ms for up to 15 seconds until at least count lines start with prefix;
            /// a failure message lists every line received.
            /// </summary>
            public void WaitFor(string prefix, int count = 1)
            {
                var deadline = DateTime.Now.AddSeconds(15);
                while (_lines.Count(line => line.StartsWith(prefix)) < count)
                {
                    if (DateTime.Now > deadline)
                        Assert.Fail("Timed out waiting for \"" + prefix + "\"; got: " + string.Join(" | ", _lines));
                    Thread.Sleep(50);
                }
            }

            /// <summary>
            /// Never dequeued, so it keeps the whole history of a client's events in enqueue order.
            /// </summary>
            readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();
        }

        DeviceStandIn _device;
        DeviceStandIn _modem;
        /// <summary>
        /// Ids of this port's hosts found at setup, excluded from teardown's kill.
        /// </summary>
        int[] _earlierHosts;
    }
}

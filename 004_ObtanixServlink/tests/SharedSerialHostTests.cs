using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Environment.SetEnvironmentVariable("SERVLINK_SERIAL_TCP_PORT", ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            listener.Stop();
            Environment.SetEnvironmentVariable("SERVLINK_TAPI_LINES", "Stand-in modem=" + _modem.PortName);
            _earlierHosts = HostIds();
        }

        [OneTimeTearDown]
        public void StopHostAndDevices()
        {
            foreach (var id in HostIds().Except(_earlierHosts))
                try { Process.GetProcessById(id).Kill(); } catch (ArgumentException) { }
            _device.Dispose();
            _modem.Dispose();
        }

        [Test]
        public void OpensASessionAndExchangesMessagesThroughTheHost()
        {
            var client = Activate(out var events);
            client.OpenSession(_device.PortName, new[] { 19200, 9600 });
            events.WaitFor("baud 9600");
            events.WaitFor("connected True 2");
            client.ExchangeMessages(1, new byte[] { 1, 2, 3 }, 1f, 3, 250);
            events.WaitFor("reply 1 01-02-03");
            client.CloseSession();
            client.Close();
        }

        [Test]
        public void SecondClientGetsOwnershipWhenTheFirstLeaves()
        {
            var first = Activate(out var firstEvents);
            first.OpenSession(_device.PortName, new[] { 9600 });
            firstEvents.WaitFor("connected True");
            var second = Activate(out var secondEvents);
            second.OpenSession(_device.PortName, new[] { 9600 });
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
            client.ExchangeMessages(7, new byte[] { 7, 8 }, 1f, 3, 250);
            events.WaitFor("reply 7 07-08");
            client.CloseSession();
            client.Close();
        }

        [Test]
        public void BusyNumberAndUnknownLineAreReported()
        {
            var client = Activate(out var events);
            client.OpenTelephoneSession("Stand-in modem", "555-0199");
            events.WaitFor("call Busy");
            events.WaitFor("Debugging Unable to open Stand-in modem: Call was disconnected.");
            var fault = Assert.Catch<FaultException>(() => client.OpenTelephoneSession("No such modem", "555-0100"));
            StringAssert.Contains("Unable to access the TAPI Line named No such modem", fault.Message);
            client.CloseSession();
            client.Close();
        }

        [Test]
        public void PortThatDoesNotExistGivesAFault()
        {
            var client = Activate(out var events);
            client.OpenSession("/dev/no-such-port", new[] { 9600 });
            events.WaitFor("Debugging Unable to open /dev/no-such-port");
            Assert.Catch<FaultException>(() => client.ExchangeMessages(1, new byte[] { 1 }, 1f, 3, 250));
            client.Close();
        }

        static SharedSerialClient Activate(out ClientEvents events)
        {
            var client = SharedSerialHostActivation.ActivateHostSync(null);
            Assert.IsNotNull(client, "host activation failed");
            var lines = events = new ClientEvents();
            client.Connected += (isOwner, count, inBytes, outBytes) => lines.Add("connected " + isOwner + " " + count);
            client.MessagesExchanged += (id, reply, when) => lines.Add("reply " + id + " " + BitConverter.ToString(reply));
            client.Reconnecting += () => lines.Add("reconnecting");
            client.DiagnosticEvent += (type, message) => lines.Add(type + " " + message);
            client.BaudRateChanged += baudRate => lines.Add("baud " + baudRate);
            client.OwnershipAcquired += () => lines.Add("ownership");
            client.TelephoneCallStatusChanged += status => lines.Add("call " + status);
            return client;
        }

        /// <summary>Under Mono the host's process name is the runtime's, so its command line is read.</summary>
        static int[] HostIds() => Directory.GetDirectories("/proc").Select(d => Path.GetFileName(d)).Where(d => d.All(char.IsDigit))
            .Where(d => { try { return File.ReadAllText("/proc/" + d + "/cmdline").Contains("SharedSerialHost.exe"); } catch (IOException) { return false; } })
            .Select(int.Parse).ToArray();

        /// <summary>Callbacks arrive on pool tasks in no set order, so lines are found, not taken.</summary>
        sealed class ClientEvents
        {
            public void Add(string line) => _lines.Enqueue(line);

            public void WaitFor(string prefix)
            {
                var deadline = DateTime.Now.AddSeconds(15);
                while (!_lines.Any(line => line.StartsWith(prefix)))
                {
                    if (DateTime.Now > deadline)
                        Assert.Fail("Timed out waiting for \"" + prefix + "\"; got: " + string.Join(" | ", _lines));
                    Thread.Sleep(50);
                }
            }

            readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();
        }

        DeviceStandIn _device;
        DeviceStandIn _modem;
        int[] _earlierHosts;
    }
}

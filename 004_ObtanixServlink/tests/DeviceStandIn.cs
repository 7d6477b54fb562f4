/*
 * Test helpers that run SerialDevice.exe under mono, collect its standard output and wait for
 * expected lines. DeviceStandIn takes its port name from the first output line starting with
 * /dev/, and Command blocks until the device acknowledges the command. SessionEvents turns each
 * observer callback into one text line. Events.WaitFor consumes both kinds of line in order.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace Obtanix.Servlink.Serial
{
    /// <summary>Runs the serial device stand-in and reads its log.</summary>
    sealed class DeviceStandIn : IDisposable
    {
        public DeviceStandIn(string arguments = "")
        {
            var exe = Path.Combine(TestContext.CurrentContext.TestDirectory, "SerialDevice.exe");
            // Standard input is redirected so Command can drive the device; standard output is
            // redirected so it fills Log.
            _process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            });
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) Log.Add(e.Data); };
            _process.BeginOutputReadLine();
            // The whole matching line becomes the port name, and every line before it is taken out
            // of Log.
            PortName = Events.WaitFor(Log, "/dev/");
        }

        public string PortName { get; }

        public readonly BlockingCollection<string> Log = new BlockingCollection<string>();

        public void Command(string command)
        {
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
            // Returns only once the device prints "ok" followed by the command, so the next step
            // runs after it has been applied.
            Events.WaitFor(Log, "ok " + command);
        }

        public void Dispose()
        {
            if (!_process.HasExited)
                _process.Kill();
            _process.Dispose();
        }

        readonly Process _process;
    }

    /// <summary>What a session reports to its observer, one line each, in order.</summary>
    sealed class SessionEvents : ISessionObserver
    {
        public readonly BlockingCollection<string> Lines = new BlockingCollection<string>();

        public string WaitFor(string prefix, int seconds = 10) => Events.WaitFor(Lines, prefix, seconds);

        /// <summary>
        /// Example: reply bytes 1, 2, 3 for exchange 1 give the line "reply 1 01-02-03".
        /// </summary>
        public void Replied(ushort exchangeId, byte[] reply, DateTime whenCompleted) =>
            Lines.Add("reply " + exchangeId + " " + BitConverter.ToString(reply));

        void ISessionObserver.SessionConnected(Session session) => Lines.Add("connected " + session.MaxExchangeCount);
        void ISessionObserver.SessionReconnecting(Session session) => Lines.Add("reconnecting");
        void ISessionObserver.DiagnosticEvent(DiagnosticEventEnum diagnosticEvent, string message) => Lines.Add(diagnosticEvent + " " + message);
        void ISessionObserver.BaudRateChanged(int baudRate) => Lines.Add("baud " + baudRate);
        void ISessionObserver.TelephoneCallStatusChanged(TelephoneCallStatus status) => Lines.Add("call " + status);
    }

    static class Events
    {
        /// <summary>Takes lines until one starts with prefix; the lines before it are dropped.</summary>
        public static string WaitFor(BlockingCollection<string> lines, string prefix, int seconds = 10)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            string line;
            // Each take waits only for the time left before the deadline, never less than zero, so
            // the whole call is bounded by the seconds given.
            while (lines.TryTake(out line, TimeSpan.FromMilliseconds(Math.Max(0, (deadline - DateTime.Now).TotalMilliseconds))))
            {
                if (line.StartsWith(prefix))
                    return line;
            }
            // Assert.Fail throws and ends the test, so null is never actually returned.
            Assert.Fail("Timed out waiting for \"" + prefix + "\"");
            return null;
        }
    }
}

/*
 * Tests for several Obtanix.Utility types. FormattedStream writes a header and reads it back.
 * SimulationStream blocks reads until bytes arrive, wakes them on Close and drops pending bytes on
 * Flush. Timer runs its action through an ISynchronizeInvoke and hands exceptions to a callback.
 * HiResTimer reports its samples, and Win32LibraryHandle binds native functions by name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using NUnit.Framework;

namespace Obtanix.Utility
{
    /// <summary>
    /// The jobs of Obtanix.Utility that the first commit's tests leave out: the versioned header,
    /// the serial pipe, the marshalled timer and the two kernel32 users.
    /// </summary>
    [TestFixture]
    public sealed class UtilityJobsTest
    {
        [Test]
        public void FormattedStreamWritesHeaderAndReadsItBack()
        {
            var memory = new MemoryStream();
            var written = new FormattedStream(memory, FormattedStream.FormatTypes.DataLog, 3);
            written.Write(new byte[] { 7, 8, 9 }, 0, 3);
            // The memory stream holds 13 bytes while the FormattedStream reports 3, so the header
            // takes 13 - 3 = 10 bytes, and Length counts only the payload.
            Assert.AreEqual(13, memory.Length);
            Assert.AreEqual(3, written.Length);

            // Rewinds the shared memory stream so the second FormattedStream starts at the header
            // it must parse.
            memory.Position = 0;
            var read = new FormattedStream(memory);
            Assert.AreEqual(FormattedStream.FormatTypes.DataLog, read.FormatType);
            Assert.AreEqual(3, read.Version);
            // Position 0 right after the header was read shows that positions are measured from
            // the start of the payload.
            Assert.AreEqual(0, read.Position);
            var payload = new byte[3];
            read.Read(payload, 0, 3);
            Assert.AreEqual(new byte[] { 7, 8, 9 }, payload);
        }

        [Test]
        public void SimulationStreamReadWaitsForWriterAndCloseWakesReader()
        {
            var pipe = new SimulationStream("pipe", true);
            // The 100 ms sleep makes the Read below block on an empty pipe before any bytes exist.
            var writer = new Thread(() => { Thread.Sleep(100); pipe.Write(new byte[] { 1, 2 }); });
            writer.Start();
            var buffer = new byte[4];
            // Read returns the 2 bytes that are available rather than waiting for the full count
            // of 4 asked for.
            Assert.AreEqual(2, pipe.Read(buffer, 0, 4));
            Assert.AreEqual(new byte[] { 1, 2, 0, 0 }, buffer);
            // Reading consumes bytes, so the pipe is empty again afterwards.
            Assert.AreEqual(0, pipe.Length);
            writer.Join();

            var closer = new Thread(() => { Thread.Sleep(100); pipe.Close(); });
            closer.Start();
            // ReadByte blocks on the empty pipe until the other thread calls Close, and then fails
            // with IOException instead of returning.
            Assert.Throws<IOException>(() => pipe.ReadByte());
            closer.Join();
        }

        [Test]
        public void SimulationStreamFlushDiscardsBytesWrittenBeforeIt()
        {
            var pipe = new SimulationStream("pipe", true);
            pipe.Write(new byte[] { 1, 2, 3 });
            // Flush throws away the three unread bytes, so only the 9 written afterwards can be
            // read.
            pipe.Flush();
            pipe.Write(new byte[] { 9 });
            var buffer = new byte[4];
            Assert.AreEqual(1, pipe.Read(buffer, 0, 4));
            Assert.AreEqual(9, buffer[0]);
        }

        /// <summary>
        /// Runs each delegate at once on the calling thread and counts the BeginInvoke calls, so
        /// the test can see that the timer marshalled its call.
        /// </summary>
        private sealed class InlineSynchronizeInvoke : ISynchronizeInvoke
        {
            public int Calls;

            public bool InvokeRequired { get { return true; } }

            public IAsyncResult BeginInvoke(Delegate method, object[] args)
            {
                // Interlocked is used because the timer thread increments the count while the test
                // thread reads it.
                Interlocked.Increment(ref Calls);
                method.DynamicInvoke(args);
                return null;
            }

            public object EndInvoke(IAsyncResult result) { return null; }

            public object Invoke(Delegate method, object[] args) { return method.DynamicInvoke(args); }
        }

        [Test]
        public void TimerRunsElapsedActionOnceThroughSynchronizingObject()
        {
            var elapsed = new ManualResetEvent(false);
            var synchronizer = new InlineSynchronizeInvoke();
            using (var timer = new Timer(() => elapsed.Set(), null) { Interval = 20, SynchronizingObject = synchronizer })
            {
                timer.Start();
                Assert.IsTrue(elapsed.WaitOne(2000), "elapsed action not run");
                // The extra 100 ms covers five more 20 ms intervals, so a repeating timer would
                // have pushed the count above 1.
                Thread.Sleep(100);
                Assert.AreEqual(1, synchronizer.Calls, "one-shot timer fired more than once or not marshalled");
            }
        }

        [Test]
        public void TimerHandsElapsedExceptionToExceptionActionAndNeedsSynchronizingObject()
        {
            var caught = new ManualResetEvent(false);
            Exception exception = null;
            var timer = new Timer(() => { throw new InvalidOperationException("boom"); },
                x => { exception = x; caught.Set(); }) { Interval = 20 };
            // Start with no SynchronizingObject throws, and Assert.Throws expects exactly the
            // Exception type.
            Assert.Throws<Exception>(() => timer.Start());

            timer.SynchronizingObject = new InlineSynchronizeInvoke();
            timer.Start();
            Assert.IsTrue(caught.WaitOne(2000));
            Assert.IsInstanceOf<InvalidOperationException>(exception);

            // Stop is called right after Start, and the 200 ms wait below is four times the 50 ms
            // interval.
            var stopped = new Timer(() => caught.Set(), null) { Interval = 50, SynchronizingObject = new InlineSynchronizeInvoke() };
            caught.Reset();
            stopped.Start();
            stopped.Stop();
            Assert.IsFalse(caught.WaitOne(200), "elapsed after Stop");
            timer.Dispose();
            stopped.Dispose();
        }

        [Test]
        public void HiResTimerMeasuresIntervals()
        {
            var timer = new HiResTimer("sleep");
            Assert.AreEqual("sleep never started", timer.ToString());
            timer.Start();
            Thread.Sleep(50);
            timer.Stop();
            string report = timer.ToString();
            StringAssert.Contains("Samples: 1", report);
            // Reads the value after the colon on the third line of the report as seconds, so the
            // 50 ms sleep must fall between 0.04 and 1.0.
            double max = double.Parse(report.Split('\n')[2].Split(':')[1]);
            Assert.That(max, Is.InRange(0.04, 1.0));
        }

        /// <summary>
        /// Cdecl delegate matching getpid, which takes no arguments and returns an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetPid();

        [Test]
        public void Win32LibraryHandleBindsNativeFunction()
        {
            // Loads the glibc shared object by its Linux file name, so this test needs a glibc
            // system.
            using (var library = Win32LibraryHandle.LoadLibrary("libc.so.6"))
            {
                Assert.IsFalse(library.IsInvalid);
                Assert.AreEqual(Process.GetCurrentProcess().Id, library.GetFunction<GetPid>("getpid")());
                // FindFunction gives null for an unknown symbol, while GetFunction throws for the
                // same name.
                Assert.IsNull(library.FindFunction<GetPid>("no_such_function"));
                Assert.Throws<Exception>(() => library.GetFunction<GetPid>("no_such_function"));
            }
            // A failed load returns a handle with IsInvalid set instead of throwing.
            Assert.IsTrue(Win32LibraryHandle.LoadLibrary("/no/such/library.so").IsInvalid);
        }
    }
}

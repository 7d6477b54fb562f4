/*
 * Opens a serial device through libc, sets raw mode and exposes it as a write-only Stream with the
 * IChannel events. CreateSerialPort configures the descriptor and passes it to the constructor.
 * The constructor starts a background thread that polls and reads, raising DataAvailable for each
 * byte and DiagnosticEventOccurred once when reading ends. Writes go straight to the descriptor on
 * the caller's thread. Dispose sets _closed, waits briefly for the reader, then closes the
 * descriptor.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Obtanix.Servlink.Serial;

namespace Obtanix.SerialCommunication
{
    /// <summary>
    /// A serial device as a channel: raw termios settings and reads on a thread that raise
    /// DataAvailable once per byte received. Works through libc on a tty or a pty, which
    /// System.IO.Ports cannot open on Linux; the handle is the device's file descriptor.
    /// </summary>
    public sealed class SerialPortStream : Stream, IChannel
    {
        public static SerialPortStream CreateSerialPort(string portName)
        {
            // Non-blocking open so a port without carrier does not hang; reads block again below.
            var fd = open(portName, O_RDWR | O_NOCTTY | O_NONBLOCK);
            // A negative descriptor means failure; LastError turns the saved errno into text.
            if (fd < 0)
                throw new IOException("Unable to open serial port " + portName + ": " + LastError());
            var termios = new byte[TermiosSize];
            // tcgetattr fails on a descriptor that is not a terminal; setting the flags to 0
            // clears O_NONBLOCK, so later reads and writes block.
            if (tcgetattr(fd, termios) != 0 || fcntl(fd, F_SETFL, 0) != 0)
            {
                // The error is read before close, which could replace errno; closing first means a
                // rejected path is not left open.
                var error = LastError();
                close(fd);
                throw new IOException(portName + " is not a serial port: " + error);
            }
            // The termios structure is handled as an opaque array of TermiosSize bytes, and
            // cfmakeraw edits it in place.
            cfmakeraw(termios);
            // Ignore modem control lines and enable the receiver (c_cflag at offset 8).
            BitConverter.GetBytes(BitConverter.ToUInt32(termios, 8) | CLOCAL | CREAD).CopyTo(termios, 8);
            tcsetattr(fd, TCSANOW, termios);
            return new SerialPortStream(new IntPtr(fd));
        }

        public SerialPortStream(IntPtr handle)
        {
            // The read thread starts at once, and any bytes it reads before a DataAvailable
            // handler is attached are dropped.
            _fd = handle.ToInt32();
            _readThread = new Thread(ReadLoop) { IsBackground = true, Name = "SerialPortStream" };
            _readThread.Start();
        }

        public event Action<int> DataAvailable;
        public event Action<string> DiagnosticEventOccurred;

        /// <summary>
        /// IChannel's output is this stream itself, so Connection's writes go through Write below.
        /// </summary>
        public Stream Output => this;

        public int BaudRate
        {
            set
            {
                // Only rates in BaudRates are accepted, and the same index picks the code in
                // SpeedCodes, so the two arrays must stay in step; for example, 19200 is index 4
                // and uses SpeedCodes[4].
                int speed = Array.IndexOf(BaudRates, value);
                if (speed < 0)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "Unsupported baud rate");
                var termios = new byte[TermiosSize];
                // Current settings are read first so only the speeds change; the chain stops at
                // the first call that fails.
                if (tcgetattr(_fd, termios) != 0 || cfsetispeed(termios, SpeedCodes[speed]) != 0
                    || cfsetospeed(termios, SpeedCodes[speed]) != 0 || tcsetattr(_fd, TCSANOW, termios) != 0)
                    throw new IOException("Unable to set baud rate " + value + ": " + LastError());
            }
        }

        /// <summary>Discards whatever is waiting in the input and output buffers.</summary>
        public void AbortPendingIo()
        {
            // After Dispose the descriptor is closed, so no flush is attempted.
            if (!_closed)
                tcflush(_fd, TCIOFLUSH);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // write may take fewer bytes than asked, so the rest is resubmitted; for example,
            // count 10 with 4 written leaves count 6 at offset plus 4.
            while (count > 0)
            {
                // write reads from the start of the array, so each pass copies the pending bytes
                // to a new array.
                var chunk = new byte[count];
                Array.Copy(buffer, offset, chunk, 0, count);
                var written = write(_fd, chunk, new IntPtr(count)).ToInt32();
                if (written < 0)
                    throw new IOException("Serial port write failed: " + LastError());
                offset += written;
                count -= written;
            }
        }

        public override void WriteByte(byte value)
        {
            Write(new[] { value }, 0, 1);
        }

        /// <summary>
        /// Write hands bytes to the descriptor without buffering, so nothing is left to flush.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Reading through the stream is refused because the read thread owns every read of the
        /// descriptor.
        /// </summary>
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => !_closed;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException("Data arrives through DataAvailable");
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (!_closed)
            {
                _closed = true;
                // The read loop polls with a timeout, so it sees the flag before the descriptor goes.
                if (Thread.CurrentThread != _readThread)
                    _readThread.Join(1000);
                // The descriptor is closed even if the one-second join timed out.
                close(_fd);
            }
            base.Dispose(disposing);
        }

        void ReadLoop()
        {
            var buffer = new byte[256];
            var pollFd = new PollFd { fd = _fd, events = POLLIN };
            while (!_closed)
            {
                pollFd.revents = 0;
                // The 100 ms poll timeout is what lets the loop notice _closed well within the
                // one-second join in Dispose.
                if (poll(ref pollFd, 1, 100) <= 0 || _closed)
                    continue;
                var count = read(_fd, buffer, new IntPtr(buffer.Length)).ToInt32();
                if (count <= 0)
                {
                    // The device went away (a pty whose other end closed reads EIO).
                    DiagnosticEventOccurred?.Invoke("Serial port read failed: " + (count == 0 ? "end of file" : LastError()));
                    return;
                }
                // Bytes are raised one at a time, in order, on this thread; the next read waits
                // until every handler has returned.
                for (int i = 0; i < count; i++)
                    DataAvailable?.Invoke(buffer[i]);
            }
        }

        /// <summary>
        /// Only the imports marked SetLastError save errno, so this is meaningful right after one
        /// of those calls fails.
        /// </summary>
        static string LastError() => new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;

        static readonly int[] BaudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        static readonly uint[] SpeedCodes = { 9, 11, 12, 13, 14, 15, 0x1001, 0x1002 };

        const int TermiosSize = 64;
        const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800, F_SETFL = 4, TCSANOW = 0, TCIOFLUSH = 2;
        const uint CLOCAL = 0x800, CREAD = 0x80;
        const short POLLIN = 1;

        /// <summary>
        /// The sequential layout follows C's pollfd: an int descriptor, then the requested and
        /// returned event masks.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] static extern int fcntl(int fd, int cmd, int arg);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int poll(ref PollFd fds, uint count, int timeout);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int action, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcflush(int fd, int queue);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int cfsetispeed(byte[] termios, uint speed);
        [DllImport("libc")] static extern int cfsetospeed(byte[] termios, uint speed);

        readonly int _fd;
        readonly Thread _readThread;
        /// <summary>
        /// Marked volatile because the read thread polls it while Dispose sets it from another
        /// thread.
        /// </summary>
        volatile bool _closed;
    }
}

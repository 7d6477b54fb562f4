// Stand-in for a serial device that speaks the 005 framing (and a Hayes-style modem in front of
// it for the telephone path). It opens a pseudo-terminal, prints the path a host opens, and
// answers: a connect with its slave connect (request count limit = --window), each message with
// a reply carrying the same data, "ATD<number>" with CONNECT (or BUSY for a number other than
// --number). Frames sent at a baud rate other than its own (--baud) are garbled and ignored;
// AT commands are read at any rate, and a dial that connects sets the rate.
// Control lines on standard input: "silent", "talk", "drop N" (drop the next N replies),
// "baud N", "quit". Each frame received is logged on standard output.
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Obtanix.Servlink.Serial.Encoding;
using Obtanix.Utility;

namespace Obtanix.Stubs.SerialDevice
{
    class Program : Reader.IListener
    {
        static int Main(string[] args)
        {
            var device = new Program();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--baud": device._baudRate = int.Parse(args[i + 1]); break;
                    case "--window": device._window = int.Parse(args[i + 1]); break;
                    case "--delay": device._delayMilliseconds = int.Parse(args[i + 1]); break;
                    case "--number": device._number = args[i + 1]; break;
                }
            }
            return device.Run();
        }

        int Run()
        {
            _master = posix_openpt(O_RDWR | O_NOCTTY);
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
            {
                Console.Error.WriteLine("Unable to open a pseudo-terminal");
                return 1;
            }
            var path = Marshal.PtrToStringAnsi(ptsname(_master));
            // Held open so the terminal stays raw and reads do not fail while no host has it open.
            var slave = open(path, O_RDWR | O_NOCTTY);
            var termios = new byte[64];
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
            Console.Out.WriteLine(path);
            Console.Out.Flush();

            _reader = new Reader(this, new TestSynchContext());
            new Thread(ReadLoop) { IsBackground = true }.Start();
            new Thread(ReplyLoop) { IsBackground = true }.Start();
            string command;
            while ((command = Console.In.ReadLine()) != null && command != "quit")
            {
                var words = command.Split(' ');
                switch (words[0])
                {
                    case "silent": _silent = true; break;
                    case "talk": _silent = false; break;
                    case "drop": _dropCount = int.Parse(words[1]); break;
                    case "baud": _baudRate = int.Parse(words[1]); break;
                }
                Log("ok " + command);
            }
            return 0;
        }

        void ReadLoop()
        {
            var buffer = new byte[256];
            var termios = new byte[64];
            while (true)
            {
                var count = read(_master, buffer, new IntPtr(buffer.Length)).ToInt32();
                if (count <= 0)
                    return;
                // The pseudo-terminal master reports the settings the host gave its end.
                tcgetattr(_master, termios);
                var speed = Array.IndexOf(SpeedCodes, cfgetispeed(termios));
                var baudRate = speed < 0 ? 0 : BaudRates[speed];
                var garbled = baudRate != _baudRate;
                if (garbled)
                    Log("garbled " + count + " bytes at " + baudRate + " baud");
                for (int i = 0; i < count; i++)
                {
                    if (!garbled)
                        _reader.AcceptByte(buffer[i]);
                    AcceptCommandByte(buffer[i], baudRate);
                }
            }
        }

        /// <summary>Like a modem, it reads AT commands at any rate and keeps the rate of a dial that connects.</summary>
        void AcceptCommandByte(byte value, int baudRate)
        {
            if (value != '\r')
            {
                _command.Append((char)value);
                return;
            }
            var command = _command.ToString().Trim();
            _command.Clear();
            var dial = command.IndexOf("ATD", StringComparison.OrdinalIgnoreCase);
            if (dial < 0 || _silent)
                return;
            var number = command.Substring(dial + 3).TrimStart('T', 't', 'P', 'p');
            var answer = _number == null || _number == number ? "CONNECT " + baudRate : "BUSY";
            if (answer != "BUSY")
                _baudRate = baudRate;
            Log("dial " + number + " " + answer);
            Write(Encoding.ASCII.GetBytes("\r\n" + answer + "\r\n"));
        }

        public void AcceptConnect(byte[] serviceData)
        {
            Log("connect" + (_silent ? " ignored" : ""));
            if (!_silent)
                Write(Packet.CreateSlaveConnect(_window, 256, 256));
        }

        public void AcceptMessage(int sequenceNumber, byte[] serviceData)
        {
            var text = "message " + sequenceNumber + " " + BitConverter.ToString(serviceData);
            if (_silent)
                text += " ignored";
            else if (_dropCount > 0)
            {
                _dropCount--;
                text += " dropped";
            }
            else if (Interlocked.Increment(ref _outstanding) > _window)
            {
                Interlocked.Decrement(ref _outstanding);
                text += " overflow";
            }
            else
                _replies.Add(Tuple.Create(sequenceNumber, serviceData));
            Log(text);
        }

        public void AcceptCorrupt(int sequenceNumber, byte[] unstuffedData) => Log("corrupt " + sequenceNumber);
        public void AcceptFramingError() => Log("framing error");
        public void AcceptGoBackN(int sequenceNumber, byte[] serviceData) => Log("go back " + sequenceNumber);
        public void AcceptSelectiveRepeat(int sequenceNumber, byte[] serviceData) => Log("selective repeat " + sequenceNumber);

        void ReplyLoop()
        {
            foreach (var request in _replies.GetConsumingEnumerable())
            {
                Thread.Sleep(_delayMilliseconds);
                if (!_silent)
                    Write(Packet.CreateMessage(request.Item1, request.Item2));
                Interlocked.Decrement(ref _outstanding);
            }
        }

        void Write(Packet packet)
        {
            var stream = new System.IO.MemoryStream();
            packet.WriteTo(stream);
            Write(stream.ToArray());
        }

        void Write(byte[] data)
        {
            lock (_writeLock)
                write(_master, data, new IntPtr(data.Length));
        }

        static void Log(string line)
        {
            lock (Console.Out)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        static readonly int[] BaudRates = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        static readonly uint[] SpeedCodes = { 9, 11, 12, 13, 14, 15, 0x1001, 0x1002 };
        const int O_RDWR = 2, O_NOCTTY = 0x100;

        [DllImport("libc")] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc")] static extern int open(string path, int flags);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int action, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern uint cfgetispeed(byte[] termios);

        readonly BlockingCollection<Tuple<int, byte[]>> _replies = new BlockingCollection<Tuple<int, byte[]>>();
        readonly StringBuilder _command = new StringBuilder();
        readonly object _writeLock = new object();
        Reader _reader;
        int _master;
        int _baudRate = 9600;
        int _window = 4;
        int _delayMilliseconds;
        string _number;
        volatile bool _silent;
        volatile int _dropCount;
        int _outstanding;
    }
}

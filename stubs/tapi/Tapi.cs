// Stand-in for the TAPI wrapper (TapiManager, TapiLine, TapiCall and their event arguments) over
// Windows telephony, which this machine does not have. A line is a Hayes-style modem on a serial
// device named by the setting SERVLINK_TAPI_LINES ("line name=device path;..."), for example the
// serial device stand-in: a call opens the device, dials with ATDT, goes through the call states
// from the modem's answer, and hands the connected device over as the call's comm handle.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Obtanix.Servlink.Telephone
{
    public sealed class TapiManager
    {
        public TapiManager(string applicationName)
        {
        }

        public bool IsDisposed { get; private set; }

        /// <summary>Reads the lines from the setting; false when none is configured.</summary>
        public bool Initialize()
        {
            var setting = Environment.GetEnvironmentVariable("SERVLINK_TAPI_LINES") ?? "";
            foreach (var entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(new[] { '=' }, 2);
                if (parts.Length == 2)
                    _devices[parts[0].Trim()] = parts[1].Trim();
            }
            return _devices.Count > 0;
        }

        public void Shutdown()
        {
            IsDisposed = true;
        }

        public TapiLine GetLineByName(string name, bool ignoreCase)
        {
            foreach (var device in _devices)
                if (string.Equals(device.Key, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    return new TapiLine(device.Key, device.Value);
            return null;
        }

        readonly Dictionary<string, string> _devices = new Dictionary<string, string>();
    }

    public sealed class TapiLine : IDisposable
    {
        internal TapiLine(string name, string devicePath)
        {
            _name = name;
            _devicePath = devicePath;
        }

        public event EventHandler<CallStateEventArgs> CallStateChanged;
        public event EventHandler<LineInfoChangeEventArgs> Changed;

        public bool IsOpen { get; private set; }

        public void Open(MediaModes mediaModes)
        {
            IsOpen = true;
            Changed?.Invoke(this, new LineInfoChangeEventArgs());
        }

        /// <summary>Closing the line hangs up its call; a closed line reports no more call states.</summary>
        public void Close()
        {
            IsOpen = false;
            _call?.HangUp();
            Changed?.Invoke(this, new LineInfoChangeEventArgs());
        }

        public void Dispose()
        {
            if (IsOpen)
                Close();
        }

        /// <summary>Keeps the characters a modem dials: digits, * # and the pause/wait marks.</summary>
        public NumberInfo TranslateNumber(string number, TranslationOptions options)
        {
            var dialable = new StringBuilder();
            foreach (var c in number)
                if (char.IsDigit(c) || "*#,WwPpTt!@".IndexOf(c) >= 0)
                    dialable.Append(c);
            return new NumberInfo(dialable.ToString());
        }

        /// <summary>The call is handed to callback at once; its progress arrives as CallStateChanged.</summary>
        public void BeginMakeCall(string number, object countryCode, MakeCallParams callParams, Action<TapiCall> callback)
        {
            if (!IsOpen)
                throw new InvalidOperationException("Line " + _name + " is not open.");
            var call = _call = new TapiCall(this);
            new Thread(() =>
            {
                callback(call);
                call.Dial(_devicePath, number, TimeSpan.FromSeconds(30));
            }) { IsBackground = true, Name = "TapiCall " + _name }.Start();
        }

        internal void OnCallState(TapiCall call, CallState state)
        {
            if (IsOpen)
                CallStateChanged?.Invoke(this, new CallStateEventArgs(state));
        }

        readonly string _name;
        readonly string _devicePath;
        TapiCall _call;
    }

    public sealed class TapiCall
    {
        internal TapiCall(TapiLine line)
        {
            _line = line;
        }

        public CallState CallState { get; private set; } = CallState.Idle;

        /// <summary>A new descriptor of the connected device; the caller closes it.</summary>
        public IntPtr GetCommHandle()
        {
            lock (_lock)
            {
                if (CallState != CallState.Connected || _fd < 0)
                    throw new InvalidOperationException("The call is not connected.");
                return new IntPtr(dup(_fd));
            }
        }

        internal void Dial(string devicePath, string number, TimeSpan timeout)
        {
            int fd = open(devicePath, O_RDWR | O_NOCTTY | O_NONBLOCK);
            if (fd < 0)
            {
                SetState(CallState.Disconnected);
                return;
            }
            var termios = new byte[64];
            tcgetattr(fd, termios);
            cfmakeraw(termios);
            tcsetattr(fd, 0, termios);
            lock (_lock)
                _fd = fd;
            SetState(CallState.Dialtone);
            var command = Encoding.ASCII.GetBytes("ATDT" + number + "\r");
            SetState(CallState.Dialing);
            write(fd, command, new IntPtr(command.Length));
            SetState(CallState.Proceeding);
            var answer = ReadAnswer(fd, DateTime.Now + timeout);
            if (answer.StartsWith("CONNECT"))
                SetState(CallState.Connected);
            else
            {
                if (answer == "BUSY")
                    SetState(CallState.Busy);
                HangUp();
            }
        }

        internal void HangUp()
        {
            lock (_lock)
            {
                if (_fd >= 0)
                    close(_fd);
                _fd = -1;
            }
            if (CallState != CallState.Disconnected && CallState != CallState.Idle)
                SetState(CallState.Disconnected);
        }

        string ReadAnswer(int fd, DateTime deadline)
        {
            var text = new StringBuilder();
            var buffer = new byte[64];
            while (DateTime.Now < deadline)
            {
                var pollFd = new PollFd { fd = fd, events = 1 };
                lock (_lock)
                    if (_fd < 0)
                        return "";
                if (poll(ref pollFd, 1, 100) <= 0)
                    continue;
                var count = read(fd, buffer, new IntPtr(buffer.Length)).ToInt32();
                if (count <= 0)
                    return "";
                text.Append(Encoding.ASCII.GetString(buffer, 0, count));
                foreach (var line in text.ToString().Split('\r', '\n'))
                    if (line.StartsWith("CONNECT") || line == "BUSY" || line == "NO CARRIER" || line == "NO DIALTONE")
                        return line;
            }
            return "";
        }

        void SetState(CallState state)
        {
            CallState = state;
            _line.OnCallState(this, state);
        }

        readonly TapiLine _line;
        readonly object _lock = new object();
        int _fd = -1;

        const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800;

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc")] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int poll(ref PollFd fds, uint count, int timeout);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int action, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
    }

    public sealed class MakeCallParams
    {
    }

    public sealed class NumberInfo
    {
        internal NumberInfo(string dialableNumber)
        {
            DialableNumber = dialableNumber;
        }

        public string DialableNumber { get; }
    }

    public sealed class CallStateEventArgs : EventArgs
    {
        internal CallStateEventArgs(CallState callState)
        {
            CallState = callState;
        }

        public CallState CallState { get; }
    }

    public sealed class LineInfoChangeEventArgs : EventArgs
    {
    }
}

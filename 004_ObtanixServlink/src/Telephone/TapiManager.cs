using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Obtanix.Servlink.Telephone {
  /// <summary>
  /// One TAPI session with event handle notification: finds lines by the name in their device
  /// caps and reads the TAPI messages on a thread of its own, handing each to the line, call or
  /// request it is for.
  /// </summary>
  public sealed class TapiManager {
    public TapiManager(string applicationName) {
      _applicationName = applicationName;
    }

    public bool IsDisposed { get; private set; }

    /// <summary>False when TAPI cannot be initialized.</summary>
    public bool Initialize() {
      var parameters = new LINEINITIALIZEEXPARAMS {
        dwTotalSize = Marshal.SizeOf(typeof(LINEINITIALIZEEXPARAMS)),
        dwOptions = LINEINITIALIZEEXOPTION_USEEVENT,
      };
      var version = (int)TapiVersion.V31;
      if (NativeMethods.lineInitializeEx(out _lineApp, IntPtr.Zero, IntPtr.Zero, _applicationName, out _deviceCount, ref version, ref parameters) != 0) {
        return false;
      }
      _messageThread = new Thread(ReadMessages) { IsBackground = true, Name = "TAPI messages" };
      _messageThread.Start();
      return true;
    }

    /// <summary>Closes the lines still open and ends the message thread.</summary>
    public void Shutdown() {
      if (IsDisposed || _messageThread == null) {
        return;
      }
      IsDisposed = true;
      NativeMethods.lineShutdown(_lineApp);
      if (Thread.CurrentThread != _messageThread) {
        _messageThread.Join();
      }
    }

    /// <summary>The line whose device caps carry this name; null when none does.</summary>
    public TapiLine GetLineByName(string name, bool ignoreCase) {
      for (var deviceId = 0; deviceId < _deviceCount; deviceId++) {
        int version;
        LINEEXTENSIONID extension;
        if (NativeMethods.lineNegotiateAPIVersion(_lineApp, deviceId, (int)TapiVersion.V20, (int)TapiVersion.V31, out version, out extension) != 0) {
          continue;
        }
        var lineName = CallWithBuffer("lineGetDevCaps", caps => NativeMethods.lineGetDevCaps(_lineApp, deviceId, version, 0, caps),
          caps => ReadString(caps, DevCapsLineNameSize, Marshal.ReadInt32(caps, DevCapsStringFormat) == STRINGFORMAT_UNICODE));
        if (String.Equals(lineName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
          return new TapiLine(this, deviceId, version);
        }
      }
      return null;
    }

    internal int LineApp {
      get { return _lineApp; }
    }

    /// <summary>Held while a request is made, so its reply finds its callback.</summary>
    internal object SyncRoot {
      get { return _handlers; }
    }

    internal IntPtr AddLine(TapiLine line) {
      lock (_handlers) {
        var instance = new IntPtr(++_lastInstance);
        _lines[instance] = line;
        return instance;
      }
    }

    internal void RemoveLine(IntPtr instance) {
      lock (_handlers) {
        _lines.Remove(instance);
      }
    }

    internal void AddCall(int call, TapiEventCallback callback) {
      lock (_handlers) {
        _handlers[call] = callback;
      }
    }

    internal void RemoveCall(int call) {
      lock (_handlers) {
        _handlers.Remove(call);
      }
    }

    /// <summary>The callback gets the LINE_REPLY of an asynchronous request; called with SyncRoot held.</summary>
    internal void AddReply(int requestId, TapiEventCallback callback) {
      _replies[requestId] = callback;
    }

    /// <summary>
    /// Calls a function that fills a variable-sized TAPI structure (dwTotalSize first,
    /// dwNeededSize second), again with a larger buffer while it needs more.
    /// </summary>
    internal static T CallWithBuffer<T>(string function, Func<IntPtr, int> call, Func<IntPtr, T> read) {
      var size = 1024;
      while (true) {
        var buffer = Marshal.AllocHGlobal(size);
        try {
          Marshal.Copy(new byte[size], 0, buffer, size);
          Marshal.WriteInt32(buffer, size);
          Check(function, call(buffer));
          var needed = Marshal.ReadInt32(buffer, 4);
          if (needed <= size) {
            return read(buffer);
          }
          size = needed;
        } finally {
          Marshal.FreeHGlobal(buffer);
        }
      }
    }

    /// <summary>A string of a TAPI structure, given by the offset of its size member (its offset follows).</summary>
    internal static string ReadString(IntPtr buffer, int sizeOffset, bool unicode) {
      var size = Marshal.ReadInt32(buffer, sizeOffset);
      var start = IntPtr.Add(buffer, Marshal.ReadInt32(buffer, sizeOffset + 4));
      var text = unicode ? Marshal.PtrToStringUni(start, size / 2) : Marshal.PtrToStringAnsi(start, size);
      return text.TrimEnd('\0');
    }

    /// <summary>TAPI functions return a negative error; asynchronous ones a positive request id.</summary>
    internal static int Check(string function, int result) {
      if (result < 0) {
        throw new InvalidOperationException(String.Format("{0} failed with TAPI error 0x{1:X8}.", function, result));
      }
      return result;
    }

    void ReadMessages() {
      LINEMESSAGE message;
      // Returns an error once lineShutdown has been called.
      while (NativeMethods.lineGetMessage(_lineApp, out message, INFINITE) == 0) {
        Dispatch(message);
      }
    }

    void Dispatch(LINEMESSAGE message) {
      TapiEventCallback callback = null;
      TapiLine line;
      lock (_handlers) {
        switch (message.dwMessageID) {
          case TapiEvent.LINE_REPLY:
            if (_replies.TryGetValue(message.dwParam1.ToInt32(), out callback)) {
              _replies.Remove(message.dwParam1.ToInt32());
            }
            break;
          case TapiEvent.LINE_CALLSTATE:
          case TapiEvent.LINE_CALLINFO:
            // A call's first state may come before the reply that gives its handle.
            if (!_handlers.TryGetValue(message.hDevice, out callback) && _lines.TryGetValue(message.dwCallbackInstance, out line)) {
              callback = line.GetCall(message.hDevice).OnTapiEvent;
            }
            break;
          case TapiEvent.LINE_LINEDEVSTATE:
          case TapiEvent.LINE_CLOSE:
            if (_lines.TryGetValue(message.dwCallbackInstance, out line)) {
              callback = line.OnTapiEvent;
            }
            break;
        }
      }
      if (callback != null) {
        callback(message.dwMessageID, message.dwParam1, message.dwParam2, message.dwParam3);
      }
    }

    const int LINEINITIALIZEEXOPTION_USEEVENT = 2;
    const int INFINITE = -1;
    const int STRINGFORMAT_UNICODE = 3;
    // LINEDEVCAPS: dwLineNameSize, then dwLineNameOffset, then dwStringFormat.
    const int DevCapsLineNameSize = 32;
    const int DevCapsStringFormat = 40;

    readonly string _applicationName;
    readonly Dictionary<int, TapiEventCallback> _handlers = new Dictionary<int, TapiEventCallback>();
    readonly Dictionary<int, TapiEventCallback> _replies = new Dictionary<int, TapiEventCallback>();
    readonly Dictionary<IntPtr, TapiLine> _lines = new Dictionary<IntPtr, TapiLine>();
    int _lineApp;
    int _deviceCount;
    long _lastInstance;
    Thread _messageThread;
  }

  /// <summary>
  /// The tapi32.dll functions used, in their ANSI forms; handles (HLINEAPP, HLINE, HCALL) are DWORDs.
  /// </summary>
  internal static class NativeMethods {
    const string Tapi = "tapi32.dll";

    [DllImport(Tapi, CharSet = CharSet.Ansi)]
    internal static extern int lineInitializeEx(out int lineApp, IntPtr instance, IntPtr callback, string friendlyAppName,
      out int numDevs, ref int apiVersion, ref LINEINITIALIZEEXPARAMS parameters);

    [DllImport(Tapi)]
    internal static extern int lineGetMessage(int lineApp, out LINEMESSAGE message, int timeout);

    [DllImport(Tapi)]
    internal static extern int lineNegotiateAPIVersion(int lineApp, int deviceId, int apiLowVersion, int apiHighVersion,
      out int apiVersion, out LINEEXTENSIONID extensionId);

    [DllImport(Tapi, CharSet = CharSet.Ansi)]
    internal static extern int lineGetDevCaps(int lineApp, int deviceId, int apiVersion, int extVersion, IntPtr lineDevCaps);

    [DllImport(Tapi, CharSet = CharSet.Ansi)]
    internal static extern int lineOpen(int lineApp, int deviceId, out int line, int apiVersion, int extVersion,
      IntPtr callbackInstance, int privileges, int mediaModes, IntPtr callParams);

    [DllImport(Tapi, CharSet = CharSet.Ansi)]
    internal static extern int lineTranslateAddress(int lineApp, int deviceId, int apiVersion, string addressIn, int card,
      int translateOptions, IntPtr translateOutput);

    [DllImport(Tapi, CharSet = CharSet.Ansi)]
    internal static extern int lineMakeCall(int line, IntPtr call, string destAddress, int countryCode, IntPtr callParams);

    [DllImport(Tapi, CharSet = CharSet.Ansi)]
    internal static extern int lineGetID(int line, int addressId, int call, int select, IntPtr deviceId, string deviceClass);

    [DllImport(Tapi)]
    internal static extern int lineDrop(int call, IntPtr userUserInfo, int size);

    [DllImport(Tapi)]
    internal static extern int lineDeallocateCall(int call);

    [DllImport(Tapi)]
    internal static extern int lineClose(int line);

    [DllImport(Tapi)]
    internal static extern int lineShutdown(int lineApp);
  }
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Obtanix.Servlink.Telephone {
  /// <summary>
  /// High word is the major version, low word the minor; for example 0x20001 is 2.1.
  /// </summary>
  public enum TapiVersion : int {
    V20 = 0X20000,
    V21 = 0X20001,
    V30 = 0X30000,
    V31 = 0X30001,
  }

  /// <summary>
  /// Combinable bits; None is zero.
  /// </summary>
  [System.Flags]
  public enum TranslationOptions : int {
    CancelCallWaiting = 0x00000002,
    ForceLocalCall = 0x00000004,
    ForceLongDistanceCall = 0x00000008,
    None = 0x00000000,
  }

  /// <summary>
  /// A line device found by TapiManager. Opened for a media mode, it makes calls and raises the
  /// state changes of its calls and of itself from TAPI's messages, on the manager's message
  /// thread; a closed line raises nothing more.
  /// </summary>
  public sealed class TapiLine : IDisposable {
    internal TapiLine(TapiManager manager, int deviceId, int version) {
      _manager = manager;
      _deviceId = deviceId;
      _version = version;
    }

    public event EventHandler<CallStateEventArgs> CallStateChanged;
    public event EventHandler<LineInfoChangeEventArgs> Changed;

    public bool IsOpen { get; private set; }

    /// <summary>Opens the line as owner of the calls of these media modes.</summary>
    public void Open(MediaModes mediaModes) {
      var instance = _manager.AddLine(this);
      int handle;
      // A Privilege value is a bit number: 1 << Owner is LINECALLPRIVILEGE_OWNER.
      var result = NativeMethods.lineOpen(_manager.LineApp, _deviceId, out handle, _version, 0, instance, 1 << (int)Privilege.Owner, (int)mediaModes, IntPtr.Zero);
      if (result != 0) {
        _manager.RemoveLine(instance);
        TapiManager.Check("lineOpen", result);
      }
      _instance = instance;
      _handle = handle;
      _mediaModes = mediaModes;
      IsOpen = true;
    }

    /// <summary>Drops and lets go the line's calls, then closes it.</summary>
    public void Close() {
      if (!IsOpen) {
        return;
      }
      Forget();
      NativeMethods.lineClose(_handle);
    }

    public void Dispose() {
      Close();
    }

    /// <summary>The number in the form the line dials, by the current location's rules.</summary>
    public TranslatedNumber TranslateNumber(string number, TranslationOptions options) {
      return TapiManager.CallWithBuffer("lineTranslateAddress",
        output => NativeMethods.lineTranslateAddress(_manager.LineApp, _deviceId, _version, number, 0, (int)options, output),
        output => new TranslatedNumber(TapiManager.ReadString(output, TranslateOutputDialableStringSize, false)));
    }

    /// <summary>
    /// Starts the call; callback gets it when TAPI has accepted the request (null when TAPI
    /// refused it), and its progress arrives as CallStateChanged.
    /// </summary>
    public void BeginMakeCall(string number, int? countryCode, MakeCallParams callParams, Action<TapiCall> callback) {
      // TAPI writes the call handle here when it replies.
      var callHandle = Marshal.AllocHGlobal(sizeof(int));
      var lineCallParams = callParams.ToLineCallParams(_mediaModes);
      try {
        lock (_manager.SyncRoot) {
          var request = TapiManager.Check("lineMakeCall", NativeMethods.lineMakeCall(_handle, callHandle, number, countryCode ?? 0, lineCallParams));
          _manager.AddReply(request, (message, requestId, result, unused) => {
            var call = unchecked((int)result.ToInt64()) == 0 && IsOpen ? GetCall(Marshal.ReadInt32(callHandle)) : null;
            Marshal.FreeHGlobal(callHandle);
            callback(call);
          });
        }
      } catch {
        Marshal.FreeHGlobal(callHandle);
        throw;
      } finally {
        Marshal.FreeHGlobal(lineCallParams);
      }
    }

    internal int Handle {
      get { return _handle; }
    }

    /// <summary>The call of this handle, known to the manager from now on.</summary>
    internal TapiCall GetCall(int handle) {
      lock (_manager.SyncRoot) {
        TapiCall call;
        if (!_calls.TryGetValue(handle, out call)) {
          _calls[handle] = call = new TapiCall(this, handle);
          _manager.AddCall(handle, call.OnTapiEvent);
        }
        return call;
      }
    }

    /// <summary>Drops the call if it is not idle and deallocates its handle, once.</summary>
    internal void Release(TapiCall call) {
      lock (_manager.SyncRoot) {
        if (!_calls.Remove(call.Handle)) {
          return;
        }
        _manager.RemoveCall(call.Handle);
      }
      call.DropAndDeallocate();
    }

    internal void OnCallState(CallState callState) {
      var handler = CallStateChanged;
      if (handler != null) {
        handler(this, new CallStateEventArgs(callState));
      }
    }

    /// <summary>LINE_LINEDEVSTATE and LINE_CLOSE; after LINE_CLOSE TAPI has closed the line itself.</summary>
    internal void OnTapiEvent(TapiEvent message, IntPtr param1, IntPtr param2, IntPtr param3) {
      if (message == TapiEvent.LINE_CLOSE) {
        Forget();
      }
      var handler = Changed;
      if (handler != null) {
        handler(this, new LineInfoChangeEventArgs());
      }
    }

    /// <summary>The line stops taking messages before its calls go.</summary>
    void Forget() {
      IsOpen = false;
      _manager.RemoveLine(_instance);
      List<TapiCall> calls;
      lock (_manager.SyncRoot) {
        calls = new List<TapiCall>(_calls.Values);
      }
      foreach (var call in calls) {
        Release(call);
      }
    }

    // LINETRANSLATEOUTPUT: dwDialableStringSize, then dwDialableStringOffset.
    const int TranslateOutputDialableStringSize = 12;

    readonly TapiManager _manager;
    readonly int _deviceId;
    readonly int _version;
    readonly Dictionary<int, TapiCall> _calls = new Dictionary<int, TapiCall>();
    IntPtr _instance;
    int _handle;
    MediaModes _mediaModes;
  }

  /// <summary>A number as lineTranslateAddress gives it.</summary>
  public sealed class TranslatedNumber {
    internal TranslatedNumber(string dialableNumber) {
      DialableNumber = dialableNumber;
    }

    public string DialableNumber { get; private set; }
  }
}

/*
 * Defines call change and call state flags and TapiCall, a call on a TapiLine. A TapiCall takes
 * its state from LINE_CALLSTATE messages, passes each new state to its line, and asks the line to
 * release it once it turns Idle; the release drops a call that is not idle and deallocates its
 * handle. GetCommHandle asks TAPI for the port of a connected data modem call and reads it from
 * the VARSTRING buffer TAPI fills.
 */
using System;
using System.Runtime.InteropServices;

namespace Obtanix.Servlink.Telephone {
  [System.Flags]
  public enum CallInfoChangeTypes : int {
    AppSpecificData = 32,
    BearerMode = 4,
    CallData = 1073741824,
    CalledId = 65536,
    CallerId = 32768,
    CallOrigin = 256,
    CallReason = 512,
    CallTreatment = 268435456,
    ChargingInfo = 16777216,
    CompletionId = 1024,
    ConnectedId = 131072,
    DataRate = 8,
    DeviceSpecificData = 2,
    DialingParameters = 67108864,
    Display = 1048576,
    HighLevelCompatibilityInfo = 4194304,
    Id = 64,
    LowLevelCompatibilityInfo = 8388608,
    MediaMode = 16,
    MonitorModes = 134217728,
    NumberOfMonitors = 8192,
    Other = 1,
    OwnerDecrement = 4096,
    OwnerIncrement = 2048,
    QualityOfService = 536870912,
    RedirectingId = 524288,
    RedirectionId = 262144,
    RelatedId = 128,
    Terminal = 33554432,
    TrunkId = 16384,
    Unknown = 0,
    UserUserInfo = 2097152,
  }

  [System.Flags]
  public enum CallState : int {
    Accepted = 4,
    Busy = 64,
    Conferenced = 2048,
    Connected = 256,
    Dialing = 16,
    Dialtone = 8,
    Disconnected = 16384,
    Idle = 1,
    None = 0,
    Offering = 2,
    OnHold = 1024,
    OnHoldPendingConference = 4096,
    OnHoldPendingTransfer = 8192,
    Proceeding = 512,
    Ringback = 32,
    SpecialInfo = 128,
    Unknown = 32768
  }

  /// <summary>A call on a TapiLine; its state follows TAPI's LINE_CALLSTATE messages.</summary>
  public sealed class TapiCall {
    internal TapiCall(TapiLine line, int handle) {
      _line = line;
      Handle = handle;
    }

    public CallState CallState { get; private set; }

    /// <summary>
    /// The open port of a connected data modem call (comm/datamodem); the caller closes it.
    /// </summary>
    public IntPtr GetCommHandle() {
      // lineGetID fills a VARSTRING; the handle is read at the offset the struct stores in its
      // dwStringOffset field.
      var handle = TapiManager.CallWithBuffer("lineGetID",
        id => NativeMethods.lineGetID(_line.Handle, 0, Handle, LINECALLSELECT_CALL, id, "comm/datamodem"),
        id => Marshal.ReadIntPtr(id, Marshal.ReadInt32(id, VarStringStringOffset)));
      if (handle == IntPtr.Zero) {
        throw new InvalidOperationException("The call has no open data modem port.");
      }
      return handle;
    }

    internal int Handle { get; private set; }

    internal void OnTapiEvent(TapiEvent message, IntPtr param1, IntPtr param2, IntPtr param3) {
      if (message != TapiEvent.LINE_CALLSTATE) {
        return;
      }
      // param1 carries the new state; unchecked narrowing keeps a 64-bit value from throwing when
      // cast to int.
      CallState = (CallState)unchecked((int)param1.ToInt64());
      _line.OnCallState(CallState);
      // An idle call is over; its handle goes.
      if (CallState == CallState.Idle) {
        _line.Release(this);
      }
    }

    internal void DropAndDeallocate() {
      // lineDrop is skipped for an idle call, which has nothing left to drop.
      if (CallState != CallState.Idle) {
        NativeMethods.lineDrop(Handle, IntPtr.Zero, 0);
      }
      NativeMethods.lineDeallocateCall(Handle);
    }

    /// <summary>
    /// Makes lineGetID select by call handle rather than by line or address.
    /// </summary>
    const int LINECALLSELECT_CALL = 4;
    // VARSTRING: dwTotalSize, dwNeededSize, dwUsedSize, dwStringFormat, dwStringSize, dwStringOffset.
    const int VarStringStringOffset = 20;

    readonly TapiLine _line;
  }

  /// <summary>
  /// Carries a call's new state to TapiLine.CallStateChanged handlers.
  /// </summary>
  public sealed class CallStateEventArgs : EventArgs {
    internal CallStateEventArgs(CallState callState) {
      CallState = callState;
    }

    public CallState CallState { get; private set; }
  }
}

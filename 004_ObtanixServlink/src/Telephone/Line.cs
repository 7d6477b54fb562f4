/*
 * Defines line device change flags, the privilege a line is opened with, and the empty argument
 * raised with a TapiLine's Changed event. A Privilege value is a bit position rather than a flag:
 * TapiLine shifts 1 left by Owner to form TAPI's owner privilege, so renumbering these values
 * changes what lineOpen receives.
 */
using System;

namespace Obtanix.Servlink.Telephone {
  [System.Flags]
  public enum LineInfoChangeTypes : int {
    Battery = 32768,
    CallCompletionCanceled = 8388608,
    Capabilities = 1048576,
    Close = 1024,
    Configuration = 2097152,
    Connected = 4,
    DeviceSpecificData = 131072,
    Disconnected = 8,
    InService = 64,
    Lock = 524288,
    Maintenance = 256,
    MessageWaitingLamp = 48,
    NumberOfCallCompletions = 4096,
    NumberOfCalls = 2048,
    Open = 512,
    Other = 1,
    OutOfService = 128,
    ReinitRequired = 262144,
    Removed = 16777216,
    Ringing = 2,
    RoamingMode = 16384,
    SignalLevel = 65536,
    Terminals = 8192,
    Translate = 4194304,
    Unknown = 0,
  }

  public enum Privilege : int {
    None = 0,
    Monitor = 1,
    Owner = 2,
  }

  /// <summary>A change of a TapiLine reported by TAPI (LINE_LINEDEVSTATE, LINE_CLOSE).</summary>
  public sealed class LineInfoChangeEventArgs : EventArgs {
    internal LineInfoChangeEventArgs() {
    }
  }
}

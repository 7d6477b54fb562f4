using System;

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
}

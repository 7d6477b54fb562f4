/*
 * Flags for kinds of change to a telephone address's information; values combine bitwise, and zero
 * means unknown.
 */
namespace Obtanix.Servlink.Telephone {
  [System.Flags]
  public enum AddressInfoChangeTypes : int {
    Capabilities = 256,
    DeviceSpecificData = 2,
    ForwardingInformation = 64,
    InuseMany = 16,
    InuseOne = 8,
    InuseZero = 4,
    NumberOfCalls = 32,
    Other = 1,
    Terminals = 128,
    Unknown = 0,
  }
}

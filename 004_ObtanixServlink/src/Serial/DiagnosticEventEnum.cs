/*
 * Names the kinds of diagnostic event passed, with a message, to session observers and service
 * callbacks.
 */
namespace Obtanix.Servlink.Serial {
  public enum DiagnosticEventEnum {
    Resend,
    CorruptMessage,
    DeviceInitiatedResend,
    FramingError,
    UnexpectedMessage,
    Debugging
  }
}

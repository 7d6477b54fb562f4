/*
 * Distinguishes the first send of a message exchange from a resend.
 */
namespace Obtanix.Servlink.Serial {
  internal enum MessageExchangeCalls {
    Send,
    Resend
  }
}

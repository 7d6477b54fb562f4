/*
 * Lifecycle states of a session: connecting, connected and disposed.
 */
namespace Obtanix.Servlink.Serial {
  internal enum SessionStatus {
    Connecting,
    Connected,
    Disposed
  }
}

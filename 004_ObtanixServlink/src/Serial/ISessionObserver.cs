/*
 * Receives a session's connection, reconnection, diagnostic, baud-rate and telephone call status
 * notifications.
 */
namespace Obtanix.Servlink.Serial {
  internal interface ISessionObserver {
    void SessionConnected(Session session);
    void SessionReconnecting(Session session);
    void DiagnosticEvent(DiagnosticEventEnum diagnosticEvent, string message);
    void BaudRateChanged(int baudRate);
    void TelephoneCallStatusChanged(TelephoneCallStatus status);
  }
}

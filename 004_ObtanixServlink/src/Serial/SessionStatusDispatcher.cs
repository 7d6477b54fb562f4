/*
 * Fans out session status notifications to every registered ISessionObserver, in the order the
 * observers were added. An observer added twice receives each notification twice, and Remove drops
 * only the first matching entry.
 */
using System.Collections.Generic;

namespace Obtanix.Servlink.Serial
{
    internal class SessionStatusDispatcher
    {
        private List<ISessionObserver> _observers = new List<ISessionObserver>();

        public void Add(ISessionObserver observer)
        {
            _observers.Add(observer);
        }

        public void Remove(ISessionObserver observer)
        {
            _observers.Remove(observer);
        }

        public void IndicateConnected(Session session)
        {
            // An observer must not call Add or Remove while it is being notified, because
            // List.ForEach throws InvalidOperationException when the list changes during the loop.
            _observers.ForEach(observer => observer.SessionConnected(session));
        }

        public void IndicateReconnecting(Session session)
        {
            _observers.ForEach(observer => observer.SessionReconnecting(session));
        }
        
        public void IndicateDiagnosticEvent(DiagnosticEventEnum diagnosticEvent, string message)
        {
            _observers.ForEach(observer => observer.DiagnosticEvent(diagnosticEvent, message));
        }

        public void IndicateBaudRateChanged(int baudRate)
        {
            _observers.ForEach(observer => observer.BaudRateChanged(baudRate));
        }

        public void IndicateTelephoneCallStatusChanged(TelephoneCallStatus status)
        {
            _observers.ForEach(observer => observer.TelephoneCallStatusChanged(status));
        }
    }
}

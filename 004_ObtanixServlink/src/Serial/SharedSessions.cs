/*
 * Keeps one session per port or telephone line name, shared by every user who opens that name.
 * Each name maps to its session and to the users' ownership callbacks in joining order; the user
 * whose callback is first is the owner. Removing the owner hands ownership to the next user by
 * calling that user's callback, and removing the last user disposes the session.
 */
using System;
using System.Collections.Generic;

namespace Obtanix.Servlink.Serial {
  internal class SharedSessions {
    public Session AddSessionUser(string portName, int[] baudRates, out bool isOwner, Action ownershipAcquired)
    {
      var session = AddUserExistingSession(portName, ownershipAcquired);
      // Only the user who creates the session owns it.
      isOwner = session == null;
      if (session != null) {
        return session;
      }

      session = new Session(portName, baudRates);
      _sessionUsersDictionary[portName] = new KeyValuePair<Session, List<Action>>(
        session, new List<Action>(new [] { ownershipAcquired }));
      return session;
    }
    
    public Session AddSessionUser(string lineName, string telephoneNumber, out bool isOwner, Action ownershipAcquired)
    {
      // Line names and port names share one dictionary, so a line named like an open port joins
      // that port's session.
      var session = AddUserExistingSession(lineName, ownershipAcquired);
      isOwner = session == null;
      if (session != null) {
        return session;
      }

      session = new Session(lineName, telephoneNumber);
      _sessionUsersDictionary[lineName] = new KeyValuePair<Session, List<Action>>(
        session, new List<Action>(new [] { ownershipAcquired }));
      return session;
    }

    private Session AddUserExistingSession(string portName, Action ownershipAcquired)
    {
      if (!_sessionUsersDictionary.ContainsKey(portName)) {
        return null;
      }

      var session = _sessionUsersDictionary[portName].Key;
      _sessionUsersDictionary[portName].Value.Add(ownershipAcquired);
      return session;
    }

    public void RemoveSessionUser(Session session, Action ownershipAcquired)
    {
      // A session not in the dictionary is disposed at once.
      if (!_sessionUsersDictionary.ContainsKey(session.PortName)) {
        session.Dispose();
        return;
      }

      var ownerCallbacks = _sessionUsersDictionary[session.PortName].Value;
      // A non-owner just leaves; List.Remove drops the first equal callback.
      if (!ownerCallbacks[0].Equals(ownershipAcquired)) {
        ownerCallbacks.Remove(ownershipAcquired);
        return;
      }

      ownerCallbacks.RemoveAt(0);
      if (ownerCallbacks.Count < 1) {
        _sessionUsersDictionary.Remove(session.PortName);
        session.Dispose();
      }
      else {
        // The next user in line becomes owner and is told so.
        ownerCallbacks[0]();
      }
    }

    private readonly Dictionary<string, KeyValuePair<Session, List<Action>>> _sessionUsersDictionary
      = new Dictionary<string, KeyValuePair<Session, List<Action>>>();
  }
}

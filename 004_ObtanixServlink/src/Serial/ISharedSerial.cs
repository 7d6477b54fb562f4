/*
 * Defines the WCF contract of a shared serial service and its duplex callback. A client opens a
 * serial or telephone session, sends request messages tagged with an exchange id, and may abort or
 * close them; the service answers only through the callback contract. SessionMode.Required ties
 * each client's calls and callbacks to one session channel, and Win32Exception is declared as a
 * known type so it can be serialized across the contract.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;

namespace Obtanix.Servlink.Serial {
  [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ISharedSerialCallback))]
  [ServiceKnownType(typeof(Win32Exception))]
  public interface ISharedSerial {
    /// <summary>
    /// One-way: the client sends and does not wait for any reply or fault.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    void HeartBeat();

    [OperationContract]
    void OpenSession(string portName, int[] baudRates);

    [OperationContract]
    void OpenTelephoneSession(string lineName, string telephoneNumber);

    [OperationContract]
    void CloseSession();

    [OperationContract]
    void ReconnectSession();
    
    /// <summary>
    /// ExchangeMessagesCompleted carries the same exchange id, which pairs a later reply with this
    /// request.
    /// </summary>
    [OperationContract]
    void ExchangeMessages(ushort exchangeId, byte[] requestMessage,
      float maxResponseSeconds, byte maxRetryCount, ushort priority);

    [OperationContract]
    void AbortMessageExchanges(ushort[] exchangeIds);
  }

  [ServiceContract]
  public interface ISharedSerialCallback {
    /// <summary>
    /// Every callback is one-way, so the service never blocks waiting on a client while reporting.
    /// </summary>
    [OperationContract(IsOneWay = true)]
    void Connected(bool isOwner, byte maxExchangeCount, ushort maxDeviceInByteCount, ushort maxDeviceOutByteCount);

    [OperationContract(IsOneWay = true)]
    void Reconnecting();

    [OperationContract(IsOneWay = true)]
    void ExchangeMessagesCompleted(ushort exchangeId, byte[] replyMessage, DateTime whenCompleted);

    [OperationContract(IsOneWay = true)]
    void DiagnosticEvent(DiagnosticEventEnum type, string message);

    [OperationContract(IsOneWay = true)]
    void BaudRateChanged(int baudRate);

    [OperationContract(IsOneWay = true)]
    void OwnershipAcquired();

    [OperationContract(IsOneWay = true)]
    void TelephoneCallStatusChanged(TelephoneCallStatus status);
  }

  public enum TelephoneCallStatus {
    Idle,
    Dialtone,
    Dialing,
    Proceeding,
    Ringback,
    Busy,
    Connected,
    Disconnected
  }
}

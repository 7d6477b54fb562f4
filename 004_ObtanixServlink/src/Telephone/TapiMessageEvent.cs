/*
 * Lists TAPI message ids, each numbered implicitly from zero in declaration order, so moving or
 * inserting a member changes the numbers that LINEMESSAGE's dwMessageID is read as.
 * TapiEventCallback is the shape of a handler taking a message and its three parameters, which
 * TapiCall.OnTapiEvent and TapiLine.OnTapiEvent both match.
 */
using System;

namespace Obtanix.Servlink.Telephone {
  internal enum TapiEvent : int {
    LINE_ADDRESSSTATE,
    LINE_CALLINFO,
    LINE_CALLSTATE,
    LINE_CLOSE,
    LINE_DEVSPECIFIC,
    LINE_DEVSPECIFICFEATURE,
    LINE_GATHERDIGITS,
    LINE_GENERATE,
    LINE_LINEDEVSTATE,
    LINE_MONITORDIGITS,
    LINE_MONITORMEDIA,
    LINE_MONITORTONE,
    LINE_REPLY,
    LINE_REQUEST,
    PHONE_BUTTON,
    PHONE_CLOSE,
    PHONE_DEVSPECIFIC,
    PHONE_REPLY,
    PHONE_STATE,
    LINE_CREATE,
    PHONE_CREATE,
    LINE_AGENTSPECIFIC,
    LINE_AGENTSTATUS,
    LINE_APPNEWCALL,
    LINE_PROXYREQUEST,
    LINE_REMOVE,
    PHONE_REMOVE,
    LINE_AGENTSESSIONSTATUS,
    LINE_QUEUESTATUS,
    LINE_AGENTSTATUSEX,
    LINE_GROUPSTATUS,
    LINE_PROXYSTATUS,
    LINE_APPNEWCALLHUB,
    LINE_CALLHUBCLOSE,
    LINE_DEVSPECIFICEX,
  };

  internal delegate void TapiEventCallback(TapiEvent dwMessage, IntPtr dwParam1, IntPtr dwParam2, IntPtr dwParam3);
}

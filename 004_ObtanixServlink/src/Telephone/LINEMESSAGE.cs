/*
 * One TAPI line message as the application receives it: device handle, message id, callback
 * instance and three parameters, laid out sequentially.
 */
using System;
using System.Runtime.InteropServices;

namespace Obtanix.Servlink.Telephone {
  [StructLayout(LayoutKind.Sequential)]
  internal struct LINEMESSAGE {
    internal int hDevice;
    internal TapiEvent dwMessageID;
    internal IntPtr dwCallbackInstance;
    internal IntPtr dwParam1;
    internal IntPtr dwParam2;
    internal IntPtr dwParam3;
  }
}

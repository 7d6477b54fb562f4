/*
 * Sequential layout matching TAPI's LINEINITIALIZEEXPARAMS: the size fields come first, then
 * options, event handle and completion key.
 */
using System;
using System.Runtime.InteropServices;

namespace Obtanix.Servlink.Telephone {
  [StructLayout(LayoutKind.Sequential)]
  internal struct LINEINITIALIZEEXPARAMS {
    internal int dwTotalSize;
    internal int dwNeededSize;
    internal int dwUsedSize;
    internal int dwOptions;
    internal IntPtr hEvent;
    internal int dwCompletionKey;
  }
}

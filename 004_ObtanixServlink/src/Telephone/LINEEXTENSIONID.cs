/*
 * Sequential layout matching TAPI's LINEEXTENSIONID, four integers identifying a provider
 * extension.
 */
using System.Runtime.InteropServices;

namespace Obtanix.Servlink.Telephone {
  [StructLayout(LayoutKind.Sequential)]
  internal struct LINEEXTENSIONID {
    internal int dwExtensionID0;
    internal int dwExtensionID1;
    internal int dwExtensionID2;
    internal int dwExtensionID3;
  }
}

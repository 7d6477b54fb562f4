/*
 * Sequential layout matching TAPI's LINEDIALPARAMS: dial pause, dial speed, digit duration and
 * dial-tone wait.
 */
using System.Runtime.InteropServices;

namespace Obtanix.Servlink.Telephone {
  [StructLayout(LayoutKind.Sequential)]
  internal struct LINEDIALPARAMS {
    internal int dwDialPause;
    internal int dwDialSpeed;
    internal int dwDigitDuration;
    internal int dwWaitForDialtone;
  }
}

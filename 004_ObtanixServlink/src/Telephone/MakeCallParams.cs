using System;
using System.Runtime.InteropServices;

namespace Obtanix.Servlink.Telephone {
  /// <summary>
  /// The parameters lineMakeCall gets as a LINECALLPARAMS: the voice bearer mode, the media mode
  /// the line was opened for, and dial parameters.
  /// </summary>
  public sealed class MakeCallParams {
    internal IntPtr ToLineCallParams(MediaModes mediaMode) {
      var native = Marshal.AllocHGlobal(LineCallParamsSize);
      Marshal.Copy(new byte[LineCallParamsSize], 0, native, LineCallParamsSize);
      Marshal.WriteInt32(native, 0, LineCallParamsSize);
      Marshal.WriteInt32(native, 4, (int)_bearerMode);
      Marshal.WriteInt32(native, 16, (int)mediaMode);
      Marshal.StructureToPtr(_dialParams, IntPtr.Add(native, 32), false);
      return native;
    }

    // LINECALLPARAMS (TAPI 3.0): dwTotalSize, dwBearerMode, dwMinRate, dwMaxRate, dwMediaMode and three
    // more DWORDs, DialParams at 32, then 33 DWORDs of flags, sizes and offsets left zero.
    const int LineCallParamsSize = 180;

    readonly BearerModes _bearerMode = BearerModes.Voice;
    // Zero members take the defaults of the line's device caps.
    readonly LINEDIALPARAMS _dialParams = new LINEDIALPARAMS();
  }
}

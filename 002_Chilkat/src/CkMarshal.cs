/*
 * Static helpers copy bytes and strings between managed arrays and unmanaged memory from
 * Marshal.AllocHGlobal, which callers release with Free. The instance members hold no state, and
 * disposing does nothing.
 */
namespace Chilkat {
	using System;
	using System.Runtime.InteropServices;
	using System.Security;


	public class CkMarshal: IDisposable {
		public CkMarshal() {
		}

		unsafe public static string AnsiToString(sbyte *x)
		{
			if (x == null)
			{
				return "";
			}
			return new String (x);
		}

		/// <summary>
		/// The length argument is both input and output: 0 means the whole array, and larger values
		/// are clamped. For a 10-byte array, 4 copies 4 bytes and 20 or 0 copies 10, while a null
		/// or empty array returns a null pointer with length 0.
		/// </summary>
		unsafe public static void * ManagedToUnmanaged(byte[] x, Int32 *length)
		{
			if (x == null)
			{
				*length = 0;
				return (void *)0;
			}
			Int32 szIn = x.Length;
			if (*length > szIn)
			{
				*length = szIn;
			}
			if (*length == 0)
			{
				szIn = x.Length;
				*length = szIn;
				if (szIn == 0) { return (void *)0; }
			}
			IntPtr pArray = Marshal.AllocHGlobal(*length);
			IntPtr p = pArray;
			Marshal.Copy(x, 0, pArray, *length);
			return p.ToPointer();
		}

		unsafe public static byte[] UnmanagedToManaged(byte *x, Int32 length)
		{
			// Both a zero length and a null pointer yield an empty array rather than null.
			if (length == 0)
			{
				return new byte[0];
			}
			if (x == null)
			{
				return new byte[0];
			}
			IntPtr pArray = new IntPtr(x);
			byte[] xBytes = new byte[length];
			Marshal.Copy(pArray, xBytes, 0, length);
			return xBytes;
		}


		unsafe public static void StringToX(string s, XString * x)
		{
			if (x == null)
			{
				return;
			}
			// Module1.cbv runs on x before s is checked, so null and empty strings still reach it.
			Module1.cbv(x);
			if (s == null) return;
			// cch counts UTF-16 code units, not bytes.
			Int32 cch = s.Length;
			if (cch == 0) return;
			IntPtr ptrName = Marshal.StringToHGlobalUni(s);
			byte *pUtf16 = (byte *)ptrName.ToPointer();
			Module1.jbh(x,((byte *)pUtf16),cch);
			Marshal.FreeHGlobal((IntPtr)pUtf16);
		}

		unsafe public static void Free(void *x)
		{
			if (x == null) return;
			Marshal.FreeHGlobal((IntPtr)x);
		}

		private void ReleaseResources() {
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				ReleaseResources();
			}
		}

		public void Dispose() {
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}
	}
}

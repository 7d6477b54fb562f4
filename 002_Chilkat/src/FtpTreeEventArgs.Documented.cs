using System;
using System.Runtime.InteropServices;

namespace Chilkat {
	/// <summary>
	/// Carries one tree-transfer item to a handler; the handler may set Skip, which starts false in
	/// both constructors and is read back after the event.
	/// </summary>
	public class FtpTreeEventArgs : EventArgs, IDisposable
	{
		private string m_path;
		private bool m_skip;
		private long m_numBytes;

		public unsafe FtpTreeEventArgs(sbyte* path, long numBytes) 
		{
			m_path = CkMarshal.Utf8ToString(path);
			m_numBytes = numBytes;
			m_skip = false;
		}

		/// <summary>
		/// Used where no size is known, so NumBytes reads 0 rather than a real size.
		/// </summary>
		public unsafe FtpTreeEventArgs(sbyte* path) 
		{
			m_path = CkMarshal.Utf8ToString(path);
			m_numBytes = 0;
			m_skip = false;
		}

		private void ReleaseResources() 
		{

		}

		/// <summary>The pathname of the file being transferred. This is the path of the file (on the remote server) relative to the local current working directory in effect when InitTree was called.</summary>
		public string Path {
			get { return m_path; }
		}

		/// <summary>For DownTree calls, this is the size of the file (in bytes) to be downloaded. For UpTree calls, this is the size of the file (in bytes) to be uploaded. It is not possible to know the final size when ending a directory.</summary>
		public long NumBytes {
			get { return m_numBytes; }
		}

		/// <summary>Set this argument to true to skip the file, directory, or symlink.</summary>
		public bool Skip {
			// U1 marshals the flag as a single byte, not a 4-byte Win32 BOOL.
			[return: MarshalAs(UnmanagedType.U1)]
			get { return m_skip; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { m_skip = value; }
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing)
			{
				ReleaseResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// No unmanaged state is held, so the finalizer call is suppressed after Dispose.
			GC.SuppressFinalize(this);
		}


	}
}

/*
 * Carries one tar entry's name, size and directory flag from native code to event handlers, which
 * may set Skip to ask that the entry be skipped. Dispose calls Cleanup only on explicit disposal.
 */
namespace Chilkat
{
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.CompilerServices;

public class NextTarFileEventArgs : EventArgs, IDisposable
    {
        private string m_fileName;
        private long m_fileSize;
        private Boolean m_isDirectory;
        private Boolean m_skip;
        public unsafe NextTarFileEventArgs(sbyte* fileName, long fileSize, [MarshalAs(UnmanagedType.U1)] Boolean bIsDirectory)
        {
            m_fileSize = fileSize;
            m_isDirectory = bIsDirectory;
            // Skip starts false, so the entry is kept unless a handler sets it to true.
            m_skip = false;

            // The native name is read as a UTF-8 string through CkMarshal.
            m_fileName = CkMarshal.Utf8ToString(fileName);
            return;
        }

		private void Cleanup()
		{

		}

		public  string FileName {
			get {
				return m_fileName;
			}
		}
		public  long FileSize {
			get {
				return m_fileSize;
			}
		}
		public  bool IsDirectory {
			[return : MarshalAs(UnmanagedType.U1)]
			get {
				return m_isDirectory;
			}
		}
		/// <summary>
		/// Skip is the only writable property, which is how a handler answers the event.
		/// </summary>
		public  bool Skip {
			[return : MarshalAs(UnmanagedType.U1)]
			get {
				return m_skip;
			}
			[param : MarshalAs(UnmanagedType.U1)]
			set {
				m_skip = value;
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// A true argument means an explicit Dispose call rather than finalization.
			if (A_0) {
				this.Cleanup();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
    }

}

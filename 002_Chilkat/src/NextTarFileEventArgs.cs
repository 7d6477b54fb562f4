namespace Chilkat {
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Diagnostics.CodeAnalysis;



	public class NextTarFileEventArgs : System.EventArgs, IDisposable
	{

		/// <summary>
		/// A read-only property that provides the file path of the entry.
		/// </summary>
		public string FileName {
			get {
				return m_fileName;
			}
		}
		/// <summary>
		/// A read-only property that provides the size of the file, in bytes.
		/// </summary>
		public long FileSize {
			get {
				return m_fileSize;
			}
		}
		/// <summary>
		/// A read-only property that returns true if the entry is a directory.
		/// </summary>
		public bool IsDirectory {
			
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return m_isDirectory;
			}
		}
		/// <summary>
		/// Indicate whether you want to skip the entry.
		/// </summary>
		public bool Skip {
			
			// U1 marshals the bool as a single byte rather than the default four-byte BOOL.
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return m_skip;
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set {
				m_skip = value;
			}
		}

		private string m_fileName;
		private long m_fileSize;
		private bool m_isDirectory;
		private bool m_skip;

		public unsafe NextTarFileEventArgs(sbyte *fileName, long fileSize, [MarshalAs(UnmanagedType.U1)] bool bIsDirectory) {
			m_fileSize = fileSize;
			m_isDirectory = bIsDirectory;
			// Defaults to false, so an entry is processed unless a handler sets Skip.
			m_skip = false;
			// fileName points to UTF-8 encoded bytes, decoded into a managed string here.
			m_fileName = CkMarshal.Utf8ToString(fileName);
		}

		void ReleaseResources() {
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// Resources are released only on an explicit Dispose call, not from finalization.
			if (disposing) {
				ReleaseResources();
			}
		}

		/// <summary>
		/// Call Dispose one time when you are finished referencing the class.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

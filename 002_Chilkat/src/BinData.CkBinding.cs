using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {

	/// <summary>
	/// Holds binary data.
	/// </summary>
	public class BinData : IDisposable {

		private Object m_lockImpl;
		private unsafe ClsBinData *m_impl;

		/// <summary>
		/// Constructs the class from an unmanaged C++ object.  This class will take ownership 
		/// of the unmanaged object when it is destructed (that is, it acts as a smart pointer).
		/// Intended for internal use..
		/// </summary>
		public unsafe BinData(void *impl)
		{
			// Adds a native reference on top of the caller's, so ownership is shared rather than
			// transferred.
			m_impl = (ClsBinData *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) {
				Module1.CkAddRef((RefCountedObject *)m_impl);
			}
			Module1.RuntimeVersion = 564;
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public unsafe BinData()
		{
			m_lockImpl = new Object();
			// When creation fails, the wrapper stays valid but NumBytes reads 0 and the success
			// flag reads false.
			m_impl = Module1.CkBinData_Create();
			if (m_impl != null) {
				Module1.CkAddRef((RefCountedObject *)m_impl);
			}
			Module1.RuntimeVersion = 564;
		}

		/// <summary>
		/// Intended for internal use..
		/// </summary>
		public unsafe void *getImpl()
		{
			return m_impl;
		}

		/// <summary>
		/// Indicate whether the method succeeded or failed on its last invocation.
		/// </summary>
		public unsafe bool LastMethodSuccess
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				return (bool)(Module1.CkBase_getLastMethodSuccess((ClsBase *)m_impl));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) {
					Module1.CkBase_putLastMethodSuccess((ClsBase *)m_impl,value);
				}
			}
		}

		/// <summary>
		/// The number of bytes of binary data.
		/// </summary>
		public unsafe int NumBytes
		{
			get {
				if (m_impl == null) { return default(int); }
				// Reads 0 for empty data as well as after Dispose, since m_impl is then null.
				return (int)(Module1.CkBinData_getNumBytes(m_impl));
			}
		}

		/// <summary>
		/// Needed so the empty catch below can also absorb access violations from native release
		/// code.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		// ------------------ Code for IDisposable -------------
		// Implement IDisposable. 
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{ 
			if (disposing) { 
				try {
					// The release result is ignored; the finally clears m_impl even when this
					// throws.
					Module1.CkBinData_Dispose(m_impl);
				} catch(Exception ) {
				} finally {
					m_impl = null;
				}
			} 
			else {
				try {
					// In non-explicit garbage collection, don't dispose of other C#
					// objects, since they will also be garbage -- possibly already collected.  
					Module1.CkBinData_Dispose(m_impl);
				}
				finally {
 				}
			}
		}
			
		/// <summary>
		/// Calls the destructor for a BinData object
		/// </summary>
		public void Dispose() {
			Dispose(true);
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}
	}

}

using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {

	/// <summary>
	/// A table of strings.
	/// </summary>
	public class StringTable : IDisposable {

		/// <summary>
		/// Not used by any member shown here; no locking is performed around m_impl.
		/// </summary>
		private Object m_lockImpl;
		private unsafe ClsStringTable *m_impl;

		/// <summary>
		/// Constructs the class from an unmanaged C++ object.  This class will take ownership 
		/// of the unmanaged object when it is destructed (that is, it acts as a smart pointer).
		/// Intended for internal use..
		/// </summary>
		public unsafe StringTable(void *impl)
		{
			// Takes an additional native reference instead of adopting the caller's one, so both
			// sides must release their own reference.
			m_impl = (ClsStringTable *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) {
				Module1.CkAddRef((RefCountedObject *)m_impl);
			}
			// This is a process-wide setting that every wrapper constructor rewrites with the same
			// value.
			Module1.RuntimeVersion = 564;
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public unsafe StringTable()
		{
			m_lockImpl = new Object();
			// A null result leaves an inert table whose Count is 0.
			m_impl = Module1.CkStringTable_Create();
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
		/// The number of strings in the StringTable.
		/// </summary>
		public unsafe int Count
		{
			get {
				if (m_impl == null) { return default(int); }
				// Returns 0 both for an empty table and for a disposed or null wrapper, so those
				// cases look the same.
				return (int)(Module1.CkStringTable_getCount(m_impl));
			}
		}

		/// <summary>
		/// Indicate whether the method succeeded or failed on its last invocation.
		/// </summary>
		public unsafe bool LastMethodSuccess
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				// Cast to the shared native base, which holds the last-success flag for every
				// wrapper type.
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
		/// Allows the catch in the disposing branch to intercept corrupted-state exceptions thrown
		/// during native release.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		// ------------------ Code for IDisposable -------------
		// Implement IDisposable. 
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{ 
			if (disposing) { 
				try {
					// Exceptions are discarded and the pointer is nulled regardless, so a later
					// Dispose passes null to the native call.
					Module1.CkStringTable_Dispose(m_impl);
				} catch(Exception ) {
				} finally {
					m_impl = null;
				}
			} 
			else {
				try {
					// In non-explicit garbage collection, don't dispose of other C#
					// objects, since they will also be garbage -- possibly already collected.  
					Module1.CkStringTable_Dispose(m_impl);
				}
				finally {
 				}
			}
		}
			
		/// <summary>
		/// Calls the destructor for a StringTable object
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

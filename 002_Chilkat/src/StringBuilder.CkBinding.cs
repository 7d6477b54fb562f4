using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {

	/// <summary>
	/// Wraps a native string builder and has the same reference-counted lifetime as the other
	/// wrappers.
	/// </summary>
	public class StringBuilder : IDisposable {

		private Object m_lockImpl;
		private unsafe ClsStringBuilder *m_impl;

		/// <summary>
		/// Constructs the class from an unmanaged C++ object.  This class will take ownership 
		/// of the unmanaged object when it is destructed (that is, it acts as a smart pointer).
		/// Intended for internal use..
		/// </summary>
		public unsafe StringBuilder(void *impl)
		{
			// The constructor increments the native reference count, so the caller must still drop
			// its own reference.
			m_impl = (ClsStringBuilder *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) {
				Module1.CkAddRef((RefCountedObject *)m_impl);
			}
			Module1.RuntimeVersion = 564;
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public unsafe StringBuilder()
		{
			m_lockImpl = new Object();
			// A null result gives an inert builder: Length and IntValue read 0, and flag
			// properties read false.
			m_impl = Module1.CkStringBuilder_Create();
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
		/// true if the StringBuilder contains emoji characters.
		/// </summary>
		public unsafe bool HasEmojis
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				// HasEmojis and IsBase64 are computed by the native object on each read, with no
				// value cached here.
				return (bool)(Module1.CkStringBuilder_getHasEmojis(m_impl));
			}
		}

		/// <summary>
		/// Read/write integer property.
		/// </summary>
		public unsafe int IntValue
		{
			get {
				if (m_impl == null) { return default(int); }
				return (int)(Module1.CkStringBuilder_getIntValue(m_impl));
			}
			set {
				if (m_impl != null) { 
					// Writes are silently dropped once the wrapper is disposed, with no exception.
					Module1.CkStringBuilder_putIntValue(m_impl,value);
				}
			}
		}

		/// <summary>
		/// true if the StringBuilder contains a valid Base64 sequence.
		/// </summary>
		public unsafe bool IsBase64
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				return (bool)(Module1.CkStringBuilder_getIsBase64(m_impl));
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
		/// Returns the length of the string.
		/// </summary>
		public unsafe int Length
		{
			get {
				if (m_impl == null) { return default(int); }
				// Returns 0 for an empty string and also after disposal, so callers cannot tell
				// the two apart.
				return (int)(Module1.CkStringBuilder_getLength(m_impl));
			}
		}

		/// <summary>
		/// Lets the catch intercept access violations from native disposal that would otherwise
		/// terminate the process.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		// ------------------ Code for IDisposable -------------
		// Implement IDisposable. 
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{ 
			if (disposing) { 
				try {
					// Every exception is swallowed, and the pointer is cleared in the finally
					// whatever the outcome.
					Module1.CkStringBuilder_Dispose(m_impl);
				} catch(Exception ) {
				} finally {
					m_impl = null;
				}
			} 
			else {
				try {
					// In non-explicit garbage collection, don't dispose of other C#
					// objects, since they will also be garbage -- possibly already collected.  
					Module1.CkStringBuilder_Dispose(m_impl);
				}
				finally {
 				}
			}
		}
			
		/// <summary>
		/// Calls the destructor for a StringBuilder object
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

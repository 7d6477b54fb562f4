using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {

	/// <summary>
	/// Functionality for generating or consuming JSON messages.
	/// </summary>
	public class JsonObject : IDisposable {

		/// <summary>
		/// Guards nothing in the code shown here; every member reads m_impl directly without taking
		/// this lock.
		/// </summary>
		private Object m_lockImpl;
		private unsafe ClsJsonObject *m_impl;

		/// <summary>
		/// Constructs the class from an unmanaged C++ object.  This class will take ownership 
		/// of the unmanaged object when it is destructed (that is, it acts as a smart pointer).
		/// Intended for internal use..
		/// </summary>
		public unsafe JsonObject(void *impl)
		{
			// The wrapper adds its own reference to the caller's native object, so the caller
			// keeps its reference and must still release it separately.
			m_impl = (ClsJsonObject *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) {
				// A null pointer is stored as is, and every property then falls back to its
				// default value instead of calling into the native library.
				Module1.CkAddRef((RefCountedObject *)m_impl);
			}
			// Every constructor sets this value process-wide on the shared module, so all four
			// wrapper types overwrite it with the same number.
			Module1.RuntimeVersion = 564;
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public unsafe JsonObject()
		{
			m_lockImpl = new Object();
			// If creation returns null, the object stays usable but inert: getters return false or
			// 0 and setters are ignored.
			m_impl = Module1.CkJsonObject_Create();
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
		/// When true, JSON is emitted in its most compact form. When false, JSON is emitted
		/// in indented format.
		/// </summary>
		public unsafe bool EmitCompact
		{
			// U1 marshals the bool as a single byte, matching the one-byte native bool returned by
			// the getter.
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				return (bool)(Module1.CkJsonObject_getEmitCompact(m_impl));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) { 
					Module1.CkJsonObject_putEmitCompact(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Determines whether line-endings of emitted JSON are CRLF.
		/// </summary>
		public unsafe bool EmitCrLf
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				return (bool)(Module1.CkJsonObject_getEmitCrLf(m_impl));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) { 
					Module1.CkJsonObject_putEmitCrLf(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Controls whether secrets handling is enabled.
		/// </summary>
		public unsafe bool EnableSecrets
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				// Secrets and success flags belong to the common native base, so the pointer is
				// cast to ClsBase; this assumes every ClsJsonObject starts with that base.
				return (bool)(Module1.CkBase_getEnableSecrets((ClsBase *)m_impl));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) { 
					Module1.CkBase_putEnableSecrets((ClsBase *)m_impl,value);
				}
			}
		}

		/// <summary>
		/// Read/write helper property -- holds a scratch integer value that can be used for any purpose.
		/// </summary>
		public unsafe int IntOptionOne
		{
			get {
				if (m_impl == null) { return default(int); }
				// The three scratch integers map to the native I, J and K slots in that order.
				return (int)(Module1.CkJsonObject_getI(m_impl));
			}
			set {
				if (m_impl != null) {
					Module1.CkJsonObject_putI(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Read/write helper property -- holds a scratch integer value that can be used for any purpose.
		/// </summary>
		public unsafe int IntOptionTwo
		{
			get {
				if (m_impl == null) { return default(int); }
				return (int)(Module1.CkJsonObject_getJ(m_impl));
			}
			set {
				if (m_impl != null) {
					Module1.CkJsonObject_putJ(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Read/write helper property -- holds a scratch integer value that can be used for any purpose.
		/// </summary>
		public unsafe int IntOptionThree
		{
			get {
				if (m_impl == null) { return default(int); }
				return (int)(Module1.CkJsonObject_getK(m_impl));
			}
			set {
				if (m_impl != null) {
					Module1.CkJsonObject_putK(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Indicates whether the last method call succeeded.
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
		/// Controls whether member names are converted to lower case.
		/// </summary>
		public unsafe bool LowerCaseNames
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				return (bool)(Module1.CkJsonObject_getLowerCaseNames(m_impl));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) { 
					Module1.CkJsonObject_putLowerCaseNames(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Returns the number of members in the JSON object.
		/// </summary>
		public unsafe int Size
		{
			get {
				if (m_impl == null) { return default(int); }
				// Returns 0 both for an empty JSON object and for a wrapper whose native pointer
				// is null or already disposed.
				return (int)(Module1.CkJsonObject_getSize(m_impl));
			}
		}

		/// <summary>
		/// When true, requires all JSON input data to be well-formed and strictly conform
		/// to the JSON spec.
		/// </summary>
		public unsafe bool Strict
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return default(bool); }
				return (bool)(Module1.CkJsonObject_getStrict(m_impl));
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) { 
					Module1.CkJsonObject_putStrict(m_impl,value);
				}
			}
		}

		/// <summary>
		/// This attribute lets the catch below see access violations raised inside native disposal,
		/// which the runtime otherwise would not deliver to managed code.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		// ------------------ Code for IDisposable -------------
		// Implement IDisposable. 
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{ 
			if (disposing) { 
				try {
					// Any exception thrown here is swallowed, and the finally always clears the
					// pointer, so a failed release still leaves the wrapper in its null state.
					Module1.CkJsonObject_Dispose(m_impl);
				} catch(Exception ) {
				} finally {
					m_impl = null;
				}
			} 
			else {
				// The pointer is not cleared on this path and nothing catches exceptions here.
				try {
					// In non-explicit garbage collection, don't dispose of other C#
					// objects, since they will also be garbage -- possibly already collected.  
					Module1.CkJsonObject_Dispose(m_impl);
				}
				finally {
 				}
			}
		}
			
		/// <summary>
		/// Calls the destructor for a JsonObject object
		/// </summary>
		public void Dispose() {
			// After this call m_impl is null and every property returns its default value.
			Dispose(true);
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}
	}

}

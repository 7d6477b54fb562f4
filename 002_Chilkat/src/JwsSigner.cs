using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {

	/// <summary>
	/// JSON Web Signatures
	/// </summary>
	public partial class JwsSigner : IDisposable
		{
		private object m_lockImpl;
		/// <summary>
		/// Reference-counted native pointer, handled the same way as in the other wrappers.
		/// </summary>
		private unsafe ClsJws *m_impl;

		/// <summary>
		/// Internal.
		/// </summary>
		public unsafe JwsSigner(void *impl)
			{
			// Null is allowed here, and AddRef is skipped for it.
			m_impl = (ClsJws *)impl;
			m_lockImpl = new object();
			if (m_impl != null)
				CkBase.AddRef((RefCountedObject *)m_impl);
			CkNative.ck_lastCreatedTag = 564;
			}
		// Default constructor
		/// <summary>
		/// The default constructor.
		/// </summary>
		public unsafe JwsSigner()
			{
			m_lockImpl = new object();
			// A null result leaves all properties at their defaults.
			m_impl = CkNative.ck_createJws();
			if (m_impl != null)
				CkBase.AddRef((RefCountedObject *)m_impl);
			CkNative.ck_lastCreatedTag = 564;
			}


		/// <summary>
		/// Internal.
		/// </summary>
		public unsafe void *getImpl()
			{
			// The pointer is returned without adding a reference.
			return m_impl;
			}


		/// <summary>
		/// Indicates if the method was successful or not.
		/// </summary>
		public unsafe bool LastMethodSuccess
		{
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get {
				    if (m_impl == null) { return false; }
            			    return CkNative.ck_LastMethodSuccess((ClsBase *)m_impl);
	            }

			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set {
				    if (m_impl != null)
						CkNative.ck_putLastMethodSuccess((ClsBase *)m_impl, value);
			}
		}


		/// <summary>
		/// Returns the number of signatures
		/// </summary>
		public unsafe int NumSignatures
		{
			get {
				    if (m_impl == null) { return 0; }
            			    // Returns 0 both with no native object and when there are no
            			    // signatures.
            			    return (int)CkNative.jws_getNumSignatures(m_impl);
	            }
		}


		/// <summary>
		/// Indicates whether compact serialization is preferred over JSON serialization.
		/// </summary>
		public unsafe bool PreferCompact
		{
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get {
				    if (m_impl == null) { return false; }
            			    // Reads false when there is no native object.
            			    return CkNative.jws_getPreferCompact(m_impl);
	            }

			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set {
				    // Setters do nothing when there is no native object.
				    if (m_impl != null)
						CkNative.jws_putPreferCompact(m_impl, value);
			}
		}


		/// <summary>
		/// Indicates whether flattened serialization is preferred over general serialization.
		/// </summary>
		public unsafe bool PreferFlattened
		{
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get {
				    if (m_impl == null) { return false; }
            			    return CkNative.jws_getPreferFlattened(m_impl);
	            }

			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set {
				    if (m_impl != null)
						CkNative.jws_putPreferFlattened(m_impl, value);
			}
		}


		/// <summary>
		/// Releases the native object.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// True from Dispose(), false from a finalizer.
			if (disposing) {
				OnDispose();
			}
			else {
				OnFinalize();
			}
		}


		/// <summary>
		/// Frees the native object.
		/// </summary>
		public void Dispose()
			{
			Dispose(true);
			// Finalization is skipped after an explicit dispose.
			GC.SuppressFinalize(this);
			}

		}



	}

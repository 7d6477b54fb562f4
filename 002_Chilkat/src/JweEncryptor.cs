using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {

	/// <summary>
	/// JSON Web Encryption.
	/// </summary>
	public partial class JweEncryptor : IDisposable
		{
		private object m_lockImpl;
		/// <summary>
		/// Same pointer lifetime rules as TaskRunner: AddRef in both constructors, release through
		/// the dispose path.
		/// </summary>
		private unsafe ClsJwe *m_impl;

		/// <summary>
		/// Internal.
		/// </summary>
		public unsafe JweEncryptor(void *impl)
			{
			// The pointer is caller-supplied and may be null. AddRef is skipped for null.
			m_impl = (ClsJwe *)impl;
			m_lockImpl = new object();
			if (m_impl != null)
				CkBase.AddRef((RefCountedObject *)m_impl);
			CkNative.ck_lastCreatedTag = 564;
			}
		// Default constructor
		/// <summary>
		/// The default constructor.
		/// </summary>
		public unsafe JweEncryptor()
			{
			m_lockImpl = new object();
			// A null result leaves every property at its default, with no exception raised.
			m_impl = CkNative.ck_createJwe();
			if (m_impl != null)
				CkBase.AddRef((RefCountedObject *)m_impl);
			CkNative.ck_lastCreatedTag = 564;
			}


		/// <summary>
		/// Internal.
		/// </summary>
		public unsafe void *getImpl()
			{
			// No reference is added, so the pointer is only valid while this wrapper lives.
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
		/// Returns the number of recipients that this JWE encrypts the content for
		/// </summary>
		public unsafe int NumRecipients
		{
			get {
				    if (m_impl == null) { return 0; }
            			    // Returns 0 both with no native object and when there are no
            			    // recipients.
            			    return (int)CkNative.jwe_getNumRecipients(m_impl);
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
            			    // Reads false when no native object exists, even if true was set
            			    // earlier.
            			    return CkNative.jwe_getPreferCompact(m_impl);
	            }

			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set {
				    // Silently ignored when there is no native object.
				    if (m_impl != null)
						CkNative.jwe_putPreferCompact(m_impl, value);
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
            			    // Reads false when no native object exists.
            			    return CkNative.jwe_getPreferFlattened(m_impl);
	            }

			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set {
				    if (m_impl != null)
						CkNative.jwe_putPreferFlattened(m_impl, value);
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

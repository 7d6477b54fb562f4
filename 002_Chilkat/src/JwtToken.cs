using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {

	/// <summary>
	/// JSON web token.
	/// </summary>
	public partial class JwtToken : IDisposable
		{
		private object m_lockImpl;
		/// <summary>
		/// Reference-counted native pointer, handled the same way as in the other wrappers.
		/// </summary>
		private unsafe ClsJwt *m_impl;

		/// <summary>
		/// Internal.
		/// </summary>
		public unsafe JwtToken(void *impl)
			{
			// Null is allowed here, and AddRef is skipped for it.
			m_impl = (ClsJwt *)impl;
			m_lockImpl = new object();
			if (m_impl != null)
				CkBase.AddRef((RefCountedObject *)m_impl);
			CkNative.ck_lastCreatedTag = 564;
			}
		// Default constructor
		/// <summary>
		/// The default constructor.
		/// </summary>
		public unsafe JwtToken()
			{
			m_lockImpl = new object();
			// A null result makes AutoCompact and LastMethodSuccess read false.
			m_impl = CkNative.ck_createJwt();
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
		/// Specifies whether automatic compact mode is enabled.
		/// </summary>
		public unsafe bool AutoCompact
		{
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get {
				    if (m_impl == null) { return false; }
            			    // Reads false when there is no native object.
            			    return CkNative.jwt_getAutoCompact(m_impl);
	            }

			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set {
				    if (m_impl != null)
						CkNative.jwt_putAutoCompact(m_impl, value);
			}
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

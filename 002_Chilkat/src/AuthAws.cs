/*
 * Wraps a native object created by Module1.ChilkatAuthAws_Create and reached through the m_impl
 * pointer, exposing its settings as properties that forward to Module1 calls. Each constructor
 * takes a reference on a non-null pointer with Module1.AddRef and then sets
 * Module1.WrapperInitState to 5. Every property checks for a null pointer first: reads return
 * false or 0 and writes are ignored, so a wrapper whose native create returned null still works
 * but does nothing. Explicit disposal goes to DisposeImpl and the finalizer-time path goes to
 * FinalizeImpl.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	public partial class AuthAws : IDisposable {
		private Object m_lockImpl;
		private unsafe ClsAuthAws *m_impl;

		/// <summary>
		/// Adopts an existing native pointer instead of creating one, and AddRef takes a reference
		/// for this wrapper on top of any the caller holds.
		/// </summary>
		public unsafe AuthAws(void *impl)
		{
			m_impl = (ClsAuthAws *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) {
				Module1.AddRef((RefCountedObject *)m_impl);
			}
			Module1.WrapperInitState = 5;
		}

		public unsafe void *getImpl()
		{
			return (void *)m_impl;
		}
		public unsafe AuthAws()
		{
			m_impl = null;
			m_lockImpl = new Object();
			m_impl = Module1.ChilkatAuthAws_Create();
			if (m_impl != null) {
				Module1.AddRef((RefCountedObject *)m_impl);
			}
			Module1.WrapperInitState = 5;
		}

		// ----------------------------------------------------------------
		// Properties
		// ----------------------------------------------------------------
		public unsafe bool EnableSecrets {
			[return: MarshalAs(UnmanagedType.U1)]	get
			{
				if (m_impl == null) { return false; }
				// EnableSecrets and LastMethodSuccess use the shared ClsBase functions, so the
				// pointer is cast to ClsBase; SignatureVersion uses calls specific to this class
				// instead.
				return Module1.ClsBase_GetEnableSecrets((ClsBase *)m_impl);
			}
			[param: MarshalAsAttribute(UnmanagedType.U1)]	set
			{
				if (m_impl == null) { return; }
				Module1.ClsBase_SetEnableSecrets((ClsBase *)m_impl,value);
			} 
		}

		public unsafe bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]	get
			{
				if (m_impl == null) { return false; }
				return Module1.ClsBase_GetLastMethodSuccess((ClsBase *)m_impl);
			}
			[param: MarshalAsAttribute(UnmanagedType.U1)]	set
			{
				if (m_impl == null) { return; }
				Module1.ClsBase_SetLastMethodSuccess((ClsBase *)m_impl,value);
			} 
		}

		public unsafe int SignatureVersion {
			get
			{
				if (m_impl == null) { return 0; }
				return Module1.ChilkatAuthAws_GetSignatureVersion(m_impl);
			}
			set
			{
				if (m_impl == null) { return; }
				Module1.ChilkatAuthAws_SetSignatureVersion(m_impl,value);
			} 
		}

		// ----------------------------------------------------------------
		// IDisposable
		// ----------------------------------------------------------------

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The public Dispose passes true; a false value selects the finalizer-time path.
			if (disposing) {
				// dispose-time logic...
				DisposeImpl();
			} else {
				// finalizer-time logic...
				FinalizeImpl();
			}
		}

		// The proper way to dispose/close an object is inside a using clause.
		public void Dispose()
		{
			Dispose(true);

			// Take yourself off of the Finalization queue
			// to prevent finalization code for this object
			// from executing a second time.
			System.GC.SuppressFinalize(this);
		}
	}
}

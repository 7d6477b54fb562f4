/*
 * Wraps a native object created by Module1.ChilkatAuthAzureSAS_Create, taking a reference on it
 * when constructed, and exposes LastMethodSuccess and a Clear method. Clear holds m_lockImpl for
 * its whole run. It skips the native call if the pointer is null or the object's magic field
 * differs from a fixed constant. Otherwise it sets inUseFlag to 0 for the duration of the call and
 * back to 1 afterwards. Explicit disposal goes to DisposeImpl and the finalizer-time path goes to
 * FinalizeImpl.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	public partial class AuthAzureSAS : IDisposable {
		/// <summary>
		/// Lock held by Clear, so calls made through this wrapper run the flag-and-call sequence
		/// one at a time.
		/// </summary>
		private Object m_lockImpl;
		private unsafe ClsAuthAzureSAS *m_impl;

		public unsafe AuthAzureSAS(void *impl)
		{
			m_impl = (ClsAuthAzureSAS *)impl;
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
		/// <summary>
		/// AddRef runs only when the native create call returns non-null; a null result turns the
		/// property and Clear into no-ops.
		/// </summary>
		public unsafe AuthAzureSAS()
		{
			m_impl = null;
			m_lockImpl = new Object();
			m_impl = Module1.ChilkatAuthAzureSAS_Create();
			if (m_impl != null) {
				Module1.AddRef((RefCountedObject *)m_impl);
			}
			Module1.WrapperInitState = 5;
		}

		// ----------------------------------------------------------------
		// Properties
		// ----------------------------------------------------------------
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

		// ----------------------------------------------------------------
		// Methods
		// ----------------------------------------------------------------

		public unsafe void Clear()
		{
			lock (m_lockImpl) {
				if (m_impl == null) {
					return;
				}
				// A mismatch here makes Clear return silently, with no native call and no change
				// to inUseFlag.
				if (m_impl->magic != -1726921558) {
					return;
				}
				m_impl->inUseFlag = 0;

				Module1.ChilkatAuthAzureSAS_Clear(m_impl);

				m_impl->inUseFlag = 1;
			}
		}

		// ----------------------------------------------------------------
		// IDisposable
		// ----------------------------------------------------------------

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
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

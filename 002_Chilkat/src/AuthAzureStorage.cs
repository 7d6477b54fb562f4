/*
 * Wraps a native object created by Module1.ChilkatAuthAzureStorage_Create, taking a reference on
 * it when constructed, and exposes LastMethodSuccess and a Noop method. Noop holds m_lockImpl
 * while it checks the pointer and the object's magic field against a fixed constant. If either
 * check fails it returns without a native call. Otherwise it brackets the native call by setting
 * inUseFlag to 0 before it and 1 after it. Explicit disposal goes to DisposeImpl and the
 * finalizer-time path goes to FinalizeImpl.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	public partial class AuthAzureStorage : IDisposable {
		/// <summary>
		/// Lock held by Noop, so calls made through this wrapper run the flag-and-call sequence one
		/// at a time.
		/// </summary>
		private Object m_lockImpl;
		private unsafe ClsAuthAzureStorage *m_impl;

		public unsafe AuthAzureStorage(void *impl)
		{
			m_impl = (ClsAuthAzureStorage *)impl;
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
		public unsafe AuthAzureStorage()
		{
			m_impl = null;
			m_lockImpl = new Object();
			m_impl = Module1.ChilkatAuthAzureStorage_Create();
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

		public unsafe void Noop()
		{
			lock (m_lockImpl) {
				if (m_impl == null) {
					return;
				}
				// With no matching magic value, Noop returns silently and leaves inUseFlag
				// untouched.
				if (m_impl->magic != -1726921558) {
					return;
				}
				// inUseFlag is 0 only while the native Noop runs; both writes happen inside the
				// lock.
				m_impl->inUseFlag = 0;

				Module1.ChilkatAuthAzureStorage_Noop(m_impl);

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

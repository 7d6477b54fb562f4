using System;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	/// <summary>The Chilkat AuthAzureStorage class.</summary>
	public partial class AuthAzureStorage : IDisposable {
		private object m_lockImpl;
		unsafe private ClsAuthAzureStorage *m_impl;
		/// <summary>NOTE: This constructor is for internal Chilkat use only.</summary>
		unsafe public AuthAzureStorage(void *impl)
		{
			// The adopted pointer gains a reference here, so releasing it later affects only this
			// wrapper's share.
			m_impl = (ClsAuthAzureStorage *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) Module1.CkInterlockedIncrement((RefCountedObject *)m_impl);
			Module1.glob_chilkatLangId = 564;
		}
		/// <summary>Constructor.</summary>
		unsafe public AuthAzureStorage() 
		{
			m_lockImpl = new Object();
			// Creation may yield null; members then behave as if unset rather than throwing.
			m_impl = Module1.ChilkatClsAuthAzureStorage_Create();
			if (m_impl != null) Module1.CkInterlockedIncrement((RefCountedObject *)m_impl);
			Module1.glob_chilkatLangId = 564;
		}
		/// <summary>For internal use only.</summary>
		unsafe public void *getImpl()
		{
			return (void *)m_impl;
		}
		/// <summary>
		/// Indicates if the last method called completed successfully.
		/// 
		/// </summary>
		unsafe public bool LastMethodSuccess {
			get {
				ClsAuthAzureStorage * impl = m_impl;
				if (impl == null) { return false; }
				return Module1.ChilkatClsBase_getLastMethodSuccess((ClsBase *)impl);
			}
			set {
				ClsAuthAzureStorage * impl = m_impl;
				if (impl != null) { Module1.ChilkatClsBase_putLastMethodSuccess((ClsBase *)impl, value); }
			}
		}
		/// <summary>
		/// Native cleanup may raise corrupted-state exceptions; this attribute lets them be handled
		/// here.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		unsafe protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				this.dispose();
			}
			else {
				this.finalizeImpl();
			}
		}
		/// <summary>Releases the native implementation.</summary>
		public void Dispose()
		{
			// Suppressing finalization after disposal keeps the native object from being released
			// twice.
			Dispose(true);
			// Take yourself off the Finalization queue 
			GC.SuppressFinalize(this);
		}
	}
}

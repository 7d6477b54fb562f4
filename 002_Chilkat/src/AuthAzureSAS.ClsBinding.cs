using System;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	/// <summary>The Chilkat AuthAzureSAS class (previously known as AzureSasUtil).</summary>
	public partial class AuthAzureSAS : IDisposable {
		private object m_lockImpl;
		unsafe private ClsAuthAzureSAS *m_impl;
		/// <summary>NOTE: This constructor is for internal Chilkat use only.</summary>
		unsafe public AuthAzureSAS(void *impl)
		{
			// Raises the shared native object's reference count so this wrapper holds its own
			// reference.
			m_impl = (ClsAuthAzureSAS *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) Module1.CkInterlockedIncrement((RefCountedObject *)m_impl);
			Module1.glob_chilkatLangId = 564;
		}
		/// <summary>Constructor.</summary>
		unsafe public AuthAzureSAS() 
		{
			m_lockImpl = new Object();
			// If creation returns null, properties return false and setters are ignored.
			m_impl = Module1.ChilkatClsAuthAzureSAS_Create();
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
				ClsAuthAzureSAS * impl = m_impl;
				if (impl == null) { return false; }
				return Module1.ChilkatClsBase_getLastMethodSuccess((ClsBase *)impl);
			}
			set {
				ClsAuthAzureSAS * impl = m_impl;
				if (impl != null) { Module1.ChilkatClsBase_putLastMethodSuccess((ClsBase *)impl, value); }
			}
		}
		/// <summary>
		/// Allows corrupted-state exceptions from native cleanup to reach managed handling.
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
			// After explicit disposal the finalizer is suppressed so the native object is not
			// released a second time.
			Dispose(true);
			// Take yourself off the Finalization queue 
			GC.SuppressFinalize(this);
		}
	}
}

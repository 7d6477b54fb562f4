using System;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	/// <summary>The Chilkat AuthAws class (previously known as AwsUtil).</summary>
	public partial class AuthAws : IDisposable {
		private object m_lockImpl;
		unsafe private ClsAuthAws *m_impl;
		/// <summary>NOTE: This constructor is for internal Chilkat use only.</summary>
		unsafe public AuthAws(void *impl)
		{
			// The adopted native object is shared with another owner, so its reference count is
			// raised here; without it, the other owner's release could free it while this wrapper
			// still holds it.
			m_impl = (ClsAuthAws *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) Module1.CkInterlockedIncrement((RefCountedObject *)m_impl);
			Module1.glob_chilkatLangId = 564;
		}
		/// <summary>Constructor.</summary>
		unsafe public AuthAws() 
		{
			m_lockImpl = new Object();
			// A null result from creation is tolerated: every property then falls back to its
			// default (false or 0) and setters do nothing.
			m_impl = Module1.ChilkatClsAuthAws_Create();
			if (m_impl != null) Module1.CkInterlockedIncrement((RefCountedObject *)m_impl);
			Module1.glob_chilkatLangId = 564;
		}
		/// <summary>For internal use only.</summary>
		unsafe public void *getImpl()
		{
			return (void *)m_impl;
		}
		/// <summary>
		/// Set to true to enable use of hidden secrets. For most applications, this is not something that should ever be set.
		/// 
		/// </summary>
		unsafe public bool EnableSecrets {
			get {
				// The field is read once into a local so the null check and the native call use
				// the same pointer even if it is replaced concurrently.
				ClsAuthAws * impl = m_impl;
				if (impl == null) { return false; }
				return Module1.ChilkatClsBase_getEnableSecrets((ClsBase *)impl);
			}
			set {
				ClsAuthAws * impl = m_impl;
				if (impl != null) { Module1.ChilkatClsBase_putEnableSecrets((ClsBase *)impl, value); }
			}
		}
		/// <summary>
		/// Indicates if the last method called completed successfully.
		/// 
		/// </summary>
		unsafe public bool LastMethodSuccess {
			get {
				ClsAuthAws * impl = m_impl;
				if (impl == null) { return false; }
				return Module1.ChilkatClsBase_getLastMethodSuccess((ClsBase *)impl);
			}
			set {
				ClsAuthAws * impl = m_impl;
				if (impl != null) { Module1.ChilkatClsBase_putLastMethodSuccess((ClsBase *)impl, value); }
			}
		}
		/// <summary>
		/// The AWS signature version.
		/// </summary>
		unsafe public int SignatureVersion {
			get {
				ClsAuthAws* impl = m_impl;
				return impl == null ? 0 : Module1.ChilkatClsAuthAws_getSignatureVersion(impl);
			}
			set {
				ClsAuthAws* impl = m_impl;
				if (impl != null) { Module1.ChilkatClsAuthAws_putSignatureVersion(impl, value); }
			}
		}
		/// <summary>
		/// Lets the native release path run even when cleanup raises a corrupted-state exception,
		/// which the runtime would otherwise not deliver to managed handlers.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		unsafe protected virtual void Dispose(bool disposing)
		{
			if (disposing) {
				this.dispose();
			}
			else {
				// The finalizer path uses a separate release routine from explicit disposal.
				this.finalizeImpl();
			}
		}
		/// <summary>Releases the native implementation.</summary>
		public void Dispose()
		{
			Dispose(true);
			// Take yourself off the Finalization queue 
			GC.SuppressFinalize(this);
		}
	}
}

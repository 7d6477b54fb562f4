/*
 * Exposes PKCS#11 operations (initialize, open and close a session, log out, find certificates,
 * destroy an object, finalize) by forwarding each call to a native object held through a pointer.
 * Every method that returns bool first takes a per-instance lock. It returns false if the pointer
 * is null or a guard field does not hold a fixed value. Otherwise it clears the native success
 * flag, calls the matching Module1 function, and stores the result in that flag. The
 * LastMethodSuccess and NumCerts properties read the native object without taking the lock.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {
	public partial class Pkcs11 : IDisposable {
		/// <summary>
		/// Lock shared by every bool-returning method, so calls on one instance run one at a time.
		/// </summary>
		System.Object m_lockImpl;
		/// <summary>
		/// Native object behind every member; while it is null, methods return false, NumCerts
		/// returns 0 and the LastMethodSuccess setter does nothing.
		/// </summary>
		unsafe ClsPkcs11* m_impl;
		/// <summary>
		/// Wraps an existing native pointer; a null pointer is accepted and leaves the instance
		/// inert, while a non-null one is passed to Module1.axt as a RefCountedObject.
		/// </summary>
		public unsafe Pkcs11(void* impl)
		{
			m_impl = (ClsPkcs11*)impl;
			m_lockImpl = new System.Object();
			if (m_impl != null) {
				Module1.axt((RefCountedObject*)m_impl);
			}
			Module1.we = 5;
		}
		public unsafe Pkcs11()
		{
			m_lockImpl = new System.Object();
			// The result may be null, which the next check allows for.
			ClsPkcs11* tmp = Module1.gam();
			m_impl = tmp;
			if (m_impl != null) {
				Module1.axt((RefCountedObject*)m_impl);
			}
			Module1.we = 5;
		}
		public unsafe void* getImpl()
		{
			return (void*)m_impl;
		}
		public unsafe bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// A missing native object reads as failure.
				if (m_impl == null) {
					return false;
				}
				return Module1.awp((ClsBase*)m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
				set {
				if (m_impl != null) {
					Module1.awo((ClsBase*)m_impl, value);
				}
			}
		}
		public unsafe int NumCerts
		{
			get {
				if (m_impl == null) {
					return 0;
				}
				// Returns 0 both when no certificates are counted and when there is no native
				// object, so 0 alone does not tell these apart.
				return Module1.gal(m_impl);
			}
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool CloseSession()
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			// Unless this field equals the fixed value, the method returns false without calling
			// native code and leaves m_LastMethodSuccess unchanged from the previous call.
			if (m_impl->in_cls_base_deleted != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			// Cleared first and then overwritten with the call's result, so LastMethodSuccess
			// afterwards reports this call only.
			m_impl->m_LastMethodSuccess = false;
			bool retVal = Module1.gag(m_impl);
			m_impl->m_LastMethodSuccess = retVal;
			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DestroyObject(uint hObject)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			if (m_impl->in_cls_base_deleted != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			m_impl->m_LastMethodSuccess = false;
			bool retVal = Module1.gae(m_impl, hObject);
			m_impl->m_LastMethodSuccess = retVal;
			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FinalizePkcs11()
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			if (m_impl->in_cls_base_deleted != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			m_impl->m_LastMethodSuccess = false;
			bool retVal = Module1.gab(m_impl);
			m_impl->m_LastMethodSuccess = retVal;
			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool FindAllCerts()
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			if (m_impl->in_cls_base_deleted != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			m_impl->m_LastMethodSuccess = false;
			bool retVal = Module1.gaa(m_impl);
			m_impl->m_LastMethodSuccess = retVal;
			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Initialize()
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			if (m_impl->in_cls_base_deleted != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			m_impl->m_LastMethodSuccess = false;
			bool retVal = Module1.fzq(m_impl);
			m_impl->m_LastMethodSuccess = retVal;
			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Logout()
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			if (m_impl->in_cls_base_deleted != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			m_impl->m_LastMethodSuccess = false;
			bool retVal = Module1.fzm(m_impl);
			m_impl->m_LastMethodSuccess = retVal;
			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool OpenSession(int slotId, [MarshalAs(UnmanagedType.U1)] bool readWrite)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			if (m_impl->in_cls_base_deleted != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			m_impl->m_LastMethodSuccess = false;
			// slotId and readWrite go to Module1.fzl unchanged; no range check is made here.
			bool retVal = Module1.fzl(m_impl, slotId, readWrite);
			m_impl->m_LastMethodSuccess = retVal;
			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}
		[HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Dispose() passes true and takes the izo path; any other caller passing false takes
			// izp.
			if (disposing) {
				izo();
			} else {
				izp();
			}
		}
		public void Dispose()
		{
			Dispose(true);
			// Tells the runtime not to run a finalizer for this instance once it has been disposed
			// explicitly.
			System.GC.SuppressFinalize(this);
		}
	}
}

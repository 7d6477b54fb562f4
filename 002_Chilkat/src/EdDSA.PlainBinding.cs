using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {
	/// <summary>
	/// CLASS: EdDSA (Implements the EdDsaHandle class)
	/// </summary>
	public partial class EdDSA : IDisposable
	{
		private Object m_lockImpl;
		unsafe private Chilkat.EdDsaHandle *m_impl;
		unsafe public void *getImpl() {
			return m_impl;
		}
		/// <summary>
		/// Adds its own reference to the passed native object, leaving the caller's reference
		/// untouched.
		/// </summary>
		unsafe public EdDSA(void* impl)
		{
			m_impl = (Chilkat.EdDsaHandle *)impl;
			m_lockImpl = new Object();

			if (m_impl != null) {
				Chilkat.Module1.IncRefCount((Chilkat.RefCountedObject *)m_impl);
			}

			Chilkat.Module1.ObjectStamp = 564;

		}
		unsafe public EdDSA()
		{
			m_lockImpl = new Object();
			
			m_impl = Chilkat.Module1.CreateEdDsa();

			// Only a non-null native object is reference-counted; a null one leaves the wrapper
			// inert.
			if (m_impl != null) {
				Chilkat.Module1.IncRefCount((Chilkat.RefCountedObject *)m_impl);
			}
			Chilkat.Module1.ObjectStamp = 564;

		}

		///////////////////////////////////////////////////////////////////////
		// Chilkat properties ...

		// ----------------------
		// BEGIN PROPERTY: LastMethodSuccess

		/// <summary>
		/// This property is automatically set to false each time a method is called. It is set to true if the method completes successfully.
		/// </summary>
		unsafe public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// Reads false when no native object exists, the same as a failed call.
				if (m_impl == null) {
					return false;
				}
				
				return Chilkat.Module1.GetLastMethodSuccess((Chilkat.ClsBase *)m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) {
				Chilkat.Module1.SetLastMethodSuccess((Chilkat.ClsBase *)m_impl, value);
				}
			}
		}
		// END PROPERTY: LastMethodSuccess

		/// <summary>
		/// When called with fullDisposal equal to false, this allows the C# garbage collector to potentially destroy the Chilkat C# peer object, and thus releases it from memory.
		/// It has no purpose other than that.
		/// </summary>
		/// <param name="fullDisposal"/>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([param: MarshalAs(UnmanagedType.U1)] bool fullDisposal)
		{
			// true releases the native reference now; false is the finalizer path.
			if (fullDisposal) {
				ClsDispose();
			}
			else {
				ClsFinalize();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Prevents the finalizer from releasing the reference a second time.
			GC.SuppressFinalize(this);
		}

	}
}

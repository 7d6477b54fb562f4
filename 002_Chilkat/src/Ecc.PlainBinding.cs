using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {
	/// <summary>
	/// CLASS: Ecc (Implements the EccHandle class)
	/// </summary>
	public partial class Ecc : IDisposable
	{
		private Object m_lockImpl;
		unsafe private Chilkat.EccHandle *m_impl;
		unsafe public void *getImpl() {
			return m_impl;
		}
		/// <summary>
		/// Adds its own reference to the passed native object, leaving the caller's reference
		/// untouched.
		/// </summary>
		unsafe public Ecc(void* impl)
		{
			m_impl = (Chilkat.EccHandle *)impl;
			m_lockImpl = new Object();

			if (m_impl != null) {
				Chilkat.Module1.IncRefCount((Chilkat.RefCountedObject *)m_impl);
			}

			Chilkat.Module1.ObjectStamp = 564;

		}
		unsafe public Ecc()
		{
			// The lock object is created before the native object, unlike in Dns; neither step
			// depends on the other.
			m_lockImpl = new Object();
			
			m_impl = Chilkat.Module1.CreateEcc();

			if (m_impl != null) {
				Chilkat.Module1.IncRefCount((Chilkat.RefCountedObject *)m_impl);
			}
			// The same stamp value is written by every wrapper constructor.
			Chilkat.Module1.ObjectStamp = 564;

		}

		///////////////////////////////////////////////////////////////////////
		// Chilkat properties ...

		// ----------------------
		// BEGIN PROPERTY: AsnFormat

		/// <summary>
		/// Determines if keys will be ASN-encoded.
		/// </summary>
		unsafe public bool AsnFormat {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				// A null native object makes every getter return false or 0 and every setter do
				// nothing.
				if (m_impl == null) {
					return false;
				}
				
				return Chilkat.Module1.GetEccAsnFormat(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) {
				Chilkat.Module1.SetEccAsnFormat(m_impl, value);
				}
			}
		}
		// END PROPERTY: AsnFormat

		// ----------------------
		// BEGIN PROPERTY: LastMethodSuccess

		/// <summary>
		/// This property is automatically set to false each time a method is called. It is set to true if the method completes successfully.
		/// </summary>
		unsafe public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) {
					return false;
				}
				
				// Cast to the shared base type because success state lives in the common native
				// base.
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

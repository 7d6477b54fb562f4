/*
 * Wraps a pointer to a native ClsPkcs11 object and forwards property reads and writes to Module1
 * calls on that pointer. Both constructors store the pointer, pass it to Module1.bit when it is
 * non-null, and set Module1.ahx to 564. Every accessor treats a null pointer as empty and returns
 * false or 0. Dispose(true) routes to jgv, and a false argument routes to jgw.
 */
namespace Chilkat {

using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;


public unsafe partial class Pkcs11 : IDisposable {
	public unsafe Pkcs11(void* impl) {
		m_impl = (ClsPkcs11*)impl;
		m_lockImpl = new object();
		ClsPkcs11 *nativeImpl = m_impl;
		// Module1.bit is called only for a non-null pointer, so wrapping null is allowed and
		// leaves the instance inert.
		if (nativeImpl != null) { Module1.bit((RefCountedObject*)nativeImpl); }
		Module1.ahx = 564;
	}

	public unsafe Pkcs11() {
		m_lockImpl = new object();
		ClsPkcs11 *nativeImpl = Module1.ghh();
		m_impl = nativeImpl;
		if (nativeImpl != null) { Module1.bit((RefCountedObject*)nativeImpl); }
		Module1.ahx = 564;
	}

	public unsafe void* getImpl() {
		return (void*)m_impl;
	}

	private Object m_lockImpl;

	private unsafe ClsPkcs11 *m_impl;

	public unsafe bool LastMethodSuccess {
		[return: MarshalAs(UnmanagedType.U1)]
		get {
			ClsPkcs11 *nativeImpl = m_impl;
			return (nativeImpl == null) ? false : Module1.bht((ClsBase*)nativeImpl);
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set {
			ClsPkcs11 *nativeImpl = m_impl;
			// With no native object, the assigned value is silently dropped.
			if (nativeImpl != null) { Module1.bhs((ClsBase*)nativeImpl, value); }
		}
	}
	public unsafe Int32 NumCerts {
		get {
			ClsPkcs11 *nativeImpl = m_impl;
			return (nativeImpl == null) ? 0 : Module1.ghg(nativeImpl);
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Dispose() passes true, so the public path always reaches jgv.
		if (disposing) {
			jgv();
		}
		else {
			jgw();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

}

/*
 * Wraps a native elliptic-curve object held through the m_impl pointer and forwards property
 * access to Module1 functions. Both constructors add a reference to the native object when the
 * pointer is non-null, so this wrapper shares that object with whoever supplied it. While the
 * pointer is null, the getters return false and the setters do nothing. Dispose(true) goes to
 * DisposeManaged, and any other call goes to DisposeUnmanaged.
 */
namespace Chilkat {
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
    public partial class Ecc : IDisposable {
        private Object m_lockImpl;
        private unsafe ClsEcc* m_impl;
        /// <summary>
        /// Adopts a native object that already exists by casting the given pointer without any
        /// check; a null pointer gives a wrapper whose properties fall back to their defaults.
        /// </summary>
        public unsafe Ecc(void *impl)
        {
            m_impl = (ClsEcc*)impl;
            m_lockImpl = new Object();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            // Each construction writes this shared Module1 value again, so every wrapper created
            // sets it to the same number.
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        public unsafe Ecc()
        {
            m_lockImpl = new Object();
            m_impl = Module1.ChilkatEcc_Create();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        public unsafe void *getImpl()
        {
            return (void *)m_impl;
        }
        public unsafe Boolean AsnFormat
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { if (m_impl == null) { return false; } return Module1.ChilkatEcc_getAsnFormat(m_impl); }
            [param:MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) { Module1.ChilkatEcc_putAsnFormat(m_impl, value); } }
        }
        public unsafe Boolean LastMethodSuccess
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { if (m_impl == null) { return false; } return Module1.ChilkatBase_getLastMethodSuccess((ClsBase*)m_impl); }
            [param:MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) { Module1.ChilkatBase_putLastMethodSuccess((ClsBase*)m_impl, value); } }
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // The flag picks the path: an explicit Dispose passes true, and any other caller
            // passing false reaches DisposeUnmanaged only.
            if (disposing) {
                DisposeManaged();
            } else {
                DisposeUnmanaged();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Once disposal is explicit, SuppressFinalize stops the garbage collector from running
            // any finalizer for this instance.
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Wraps a native EdDSA object through the m_impl pointer and reference-counts it on construction
 * whenever the pointer is non-null. LastMethodSuccess reads and writes the native base object's
 * flag and returns false when no object is attached. Dispose(true) goes to DisposeManaged and then
 * suppresses finalization.
 */
namespace Chilkat {
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
    public partial class EdDSA : IDisposable {
        private Object m_lockImpl;
        private unsafe ClsEdDSA* m_impl;
        public unsafe EdDSA(void *impl)
        {
            m_impl = (ClsEdDSA*)impl;
            m_lockImpl = new Object();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        /// <summary>
        /// Creates a new native object through Module1; if creation returns null, no reference is
        /// added and the members return their defaults.
        /// </summary>
        public unsafe EdDSA()
        {
            m_lockImpl = new Object();
            m_impl = Module1.ChilkatEdDSA_Create();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        public unsafe void *getImpl()
        {
            return (void *)m_impl;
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
            // True comes from the public Dispose and leads to DisposeManaged; false leads to
            // DisposeUnmanaged instead.
            if (disposing) {
                DisposeManaged();
            } else {
                DisposeUnmanaged();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

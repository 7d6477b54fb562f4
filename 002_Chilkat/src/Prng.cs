/*
 * Wraps a native pseudo-random generator and exposes RandomInt, which forwards the low and high
 * bounds to Module1 under a per-instance lock. The constructors add a reference to the native
 * object whenever the pointer is non-null. RandomInt returns -1 without calling native code when
 * no object is attached or when the native m_magic field does not hold the expected value.
 * LastMethodSuccess reads and writes the native base object's flag.
 */
namespace Chilkat {
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime.ExceptionServices;
    public partial class Prng : IDisposable {
        private Object m_lockImpl;
        private unsafe ClsPrng* m_impl;
        public unsafe Prng(void *impl)
        {
            m_impl = (ClsPrng*)impl;
            m_lockImpl = new Object();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        public unsafe Prng()
        {
            m_lockImpl = new Object();
            m_impl = Module1.ChilkatPrng_Create();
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
        /// <summary>
        /// The early returns with -1 do not touch LastMethodSuccess, so after such a return that
        /// flag still shows the previous call's outcome.
        /// </summary>
        public unsafe int RandomInt(int low, int high)
        {
            // Taking the lock means that concurrent calls on one instance reach the native
            // generator one at a time.
            Monitor.Enter(m_lockImpl);
            if (m_impl == null) {
                Monitor.Exit(m_lockImpl);
                return -1;
            }
            // Native code is called only when m_magic equals this expected value; on any other
            // value, the method returns -1.
            if (m_impl->m_magic != unchecked((int)0x991144AA)) {
                Monitor.Exit(m_lockImpl);
                return -1;
            }
            m_impl->m_lastMethodSuccess = false;
            m_impl->m_lastMethodSuccess = true;
            // The low and high bounds are passed to the native function exactly as given, without
            // any check here of their order or range.
            int retVal = Module1.ChilkatPrng_RandomInt(m_impl, low, high);
            Monitor.Exit(m_lockImpl);
            return retVal;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // An explicit Dispose passes true and leads to DisposeManaged; false leads to
            // DisposeUnmanaged.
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

/*
 * Wraps a native EDI document and gives access to its I, J and K values, its child count and its
 * navigation calls through Module1. Each method takes m_lockImpl, so calls on one instance run one
 * at a time. Each method also returns a default without calling native code when the pointer is
 * null or the native m_magic field does not hold the expected value. Before the native call, each
 * method clears the native m_lastMethodSuccess field and sets it again afterwards, so
 * LastMethodSuccess reflects the most recent method. Both constructors add a reference to a
 * non-null native object.
 */
namespace Chilkat {
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Runtime.ExceptionServices;
    public partial class EdiDoc : IDisposable {
        private Object m_lockImpl;
        private unsafe ClsEdiDoc* m_impl;
        /// <summary>
        /// Adopts an existing native pointer and adds a reference only if that pointer is non-null.
        /// </summary>
        public unsafe EdiDoc(void *impl)
        {
            m_impl = (ClsEdiDoc*)impl;
            m_lockImpl = new Object();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        public unsafe EdiDoc()
        {
            m_lockImpl = new Object();
            m_impl = Module1.ChilkatEdiDoc_Create();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        public unsafe void *getImpl()
        {
            return (void *)m_impl;
        }
        /// <summary>
        /// While no native object is attached, the getter gives 0 and the setter is silently
        /// ignored; J and K follow the same rule.
        /// </summary>
        public unsafe Int32 I
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiDoc_getI(m_impl); }
            set { if (m_impl != null) { Module1.ChilkatEdiDoc_putI(m_impl, value); } }
        }
        public unsafe Int32 J
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiDoc_getJ(m_impl); }
            set { if (m_impl != null) { Module1.ChilkatEdiDoc_putJ(m_impl, value); } }
        }
        public unsafe Int32 K
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiDoc_getK(m_impl); }
            set { if (m_impl != null) { Module1.ChilkatEdiDoc_putK(m_impl, value); } }
        }
        public unsafe Boolean LastMethodSuccess
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { if (m_impl == null) { return false; } return Module1.ChilkatBase_getLastMethodSuccess((ClsBase*)m_impl); }
            [param:MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) { Module1.ChilkatBase_putLastMethodSuccess((ClsBase*)m_impl, value); } }
        }
        /// <summary>
        /// Read-only, with no setter, and it gives 0 when no native object is attached.
        /// </summary>
        public unsafe Int32 NumChildren
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiDoc_getNumChildren(m_impl); }
        }
        public unsafe void ClearDefinitions()
        {
            // Each early return below calls Monitor.Exit before leaving, so that every Enter is
            // paired and other threads are not blocked on this instance.
            Monitor.Enter(m_lockImpl);
            if (m_impl == null) {
                Monitor.Exit(m_lockImpl);
                return ;
            }
            // The native call is skipped unless m_magic equals this expected value, and the method
            // returns without changing the success flag.
            if (m_impl->m_magic != unchecked((int)0x991144AA)) {
                Monitor.Exit(m_lockImpl);
                return ;
            }
            // The flag is cleared before the call, so if the native call does not return normally,
            // LastMethodSuccess reads false.
            m_impl->m_lastMethodSuccess = false;
            Module1.ChilkatEdiDoc_ClearDefinitions(m_impl);
            // The native call returns nothing, so success is recorded as soon as it comes back.
            m_impl->m_lastMethodSuccess = true;
            Monitor.Exit(m_lockImpl);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe Boolean GetParent2()
        {
            Monitor.Enter(m_lockImpl);
            if (m_impl == null) {
                Monitor.Exit(m_lockImpl);
                return false;
            }
            if (m_impl->m_magic != unchecked((int)0x991144AA)) {
                Monitor.Exit(m_lockImpl);
                return false;
            }
            m_impl->m_lastMethodSuccess = false;
            // The flag is set to match retVal, so after a false result LastMethodSuccess also
            // reads false; GetRoot2 follows the same pattern.
            bool retVal = Module1.ChilkatEdiDoc_GetParent2(m_impl);
            m_impl->m_lastMethodSuccess = retVal;
            Monitor.Exit(m_lockImpl);
            return retVal;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe Boolean GetRoot2()
        {
            Monitor.Enter(m_lockImpl);
            if (m_impl == null) {
                Monitor.Exit(m_lockImpl);
                return false;
            }
            if (m_impl->m_magic != unchecked((int)0x991144AA)) {
                Monitor.Exit(m_lockImpl);
                return false;
            }
            m_impl->m_lastMethodSuccess = false;
            bool retVal = Module1.ChilkatEdiDoc_GetRoot2(m_impl);
            m_impl->m_lastMethodSuccess = retVal;
            Monitor.Exit(m_lockImpl);
            return retVal;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe Boolean NextTransaction2()
        {
            Monitor.Enter(m_lockImpl);
            if (m_impl == null) {
                Monitor.Exit(m_lockImpl);
                return false;
            }
            if (m_impl->m_magic != unchecked((int)0x991144AA)) {
                Monitor.Exit(m_lockImpl);
                return false;
            }
            m_impl->m_lastMethodSuccess = false;
            bool retVal = Module1.ChilkatEdiDoc_NextTransaction2(m_impl);
            // Here the flag is set to true whatever retVal holds, so callers must look at the
            // return value, not LastMethodSuccess, to see whether the call succeeded.
            m_impl->m_lastMethodSuccess = true;
            Monitor.Exit(m_lockImpl);
            return retVal;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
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

/*
 * Wraps a native EDI segment through m_impl and exposes the I, J and K values, the element count
 * and the last-call success flag as properties that forward to Module1. Both constructors add a
 * reference to a non-null native object. Every getter gives 0 or false when no native object is
 * attached, and every setter does nothing in that case. Unlike EdiDoc, these property accessors
 * take no lock and do not check m_magic. Dispose routes to DisposeManaged or DisposeUnmanaged
 * depending on its flag.
 */
namespace Chilkat {
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
    public partial class EdiSegment : IDisposable {
        private Object m_lockImpl;
        private unsafe ClsEdiSegment* m_impl;
        public unsafe EdiSegment(void *impl)
        {
            m_impl = (ClsEdiSegment*)impl;
            m_lockImpl = new Object();
            if (m_impl != null) {
                Module1.ChilkatObjectAddRef((RefCountedObject*)m_impl);
            }
            Module1.ChilkatPlatformSdkVersion = 5;
        }
        public unsafe EdiSegment()
        {
            m_lockImpl = new Object();
            // If the create call returns null, no reference is added, and from then on the getters
            // give 0 or false and the setters do nothing.
            m_impl = Module1.ChilkatEdiSegment_Create();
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
        /// Gives 0 while no native object is attached and ignores writes in that case; J and K
        /// behave the same way.
        /// </summary>
        public unsafe Int32 I
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiSegment_getI(m_impl); }
            set { if (m_impl != null) { Module1.ChilkatEdiSegment_putI(m_impl, value); } }
        }
        public unsafe Int32 J
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiSegment_getJ(m_impl); }
            set { if (m_impl != null) { Module1.ChilkatEdiSegment_putJ(m_impl, value); } }
        }
        public unsafe Int32 K
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiSegment_getK(m_impl); }
            set { if (m_impl != null) { Module1.ChilkatEdiSegment_putK(m_impl, value); } }
        }
        public unsafe Boolean LastMethodSuccess
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { if (m_impl == null) { return false; } return Module1.ChilkatBase_getLastMethodSuccess((ClsBase*)m_impl); }
            [param:MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) { Module1.ChilkatBase_putLastMethodSuccess((ClsBase*)m_impl, value); } }
        }
        /// <summary>
        /// Read-only, and 0 when no native object is attached, so an empty segment and a wrapper
        /// with no native object cannot be told apart by this value alone.
        /// </summary>
        public unsafe Int32 NumElements
        {
            get { if (m_impl == null) { return 0; } return Module1.ChilkatEdiSegment_getNumElements(m_impl); }
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // The public Dispose passes true, which leads here; a false argument leads to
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

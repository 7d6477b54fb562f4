/*
 * Wraps a native OAuth1 object behind a managed IDisposable class that forwards each call through
 * Module1 functions on a raw pointer. Both constructors store the pointer and call
 * RefCountedObject_IncRef on it when it is non-null. Each operation method follows the same steps:
 * take a per-instance lock, return false if the pointer is null or a fixed int at offset 572 does
 * not match, clear the byte at offset 576, make the native call, store its result in that byte,
 * then release the lock. Dispose(true) routes to DisposeNative and suppresses finalization.
 */
namespace Chilkat {
    using System;
    using System.Runtime.InteropServices;
    public unsafe partial class OAuth1 : System.IDisposable {
        /// <summary>
        /// Takes a pointer obtained elsewhere. A null pointer is stored unchanged, and then every
        /// property and method returns its default (false) without touching native code.
        /// </summary>
        public OAuth1(void * impl)
        {
            m_impl = (ClsOAuth1 *)impl;
            m_lockImpl = new System.Object();
            ClsOAuth1 *tmp = m_impl;
            if (tmp != (ClsOAuth1 *)0) {
                Module1.RefCountedObject_IncRef((RefCountedObject *)tmp);
            }
            // Both constructors write this shared static, whether or not a native object was
            // obtained.
            Module1.WrapperInitState = 5;
        }

        public OAuth1()
        {
            m_lockImpl = new System.Object();
            // If CkOAuth1_Create returns null, the wrapper is left inert instead of throwing.
            ClsOAuth1 *tmp = Module1.CkOAuth1_Create();
            m_impl = tmp;
            if (tmp != (ClsOAuth1 *)0) {
                Module1.RefCountedObject_IncRef((RefCountedObject *)tmp);
            }
            Module1.WrapperInitState = 5;
        }

        /// <summary>
        /// Returns the stored pointer as it is, possibly null, without calling IncRef on it.
        /// </summary>
        public void * getImpl()
        {
            return (void *)m_impl;
        }

        /// <summary>
        /// Unlike the methods below, neither accessor takes m_lockImpl. With no native object, the
        /// getter gives false and the setter does nothing.
        /// </summary>
        public bool LastMethodSuccess {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                ClsOAuth1 *tmp = m_impl;
                if (tmp == (ClsOAuth1 *)0) {
                    return false;
                }
                return Module1.CkBase_get_LastMethodSuccess((ClsBase *)tmp);
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ClsOAuth1 *tmp = m_impl;
                if (tmp != (ClsOAuth1 *)0) {
                    Module1.CkBase_put_LastMethodSuccess((ClsBase *)tmp, value);
                }
            }

        }

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Generate()
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            ClsOAuth1 *tmp = m_impl;
            if (tmp == (ClsOAuth1 *)0) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            // If the int at offset 572 does not equal the fixed value, the method returns false
            // before byte 576 is written, so that byte keeps its earlier value.
            if ((*(int *)((nint)tmp + 572)) != (-1726921558)) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            *(sbyte *)((nint)tmp + 576) = (sbyte)0;
            // Byte 576 is zeroed first, so it still reads 0 if the native call does not return
            // normally. After the call it holds the returned bool.
            bool retval = Module1.CkOAuth1_Generate(m_impl);
            *(bool *)((nint)m_impl + 576) = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GenNonce(int numBytes)
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            ClsOAuth1 *tmp = m_impl;
            if (tmp == (ClsOAuth1 *)0) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            if ((*(int *)((nint)tmp + 572)) != (-1726921558)) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            *(sbyte *)((nint)tmp + 576) = (sbyte)0;
            // numBytes is passed to native code with no range check in the wrapper.
            bool retval = Module1.CkOAuth1_GenNonce(m_impl, numBytes);
            *(bool *)((nint)m_impl + 576) = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GenTimestamp()
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            ClsOAuth1 *tmp = m_impl;
            if (tmp == (ClsOAuth1 *)0) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            if ((*(int *)((nint)tmp + 572)) != (-1726921558)) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            *(sbyte *)((nint)tmp + 576) = (sbyte)0;
            bool retval = Module1.CkOAuth1_GenTimestamp(m_impl);
            *(bool *)((nint)m_impl + 576) = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        /// <summary>
        /// One lock object per wrapper. The methods serialize on it and the property accessors do
        /// not.
        /// </summary>
        private object m_lockImpl;

        private unsafe ClsOAuth1 *m_impl;

        /// <summary>
        /// The public Dispose passes true, which routes to DisposeNative. A call with false routes
        /// to FinalizeNative instead.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute()]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing) {
                DisposeNative();
            }
            else {
                FinalizeNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector not to run a finalizer for this object once Dispose has
            // been called.
            System.GC.SuppressFinalize(this);
        }

    }

}

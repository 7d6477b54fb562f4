/*
 * Wraps a native ClsSecureString pointer in a disposable managed object. Both constructors leave a
 * pointer in m_impl, which may be null, and pass it once to Module1.bit when it is not null. The
 * two properties forward to native getters and setters. When the pointer is null they report false
 * or ignore the assignment. Dispose sends explicit cleanup to jjw and the other path to jjx.
 */
namespace Chilkat {
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    public partial class SecureString : IDisposable {
        
        /// <summary>
        /// Allocated fresh in each constructor, so every wrapper has its own lock object rather
        /// than a shared one.
        /// </summary>
        private object m_lockImpl;
        
        /// <summary>
        /// Native object behind this wrapper; it may be null, and every accessor checks it before
        /// use.
        /// </summary>
        private unsafe ClsSecureString* m_impl;
        
        /// <summary>
        /// Adopts an existing native pointer; the cast accepts any void*, so the caller must pass a
        /// ClsSecureString or null.
        /// </summary>
        public unsafe SecureString(void* impl) {
            this.m_impl = ((Chilkat.ClsSecureString*)(impl));
            this.m_lockImpl = new object();
            ClsSecureString* native = this.m_impl;
            if ((native != null)) {
                Module1.bit(((RefCountedObject*)(native)));
            }
            // Both constructors store the same constant in the static Module1.ahx, whichever way
            // the pointer was obtained.
            Module1.ahx = 564;
        }
        
        public unsafe SecureString() {
            this.m_lockImpl = new object();
            // A null result from Module1.hct leaves m_impl null and skips the Module1.bit call;
            // the object is still constructed.
            ClsSecureString* native = Module1.hct();
            this.m_impl = native;
            if ((native != null)) {
                Module1.bit(((RefCountedObject*)(native)));
            }
            Module1.ahx = 564;
        }
        
        public unsafe void* getImpl() {
            return ((void*)(this.m_impl));
        }
        
        public unsafe bool LastMethodSuccess {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsSecureString* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                // The same native pair bht/bhs backs Stream.LastMethodSuccess, reached through the
                // shared ClsBase view of the object.
                return Module1.bht(((ClsBase*)(native)));
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsSecureString* native = this.m_impl;
                if ((native != null)) {
                    Module1.bhs(((ClsBase*)(native)), value);
                }
            }
        }
        
        public unsafe bool ReadOnly {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsSecureString* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                return Module1.hcq(native);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsSecureString* native = this.m_impl;
                if ((native != null)) {
                    Module1.hcp(native, value);
                }
            }
        }
        
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Explicit disposal runs jjw and returns at once, so jjx runs only when disposing is
            // false.
            if (disposing) {
                jjw();
                return;
            }
            jjx();
        }
        
        public void Dispose() {
            this.Dispose(true);
            // Dispose(true) has already run jjw, so the runtime is asked not to finalize this
            // instance afterwards.
            GC.SuppressFinalize(this);
        }
    }
}

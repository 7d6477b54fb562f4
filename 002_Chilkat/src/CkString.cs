/*
 * Wraps a native string behind a managed class. Each string operation reads m_impl; when it is
 * null the operation returns 0, '\0', false, null or "" (whichever fits the return type) or does
 * nothing, and otherwise it passes the pointer to a Module1 routine. Most operations hold
 * m_lockImpl around both the null check and the native call, so calls on the same instance through
 * this class run one at a time. Native size counts are narrowed from uint to int. Disposal goes
 * through Dispose(bool), which picks one of two routines by its flag.
 */
namespace Chilkat {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    
    
    public partial class CkString : IDisposable {
        
        /// <summary>
        /// Per-instance monitor object, created in both constructors so it is never null when a
        /// method locks on it. Locks on different CkString instances are independent.
        /// </summary>
        private object m_lockImpl;
        
        /// <summary>
        /// Native string that every operation acts on. When it is null, reads return a neutral
        /// value and changes return without effect, so no method here dereferences a null pointer
        /// itself.
        /// </summary>
        private unsafe XString* m_impl;

        /// <summary>
        /// Stores the given pointer as it is. A null pointer gives an instance whose methods all
        /// take their null branch.
        /// </summary>
        public unsafe CkString(void* impl) {
            this.m_impl = ((XString*)(impl));
            this.m_lockImpl = new object();
        }
        
        /// <summary>
        /// Gets a new native string from Module1.bhc and keeps it as the instance's only native
        /// state.
        /// </summary>
        public unsafe CkString() {
            this.m_lockImpl = new object();
            this.m_impl = Module1.bhc();
        }
        
        /// <summary>
        /// Returns '\0' when there is no native string. Otherwise idx goes unchanged to
        /// Module1.ccg, so that call decides what a negative or too-large index yields. The pointer
        /// is read without taking m_lockImpl.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U2)]
        public unsafe char charAt(int idx) {
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                return '\0';
            }
            return Module1.ccg(impl0, idx);
        }
        
        /// <summary>
        /// A result of 0 cannot tell a missing native string apart from a native result of 0.
        /// </summary>
        public unsafe int intValue() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                // Exit comes before each early return so that every Enter is paired with exactly
                // one Exit. Without it the monitor would stay held and block every later locked
                // call on this instance.
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return 0;
            }
            int returnVal1 = Module1.ccf(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return returnVal1;
        }
        
        /// <summary>
        /// Same null rule as intValue (returns 0), but the pointer is read without taking
        /// m_lockImpl.
        /// </summary>
        public unsafe double doubleValue() {
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                return 0;
            }
            return Module1.cce(impl0);
        }
        
        /// <summary>
        /// Changes the native string in place through Module1.ccd while the lock is held. The
        /// reverse method below uses the separate routine ccc.
        /// </summary>
        public unsafe void obfuscate() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.ccd(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        public unsafe void unobfuscate() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.ccc(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// Rewrites the native string in place through Module1.cbf. The lock keeps another locked
        /// call from running on this instance during the rewrite.
        /// </summary>
        public unsafe void autoLinkUrls() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cbf(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        public unsafe void clear() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cbv(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// n is handed to Module1.cbd unchanged, so its text form is decided natively.
        /// </summary>
        public unsafe void appendInt(int n) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cbd(impl0, n);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// A null str, or a str whose native pointer is null, makes this a no-op. That check runs
        /// before this instance's lock is taken, and str's own lock is never taken. Only this
        /// instance's lock is held while Module1.cbb combines the two pointers.
        /// </summary>
        public unsafe void append(CkString str) {
            if ((str != null)) {
                XString* impl1 = str.m_impl;
                if ((impl1 != null)) {
                    XString* impl0;
                    System.Threading.Monitor.Enter(this.m_lockImpl);
                    impl0 = this.m_impl;
                    if ((impl0 == null)) {
                        System.Threading.Monitor.Exit(this.m_lockImpl);
                        return;
                    }
                    Module1.cbb(impl0, impl1);
                    System.Threading.Monitor.Exit(this.m_lockImpl);
                }
            }
        }
        
        /// <summary>
        /// Same guards and locking as append, but both pointers go to Module1.cbc instead of cbb.
        /// </summary>
        public unsafe void setString(CkString str) {
            if ((str != null)) {
                XString* impl1 = str.m_impl;
                if ((impl1 != null)) {
                    XString* impl0;
                    System.Threading.Monitor.Enter(this.m_lockImpl);
                    impl0 = this.m_impl;
                    if ((impl0 == null)) {
                        System.Threading.Monitor.Exit(this.m_lockImpl);
                        return;
                    }
                    Module1.cbc(impl0, impl1);
                    System.Threading.Monitor.Exit(this.m_lockImpl);
                }
            }
        }
        
        /// <summary>
        /// Returns null, not "", when there is no native string, unlike ToString below. The managed
        /// string is built by CkMarshal.XToString while the lock is held.
        /// </summary>
        public unsafe string getString() {
            string returnValue1;
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return null;
            }
            returnValue1 = CkMarshal.XToString(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return returnValue1;
        }
        
        /// <summary>
        /// Returns "" for a missing native string, so string interpolation and concatenation never
        /// receive null. The pointer is read without taking the lock.
        /// </summary>
        public override unsafe string ToString() {
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                return "";
            }
            return CkMarshal.XToString(impl0);
        }
        
        /// <summary>
        /// The native count is unsigned. In the default unchecked context the cast to int turns
        /// counts above int.MaxValue negative; for example, 3,000,000,000 becomes -1,294,967,296. A
        /// missing native string gives 0.
        /// </summary>
        public unsafe int getSizeUtf8() {
            int returnVal1;
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return 0;
            }
            uint inum1 = Module1.caz(impl0);
            returnVal1 = ((int)(inum1));
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return returnVal1;
        }
        
        /// <summary>
        /// Same uint-to-int narrowing and null result as getSizeUtf8, using Module1.cay.
        /// </summary>
        public unsafe int getSizeAnsi() {
            int returnVal1;
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return 0;
            }
            uint inum1 = Module1.cay(impl0);
            returnVal1 = ((int)(inum1));
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return returnVal1;
        }
        
        /// <summary>
        /// Same uint-to-int narrowing and null result as getSizeUtf8, using Module1.cax.
        /// </summary>
        public unsafe int getSizeUnicode() {
            int returnVal1;
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return 0;
            }
            uint inum1 = Module1.cax(impl0);
            returnVal1 = ((int)(inum1));
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return returnVal1;
        }
        
        /// <summary>
        /// Module1.caw already returns int, so no narrowing happens. A missing native string gives
        /// 0, the same as an empty one.
        /// </summary>
        public unsafe int getNumChars() {
            int returnVal1;
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return 0;
            }
            returnVal1 = Module1.caw(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return returnVal1;
        }
        
        /// <summary>
        /// trim and trim2 call different native routines (cav and cau), so the characters each one
        /// removes are set there and the two results can differ.
        /// </summary>
        public unsafe void trim() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cav(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        public unsafe void trim2() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cau(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// Edits in place through Module1.cat under the lock. There is no return value, so nothing
        /// here shows whether any change was made.
        /// </summary>
        public unsafe void trimInsideSpaces() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cat(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// toCRLF and toLF use separate routines (cap and cao) on the same pointer. Calling one
        /// after the other leaves the line endings chosen by the last call.
        /// </summary>
        public unsafe void toCRLF() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cap(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        public unsafe void toLF() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cao(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// Like charAt, this reads without the lock and returns '\0' when there is no native
        /// string. For an existing but empty string the result comes from Module1.cam.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U2)]
        public unsafe char lastChar() {
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                return '\0';
            }
            return Module1.cam(impl0);
        }
        
        /// <summary>
        /// n goes unchanged to Module1.cal, so that call decides how a zero, negative or oversized
        /// n is handled.
        /// </summary>
        public unsafe void shorten(int n) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cal(impl0, n);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        public unsafe void toLowerCase() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.cak(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        public unsafe void toUpperCase() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.caj(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        public unsafe void decodeXMLSpecial() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.caf(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// Returns false, not true, when there is no native string, so a wrapper with no native
        /// string does not report itself empty. getString returning null is the check that detects
        /// that case.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool isEmpty() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            bool bool1 = Module1.cae(impl0);
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return bool1;
        }
        
        /// <summary>
        /// Both arguments go unchanged to Module1.bzx. Range clipping for a start or count past the
        /// end happens there, not in this method.
        /// </summary>
        public unsafe void removeChunk(int charStartPos, int numChars) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.bzx(impl0, charStartPos, numChars);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// The char is marshalled as a 16-bit unsigned value, so any UTF-16 code unit, including
        /// one half of a surrogate pair, can be passed.
        /// </summary>
        public unsafe void removeCharOccurances([MarshalAs(UnmanagedType.U2)] char c) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.bzw(impl0, c);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// Replaces c1 with c2 in place through Module1.bzv. Both are passed as single UTF-16 code
        /// units.
        /// </summary>
        public unsafe void replaceChar([MarshalAs(UnmanagedType.U2)] char c1, [MarshalAs(UnmanagedType.U2)] char c2) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.bzv(impl0, c1, c2);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// Cuts the native string in place through Module1.bzu at c1. If the string is missing, it
        /// returns without change.
        /// </summary>
        public unsafe void chopAtFirstChar([MarshalAs(UnmanagedType.U2)] char c1) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            XString* impl0 = this.m_impl;
            if ((impl0 == null)) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            Module1.bzu(impl0, c1);
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }
        
        /// <summary>
        /// A_0 true runs jib and returns. False runs jic instead, so each call runs exactly one of
        /// the two.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            if (A_0) {
                this.jib();
                return;
            }
            this.jic();
        }
        
        /// <summary>
        /// Passes true, then calls SuppressFinalize so the runtime does not finalize this object
        /// later.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}

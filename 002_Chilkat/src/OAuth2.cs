/*
 * Wraps a native OAuth2 object behind a managed IDisposable class, forwarding properties and
 * methods through Module1 functions on a raw pointer that the constructors pass to IncRef.
 * Property accessors forward directly and take no lock. When the pointer is null, getters return 0
 * or false and setters do nothing. Methods lock m_lockImpl, check a fixed int at offset 572, clear
 * byte 576, call native code and record the outcome in that byte. Six event/Fire pairs let callers
 * raise progress and task notifications to subscribers. LoadTaskCaller swaps the wrapped pointer
 * for the object a Task reports as its caller, moving the reference count from the old object to
 * the new one.
 */
namespace Chilkat {
    using System;
    using System.Runtime.InteropServices;
    public unsafe partial class OAuth2 : System.IDisposable {
        /// <summary>
        /// Adopts an existing native pointer. A null pointer is kept as it is and makes every
        /// member return its default.
        /// </summary>
        public OAuth2(void * impl)
        {
            m_impl = (ClsOAuth2 *)impl;
            m_lockImpl = new System.Object();
            ClsOAuth2 *tmp = m_impl;
            if (tmp != (ClsOAuth2 *)0) {
                Module1.RefCountedObject_IncRef((RefCountedObject *)tmp);
            }
            // Set by both constructors, whether or not a native object exists.
            Module1.WrapperInitState = 5;
        }

        public OAuth2()
        {
            m_lockImpl = new System.Object();
            // A null result from CkOAuth2_Create leaves the wrapper inert instead of throwing.
            ClsOAuth2 *tmp = Module1.CkOAuth2_Create();
            m_impl = tmp;
            if (tmp != (ClsOAuth2 *)0) {
                Module1.RefCountedObject_IncRef((RefCountedObject *)tmp);
            }
            Module1.WrapperInitState = 5;
        }

        /// <summary>
        /// Returns the current pointer, which LoadTaskCaller may have replaced, without calling
        /// IncRef.
        /// </summary>
        public void * getImpl()
        {
            return (void *)m_impl;
        }

        public bool EnableEvents {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return true;
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
            }

        }

        public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);

        public event AbortCheckEventHandler OnAbortCheck;

        /// <summary>
        /// OnAbortCheck is copied into a local before the null check. A handler removed on another
        /// thread between the check and the call then cannot cause a NullReferenceException.
        /// </summary>
        public void FireAbortCheck(object sender, AbortCheckEventArgs args)
        {
            AbortCheckEventHandler handler = OnAbortCheck;
            if (handler != null) {
                handler(sender, args);
            }

        }

        public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);

        public event PercentDoneEventHandler OnPercentDone;

        /// <summary>
        /// Uses the same snapshot-then-invoke pattern as FireAbortCheck. Subscribers run
        /// synchronously on the calling thread, in subscription order.
        /// </summary>
        public void FirePercentDone(object sender, PercentDoneEventArgs args)
        {
            PercentDoneEventHandler handler = OnPercentDone;
            if (handler != null) {
                handler(sender, args);
            }

        }

        public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);

        public event ProgressInfoEventHandler OnProgressInfo;

        /// <summary>
        /// If there are no subscribers, this call does nothing. Otherwise every handler receives
        /// the given sender and args unchanged.
        /// </summary>
        public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
        {
            ProgressInfoEventHandler handler = OnProgressInfo;
            if (handler != null) {
                handler(sender, args);
            }

        }

        public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);

        public event TextDataEventHandler OnTextData;

        /// <summary>
        /// Uses the same snapshot pattern. An exception thrown by a handler propagates to the
        /// caller of this method.
        /// </summary>
        public void FireTextData(object sender, TextDataEventArgs args)
        {
            TextDataEventHandler handler = OnTextData;
            if (handler != null) {
                handler(sender, args);
            }

        }

        public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);

        public event BinaryDataEventHandler OnBinaryData;

        /// <summary>
        /// Uses the same snapshot-then-invoke pattern as the other Fire methods.
        /// </summary>
        public void FireBinaryData(object sender, BinaryDataEventArgs args)
        {
            BinaryDataEventHandler handler = OnBinaryData;
            if (handler != null) {
                handler(sender, args);
            }

        }

        public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

        public event TaskCompletedEventHandler OnTaskCompleted;

        /// <summary>
        /// Uses the same pattern. The args object is passed straight through to every subscriber.
        /// </summary>
        public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
        {
            TaskCompletedEventHandler handler = OnTaskCompleted;
            if (handler != null) {
                handler(sender, args);
            }

        }

        /// <summary>
        /// Read-only. It returns 0 when no native object exists, so that case cannot be told apart
        /// from a native value of 0.
        /// </summary>
        public int AuthFlowState {
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return 0;
                }
                return Module1.CkOAuth2_get_AuthFlowState(tmp);
            }

        }

        /// <summary>
        /// A plain pass-through with no lock. With a null pointer, the getter yields false and
        /// assignments are dropped.
        /// </summary>
        public bool CodeChallenge {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return false;
                }
                return Module1.CkOAuth2_get_CodeChallenge(tmp);
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkOAuth2_put_CodeChallenge(tmp, value);
                }
            }

        }

        /// <summary>
        /// Casts the OAuth2 pointer to ClsBase to use the shared CkBase accessors, as
        /// LastMethodSuccess does below.
        /// </summary>
        public bool EnableSecrets {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return false;
                }
                return Module1.CkBase_get_EnableSecrets((ClsBase *)tmp);
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkBase_put_EnableSecrets((ClsBase *)tmp, value);
                }
            }

        }

        public bool IncludeNonce {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return false;
                }
                return Module1.CkOAuth2_get_IncludeNonce(tmp);
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkOAuth2_put_IncludeNonce(tmp, value);
                }
            }

        }

        /// <summary>
        /// Reads and writes through the CkBase functions without m_lockImpl, so it can run while a
        /// method holds the lock.
        /// </summary>
        public bool LastMethodSuccess {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return false;
                }
                return Module1.CkBase_get_LastMethodSuccess((ClsBase *)tmp);
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkBase_put_LastMethodSuccess((ClsBase *)tmp, value);
                }
            }

        }

        /// <summary>
        /// Values go straight to native code. The wrapper does not validate them or compare them
        /// with ListenPortRangeEnd.
        /// </summary>
        public int ListenPort {
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return 0;
                }
                return Module1.CkOAuth2_get_ListenPort(tmp);
            }

            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkOAuth2_put_ListenPort(tmp, value);
                }
            }

        }

        /// <summary>
        /// Forwarded unchanged. With no native object, the getter returns 0.
        /// </summary>
        public int ListenPortRangeEnd {
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return 0;
                }
                return Module1.CkOAuth2_get_ListenPortRangeEnd(tmp);
            }

            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkOAuth2_put_ListenPortRangeEnd(tmp, value);
                }
            }

        }

        /// <summary>
        /// Read-only, with no setter. It gives 0 when no native object exists.
        /// </summary>
        public int ListenPortSelected {
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return 0;
                }
                return Module1.CkOAuth2_get_ListenPortSelected(tmp);
            }

        }

        /// <summary>
        /// Any int, including zero or a negative value, is forwarded without a check in the
        /// wrapper.
        /// </summary>
        public int NonceLength {
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return 0;
                }
                return Module1.CkOAuth2_get_NonceLength(tmp);
            }

            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkOAuth2_put_NonceLength(tmp, value);
                }
            }

        }

        /// <summary>
        /// Same null-pointer behaviour as the other bool properties: false on read, ignored on
        /// write.
        /// </summary>
        public bool Oob {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return false;
                }
                return Module1.CkOAuth2_get_Oob(tmp);
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkOAuth2_put_Oob(tmp, value);
                }
            }

        }

        /// <summary>
        /// A direct pass-through to the native accessors, with no locking.
        /// </summary>
        public bool UseBasicAuth {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                ClsOAuth2 *tmp = m_impl;
                if (tmp == (ClsOAuth2 *)0) {
                    return false;
                }
                return Module1.CkOAuth2_get_UseBasicAuth(tmp);
            }

            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                ClsOAuth2 *tmp = m_impl;
                if (tmp != (ClsOAuth2 *)0) {
                    Module1.CkOAuth2_put_UseBasicAuth(tmp, value);
                }
            }

        }

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Cancel()
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            ClsOAuth2 *tmp = m_impl;
            if (tmp == (ClsOAuth2 *)0) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            // A mismatch at offset 572 returns false without calling CkOAuth2_Cancel and without
            // writing byte 576.
            if ((*(int *)((nint)tmp + 572)) != (-1726921558)) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return false;
            }
            *(sbyte *)((nint)tmp + 576) = (sbyte)0;
            // Byte 576 was zeroed just before this call and receives its result afterwards, as in
            // the other methods.
            bool retval = Module1.CkOAuth2_Cancel(m_impl);
            *(bool *)((nint)m_impl + 576) = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool LoadTaskCaller(Task task)
        {
            // A null Task, or one whose native object is null, returns false and leaves m_impl
            // unchanged.
            if (task == null) {
                return false;
            }
            ClsOAuth2 *retObj = (ClsOAuth2 *)0;
            ClsTask *impl = (ClsTask *)task.getImpl();
            if (impl == (ClsTask *)0) {
                return false;
            }
            // The task is asked for its caller object with the fixed argument 42. A null result
            // also returns false without changing m_impl.
            retObj = (ClsOAuth2 *)Module1.ClsTask_GetCallerObject(impl, 42);
            if (retObj == (ClsOAuth2 *)0) {
                return false;
            }
            // The old pointer gets DecRef and the new one gets IncRef, so after the swap this
            // wrapper holds one reference to the task's caller object. Unlike the other methods,
            // this runs without m_lockImpl and without the offset-572 check.
            ClsOAuth2 *tmp = m_impl;
            if (tmp != (ClsOAuth2 *)0) {
                Module1.RefCountedObject_DecRef((RefCountedObject *)tmp);
            }
            Module1.RefCountedObject_IncRef((RefCountedObject *)retObj);
            m_impl = retObj;
            return true;
        }

        /// <summary>
        /// Uses the same guards as Cancel, but the native call returns nothing. After it, byte 576
        /// is set to 1 instead of to a result. millisec is passed without a check.
        /// </summary>
        public void SleepMs(int millisec)
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            ClsOAuth2 *tmp = m_impl;
            if (tmp == (ClsOAuth2 *)0) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return;
            }
            if ((*(int *)((nint)tmp + 572)) != (-1726921558)) {
                System.Threading.Monitor.Exit(m_lockImpl);
                return;
            }
            *(sbyte *)((nint)tmp + 576) = (sbyte)0;
            Module1.CkOAuth2_SleepMs(m_impl, millisec);
            *(sbyte *)((nint)m_impl + 576) = (sbyte)1;
            System.Threading.Monitor.Exit(m_lockImpl);
            return;
        }

        /// <summary>
        /// The per-instance lock that the methods take. The property accessors and LoadTaskCaller
        /// do not take it.
        /// </summary>
        private object m_lockImpl;

        /// <summary>
        /// The raw native pointer. It is null if creation failed, and LoadTaskCaller can replace
        /// it.
        /// </summary>
        private unsafe ClsOAuth2 *m_impl;

        /// <summary>
        /// disposing true, as passed by the public Dispose, goes to DisposeNative. false goes to
        /// FinalizeNative.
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
            // Stops the garbage collector from also running a finalizer for an object that has
            // already been disposed.
            System.GC.SuppressFinalize(this);
        }

    }

}

/*
 * Wraps a native task object held through the pointer m_impl, which one constructor creates with
 * Chilkat_Task_Create and the other takes from its caller. Properties forward directly to native
 * get and put functions, and return 0 or false (or ignore the assignment) when the pointer is
 * null. The action methods from Cancel through Wait follow one sequence under m_lockImpl: check
 * the pointer, compare an int at byte offset 572 of the native object with a fixed constant, clear
 * the byte at offset 576, call the native function, then write offset 576 again. Six private
 * delegate fields hold managed subscribers, invoked through paired raise_ and Fire methods.
 * Dispose chooses DestroyInstance or FinalizeInstance.
 */
namespace Chilkat {
    using System;
    using System.Runtime.ExceptionServices;

    public partial class Task : IDisposable {
        /// <summary>
        /// Lock taken only by the action methods. The event accessors marked Synchronized lock on
        /// the instance itself, so subscribing never contends with a running action method.
        /// </summary>
        private object m_lockImpl;
        /// <summary>
        /// Native object pointer that the properties and action methods test for null. The action
        /// methods also read offset 572 and write offset 576 of the memory it points to.
        /// </summary>
        private unsafe ClsTask* m_impl;

        /// <summary>
        /// Backing delegates for the six public events. Each stays null until a handler is added,
        /// which is why every raise_ and Fire method tests for null before invoking.
        /// </summary>
        private AbortCheckEventHandler OnAbortCheckEvent;
        private PercentDoneEventHandler OnPercentDoneEvent;
        private ProgressInfoEventHandler OnProgressInfoEvent;
        private TextDataEventHandler OnTextDataEvent;
        private BinaryDataEventHandler OnBinaryDataEvent;
        private TaskCompletedEventHandler OnTaskCompletedEvent;

        /// <summary>
        /// Adopts a native pointer supplied by the caller instead of creating one. A null pointer
        /// is accepted and skips Global.ChilkatClassCreated, after which every property returns its
        /// default and every action method returns its failure value.
        /// </summary>
        public unsafe Task(void* impl) {
            this.m_impl = (ClsTask*) impl;
            this.m_lockImpl = new object();
            if (this.m_impl != null) {
                Global.ChilkatClassCreated(this.m_impl);
            }
            Global.id = 5;
        }

        /// <summary>
        /// Creates a fresh native object. If Chilkat_Task_Create returns null, the instance behaves
        /// exactly like one built from a null pointer.
        /// </summary>
        public unsafe Task() {
            this.m_lockImpl = new object();
            this.m_impl = Chilkat_Task_Create();
            if (this.m_impl != null) {
                Global.ChilkatClassCreated(this.m_impl);
            }
            Global.id = 5;
        }

        /// <summary>
        /// Returns the stored pointer unchanged, which is null if creation failed or a null pointer
        /// was adopted.
        /// </summary>
        public unsafe void* getImpl() {
            return this.m_impl;
        }

        /// <summary>
        /// The getter returns true regardless of any assignment, and the setter discards its value.
        /// Setting this to false therefore changes nothing about how the events below are raised.
        /// </summary>
        public bool EnableEvents {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return true;
            }

            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
            }
        }

        /// <summary>
        /// The Synchronized add and remove lock on this instance, so two threads subscribing at
        /// once cannot overwrite each other's += or -= on the backing field.
        /// </summary>
        public event AbortCheckEventHandler OnAbortCheck {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnAbortCheckEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnAbortCheckEvent -= value; }
        }

        /// <summary>
        /// Invokes every attached handler in subscription order with sender and args passed through
        /// unchanged. With no handlers attached the call does nothing.
        /// </summary>
        protected void raise_OnAbortCheck(object valueobject0, AbortCheckEventArgs valueAbortCheckEventArgs1) {
            if (this.OnAbortCheckEvent != null) {
                this.OnAbortCheckEvent(valueobject0, valueAbortCheckEventArgs1);
            }
        }

        /// <summary>
        /// Does the same as raise_OnAbortCheck, but is public, so code outside the class hierarchy
        /// can raise the event too.
        /// </summary>
        public void FireAbortCheck(object sender, AbortCheckEventArgs args) {
            if (this.OnAbortCheckEvent != null) {
                this.OnAbortCheckEvent(sender, args);
            }
        }

        /// <summary>
        /// Declared inside Task, so outside code refers to it as Task.AbortCheckEventHandler.
        /// </summary>
        public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);

        /// <summary>
        /// Same pattern as OnAbortCheck: synchronized accessors over a private field, invoked by
        /// raise_OnPercentDone or FirePercentDone.
        /// </summary>
        public event PercentDoneEventHandler OnPercentDone {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnPercentDoneEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnPercentDoneEvent -= value; }
        }

        protected void raise_OnPercentDone(object valueobject0, PercentDoneEventArgs valuePercentDoneEventArgs1) {
            if (this.OnPercentDoneEvent != null) {
                this.OnPercentDoneEvent(valueobject0, valuePercentDoneEventArgs1);
            }
        }

        public void FirePercentDone(object sender, PercentDoneEventArgs args) {
            if (this.OnPercentDoneEvent != null) {
                this.OnPercentDoneEvent(sender, args);
            }
        }

        public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);

        /// <summary>
        /// Same pattern: handlers added here run only when raise_OnProgressInfo or FireProgressInfo
        /// is called.
        /// </summary>
        public event ProgressInfoEventHandler OnProgressInfo {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnProgressInfoEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnProgressInfoEvent -= value; }
        }

        protected void raise_OnProgressInfo(object valueobject0, ProgressInfoEventArgs valueProgressInfoEventArgs1) {
            if (this.OnProgressInfoEvent != null) {
                this.OnProgressInfoEvent(valueobject0, valueProgressInfoEventArgs1);
            }
        }

        public void FireProgressInfo(object sender, ProgressInfoEventArgs args) {
            if (this.OnProgressInfoEvent != null) {
                this.OnProgressInfoEvent(sender, args);
            }
        }

        public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);

        /// <summary>
        /// Same pattern, for TextDataEventArgs payloads.
        /// </summary>
        public event TextDataEventHandler OnTextData {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnTextDataEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnTextDataEvent -= value; }
        }

        protected void raise_OnTextData(object valueobject0, TextDataEventArgs valueTextDataEventArgs1) {
            if (this.OnTextDataEvent != null) {
                this.OnTextDataEvent(valueobject0, valueTextDataEventArgs1);
            }
        }

        public void FireTextData(object sender, TextDataEventArgs args) {
            if (this.OnTextDataEvent != null) {
                this.OnTextDataEvent(sender, args);
            }
        }

        public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);

        /// <summary>
        /// Same pattern, for BinaryDataEventArgs payloads.
        /// </summary>
        public event BinaryDataEventHandler OnBinaryData {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnBinaryDataEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnBinaryDataEvent -= value; }
        }

        protected void raise_OnBinaryData(object valueobject0, BinaryDataEventArgs valueBinaryDataEventArgs1) {
            if (this.OnBinaryDataEvent != null) {
                this.OnBinaryDataEvent(valueobject0, valueBinaryDataEventArgs1);
            }
        }

        public void FireBinaryData(object sender, BinaryDataEventArgs args) {
            if (this.OnBinaryDataEvent != null) {
                this.OnBinaryDataEvent(sender, args);
            }
        }

        public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);

        /// <summary>
        /// Same pattern: subscribers are invoked through raise_OnTaskCompleted or
        /// FireTaskCompleted.
        /// </summary>
        public event TaskCompletedEventHandler OnTaskCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnTaskCompletedEvent += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnTaskCompletedEvent -= value; }
        }

        protected void raise_OnTaskCompleted(object valueobject0, TaskCompletedEventArgs valueTaskCompletedEventArgs1) {
            if (this.OnTaskCompletedEvent != null) {
                this.OnTaskCompletedEvent(valueobject0, valueTaskCompletedEventArgs1);
            }
        }

        public void FireTaskCompleted(object sender, TaskCompletedEventArgs args) {
            if (this.OnTaskCompletedEvent != null) {
                this.OnTaskCompletedEvent(sender, args);
            }
        }

        public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

        /// <summary>
        /// Returns false when the pointer is null, so a false result alone does not prove that a
        /// native object exists.
        /// </summary>
        public unsafe bool Finished {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (this.m_impl == null) {
                    return false;
                }
                return Chilkat_Task_get_Finished(this.m_impl);
            }
        }

        /// <summary>
        /// With a null pointer the setter is silently skipped and the getter returns 0. Assigning
        /// 500 and reading it back on such an instance therefore yields 0.
        /// </summary>
        public unsafe int HeartbeatMs {
            get {
                if (this.m_impl == null) {
                    return 0;
                }
                return Chilkat_Task_get_HeartbeatMs(this.m_impl);
            }

            set {
                if (this.m_impl != null) {
                    Chilkat_Task_put_HeartbeatMs(this.m_impl, value);
                }
            }
        }

        /// <summary>
        /// Returns false for a null pointer. Otherwise it returns whatever the native object
        /// reports.
        /// </summary>
        public unsafe bool Inert {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (this.m_impl == null) {
                    return false;
                }
                return Chilkat_Task_get_Inert(this.m_impl);
            }
        }

        /// <summary>
        /// A value assigned while the pointer is null is dropped, and the getter then reports
        /// false.
        /// </summary>
        public unsafe bool KeepProgressLog {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (this.m_impl == null) {
                    return false;
                }
                return Chilkat_Task_get_KeepProgressLog(this.m_impl);
            }

            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                if (this.m_impl != null) {
                    Chilkat_Task_put_KeepProgressLog(this.m_impl, value);
                }
            }
        }

        /// <summary>
        /// None of the action methods in this class write this property from managed code, so its
        /// value comes from the native object or from an explicit assignment here.
        /// </summary>
        public unsafe bool LastMethodSuccess {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (this.m_impl == null) {
                    return false;
                }
                return Chilkat_Task_get_LastMethodSuccess(this.m_impl);
            }

            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                if (this.m_impl != null) {
                    Chilkat_Task_put_LastMethodSuccess(this.m_impl, value);
                }
            }
        }

        public unsafe bool Live {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (this.m_impl == null) {
                    return false;
                }
                return Chilkat_Task_get_Live(this.m_impl);
            }
        }

        /// <summary>
        /// Returns the native value as is, or 0 when the pointer is null, which reads the same as a
        /// task that has not progressed.
        /// </summary>
        public unsafe int PercentDone {
            get {
                if (this.m_impl == null) {
                    return 0;
                }
                return Chilkat_Task_get_PercentDone(this.m_impl);
            }
        }

        /// <summary>
        /// Returns 0 for a null pointer, the same as an empty log.
        /// </summary>
        public unsafe int ProgressLogSize {
            get {
                if (this.m_impl == null) {
                    return 0;
                }
                return Chilkat_Task_get_ProgressLogSize(this.m_impl);
            }
        }

        /// <summary>
        /// Returns 0 for a null pointer, so this property alone cannot tell that case apart from a
        /// native status of 0.
        /// </summary>
        public unsafe int StatusInt {
            get {
                if (this.m_impl == null) {
                    return 0;
                }
                return Chilkat_Task_get_StatusInt(this.m_impl);
            }
        }

        /// <summary>
        /// Returns 0 when there is no native object.
        /// </summary>
        public unsafe int TaskId {
            get {
                if (this.m_impl == null) {
                    return 0;
                }
                return Chilkat_Task_get_TaskId(this.m_impl);
            }
        }

        public unsafe bool TaskSuccess {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (this.m_impl == null) {
                    return false;
                }
                return Chilkat_Task_get_TaskSuccess(this.m_impl);
            }
        }

        /// <summary>
        /// The lock is held for the whole native call, and each of the three return paths calls
        /// Monitor.Exit exactly once. Enter and Exit therefore stay balanced whichever branch is
        /// taken.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Cancel() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            // The native object must hold this exact value at offset 572 before any call is made.
            // A mismatch is handled like a null pointer and returns false.
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            // Offset 576 stays 0 while the native call runs and is set back to 1 afterwards,
            // whatever bool0 turns out to be.
            bool bool0 = Chilkat_Task_Cancel(this.m_impl);
            *(byte*) ((IntPtr) this.m_impl + 576) = 1;
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return bool0;
        }

        /// <summary>
        /// Returns nothing, so a null pointer or a failed offset-572 check is silent to the caller.
        /// </summary>
        public unsafe void ClearProgressLog() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            Chilkat_Task_ClearProgressLog(this.m_impl);
            *(byte*) ((IntPtr) this.m_impl + 576) = 1;
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }

        /// <summary>
        /// Returns false on the null or mismatch paths, which the caller cannot tell apart from a
        /// genuine false result.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool GetResultBool() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            bool bool0 = Chilkat_Task_GetResultBool(this.m_impl);
            *(byte*) ((IntPtr) this.m_impl + 576) = 1;
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return bool0;
        }

        /// <summary>
        /// Returns -1 when the pointer is null or the offset-572 check fails, rather than the 0
        /// that the int properties return.
        /// </summary>
        public unsafe int GetResultInt() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return -1;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return -1;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            *(byte*) ((IntPtr) this.m_impl + 576) = 1;
            int int0 = Chilkat_Task_GetResultInt(this.m_impl);
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return int0;
        }

        /// <summary>
        /// index is passed to the native function unchanged. No range check happens on the managed
        /// side.
        /// </summary>
        public unsafe void RemoveProgressInfo(int index) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            Chilkat_Task_RemoveProgressInfo(this.m_impl, index);
            *(byte*) ((IntPtr) this.m_impl + 576) = 1;
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }

        /// <summary>
        /// Unlike Cancel, this writes the returned bool into offset 576. The byte stays 0 when Run
        /// returns false and becomes 1 when it returns true.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Run() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            bool bool0 = Chilkat_Task_Run(this.m_impl);
            *(bool*) ((IntPtr) this.m_impl + 576) = bool0;
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return bool0;
        }

        /// <summary>
        /// Same flow as Run: on return, offset 576 holds 1 if the call succeeded and 0 if it did
        /// not.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool RunSynchronously() {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            bool bool0 = Chilkat_Task_RunSynchronously(this.m_impl);
            *(bool*) ((IntPtr) this.m_impl + 576) = bool0;
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return bool0;
        }

        /// <summary>
        /// m_lockImpl is held for the full sleep, so another thread calling any action method on
        /// this instance blocks until numMs has elapsed. Property getters do not take the lock and
        /// are not blocked.
        /// </summary>
        public unsafe void SleepMs(int numMs) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            Chilkat_Task_SleepMs(this.m_impl, numMs);
            *(byte*) ((IntPtr) this.m_impl + 576) = 1;
            System.Threading.Monitor.Exit(this.m_lockImpl);
        }

        /// <summary>
        /// The lock is held for up to maxWaitMs. For example, a Cancel issued from another thread
        /// during a 5000 ms Wait on this instance starts only after Wait returns. Offset 576 then
        /// holds the result, as in Run.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Wait(int maxWaitMs) {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsTask* impl = this.m_impl;
            if (impl == null) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            if (*(int*) ((IntPtr) impl + 572) != -1726921558) {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            *(byte*) ((IntPtr) impl + 576) = 0;
            bool bool0 = Chilkat_Task_Wait(this.m_impl, maxWaitMs);
            *(bool*) ((IntPtr) this.m_impl + 576) = bool0;
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return bool0;
        }

        /// <summary>
        /// Dispose() passes true and so reaches DestroyInstance. A caller passing false reaches
        /// FinalizeInstance instead. Being virtual, subclasses can change this routing.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                DestroyInstance();
            }
            else {
                FinalizeInstance();
            }
        }

        /// <summary>
        /// After DestroyInstance runs, GC.SuppressFinalize stops the runtime from also calling this
        /// object's finalizer, if it has one.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}

/*
 * Wraps a native ClsStream pointer, exposing its settings and counters as properties and six
 * callback channels as events. Every property forwards to a Module1 call on m_impl. When m_impl is
 * null a getter returns false or 0 and a setter does nothing. A few properties go through the
 * ClsBase view that SecureString also uses. Events are kept in private delegate fields, which
 * subscribers change under a lock and which the raise_ and Fire methods invoke from a local copy.
 * LoadTaskCaller can swap m_impl for a stream taken from a Task, and Dispose chooses jjg or jjh.
 */
namespace Chilkat {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    public partial class Stream : IDisposable {
        
        private object m_lockImpl;
        
        /// <summary>
        /// Native stream behind every property and LoadTaskCaller; may be null, and is replaced,
        /// not mutated, when a task's stream is loaded.
        /// </summary>
        private unsafe ClsStream* m_impl;
        
        /// <summary>
        /// Six delegate fields back the events below; each is null until its first subscriber and
        /// returns to null when Delegate.Remove takes out the last one.
        /// </summary>
        private Stream.AbortCheckEventHandler abortCheckHandler;
        
        private Stream.PercentDoneEventHandler percentDoneHandler;
        
        private Stream.ProgressInfoEventHandler progressInfoHandler;
        
        private Stream.TextDataEventHandler textDataHandler;
        
        private Stream.BinaryDataEventHandler binaryDataHandler;

        private Stream.TaskCompletedEventHandler taskCompletedHandler;

        public unsafe Stream(void* impl) {
            // The cast accepts any void*, so the caller must pass a ClsStream pointer or null; a
            // non-null one is handed to Module1.bit just as in the parameterless constructor.
            this.m_impl = ((Chilkat.ClsStream*)(impl));
            this.m_lockImpl = new object();
            ClsStream* native = this.m_impl;
            if ((native != null)) {
                Module1.bit(((RefCountedObject*)(native)));
            }
            // Same constant the SecureString constructors write to Module1.ahx.
            Module1.ahx = 564;
        }
        
        public unsafe Stream() {
            this.m_lockImpl = new object();
            // A null result from Module1.htc leaves the wrapper usable, but every property then
            // reports false or 0 and every setter is ignored.
            ClsStream* native = Module1.htc();
            this.m_impl = native;
            if ((native != null)) {
                Module1.bit(((RefCountedObject*)(native)));
            }
            Module1.ahx = 564;
        }
        
        /// <summary>
        /// Returns m_impl as stored, possibly null, with no Module1 call; LoadTaskCaller reads a
        /// Task's pointer through its getImpl in the same way.
        /// </summary>
        public unsafe void* getImpl() {
            return ((void*)(this.m_impl));
        }
        
        /// <summary>
        /// Always reports true and discards any assigned value, so events cannot be switched off
        /// through this property.
        /// </summary>
        public bool EnableEvents {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return true;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
            }
        }
        
        public event Stream.AbortCheckEventHandler OnAbortCheck {
            // Synchronized locks on this instance for add and remove, so two threads subscribing
            // at once cannot overwrite each other's read-combine-write of the field.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.abortCheckHandler = ((Stream.AbortCheckEventHandler)(((Delegate.Combine(this.abortCheckHandler, value)))));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.abortCheckHandler = ((Stream.AbortCheckEventHandler)(((Delegate.Remove(this.abortCheckHandler, value)))));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1) {
            // The field is copied to a local before the null check, so a remove on another thread
            // between the check and the call cannot leave a null delegate to invoke.
            Stream.AbortCheckEventHandler handler = this.abortCheckHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        /// <summary>
        /// Same body as raise_OnAbortCheck, but public, so code outside the class can invoke the
        /// subscribers with any sender it chooses.
        /// </summary>
        public void FireAbortCheck(object sender, AbortCheckEventArgs args) {
            Stream.AbortCheckEventHandler handler = this.abortCheckHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        public event Stream.PercentDoneEventHandler OnPercentDone {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                // Delegate.Combine with a null field simply returns value, so the first
                // subscription needs no special case.
                this.percentDoneHandler = ((Stream.PercentDoneEventHandler)(((Delegate.Combine(this.percentDoneHandler, value)))));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.percentDoneHandler = ((Stream.PercentDoneEventHandler)(((Delegate.Remove(this.percentDoneHandler, value)))));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1) {
            // With several subscribers they run in the order they were added, and an exception
            // from one stops the rest from running.
            Stream.PercentDoneEventHandler handler = this.percentDoneHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        public void FirePercentDone(object sender, PercentDoneEventArgs args) {
            Stream.PercentDoneEventHandler handler = this.percentDoneHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        public event Stream.ProgressInfoEventHandler OnProgressInfo {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                // Combining with a null value returns the current field unchanged, so adding null
                // has no effect.
                this.progressInfoHandler = ((Stream.ProgressInfoEventHandler)(((Delegate.Combine(this.progressInfoHandler, value)))));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                // Removing a delegate that was never added leaves the field unchanged; if one
                // delegate was added twice, a single remove takes out only its last occurrence.
                this.progressInfoHandler = ((Stream.ProgressInfoEventHandler)(((Delegate.Remove(this.progressInfoHandler, value)))));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1) {
            Stream.ProgressInfoEventHandler handler = this.progressInfoHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        public void FireProgressInfo(object sender, ProgressInfoEventArgs args) {
            // Handlers run synchronously on the calling thread, so FireProgressInfo returns only
            // after every subscriber has finished.
            Stream.ProgressInfoEventHandler handler = this.progressInfoHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        public event Stream.TextDataEventHandler OnTextData {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.textDataHandler = ((Stream.TextDataEventHandler)(((Delegate.Combine(this.textDataHandler, value)))));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.textDataHandler = ((Stream.TextDataEventHandler)(((Delegate.Remove(this.textDataHandler, value)))));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected void raise_OnTextData(object value0, TextDataEventArgs value1) {
            Stream.TextDataEventHandler handler = this.textDataHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        public void FireTextData(object sender, TextDataEventArgs args) {
            Stream.TextDataEventHandler handler = this.textDataHandler;
            // A null check on the local copy makes firing with no subscribers a no-op rather than
            // a NullReferenceException.
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        public event Stream.BinaryDataEventHandler OnBinaryData {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.binaryDataHandler = ((Stream.BinaryDataEventHandler)(((Delegate.Combine(this.binaryDataHandler, value)))));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.binaryDataHandler = ((Stream.BinaryDataEventHandler)(((Delegate.Remove(this.binaryDataHandler, value)))));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1) {
            Stream.BinaryDataEventHandler handler = this.binaryDataHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        public void FireBinaryData(object sender, BinaryDataEventArgs args) {
            Stream.BinaryDataEventHandler handler = this.binaryDataHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        public event Stream.TaskCompletedEventHandler OnTaskCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.taskCompletedHandler = ((Stream.TaskCompletedEventHandler)(((Delegate.Combine(this.taskCompletedHandler, value)))));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.taskCompletedHandler = ((Stream.TaskCompletedEventHandler)(((Delegate.Remove(this.taskCompletedHandler, value)))));
            }
        }

        [System.Runtime.CompilerServices.SpecialName()]
        protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1) {
            // The raise_ and Fire variants for each event differ only in access level; both read
            // the field once and invoke that snapshot.
            Stream.TaskCompletedEventHandler handler = this.taskCompletedHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }

        public void FireTaskCompleted(object sender, TaskCompletedEventArgs args) {
            Stream.TaskCompletedEventHandler handler = this.taskCompletedHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        /// <summary>
        /// Reads and writes through the ClsBase view rather than ClsStream, as HeartbeatMs and
        /// LastMethodSuccess do; a null m_impl reads as false and drops writes.
        /// </summary>
        public unsafe bool AbortCurrent {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                return Module1.bpk(((ClsBase*)(native)));
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.bpj(((ClsBase*)(native)), value);
                }
            }
        }
        
        /// <summary>
        /// Read-only, with no setter; a null m_impl reports false rather than throwing.
        /// </summary>
        public unsafe bool CanRead {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                return Module1.htb(native);
            }
        }
        
        public unsafe bool CanWrite {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                return Module1.hta(native);
            }
        }
        
        /// <summary>
        /// A null m_impl reports false, which a caller cannot tell apart from a stream with nothing
        /// buffered.
        /// </summary>
        public unsafe bool DataAvailable {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                return Module1.hsz(native);
            }
        }
        
        /// <summary>
        /// A null m_impl reads as 0 and ignores writes; no range check is made here, so any int,
        /// including zero or negative, reaches Module1.hsx.
        /// </summary>
        public unsafe int DefaultChunkSize {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                return Module1.hsy(native);
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hsx(native, value);
                }
            }
        }
        
        /// <summary>
        /// Returns false, not true, when m_impl is null, so this property alone cannot show that no
        /// native stream is present.
        /// </summary>
        public unsafe bool EndOfStream {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                return Module1.hsw(native);
            }
        }
        
        public unsafe int HeartbeatMs {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Uses the ClsBase getter bie and setter bid instead of a ClsStream-specific call.
                return Module1.bie(((ClsBase*)(native)));
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.bid(((ClsBase*)(native)), value);
                }
            }
        }
        
        public unsafe bool IsWriteClosed {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                // Read-only; false both for a null m_impl and for a write side the native object
                // reports as open.
                return Module1.hsv(native);
            }
        }
        
        public unsafe bool LastMethodSuccess {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                // Uses the same Module1.bht/bhs pair as SecureString.LastMethodSuccess, applied
                // through the ClsBase view.
                return Module1.bht(((ClsBase*)(native)));
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.bhs(((ClsBase*)(native)), value);
                }
            }
        }
        
        public unsafe long Length {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // 64-bit length via hsu/hst; Length32 uses a separate int-typed pair hss/hsr, and
                // an int cannot hold lengths above 2,147,483,647.
                return Module1.hsu(native);
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hst(native, value);
                }
            }
        }
        
        public unsafe int Length32 {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Returns whatever the int-typed native getter gives; no conversion from the long
                // Length happens in this wrapper.
                return Module1.hss(native);
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hsr(native, value);
                }
            }
        }
        
        public unsafe long NumReceived {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Read-only 64-bit counter; 0 for a null m_impl as well as for nothing received.
                return Module1.hsq(native);
            }
        }
        
        public unsafe long NumSent {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Read-only 64-bit counter read through hsp, with the same 0 fallback as
                // NumReceived.
                return Module1.hsp(native);
            }
        }
        
        public unsafe int ReadFailReason {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Numeric code passed through as-is; a null m_impl also yields 0, so the two cases
                // look the same to the caller.
                return Module1.hso(native);
            }
        }
        
        public unsafe int ReadTimeoutMs {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Value goes to the native side unchanged; a null m_impl reads 0 and drops writes.
                return Module1.hsn(native);
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hsm(native, value);
                }
            }
        }
        
        public unsafe bool SinkFileAppend {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                // Boolean flag forwarded to hsj/hsi, with false returned when m_impl is null.
                return Module1.hsj(native);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hsi(native, value);
                }
            }
        }
        
        public unsafe int SourceFilePart {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Stored and read through native calls only; no relation to SourceFilePartSize is
                // checked in this wrapper.
                return Module1.hsf(native);
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hse(native, value);
                }
            }
        }
        
        public unsafe int SourceFilePartSize {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // No bounds check here, so zero or negative sizes reach Module1.hsc unchanged.
                return Module1.hsd(native);
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hsc(native, value);
                }
            }
        }
        
        public unsafe bool StringBom {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return false;
                }
                // Boolean flag forwarded to hsb/hsa, with the usual false fallback for a null
                // m_impl.
                return Module1.hsb(native);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hsa(native, value);
                }
            }
        }
        
        public unsafe int WriteFailReason {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Read-only code from hrx; 0 for a null m_impl, matching ReadFailReason's
                // fallback.
                return Module1.hrx(native);
            }
        }
        
        public unsafe int WriteTimeoutMs {
            get {
                ClsStream* native = this.m_impl;
                if ((native == null)) {
                    return 0;
                }
                // Mirrors ReadTimeoutMs but through hrw/hrv, so the read and write timeouts are
                // held separately.
                return Module1.hrw(native);
            }
            set {
                ClsStream* native = this.m_impl;
                if ((native != null)) {
                    Module1.hrv(native, value);
                }
            }
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoadTaskCaller(Task task) {
            // Each early return leaves m_impl untouched, so a failed load keeps the current native
            // stream.
            if ((task == null)) {
                return false;
            }
            ClsTask* taskImpl = ((ClsTask*)(task.getImpl()));
            if ((taskImpl == null)) {
                return false;
            }
            // Module1.bmm is called with the task pointer and the argument 35, and the result is
            // cast to ClsStream*; null means nothing usable came back.
            ClsStream* retObj = ((ClsStream*)(Module1.bmm(taskImpl, 35)));
            if ((retObj == null)) {
                return false;
            }
            // The previous pointer goes to Module1.bml before the new one goes to Module1.bit, the
            // same call the constructors make on the pointer they keep.
            ClsStream* oldImpl = this.m_impl;
            if ((oldImpl != null)) {
                Module1.bml(((RefCountedObject*)(oldImpl)));
            }
            Module1.bit(((RefCountedObject*)(retObj)));
            this.m_impl = retObj;
            return true;
        }
        
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Explicit disposal runs jjg and returns, so jjh runs only when disposing is false.
            if (disposing) {
                jjg();
                return;
            }
            jjh();
        }
        
        public void Dispose() {
            // Dispose(true) has already run jjg, so the runtime is asked not to finalize this
            // instance afterwards.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Each delegate takes the sender and a type-specific args object; these are the types of
        /// the six handler fields and events above.
        /// </summary>
        public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
        
        public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
        
        public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
        
        public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);

        public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

        public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
    }
}

/*
 * Wraps a native ClsCodeSign object. Both constructors store the pointer, pass it (cast to
 * RefCountedObject*) to Module1.bit when it is non-null, and write 564 to the static Module1.ahx.
 * Six events each keep a private delegate field. Their add and remove accessors lock the instance,
 * while the raise_ and Fire methods copy the field into a local before the null test and call.
 * HeartbeatMs and LastMethodSuccess forward through a ClsBase view of the native object, returning
 * 0 or false, or ignoring writes, when it is null. EnableEvents always reports true and ignores
 * assignments.
 */
namespace Chilkat {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    
    
    public partial class CodeSign : IDisposable {
        
        private object m_lockImpl;
        
        /// <summary>
        /// Native object behind this wrapper. When it is null, property getters return 0 or false
        /// and setters do nothing.
        /// </summary>
        private unsafe ClsCodeSign* m_impl;

        /// <summary>
        /// Stores the given pointer as it is and, only when it is non-null, passes it to
        /// Module1.bit as a RefCountedObject*. A null pointer skips that call but still reaches the
        /// static write.
        /// </summary>
        public unsafe CodeSign(void* impl) {
            this.m_impl = ((ClsCodeSign*)(impl));
            this.m_lockImpl = new object();
            ClsCodeSign* impl0 = this.m_impl;
            if ((impl0 != null)) {
                Module1.bit(((RefCountedObject*)(impl0)));
            }
            // Writes the same constant to a static field shared by all instances, so every
            // construction repeats the write whatever the pointer is.
            Module1.ahx = 564;
        }
        
        /// <summary>
        /// Gets a new native object from Module1.ccp, then follows the same null-guarded bit call
        /// and static write as the pointer constructor.
        /// </summary>
        public unsafe CodeSign() {
            this.m_lockImpl = new object();
            ClsCodeSign* retImpl0 = Module1.ccp();
            this.m_impl = retImpl0;
            if ((retImpl0 != null)) {
                Module1.bit(((RefCountedObject*)(retImpl0)));
            }
            Module1.ahx = 564;
        }
        
        /// <summary>
        /// Returns the stored pointer as an untyped void*, the same form that CodeSign(void*)
        /// accepts. It may be null.
        /// </summary>
        public unsafe void* getImpl() {
            return ((void*)(this.m_impl));
        }
        
        /// <summary>
        /// The getter always returns true and the setter discards its value, so nothing in this
        /// class changes with it.
        /// </summary>
        public bool EnableEvents {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get {
                return true;
            }
            [param: MarshalAsAttribute(UnmanagedType.U1)]
            set {
            }
        }
        
        /// <summary>
        /// One delegate type per event. Each takes the sender and a typed args object.
        /// </summary>
        public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
        
        public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
        
        public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
        
        public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
        
        public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
        
        public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);
        
        /// <summary>
        /// Backing fields for the six events. Each is null while no handler is subscribed, and
        /// Delegate.Remove of the last handler sets it back to null.
        /// </summary>
        private CodeSign.AbortCheckEventHandler m_abortCheckHandler;
        
        private CodeSign.PercentDoneEventHandler m_percentDoneHandler;
        
        private CodeSign.ProgressInfoEventHandler m_progressInfoHandler;
        
        private CodeSign.TextDataEventHandler m_textDataHandler;
        
        private CodeSign.BinaryDataEventHandler m_binaryDataHandler;
        
        private CodeSign.TaskCompletedEventHandler m_taskCompletedHandler;
        
        /// <summary>
        /// Synchronized accessors lock on this instance, so two threads subscribing at once cannot
        /// lose an update in the read-combine-write of the field.
        /// </summary>
        public event CodeSign.AbortCheckEventHandler OnAbortCheck {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.m_abortCheckHandler = ((CodeSign.AbortCheckEventHandler)(System.Delegate.Combine(this.m_abortCheckHandler, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.m_abortCheckHandler = ((CodeSign.AbortCheckEventHandler)(System.Delegate.Remove(this.m_abortCheckHandler, value)));
            }
        }
        
        /// <summary>
        /// Copies the field into a local before testing it, so a handler removed on another thread
        /// after the test cannot cause a call through null. A multicast delegate runs its handlers
        /// on the caller's thread in subscription order.
        /// </summary>
        [SpecialName()]
        protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1) {
            CodeSign.AbortCheckEventHandler handler = this.m_abortCheckHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        /// <summary>
        /// Same body as raise_OnAbortCheck, but public, so code outside the class can raise the
        /// event. The sender is whatever the caller passes, not necessarily this instance.
        /// </summary>
        public void FireAbortCheck(object sender, AbortCheckEventArgs args) {
            CodeSign.AbortCheckEventHandler handler = this.m_abortCheckHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        /// <summary>
        /// Same synchronized add/remove pattern as OnAbortCheck, for the percent-done handlers.
        /// </summary>
        public event CodeSign.PercentDoneEventHandler OnPercentDone {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.m_percentDoneHandler = ((CodeSign.PercentDoneEventHandler)(System.Delegate.Combine(this.m_percentDoneHandler, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.m_percentDoneHandler = ((CodeSign.PercentDoneEventHandler)(System.Delegate.Remove(this.m_percentDoneHandler, value)));
            }
        }
        
        /// <summary>
        /// Same copy-then-invoke pattern as raise_OnAbortCheck. With no handlers it does nothing.
        /// </summary>
        [SpecialName()]
        protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1) {
            CodeSign.PercentDoneEventHandler handler = this.m_percentDoneHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        /// <summary>
        /// Public twin of raise_OnPercentDone with an identical body.
        /// </summary>
        public void FirePercentDone(object sender, PercentDoneEventArgs args) {
            CodeSign.PercentDoneEventHandler handler = this.m_percentDoneHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        /// <summary>
        /// Same synchronized add/remove pattern, for the progress-info handlers.
        /// </summary>
        public event CodeSign.ProgressInfoEventHandler OnProgressInfo {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.m_progressInfoHandler = ((CodeSign.ProgressInfoEventHandler)(System.Delegate.Combine(this.m_progressInfoHandler, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.m_progressInfoHandler = ((CodeSign.ProgressInfoEventHandler)(System.Delegate.Remove(this.m_progressInfoHandler, value)));
            }
        }
        
        [SpecialName()]
        protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1) {
            CodeSign.ProgressInfoEventHandler handler = this.m_progressInfoHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        /// <summary>
        /// Invokes a local copy of the field, so an unsubscribe on another thread cannot cause a
        /// call through null.
        /// </summary>
        public void FireProgressInfo(object sender, ProgressInfoEventArgs args) {
            CodeSign.ProgressInfoEventHandler handler = this.m_progressInfoHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        /// <summary>
        /// Same synchronized add/remove pattern, for the text-data handlers.
        /// </summary>
        public event CodeSign.TextDataEventHandler OnTextData {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.m_textDataHandler = ((CodeSign.TextDataEventHandler)(System.Delegate.Combine(this.m_textDataHandler, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.m_textDataHandler = ((CodeSign.TextDataEventHandler)(System.Delegate.Remove(this.m_textDataHandler, value)));
            }
        }
        
        [SpecialName()]
        protected void raise_OnTextData(object value0, TextDataEventArgs value1) {
            CodeSign.TextDataEventHandler handler = this.m_textDataHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        public void FireTextData(object sender, TextDataEventArgs args) {
            CodeSign.TextDataEventHandler handler = this.m_textDataHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        /// <summary>
        /// Same synchronized add/remove pattern, for the binary-data handlers.
        /// </summary>
        public event CodeSign.BinaryDataEventHandler OnBinaryData {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.m_binaryDataHandler = ((CodeSign.BinaryDataEventHandler)(System.Delegate.Combine(this.m_binaryDataHandler, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.m_binaryDataHandler = ((CodeSign.BinaryDataEventHandler)(System.Delegate.Remove(this.m_binaryDataHandler, value)));
            }
        }
        
        [SpecialName()]
        protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1) {
            CodeSign.BinaryDataEventHandler handler = this.m_binaryDataHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        /// <summary>
        /// Public twin of raise_OnBinaryData. Args go to every subscribed handler as they are.
        /// </summary>
        public void FireBinaryData(object sender, BinaryDataEventArgs args) {
            CodeSign.BinaryDataEventHandler handler = this.m_binaryDataHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        /// <summary>
        /// Same synchronized add/remove pattern, for the task-completed handlers.
        /// </summary>
        public event CodeSign.TaskCompletedEventHandler OnTaskCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                this.m_taskCompletedHandler = ((CodeSign.TaskCompletedEventHandler)(System.Delegate.Combine(this.m_taskCompletedHandler, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                this.m_taskCompletedHandler = ((CodeSign.TaskCompletedEventHandler)(System.Delegate.Remove(this.m_taskCompletedHandler, value)));
            }
        }
        
        [SpecialName()]
        protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1) {
            CodeSign.TaskCompletedEventHandler handler = this.m_taskCompletedHandler;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        /// <summary>
        /// Public twin of raise_OnTaskCompleted. With no subscribers the call does nothing.
        /// </summary>
        public void FireTaskCompleted(object sender, TaskCompletedEventArgs args) {
            CodeSign.TaskCompletedEventHandler handler = this.m_taskCompletedHandler;
            if ((handler != null)) {
                handler(sender, args);
            }
        }
        
        /// <summary>
        /// Reads and writes through the ClsBase view of the native object with bie and bid. The
        /// getter returns 0 and the setter does nothing when there is no native object, so reading
        /// 0 does not prove that 0 was set.
        /// </summary>
        public unsafe int HeartbeatMs {
            get {
                ClsCodeSign* impl0 = this.m_impl;
                if ((impl0 == null)) {
                    return 0;
                }
                return Module1.bie(((ClsBase*)(impl0)));
            }
            set {
                ClsCodeSign* impl0 = this.m_impl;
                if ((impl0 != null)) {
                    Module1.bid(((ClsBase*)(impl0)), value);
                }
            }
        }
        
        /// <summary>
        /// The getter returns false when there is no native object, which cannot be told apart from
        /// a native false. The setter goes through bhs and is ignored when the pointer is null.
        /// </summary>
        public unsafe bool LastMethodSuccess {
            [return: MarshalAsAttribute(UnmanagedType.U1)]
            get {
                ClsCodeSign* impl0 = this.m_impl;
                if ((impl0 == null)) {
                    return false;
                }
                return Module1.bht(((ClsBase*)(impl0)));
            }
            [param: MarshalAsAttribute(UnmanagedType.U1)]
            set {
                ClsCodeSign* impl0 = this.m_impl;
                if ((impl0 != null)) {
                    Module1.bhs(((ClsBase*)(impl0)), value);
                }
            }
        }
        
        /// <summary>
        /// A_0 true runs jim and returns. False runs jin instead, so each call runs exactly one of
        /// the two.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool A_0) {
            if (A_0) {
                this.jim();
                return;
            }
            this.jin();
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

namespace Chilkat {
    using System;
    using System.Runtime.InteropServices;

    public partial class TaskChain : IDisposable
    {
        /// <summary>
        /// Guards every method that touches the native object. Property getters and setters never
        /// take it, and they only check for null.
        /// </summary>
        private Object m_lockImpl;
        /// <summary>
        /// Null when creation failed or a null pointer was passed in. Every member then returns its
        /// default value (false, 0 or null) or does nothing.
        /// </summary>
        private unsafe ClsTaskChain* m_impl;
        private AbortCheckEventHandler m_onAbortCheck;
        private PercentDoneEventHandler m_onPercentDone;
        private ProgressInfoEventHandler m_onProgressInfo;
        private TextDataEventHandler m_onTextData;
        private BinaryDataEventHandler m_onBinaryData;
        private TaskCompletedEventHandler m_onTaskCompleted;

        /// <summary>
        ///
        /// This must be for internal Chilkat use only!
        /// </summary>
        public unsafe TaskChain(void* impl)
        {
            // The passed pointer gets its own AddRef, so this wrapper holds a reference of its
            // own, separate from the caller's.
            m_impl = (ClsTaskChain*)impl;
            m_lockImpl = new Object();
            if (m_impl != null) { CkNative.M_CkBase_AddRef((void*)m_impl); }
            CkNative.m_objectState = 5;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public unsafe TaskChain()
        {
            m_lockImpl = new Object();
            // If creation returns null, no AddRef is made and the object stays unusable rather
            // than throwing.
            m_impl = CkNative.M_CkTaskChain_Create();
            if (m_impl != null) { CkNative.M_CkBase_AddRef((void*)m_impl); }
            CkNative.m_objectState = 5;
        }

        /// <summary>
        /// For internal use. Do not call directly.
        /// </summary>
        public unsafe void* getImpl()
        {
            return m_impl;
        }

        public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
        public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
        public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
        public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
        public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
        public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

        /// <summary>
        /// This is not used within the context of a task chain.
        /// </summary>
        public bool EnableEvents
        {
            // The getter always returns true and the setter discards its value, so setting this
            // has no effect on a task chain.
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get { return true; }
            [param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set { }
        }

        /// <summary>
        /// Called by the task chain if a method like DownloadFile has the AbortCheck property set equal
        /// to this task chain object.
        /// </summary>
        public event AbortCheckEventHandler OnAbortCheck
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a handler when the delegate is recombined.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onAbortCheck = (AbortCheckEventHandler)System.Delegate.Combine(m_onAbortCheck, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onAbortCheck = (AbortCheckEventHandler)System.Delegate.Remove(m_onAbortCheck, value); }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OnAbortCheck(object sender, AbortCheckEventArgs e)
        {
            // The field is copied to a local first, so a handler removed on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            AbortCheckEventHandler handler = m_onAbortCheck;
            if (handler != null) { handler(sender, e);}
        }

        /// <summary>
        /// Fire an event of type Chilkat.TaskChain.AbortCheckEventArgs
        /// </summary>
        public void FireAbortCheck(Object sender, AbortCheckEventArgs args)
        {
            // Same as raise_OnAbortCheck, but public, so code outside the class can raise the
            // event with its own sender.
            AbortCheckEventHandler handler = m_onAbortCheck;
            if (handler != null) { handler(sender, args);}
        }
        /// <summary>
        /// Called by the task chain if a method like DownloadFile has the PercentDone property set equal
        /// to this task chain object.
        /// </summary>
        public event PercentDoneEventHandler OnPercentDone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onPercentDone = (PercentDoneEventHandler)System.Delegate.Combine(m_onPercentDone, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onPercentDone = (PercentDoneEventHandler)System.Delegate.Remove(m_onPercentDone, value); }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OnPercentDone(object sender, PercentDoneEventArgs e)
        {
            PercentDoneEventHandler handler = m_onPercentDone;
            if (handler != null) { handler(sender, e);}
        }

        /// <summary>
        /// Fire an event of type Chilkat.TaskChain.PercentDoneEventArgs
        /// </summary>
        public void FirePercentDone(Object sender, PercentDoneEventArgs args)
        {
            PercentDoneEventHandler handler = m_onPercentDone;
            if (handler != null) { handler(sender, args);}
        }
        /// <summary>
        /// Used to provide progress information while a task runs.
        /// </summary>
        public event ProgressInfoEventHandler OnProgressInfo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onProgressInfo = (ProgressInfoEventHandler)System.Delegate.Combine(m_onProgressInfo, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onProgressInfo = (ProgressInfoEventHandler)System.Delegate.Remove(m_onProgressInfo, value); }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OnProgressInfo(object sender, ProgressInfoEventArgs e)
        {
            ProgressInfoEventHandler handler = m_onProgressInfo;
            if (handler != null) { handler(sender, e);}
        }

        /// <summary>
        /// Fire an event of type Chilkat.TaskChain.ProgressInfoEventArgs
        /// </summary>
        public void FireProgressInfo(Object sender, ProgressInfoEventArgs args)
        {
            ProgressInfoEventHandler handler = m_onProgressInfo;
            if (handler != null) { handler(sender, args);}
        }
        /// <summary>
        /// Called when text data is received incrementally.
        /// </summary>
        public event TextDataEventHandler OnTextData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onTextData = (TextDataEventHandler)System.Delegate.Combine(m_onTextData, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onTextData = (TextDataEventHandler)System.Delegate.Remove(m_onTextData, value); }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OnTextData(object sender, TextDataEventArgs e)
        {
            TextDataEventHandler handler = m_onTextData;
            if (handler != null) { handler(sender, e);}
        }

        /// <summary>
        /// Fire an event of type Chilkat.TaskChain.TextDataEventArgs
        /// </summary>
        public void FireTextData(Object sender, TextDataEventArgs args)
        {
            TextDataEventHandler handler = m_onTextData;
            if (handler != null) { handler(sender, args);}
        }
        /// <summary>
        /// Called when binary data is received incrementally.
        /// </summary>
        public event BinaryDataEventHandler OnBinaryData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onBinaryData = (BinaryDataEventHandler)System.Delegate.Combine(m_onBinaryData, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onBinaryData = (BinaryDataEventHandler)System.Delegate.Remove(m_onBinaryData, value); }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OnBinaryData(object sender, BinaryDataEventArgs e)
        {
            BinaryDataEventHandler handler = m_onBinaryData;
            if (handler != null) { handler(sender, e);}
        }

        /// <summary>
        /// Fire an event of type Chilkat.TaskChain.BinaryDataEventArgs
        /// </summary>
        public void FireBinaryData(Object sender, BinaryDataEventArgs args)
        {
            BinaryDataEventHandler handler = m_onBinaryData;
            if (handler != null) { handler(sender, args);}
        }
        /// <summary>
        /// Indicates that a task was completed.
        /// </summary>
        public event TaskCompletedEventHandler OnTaskCompleted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_onTaskCompleted = (TaskCompletedEventHandler)System.Delegate.Combine(m_onTaskCompleted, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_onTaskCompleted = (TaskCompletedEventHandler)System.Delegate.Remove(m_onTaskCompleted, value); }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected void raise_OnTaskCompleted(object sender, TaskCompletedEventArgs e)
        {
            TaskCompletedEventHandler handler = m_onTaskCompleted;
            if (handler != null) { handler(sender, e);}
        }

        /// <summary>
        /// Fire an event of type Chilkat.TaskChain.TaskCompletedEventArgs
        /// </summary>
        public void FireTaskCompleted(Object sender, TaskCompletedEventArgs args)
        {
            TaskCompletedEventHandler handler = m_onTaskCompleted;
            if (handler != null) { handler(sender, args);}
        }

        /// <summary>
        /// True once the task chain has finished running.
        /// </summary>
        public unsafe bool Finished
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                // No lock is taken and the object tag is not checked here, unlike the methods
                // below.
                if (m_impl == null) { return false; }
                bool retval = CkNative.M_CkTaskChain_getFinished((void*)m_impl);
                return retval;
            }
        }
        /// <summary>
        /// The heartbeat delay (in milliseconds).
        /// </summary>
        public unsafe int HeartbeatMs
        {
            get {
                if (m_impl == null) { return 0; }
                // The task chain pointer is cast to ClsBase* to reach the shared base fields; the
                // setter below is silently ignored when the pointer is null.
                return CkNative.M_ClsBase_getHeartbeatMs((ClsBase*)m_impl);
            }

            set {
                if (m_impl != null) { CkNative.M_ClsBase_putHeartbeatMs((ClsBase*)m_impl, value);}
            }
        
        }
        /// <summary>
        /// True if the task chain is in the inert state.
        /// </summary>
        public unsafe bool Inert
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (m_impl == null) { return false; }
                return CkNative.M_CkTaskChain_getInert((void*)m_impl);
            }
        }
        /// <summary>
        /// Corresponds to the value of the LastMethodSuccess property just after the task chain is run.
        /// </summary>
        public unsafe bool LastMethodSuccess
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (m_impl == null) { return false; }
                // This reads the flag that every locked method below sets to false before its
                // native call and to the outcome after it.
                return CkNative.M_ClsBase_getLastMethodSuccess((ClsBase*)m_impl);
            }
            [param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                if (m_impl != null) { CkNative.M_ClsBase_putLastMethodSuccess((ClsBase*)m_impl, value);}
            }
        
        }
        /// <summary>
        /// True while the task chain is running.
        /// </summary>
        public unsafe bool Live
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (m_impl == null) { return false; }
                return CkNative.M_CkTaskChain_getLive((void*)m_impl);
            }
        }
        /// <summary>
        /// The number of tasks in the chain.
        /// </summary>
        public unsafe int NumTasks
        {
            get {
                if (m_impl == null) { return 0; }
                return CkNative.M_CkTaskChain_getNumTasks((void*)m_impl);
            }
        }
        /// <summary>
        /// The status of the task chain as an integer.
        /// </summary>
        public unsafe int StatusInt
        {
            get {
                if (m_impl == null) { return 0; }
                return CkNative.M_CkTaskChain_getStatusInt((void*)m_impl);
            }
        }
        /// <summary>
        /// Set to true to stop the task chain if a task executes unsuccessfully.
        /// </summary>
        public unsafe bool StopOnFailedTask
        {
            [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                if (m_impl == null) { return false; }
                return CkNative.M_CkTaskChain_getStopOnFailedTask((void*)m_impl);
            }
            [param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                if (m_impl != null) { CkNative.M_CkTaskChain_putStopOnFailedTask((void*)m_impl, value);}
            }
        
        }
        /// <summary>
        /// Cancels the task chain. Returns false if the task chain has no valid
        /// underlying object.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Cancel()
        {
            // Every return path must call Monitor.Exit before returning; any new early return has
            // to do the same or the lock stays held. Monitor is reentrant, so a call made on a
            // thread that already holds this lock, such as one inside RunSynchronously, proceeds,
            // while calls from other threads wait.
            System.Threading.Monitor.Enter(m_lockImpl);
            if (m_impl == null) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            // The object header must carry this fixed tag; on a mismatch the call returns false
            // without touching the success flag or calling into the native code.
            if (((ClsBase*)m_impl)->m_objMagic != unchecked((int)(2568045738u))) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            ((ClsBase*)m_impl)->m_lastMethodSuccess = false;
            // The success flag was cleared first, so if this call does not return normally,
            // LastMethodSuccess reads false rather than a stale true.
            bool retval = CkNative.M_CkTaskChain_Cancel((void*)m_impl);
            ((ClsBase*)m_impl)->m_lastMethodSuccess = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        /// <summary>
        /// Returns the specified task in the task chain. Returns NULL if
        /// the index is out of range. The indexing starts at 0.
        /// 
        /// </summary>
        public unsafe Task GetTask(int index)
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            if (m_impl == null) { System.Threading.Monitor.Exit(m_lockImpl); return null; }
            if (((ClsBase*)m_impl)->m_objMagic != unchecked((int)(2568045738u))) { System.Threading.Monitor.Exit(m_lockImpl); return null; }
            ((ClsBase*)m_impl)->m_lastMethodSuccess = false;
            ClsTask* tmpImpl;
            // An out-of-range index yields null, which leaves LastMethodSuccess false. For
            // example, with NumTasks 3, indexes 0 to 2 succeed and 3 returns null.
            tmpImpl = CkNative.M_CkTaskChain_GetTask((void*)m_impl, index);
            if (tmpImpl != null) { ((ClsBase*)m_impl)->m_lastMethodSuccess = true; }
            Task tmpObj = null;
            if (tmpImpl != null)
            {
                // Each call builds a new Task wrapper, so two calls with the same index return
                // distinct objects.
                tmpObj = new Task((void*)tmpImpl);
            }
            System.Threading.Monitor.Exit(m_lockImpl);
            return tmpObj;
        }

        /// <summary>
        /// Starts the task chain running in the background. The tasks in the
        /// chain are executed one at a time. The Live property may be examined
        /// at any time to determine whether the chain is still running.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Run()
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            if (m_impl == null) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            if (((ClsBase*)m_impl)->m_objMagic != unchecked((int)(2568045738u))) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            ((ClsBase*)m_impl)->m_lastMethodSuccess = false;
            // Run only starts the chain. A true result means it was started, not that the tasks
            // succeeded; check Live and Finished for that.
            bool retval = CkNative.M_CkTaskChain_Run((void*)m_impl);
            ((ClsBase*)m_impl)->m_lastMethodSuccess = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        /// <summary>
        /// Runs the task chain in the calling thread. The call does not return
        /// until the task chain is finished or canceled.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool RunSynchronously()
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            if (m_impl == null) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            if (((ClsBase*)m_impl)->m_objMagic != unchecked((int)(2568045738u))) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            ((ClsBase*)m_impl)->m_lastMethodSuccess = false;
            // The lock is held for the whole synchronous run. Cancel, Wait, SleepMs and GetTask
            // from other threads block until the chain finishes, unless the chain is canceled from
            // a thread that does not need this lock.
            bool retval = CkNative.M_CkTaskChain_RunSynchronously((void*)m_impl);
            ((ClsBase*)m_impl)->m_lastMethodSuccess = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        /// <summary>
        /// Sleeps the current task for the specified number of milliseconds.
        /// While sleeping from within an event callback, the current task chain is
        /// allowed to continue running without blocking. The event callback will
        /// return after the specified number of milliseconds.  This
        /// method is normally called from within one of the event callbacks.
        /// </summary>
        public unsafe void SleepMs(int numMs)
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            if (m_impl == null) { System.Threading.Monitor.Exit(m_lockImpl); return; }
            if (((ClsBase*)m_impl)->m_objMagic != unchecked((int)(2568045738u))) { System.Threading.Monitor.Exit(m_lockImpl); return; }
            ((ClsBase*)m_impl)->m_lastMethodSuccess = false;
            // The native sleep runs while this lock is held, so other threads calling locked
            // methods wait at least numMs.
            CkNative.M_ClsTaskBase_SleepMs((_clsTaskBase*)m_impl, numMs);
            ((ClsBase*)m_impl)->m_lastMethodSuccess = true;
            System.Threading.Monitor.Exit(m_lockImpl);
        }

        /// <summary>
        /// Blocks the current task from executing until the current task chain completes, or
        /// when a specified maximum amount of time has elapsed.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool Wait(int maxWaitMs)
        {
            System.Threading.Monitor.Enter(m_lockImpl);
            if (m_impl == null) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            if (((ClsBase*)m_impl)->m_objMagic != unchecked((int)(2568045738u))) { System.Threading.Monitor.Exit(m_lockImpl); return false; }
            ((ClsBase*)m_impl)->m_lastMethodSuccess = false;
            // The result of the native Wait is returned as is and also stored as
            // LastMethodSuccess.
            bool retval = CkNative.M_CkTaskChain_Wait((void*)m_impl, maxWaitMs);
            ((ClsBase*)m_impl)->m_lastMethodSuccess = retval;
            System.Threading.Monitor.Exit(m_lockImpl);
            return retval;
        }

        /// <summary>
        /// This attribute permits corrupted-state exceptions to be handled within this method on
        /// .NET Framework 4.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Explicit disposal goes through ReleaseImpl. The finalizer path (disposing false)
            // goes through FinalizeImpl instead, because other managed objects may already be
            // gone.
            if (disposing) {
                this.ReleaseImpl();
            } else {
                this.FinalizeImpl();
            }
        }


        public void Dispose()
        {
            Dispose(true);
            // This keeps the runtime from finalizing the object after ReleaseImpl has run, so
            // FinalizeImpl is never reached for an object that was already disposed.
            System.GC.SuppressFinalize(this);
        }
    }
}

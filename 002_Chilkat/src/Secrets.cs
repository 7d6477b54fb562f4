namespace Chilkat
{
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using Chilkat;

/// <nodoc> 
public partial class Secrets : IDisposable 

	{
        /// <summary>
        /// Serves as a lock object; nothing in this partial class locks on it, so any
        /// synchronization of native calls relies on code elsewhere in the class.
        /// </summary>
        private object m_lockImpl;
        /// <summary>
        /// Native object behind every property; null when creation failed, and every accessor
        /// checks it before calling into the library.
        /// </summary>
        unsafe private ClsSecrets* m_impl;

        /// <summary>
        /// Called by Chilkat to allow the application to abort any
        /// long-running method.
        /// </summary>
        public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
        private AbortCheckEventHandler m_abortCheck;

        /// <summary>
        /// Called by Chilkat to allow the application to abort any
        /// long-running method.
        /// </summary>
        public event AbortCheckEventHandler OnAbortCheck
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns a new delegate, so the field is replaced, not mutated;
                // Synchronized on the accessor locks this instance, so concurrent add and remove
                // calls cannot lose a handler.
                m_abortCheck = (AbortCheckEventHandler)System.Delegate.Combine(m_abortCheck, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removing a handler that was never added leaves the field unchanged; removing the
                // last handler sets it to null, which the raise and fire methods test for.
                m_abortCheck = (AbortCheckEventHandler)System.Delegate.Remove(m_abortCheck, value);
            }

        }

        [SpecialName]
        protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1)
        {
            // Reads the field twice, so a handler removed on another thread between the test and
            // the call could leave a null delegate to invoke.
            if (m_abortCheck != null)
                m_abortCheck(value0, value1);
        }

        /// <summary>
        /// Fires the OnAbortCheck event.
        /// </summary>
        public void FireAbortCheck(object sender, AbortCheckEventArgs args)
        {
            // Public counterpart of raise_OnAbortCheck with the same behaviour; it does nothing
            // when no handler is attached.
            if (m_abortCheck != null)
                m_abortCheck(sender, args);
        }

        /// <summary>
        /// Called by Chilkat to update the percent-done during a long-running method.
        /// </summary>
        public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
        private PercentDoneEventHandler m_percentDone;

        /// <summary>
        /// Called by Chilkat to update the percent-done during a long-running method.
        /// </summary>
        public event PercentDoneEventHandler OnPercentDone
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_percentDone = (PercentDoneEventHandler)System.Delegate.Combine(m_percentDone, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_percentDone = (PercentDoneEventHandler)System.Delegate.Remove(m_percentDone, value);
            }

        }

        [SpecialName]
        protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1)
        {
            if (m_percentDone != null)
                m_percentDone(value0, value1);
        }

        /// <summary>
        /// Fires the OnPercentDone event.
        /// </summary>
        public void FirePercentDone(object sender, PercentDoneEventArgs args)
        {
            if (m_percentDone != null)
                m_percentDone(sender, args);
        }

        /// <summary>
        /// Called by Chilkat to provide information about progress.
        /// </summary>
        public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
        private ProgressInfoEventHandler m_progressInfo;

        /// <summary>
        /// Called by Chilkat to provide information about progress.
        /// </summary>
        public event ProgressInfoEventHandler OnProgressInfo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_progressInfo = (ProgressInfoEventHandler)System.Delegate.Combine(m_progressInfo, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_progressInfo = (ProgressInfoEventHandler)System.Delegate.Remove(m_progressInfo, value);
            }

        }

        [SpecialName]
        protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1)
        {
            if (m_progressInfo != null)
                m_progressInfo(value0, value1);
        }

        /// <summary>
        /// Fires the OnProgressInfo event.
        /// </summary>
        public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
        {
            if (m_progressInfo != null)
                m_progressInfo(sender, args);
        }

        /// <summary>
        /// Called by Chilkat when text data is received.
        /// </summary>
        public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
        private TextDataEventHandler m_textData;

        /// <summary>
        /// Called by Chilkat when text data is received.
        /// </summary>
        public event TextDataEventHandler OnTextData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_textData = (TextDataEventHandler)System.Delegate.Combine(m_textData, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_textData = (TextDataEventHandler)System.Delegate.Remove(m_textData, value);
            }

        }

        [SpecialName]
        protected void raise_OnTextData(object value0, TextDataEventArgs value1)
        {
            if (m_textData != null)
                m_textData(value0, value1);
        }

        /// <summary>
        /// Fires the OnTextData event.
        /// </summary>
        public void FireTextData(object sender, TextDataEventArgs args)
        {
            if (m_textData != null)
                m_textData(sender, args);
        }

        /// <summary>
        /// Called by Chilkat when binary data is received.
        /// </summary>
        public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
        private BinaryDataEventHandler m_binaryData;

        /// <summary>
        /// Called by Chilkat when binary data is received.
        /// </summary>
        public event BinaryDataEventHandler OnBinaryData
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_binaryData = (BinaryDataEventHandler)System.Delegate.Combine(m_binaryData, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_binaryData = (BinaryDataEventHandler)System.Delegate.Remove(m_binaryData, value);
            }

        }

        [SpecialName]
        protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1)
        {
            if (m_binaryData != null)
                m_binaryData(value0, value1);
        }

        /// <summary>
        /// Fires the OnBinaryData event.
        /// </summary>
        public void FireBinaryData(object sender, BinaryDataEventArgs args)
        {
            if (m_binaryData != null)
                m_binaryData(sender, args);
        }

        /// <summary>
        /// Called when an asynchronous task completes.
        /// </summary>
        public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);
        private TaskCompletedEventHandler m_taskCompleted;

        /// <summary>
        /// Called when an asynchronous task completes.
        /// </summary>
        public event TaskCompletedEventHandler OnTaskCompleted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_taskCompleted = (TaskCompletedEventHandler)System.Delegate.Combine(m_taskCompleted, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_taskCompleted = (TaskCompletedEventHandler)System.Delegate.Remove(m_taskCompleted, value);
            }

        }

        [SpecialName]
        protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1)
        {
            if (m_taskCompleted != null)
                m_taskCompleted(value0, value1);
        }

        /// <summary>
        /// Fires the OnTaskCompleted event.
        /// </summary>
        public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
        {
            if (m_taskCompleted != null)
                m_taskCompleted(sender, args);
        }

        /// <nodoc>
        unsafe public Secrets(void* impl)
        {
            // No reference is added for the caller's own count here; the bit call below takes one
            // more reference on behalf of this wrapper.
            m_impl = (ClsSecrets*)impl; // assume the caller has already incremented the ref count..
            m_lockImpl = new object(); 
            // Every wrapper that holds a non-null pointer takes a reference, whichever constructor
            // ran, so disposal must release exactly one.
            if (m_impl != null) Module1.bit((RefCountedObject*)m_impl);
            // Both constructors, and those of ServerSentEvent, store the same value in this shared
            // static field.
            Module1.ahx = 564; 
        }

        /// <nodoc>
        unsafe public Secrets()
        {
            m_lockImpl = new object(); 
            // The native object is created before the reference is taken; if creation returns
            // null, the wrapper stays usable but every property falls back to its default.
            m_impl = Module1.hcg();
            if (m_impl != null) Module1.bit((RefCountedObject*)m_impl);
            Module1.ahx = 564; 
        }

        /// <summary>
        /// Returns the raw pointer without adding a reference, so the pointer is valid only while
        /// this wrapper is alive and not disposed.
        /// </summary>
        unsafe public void* getImpl()
        {
            return (void*)m_impl;
        }
        /// <summary>
        /// Property for EnableEvents category ThreadSafe
        /// </summary>
        public bool EnableEvents
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Always reports true, and the setter ignores its value, so events cannot be
                // switched off through this property.
                return true;

            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
            }
        }
        /// <summary>
        /// Property for AutoSplit category ThreadSafe
        /// </summary>
        unsafe public bool AutoSplit
        {
            // MarshalAs U1 marshals the bool as a single byte to match the native one-byte
            // boolean.
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                // Copied into a local so the null test and the call use the same pointer value
                // even if the field changes.
                ClsSecrets* tmp_m_impl = m_impl;
                if (tmp_m_impl == null)
                {
                    // A wrapper without a native object reports false rather than throwing.
                    return false;
                }
				return Module1.hcf(tmp_m_impl);

            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsSecrets* tmp_m_impl = m_impl;
                if (tmp_m_impl != null)
                {
                    // With no native object the assignment is silently dropped.
                    Module1.hce(tmp_m_impl, value);
                }
            }
        }

        /// <summary>
        /// Property for Compression category ThreadSafe
        /// </summary>
        unsafe public bool Compression
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                ClsSecrets* tmp_m_impl = m_impl;
                if (tmp_m_impl == null)
                {
                    return false;
                }
				// Same null fallback as AutoSplit: false when no native object exists.
				return Module1.hcd(tmp_m_impl);

            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsSecrets* tmp_m_impl = m_impl;
                if (tmp_m_impl != null)
                {
                    Module1.hcc(tmp_m_impl, value);
                }
            }
        }

        /// <summary>
        /// Property for LastMethodSuccess category ThreadSafe
        /// </summary>
        unsafe public bool LastMethodSuccess
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                ClsSecrets* tmp_m_impl = m_impl;
                if (tmp_m_impl == null)
                {
                    return false;
                }
				// Read through the shared base-class accessor, so the flag reflects the most
				// recent native method on this object.
				return Module1.bht((ClsBase*)tmp_m_impl);

            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsSecrets* tmp_m_impl = m_impl;
                if (tmp_m_impl != null)
                {
                    Module1.bhs((ClsBase*)tmp_m_impl, value);
                }
            }
        }

        /// <summary>
        ///     An implementation of the Dispose Pattern to release unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        ///     A value of true explicitly releases the native resources used by this
        ///     class instance. A value of false is used when finalizing.
        /// </param>
        [HandleProcessCorruptedStateExceptions] 
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
			if (disposing)
			{
                // Explicit disposal releases the native object through DisposeNative.
                DisposeNative();
			}
			else  // finalizing.    Do the minimum possible here
			{
                // The finalizer path calls FinalizeNative instead, because other managed objects
                // may already have been collected.
                FinalizeNative();
			}
        }

        /// <summary>
        /// A implementation of the Dispose Pattern to release unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources
            Dispose(true);

            // Tell the CLR that the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }
    }


}

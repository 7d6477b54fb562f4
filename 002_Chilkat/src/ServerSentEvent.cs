namespace Chilkat
{
using System.Runtime.InteropServices;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using Chilkat;

/// <nodoc> 
public partial class ServerSentEvent : IDisposable 
{
        private object m_lockImpl;
        unsafe private ClsServerSentEvent* m_impl;


        /// <nodoc>
        unsafe public ServerSentEvent(void* impl)
        {
            // No reference is added for the caller's own count here; the bit call below takes one
            // more for this wrapper.
            m_impl = (ClsServerSentEvent*)impl; // assume the caller has already incremented the ref count..
            m_lockImpl = new object(); 
            // Each wrapper holding a non-null pointer owns exactly one reference, which disposal
            // must release once.
            if (m_impl != null) Module1.bit((RefCountedObject*)m_impl);
            Module1.ahx = 564; 
        }

        /// <nodoc>
        unsafe public ServerSentEvent()
        {
            m_lockImpl = new object(); 
            // If native creation returns null, every property returns its default instead of
            // throwing.
            m_impl = Module1.hcz();
            if (m_impl != null) Module1.bit((RefCountedObject*)m_impl);
            Module1.ahx = 564; 
        }

        /// <summary>
        /// Returns the pointer without adding a reference; it becomes invalid once this wrapper is
        /// disposed.
        /// </summary>
        unsafe public void* getImpl()
        {
            return (void*)m_impl;
        }
        /// <summary>
        /// Property for LastMethodSuccess category ThreadSafe
        /// </summary>
        unsafe public bool LastMethodSuccess
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                ClsServerSentEvent* tmp_m_impl = m_impl;
                if (tmp_m_impl == null)
                {
                    return false;
                }
				return Module1.bht((ClsBase*)tmp_m_impl);

            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                ClsServerSentEvent* tmp_m_impl = m_impl;
                if (tmp_m_impl != null)
                {
                    Module1.bhs((ClsBase*)tmp_m_impl, value);
                }
            }
        }

        /// <summary>
        /// Property for Retry category ThreadSafe
        /// </summary>
        unsafe public int Retry
        {
            get 
            {
                // Local copy keeps the null test and the native call on one pointer value.
                ClsServerSentEvent* tmp_m_impl = m_impl;
                if (tmp_m_impl == null)
                {
                    // Zero is returned both when there is no native object and, possibly, when the
                    // event carried no retry value, so callers cannot tell the two apart.
                    return 0;
                }
				return Module1.hcv(tmp_m_impl);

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
                // Explicit disposal goes through DisposeNative.
                DisposeNative();
			}
			else  // finalizing.    Do the minimum possible here
			{
                // The finalizer path does only FinalizeNative.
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

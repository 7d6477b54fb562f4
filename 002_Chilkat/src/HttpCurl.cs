/*
 * Wraps a native ClsHttpCurl handle in a managed, disposable class. A constructor either adopts a
 * pointer it is given or obtains one from Module1.ejt, and passes any non-null pointer to
 * Module1.bit as a RefCountedObject. Each property forwards to a Module1 routine with that pointer
 * and falls back to false or 0 when it is null, so a wrapper without a handle reads as defaults
 * and ignores writes. Six events each have a protected raise_ method and a public Fire method that
 * invoke the same subscribed handlers. Dispose(true) routes to DisposeImpl, and a call with false
 * routes to FinalizeImpl.
 */
namespace Chilkat {

using System;
using System.Runtime.InteropServices;

    /// <summary>
    /// Summary description for HttpCurl.
    /// </summary>
	public partial class HttpCurl : IDisposable {
		private object m_lockImpl;
		/// <summary>
		/// Raw native handle used by every property and returned by getImpl; it may be null, and
		/// each accessor checks for that before using it.
		/// </summary>
		private unsafe ClsHttpCurl *m_impl;

		// Constructor used when the wrapper creates the Chilkat object
		public unsafe HttpCurl(void *impl)
		{
		    // Adopts the caller's pointer as given, including null; a null pointer skips the
		    // Module1.bit call and leaves the object answering every property with its default.
		    m_impl = (ClsHttpCurl *)impl;
		    m_lockImpl = new Object();
		    if (m_impl != null) Module1.bit((RefCountedObject *)m_impl);
		    Module1.ahx = 564;
		}

        public unsafe HttpCurl()
        {
		    m_lockImpl = new Object();
		    // The parameterless form asks Module1.ejt for the handle instead of taking one; if
		    // that returns null, construction still completes without error.
		    m_impl = (ClsHttpCurl *)Module1.ejt();
		    if (m_impl != null) Module1.bit((RefCountedObject *)m_impl);
		    Module1.ahx = 564;
        }

        /// <summary>
        /// Returns the stored pointer itself, so callers reach the same native object this wrapper
        /// uses; it is null when construction got no handle.
        /// </summary>
        public unsafe void *getImpl()
        {
    	    return (void *)m_impl;
        }


        /// <summary>
        /// The getter always reports true and the setter discards its value, so events cannot be
        /// switched off through this property.
        /// </summary>
        public Boolean EnableEvents {
            [return: MarshalAs(UnmanagedType.U1)] get {
                return true;
            }
            [param: MarshalAs(UnmanagedType.U1)] set {
            }
        }

		// -------------------------
		// BEGIN OnAbortCheck Event
		// -------------------------
		public delegate void AbortCheckEventHandler(Object sender, Chilkat.AbortCheckEventArgs args);
		public event AbortCheckEventHandler OnAbortCheck;
		protected void raise_OnAbortCheck(Object sender, Chilkat.AbortCheckEventArgs args)
		{
		    // Reads the event field, casts it to the handler type and calls it, which runs every
		    // subscribed handler in subscription order with the caller's sender and args; with no
		    // subscribers nothing happens, and an exception from one handler stops the later ones
		    // and reaches the caller.
		    if (OnAbortCheck != null) {
		        AbortCheckEventHandler b = (AbortCheckEventHandler)OnAbortCheck;
		        b(sender, args);
		    }
		}
		/// <summary>
		/// Public twin of raise_OnAbortCheck with an identical body, letting code outside the class
		/// and its subclasses trigger the same handlers; each event below repeats this raise_ and
		/// Fire pair.
		/// </summary>
		public void FireAbortCheck(Object sender, Chilkat.AbortCheckEventArgs args)
		{
		    if (OnAbortCheck != null) {
		        AbortCheckEventHandler b = (AbortCheckEventHandler)OnAbortCheck;
		        b(sender, args);
		    }
		}
		// -------------------------
		// END OnAbortCheck Event
		// -------------------------

		// -------------------------
		// BEGIN OnPercentDone Event
		// -------------------------
		public delegate void PercentDoneEventHandler(Object sender, Chilkat.PercentDoneEventArgs args);
		public event PercentDoneEventHandler OnPercentDone;
		protected void raise_OnPercentDone(Object sender, Chilkat.PercentDoneEventArgs args)
		{
		    if (OnPercentDone != null) {
		        PercentDoneEventHandler b = (PercentDoneEventHandler)OnPercentDone;
		        b(sender, args);
		    }
		}
		public void FirePercentDone(Object sender, Chilkat.PercentDoneEventArgs args)
		{
		    if (OnPercentDone != null) {
		        PercentDoneEventHandler b = (PercentDoneEventHandler)OnPercentDone;
		        b(sender, args);
		    }
		}
		// -------------------------
		// END OnPercentDone Event
		// -------------------------

		// -------------------------
		// BEGIN OnProgressInfo Event
		// -------------------------
		public delegate void ProgressInfoEventHandler(Object sender, Chilkat.ProgressInfoEventArgs args);
		public event ProgressInfoEventHandler OnProgressInfo;
		protected void raise_OnProgressInfo(Object sender, Chilkat.ProgressInfoEventArgs args)
		{
		    if (OnProgressInfo != null) {
		        ProgressInfoEventHandler b = (ProgressInfoEventHandler)OnProgressInfo;
		        b(sender, args);
		    }
		}
		public void FireProgressInfo(Object sender, Chilkat.ProgressInfoEventArgs args)
		{
		    if (OnProgressInfo != null) {
		        ProgressInfoEventHandler b = (ProgressInfoEventHandler)OnProgressInfo;
		        b(sender, args);
		    }
		}
		// -------------------------
		// END OnProgressInfo Event
		// -------------------------

		// -------------------------
		// BEGIN OnTextData Event
		// -------------------------
		public delegate void TextDataEventHandler(Object sender, Chilkat.TextDataEventArgs args);
		public event TextDataEventHandler OnTextData;
		protected void raise_OnTextData(Object sender, Chilkat.TextDataEventArgs args)
		{
		    if (OnTextData != null) {
		        TextDataEventHandler b = (TextDataEventHandler)OnTextData;
		        b(sender, args);
		    }
		}
		public void FireTextData(Object sender, Chilkat.TextDataEventArgs args)
		{
		    if (OnTextData != null) {
		        TextDataEventHandler b = (TextDataEventHandler)OnTextData;
		        b(sender, args);
		    }
		}
		// -------------------------
		// END OnTextData Event
		// -------------------------

		// -------------------------
		// BEGIN OnBinaryData Event
		// -------------------------
		public delegate void BinaryDataEventHandler(Object sender, Chilkat.BinaryDataEventArgs args);
		public event BinaryDataEventHandler OnBinaryData;
		protected void raise_OnBinaryData(Object sender, Chilkat.BinaryDataEventArgs args)
		{
		    if (OnBinaryData != null) {
		        BinaryDataEventHandler b = (BinaryDataEventHandler)OnBinaryData;
		        b(sender, args);
		    }
		}
		public void FireBinaryData(Object sender, Chilkat.BinaryDataEventArgs args)
		{
		    if (OnBinaryData != null) {
		        BinaryDataEventHandler b = (BinaryDataEventHandler)OnBinaryData;
		        b(sender, args);
		    }
		}
		// -------------------------
		// END OnBinaryData Event
		// -------------------------

		// -------------------------
		// BEGIN OnTaskCompleted Event
		// -------------------------
		public delegate void TaskCompletedEventHandler(Object sender, Chilkat.TaskCompletedEventArgs args);
		public event TaskCompletedEventHandler OnTaskCompleted;
		protected void raise_OnTaskCompleted(Object sender, Chilkat.TaskCompletedEventArgs args)
		{
		    if (OnTaskCompleted != null) {
		        TaskCompletedEventHandler b = (TaskCompletedEventHandler)OnTaskCompleted;
		        b(sender, args);
		    }
		}
		public void FireTaskCompleted(Object sender, Chilkat.TaskCompletedEventArgs args)
		{
		    if (OnTaskCompleted != null) {
		        TaskCompletedEventHandler b = (TaskCompletedEventHandler)OnTaskCompleted;
		        b(sender, args);
		    }
		}
		// -------------------------
		// END OnTaskCompleted Event
		// -------------------------


        // ---------------------
        // Properties
        // ---------------------
        public unsafe Boolean EnableBodyVars
        {
            // When no native handle exists the getter returns false and the setter silently drops
            // the value, the same null fallback each property below uses.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return (m_impl == null) ? false : Module1.ejs((ClsHttpCurl *)m_impl); }
    
            [param: MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) Module1.ejr((ClsHttpCurl *)m_impl,value); }
        }

        

        

        public unsafe int FailReason
        {
            // Read-only; a null handle yields 0, which a caller cannot tell apart from a 0
            // returned by Module1.ejp.
            get { return (m_impl == null) ? 0 : Module1.ejp((ClsHttpCurl *)m_impl); }
        }

        

        

        public unsafe int HeartbeatMs
        {
            // Unlike EnableBodyVars and FailReason, this passes the handle cast to ClsBase rather
            // than ClsHttpCurl, as LastMethodSuccess does too.
            get { return (m_impl == null) ? 0 : Module1.bie((ClsBase *)m_impl); }
            set { if (m_impl != null) Module1.bid((ClsBase *)m_impl,value); }
        }

        

        public unsafe Boolean LastMethodSuccess
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return (m_impl == null) ? false : Module1.bht((ClsBase *)m_impl); }
    
            [param: MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) Module1.bhs((ClsBase *)m_impl,value); }
        }

        

        public unsafe int StatusCode
        {
            // Read-only; a null handle gives 0 rather than an error.
            get { return (m_impl == null) ? 0 : Module1.ejl((ClsHttpCurl *)m_impl); }
        }


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The public Dispose passes true and so reaches DisposeImpl; any call with false
            // reaches FinalizeImpl instead.
            if (disposing) {
                // We're calling Dispose from within, so don't finalize
                DisposeImpl();
            }
            else {
                // We're being finalized (i.e. destroyed) without having been disposed.
                FinalizeImpl();
            }
        }

        public void Dispose()
        {
            // If Dispose(true) throws, SuppressFinalize is never reached and the finalization path
            // can still run for this object later.
            Dispose(true);

            // Since this class is implemented for immediate/deterministic cleanup of 
            // unmanaged resources, tell the garbage collector 
            // not to bother running the finalizer.
            GC.SuppressFinalize(this);
        }

	}
}

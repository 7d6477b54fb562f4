/*
 * Wraps a native ClsJsonArray handle: construction either adopts a given pointer or gets one from
 * Module1.ewm, passing any non-null pointer to Module1.bit. Each property forwards to a Module1
 * routine with the handle and yields false or 0 when it is null, so Size reads as 0 for a wrapper
 * without a native array. Dispose(true) goes to DisposeImpl and a call with false to FinalizeImpl.
 */
namespace Chilkat {

using System;
using System.Runtime.InteropServices;

    /// <summary>
    /// Summary description for JsonArray.
    /// </summary>
	public partial class JsonArray : IDisposable {
		private object m_lockImpl;
		/// <summary>
		/// Native handle, possibly null, used by every property and returned by getImpl.
		/// </summary>
		private unsafe ClsJsonArray *m_impl;

		// Constructor used when the wrapper creates the Chilkat object
		public unsafe JsonArray(void *impl)
		{
		    // Stores the caller's pointer as given; null is accepted and skips Module1.bit.
		    m_impl = (ClsJsonArray *)impl;
		    m_lockImpl = new Object();
		    if (m_impl != null) Module1.bit((RefCountedObject *)m_impl);
		    Module1.ahx = 564;
		}

        public unsafe JsonArray()
        {
		    m_lockImpl = new Object();
		    // Obtains the handle from Module1.ewm; a null result leaves the wrapper usable but
		    // answering only defaults.
		    m_impl = (ClsJsonArray *)Module1.ewm();
		    if (m_impl != null) Module1.bit((RefCountedObject *)m_impl);
		    Module1.ahx = 564;
        }

        public unsafe void *getImpl()
        {
    	    return (void *)m_impl;
        }


        // ---------------------
        // Properties
        // ---------------------
        public unsafe Boolean EmitCompact
        {
            // With a null handle the getter returns false and the setter does nothing; EmitCrlf
            // and FindStartIndex follow the same rule with false and 0.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return (m_impl == null) ? false : Module1.ewl((ClsJsonArray *)m_impl); }
    
            [param: MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) Module1.ewk((ClsJsonArray *)m_impl,value); }
        }

        

        public unsafe Boolean EmitCrlf
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return (m_impl == null) ? false : Module1.ewj((ClsJsonArray *)m_impl); }
    
            [param: MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) Module1.ewi((ClsJsonArray *)m_impl,value); }
        }

        

        public unsafe int FindStartIndex
        {
            get { return (m_impl == null) ? 0 : Module1.ewh((ClsJsonArray *)m_impl); }
            set { if (m_impl != null) Module1.ewg((ClsJsonArray *)m_impl,value); }
        }

        

        public unsafe Boolean LastMethodSuccess
        {
            // Passes the handle as ClsBase, not ClsJsonArray, making the same Module1.bht and
            // Module1.bhs calls HttpCurl uses for its LastMethodSuccess.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return (m_impl == null) ? false : Module1.bht((ClsBase *)m_impl); }
    
            [param: MarshalAs(UnmanagedType.U1)]
            set { if (m_impl != null) Module1.bhs((ClsBase *)m_impl,value); }
        }

        

        public unsafe int Size
        {
            // Read-only; a null handle gives 0, indistinguishable from a 0 returned by
            // Module1.ewf.
            get { return (m_impl == null) ? 0 : Module1.ewf((ClsJsonArray *)m_impl); }
        }


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
            // If Dispose(true) throws, SuppressFinalize is skipped and the finalization path can
            // still run later.
            Dispose(true);

            // Since this class is implemented for immediate/deterministic cleanup of 
            // unmanaged resources, tell the garbage collector 
            // not to bother running the finalizer.
            GC.SuppressFinalize(this);
        }

	}
}

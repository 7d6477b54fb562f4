/*
 * Holds the single Abort flag of an abort-check event: it starts false, and an event handler may
 * set it. Disposal follows the usual Dispose(bool) pattern, whose cleanup step does nothing here.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat {
    /// <summary>
    /// This is the AbortCheckEvent callback object.
    /// </summary>
    public class AbortCheckEventArgs : System.EventArgs, System.IDisposable
    {
        private bool m_abort;
        public bool Abort
        {
            // Both accessors marshal the bool as a single byte for native callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_abort; }

            [param:MarshalAs(UnmanagedType.U1)]
            set { m_abort = value; }
        }


        public AbortCheckEventArgs()
        {
            m_abort = false;
        }

        private void clearMembers()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                this.clearMembers();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Carries a progress value fixed at construction and an Abort flag that a handler may set.
 * PercentDone is read-only, while Abort starts false and is the one value a handler can change.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat {
    /// <summary>
    /// This is the <b>PercentDone</b> event callback object.
    /// </summary>
    public class PercentDoneEventArgs : System.EventArgs, System.IDisposable
    {
        private int m_percentDone;
        private bool m_abort;

        public int PercentDone
        {
            get { return m_percentDone; }
        }

        public bool Abort
        {
            // Marshalled as a single byte for native callers in both directions.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_abort; }

            [param:MarshalAs(UnmanagedType.U1)]
            set { m_abort = value; }
        }

        /// <summary>
        /// pctDone is stored unchanged with no clamping, so any int passes through to PercentDone.
        /// </summary>
        public PercentDoneEventArgs(int pctDone)
        {
            m_percentDone = pctDone;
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

/*
 * Passes a completed Task to event handlers. It holds the reference given to the constructor and
 * returns that same object from the Task property.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat {
    /// <summary>
    /// This is the TaskCompleted callback object.
    /// </summary>
    public class TaskCompletedEventArgs : System.EventArgs, System.IDisposable
    {
        private Task m_task;
        public TaskCompletedEventArgs(Task task)
        {
            m_task = task;
        }

        private void clearMembers()
        {
        }

        /// <summary>
        /// Disposing these args neither disposes the Task nor clears this reference.
        /// </summary>
        public Task Task
        {
            get { return m_task; }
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

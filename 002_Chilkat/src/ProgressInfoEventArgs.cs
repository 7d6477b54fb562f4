/*
 * Turns a pair of native name and value strings into managed strings at construction, then exposes
 * them read-only as Name and Value. Dispose releases nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat {
    /// <summary>
    /// This is the ProgressInfo event callback object.
    /// </summary>
    public class ProgressInfoEventArgs : System.EventArgs, System.IDisposable
    {
        private string m_name;
        private string m_value;

        /// <summary>
        /// Both pointers are decoded by CkMarshal.Utf8ToString before the constructor returns, and
        /// only the resulting managed strings are kept in the fields.
        /// </summary>
        public unsafe ProgressInfoEventArgs(sbyte* name, sbyte* value)
        {
            m_name = CkMarshal.Utf8ToString(name);
            m_value = CkMarshal.Utf8ToString(value);
        }

        private void clearMembers()
        {
        }

        public string Name
        {
            get { return m_name; }
        }

        public string Value
        {
            get { return m_value; }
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

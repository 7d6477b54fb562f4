/*
 * Holds a text chunk from native code as a managed string, converted once in the constructor and
 * returned unchanged by Data.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat {
    /// <summary>
    /// This is the TextData event callback object.
    /// </summary>
    public class TextDataEventArgs : System.EventArgs, System.IDisposable
    {
        private string m_data;

        /// <summary>
        /// data is decoded through CkMarshal.Utf8ToString during construction, and the field holds
        /// only the resulting managed string.
        /// </summary>
        public unsafe TextDataEventArgs(sbyte* data)
        {
            m_data = CkMarshal.Utf8ToString(data);
        }

        private void clearMembers()
        {
        }

        public string Data
        {
            get { return m_data; }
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

/*
 * Wraps a block of native bytes as a managed byte array, built once in the constructor from a
 * pointer and a length and then exposed read-only through Data.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat {
    /// <summary>
    /// This is the BinaryData event callback object.
    /// </summary>
    public class BinaryDataEventArgs : System.EventArgs, System.IDisposable
    {
        private byte[] m_data;

        /// <summary>
        /// The uint length is narrowed to int for CkMarshal.UnmanagedToManaged, and data must point
        /// to at least length readable bytes.
        /// </summary>
        public unsafe BinaryDataEventArgs(byte* data, uint length)
        {
            m_data = CkMarshal.UnmanagedToManaged(data, (int)length);
        }

        private void clearMembers()
        {
        }

        public byte[] Data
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

/*
 * Carries one entry's data to event handlers: a path decoded from a native UTF-8 string, a byte
 * count, and a Skip flag. Skip starts false, and it is the only value a handler can change.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat
{
    public class FtpTreeEventArgs : EventArgs, IDisposable
    {
        private string m_path;
        private bool m_skip;
        private long m_numBytes;

        public unsafe FtpTreeEventArgs(sbyte* path, long numBytes)
        {
            // The native UTF-8 bytes are converted to a managed string here, so the object keeps
            // no reference to the native buffer.
            m_path = CkMarshal.Utf8ToString(path);
            m_numBytes = numBytes;
            m_skip = false;
        }

        public unsafe FtpTreeEventArgs(sbyte* path)
        {
            m_path = CkMarshal.Utf8ToString(path);
            // Objects built without a size always report NumBytes as 0.
            m_numBytes = 0L;
            m_skip = false;
        }

        /// <summary>
        /// Has an empty body, so Dispose(true) releases nothing.
        /// </summary>
        private void ReleaseManaged()
        {
        }

        public string Path
        {
            get
            {
                return m_path;
            }
        }

        public long NumBytes
        {
            get
            {
                return m_numBytes;
            }
        }

        public bool Skip
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_skip;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_skip = value;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

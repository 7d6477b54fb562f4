/*
 * Wraps a native ClsFormats object that is reached through a raw pointer and forwards its members
 * to Module1 routines. A constructor either adopts a pointer it is given or gets one from
 * Module1.dby, passes any non-null pointer to Module1.axt, and then sets Module1.we to 5. The
 * pointer may be null, so every member checks it first. Disposal routes to jfc or jfd depending on
 * whether Dispose was called explicitly.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat
{
    public partial class Formats : IDisposable
    {
        private object m_lockImpl;
        /// <summary>
        /// May be null; in that case LastMethodSuccess reads as false and writes are dropped.
        /// </summary>
        private unsafe ClsFormats* m_impl;

        public unsafe Formats(void* impl)
        {
            m_impl = (ClsFormats*)impl;
            m_lockImpl = new object();
            ClsFormats* c = m_impl;
            if (c != null)
            {
                Module1.axt((RefCountedObject*)c);
            }
            Module1.we = 5;
        }

        public unsafe Formats()
        {
            m_lockImpl = new object();
            // Module1.dby may return null, and the null check below passes that case through.
            ClsFormats* c = Module1.dby();
            m_impl = c;
            if (c != null)
            {
                Module1.axt((RefCountedObject*)c);
            }
            Module1.we = 5;
        }

        public unsafe void* getImpl()
        {
            return m_impl;
        }

        public unsafe bool LastMethodSuccess
        {
            // Marshals the bool as a single byte rather than the default four-byte form.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ClsFormats* c = m_impl;
                if (c == null)
                {
                    return false;
                }
                return Module1.awp((ClsBase*)c);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ClsFormats* c = m_impl;
                if (c != null)
                {
                    Module1.awo((ClsBase*)c, value);
                }
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // An explicit Dispose call passes true and reaches jfc; a false argument reaches jfd
            // instead.
            if (disposing)
            {
                jfc();
            }
            else
            {
                jfd();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the GC not to run a finalizer for this object, since cleanup already ran.
            GC.SuppressFinalize(this);
        }
    }
}

namespace Chilkat
{
    public partial class ScMinidriver : System.IDisposable
    {
        // member variable
        private object m_lockImpl;
        private unsafe Chilkat.ClsScMinidriver* m_impl;


        public unsafe ScMinidriver(void *impl)
        {
            // The handle may be null; every member below checks for null and then returns false or
            // 0, or does nothing.
            m_impl = (Chilkat.ClsScMinidriver *)impl;
            m_lockImpl = new object();
            // Adopting a native object takes a reference of its own, so the caller's reference and
            // this wrapper's are both counted.
            if (m_impl != null)
                Chilkat.Module1.bit((Chilkat.RefCountedObject *)m_impl);
            Chilkat.Module1.ahx = 564;
        }

        public unsafe ScMinidriver()
        {
            m_lockImpl = new object();
            // Unlike the adopting constructor, this one creates the native object itself and then
            // takes the same reference on it.
            Chilkat.ClsScMinidriver *tmp = Chilkat.Module1.hal();
            m_impl = tmp;
            if (m_impl != null)
                Chilkat.Module1.bit((Chilkat.RefCountedObject *)m_impl);
            Chilkat.Module1.ahx = 564;
        }

        // Get a pointer to the underlying native object.
        public unsafe void *getImpl()
        {
            return (void *)m_impl;
        }

        // Property: LastMethodSuccess
        public unsafe bool LastMethodSuccess
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                Chilkat.ClsScMinidriver *tmp = m_impl;
                // With no native object there was no successful call, so false is reported.
                if (tmp == (Chilkat.ClsScMinidriver *)0)
                    return false;
                return Chilkat.Module1.bht((Chilkat.ClsBase *)tmp);
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                Chilkat.ClsScMinidriver *tmp = m_impl;
                if (tmp != (Chilkat.ClsScMinidriver *)0)
                {
                    Chilkat.Module1.bhs((Chilkat.ClsBase *)tmp, value);
                }
            }
        }



        // Property: MaxContainers
        public unsafe int MaxContainers
        {
            get {
                Chilkat.ClsScMinidriver *tmp = m_impl;
                // With no native object, zero containers are reported instead of reading through a
                // null pointer.
                if (tmp == (Chilkat.ClsScMinidriver *)0)
                    return 0;
                return Chilkat.Module1.hai(tmp);
            }
        }



        // Calls IDisposable.Dispose when an object is deterministically destroyed.
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // An explicit Dispose and finalization free the native side along different paths, so
            // the flag must say which one is running.
            if (disposing)
            {
                /* This instance is being destroyed by an explicit call to Dispose from user code. */
                jxo();
            } else {
                /* This instance is being destroyed by finalization (called by the next-run garbage collector). */
                jxp();
            }
        }


        /// <summary>
        /// Finalization is suppressed only after Dispose(true) has returned, so the native object
        /// is never freed twice.
        /// </summary>
        public void Dispose()
        {
            /* Call our "virtual" Dispose(bool disposing) method. */
            Dispose(true); /* 'true' indicates that the call is made from 'Dispose' and not by destructor. */

            /* Remove us from the list of objects to finalize by the garbage collector. */
            System.GC.SuppressFinalize(this);
        }


    }
}

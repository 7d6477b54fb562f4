/*
 * Wraps a native ClsCsr pointer in a managed object. One constructor adopts a pointer given by the
 * caller, the other gets one from Module1.cdl; either way a non-null pointer is passed to
 * Module1.axt as a RefCountedObject. Properties forward to native calls and fall back to false, or
 * do nothing, when the pointer is null. VerifyCsr holds a private lock while it checks a field in
 * the native object, calls Module1.ccg and stores the result back into that object.
 */
namespace Chilkat
{
    public partial class Csr : System.IDisposable
    {
        /// <summary>
        /// Only VerifyCsr takes this lock; the property getters and setters run without it.
        /// </summary>
        private object m_lockImpl;
        /// <summary>
        /// Can be null, so every member checks it before dereferencing.
        /// </summary>
        private unsafe ClsCsr *m_impl;

        public unsafe Csr(void *impl)
        {
            this.m_impl = (ClsCsr *)impl;
            this.m_lockImpl = new object();
            ClsCsr *num = this.m_impl;
            if (num != (ClsCsr *)null)
            {
                Module1.axt((RefCountedObject *)num);
            }
            // Both constructors set this static to 5, even when the pointer is null.
            Module1.we = 5;
        }

        public unsafe Csr()
        {
            this.m_lockImpl = new object();
            ClsCsr *num = Module1.cdl();
            this.m_impl = num;
            if (num != (ClsCsr *)null)
            {
                Module1.axt((RefCountedObject *)num);
            }
            Module1.we = 5;
        }

        /// <summary>
        /// Returns the stored pointer unchanged, which may be null.
        /// </summary>
        public unsafe void *getImpl()
        {
            return this.m_impl;
        }

        public unsafe bool LastMethodSuccess
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                ClsCsr *num = this.m_impl;
                if (num == (ClsCsr *)null)
                {
                    return false;
                }
                return Module1.awp((ClsBase *)num);
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                ClsCsr *num = this.m_impl;
                if (num != (ClsCsr *)null)
                {
                    Module1.awo((ClsBase *)num, value);
                }
            }
        }

        public unsafe bool PssPadding
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                ClsCsr *num = this.m_impl;
                if (num == (ClsCsr *)null)
                {
                    return false;
                }
                return Module1.ccu(num);
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                ClsCsr *num = this.m_impl;
                if (num != (ClsCsr *)null)
                {
                    Module1.cct(num, value);
                }
            }
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool VerifyCsr()
        {
            System.Threading.Monitor.Enter(this.m_lockImpl);
            ClsCsr *num = this.m_impl;
            if (num == (ClsCsr *)null)
            {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            // The 32-bit value at byte offset 572 must equal this constant; otherwise VerifyCsr
            // returns false and never calls ccg.
            int num2 = -1726921558;
            if (*(int *)((byte *)num + 572) != num2)
            {
                System.Threading.Monitor.Exit(this.m_lockImpl);
                return false;
            }
            *(sbyte *)((byte *)num + 576) = 0;
            bool flag = Module1.ccg(this.m_impl);
            *(bool *)((byte *)this.m_impl + 576) = flag;
            System.Threading.Monitor.Exit(this.m_lockImpl);
            return flag;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The public Dispose passes true and goes to jch; a call with false goes to jci.
            if (disposing)
            {
                this.jch();
            }
            else
            {
                this.jci();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Runs after cleanup so a finalizer does not run for this object again.
            System.GC.SuppressFinalize(this);
        }
    }
}

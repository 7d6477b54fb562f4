/*
 * Wraps a native object handle with a reference-counted lifetime: a constructor adopts or creates
 * the native instance and adds one reference, and Dispose drops it. The properties read and write
 * two flags and a recipient count on the native side. When no handle is held, they return false or
 * 0 and ignore writes.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Chilkat {
	public class Jwe : IDisposable
	{
		private object m_lockImpl;
		private unsafe void *m_impl;

		/// <summary>
		/// Null is allowed and gives a wrapper whose properties all return their defaults.
		/// </summary>
		public unsafe Jwe(void *impl)
		{
			m_impl = impl;
			m_lockImpl = new object();

            unsafe
            {
                void *p = m_impl;
                if (p != null)
                {
                    chilkatNative._ck_addRef(p);
                }
            }

			ChilkatLicenseManager.Initialize();

		}

		public Jwe()
		{
			m_lockImpl = new object();
			unsafe
			{
                // If native creation returns null, no reference is added and the wrapper stays
                // inert.
                void *p = chilkatNative._ckJwe_Create();
                m_impl = p;
                if (p != null)
                {
                    chilkatNative._ck_addRef(p);
                }
			}

			ChilkatLicenseManager.Initialize();
		}

        public unsafe void *getImpl()
        {
            return m_impl;
        }



		public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
                bool retval;
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return false;
					retval = chilkatNative._ckJwe_getLastMethodSuccess(p);
				}
				return retval;
			}

			[param:MarshalAs(UnmanagedType.U1)]
			set {
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return;
					chilkatNative._ckJwe_putLastMethodSuccess(p,value);
				}
			}
		}

		/// <summary>
		/// Read-only. It reports 0 both when the native object has no recipients and when there is
		/// no handle, so 0 alone does not show that a native object exists.
		/// </summary>
		public int NumRecipients {
			get {
				int retval;
				unsafe
				{
					void *p = m_impl;
					if (p == null)
						return (int)0;
					retval = chilkatNative._ckJwe_getNumRecipients(p);
				}
				return retval;
			}
		}

		public bool PreferCompact {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
                bool retval;
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return false;
					retval = chilkatNative._ckJwe_getPreferCompact(p);
				}
				return retval;
			}

			[param:MarshalAs(UnmanagedType.U1)]
			set {
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return;
					chilkatNative._ckJwe_putPreferCompact(p,value);
				}
			}
		}

		public bool PreferFlattened {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
                bool retval;
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return false;
					retval = chilkatNative._ckJwe_getPreferFlattened(p);
				}
				return retval;
			}

			[param:MarshalAs(UnmanagedType.U1)]
			set {
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return;
					chilkatNative._ckJwe_putPreferFlattened(p,value);
				}
			}
		}

		[HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
                if (disposing)
                {

                    unsafe
                    {
                        // Here the handle is cleared only inside the null check, which has the
                        // same effect: a repeated Dispose finds null and releases nothing.
                        void *tmp = m_impl;
                        if (tmp != null)
                        {
                            m_impl = null;
                            chilkatNative._ck_decRefCount(tmp);
                        }
                    }

                }
            }

            /// <summary>
            /// Must be called explicitly to release the native reference, since no finalizer is
            /// declared.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

	}
}

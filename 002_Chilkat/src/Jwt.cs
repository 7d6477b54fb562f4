/*
 * Wraps a native object handle with the same lifetime as the sibling wrappers: it adds a reference
 * on construction and releases it on Dispose. It exposes two flags and a date-generation call.
 * GenNumericDate runs under m_lockImpl and passes its offset straight to native code.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Chilkat {
	public class Jwt : IDisposable
	{
		private object m_lockImpl;
		private unsafe void *m_impl;

		public unsafe Jwt(void *impl)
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

		public Jwt()
		{
			m_lockImpl = new object();
			unsafe
			{
                void *p = chilkatNative._ckJwt_Create();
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

		/// <summary>
		/// The getter falls back to false and the setter does nothing when no handle is held.
		/// </summary>
		public bool AutoCompact {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
                bool retval;
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return false;
					retval = chilkatNative._ckJwt_getAutoCompact(p);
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
					chilkatNative._ckJwt_putAutoCompact(p,value);
				}
			}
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
					retval = chilkatNative._ckJwt_getLastMethodSuccess(p);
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
					chilkatNative._ckJwt_putLastMethodSuccess(p,value);
				}
			}
		}

		/// <summary>
		/// Returns -1 without calling native code when there is no handle or the instance check
		/// fails, and leaves LastMethodSuccess unchanged in those cases.
		/// </summary>
		public int GenNumericDate(int numSecOffset)
		{
			lock (m_lockImpl) {
				int retval;
				unsafe
				{
					void *p = m_impl;
					if (p == null)
						return (int)-1;
					if (chilkatNative.cppInstancesOk(p) == false) {
						return (int)-1;
					}
					// The flag is cleared and then set right away, so whenever the native call is
					// reached LastMethodSuccess ends up true whatever value comes back.
					chilkatNative._ck_set_lastMethodSuccess(p, (sbyte)0);
					chilkatNative._ck_set_lastMethodSuccess(m_impl, (sbyte)1);
					retval = chilkatNative._ckJwt_GenNumericDate(m_impl,numSecOffset);
				}
				return retval;
			}
		}

		[HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
                if (disposing)
                {

                    unsafe
                    {
                        // Clearing m_impl only after the null check still prevents a double
                        // release, because a second Dispose sees null and skips the decrement.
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
            /// No finalizer is declared, so the native reference is released only through this
            /// call.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

	}
}

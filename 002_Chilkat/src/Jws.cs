/*
 * Wraps a native object handle with a reference-counted lifetime and adds indexed lookups.
 * Properties forward to the native side and return false or 0 when no handle is held.
 * GetProtectedHeader, GetUnprotectedHeader and Validate run under m_lockImpl, so concurrent calls
 * on one wrapper are serialized. Each checks the native instance, clears the success flag, calls
 * native code and sets the flag from the result. Header lookups wrap any returned native object in
 * a new JsonObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Chilkat {
	public class Jws : IDisposable
	{
		/// <summary>
		/// Serializes the indexed method calls on this wrapper. Property accessors do not take this
		/// lock.
		/// </summary>
		private object m_lockImpl;
		private unsafe void *m_impl;

		public unsafe Jws(void *impl)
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

		public Jws()
		{
			m_lockImpl = new object();
			unsafe
			{
                void *p = chilkatNative._ckJws_Create();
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
					retval = chilkatNative._ckJws_getLastMethodSuccess(p);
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
					chilkatNative._ckJws_putLastMethodSuccess(p,value);
				}
			}
		}

		/// <summary>
		/// Reports 0 when no handle is held, the same as an object with no signatures.
		/// </summary>
		public int NumSignatures {
			get {
				int retval;
				unsafe
				{
					void *p = m_impl;
					if (p == null)
						return (int)0;
					retval = chilkatNative._ckJws_getNumSignatures(p);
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
					retval = chilkatNative._ckJws_getPreferCompact(p);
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
					chilkatNative._ckJws_putPreferCompact(p,value);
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
					retval = chilkatNative._ckJws_getPreferFlattened(p);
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
					chilkatNative._ckJws_putPreferFlattened(p,value);
				}
			}
		}

		/// <summary>
		/// Returns null in three cases: no handle is held, the instance check fails, or the native
		/// lookup returns nothing. Only the last case sets LastMethodSuccess to false; the first
		/// two return before the flag is touched and leave it as it was.
		/// </summary>
		public JsonObject GetProtectedHeader(int index)
		{
			lock (m_lockImpl) {
				unsafe
				{
					void *p = m_impl;
					if (p == null)
						return null;
					if (chilkatNative.cppInstancesOk(p) == false) {
						return null;
					}
					// Clearing the flag first means a null result from the lookup leaves
					// LastMethodSuccess false without a separate failure branch.
					chilkatNative._ck_set_lastMethodSuccess(p, (sbyte)0);
					void *retObj = chilkatNative._ckJws_GetProtectedHeader(m_impl,index);
					if (retObj != null) {
						chilkatNative._ck_set_lastMethodSuccess(m_impl, (sbyte)1);
					}
					JsonObject retVal = null;
					// Each successful call builds a new JsonObject around the returned pointer, so
					// repeated calls with the same index give distinct wrapper objects.
					if(retObj != null)
						retVal = new JsonObject(retObj);
					return retVal;
				}
			}
		}

		/// <summary>
		/// Follows the same flow as GetProtectedHeader but calls the unprotected-header lookup.
		/// </summary>
		public JsonObject GetUnprotectedHeader(int index)
		{
			lock (m_lockImpl) {
				unsafe
				{
					void *p = m_impl;
					if (p == null)
						return null;
					if (chilkatNative.cppInstancesOk(p) == false) {
						return null;
					}
					chilkatNative._ck_set_lastMethodSuccess(p, (sbyte)0);
					void *retObj = chilkatNative._ckJws_GetUnprotectedHeader(m_impl,index);
					if (retObj != null) {
						chilkatNative._ck_set_lastMethodSuccess(m_impl, (sbyte)1);
					}
					JsonObject retVal = null;
					if(retObj != null)
						retVal = new JsonObject(retObj);
					return retVal;
				}
			}
		}

		/// <summary>
		/// Returns -1 without calling native code when there is no handle or the instance check
		/// fails. Otherwise, a native result of 0 or more sets LastMethodSuccess true and a
		/// negative result sets it false. A result of 0 still counts as success, so callers must
		/// check the returned value, not just the flag.
		/// </summary>
		public int Validate(int index)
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
					chilkatNative._ck_set_lastMethodSuccess(p, (sbyte)0);
					retval = chilkatNative._ckJws_Validate(m_impl,index);
					bool success = (retval >= 0) ? true : false;
					chilkatNative._ck_set_lastMethodSuccess(m_impl, (sbyte)(success ? 1 : 0));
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
                        void *tmp = m_impl;
                        m_impl = null;
                        if (tmp != null)
                        {
                            chilkatNative._ck_decRefCount(tmp);
                        }
                    }

                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

	}
}

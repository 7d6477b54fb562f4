/*
 * Wraps a native RSA object in a managed IDisposable class. Each constructor gets a ClsRsa
 * pointer, either by adopting the one passed in or by creating one through Module1.CkRsa_Create,
 * and adds a reference to it. Every property forwards to a matching Module1 getter or setter on
 * that pointer. When the pointer is null, getters return false or 0 and setters do nothing.
 * Dispose(true) sends cleanup to Dispose_Complete and turns off finalization, while Dispose(false)
 * goes to Dispose_Finalize.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;
using System.Security;


#pragma warning disable 0219, 0618
    namespace Chilkat {

        /// <summary>
        /// The Chilkat RSA API (Application Programming Interface) is a cross-platform component for RSA asymmetric encryption/decryption with public/private keys, and also for writing and verifying RSA digital signatures.
        /// </summary>
        public unsafe partial class Rsa : IDisposable {
            private object m_lockImpl;
            private ClsRsa* m_impl;

            /// <summary>
            /// Returns the stored native pointer as it is, which may be null; no reference is added
            /// for the caller.
            /// </summary>
            public void* getImpl()
            {
             return m_impl;
            }


            /// <summary>
            /// Adopts an existing native object, and takes a reference only when impl is non-null.
            /// A null impl gives a wrapper whose members all fall back to their defaults.
            /// </summary>
            public Rsa(void* impl)
            {
                m_impl = (ClsRsa*)impl;
                m_lockImpl = new Object();

                // AddRef is called through the RefCountedObject base pointer, so this wrapper
                // holds its own reference alongside whoever supplied impl.
                if (m_impl != null)
                    Module1.RefCountedObject_AddRef((RefCountedObject*)m_impl);

                Module1.CkBitlyUsage = 564;

            }

            //  Default Constructor
            public Rsa()
            {
                m_lockImpl = new Object();
                // Creates a fresh native object. If creation yields null, no reference is taken
                // and every property falls back to false or 0.
                m_impl = Module1.CkRsa_Create();
				if (m_impl != null)
					Module1.RefCountedObject_AddRef((RefCountedObject*)m_impl);

                Module1.CkBitlyUsage = 564;

            }

            /// <summary>
            /// Use little-endian BigNums (as opposed to the default: big-endian).
            /// </summary>
            public bool LittleEndian {
                get {
                    // Copying the field into a local makes the null check and the native call use
                    // the same pointer value.
                    ClsRsa* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRsa_get_LittleEndian(tmp);
                }
                set {
                    ClsRsa* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRsa_put_LittleEndian(tmp, value);
                }
            }


            /// <summary>
            /// Has no extra logic: it forwards to the native getter and setter. It reads false and
            /// ignores writes when no native object is held.
            /// </summary>
            public bool NoUnpad {
                get {
                    ClsRsa* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRsa_get_NoUnpad(tmp);
                }
                set {
                    ClsRsa* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRsa_put_NoUnpad(tmp, value);
                }
            }


            /// <summary>
            /// <para>After an RSA private key is loaded or generated, this property may be checked to read the number of bits.</para>
            /// </summary>
            public int NumBits {
                // Read-only. It returns 0 when no native object is held, so a 0 result alone does
                // not show whether a native object exists.
                get {
                    ClsRsa* tmp = m_impl;
                    if (tmp == null)
                        return 0;
                    return Module1.CkRsa_get_NumBits(tmp);
                }
            }


            /// <summary>
            /// Enables or disables OAEP padding.
            /// </summary>
            public bool OaepPadding {
                // OaepPadding and PkcsPadding are separate native flags. Setting one here does not
                // change the other, so any rule between them is up to the native side.
                get {
                    ClsRsa* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRsa_get_OaepPadding(tmp);
                }
                set {
                    ClsRsa* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRsa_put_OaepPadding(tmp, value);
                }
            }


            /// <summary>
            /// Enables or disables PKCS#1 padding.
            /// </summary>
            public bool PkcsPadding {
                get {
                    ClsRsa* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRsa_get_PkcsPadding(tmp);
                }
                set {
                    ClsRsa* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRsa_put_PkcsPadding(tmp, value);
                }
            }


            /// <summary>
            /// Specifies the salt length when creating or verifying a PSS signature.
            /// </summary>
            public int PssSaltLen {
                // The value passes to the native object unchanged, with no range check in the
                // wrapper. For example, -1 or 0 reaches CkRsa_put_PssSaltLen as given.
                get {
                    ClsRsa* tmp = m_impl;
                    if (tmp == null)
                        return 0;
                    return Module1.CkRsa_get_PssSaltLen(tmp);
                }
                set {
                    ClsRsa* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRsa_put_PssSaltLen(tmp, value);
                }
            }


            /// <summary>
            /// The attribute lets this method handle process-corrupted-state exceptions. The
            /// disposing flag picks Dispose_Complete for explicit disposal and Dispose_Finalize for
            /// any other call.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
                protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {

                if (disposing)
                {
                    Dispose_Complete();
                }
                else
                {
                    Dispose_Finalize();
                }
            }

            /// <summary>
            /// Runs the explicit disposal path, then calls GC.SuppressFinalize so the garbage
            /// collector does not also run this object's finalizer afterward.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }

using System;
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;
using System.Security;


#pragma warning disable 0219, 0618
    namespace Chilkat {

        /// <summary>
        /// The Chilkat REST API (Application Programming Interface) is a cross-platform component for
        /// accessing RESTful services.
        /// </summary>
        public unsafe partial class Rest : IDisposable {
            /// <summary>
            /// Created in every constructor, so it is never null once construction finishes.
            /// </summary>
            private object m_lockImpl;
            /// <summary>
            /// Null when the native object could not be created or a null pointer was wrapped.
            /// Every property then returns a default instead of calling native code.
            /// </summary>
            private ClsRest* m_impl;

            /// <summary>
            /// Returns the raw pointer without adding a reference. The caller must not release it,
            /// and it stays valid only while this wrapper holds its own reference.
            /// </summary>
            public void* getImpl()
            {
             return m_impl;
            }


            /// <summary>
            /// Wraps an existing native object and takes a separate reference with AddRef, so it
            /// does not rely on the caller's reference. A null pointer is accepted and gives a
            /// wrapper whose properties return false or 0.
            /// </summary>
            public Rest(void* impl)
            {
                m_impl = (ClsRest*)impl;
                m_lockImpl = new Object();

                // AddRef is skipped for null so no reference count is touched on a missing object.
                if (m_impl != null)
                    Module1.RefCountedObject_AddRef((RefCountedObject*)m_impl);

                // Assigned on every construction, whichever constructor runs and whether or not a
                // native object exists.
                Module1.CkBitlyUsage = 564;

            }

            //  Default Constructor
            public Rest()
            {
                m_lockImpl = new Object();
                // CkRest_Create may return null. The wrapper is still usable then, and properties
                // fall back to defaults.
                m_impl = Module1.CkRest_Create();
				if (m_impl != null)
					Module1.RefCountedObject_AddRef((RefCountedObject*)m_impl);

                Module1.CkBitlyUsage = 564;

            }

            /// <summary>
            /// Events are always on. The getter always returns true and the setter discards its
            /// value, so setting false does not silence any event.
            /// </summary>
            public bool EnableEvents
            {
                get { return true; }
                set {  }
            }

            public event AbortCheckEventHandler OnAbortCheck;

            /// <summary>
            /// Calls subscribers synchronously on the current thread. With no subscribers nothing
            /// happens. An exception thrown by a handler propagates to whoever raised the event.
            /// </summary>
            protected void raise_OnAbortCheck(object sender, AbortCheckEventArgs args)
            {
                if (OnAbortCheck != null)
                OnAbortCheck(sender,args);
            }


            /// <summary>
            /// Public counterpart of raise_OnAbortCheck with identical behaviour, callable from
            /// outside the class.
            /// </summary>
            public void FireAbortCheck(object sender, AbortCheckEventArgs args)
            {
                if (OnAbortCheck != null)
                    OnAbortCheck(sender,args);

            }
            public event PercentDoneEventHandler OnPercentDone;

            /// <summary>
            /// Same pattern as raise_OnAbortCheck: a no-op without subscribers, and synchronous
            /// otherwise.
            /// </summary>
            protected void raise_OnPercentDone(object sender, PercentDoneEventArgs args)
            {
                if (OnPercentDone != null)
                OnPercentDone(sender,args);
            }


            /// <summary>
            /// Public twin of raise_OnPercentDone.
            /// </summary>
            public void FirePercentDone(object sender, PercentDoneEventArgs args)
            {
                if (OnPercentDone != null)
                    OnPercentDone(sender,args);

            }
            public event ProgressInfoEventHandler OnProgressInfo;

            protected void raise_OnProgressInfo(object sender, ProgressInfoEventArgs args)
            {
                if (OnProgressInfo != null)
                OnProgressInfo(sender,args);
            }


            /// <summary>
            /// Public twin of raise_OnProgressInfo.
            /// </summary>
            public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
            {
                if (OnProgressInfo != null)
                    OnProgressInfo(sender,args);

            }
            public event TextDataEventHandler OnTextData;

            protected void raise_OnTextData(object sender, TextDataEventArgs args)
            {
                if (OnTextData != null)
                OnTextData(sender,args);
            }


            /// <summary>
            /// Public twin of raise_OnTextData.
            /// </summary>
            public void FireTextData(object sender, TextDataEventArgs args)
            {
                if (OnTextData != null)
                    OnTextData(sender,args);

            }
            public event BinaryDataEventHandler OnBinaryData;

            protected void raise_OnBinaryData(object sender, BinaryDataEventArgs args)
            {
                if (OnBinaryData != null)
                OnBinaryData(sender,args);
            }


            /// <summary>
            /// Public twin of raise_OnBinaryData.
            /// </summary>
            public void FireBinaryData(object sender, BinaryDataEventArgs args)
            {
                if (OnBinaryData != null)
                    OnBinaryData(sender,args);

            }
            public event TaskCompletedEventHandler OnTaskCompleted;

            protected void raise_OnTaskCompleted(object sender, TaskCompletedEventArgs args)
            {
                if (OnTaskCompleted != null)
                OnTaskCompleted(sender,args);
            }


            /// <summary>
            /// Public twin of raise_OnTaskCompleted.
            /// </summary>
            public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
            {
                if (OnTaskCompleted != null)
                    OnTaskCompleted(sender,args);

            }
            /// <summary>
            /// Every property reads m_impl into a local once, so the null check and the native call
            /// use the same pointer. With no native object, getters return false or 0 and setters
            /// drop the value without error.
            /// </summary>
            public bool AllowHeaderFolding {
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRest_get_AllowHeaderFolding(tmp);
                }
                set {
                    ClsRest* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRest_put_AllowHeaderFolding(tmp, value);
                }
            }


            public bool AllowHeaderQB {
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRest_get_AllowHeaderQB(tmp);
                }
                set {
                    ClsRest* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRest_put_AllowHeaderQB(tmp, value);
                }
            }


            /// <summary>
            /// <para>Returns the failure reason when the latest connect attempt has failed.</para>
            /// <para>Returns 0 if no connection failure has occurred.  Returns a non-zero value otherwise.</para>
            /// </summary>
            public int ConnectFailReason {
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return 0;
                    // The connection accessors take a _clsTcp pointer, so the same native pointer
                    // is passed under that type.
                    return Module1.CkRest_get_ConnectFailReason((_clsTcp*)tmp);
                }
            }


            /// <summary>
            /// <para>Specifies the maximum amount of time in milliseconds to wait for the connect to complete. If the connection cannot be completed within the timeout period, then the associated method call fails.</para>
            /// </summary>
            public int ConnectTimeoutMs {
                // Returns 0 with no native object. That cannot be told apart from a timeout that
                // really is 0.
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return 0;
                    return Module1.CkRest_get_ConnectTimeoutMs((_clsTcp*)tmp);
                }
                set {
                    ClsRest* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    // Same _clsTcp cast as the getter. The value is passed through unchecked, so
                    // range rules are left to the native side.
                    Module1.CkRest_put_ConnectTimeoutMs((_clsTcp*)tmp, value);
                }
            }


            /// <summary>
            /// If this property is true, Chilkat will save both the REST request and the response headers.
            /// </summary>
            public bool DebugMode {
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRest_get_DebugMode(tmp);
                }
                set {
                    ClsRest* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRest_put_DebugMode(tmp, value);
                }
            }


            /// <summary>
            /// The maximum allowed time to sit idle in milliseconds between sent or received pieces of data.
            /// </summary>
            public int IdleTimeoutMs {
                // Returns 0 with no native object, just as ConnectTimeoutMs does.
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return 0;
                    return Module1.CkRest_get_IdleTimeoutMs(tmp);
                }
                set {
                    ClsRest* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRest_put_IdleTimeoutMs(tmp, value);
                }
            }


            /// <summary>
            /// <para>A monitoring property that returns the number of response HTTP headers received in the latest HTTP response.</para>
            /// </summary>
            public int NumResponseHeaders {
                // Returns 0 with no native object, which looks the same as a response with no
                // headers.
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return 0;
                    return Module1.CkRest_get_NumResponseHeaders(tmp);
                }
            }


            public bool PercentDoneOnSend {
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRest_get_PercentDoneOnSend(tmp);
                }
                set {
                    ClsRest* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRest_put_PercentDoneOnSend(tmp, value);
                }
            }


            /// <summary>
            /// An HTTP status code that is available after the client request/response exchange has completed.
            /// </summary>
            public int ResponseStatusCode {
                // Returns 0 with no native object. Real HTTP status codes lie between 100 and 599,
                // so 0 marks that no status is available.
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return 0;
                    return Module1.CkRest_get_ResponseStatusCode(tmp);
                }
            }


            public bool StreamNonChunked {
                get {
                    ClsRest* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.CkRest_get_StreamNonChunked(tmp);
                }
                set {
                    ClsRest* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.CkRest_put_StreamNonChunked(tmp, value);
                }
            }


            /// <summary>
            /// Provides a way for the caller to receive notifications of certain events.
            /// </summary>
            public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);

            /// <summary>
            /// Provides a way for the caller to receive notifications of certain events.
            /// </summary>
            public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);

            /// <summary>
            /// Provides a way for the caller to receive notifications of certain events.
            /// </summary>
            public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);

            /// <summary>
            /// Provides a way for the caller to receive notifications of certain events.
            /// </summary>
            public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);

            /// <summary>
            /// Provides a way for the caller to receive notifications of certain events.
            /// </summary>
            public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

            /// <summary>
            /// Provides a way for the caller to receive notifications of certain events.
            /// </summary>
            public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);

            /// <summary>
            /// When disposing is true (called from Dispose()), Dispose_Complete runs. When false,
            /// Dispose_Finalize runs. The attribute lets exception handlers in this method see
            /// corrupted-state exceptions such as access violations from native code.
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

            public void Dispose()
            {
                // Runs before SuppressFinalize. If Dispose(true) throws, finalization is not
                // suppressed and the finalizer path can still run.
                Dispose(true);
                // Stops the finalizer from disposing an object that has already been disposed.
                GC.SuppressFinalize(this);
            }
        }
    }

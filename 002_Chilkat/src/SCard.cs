/*
 * Wraps a native smart-card object, held as a ClsSCard pointer, in a managed IDisposable class.
 * The two constructors either adopt an existing pointer or create one, adding a reference in both
 * cases when the pointer is non-null. There are six events: abort check, percent done, progress
 * info, text data, binary data and task completed. Each is raised through a protected raise_
 * method and a public Fire method, which do the same thing: invoke the subscribers with the given
 * sender and args. LastMethodSuccess is read and written through the shared ClsBase accessors.
 * Disposal works the same way as in the other wrappers: Dispose(true) calls Dispose_Complete and
 * turns off finalization.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.ExceptionServices;
using System.Security;


#pragma warning disable 0219, 0618
    namespace Chilkat {

        /// <summary>
        /// The Chilkat SCard API (Application Programming Interface) is a cross-platform component designed to assist in accessing smart card readers and smart cards.
        /// </summary>
        public unsafe partial class SCard : IDisposable {
            private object m_lockImpl;
            private ClsSCard* m_impl;

            /// <summary>
            /// Hands back the raw native pointer, possibly null, without adding a reference.
            /// </summary>
            public void* getImpl()
            {
             return m_impl;
            }


            /// <summary>
            /// Adopts the given native object. The cast to RefCountedObject is needed because
            /// AddRef works on that base type.
            /// </summary>
            public SCard(void* impl)
            {
                m_impl = (ClsSCard*)impl;
                m_lockImpl = new Object();

                // Skipping AddRef for a null impl keeps a null wrapper harmless: all of its
                // members return defaults instead of calling into native code.
                if (m_impl != null)
                    Module1.RefCountedObject_AddRef((RefCountedObject*)m_impl);

                Module1.CkBitlyUsage = 564;

            }

            //  Default Constructor
            public SCard()
            {
                m_lockImpl = new Object();
                // CkSCard_Create may return null. In that case the wrapper exists but holds no
                // native object.
                m_impl = Module1.CkSCard_Create();
				if (m_impl != null)
					Module1.RefCountedObject_AddRef((RefCountedObject*)m_impl);

                Module1.CkBitlyUsage = 564;

            }

            /// <summary>
            /// The getter always reports true and the setter discards its value, so events cannot
            /// be switched off through this property.
            /// </summary>
            public bool EnableEvents
            {
                get { return true; }
                set {  }
            }

            /// <summary>
            /// Subscribers get callbacks only when something calls raise_OnAbortCheck or
            /// FireAbortCheck. Nothing in this class calls them on its own.
            /// </summary>
            public event AbortCheckEventHandler OnAbortCheck;

            /// <summary>
            /// With no subscribers the null check skips the call, so raising an event then does
            /// nothing.
            /// </summary>
            protected void raise_OnAbortCheck(object sender, AbortCheckEventArgs args)
            {
                if (OnAbortCheck != null)
                OnAbortCheck(sender,args);
            }


            /// <summary>
            /// Public twin of raise_OnAbortCheck with the same body, so code outside the class can
            /// deliver this event.
            /// </summary>
            public void FireAbortCheck(object sender, AbortCheckEventArgs args)
            {
                if (OnAbortCheck != null)
                    OnAbortCheck(sender,args);

            }
            /// <summary>
            /// Follows the same raise_/Fire pattern as OnAbortCheck. Handlers run on whatever
            /// thread calls the raise or Fire method.
            /// </summary>
            public event PercentDoneEventHandler OnPercentDone;

            protected void raise_OnPercentDone(object sender, PercentDoneEventArgs args)
            {
                if (OnPercentDone != null)
                OnPercentDone(sender,args);
            }


            public void FirePercentDone(object sender, PercentDoneEventArgs args)
            {
                if (OnPercentDone != null)
                    OnPercentDone(sender,args);

            }
            /// <summary>
            /// Same pattern: raise_OnProgressInfo and FireProgressInfo both invoke subscribers only
            /// if there are any.
            /// </summary>
            public event ProgressInfoEventHandler OnProgressInfo;

            protected void raise_OnProgressInfo(object sender, ProgressInfoEventArgs args)
            {
                if (OnProgressInfo != null)
                OnProgressInfo(sender,args);
            }


            public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
            {
                if (OnProgressInfo != null)
                    OnProgressInfo(sender,args);

            }
            /// <summary>
            /// Same pattern for text data. Args are passed to handlers exactly as given, with no
            /// copying or checks here.
            /// </summary>
            public event TextDataEventHandler OnTextData;

            protected void raise_OnTextData(object sender, TextDataEventArgs args)
            {
                if (OnTextData != null)
                OnTextData(sender,args);
            }


            public void FireTextData(object sender, TextDataEventArgs args)
            {
                if (OnTextData != null)
                    OnTextData(sender,args);

            }
            /// <summary>
            /// Same pattern for binary data. Any handler exception reaches the caller of raise_ or
            /// Fire, because no catch wraps the invocation.
            /// </summary>
            public event BinaryDataEventHandler OnBinaryData;

            protected void raise_OnBinaryData(object sender, BinaryDataEventArgs args)
            {
                if (OnBinaryData != null)
                OnBinaryData(sender,args);
            }


            public void FireBinaryData(object sender, BinaryDataEventArgs args)
            {
                if (OnBinaryData != null)
                    OnBinaryData(sender,args);

            }
            /// <summary>
            /// Same pattern for task completion, using the same null-guarded invocation.
            /// </summary>
            public event TaskCompletedEventHandler OnTaskCompleted;

            protected void raise_OnTaskCompleted(object sender, TaskCompletedEventArgs args)
            {
                if (OnTaskCompleted != null)
                OnTaskCompleted(sender,args);
            }


            public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
            {
                if (OnTaskCompleted != null)
                    OnTaskCompleted(sender,args);

            }
            /// <summary>
            /// Indicates if the last called method succeeded or not.
            /// </summary>
            public bool LastMethodSuccess {
                // Reads the flag through the ClsBase base accessor. Without a native object it
                // reports false, so a failed creation also looks like a failed method.
                get {
                    ClsSCard* tmp = m_impl;
                    if (tmp == null)
                        return false;
                    return Module1.ClsBase_get_LastMethodSuccess((ClsBase*)tmp);
                }
                // Lets the caller overwrite the native success flag directly. The write is dropped
                // when no native object is held.
                set {
                    ClsSCard* tmp = this.m_impl;
                    if (tmp == null)
                        return;
                    Module1.ClsBase_put_LastMethodSuccess((ClsBase*)tmp, value);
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
            /// The disposing flag picks the cleanup path: true runs Dispose_Complete and false runs
            /// Dispose_Finalize. The attribute allows handling of process-corrupted-state
            /// exceptions in this method.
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
            /// Explicit disposal, followed by GC.SuppressFinalize so the finalizer path is not also
            /// taken for this object.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }

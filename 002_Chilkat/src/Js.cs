/*
 * Wraps a native object handle and holds one reference on it from construction until Dispose. Each
 * constructor either adopts a caller-supplied pointer or creates a new native instance, adds a
 * reference if the pointer is non-null, and then initializes the license manager. Properties
 * forward to native getters and setters; once the handle is null, getters return false or 0 and
 * setters do nothing. Six event families take subscribers through synchronized add/remove
 * accessors, and both the raise_ and Fire methods invoke the current subscriber list.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Chilkat {
	public class Js : IDisposable
	{
		private object m_lockImpl;
		/// <summary>
		/// Native handle. It is null when there was nothing to adopt or create, or after Dispose
		/// has released it, and every member checks it before calling native code.
		/// </summary>
		private unsafe void *m_impl;

		/// <summary>
		/// Adopts an existing native object. The added reference keeps the object alive apart from
		/// whoever passed the pointer in, and Dispose later drops exactly that one reference. A
		/// null pointer is accepted and leaves the wrapper inert.
		/// </summary>
		public unsafe Js(void *impl)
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

		/// <summary>
		/// Creates a new native instance and adds one reference, which is balanced by the single
		/// decrement in Dispose. If creation returns null, no reference is added and every property
		/// returns its default.
		/// </summary>
		public Js()
		{
			m_lockImpl = new object();
			unsafe
			{
                void *p = chilkatNative._ckJs_Create();
                m_impl = p;
                if (p != null)
                {
                    chilkatNative._ck_addRef(p);
                }
			}

			ChilkatLicenseManager.Initialize();
		}

        /// <summary>
        /// Returns the raw handle without adding a reference, so it stays valid only until this
        /// wrapper is disposed.
        /// </summary>
        public unsafe void *getImpl()
        {
            return m_impl;
        }

		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
		private AbortCheckEventHandler _OnAbortCheckDelegate;

		/// <summary>
		/// The synchronized accessors lock on this instance, so concurrent subscribes and
		/// unsubscribes cannot lose each other's changes to the delegate field. Combine with a null
		/// field yields just the new handler, and removing the last handler sets the field back to
		/// null.
		/// </summary>
		public event AbortCheckEventHandler OnAbortCheck {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_OnAbortCheckDelegate = (AbortCheckEventHandler) Delegate.Combine(_OnAbortCheckDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_OnAbortCheckDelegate = (AbortCheckEventHandler) Delegate.Remove(_OnAbortCheckDelegate, value);
			}
		}

		[SpecialName]
		protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1)
		{
			// Copying the field into a local first means a concurrent unsubscribe that nulls the
			// field between the check and the call cannot cause a null dereference. A handler
			// removed after the copy still runs this one time.
			AbortCheckEventHandler handler = _OnAbortCheckDelegate;
			if( handler != null)
				handler(value0, value1);
		}

		/// <summary>
		/// Behaves exactly like raise_OnAbortCheck but is public, so outside code can deliver the
		/// event to subscribers. With no subscribers it does nothing.
		/// </summary>
		public void FireAbortCheck(object sender, AbortCheckEventArgs args)
		{
			AbortCheckEventHandler handler = _OnAbortCheckDelegate;
			if( handler != null)
				handler(sender, args);
		}

		/// <summary>
		/// Each remaining event family repeats the OnAbortCheck pattern: a private multicast field,
		/// synchronized add/remove, and raise_ and Fire methods that take a snapshot of the field
		/// before invoking it.
		/// </summary>
		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
		private PercentDoneEventHandler _OnPercentDoneDelegate;

		public event PercentDoneEventHandler OnPercentDone {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_OnPercentDoneDelegate = (PercentDoneEventHandler) Delegate.Combine(_OnPercentDoneDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_OnPercentDoneDelegate = (PercentDoneEventHandler) Delegate.Remove(_OnPercentDoneDelegate, value);
			}
		}

		[SpecialName]
		protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1)
		{
			PercentDoneEventHandler handler = _OnPercentDoneDelegate;
			if( handler != null)
				handler(value0, value1);
		}

		public void FirePercentDone(object sender, PercentDoneEventArgs args)
		{
			PercentDoneEventHandler handler = _OnPercentDoneDelegate;
			if( handler != null)
				handler(sender, args);
		}

		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
		private ProgressInfoEventHandler _OnProgressInfoDelegate;

		public event ProgressInfoEventHandler OnProgressInfo {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_OnProgressInfoDelegate = (ProgressInfoEventHandler) Delegate.Combine(_OnProgressInfoDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_OnProgressInfoDelegate = (ProgressInfoEventHandler) Delegate.Remove(_OnProgressInfoDelegate, value);
			}
		}

		[SpecialName]
		protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1)
		{
			ProgressInfoEventHandler handler = _OnProgressInfoDelegate;
			if( handler != null)
				handler(value0, value1);
		}

		public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
		{
			ProgressInfoEventHandler handler = _OnProgressInfoDelegate;
			if( handler != null)
				handler(sender, args);
		}

		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
		private TextDataEventHandler _OnTextDataDelegate;

		public event TextDataEventHandler OnTextData {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_OnTextDataDelegate = (TextDataEventHandler) Delegate.Combine(_OnTextDataDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_OnTextDataDelegate = (TextDataEventHandler) Delegate.Remove(_OnTextDataDelegate, value);
			}
		}

		[SpecialName]
		protected void raise_OnTextData(object value0, TextDataEventArgs value1)
		{
			TextDataEventHandler handler = _OnTextDataDelegate;
			if( handler != null)
				handler(value0, value1);
		}

		public void FireTextData(object sender, TextDataEventArgs args)
		{
			TextDataEventHandler handler = _OnTextDataDelegate;
			if( handler != null)
				handler(sender, args);
		}

		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
		private BinaryDataEventHandler _OnBinaryDataDelegate;

		public event BinaryDataEventHandler OnBinaryData {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_OnBinaryDataDelegate = (BinaryDataEventHandler) Delegate.Combine(_OnBinaryDataDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_OnBinaryDataDelegate = (BinaryDataEventHandler) Delegate.Remove(_OnBinaryDataDelegate, value);
			}
		}

		[SpecialName]
		protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1)
		{
			BinaryDataEventHandler handler = _OnBinaryDataDelegate;
			if( handler != null)
				handler(value0, value1);
		}

		public void FireBinaryData(object sender, BinaryDataEventArgs args)
		{
			BinaryDataEventHandler handler = _OnBinaryDataDelegate;
			if( handler != null)
				handler(sender, args);
		}

		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);
		private TaskCompletedEventHandler _OnTaskCompletedDelegate;

		public event TaskCompletedEventHandler OnTaskCompleted {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				_OnTaskCompletedDelegate = (TaskCompletedEventHandler) Delegate.Combine(_OnTaskCompletedDelegate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				_OnTaskCompletedDelegate = (TaskCompletedEventHandler) Delegate.Remove(_OnTaskCompletedDelegate, value);
			}
		}

		[SpecialName]
		protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1)
		{
			TaskCompletedEventHandler handler = _OnTaskCompletedDelegate;
			if( handler != null)
				handler(value0, value1);
		}

		public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
		{
			TaskCompletedEventHandler handler = _OnTaskCompletedDelegate;
			if( handler != null)
				handler(sender, args);
		}

		/// <summary>
		/// Always reports true, and the setter discards the value, so event delivery cannot be
		/// turned off through this property.
		/// </summary>
		public bool EnableEvents {
			[return: MarshalAs(UnmanagedType.U1)]
				get {
				return true;
			}
			[param:MarshalAs(UnmanagedType.U1)]
				set {
			}
		}

		/// <summary>
		/// Reads and writes the native success flag. With no handle, the getter reports false and
		/// the setter does nothing.
		/// </summary>
		public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
                bool retval;
				unsafe
				{
                    void *p = m_impl;
                    if (p == null)
                        return false;
					retval = chilkatNative._ckJs_getLastMethodSuccess(p);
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
					chilkatNative._ckJs_putLastMethodSuccess(p,value);
				}
			}
		}

		/// <summary>
		/// After Dispose or a failed creation, the getter returns 0 and assignments are silently
		/// dropped.
		/// </summary>
		public int TimeoutSeconds {
			get {
				int retval;
				unsafe
				{
					void *p = m_impl;
					if (p == null)
						return (int)0;
					retval = chilkatNative._ckJs_getTimeoutSeconds(p);
				}
				return retval;
			}

			set {
				unsafe
				{
					void *p = m_impl;
					if (p == null)
						return;
					chilkatNative._ckJs_putTimeoutSeconds(p,value);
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
                        // The handle is cleared before the reference is released. A second Dispose
                        // then sees null and never decrements twice, and later property calls fall
                        // back to their defaults instead of using a released handle.
                        void *tmp = m_impl;
                        m_impl = null;
                        if (tmp != null)
                        {
                            chilkatNative._ck_decRefCount(tmp);
                        }
                    }

                }
            }

            /// <summary>
            /// No finalizer is declared, so a wrapper that is never disposed keeps its native
            /// reference.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

	}
}

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {

	/// <summary>
	/// Wraps a native object and raises progress and task events.
	/// </summary>
	public partial class TaskRunner : IDisposable
		{
		/// <summary>
		/// Lock object created in every constructor, so it is never null once construction
		/// finishes.
		/// </summary>
		private object m_lockImpl;
		private unsafe JsNativeState *m_impl;

		/// <summary>
		/// Internal.
		/// </summary>
		public unsafe TaskRunner(void *impl)
			{
			// The pointer is supplied by the caller. AddRef gives this wrapper its own reference,
			// which the dispose path releases.
			m_impl = (JsNativeState *)impl;
			m_lockImpl = new object();
			// A null pointer is accepted. Every property then returns its default (false or 0),
			// and every setter does nothing.
			if (m_impl != null)
				CkBase.AddRef((RefCountedObject *)m_impl);
			// Set after each construction, whether or not a native object was obtained.
			CkNative.ck_lastCreatedTag = 564;
			}
		// Default constructor
		/// <summary>
		/// The default constructor.
		/// </summary>
		public unsafe TaskRunner()
			{
			m_lockImpl = new object();
			// Native creation can return null. The same null guards then apply as for the pointer
			// constructor.
			m_impl = CkNative.ck_createJs();
			if (m_impl != null)
				CkBase.AddRef((RefCountedObject *)m_impl);
			CkNative.ck_lastCreatedTag = 564;
			}


		/// <summary>
		/// Internal.
		/// </summary>
		public unsafe void *getImpl()
			{
			// Returns the raw pointer without adding a reference, so the caller must not use it
			// after this wrapper is disposed.
			return m_impl;
			}


		/// <summary>
		/// Always true for this class.
		/// </summary>
		public bool EnableEvents
			{ 
			// Events are always on for this class; the getter is fixed at true.
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get { return true; }
			// Values written here are ignored, so setting false does not turn events off.
			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set { }
			}

		/// <summary>
		/// The signature of the event callback method that should exist in your client code.
		/// </summary>
		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
		/// <summary>
		/// Subscribe to receive callback events from this class.
		/// </summary>
		public event AbortCheckEventHandler OnAbortCheck;
		/// <summary>
		/// Raises the event.
		/// </summary>
			protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1)
			{
			// The delegate is copied to a local first, so an unsubscribe on another thread between
			// the null test and the call cannot make it null.
			AbortCheckEventHandler handler = OnAbortCheck;
			if( handler != null )
				handler(value0, value1);
			}

		/// <summary>
		/// Raises the event.
		/// </summary>
		public void FireAbortCheck(object sender, AbortCheckEventArgs args)
			{
			// Public counterpart of raise_OnAbortCheck, with the same local copy so the raise is
			// safe against concurrent unsubscribe.
			AbortCheckEventHandler handler = OnAbortCheck;
			if( handler != null )
				handler(sender,args);
			}

		/// <summary>
		/// The signature of the event callback method that should exist in your client code.
		/// </summary>
		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
		/// <summary>
		/// Subscribe to receive callback events from this class.
		/// </summary>
		public event PercentDoneEventHandler OnPercentDone;
		/// <summary>
		/// Raises the event.
		/// </summary>
			protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1)
			{
			// Local copy guards against a concurrent unsubscribe between the test and the call.
			PercentDoneEventHandler handler = OnPercentDone;
			if( handler != null )
				handler(value0, value1);
			}

		/// <summary>
		/// Raises the event.
		/// </summary>
		public void FirePercentDone(object sender, PercentDoneEventArgs args)
			{
			PercentDoneEventHandler handler = OnPercentDone;
			if( handler != null )
				handler(sender,args);
			}

		/// <summary>
		/// The signature of the event callback method that should exist in your client code.
		/// </summary>
		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
		/// <summary>
		/// Subscribe to receive callback events from this class.
		/// </summary>
		public event ProgressInfoEventHandler OnProgressInfo;
		/// <summary>
		/// Raises the event.
		/// </summary>
			protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1)
			{
			// Local copy guards against a concurrent unsubscribe between the test and the call.
			ProgressInfoEventHandler handler = OnProgressInfo;
			if( handler != null )
				handler(value0, value1);
			}

		/// <summary>
		/// Raises the event.
		/// </summary>
		public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
			{
			ProgressInfoEventHandler handler = OnProgressInfo;
			if( handler != null )
				handler(sender,args);
			}

		/// <summary>
		/// The signature of the event callback method that should exist in your client code.
		/// </summary>
		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
		/// <summary>
		/// Subscribe to receive callback events from this class.
		/// </summary>
		public event TextDataEventHandler OnTextData;
		/// <summary>
		/// Raises the event.
		/// </summary>
			protected void raise_OnTextData(object value0, TextDataEventArgs value1)
			{
			// Local copy guards against a concurrent unsubscribe between the test and the call.
			TextDataEventHandler handler = OnTextData;
			if( handler != null )
				handler(value0, value1);
			}

		/// <summary>
		/// Raises the event.
		/// </summary>
		public void FireTextData(object sender, TextDataEventArgs args)
			{
			TextDataEventHandler handler = OnTextData;
			if( handler != null )
				handler(sender,args);
			}

		/// <summary>
		/// The signature of the event callback method that should exist in your client code.
		/// </summary>
		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
		/// <summary>
		/// Subscribe to receive callback events from this class.
		/// </summary>
		public event BinaryDataEventHandler OnBinaryData;
		/// <summary>
		/// Raises the event.
		/// </summary>
			protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1)
			{
			// Local copy guards against a concurrent unsubscribe between the test and the call.
			BinaryDataEventHandler handler = OnBinaryData;
			if( handler != null )
				handler(value0, value1);
			}

		/// <summary>
		/// Raises the event.
		/// </summary>
		public void FireBinaryData(object sender, BinaryDataEventArgs args)
			{
			BinaryDataEventHandler handler = OnBinaryData;
			if( handler != null )
				handler(sender,args);
			}

		/// <summary>
		/// The signature of the event callback method that should exist in your client code.
		/// </summary>
		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);
		/// <summary>
		/// Subscribe to receive callback events from this class.
		/// </summary>
		public event TaskCompletedEventHandler OnTaskCompleted;
		/// <summary>
		/// Raises the event.
		/// </summary>
			protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1)
			{
			// Local copy guards against a concurrent unsubscribe between the test and the call.
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if( handler != null )
				handler(value0, value1);
			}

		/// <summary>
		/// Raises the event.
		/// </summary>
		public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
			{
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if( handler != null )
				handler(sender,args);
			}




		/// <summary>
		/// Indicates if the method was successful or not.
		/// </summary>
		public unsafe bool LastMethodSuccess
		{
			// U1 marshals the bool as a single byte.
			[return: MarshalAsAttribute(UnmanagedType.U1)]
			get {
				    // With no native object, this reports failure rather than throwing.
				    if (m_impl == null) { return false; }
            			    return CkNative.ck_LastMethodSuccess((ClsBase *)m_impl);
	            }

			[param: MarshalAsAttribute(UnmanagedType.U1)]
			set {
				    if (m_impl != null)
						CkNative.ck_putLastMethodSuccess((ClsBase *)m_impl, value);
			}
		}

		/// <summary>
		/// Specifies the number of seconds for a timeout period.
		/// </summary>
		public unsafe int TimeoutSeconds
		{
			get {
				    // With no native object, this reads as 0 seconds.
				    if (m_impl == null) { return 0; }
            			    return (int)CkNative.ck_getTimeoutSeconds(m_impl);
	            }

			set {
				    // The value is passed on unchecked; any range rules are left to the native
				    // side.
				    if (m_impl != null)
						CkNative.ck_putTimeoutSeconds(m_impl, value);
			}
		}


		/// <summary>
		/// Releases the native object.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// True when called from Dispose(), false when called from a finalizer.
			if (disposing) {
				OnDispose();
			}
			else {
				OnFinalize();
			}
		}


		/// <summary>
		/// Frees the native object.
		/// </summary>
		public void Dispose()
			{
			Dispose(true);
			// Suppressing finalization after an explicit dispose keeps the finalizer path from
			// running again for this object.
			GC.SuppressFinalize(this);
			}

		}
	}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Chilkat {
	/// <summary>Provides for the authorization of a Google service account (i.e. the kind used for processes and not human end-users).</summary>
	public partial class AuthGoogle : IDisposable {
		/// <summary>Provides abort checks during the authorization.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);

		////** Event for client: OnAbortCheck 
		AbortCheckEventHandler m_abortCheck;
		/// <summary>Provides abort checks during the authorization.</summary>
		public event AbortCheckEventHandler OnAbortCheck {
			// Synchronized accessors lock on the instance, so concurrent subscribes and
			// unsubscribes cannot lose a handler while the delegate is rebuilt.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				// Delegate.Combine returns a new delegate, so a handler list already copied by a
				// raiser stays unchanged.
				m_abortCheck = (AbortCheckEventHandler)Delegate.Combine(m_abortCheck, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_abortCheck = (AbortCheckEventHandler)Delegate.Remove(m_abortCheck, value);
			}
		}
		/// <summary>For internal use only.</summary>
		[SpecialName]
		protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1)
		{
			// Copying the field first keeps the null check and the call on the same delegate; an
			// unsubscribe in between cannot cause a null call.
			AbortCheckEventHandler handler = m_abortCheck;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>Causes the OnAbortCheck event handler to fire.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public void FireAbortCheck(object sender, AbortCheckEventArgs args)
		{
			// Same local copy as the raise method: a handler removed on another thread after this
			// read may still be called once.
			AbortCheckEventHandler handler = m_abortCheck;
			if (handler != null) {
				handler(sender, args);
			}
		}

		/// <summary>Provides notification of progress during the processing of time-intensive methods.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);

		////** Event for client: OnPercentDone 
		PercentDoneEventHandler m_percentDone;
		/// <summary>This event provides notifications of the percentage progress during the processing of time-intensive operations.
		/// 
		/// </summary>
		public event PercentDoneEventHandler OnPercentDone {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_percentDone = (PercentDoneEventHandler)Delegate.Combine(m_percentDone, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_percentDone = (PercentDoneEventHandler)Delegate.Remove(m_percentDone, value);
			}
		}
		/// <summary>For internal use only.</summary>
		[SpecialName]
		protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1)
		{
			// Reading the field once prevents a race where the last handler is removed between the
			// check and the call.
			PercentDoneEventHandler handler = m_percentDone;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>Causes the OnPercentDone event handler to fire.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public void FirePercentDone(object sender, PercentDoneEventArgs args)
		{
			PercentDoneEventHandler handler = m_percentDone;
			if (handler != null) {
				handler(sender, args);
			}
		}

		/// <summary>Provides information of increased verbosity during the processing of time-intensive tasks.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);

		////** Event for client: OnProgressInfo 
		ProgressInfoEventHandler m_progressInfo;
		/// <summary>This event provides information about progress events that occur during the authorization.
		/// 
		/// </summary>
		public event ProgressInfoEventHandler OnProgressInfo {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_progressInfo = (ProgressInfoEventHandler)Delegate.Combine(m_progressInfo, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_progressInfo = (ProgressInfoEventHandler)Delegate.Remove(m_progressInfo, value);
			}
		}
		/// <summary>For internal use only.</summary>
		[SpecialName]
		protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1)
		{
			// The local copy keeps the invocation from seeing a null delegate set by a concurrent
			// remove.
			ProgressInfoEventHandler handler = m_progressInfo;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>Causes the OnProgressInfo event handler to fire.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
		{
			ProgressInfoEventHandler handler = m_progressInfo;
			if (handler != null) {
				handler(sender, args);
			}
		}

		/// <summary>Provides information when text data passes through the API.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);

		////** Event for client: OnTextData 
		TextDataEventHandler m_textData;
		/// <summary>This event provides information when text data passes through the API.
		/// 
		/// </summary>
		public event TextDataEventHandler OnTextData {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_textData = (TextDataEventHandler)Delegate.Combine(m_textData, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_textData = (TextDataEventHandler)Delegate.Remove(m_textData, value);
			}
		}
		/// <summary>For internal use only.</summary>
		[SpecialName]
		protected void raise_OnTextData(object value0, TextDataEventArgs value1)
		{
			// Snapshot of the handler list so a concurrent change cannot make the call null.
			TextDataEventHandler handler = m_textData;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>Causes the OnTextData event handler to fire.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public void FireTextData(object sender, TextDataEventArgs args)
		{
			TextDataEventHandler handler = m_textData;
			if (handler != null) {
				handler(sender, args);
			}
		}

		/// <summary>Provides information when binary data passes through the API.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);

		////** Event for client: OnBinaryData 
		BinaryDataEventHandler m_binaryData;
		/// <summary>This event provides information when binary data passes through the API.
		/// 
		/// </summary>
		public event BinaryDataEventHandler OnBinaryData {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_binaryData = (BinaryDataEventHandler)Delegate.Combine(m_binaryData, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_binaryData = (BinaryDataEventHandler)Delegate.Remove(m_binaryData, value);
			}
		}
		/// <summary>For internal use only.</summary>
		[SpecialName]
		protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1)
		{
			// Takes a snapshot of the delegate before calling it, for the same null-race reason as
			// the other events.
			BinaryDataEventHandler handler = m_binaryData;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>Causes the OnBinaryData event handler to fire.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public void FireBinaryData(object sender, BinaryDataEventArgs args)
		{
			BinaryDataEventHandler handler = m_binaryData;
			if (handler != null) {
				handler(sender, args);
			}
		}

		/// <summary>Provides notifications of completed asynchronous tasks.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

		////** Event for client: OnTaskCompleted 
		TaskCompletedEventHandler m_taskCompleted;
		/// <summary>Fires when an asynchronous task has completed.
		/// 
		/// </summary>
		public event TaskCompletedEventHandler OnTaskCompleted {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				m_taskCompleted = (TaskCompletedEventHandler)Delegate.Combine(m_taskCompleted, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				m_taskCompleted = (TaskCompletedEventHandler)Delegate.Remove(m_taskCompleted, value);
			}
		}
		/// <summary>For internal use only.</summary>
		[SpecialName]
		protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1)
		{
			// Completion handlers run on whatever thread raises this; the local copy guards
			// against a concurrent unsubscribe.
			TaskCompletedEventHandler handler = m_taskCompleted;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>Causes the OnTaskCompleted event handler to fire.</summary>
		/// <param name="sender">The object that generated this event.</param>
		/// <param name="args">Event information.</param>
		public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
		{
			TaskCompletedEventHandler handler = m_taskCompleted;
			if (handler != null) {
				handler(sender, args);
			}
		}

		private object m_lockImpl;
		unsafe private ClsAuthGoogle *m_impl;

		/// <summary>NOTE: This constructor is for internal Chilkat use only.</summary>
		unsafe public AuthGoogle(void *impl)
		{
			// The passed pointer is shared, so its reference count is raised rather than taking
			// over the caller's reference.
			m_impl = (ClsAuthGoogle *)impl;
			m_lockImpl = new Object();
			if (m_impl != null) Module1.CkInterlockedIncrement((RefCountedObject *)m_impl);
			Module1.glob_chilkatLangId = 564;
		}
		/// <summary>Constructor.</summary>
		unsafe public AuthGoogle() 
		{
			m_lockImpl = new Object();
			// A null native object leaves all numeric properties at 0 and Valid false.
			m_impl = Module1.ChilkatClsAuthGoogle_Create();
			if (m_impl != null) Module1.CkInterlockedIncrement((RefCountedObject *)m_impl);
			Module1.glob_chilkatLangId = 564;
		}
		/// <summary>For internal use only.</summary>
		unsafe public void *getImpl()
		{
			return (void *)m_impl;
		}

		/// <summary>
		/// Always true. Assigning this property has no effect.
		/// 
		/// </summary>
		public bool EnableEvents {
			// Events are always on; the setter is kept so code that assigns it still compiles.
			get{return true;}
			set{}
		}
		/// <summary>
		/// The number of seconds the JWT will be valid.
		/// </summary>
		unsafe public int ExpireNumSeconds {
			get {
				ClsAuthGoogle* impl = m_impl;
				return impl == null ? 0 : Module1.ChilkatClsAuthGoogle_getExpireNumSeconds(impl);
			}
			set {
				ClsAuthGoogle* impl = m_impl;
				if (impl != null) { Module1.ChilkatClsAuthGoogle_putExpireNumSeconds(impl, value); }
			}
		}
		/// <summary>
		/// The numeric date-time of when the JWT was issued.
		/// </summary>
		unsafe public int Iat {
			get {
				ClsAuthGoogle* impl = m_impl;
				return impl == null ? 0 : Module1.ChilkatClsAuthGoogle_getIat(impl);
			}
			set {
				ClsAuthGoogle* impl = m_impl;
				if (impl != null) { Module1.ChilkatClsAuthGoogle_putIat(impl, value); }
			}
		}
		/// <summary>
		/// Indicates if the last method called completed successfully.
		/// 
		/// </summary>
		unsafe public bool LastMethodSuccess {
			get {
				ClsAuthGoogle * impl = m_impl;
				if (impl == null) { return false; }
				return Module1.ChilkatClsBase_getLastMethodSuccess((ClsBase *)impl);
			}
			set {
				ClsAuthGoogle * impl = m_impl;
				if (impl != null) { Module1.ChilkatClsBase_putLastMethodSuccess((ClsBase *)impl, value); }
			}
		}
		/// <summary>
		/// The number of seconds remaining until the token expires. A negative value indicates how long its been since the token has expired.
		/// </summary>
		unsafe public int NumSecondsRemaining {
			get {
				ClsAuthGoogle* impl = m_impl;
				// With no native object this reports 0, which cannot be told apart from a token
				// expiring now; check Valid as well.
				return impl == null ? 0 : Module1.ChilkatClsAuthGoogle_getNumSecondsRemaining(impl);
			}
		}
		/// <summary>
		/// Indicates whether or not the access token is still valid.
		/// </summary>
		unsafe public bool Valid {
			get {
				ClsAuthGoogle* impl = m_impl;
				if (impl == null) { return false; }
				return Module1.ChilkatClsAuthGoogle_getValid(impl);
			}
		}

		/// <summary>Replaces this object's implementation with the caller of the given task.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool LoadTaskCaller(Task task)
		{
			// Every failure path returns false and leaves the current implementation untouched.
			if (task == null) {
				return false;
			}
			ClsTask *impl_task = (ClsTask *)task.getImpl();
			if (impl_task == null) { return false; }
			// The argument 53 selects which kind of caller object the task returns; a null result
			// means the task was not started from a matching object.
			ClsAuthGoogle *otherImpl = (ClsAuthGoogle *)Module1.CkTask_taskCaller(impl_task,53);
			if (otherImpl == null) { return false; }

			ClsAuthGoogle* tmpVal = m_impl;
			// The old implementation loses this wrapper's reference before the new one is adopted;
			// skipping this would leak the old native object.
			if (tmpVal != null) { Module1.ChilkatObject_deleteObject((RefCountedObject *)tmpVal); }
			// The count is raised before the pointer is stored so the task cannot be the sole
			// owner of the object this wrapper now uses.
			Module1.CkInterlockedIncrement((RefCountedObject *)otherImpl);
			m_impl = otherImpl;
			return true;
		}
		[HandleProcessCorruptedStateExceptions]
		unsafe protected virtual void Dispose(bool disposing)
		{
			// Explicit disposal and finalization use different native release routines.
			if (disposing) {
				this.dispose();
			}
			else {
				this.finalizeImpl();
			}
		}
		/// <summary>Releases the native implementation.</summary>
		public void Dispose()
		{
			// Finalization is suppressed only after the release succeeds, so a throwing release
			// still leaves the finalizer as a fallback.
			Dispose(true);
			// Take yourself off the Finalization queue 
			GC.SuppressFinalize(this);
		}
	}
}

/*
 * Wraps a native task pointer with the same construction, event and disposal scheme as Ai, but
 * with a different, mostly read-only set of properties. The pointer is either adopted from the
 * caller or created by Module1.bhd, and any non-null one is passed to Module1.bit. Each
 * pointer-backed property reads through a Module1 function and returns false or 0 when the pointer
 * is null. Callbacks reach subscribers only through the public Fire methods, and release goes
 * through jce on Dispose or jcf from the finalizer.
 */
namespace Chilkat {
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Security;

	//! <p>Encapsulates a Chilkat task.</p>
	public partial class Task: IDisposable {
		private object m_lockImpl;

		/// <summary>
		/// These are private multicast fields backing the six events, and each stays null until a
		/// handler is added.
		/// </summary>
		private AbortCheckEventHandler m_onAbortCheck;
		private PercentDoneEventHandler m_onPercentDone;
		private ProgressInfoEventHandler m_onProgressInfo;
		private TextDataEventHandler m_onTextData;
		private BinaryDataEventHandler m_onBinaryData;
		private TaskCompletedEventHandler m_onTaskCompleted;

		/// <summary>
		/// The cast to ClsTask is unchecked, so the supplied pointer must already refer to a task
		/// object. A null pointer is kept, and every property then reports false or 0.
		/// </summary>
		unsafe public Task(void* impl) {
			m_impl = (ClsTask *)impl;
			m_lockImpl = new object();
			if (m_impl != null)
					Module1.bit((RefCountedObject *)m_impl);
			Module1.ahx = 564;
		}
		/// <summary>
		/// Creates its native object through Module1.bhd instead of adopting one. A null result
		/// still yields a usable wrapper whose properties all report defaults.
		/// </summary>
		unsafe public Task() {
			m_lockImpl = new object();
			m_impl = Module1.bhd();
			if (m_impl != null)
					Module1.bit((RefCountedObject *)m_impl);
			Module1.ahx = 564;
		}

		/// <summary>
		/// Returns the stored pointer unchanged, or null when construction produced none.
		/// </summary>
		unsafe public void* getImpl() {
			return (void*)m_impl;
		}

		unsafe private ClsTask* m_impl;



		// EnableEvents is here for backward compatibility.  Events are now always enabled.
		public bool EnableEvents {
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
			[param: MarshalAs(UnmanagedType.U1)]
			set {  }
		}

		public event AbortCheckEventHandler OnAbortCheck {
			// Instance-level Synchronized makes add and remove lock on this Task, which serializes
			// the read-modify-write of the delegate field.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_onAbortCheck = (AbortCheckEventHandler)System.Delegate.Combine(m_onAbortCheck, value); }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_onAbortCheck = (AbortCheckEventHandler)System.Delegate.Remove(m_onAbortCheck, value); }
		}
		/// <summary>
		/// Reading the field once into a local ensures the delegate that was checked for null is
		/// the one that gets invoked, even if a remove runs concurrently.
		/// </summary>
		protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1) {
			AbortCheckEventHandler handler;
			handler = m_onAbortCheck;
			if (handler != null)
				handler(value0, value1);
		}

		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);

		//! <p>Used internally and not intended for application use.</p>
		public void FireAbortCheck(object sender, AbortCheckEventArgs args)
		{
			// Handlers execute synchronously inside this call, and with none subscribed the call
			// returns at once.
			raise_OnAbortCheck(sender, args);
		}

		public event PercentDoneEventHandler OnPercentDone {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_onPercentDone = (PercentDoneEventHandler)System.Delegate.Combine(m_onPercentDone, value); }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_onPercentDone = (PercentDoneEventHandler)System.Delegate.Remove(m_onPercentDone, value); }
		}
		protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1) {
			PercentDoneEventHandler handler;
			handler = m_onPercentDone;
			if (handler != null)
				handler(value0, value1);
		}

		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);

		//! <p>Used internally and not intended for application use.</p>
		public void FirePercentDone(object sender, PercentDoneEventArgs args)
		{
			raise_OnPercentDone(sender, args);
		}


		public event ProgressInfoEventHandler OnProgressInfo {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_onProgressInfo = (ProgressInfoEventHandler)System.Delegate.Combine(m_onProgressInfo, value); }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_onProgressInfo = (ProgressInfoEventHandler)System.Delegate.Remove(m_onProgressInfo, value); }
		}
		protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1) {
			ProgressInfoEventHandler handler;
			handler = m_onProgressInfo;
			if (handler != null)
				handler(value0, value1);
		}

		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);

		//! <p>Used internally and not intended for application use.</p>
		public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
		{
			raise_OnProgressInfo(sender, args);
		}

		public event TextDataEventHandler OnTextData {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_onTextData = (TextDataEventHandler)System.Delegate.Combine(m_onTextData, value); }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_onTextData = (TextDataEventHandler)System.Delegate.Remove(m_onTextData, value); }
		}
		protected void raise_OnTextData(object value0, TextDataEventArgs value1) {
			TextDataEventHandler handler;
			handler = m_onTextData;
			if (handler != null)
				handler(value0, value1);
		}

		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);

		//! <p>Used internally and not intended for application use.</p>
		public void FireTextData(object sender, TextDataEventArgs args)
		{
			raise_OnTextData(sender, args);
		}


		public event BinaryDataEventHandler OnBinaryData {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_onBinaryData = (BinaryDataEventHandler)System.Delegate.Combine(m_onBinaryData, value); }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_onBinaryData = (BinaryDataEventHandler)System.Delegate.Remove(m_onBinaryData, value); }
		}
		protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1) {
			BinaryDataEventHandler handler;
			handler = m_onBinaryData;
			if (handler != null)
				handler(value0, value1);
		}

		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);

		//! <p>Used internally and not intended for application use.</p>
		public void FireBinaryData(object sender, BinaryDataEventArgs args)
		{
			raise_OnBinaryData(sender, args);
		}


		public event TaskCompletedEventHandler OnTaskCompleted {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_onTaskCompleted = (TaskCompletedEventHandler)System.Delegate.Combine(m_onTaskCompleted, value); }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_onTaskCompleted = (TaskCompletedEventHandler)System.Delegate.Remove(m_onTaskCompleted, value); }
		}
		protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1) {
			TaskCompletedEventHandler handler;
			handler = m_onTaskCompleted;
			if (handler != null)
				handler(value0, value1);
		}

		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

		//! <p>Used internally and not intended for application use.</p>
		public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
		{
			// Sender and args are passed through untouched, so handlers receive whatever sender
			// the caller supplies, not necessarily this Task.
			raise_OnTaskCompleted(sender, args);
		}


		/// <summary>
		/// This is read-only, and with a null pointer it reports false, just as an unfinished task
		/// would.
		/// </summary>
		public bool Finished {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return false; return Module1.ibz(impl); } }
		}

		public int HeartbeatMs {
			// The ClsBase cast routes this through the same Module1.bie and bid functions that
			// Ai.HeartbeatMs uses.
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return 0; return Module1.bie((ClsBase *)impl); } }
			set { unsafe { ClsTask *impl = this.m_impl; if (impl != null) Module1.bid((ClsBase *)impl, value); } }
		}

		public bool Inert {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return false; return Module1.iby(impl); } }
		}

		/// <summary>
		/// Writes go to Module1.ibw and are dropped silently when the pointer is null.
		/// </summary>
		public bool KeepProgressLog {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return false; return Module1.ibx(impl); } }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unsafe { ClsTask *impl = this.m_impl; if (impl != null) Module1.ibw(impl, value); } }
		}

		//! <p>Indicates whether the last method called succeeded (true) or failed (false).
		//! </p>
		public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return false; return Module1.bht((ClsBase *)impl); } }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unsafe { ClsTask *impl = this.m_impl; if (impl != null) Module1.bhs((ClsBase *)impl, value); } }
		}

		public bool Live {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return false; return Module1.ibv(impl); } }
		}

		/// <summary>
		/// This property is independent of the OnPercentDone event: it polls Module1.ibu on each
		/// read, while the event fires only when FirePercentDone is called.
		/// </summary>
		public int PercentDone {
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return 0; return Module1.ibu(impl); } }
		}

		public int ProgressLogSize {
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return 0; return Module1.ibt(impl); } }
		}

		public int StatusInt {
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return 0; return Module1.ibp(impl); } }
		}

		/// <summary>
		/// A null pointer yields 0, so 0 alone does not prove a native task exists.
		/// </summary>
		public int TaskId {
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return 0; return Module1.ibo(impl); } }
		}

		public bool TaskSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { ClsTask *impl = this.m_impl; if (impl == null) return false; return Module1.ibn(impl); } }
		}

		/// <summary>
		/// The finalizer is reached only when Dispose() was never called, and it takes the jcf
		/// path.
		/// </summary>
		~Task() {
			Dispose(false);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// Explicit disposal runs jce, while the finalizer route runs jcf.
			if (disposing) {
				jce();
			}
			else {
				jcf();
			}
		}

		public void Dispose() {
			Dispose(disposing: true);
			// Suppressing finalization keeps jcf from running later on an object already released
			// through jce.
			System.GC.SuppressFinalize(this);
		}
	}
}

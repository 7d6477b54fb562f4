/*
 * Wraps a native state pointer in a managed class that exposes its settings as properties and
 * relays six kinds of callbacks as .NET events. Both constructors store the pointer, hand any
 * non-null one to Module1.bit and set Module1.ahx. Every pointer-backed property then goes through
 * a Module1 function, returning false or 0 and ignoring writes when the pointer is null. Handlers
 * live in private delegate fields and run when the public Fire methods are called, while Dispose
 * and the finalizer pick between jbv and jbw.
 */
namespace Chilkat {
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Security;

	//! <p>Ai is an interface for a coding agent or enhanced tool using AI (artificial intelligence).</p>
	public partial class Ai: IDisposable {
		private object m_lockImpl;

		/// <summary>
		/// Each event has one multicast delegate field, and the add and remove accessors below are
		/// its only writers. A null field means the event has no subscribers.
		/// </summary>
		private AbortCheckEventHandler m_onAbortCheck;
		private PercentDoneEventHandler m_onPercentDone;
		private ProgressInfoEventHandler m_onProgressInfo;
		private TextDataEventHandler m_onTextData;
		private BinaryDataEventHandler m_onBinaryData;
		private TaskCompletedEventHandler m_onTaskCompleted;

		/// <summary>
		/// Adopts a pointer the caller already holds, such as one returned by another wrapper's
		/// getImpl. A null pointer is stored as is, which leaves every property at false or 0.
		/// </summary>
		unsafe public Ai(void* impl) {
			m_impl = (AiNativeState *)impl;
			m_lockImpl = new object();
			if (m_impl != null)
					Module1.bit((RefCountedObject *)m_impl);
			Module1.ahx = 564;
		}
		/// <summary>
		/// Gets a new native pointer from Module1.biu instead of adopting one. If that returns
		/// null, construction still succeeds, but no property reaches native code.
		/// </summary>
		unsafe public Ai() {
			m_lockImpl = new object();
			m_impl = Module1.biu();
			if (m_impl != null)
					Module1.bit((RefCountedObject *)m_impl);
			Module1.ahx = 564;
		}

		/// <summary>
		/// Hands out the stored pointer unchanged so it can be passed to a pointer-taking
		/// constructor. Unlike those constructors, this call does not run it through Module1.bit.
		/// </summary>
		unsafe public void* getImpl() {
			return (void*)m_impl;
		}

		unsafe private AiNativeState* m_impl;



		// EnableEvents is here for backward compatibility.  Events are now always enabled.
		public bool EnableEvents {
			// The setter discards its value, so assigning false leaves events raised exactly as
			// before.
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
			[param: MarshalAs(UnmanagedType.U1)]
			set {  }
		}

		public event AbortCheckEventHandler OnAbortCheck {
			// Synchronized on an instance accessor locks on this Ai object, so concurrent
			// subscribe and unsubscribe calls cannot overwrite each other's result. Combine with a
			// null field yields just the new handler, and removing the last handler sets the field
			// back to null.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { m_onAbortCheck = (AbortCheckEventHandler)System.Delegate.Combine(m_onAbortCheck, value); }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { m_onAbortCheck = (AbortCheckEventHandler)System.Delegate.Remove(m_onAbortCheck, value); }
		}
		/// <summary>
		/// Copies the field into a local before the null check. An unsubscribe on another thread
		/// between the check and the call therefore cannot cause a null dereference.
		/// </summary>
		protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1) {
			AbortCheckEventHandler handler;
			handler = m_onAbortCheck;
			if (handler != null)
				handler(value0, value1);
		}

		/// <summary>
		/// This delegate is nested in Ai, so it is a separate type from the same-named delegate in
		/// Task. An instance of one cannot be subscribed to the other's event.
		/// </summary>
		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);

		//! <p>Used internally and not intended for application use.</p>
		public void FireAbortCheck(object sender, AbortCheckEventArgs args)
		{
			// Lets code outside the class reach the protected raise method. Handlers run
			// synchronously on the calling thread, and their exceptions propagate to whoever
			// called FireAbortCheck.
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
			raise_OnTaskCompleted(sender, args);
		}


		/// <summary>
		/// Here and in HeartbeatMs and LastMethodSuccess the pointer is cast to ClsBase. Task
		/// passes its pointer to the same Module1 functions for its own HeartbeatMs and
		/// LastMethodSuccess.
		/// </summary>
		public bool EnableSecrets {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return false; return Module1.bij((ClsBase *)impl); } }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.bii((ClsBase *)impl, value); } }
		}

		public bool FullTranscript {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return false; return Module1.bih(impl); } }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.big(impl, value); } }
		}

		public bool HasFunctionCalls {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return false; return Module1.bif(impl); } }
		}

		public int HeartbeatMs {
			// There is no range check on the managed side, so any int, negative included, goes
			// straight to Module1.bid.
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return 0; return Module1.bie((ClsBase *)impl); } }
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.bid((ClsBase *)impl, value); } }
		}

		public bool HostedConvo {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return false; return Module1.bic(impl); } }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.bib(impl, value); } }
		}

		public int IdleTimeoutMs {
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return 0; return Module1.bia(impl); } }
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.bhz(impl, value); } }
		}

		public int JsToolTimeout {
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return 0; return Module1.bhy(impl); } }
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.bhx(impl, value); } }
		}

		//! <p>Indicates whether the last method called succeeded (true) or failed (false).
		//! </p>
		public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return false; return Module1.bht((ClsBase *)impl); } }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.bhs((ClsBase *)impl, value); } }
		}

		public bool LastResponseRefused {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return false; return Module1.bhr(impl); } }
		}

		/// <summary>
		/// A result of 0 can also mean the wrapper has no native pointer.
		/// </summary>
		public int ResponseStatusCode {
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return 0; return Module1.bhl(impl); } }
		}

		public bool Streaming {
			[return: MarshalAs(UnmanagedType.U1)]
			get { unsafe { AiNativeState *impl = this.m_impl; if (impl == null) return false; return Module1.bhi(impl); } }
			[param: MarshalAs(UnmanagedType.U1)]
			set { unsafe { AiNativeState *impl = this.m_impl; if (impl != null) Module1.bhh(impl, value); } }
		}

		~Ai() {
			Dispose(false);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// The flag selects the release routine: jbv for an explicit Dispose call, and jbw when
			// reached from the finalizer.
			if (disposing) {
				jbv();
			}
			else {
				jbw();
			}
		}

		public void Dispose() {
			Dispose(disposing: true);
			// Suppressing finalization after the jbv path keeps the finalizer from later running
			// jbw on the same object.
			System.GC.SuppressFinalize(this);
		}
	}
}

namespace Chilkat {
	using System;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Mcp
	/// </summary>
	public partial class Mcp : IDisposable {
		private object m_lockImpl;
		private unsafe McpNativeState* m_impl;

		/// <summary>
		/// Constructs an Mcp object from an existing internal implementation
		/// object. (For internal use only)
		/// </summary>
		public unsafe Mcp(void* impl)
		{
			// A null pointer is accepted; every accessor below checks for null and falls back to a
			// default, so a wrapper around null never throws from a property.
			m_impl = (McpNativeState*)impl;
			m_lockImpl = new object();
			if (m_impl != null) {
				// The wrapper takes its own native reference even when handed an existing pointer,
				// so the caller keeps ownership of the reference it already holds.
				ChilkatApi.Interop.Chilkat_AddRef((RefCountedObject*)m_impl);
			}
			// Records the type id of the most recently constructed object in shared interop state;
			// a later construction of any wrapper may overwrite it.
			ChilkatApi.Interop.CurrentObjectTypeId = 564;
		}

		/// <summary>
		/// Constructs an Mcp object
		/// </summary>
		public unsafe Mcp()
		{
			m_lockImpl = new object();
			// Creation may return null; the object still constructs, and properties then read as
			// false or 0 and ignore writes.
			McpNativeState* tmp = ChilkatApi.Interop.chilkat_McpCreate();
			m_impl = tmp;
			if (m_impl != null) {
				// Both constructors add a reference, so the object returned by create is held with
				// at least one reference owned by this wrapper.
				ChilkatApi.Interop.Chilkat_AddRef((RefCountedObject*)m_impl);
			}
			ChilkatApi.Interop.CurrentObjectTypeId = 564;
		}

		/// <summary>
		/// Returns the native internal object pointer.  For internal use only.
		/// </summary>
		public unsafe void* getImpl()
		{
			return m_impl;
		}

		/// <summary>
		/// This setting is no longer necessary.
		/// </summary>
		public bool EnableEvents {
			// Marshals as a one-byte boolean to match the native calling convention; the getter
			// always reports true and the setter has no effect.
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				//  DEPRECATED
			}
		}


		/// <summary>
		/// Occurs when the method is periodically checking for abort.
		/// Set the AbortCurrent = true to abort the method.
		/// </summary>
		public event AbortCheckEventHandler OnAbortCheck;
		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
		protected void raise_OnAbortCheck(object sender, AbortCheckEventArgs e)
		{
			// Copying the delegate into a local first means a handler removed on another thread
			// between the null check and the call cannot cause a null invocation.
			AbortCheckEventHandler ev = this.OnAbortCheck;
			if (ev != null) {
				ev(sender, e);
			}
		}
		/// <summary>
		/// Called by the Chilkat .NET assembly to fire the event.
		/// </summary>
		public void FireAbortCheck(object sender,AbortCheckEventArgs args)
		{
			// Same copy-then-invoke pattern as raise_OnAbortCheck; the Fire methods are public so
			// the event can be raised from outside the class hierarchy.
			AbortCheckEventHandler ev = this.OnAbortCheck;
			if (ev != null) {
				ev(sender,args);
			}
		}

		/// <summary>
		/// Occurs when progress has been made while doing something like downloading or uploading a large file.
		/// If AbortCurrent is set to true, the method is aborted.
		/// </summary>
		public event PercentDoneEventHandler OnPercentDone;
		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
		protected void raise_OnPercentDone(object sender, PercentDoneEventArgs e)
		{
			PercentDoneEventHandler ev = this.OnPercentDone;
			if (ev != null) {
				ev(sender, e);
			}
		}
		/// <summary>
		/// Called by the Chilkat .NET assembly to fire the event.
		/// </summary>
		public void FirePercentDone(object sender,PercentDoneEventArgs args)
		{
			PercentDoneEventHandler ev = this.OnPercentDone;
			if (ev != null) {
				ev(sender,args);
			}
		}

		/// <summary>
		/// Occurs when the method (or component) fires progress information that does not fit the PercentDone or AbortNeeded callback signature.
		/// </summary>
		public event ProgressInfoEventHandler OnProgressInfo;
		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
		protected void raise_OnProgressInfo(object sender, ProgressInfoEventArgs e)
		{
			ProgressInfoEventHandler ev = this.OnProgressInfo;
			if (ev != null) {
				ev(sender, e);
			}
		}
		/// <summary>
		/// Called by the Chilkat .NET assembly to fire the event.
		/// </summary>
		public void FireProgressInfo(object sender,ProgressInfoEventArgs args)
		{
			ProgressInfoEventHandler ev = this.OnProgressInfo;
			if (ev != null) {
				ev(sender,args);
			}
		}

		/// <summary>
		/// Occurs when text is received asynchronously. (It is not an error if this event never occurs.)
		/// </summary>
		public event TextDataEventHandler OnTextData;
		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
		protected void raise_OnTextData(object sender, TextDataEventArgs e)
		{
			TextDataEventHandler ev = this.OnTextData;
			if (ev != null) {
				ev(sender, e);
			}
		}
		/// <summary>
		/// Called by the Chilkat .NET assembly to fire the event.
		/// </summary>
		public void FireTextData(object sender,TextDataEventArgs args)
		{
			TextDataEventHandler ev = this.OnTextData;
			if (ev != null) {
				ev(sender,args);
			}
		}

		/// <summary>
		/// Occurs when binary data is received asynchronously.  (It is not an error if this callback never gets called.)
		/// </summary>
		public event BinaryDataEventHandler OnBinaryData;
		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
		protected void raise_OnBinaryData(object sender, BinaryDataEventArgs e)
		{
			BinaryDataEventHandler ev = this.OnBinaryData;
			if (ev != null) {
				ev(sender, e);
			}
		}
		/// <summary>
		/// Called by the Chilkat .NET assembly to fire the event.
		/// </summary>
		public void FireBinaryData(object sender,BinaryDataEventArgs args)
		{
			BinaryDataEventHandler ev = this.OnBinaryData;
			if (ev != null) {
				ev(sender,args);
			}
		}

		/// <summary>
		/// Occurs when an asynchronous method has completed.
		/// </summary>
		public event TaskCompletedEventHandler OnTaskCompleted;
		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);
		protected void raise_OnTaskCompleted(object sender, TaskCompletedEventArgs e)
		{
			TaskCompletedEventHandler ev = this.OnTaskCompleted;
			if (ev != null) {
				ev(sender, e);
			}
		}
		/// <summary>
		/// Called by the Chilkat .NET assembly to fire the event.
		/// </summary>
		public void FireTaskCompleted(object sender,TaskCompletedEventArgs args)
		{
			TaskCompletedEventHandler ev = this.OnTaskCompleted;
			if (ev != null) {
				ev(sender,args);
			}
		}

		/// <summary>
		/// True if this MCP session is connected, otherwise false.
		/// </summary>
		public unsafe bool Connected {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				McpNativeState* impl = (McpNativeState*)m_impl;
				// With no native object the session reports as not connected rather than throwing.
				if (impl == null) {return false;}
				return ChilkatApi.Interop.chilkat_Mcp_get_Connected((McpNativeState*)impl);
			}
		}

		public unsafe int ConnectTimeoutMs {
			get {
				McpNativeState* impl = (McpNativeState*)m_impl;
				// All three timeout properties read as 0 when there is no native object, and
				// writes are silently dropped, so a value written can read back differently.
				if (impl == null) {return 0;}
				return ChilkatApi.Interop.chilkat_Mcp_get_ConnectTimeoutMs((McpNativeState*)impl);
			}
			set {
				McpNativeState* impl = (McpNativeState*)m_impl;
				if (impl != null) {
					ChilkatApi.Interop.chilkat_Mcp_put_ConnectTimeoutMs((McpNativeState*)impl, value);
				}
			}
		}

		public unsafe int HeartbeatMs {
			get {
				McpNativeState* impl = (McpNativeState*)m_impl;
				if (impl == null) {return 0;}
				return ChilkatApi.Interop.chilkat_Mcp_get_HeartbeatMs((McpNativeState*)impl);
			}
			set {
				McpNativeState* impl = (McpNativeState*)m_impl;
				if (impl != null) {
					ChilkatApi.Interop.chilkat_Mcp_put_HeartbeatMs((McpNativeState*)impl, value);
				}
			}
		}

		public unsafe int IdleTimeoutMs {
			get {
				McpNativeState* impl = (McpNativeState*)m_impl;
				if (impl == null) {return 0;}
				return ChilkatApi.Interop.chilkat_Mcp_get_IdleTimeoutMs((McpNativeState*)impl);
			}
			set {
				McpNativeState* impl = (McpNativeState*)m_impl;
				if (impl != null) {
					ChilkatApi.Interop.chilkat_Mcp_put_IdleTimeoutMs((McpNativeState*)impl, value);
				}
			}
		}

		/// <summary>
		/// This property is set every time a method is called.
		/// Indicates if the method was successful or not.
		/// </summary>
		public unsafe bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				McpNativeState* impl = (McpNativeState*)m_impl;
				if (impl == null) {return false;}
				// The native pointer is reinterpreted as the shared base type to reach the common
				// success flag.
				return ChilkatApi.Interop.chilkat_Base_get_LastMethodSuccess((ClsBase*)impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				McpNativeState* impl = (McpNativeState*)m_impl;
				// Writing is allowed so callers can reset the flag; it is skipped without a native
				// object, and the getter then always returns false.
				if (impl != null) {
					ChilkatApi.Interop.chilkat_Base_put_LastMethodSuccess((ClsBase*)impl, value);
				}
			}
		}

		/// <summary>
		/// Lets a process-corrupting exception, such as an access violation raised from native code
		/// during cleanup, reach a handler here instead of being skipped by the runtime.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only one cleanup path runs per call: an explicit dispose releases managed state and
			// returns without calling DisposeUnmanaged, while the unmanaged path runs only when
			// disposing is false.
			if (disposing) {
				DisposeManaged();
				return;
			}

			DisposeUnmanaged();
		}

		public void Dispose()
		{
			Dispose(true);
			// Finalization is suppressed after disposal, so DisposeUnmanaged is never reached from
			// the finalizer once Dispose() has run.
			GC.SuppressFinalize(this);
		}
	}
}

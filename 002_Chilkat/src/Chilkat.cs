/*
 * Declares three partial wrapper classes that each hold a reference-counted native handle and
 * forward property reads and writes to matching ChilkatNative functions. When the handle is zero,
 * getters return false or 0 and setters do nothing. A wrapper either adopts an existing native
 * pointer or creates a new native object, and takes one reference to it in both cases. Disposal
 * goes to DisposeNative when called explicitly and to FinalizeNative from the finalizer. WebSocket
 * and XmlDSigGen also expose six events, each with protected raise_ and public Fire helpers, and
 * WebSocket can rebind its handle to a task's caller object through LoadTaskCaller.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {
	public partial class WebSocket : System.IDisposable {
		#region Public Interface
		/// <summary>
		/// These delegate types are nested in WebSocket, so they are distinct types from the
		/// same-named delegates in XmlDSigGen even though their signatures match.
		/// </summary>
		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

		/// <summary>
		/// Allocated in both constructors, so it is non-null for the whole life of a constructed
		/// instance.
		/// </summary>
		private object m_lockImpl;
		/// <summary>
		/// Native object handle. IntPtr.Zero means there is no native object, and every property
		/// below checks for it before calling native code. LoadTaskCaller can replace it after
		/// construction.
		/// </summary>
		private System.IntPtr m_impl;

		/// <summary>
		/// Adopts a native object the caller already has. A null pointer is accepted and gives an
		/// inert wrapper whose getters return defaults.
		/// </summary>
		public unsafe WebSocket(void* impl)
		{
			m_impl = (System.IntPtr)impl;
			m_lockImpl = new System.Object();
			if (m_impl != System.IntPtr.Zero) {
				// Takes this wrapper's own reference, so the native object's lifetime does not
				// depend on whoever supplied the pointer.
				ChilkatNative.CkBase_AddRef(m_impl);
			}
			// Assigned on every construction of all three classes, always to the same value.
			ChilkatNative.WrapperVersion = 564;
		}
		/// <summary>
		/// Creates a fresh native object rather than adopting one.
		/// </summary>
		public WebSocket()
		{
			m_lockImpl = new System.Object();
			// If creation returns zero, AddRef is skipped and the wrapper stays empty: getters
			// report false or 0 and setters are ignored.
			m_impl = ChilkatNative.CkWebSocket_Create();
			if (m_impl != System.IntPtr.Zero) {
				ChilkatNative.CkBase_AddRef(m_impl);
			}
			ChilkatNative.WrapperVersion = 564;
		}

		/// <summary>
		/// Returns the raw handle without AddRef, so the caller does not gain a counted reference.
		/// After LoadTaskCaller swaps the handle, a pointer obtained earlier no longer matches this
		/// wrapper.
		/// </summary>
		public unsafe void* getImpl()
		{
			return (void*)m_impl;
		}

		/// <summary>
		/// The getter always returns true, and the setter discards whatever is assigned, so
		/// handlers attached to the events below are never switched off through this property.
		/// </summary>
		public bool EnableEvents {
			// U1 marshals the bool as a single byte at the native boundary, and the same attribute
			// appears on every bool accessor in these classes.
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return true;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {}
		}

		public event AbortCheckEventHandler OnAbortCheck;
		/// <summary>
		/// Protected entry point for raising OnAbortCheck. Each raise_/Fire pair below follows the
		/// same pattern for its own event.
		/// </summary>
		protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1)
		{
			// Copying the event to a local first means a handler removed on another thread between
			// the null check and the call cannot make the invocation hit null.
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>
		/// Public twin of raise_OnAbortCheck, so code outside the class can invoke the subscribers
		/// with any sender and args.
		/// </summary>
		public void FireAbortCheck(object sender, AbortCheckEventArgs args)
		{
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event PercentDoneEventHandler OnPercentDone;
		protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1)
		{
			PercentDoneEventHandler handler = OnPercentDone;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FirePercentDone(object sender, PercentDoneEventArgs args)
		{
			PercentDoneEventHandler handler = OnPercentDone;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event ProgressInfoEventHandler OnProgressInfo;
		protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1)
		{
			ProgressInfoEventHandler handler = OnProgressInfo;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
		{
			ProgressInfoEventHandler handler = OnProgressInfo;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event TextDataEventHandler OnTextData;
		protected void raise_OnTextData(object value0, TextDataEventArgs value1)
		{
			TextDataEventHandler handler = OnTextData;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireTextData(object sender, TextDataEventArgs args)
		{
			TextDataEventHandler handler = OnTextData;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event BinaryDataEventHandler OnBinaryData;
		protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1)
		{
			BinaryDataEventHandler handler = OnBinaryData;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireBinaryData(object sender, BinaryDataEventArgs args)
		{
			BinaryDataEventHandler handler = OnBinaryData;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event TaskCompletedEventHandler OnTaskCompleted;
		protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1)
		{
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
		{
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if (handler != null) {
				handler(sender, args);
			}
		}


		/// <summary>
		/// With a zero handle the setter drops the value silently, so writing true and then reading
		/// it back gives false.
		/// </summary>
		public bool CloseAutoRespond {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getCloseAutoRespond(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkWebSocket_putCloseAutoRespond(m_impl,value);
				}
			}
		}


		/// <summary>
		/// Read-only, with no setter; a zero handle reads as false.
		/// </summary>
		public bool CloseReceived {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getCloseReceived(m_impl);
			}
		}


		/// <summary>
		/// A zero handle yields 0, the same value a native call might return, so 0 alone does not
		/// show whether a native object exists.
		/// </summary>
		public int CloseStatusCode {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkWebSocket_getCloseStatusCode(m_impl);
			}
		}


		public bool FinalFrame {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getFinalFrame(m_impl);
			}
		}


		public int FrameDataLen {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkWebSocket_getFrameDataLen(m_impl);
			}
		}


		public int FrameOpcodeInt {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkWebSocket_getFrameOpcodeInt(m_impl);
			}
		}


		/// <summary>
		/// HeartbeatMs and IdleTimeoutMs pass the int through to native code unchanged, with no
		/// range check on this side.
		/// </summary>
		public int HeartbeatMs {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkWebSocket_getHeartbeatMs(m_impl);
			}
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkWebSocket_putHeartbeatMs(m_impl,value);
				}
			}
		}


		public int IdleTimeoutMs {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkWebSocket_getIdleTimeoutMs(m_impl);
			}
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkWebSocket_putIdleTimeoutMs(m_impl,value);
				}
			}
		}


		public bool IsConnected {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getIsConnected(m_impl);
			}
		}


		/// <summary>
		/// Writable as well as readable, so callers can reset the flag before a call and inspect it
		/// afterwards.
		/// </summary>
		public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getLastMethodSuccess(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkWebSocket_putLastMethodSuccess(m_impl,value);
				}
			}
		}


		public bool NeedSendPong {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getNeedSendPong(m_impl);
			}
		}


		public bool PingAutoRespond {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getPingAutoRespond(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkWebSocket_putPingAutoRespond(m_impl,value);
				}
			}
		}


		public bool PongAutoConsume {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getPongAutoConsume(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkWebSocket_putPongAutoConsume(m_impl,value);
				}
			}
		}


		public bool PongConsumed {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkWebSocket_getPongConsumed(m_impl);
			}
		}


		/// <summary>
		/// Forwards the native integer as is; with no handle it reads 0.
		/// </summary>
		public int ReadFrameFailReason {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkWebSocket_getReadFrameFailReason(m_impl);
			}
		}


		// method: LoadTaskCaller
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool LoadTaskCaller(Task task)
		{
			// Returns false without touching m_impl when the task is null, when the task has no
			// handle, or when it yields no caller object.
			if (task == null) {
				return false;
			}

			System.IntPtr t0 = (System.IntPtr)task.getImpl();
			if (t0 == System.IntPtr.Zero) {
				return false;
			}

			// A zero result leaves the current handle bound, so a failed load keeps the wrapper
			// usable with its previous object.
			System.IntPtr t_task = ChilkatNative.CkTask_GetTaskCaller(t0,30);
			if (t_task == System.IntPtr.Zero) {
				return false;
			}

			// The old reference is released only once a replacement is in hand. For example, with
			// handle A bound and the task returning B, A is released, B gets one AddRef, and
			// m_impl becomes B.
			if (m_impl != System.IntPtr.Zero) {
				ChilkatNative.CkBase_Release(m_impl);
			}
			// Taking a reference here matches what the constructors do, so disposal treats a
			// loaded handle like any other.
			ChilkatNative.CkBase_AddRef(t_task);
			m_impl = t_task;

			return true;
		}


		/// <summary>
		/// Dispose(true) from the public Dispose takes the DisposeNative path, and false from the
		/// finalizer takes FinalizeNative. The attribute lets this method handle
		/// process-corrupted-state exceptions raised during native teardown.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				DisposeNative();
			}
			else {
				FinalizeNative();
			}
		}



		public void Dispose()
		{
		   // Runs the explicit-disposal path.
		   Dispose(true);
		   // Stops the finalizer from later running the FinalizeNative path on an object that was
		   // already disposed.
		   System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs only if Dispose() was never called, since Dispose suppresses finalization.
		/// </summary>
		~WebSocket()
		{
		   Dispose(false);
		}
		#endregion
	}
	// End class WebSocket
	public partial class XmlDSig : System.IDisposable {
		#region Public Interface

		/// <summary>
		/// Same role as in WebSocket: allocated in both constructors, so it is always non-null.
		/// </summary>
		private object m_lockImpl;
		/// <summary>
		/// Native handle; zero makes every property below return false or 0 and ignore writes.
		/// </summary>
		private System.IntPtr m_impl;

		/// <summary>
		/// Adopts an existing native pointer and takes one reference to it; null is accepted and
		/// gives an empty wrapper.
		/// </summary>
		public unsafe XmlDSig(void* impl)
		{
			m_impl = (System.IntPtr)impl;
			m_lockImpl = new System.Object();
			if (m_impl != System.IntPtr.Zero) {
				ChilkatNative.CkBase_AddRef(m_impl);
			}
			ChilkatNative.WrapperVersion = 564;
		}
		/// <summary>
		/// Creates a new native object; if creation returns zero, no reference is taken and the
		/// wrapper stays inert.
		/// </summary>
		public XmlDSig()
		{
			m_lockImpl = new System.Object();
			m_impl = ChilkatNative.CkXmlDSig_Create();
			if (m_impl != System.IntPtr.Zero) {
				ChilkatNative.CkBase_AddRef(m_impl);
			}
			ChilkatNative.WrapperVersion = 564;
		}

		/// <summary>
		/// Returns the handle without adding a reference.
		/// </summary>
		public unsafe void* getImpl()
		{
			return (void*)m_impl;
		}

		/// <summary>
		/// The setter is skipped entirely when there is no native object.
		/// </summary>
		public bool IgnoreExternalRefs {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkXmlDSig_getIgnoreExternalRefs(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkXmlDSig_putIgnoreExternalRefs(m_impl,value);
				}
			}
		}


		public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkXmlDSig_getLastMethodSuccess(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkXmlDSig_putLastMethodSuccess(m_impl,value);
				}
			}
		}


		/// <summary>
		/// Read-only count; 0 when there is no handle.
		/// </summary>
		public int NumReferences {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkXmlDSig_getNumReferences(m_impl);
			}
		}


		public int NumSignatures {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkXmlDSig_getNumSignatures(m_impl);
			}
		}


		/// <summary>
		/// Read-only integer from native code, 0 with no handle.
		/// </summary>
		public int RefFailReason {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkXmlDSig_getRefFailReason(m_impl);
			}
		}


		/// <summary>
		/// Read-write int forwarded without validation; it reads 0 when no native object exists.
		/// </summary>
		public int Selector {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkXmlDSig_getSelector(m_impl);
			}
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkXmlDSig_putSelector(m_impl,value);
				}
			}
		}


		/// <summary>
		/// Same split as WebSocket: explicit disposal calls DisposeNative, the finalizer calls
		/// FinalizeNative.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				DisposeNative();
			}
			else {
				FinalizeNative();
			}
		}



		public void Dispose()
		{
		   Dispose(true);
		   // Prevents a second, finalizer-driven teardown.
		   System.GC.SuppressFinalize(this);
		}

		~XmlDSig()
		{
		   Dispose(false);
		}
		#endregion
	}
	// End class XmlDSig
	public partial class XmlDSigGen : System.IDisposable {
		#region Public Interface
		/// <summary>
		/// Separate nested types from WebSocket's delegates, so a delegate instance of one cannot
		/// be assigned to the other's event without conversion.
		/// </summary>
		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);

		/// <summary>
		/// Allocated in every constructor, so it is never null after construction.
		/// </summary>
		private object m_lockImpl;
		private System.IntPtr m_impl;

		/// <summary>
		/// Adopting constructor: one AddRef when the pointer is non-null, none otherwise.
		/// </summary>
		public unsafe XmlDSigGen(void* impl)
		{
			m_impl = (System.IntPtr)impl;
			m_lockImpl = new System.Object();
			if (m_impl != System.IntPtr.Zero) {
				ChilkatNative.CkBase_AddRef(m_impl);
			}
			ChilkatNative.WrapperVersion = 564;
		}
		/// <summary>
		/// Creating constructor; a zero result from Create leaves the wrapper inert.
		/// </summary>
		public XmlDSigGen()
		{
			m_lockImpl = new System.Object();
			m_impl = ChilkatNative.CkXmlDSigGen_Create();
			if (m_impl != System.IntPtr.Zero) {
				ChilkatNative.CkBase_AddRef(m_impl);
			}
			ChilkatNative.WrapperVersion = 564;
		}

		public unsafe void* getImpl()
		{
			return (void*)m_impl;
		}

		/// <summary>
		/// Always reports true and ignores assignments, as in WebSocket.
		/// </summary>
		public bool EnableEvents {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return true;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {}
		}

		public event AbortCheckEventHandler OnAbortCheck;
		protected void raise_OnAbortCheck(object value0, AbortCheckEventArgs value1)
		{
			// The local copy guards against a concurrent unsubscribe between the null check and
			// the call; each helper below repeats this.
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		/// <summary>
		/// Public form that lets outside code invoke the OnAbortCheck subscribers directly.
		/// </summary>
		public void FireAbortCheck(object sender, AbortCheckEventArgs args)
		{
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event PercentDoneEventHandler OnPercentDone;
		protected void raise_OnPercentDone(object value0, PercentDoneEventArgs value1)
		{
			PercentDoneEventHandler handler = OnPercentDone;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FirePercentDone(object sender, PercentDoneEventArgs args)
		{
			PercentDoneEventHandler handler = OnPercentDone;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event ProgressInfoEventHandler OnProgressInfo;
		protected void raise_OnProgressInfo(object value0, ProgressInfoEventArgs value1)
		{
			ProgressInfoEventHandler handler = OnProgressInfo;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireProgressInfo(object sender, ProgressInfoEventArgs args)
		{
			ProgressInfoEventHandler handler = OnProgressInfo;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event TextDataEventHandler OnTextData;
		protected void raise_OnTextData(object value0, TextDataEventArgs value1)
		{
			TextDataEventHandler handler = OnTextData;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireTextData(object sender, TextDataEventArgs args)
		{
			TextDataEventHandler handler = OnTextData;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event BinaryDataEventHandler OnBinaryData;
		protected void raise_OnBinaryData(object value0, BinaryDataEventArgs value1)
		{
			BinaryDataEventHandler handler = OnBinaryData;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireBinaryData(object sender, BinaryDataEventArgs args)
		{
			BinaryDataEventHandler handler = OnBinaryData;
			if (handler != null) {
				handler(sender, args);
			}
		}
		public event TaskCompletedEventHandler OnTaskCompleted;
		protected void raise_OnTaskCompleted(object value0, TaskCompletedEventArgs value1)
		{
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if (handler != null) {
				handler(value0, value1);
			}
		}
		public void FireTaskCompleted(object sender, TaskCompletedEventArgs args)
		{
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if (handler != null) {
				handler(sender, args);
			}
		}


		/// <summary>
		/// Writable so callers can clear it before an operation; reads false with no handle.
		/// </summary>
		public bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == System.IntPtr.Zero) {
					return false;
				}
				return ChilkatNative.CkXmlDSigGen_getLastMethodSuccess(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkXmlDSigGen_putLastMethodSuccess(m_impl,value);
				}
			}
		}


		/// <summary>
		/// SigLocationIdx and SigLocationMod forward ints unchanged in both directions; with no
		/// handle, reads give 0 and writes are dropped.
		/// </summary>
		public int SigLocationIdx {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkXmlDSigGen_getSigLocationIdx(m_impl);
			}
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkXmlDSigGen_putSigLocationIdx(m_impl,value);
				}
			}
		}


		public int SigLocationMod {
			get {
				if (m_impl == System.IntPtr.Zero) {
					return (int)0;
				}
				return ChilkatNative.CkXmlDSigGen_getSigLocationMod(m_impl);
			}
			set {
				if (m_impl != System.IntPtr.Zero) {
					ChilkatNative.CkXmlDSigGen_putSigLocationMod(m_impl,value);
				}
			}
		}


		/// <summary>
		/// Explicit disposal goes to DisposeNative and finalization to FinalizeNative, matching the
		/// other two classes.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				DisposeNative();
			}
			else {
				FinalizeNative();
			}
		}



		public void Dispose()
		{
		   Dispose(true);
		   // Suppressing finalization keeps FinalizeNative from running after DisposeNative has
		   // already run.
		   System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs only when Dispose() was never called.
		/// </summary>
		~XmlDSigGen()
		{
		   Dispose(false);
		}
		#endregion
	}
	// End class XmlDSigGen
}

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


#pragma warning disable 1591

namespace Chilkat {

	/// <summary>
	/// The WebSocket class supports WebSocket networking according to http://tools.ietf.org/html/rfc6455.
	/// </summary>
	public partial class WebSocket : IDisposable {
		/// <summary>
		/// Each instance holds one reference on a ref-counted native object. m_lockImpl serializes
		/// the method calls below. Property accessors read m_impl without taking it.
		/// </summary>
		private object m_lockImpl;

		/// <summary>
		/// Null means there is no native object. Properties then return false or 0 and methods
		/// return false, so those values cannot be told apart from real results.
		/// </summary>
		private unsafe ClsWebSocket *m_impl = null;

		/// <summary>
		/// Wraps an existing native object. This wrapper adds its own reference, so the caller's
		/// reference stays the caller's to release. A null pointer is accepted and leaves the
		/// wrapper inert.
		/// </summary>
		public unsafe WebSocket(void *impl)
		{
			m_impl = (ClsWebSocket *)impl;
			m_lockImpl = new Object();

			if (m_impl != null)
			        Chilkat.Module1.ckChilkatAddRef((RefCountedObject *)m_impl);

			// ckApiLevel is a single Module1-wide value. Every constructor writes it, even when no
			// native object was obtained.
			Chilkat.Module1.ckApiLevel = 5;
		}

		/// <summary>
		/// Creates an instance of the WebSocket object.
		/// </summary>
		public unsafe WebSocket()
		{
			m_lockImpl = new Object();
		    // If creation yields null, no reference is taken and the constructor still completes
		    // without throwing.
		    ClsWebSocket *tmp = Module1.ck_WebSocket_Create();
			m_impl = tmp;
			if (m_impl != null)
                	Chilkat.Module1.ckChilkatAddRef((RefCountedObject *)m_impl);
			Chilkat.Module1.ckApiLevel = 5;
		}

		/// <summary>
		/// This method is for advanced programmers who already understand COM, and who purposely wish to transfer ownership 
		/// of a C/C++ object to this C# API.
		/// </summary>
		public unsafe void *getImpl() {
		    // No reference is added for the returned pointer. It stays backed only by this
		    // wrapper's reference, which LoadTaskCaller or disposal can drop.
		    return m_impl;
		}

		/// <summary>
		/// This property is deprecated.  Regular C# events are now used.
		/// Indicates whether events are enabled for this object.  
		/// By default, this property is true. When true, the class raises events when inside a 
		/// call (such as a Jpeg object creating a new JPG file).  This gives the calling 
		/// application an opportunity to abort the operation if needed.  However, sing this property may 
		/// slightly affect performance, so when performance is paramount, it can be disabled.  Note that 
		/// because some of the longer running methods will raise progress events, if EnableEvents is false,
		/// the events will not fire and the caller will have no way to abort the method. (However, some objects
		/// support a simpler AbortCurrent property that will abort the current method call.)
		/// </summary>
		public bool EnableEvents {
			// The getter always reports true and the setter discards its value, so event delivery
			// is never switched by this property.
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				return true;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
			}
		}

		/// <summary>
		/// The optional handler for the AbortCheck event.
		/// </summary>
		public event AbortCheckEventHandler OnAbortCheck;
		/// <summary>
		/// The delegate for the AbortCheck event.
		/// </summary>
		public delegate void AbortCheckEventHandler(Object sender, AbortCheckEventArgs args);
		protected void raise_OnAbortCheck(Object value0, Chilkat.AbortCheckEventArgs value1)
		{
			// Without a subscriber the delegate is null, and invoking it would throw
			// NullReferenceException.
			if (OnAbortCheck != null) {
				OnAbortCheck(value0, value1);
			}
		}
		
	    /// <summary>
		/// Used internally by the C# programming language.
		/// </summary>
		public void FireAbortCheck(Object sender, Chilkat.AbortCheckEventArgs args)
		{
			// Same behaviour as raise_OnAbortCheck, but public, so the sender can be chosen from
			// outside the class.
			if (OnAbortCheck != null) {
				OnAbortCheck(sender, args);
			}
		}

		/// <summary>
		/// The optional handler for the PercentDone event.
		/// </summary>
		public event PercentDoneEventHandler OnPercentDone;
		/// <summary>
		/// The delegate for the PercentDone event.
		/// </summary>
		public delegate void PercentDoneEventHandler(Object sender, PercentDoneEventArgs args);
		protected void raise_OnPercentDone(Object value0, Chilkat.PercentDoneEventArgs value1)
		{
			if (OnPercentDone != null) {
				OnPercentDone(value0, value1);
			}
		}
		
	    /// <summary>
		/// Used internally by the C# programming language.
		/// </summary>
		public void FirePercentDone(Object sender, Chilkat.PercentDoneEventArgs args)
		{
			if (OnPercentDone != null) {
				OnPercentDone(sender, args);
			}
		}

		/// <summary>
		/// The optional handler for the ProgressInfo event.
		/// </summary>
		public event ProgressInfoEventHandler OnProgressInfo;
		/// <summary>
		/// The delegate for the ProgressInfo event.
		/// </summary>
		public delegate void ProgressInfoEventHandler(Object sender, ProgressInfoEventArgs args);
		protected void raise_OnProgressInfo(Object value0, Chilkat.ProgressInfoEventArgs value1)
		{
			if (OnProgressInfo != null) {
				OnProgressInfo(value0, value1);
			}
		}
		
	    /// <summary>
		/// Used internally by the C# programming language.
		/// </summary>
		public void FireProgressInfo(Object sender, Chilkat.ProgressInfoEventArgs args)
		{
			if (OnProgressInfo != null) {
				OnProgressInfo(sender, args);
			}
		}

		/// <summary>
		/// The optional handler for the TextData event.
		/// </summary>
		public event TextDataEventHandler OnTextData;
		/// <summary>
		/// The delegate for the TextData event.
		/// </summary>
		public delegate void TextDataEventHandler(Object sender, TextDataEventArgs args);
		protected void raise_OnTextData(Object value0, TextDataEventArgs value1)
		{
			if (OnTextData != null) {
				OnTextData(value0, value1);
			}
		}
		
	    /// <summary>
		/// Used internally by the C# programming language.
		/// </summary>
		public void FireTextData(Object sender, TextDataEventArgs args)
		{
			if (OnTextData != null) {
				OnTextData(sender, args);
			}
		}

		/// <summary>
		/// The optional handler for the BinaryData event.
		/// </summary>
		public event BinaryDataEventHandler OnBinaryData;
		/// <summary>
		/// The delegate for the BinaryData event.
		/// </summary>
		public delegate void BinaryDataEventHandler(Object sender, BinaryDataEventArgs args);
		protected void raise_OnBinaryData(Object value0, BinaryDataEventArgs value1)
		{
			if (OnBinaryData != null) {
				OnBinaryData(value0, value1);
			}
		}
		
	    /// <summary>
		/// Used internally by the C# programming language.
		/// </summary>
		public void FireBinaryData(Object sender, BinaryDataEventArgs args)
		{
			if (OnBinaryData != null) {
				OnBinaryData(sender, args);
			}
		}

		/// <summary>
		/// The optional handler for the TaskCompleted event.
		/// </summary>
		public event TaskCompletedEventHandler OnTaskCompleted;
		/// <summary>
		/// The delegate for the TaskCompleted event.
		/// </summary>
		public delegate void TaskCompletedEventHandler(Object sender, TaskCompletedEventArgs args);
		protected void raise_OnTaskCompleted(Object value0, Chilkat.TaskCompletedEventArgs value1)
		{
			if (OnTaskCompleted != null) {
				OnTaskCompleted(value0, value1);
			}
		}
		
	    /// <summary>
		/// Used internally by the C# programming language.
		/// </summary>
		public void FireTaskCompleted(Object sender, Chilkat.TaskCompletedEventArgs args)
		{
			if (OnTaskCompleted != null) {
				OnTaskCompleted(sender, args);
			}
		}




		/// <summary>
		/// If True, when a WebSocket close-frame is received, a WebSocket close-frame is automatically sent in response. When
		/// set to False, it is left to the application to respond to the received close frame (by polling via ReadFrame).
		/// The default value of this property is True.
		/// </summary>
		public unsafe bool CloseAutoRespond {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    // m_impl is read once into a local. No lock is taken, so a property can run while
			    // a method holds m_lockImpl on another thread.
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetCloseAutoRespond(impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null)
				    return;
			    // With no native object the value is silently dropped, and a later get returns
			    // false rather than the value set.
			    Module1.ckSetCloseAutoRespond(impl,value);
			}
		}

		/// <summary>
		/// Indicates whether a close frame has been received.  This property becomes True after ReadFrame receives
		/// a close frame.  This property is cleared to False after methods that establish (or re-establish) a WebSocket connection,
		/// such as Connect (including PreConnect and PostConnect used separately), AddClientHeaders, ReconnectToPeer, ValidateServerHandshake, etc.
		/// </summary>
		public unsafe bool CloseReceived {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetCloseReceived(impl);
			}
		}

		/// <summary>
		/// The close-frame status code received from a peer. Values of 1000 through 4999 may be received, where, for example, 
		/// 1000 indicates normal closure. Values 1000 through 2999 are specified in the WebSocket protocol, and 
		/// values 3000 through 4999 are available for use by applications.  Deatils about the well-known close-frame 
		/// status codes is defined in  http://tools.ietf.org/html/rfc6455.
		/// 
		/// </summary>
		public unsafe int CloseStatusCode {
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    // A result of 0 here means no native object, not a code received from the peer.
			    return Module1.ckGetCloseStatusCode(impl);
			}
		}

		/// <summary>
		/// The FINAL flag of a received WebSocket frame header.
		/// </summary>
		public unsafe bool FinalFrame {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetFinalFrame(impl);
			}
		}

		/// <summary>
		/// The length of the data in the current frame read by ReadFrame.
		/// </summary>
		public unsafe int FrameDataLen {
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    return Module1.ckGetFrameDataLen(impl);
			}
		}

		/// <summary>
		/// The low-level integer value of the opcode in the WebSocket frame header. (See 5.2, https://tools.ietf.org/html/rfc6455)
		/// </summary>
		public unsafe int FrameOpcodeInt {
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    return Module1.ckGetFrameOpcodeInt(impl);
			}
		}

		/// <summary>
		/// If non-zero, a heartbeat frame is automatically sent if no frames have been sent after this many milliseconds.
		/// 
		/// Heartbeats are automatically sent during blocking calls to ReadFrame.  For example, if the caller calls ReadFrame with maxWaitMs set to 30000, and this heartbeat
		/// is set to 5000, then the ReadFrame method will continously block for up to 30 seconds waiting for a frame to be received, but a heartbeat will automatically be sent 
		/// every 5 seconds if no other frames are sent. 
		/// </summary>
		public unsafe int HeartbeatMs {
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    // HeartbeatMs and LastMethodSuccess use base-class accessors, hence the cast to
			    // ClsBase. The WebSocket-specific accessors take ClsWebSocket directly.
			    return Module1.ckGetHeartbeatMs((ClsBase *)impl);
			}
			set {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null)
				    return;
			    Module1.ckSetHeartbeatMs((ClsBase *)impl,value);
			}
		}

		/// <summary>
		/// This property applies during blocking calls to ReadFrame, ReadTextFrame, and ReadBinaryFrame.  If IdleTimeoutMs is greater than 0, 
		/// these blocking methods will return when the idle timeout has been reached.  For example, if IdleTimeoutMs = 5000, then no more than 5 seconds
		/// will elapse with the WebSocket connection totally idle without these methods receiving any data.  For clarity, receiving a ping frame, 
		/// pong frame, or other frame types counts as receiving data. 
		/// 
		/// The significance of having this method return when data has not been received for some 
		/// amount of time is so that the caller can poll all of their WebSocket connections.  ReadFrame can be blocking, which means that a caller
		/// could only do a blocking read on a single connection at a time.  Thus, IdleTimeoutMs is designed to support the polling of a set of WebSockets connections
		/// in a fair manner.
		/// 
		/// </summary>
		public unsafe int IdleTimeoutMs {
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    return Module1.ckGetIdleTimeoutMs(impl);
			}
			set {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null)
				    return;
			    Module1.ckSetIdleTimeoutMs(impl,value);
			}
		}

		/// <summary>
		/// Indicates whether a WebSocket is connected.
		/// </summary>
		public unsafe bool IsConnected {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetIsConnected(impl);
			}
		}

		/// <summary>
		/// This property applies after each method call. Set this property
		/// to True to clear the LastErrorXXX properties within the current thread.
		/// </summary>
		public unsafe bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetLastMethodSuccess((ClsBase *)impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null)
				    return;
			    Module1.ckSetLastMethodSuccess((ClsBase *)impl,value);
			}
		}

		/// <summary>
		/// Indicates whether a pong should be sent in response to receipt of a ping.  
		/// </summary>
		public unsafe bool NeedSendPong {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetNeedSendPong(impl);
			}
		}

		/// <summary>
		/// If True, then pings are automatically consumed (i.e. not be returned to the application), and
		/// pongs are automatically sent in response.
		/// </summary>
		public unsafe bool PingAutoRespond {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetPingAutoRespond(impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null)
				    return;
			    Module1.ckSetPingAutoRespond(impl,value);
			}
		}

		/// <summary>
		/// Automatically consume pongs. If true, pongs are handled internally and not returned from the ReadFrame method.  
		/// The receipt of a pong indicates that the TCP connection is still healthy.  By default, this property is False
		/// and ReadFrame will return pong frames (frame with opcode = 10).  If set to True, then pongs are automatically
		/// consumed and never returned from ReadFrame.
		/// </summary>
		public unsafe bool PongAutoConsume {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetPongAutoConsume(impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null)
				    return;
			    Module1.ckSetPongAutoConsume(impl,value);
			}
		}

		/// <summary>
		/// Indicates whether a pong frame (and any associated pong data) was consumed when reading from a WebSocket connection.  
		/// </summary>
		public unsafe bool PongConsumed {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetPongConsumed(impl);
			}
		}

		/// <summary>
		/// The reason why ReadFrame stopped reading the incoming TCP stream before a WebSocket frame was fully received.
		/// </summary>
		public unsafe int ReadFrameFailReason {
			get {
			    ClsWebSocket *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    return Module1.ckGetReadFrameFailReason(impl);
			}
		}


		/// <summary>
		/// Client programs use this method to add the client WebSocket handshake request HTTP headers for connecting to a server.  This
		/// call modifies the current HTTP request, but does not send it.  To send the headers, use WebSocket.UseConnection to obtain 
		/// an HttpConnection to use for sending the headers with HttpConnection.SendReqHeader.  The other option is to call the WebSocket.Connect method,
		/// which performs all three steps: AddClientHeaders, UseConnection, WriteRespHeader.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddClientHeaders()
		{
		    // Every exit path below releases the monitor by hand, with no try/finally, so any new
		    // early return must also call Monitor.Exit.
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsWebSocket *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			// The call is refused with false unless m_magic holds the expected marker value.
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			// m_inEventCallback is cleared before the native call. Afterwards it is set to the
			// call's result here, while PollDataAvailable always sets it to true.
			impl->m_base.m_inEventCallback = false;
			bool methodResult = Module1.ckAddClientHeaders(this.m_impl);
			m_impl->m_base.m_inEventCallback = methodResult;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		/// <summary>
		/// Closes the WebSocket connection by first sending a WebSocket close packet. 
		/// This method updates and uses the HttpConnection as defined by UseConnection.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool CloseConnection()
		{
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsWebSocket *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			impl->m_base.m_inEventCallback = false;
			// Same lock, marker and flag steps as AddClientHeaders, and the flag again ends up
			// equal to the result.
			bool methodResult = Module1.ckCloseConnection(this.m_impl);
			m_impl->m_base.m_inEventCallback = methodResult;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		/// <summary>
		/// Loads the WebSocket object with a previously created async task, causing the WebSocket method associated
		/// with the Task to be called once the task is dispatched to a background thread.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool LoadTaskCaller(Chilkat.Task task)
		{

			// A null task, a task with no native object, or a null caller lookup all return false
			// and leave m_impl unchanged.
			if (task == null) {
				return false;
			}

			// Make sure this task is for the appropriate method...
		    ClsTask *hTask = (ClsTask *)task.getImpl();
		    if (hTask == ((ClsTask *)0x00000000)) {
				return false;
			}
		    // Don't continue if the task is not for this method...
		    ClsWebSocket *hTaskCaller = (ClsWebSocket *)Module1.ckGetCaller(hTask,30u);
		    if (hTaskCaller == ((ClsWebSocket *)0x00000000)) {
				return false;
			}
		    
			// The old object is released before the new reference is taken. Afterwards this
			// wrapper holds exactly one reference, to the task's caller. This swap runs without
			// m_lockImpl.
			ClsWebSocket *prevObj = this.m_impl;
		    if (prevObj != ((ClsWebSocket *)0x00000000)) {
		        Module1.ckChilkatRelease((RefCountedObject *)prevObj);
			}
		    Module1.ckChilkatAddRef((RefCountedObject *)hTaskCaller);
		    this.m_impl = hTaskCaller;
		    // True only means the object was swapped. Nothing is sent or checked on the connection
		    // here.
		    return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool PollDataAvailable()
		{
		    // False covers a missing or unrecognized native object as well as the native poll
		    // finding nothing.
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsWebSocket *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			impl->m_base.m_inEventCallback = false;
			bool methodResult = Module1.ckPollDataAvailable(this.m_impl);
			// Unlike the handshake methods, the flag is set to true whatever the poll returned.
			m_impl->m_base.m_inEventCallback = true;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		/// <summary>
		/// This method is for WebSocket clients to use after calling UseConnection to setup the desired HttpConnection
		/// to use for receiving the server's response header.  The alternative is to call the Connect method, which performs
		/// the three separate steps: AddClientHeaders, UseConnection, and ValidateServerHandshake.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool ValidateServerHandshake()
		{
		    // A false result covers both a missing native object and a handshake that did not
		    // validate.
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsWebSocket *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			impl->m_base.m_inEventCallback = false;
			bool methodResult = Module1.ckValidateServerHandshake(this.m_impl);
			m_impl->m_base.m_inEventCallback = methodResult;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		/// <summary>
		/// Free the memory associated with this object.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
		{
			// True comes from Dispose() and false from the finalizer path. Only the true path runs
			// while other managed objects are still usable.
			if (A_0) {
				__unmanaged_dispose();
			} else {
				// Code for finalizer called by VM
				__unmanaged_finalize();
			}
		}

		/// <summary>
		/// Free the memory associated with this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization after explicit disposal keeps the finalizer path from
			// running again for this object.
			System.GC.SuppressFinalize(this);
		}
	}
}

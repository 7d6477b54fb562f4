/*
 * Wraps a native task-chain object in a managed class. Both constructors store a native pointer
 * and add a reference to it. Each property then forwards to a Global native function through that
 * pointer, and falls back to false or 0 when the pointer is null. Each of the six events has a
 * protected raise_ method and a public Fire method that invoke subscribers in the same way.
 * Dispose(true) routes to MyDispose, and Dispose(false) routes to MyFinalize.
 */
namespace Chilkat {
	using System;
	using System.Runtime.InteropServices;
	public partial class TaskChain : IDisposable {
		public delegate void AbortCheckEventHandler(object sender, AbortCheckEventArgs args);
		public delegate void BinaryDataEventHandler(object sender, BinaryDataEventArgs args);
		public delegate void PercentDoneEventHandler(object sender, PercentDoneEventArgs args);
		public delegate void ProgressInfoEventHandler(object sender, ProgressInfoEventArgs args);
		public delegate void TaskCompletedEventHandler(object sender, TaskCompletedEventArgs args);
		public delegate void TextDataEventHandler(object sender, TextDataEventArgs args);
		private Object m_lockImpl;
		/// <summary>
		/// Shared by every property below. When it is null, getters return false or 0 and setters
		/// do nothing, so no native call is made.
		/// </summary>
		unsafe private ClsTaskChain* m_impl;
		/// <summary>
		/// Adopts a native object obtained elsewhere. The addRef records this wrapper as another
		/// holder of it. A null pointer is stored as is, without any reference call.
		/// </summary>
		unsafe public
		TaskChain(void* impl)
		{
			m_impl = (ClsTaskChain*)impl;
			m_lockImpl = new Object();
			if (m_impl != null)
				Global.ChilkatClsBase_addRef(m_impl);
			Global.ChilkatSetNativeObjectPlatform(564);
		}

		/// <summary>
		/// Creates a new native object and takes a reference to it. If creation yields null, the
		/// wrapper stays usable but every property returns its default.
		/// </summary>
		unsafe public
		TaskChain()
		{
			m_lockImpl = new Object();
			ClsTaskChain* impl = Global.ChilkatClsTaskChain_Create();
			m_impl = impl;
			if (m_impl != null)
				Global.ChilkatClsBase_addRef(m_impl);
			Global.ChilkatSetNativeObjectPlatform(564);
		}

		/// <summary>
		/// Hands out the stored pointer as is, with no extra reference, so the caller relies on
		/// this wrapper keeping the native object alive.
		/// </summary>
		unsafe public void* getImpl()
		{
			return (void*)m_impl;
		}

		/// <summary>
		/// The getter always reports true and the setter discards the value, so assigning false
		/// does not switch events off.
		/// </summary>
		public bool EnableEvents {
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
			[param: MarshalAs(UnmanagedType.U1)]
			set  {}
		}

		public event AbortCheckEventHandler OnAbortCheck;
		/// <summary>
		/// The delegate is copied to a local before the null check, so a handler removed on another
		/// thread between the check and the call cannot leave a null delegate being invoked.
		/// </summary>
		protected void raise_OnAbortCheck(Object value0, AbortCheckEventArgs value1)
		{
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) handler(value0, value1);
		}

		/// <summary>
		/// Behaves exactly like raise_OnAbortCheck, but is public so code outside the class can
		/// push an event to this object's subscribers.
		/// </summary>
		public void FireAbortCheck(Object sender, AbortCheckEventArgs args)
		{
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) handler(sender, args);
		}
		public event PercentDoneEventHandler OnPercentDone;
		protected void raise_OnPercentDone(Object value0, PercentDoneEventArgs value1)
		{
			PercentDoneEventHandler handler = OnPercentDone;
			if (handler != null) handler(value0, value1);
		}

		public void FirePercentDone(Object sender, PercentDoneEventArgs args)
		{
			PercentDoneEventHandler handler = OnPercentDone;
			if (handler != null) handler(sender, args);
		}
		public event ProgressInfoEventHandler OnProgressInfo;
		protected void raise_OnProgressInfo(Object value0, ProgressInfoEventArgs value1)
		{
			ProgressInfoEventHandler handler = OnProgressInfo;
			if (handler != null) handler(value0, value1);
		}

		public void FireProgressInfo(Object sender, ProgressInfoEventArgs args)
		{
			ProgressInfoEventHandler handler = OnProgressInfo;
			if (handler != null) handler(sender, args);
		}
		public event TextDataEventHandler OnTextData;
		protected void raise_OnTextData(Object value0, TextDataEventArgs value1)
		{
			TextDataEventHandler handler = OnTextData;
			if (handler != null) handler(value0, value1);
		}

		public void FireTextData(Object sender, TextDataEventArgs args)
		{
			TextDataEventHandler handler = OnTextData;
			if (handler != null) handler(sender, args);
		}
		public event BinaryDataEventHandler OnBinaryData;
		protected void raise_OnBinaryData(Object value0, BinaryDataEventArgs value1)
		{
			BinaryDataEventHandler handler = OnBinaryData;
			if (handler != null) handler(value0, value1);
		}

		public void FireBinaryData(Object sender, BinaryDataEventArgs args)
		{
			BinaryDataEventHandler handler = OnBinaryData;
			if (handler != null) handler(sender, args);
		}
		public event TaskCompletedEventHandler OnTaskCompleted;
		protected void raise_OnTaskCompleted(Object value0, TaskCompletedEventArgs value1)
		{
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if (handler != null) handler(value0, value1);
		}

		public void FireTaskCompleted(Object sender, TaskCompletedEventArgs args)
		{
			TaskCompletedEventHandler handler = OnTaskCompleted;
			if (handler != null) handler(sender, args);
		}
		/// <summary>
		/// Returns false when there is no native object, so "not finished" and "no chain" read the
		/// same here.
		/// </summary>
		unsafe public Boolean Finished {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return Global.ChilkatClsTaskChain_get_Finished(m_impl);
			}
		}

		/// <summary>
		/// Heartbeat and LastMethodSuccess go through the ClsBase functions, which is why the
		/// pointer is cast to ClsBase* instead of being passed as ClsTaskChain*.
		/// </summary>
		unsafe public Int32 HeartbeatMs {
			get {
				if (m_impl == null) return 0;
				return Global.ChilkatClsBase_getHeartbeatMs((ClsBase*)m_impl);
			}
			set  {
				if (m_impl != null)
					Global.ChilkatClsBase_putHeartbeatMs((ClsBase*)m_impl,value);
			}
		}

		unsafe public Boolean Inert {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return Global.ChilkatClsTaskChain_get_Inert(m_impl);
			}
		}

		unsafe public Boolean LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return Global.ChilkatClsBase_getLastMethodSuccess((ClsBase*)m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set  {
				if (m_impl != null)
					Global.ChilkatClsBase_putLastMethodSuccess((ClsBase*)m_impl,value);
			}
		}

		unsafe public Boolean Live {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return Global.ChilkatClsTaskChain_get_Live(m_impl);
			}
		}

		/// <summary>
		/// Reports 0 both for an empty chain and for a missing native object.
		/// </summary>
		unsafe public Int32 NumTasks {
			get {
				if (m_impl == null) return 0;
				return Global.ChilkatClsTaskChain_get_NumTasks(m_impl);
			}
		}

		unsafe public Int32 StatusInt {
			get {
				if (m_impl == null) return 0;
				return Global.ChilkatClsTaskChain_get_StatusInt(m_impl);
			}
		}

		unsafe public Boolean StopOnFailedTask {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return Global.ChilkatClsTaskChain_get_StopOnFailedTask(m_impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set  {
				if (m_impl != null)
					Global.ChilkatClsTaskChain_put_StopOnFailedTask(m_impl,value);
			}
		}

		/// <summary>
		/// On .NET Framework, this attribute lets corrupted-state exceptions raised during disposal
		/// reach exception handlers in this method.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				MyDispose();
			}
			else {
				MyFinalize();
			}
		}

		/// <summary>
		/// GC.SuppressFinalize runs after Dispose(true), so the runtime will not finalize this
		/// object later and take the MyFinalize path as well.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

/*
 * Wraps a reference-counted native OAuth2 object held through the m_impl pointer and exposes it as
 * a .NET class. Both constructors take one reference on the pointer they store. LoadTaskCaller
 * swaps that pointer for the object carried by a Task, releasing the old reference and taking a
 * new one. Properties forward to CkNative getter and setter functions; getters return 0 or false
 * and setters do nothing while the pointer is null. Each event can be raised through a protected
 * raise_ method or a public Fire method, and disposal is split between _Dispose and _Finalize.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {
	
	public partial class OAuth2 : IDisposable
	{
	    // The C++ object is created and deleted externally. 
	    // A reference to the C++ object is held within this wrapper class. 
	    // In addition, event callbacks from the C++ object to .NET 
	    // are fired from within this wrapper class.

		// Pointer to the C++ object that must be created and passed to the constructor.
		private object m_lockImpl;
		/// <summary>
		/// Every property checks this pointer for null before calling into native code, so a null
		/// pointer leaves the wrapper inert instead of faulting. The wrapper owns one counted
		/// reference on it, taken in the constructors and in LoadTaskCaller.
		/// </summary>
		private unsafe ClsOAuth2 *m_impl;
	
	    /// <summary>
	    /// Adopts a pointer created elsewhere and adds this wrapper's own reference, so the
	    /// caller's reference and this one are counted separately. A null pointer is accepted and
	    /// takes no reference.
	    /// </summary>
	    public unsafe OAuth2(void *impl)
	    {
			m_impl = (ClsOAuth2 *)impl;
			m_lockImpl = new Object();
	
	        if (m_impl != null)
	            CkNative.cls_addRef((RefCountedObject *)m_impl);
	
			// Both constructors write the same value to this static member, so it is overwritten
			// by whichever wrapper of any class was built last.
			CkNative.LastCreatedClassId = 564;
	    }
	
	    /// <summary>
	    /// Creates a new native object and then takes a reference exactly as the pointer
	    /// constructor does. If creation returns null, no reference is taken and every accessor
	    /// falls back to its default.
	    /// </summary>
	    public unsafe OAuth2() 
	    {
	        m_impl = CkNative.cls_createNewOAuth2();
			m_lockImpl = new Object();
	
	        if (m_impl != null)
	            CkNative.cls_addRef((RefCountedObject *)m_impl);
	
			CkNative.LastCreatedClassId = 564;
	    }
	
	    /// <summary>
	    /// Hands out the raw pointer without adding a reference, so the caller must not release it.
	    /// LoadTaskCaller calls the same method on Task to reach that task's native object.
	    /// </summary>
	    public unsafe void *getImpl()
	    {
	        return (void *)m_impl;
	    }

		/// <summary>
		/// The getter reports true and the setter discards its value, so event delivery cannot be
		/// switched off through this property.
		/// </summary>
		public Boolean EnableEvents {
			get { return true; }
			set { return; }
		}



		// Define the delegate for the OnAbortCheck event.
		public delegate void AbortCheckEventHandler(Object sender, AbortCheckEventArgs args);
			
		public event AbortCheckEventHandler OnAbortCheck;
		
		/// <summary>
		/// The delegate is copied into a local before the null check, so a handler removed on
		/// another thread between the check and the call cannot cause a null invocation.
		/// </summary>
		protected void raise_OnAbortCheck(Object value0, AbortCheckEventArgs value1)
		{
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) handler(value0, value1);
		}

		/// <summary>
		/// This is the same as raise_OnAbortCheck but public, so code outside the class can raise
		/// the event on its subscribers.
		/// </summary>
		public void FireAbortCheck(Object sender, AbortCheckEventArgs args)
		{
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) handler(sender, args);
		}




		// Define the delegate for the OnPercentDone event.
		public delegate void PercentDoneEventHandler(Object sender, PercentDoneEventArgs args);
			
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




		// Define the delegate for the OnProgressInfo event.
		public delegate void ProgressInfoEventHandler(Object sender, ProgressInfoEventArgs args);
			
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




		// Define the delegate for the OnTextData event.
		public delegate void TextDataEventHandler(Object sender, TextDataEventArgs args);
			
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




		// Define the delegate for the OnBinaryData event.
		public delegate void BinaryDataEventHandler(Object sender, BinaryDataEventArgs args);
			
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




		// Define the delegate for the OnTaskCompleted event.
		public delegate void TaskCompletedEventHandler(Object sender, TaskCompletedEventArgs args);
			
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


		//    Properties
		// ----------------------
		public unsafe int AuthFlowState {
			get {
				if (m_impl == null) return 0;
				// A result of 0 also comes back when there is no native object, so callers cannot
				// tell that case apart from a real state of 0.
				return CkNative.CkOAuth2_get_AuthFlowState(m_impl);
			}
		}



		public unsafe bool CodeChallenge {
			// The bool is marshalled as one byte in both directions, so the managed value matches
			// a single-byte native bool.
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return CkNative.CkOAuth2_getCodeChallenge(m_impl);
			}
		
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) CkNative.CkOAuth2_putCodeChallenge(m_impl, value);
			}
		}



		public unsafe bool EnableSecrets {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				// Reads go through the shared base-class functions by casting the OAuth2 pointer
				// to ClsBase, and LastMethodSuccess below does the same.
				return CkNative.CkBase_getEnableSecrets((ClsBase *)m_impl);
			}
		
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) CkNative.CkBase_putEnableSecrets((ClsBase *)m_impl, value);
			}
		}

		

		public unsafe bool IncludeNonce {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return CkNative.CkOAuth2_getIncludeNonce(m_impl);
			}
		
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) CkNative.CkOAuth2_putIncludeNonce(m_impl, value);
			}
		}



		public unsafe bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return CkNative.CkBase_getLastMethodSuccess((ClsBase *)m_impl);
			}
		
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) CkNative.CkBase_putLastMethodSuccess((ClsBase *)m_impl, value);
			}
		}



		public unsafe int ListenPort {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkOAuth2_getListenPort(m_impl);
			}
		
			set {
				if (m_impl != null) CkNative.CkOAuth2_putListenPort(m_impl, value);
			}
		}



		public unsafe int ListenPortRangeEnd {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkOAuth2_getListenPortRangeEnd(m_impl);
			}
		
			set {
				if (m_impl != null) CkNative.CkOAuth2_putListenPortRangeEnd(m_impl, value);
			}
		}



		/// <summary>
		/// This is read-only, and 0 comes back both when the native side reports 0 and when there
		/// is no native object.
		/// </summary>
		public unsafe int ListenPortSelected {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkOAuth2_getListenPortSelected(m_impl);
			}
		}



		public unsafe int NonceLength {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkOAuth2_getNonceLength(m_impl);
			}
		
			set {
				if (m_impl != null) CkNative.CkOAuth2_putNonceLength(m_impl, value);
			}
		}

		

		public unsafe bool Oob {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return CkNative.CkOAuth2_getOob(m_impl);
			}
		
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) CkNative.CkOAuth2_putOob(m_impl, value);
			}
		}

		

		public unsafe bool UseBasicAuth {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				return CkNative.CkOAuth2_getUseBasicAuth(m_impl);
			}
		
			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) CkNative.CkOAuth2_putUseBasicAuth(m_impl, value);
			}
		}

		//    Methods
		// ----------------------

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool LoadTaskCaller(Task task)
		{
			// Each failure path returns false before m_impl is touched, so the wrapper keeps its
			// current object when the task is null, has no native handle, or yields no application
			// object.
			if (task == null) {
				return false;
			}
			void *hTaskImpl = (void *)task.getImpl();
			if (hTaskImpl == null) return false;
			ClsTask *cls_task = (ClsTask *)hTaskImpl;

			ClsOAuth2 *cls_obj = (ClsOAuth2 *)CkNative.task_getAppObj(cls_task, 42u);
			if (cls_obj == null) return false;
 
			// This is the pointer held by the C# object.
			// Remove the reference to it..
			if (m_impl != null) {
				CkNative.cls_deleteRef((RefCountedObject *)m_impl);
			}

			// The reference taken here replaces the one released above, so the wrapper still holds
			// exactly one reference, now on the task's object.
			CkNative.cls_addRef((RefCountedObject *)cls_obj);
			m_impl = (ClsOAuth2 *)cls_obj;

			return true;
		}
	
		

//	    C#-specific
		// ----------------------------
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
		    // In the usual dispose pattern, true arrives from the public Dispose() and runs
		    // _Dispose, while false is the finalization path and runs _Finalize.
		    if (disposing) {
				this._Dispose();
		    }
		    else {
				this._Finalize();
		    }
		}

		public void Dispose()
		{
		    Dispose(true);
			// Suppressing finalization after _Dispose keeps the GC from running any finalizer for
			// this object later, so the release logic does not run a second time.
			System.GC.SuppressFinalize(this);
		}
	}
	
}

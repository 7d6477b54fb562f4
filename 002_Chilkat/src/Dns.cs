using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {
	/// <summary>
	/// CLASS: Dns (Implements the ClsDns class)
	/// </summary>
	public partial class Dns : IDisposable
	{
		/// <summary>
		/// Guards access to m_impl for this wrapper; each instance gets its own lock object.
		/// </summary>
		private Object m_lockImpl;
		unsafe private Chilkat.ClsDns *m_impl;
		/// <summary>
		/// Returns the raw native pointer without adding a reference, so the caller must not
		/// outlive this wrapper's use of it.
		/// </summary>
		unsafe public void *getImpl() {
			return m_impl;
		}
		public Dns()
		{
			unsafe {
			// Creation can return null; every property below checks for that and falls back to a
			// default instead of calling native code.
			m_impl = (Chilkat.ClsDns *)Chilkat.Module1.CreateDns();

			m_lockImpl = new Object();

			if (m_impl != null) {
				// Takes one reference on the newly created native object; disposal is expected to
				// release exactly this one.
				Chilkat.Module1.IncRefCount((Chilkat.RefCountedObject *)m_impl);
			}

			Chilkat.Module1.ObjectStamp = 564;

			}
		}
		/// <summary>
		/// Wraps an existing native object and adds its own reference, so the caller keeps whatever
		/// reference it already held.
		/// </summary>
		unsafe public Dns(void* impl)
		{
			m_impl = (Chilkat.ClsDns *)impl;
			m_lockImpl = new Object();

			if (m_impl != null) {
				Chilkat.Module1.IncRefCount((Chilkat.RefCountedObject *)m_impl);
			}

			Chilkat.Module1.ObjectStamp = 564;

		}
		// Calling EnableEvents has no purpose for C#.  It is available for compatibility with other languages.
		public bool EnableEvents {
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { }
		}

		// FireAbortCheck 
		public delegate void AbortCheckEventHandler(Object sender, AbortCheckEventArgs args);
		public event AbortCheckEventHandler OnAbortCheck;
		public void FireAbortCheck(Object sender, AbortCheckEventArgs args)
		{
			// Events are raised on the calling thread; with no subscriber the call does nothing.
			if (OnAbortCheck != null)
				OnAbortCheck(sender,args);
		}

		// FirePercentDone 
		public delegate void PercentDoneEventHandler(Object sender, PercentDoneEventArgs args);
		public event PercentDoneEventHandler OnPercentDone;
		public void FirePercentDone(Object sender, PercentDoneEventArgs args)
		{
			if (OnPercentDone != null)
				OnPercentDone(sender,args);
		}

		// FireProgressInfo 
		public delegate void ProgressInfoEventHandler(Object sender, ProgressInfoEventArgs args);
		public event ProgressInfoEventHandler OnProgressInfo;
		public void FireProgressInfo(Object sender, ProgressInfoEventArgs args)
		{
			if (OnProgressInfo != null)
				OnProgressInfo(sender,args);
		}

		// FireTextData 
		public delegate void TextDataEventHandler(Object sender, TextDataEventArgs args);
		public event TextDataEventHandler OnTextData;
		public void FireTextData(Object sender, TextDataEventArgs args)
		{
			if (OnTextData != null)
				OnTextData(sender,args);
		}

		// FireBinaryData 
		public delegate void BinaryDataEventHandler(Object sender, BinaryDataEventArgs args);
		public event BinaryDataEventHandler OnBinaryData;
		public void FireBinaryData(Object sender, BinaryDataEventArgs args)
		{
			if (OnBinaryData != null)
				OnBinaryData(sender,args);
		}

		// FireTaskCompleted 
		public delegate void TaskCompletedEventHandler(Object sender, TaskCompletedEventArgs args);
		public event TaskCompletedEventHandler OnTaskCompleted;
		public void FireTaskCompleted(Object sender, TaskCompletedEventArgs args)
		{
			if (OnTaskCompleted != null)
				OnTaskCompleted(sender,args);
		}

		///////////////////////////////////////////////////////////////////////
		// Chilkat properties ...

		// ----------------------
		// BEGIN PROPERTY: MaxWaitMs

		/// <summary>
		/// The maximum amount of time to wait for a response to a DNS lookup. Here are some examples: Wait up to 5 seconds: MaxWaitMs = 5000 Wait up to 10 seconds: MaxWaitMs = 10000
		/// </summary>
		unsafe public int MaxWaitMs {
			// Returns 0 when there is no native object, which cannot be told apart from a real
			// zero timeout.
			get {
				if (m_impl == null) {
					return 0;
				}
				
				return Chilkat.Module1.GetDnsMaxWaitMs(m_impl);
			}
			// Setting is silently ignored when there is no native object. Value is in
			// milliseconds, e.g. 5000 waits up to 5 seconds.
			set {
				if (m_impl != null) {
				Chilkat.Module1.SetDnsMaxWaitMs(m_impl, value);
				}
			}
		}
		// END PROPERTY: MaxWaitMs

		// ----------------------
		// BEGIN PROPERTY: NumNameservers

		/// <summary>
		/// The number of DNS nameservers found to be configured to the current system.
		/// </summary>
		unsafe public int NumNameservers {
			// Read-only; reports 0 when no native object exists.
			get {
				if (m_impl == null) {
					return 0;
				}
				
				return Chilkat.Module1.GetDnsNumNameservers(m_impl);
			}
		}
		// END PROPERTY: NumNameservers

		// ----------------------
		// BEGIN PROPERTY: TlsPref

		/// <summary>
		/// Determines the DNS lookup protocol preference.
		/// </summary>
		unsafe public int TlsPref {
			// Like MaxWaitMs, 0 here may mean either the stored preference or a missing native
			// object.
			get {
				if (m_impl == null) {
					return 0;
				}
				
				return Chilkat.Module1.GetDnsTlsPref(m_impl);
			}
			set {
				if (m_impl != null) {
				Chilkat.Module1.SetDnsTlsPref(m_impl, value);
				}
			}
		}
		// END PROPERTY: TlsPref

		/// <summary>
		/// When called with fullDisposal equal to false, this allows the C# garbage collector to potentially destroy the Chilkat C# peer object, and thus releases it from memory.
		/// It has no purpose other than that.
		/// </summary>
		/// <param name="fullDisposal"/>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([param: MarshalAs(UnmanagedType.U1)] bool fullDisposal)
		{
			// true releases the native reference now; false is the finalizer path.
			if (fullDisposal) {
				ClsDispose();
			}
			else {
				ClsFinalize();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// After explicit disposal the finalizer must not run, or the native reference could be
			// released twice.
			GC.SuppressFinalize(this);
		}

	}
}

namespace Chilkat {
	using System;
	using System.Runtime.InteropServices;

	public partial class ScMinidriver : IDisposable {
		private object m_lockImpl;
		// The implementation object.
		private unsafe ClsScMinidriver *m_impl;

		// This constructor instantiates an implementation object with
		// the provided pointer (which points to a C/C++ implementation object).
		public unsafe ScMinidriver(void *impl) {
			// A null pointer is accepted; every member then returns false or 0 without calling
			// native code.
			m_impl = (ClsScMinidriver *)impl;
			m_lockImpl = new object();
			if (m_impl != null) {
				// Takes a native reference whether the object was wrapped or newly created, so the
				// wrapper keeps it alive until it is released.
				NativeLib.AddRefObject((RefCountedObject *)m_impl);
			}
			NativeLib.InitState = 5;
		}

		// This is the usual constructor for instantiating a new C# wrapper object in the .NET framework.
		public unsafe ScMinidriver() {
			m_lockImpl = new object();
			m_impl = NativeLib.CreateScMinidriver();
			if (m_impl != null) {
				NativeLib.AddRefObject((RefCountedObject *)m_impl);
			}
			NativeLib.InitState = 5;
		}

		/// <summary>
		/// Retrieves the pointer to the impl (C/C++ implementation object).
		/// </summary>
		public unsafe void *getImpl() {
			return (void *)m_impl;
		}

		// Property LastMethodSuccess
		/// <summary>
		/// The LastMethodSuccess property is set to true or false, by success-failure method calls, to indicate the
		/// success or failure of the method. Determining whether a method succeeds or fails is not always
		/// obvious. Methods that return bool clearly indicate success or failure by the return value. However,
		/// methods that return other data types, such as strings, will return a NULL/Nothing/None reference when they
		/// fail. Methods that return numeric values might return a numeric failure value, but how can that
		/// be known when the method can also return a legitimate numeric value in the case of success? It would
		/// appear that methods that return objects don't have this issue, but they also can return a NULL/Nothing/None
		/// reference when there are out-of-memory failures. For these reasons, each Chilkat method
		/// sets this LastMethodSuccess property to indicate success or failure. The default value of this property
		/// is false. Except in a few unusual cases (which are explicitly documented), methods will set this
		/// property to true upon successful return.
		/// </summary>
		public unsafe bool LastMethodSuccess {
			// The bool crosses the native boundary as a single byte.
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) {
					return false;
				}
				else {
					return NativeLib.GetLastMethodSuccess((ClsBase *)m_impl);
				}
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set {
				if (m_impl != null) {
					NativeLib.SetLastMethodSuccess((ClsBase *)m_impl, value);
				}
			}
		}

		// Property MaxContainers
		/// <summary>
		/// This is the total number of containers the card can contain
		/// </summary>
		public unsafe int MaxContainers {
			get {
				if (m_impl == null) {
					return 0;
				}
				else {
					// With no native object this reports 0 containers rather than failing.
					return NativeLib.ScMinidriverGetMaxContainers(m_impl);
				}
			}
		}

		// Method DeleteContext
		/// <summary>
		/// Deletes the context
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteContext() {
			// Calls on this wrapper are serialized on m_lockImpl, so every early return must exit
			// the monitor before returning.
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			// The native call runs only if the object's marker field holds the expected value; any
			// other value returns false without touching native code.
			if (m_impl->magic != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			// inCall is cleared before the native call and afterwards holds that call's result.
			m_impl->inCall = false;
			
			bool retVal = NativeLib.ScMinidriverDeleteContext(m_impl);
			m_impl->inCall = retVal;

			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}

		// Method DeleteKeyContainer
		/// <summary>
		/// Deletes the key container at the specified index
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool DeleteKeyContainer(int containerIndex) {
			System.Threading.Monitor.Enter(m_lockImpl);
			if (m_impl == null) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			// Same marker check as in DeleteContext; containerIndex is passed to native code
			// unchecked.
			if (m_impl->magic != -1726921558) {
				System.Threading.Monitor.Exit(m_lockImpl);
				return false;
			}
			m_impl->inCall = false;
			
			bool retVal = NativeLib.ScMinidriverDeleteKeyContainer(m_impl, containerIndex);
			m_impl->inCall = retVal;

			System.Threading.Monitor.Exit(m_lockImpl);
			return retVal;
		}

		/// <summary>
		/// Releases the native resources. Called with disposing set to true from Dispose,
		/// and with false during finalization.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// true means an explicit Dispose call; false means the finalizer, which uses
			// FinalCleanup instead.
			if (disposing) {
				CleanupUnmanaged();
			}
			else {
				FinalCleanup();
			}
		}

		/// <summary>
		/// Called by a program to explicitly dispose of a Chilkat .NET object.
		/// C#: using (ScMinidriver obj = new ScMinidriver()) { ...calls to obj... }
		/// VB.NET: Using obj As New ScMinidriver()
		///            '...calls to obj...
		///         End Using
		/// VB.NET:  Dim obj As New ScMinidriver()
		///          Try
		///             ' ... calls to obj...
		///          Finally
		///             obj.Dispose()
		///          End Try
		/// </summary>
		public void Dispose() {
			Dispose(true);
			// After explicit cleanup the finalizer is suppressed so the object is not cleaned up a
			// second time.
			GC.SuppressFinalize(this);
		}
	}
}

/*
 * Wraps a native PDF object reached through the m_impl pointer and exposes document counts, a
 * certification-signature flag and one writable size setting. Each property forwards to a CkNative
 * function; getters return 0 or false and the setter does nothing when the pointer is null. The
 * event declarations, the raise_ and Fire helpers, and the dispose split between _Dispose and
 * _Finalize follow the same pattern as the OAuth2 wrapper.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Chilkat {
	
	public partial class Pdf : IDisposable
	{
	    // The C++ object is created and deleted externally. 
	    // A reference to the C++ object is held within this wrapper class. 
	    // In addition, event callbacks from the C++ object to .NET 
	    // are fired from within this wrapper class.

		// Pointer to the C++ object that must be created and passed to the constructor.
		private object m_lockImpl;
		/// <summary>
		/// Each property in this part checks the pointer for null before using it, so the wrapper
		/// stays usable but returns only defaults while no native object is attached.
		/// </summary>
		private unsafe ClsPdf *m_impl;

		/// <summary>
		/// Returns the raw pointer without adding any reference, so it stays valid only while this
		/// wrapper holds its object.
		/// </summary>
		public unsafe void *getImpl()
		{
		    return (void *)m_impl;
		}

		/// <summary>
		/// The value cannot be changed: the getter reports true and the setter ignores what it is
		/// given.
		/// </summary>
		public Boolean EnableEvents {
			get { return true; }
			set { return; }
		}



		// Define the delegate for the OnAbortCheck event.
		public delegate void AbortCheckEventHandler(Object sender, AbortCheckEventArgs args);
			
		public event AbortCheckEventHandler OnAbortCheck;
		
		/// <summary>
		/// The handler is read into a local before it is checked and invoked, so an unsubscribe on
		/// another thread cannot leave a null delegate to be called.
		/// </summary>
		protected void raise_OnAbortCheck(Object value0, AbortCheckEventArgs value1)
		{
			AbortCheckEventHandler handler = OnAbortCheck;
			if (handler != null) handler(value0, value1);
		}

		/// <summary>
		/// This is a public twin of raise_OnAbortCheck that calls the same subscribers, and the
		/// other Fire methods mirror their raise_ counterparts in the same way.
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
		public unsafe bool HasCertificationSig {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) return false;
				// A result of false comes back both when there is no certification signature and
				// when no native object is attached.
				return CkNative.CkPdf_getHasCertificationSig(m_impl);
			}
		}



		/// <summary>
		/// As with NumPages and NumSignatures, 0 comes back when m_impl is null, so it cannot be
		/// told apart from a document that really has none.
		/// </summary>
		public unsafe int NumEmbeddedFiles {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkPdf_getNumEmbeddedFiles(m_impl);
			}
		}



		public unsafe int NumPages {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkPdf_getNumPages(m_impl);
			}
		}



		public unsafe int NumSignatures {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkPdf_getNumSignatures(m_impl);
			}
		}



		/// <summary>
		/// When m_impl is null, reads return 0 and writes are dropped without any error, so a value
		/// set on an inert wrapper is lost.
		/// </summary>
		public unsafe int SigAllocateSize {
			get {
				if (m_impl == null) return 0;
				return CkNative.CkPdf_getSigAllocateSize(m_impl);
			}
		
			set {
				if (m_impl != null) CkNative.CkPdf_putSigAllocateSize(m_impl, value);
			}
		}

		

//	    C#-specific
		// ----------------------------
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
		    // Dispose(true) from the public method takes the _Dispose branch, and the false
		    // branch, _Finalize, is kept for finalization.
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
			// This tells the GC not to finalize an object already disposed, so the _Finalize path
			// does not also run later.
			System.GC.SuppressFinalize(this);
		}
	}
	
}

namespace Chilkat {
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Disposable connector for linking data streams; call Dispose once when finished.
	/// </summary>
	public class StreamConnector : IDisposable
	{

		/******************
		 * Public Methods *
		 ******************/

		/// <summary>
		/// Default constructor
		/// </summary>
		public StreamConnector() {
        }

		[HandleProcessCorruptedStateExceptions]
		void StartThread() {
		}

		[HandleProcessCorruptedStateExceptions]
		void StopThread() {
		}


		/**********************
		 * Protected Methods *
		 *********************/

		[HandleProcessCorruptedStateExceptions] 
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
		}

		/// <summary>
		/// Call Dispose one time when you are finished referencing the class.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			// Runs after Dispose(true) so finalization is suppressed only once cleanup has run.
			GC.SuppressFinalize(this);
		}
	}
}

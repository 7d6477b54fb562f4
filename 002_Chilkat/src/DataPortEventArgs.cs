namespace Chilkat {
	using System;
	using System.Runtime.InteropServices;

	public class DataPortEventArgs : EventArgs, IDisposable
	{
		private int m_port;

		/// <summary>
		/// Constructs an instance of this object.
		/// </summary>
		public DataPortEventArgs()
		{
			m_port = 0;
		}

		private void abort() { }

		/// <summary>
		/// No range check is made, so any int is stored, including zero and negatives.
		/// </summary>
		public int Port { get { return m_port; } set { m_port = value; } }

		/// <summary>
		/// Releases the object's resources when called with true.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Cleanup runs only on the explicit Dispose path, not during finalization.
			if (disposing)
			{
				abort();
			}
		}

		/// <summary>
		/// Call this method if you would like to explicitly free-up the object's resources
		/// before the final reference to it is gone.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Suppressing finalization stops a finalizer in a derived class from running again
			// after explicit disposal.
			GC.SuppressFinalize(this);
		}
	}
}

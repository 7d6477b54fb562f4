/*
 * Wraps a single success flag as event data, fixed at construction. Dispose(true) runs an empty
 * cleanup hook and then suppresses finalization.
 */
using System;

#pragma warning disable 1591

namespace Chilkat {

	public class StatusEventArgs : EventArgs, IDisposable {

		private bool m_success;
		public StatusEventArgs(bool success) {
			m_success = success;
		}


		private void _ckDispose() {
			
		}

		public bool Success {
			get { return m_success; }
		}

		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				_ckDispose();

			}
		}

		public void Dispose() {
			Dispose(true);

			GC.SuppressFinalize(this);


		}


	}


}

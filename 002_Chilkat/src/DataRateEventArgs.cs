/*
 * Gives event handlers a byte count and a bytes-per-second rate, both fixed at construction and
 * read-only afterwards. Dispose calls an empty cleanup hook and suppresses finalization.
 */
using System;

#pragma warning disable 1591

namespace Chilkat {

	public class DataRateEventArgs : EventArgs, IDisposable {

		private long m_byteCount;
		#pragma warning disable 0169
		private uint m_bytesPerSec;

		public DataRateEventArgs(long byteCount, uint bytesPerSec) {
			m_byteCount = byteCount;
			m_bytesPerSec = bytesPerSec;

		
		}


		private void _ckDispose() {
			
		}

		public long ByteCount {
			get { return m_byteCount; }
		}

		public uint BytesPerSec {
			get { return m_bytesPerSec; }
		}

		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				_ckDispose();

			}
		}

		/// <summary>
		/// Passes true because a caller is disposing explicitly.
		/// </summary>
		public void Dispose() {
			Dispose(true);

			GC.SuppressFinalize(this);


		}


	}


}

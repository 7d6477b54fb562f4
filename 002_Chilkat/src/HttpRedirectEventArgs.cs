/*
 * Builds redirect event data from two native UTF-8 strings, which are converted to managed strings
 * once, at construction. Abort is the only writable member, so a handler can set it and the event
 * raiser can read it back.
 */
using System;

#pragma warning disable 1591

namespace Chilkat {

	public class HttpRedirectEventArgs : EventArgs, IDisposable {

		private string m_originalUrl;
		private string m_redirectUrl;
		#pragma warning disable 0169
		private bool m_abort;
		/// <summary>
		/// This is unsafe because both arguments are raw pointers whose bytes CkMarshal decodes.
		/// </summary>
		public unsafe HttpRedirectEventArgs(sbyte* originalUrl, sbyte* redirectUrl) {
			// Abort starts false, so the value is false unless a handler sets it.
			m_abort = false;
			m_originalUrl = CkMarshal.Utf8ToString(originalUrl);
			m_redirectUrl = CkMarshal.Utf8ToString(redirectUrl);
		}


		private void _ckDispose() {
			
		}

		public string OriginalUrl {
			get { return m_originalUrl; }
		}

		public string RedirectUrl {
			get { return m_redirectUrl; }
		}

		public bool Abort {
			get { return m_abort; }
			set { m_abort = value; }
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

/*
 * Carries one email's details to event handlers. The constructor converts six UTF-8 native strings
 * into managed strings once, and the read-only properties return those copies along with the size.
 * Dispose has nothing native to free.
 */
using System;

namespace Chilkat
{
	public class EmailEventArgs : System.EventArgs, IDisposable
	{
		private string m_subject;
		private string m_fromName;
		private string m_fromAddr;
		private string m_uidl;
		private string m_date;
		private string m_returnPath;
		private int m_size;

		/// <summary>
		/// The pointer order is not the field order: s2 becomes FromAddr, s3 FromName, s4
		/// ReturnPath, s5 Date and s6 Uidl, so callers must pass arguments to match this mapping.
		/// </summary>
		public unsafe EmailEventArgs(sbyte *s1, sbyte *s2, sbyte *s3, sbyte *s4, sbyte *s5, sbyte *s6, int sz)
		{
			m_size = sz;
			m_subject = CkMarshal.Utf8ToString(s1);
			m_fromName = CkMarshal.Utf8ToString(s3);
			m_fromAddr = CkMarshal.Utf8ToString(s2);
			m_uidl = CkMarshal.Utf8ToString(s6);
			m_date = CkMarshal.Utf8ToString(s5);
			m_returnPath = CkMarshal.Utf8ToString(s4);
		}

		private void ReleaseResources()
		{
		}

		public string Subject {
			get {
				return m_subject;
			}
		}

		public string FromName {
			get {
				return m_fromName;
			}
		}

		public string FromAddr {
			get {
				return m_fromAddr;
			}
		}

		public string Uidl {
			get {
				return m_uidl;
			}
		}

		public string ReturnPath {
			get {
				return m_returnPath;
			}
		}

		public string Date {
			get {
				return m_date;
			}
		}

		public int Size {
			get {
				return m_size;
			}
		}

		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing) {
				ReleaseResources();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

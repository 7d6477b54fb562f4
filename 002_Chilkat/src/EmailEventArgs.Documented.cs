using System;
using System.Runtime.InteropServices;

namespace Chilkat {
	/// <summary>
	/// Carries plain strings copied out of native buffers, so it holds no native state after
	/// construction.
	/// </summary>
	public class EmailEventArgs : EventArgs, IDisposable
	{
	private string m_subject;
	private string m_fromName;
	private string m_fromAddr;
	private string m_uidl;
	private string m_date;
	private string m_returnPath;
	private int m_size;

	/// <summary>
	/// Internal.
	/// </summary>
		public unsafe EmailEventArgs(sbyte *s1, sbyte *s2, sbyte *s3, sbyte *s4, sbyte *s5, sbyte *s6, int sz)
			{
			// The size is stored as given, with no range check.
			m_size = sz;

			// Arguments map by position: s1 subject, s2 from address, s3 from name, s4 return
			// path, s5 date, s6 UIDL.
			m_subject = Chilkat.CkMarshal.Utf8ToString(s1);
			m_fromName = Chilkat.CkMarshal.Utf8ToString(s3);
			m_fromAddr = Chilkat.CkMarshal.Utf8ToString(s2);
			m_uidl = Chilkat.CkMarshal.Utf8ToString(s6);
			m_date = Chilkat.CkMarshal.Utf8ToString(s5);
			m_returnPath = Chilkat.CkMarshal.Utf8ToString(s4);
			}

		/// <summary>
		/// Subject of the email.
		/// </summary>
		public string Subject
			{
			get { return m_subject; }
			}

		/// <summary>
		/// Name of the sender.
		/// </summary>
		public string FromName
			{
			get { return m_fromName; }
			}
		
		/// <summary>
		/// Address of the sender.
		/// </summary>
		public string FromAddr
			{
			get { return m_fromAddr; }
			}

		/// <summary>
		/// UIDL of the email.
		/// </summary>
		public string Uidl
			{
			get { return m_uidl; }
			}

		/// <summary>
		/// Return path of the email.
		/// </summary>
		public string ReturnPath
			{
			get { return m_returnPath; }
			}

		/// <summary>
		/// Date of the email.
		/// </summary>
		public string Date
			{
			get { return m_date; }
			}

	/// <summary>
	/// Size of the email in bytes.
	/// </summary>
	public int Size
		{
		get { return m_size; }
		}

		/// <summary>
		/// Empty body, because the object holds only managed strings.
		/// </summary>
		private void ReleaseResources()
			{
			}

		/// <summary>
		/// Releases the resources held by this object.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			if (disposing) {
				ReleaseResources();
				}
			}


		/// <summary>
		/// Frees the resources held by this object.
		/// </summary>
		public void Dispose()
			{
			Dispose(true);
			// Suppressing finalization here has no effect, since no finalizer is declared in this
			// code.
			GC.SuppressFinalize(this);
			}
		}
	}

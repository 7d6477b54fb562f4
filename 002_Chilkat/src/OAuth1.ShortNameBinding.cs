/*
 * Wraps a native ClsOAuth1 pointer that is either adopted from a caller or created by Module1.fzm,
 * and passes it to Module1.bit when it is not null. LastMethodSuccess forwards through the pointer
 * cast to ClsBase, and disposal mirrors the other wrappers.
 */
namespace Chilkat
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;




	public partial class OAuth1 : IDisposable
	{
		private object m_lockImpl;

		private unsafe ClsOAuth1* m_impl;

		/// <summary>
		/// The given pointer is stored as is. A null pointer gives a wrapper whose
		/// LastMethodSuccess reads false and ignores writes.
		/// </summary>
		public unsafe OAuth1(void* impl)
		{
			this.m_impl = (ClsOAuth1*)impl;
			this.m_lockImpl = new object();
			ClsOAuth1* oauth = this.m_impl;
			if (oauth != null)
			{
				Module1.bit((RefCountedObject*)oauth);
			}
			Module1.ahx = 564;
		}

		/// <summary>
		/// If fzm returns null, bit is skipped and the object stays inert rather than throwing.
		/// </summary>
		public unsafe OAuth1()
		{
			this.m_lockImpl = new object();
			ClsOAuth1* oauth = Module1.fzm();
			this.m_impl = oauth;
			if (oauth != null)
			{
				Module1.bit((RefCountedObject*)oauth);
			}
			Module1.ahx = 564;
		}

		public unsafe void* getImpl()
		{
			return (void*)this.m_impl;
		}

		public unsafe bool LastMethodSuccess
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				ClsOAuth1* oauth = this.m_impl;
				bool result;
				if (oauth == null)
				{
					result = false;
				}
				else
				{
					result = Module1.bht((ClsBase*)oauth);
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ClsOAuth1* oauth = this.m_impl;
				if (oauth != null)
				{
					Module1.bhs((ClsBase*)oauth, value);
				}
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.jup();
			}
			else
			{
				this.juq();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace Chilkat {
	using System;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;

	public partial class AuthUtil : IDisposable {
		private object m_lockImpl;
		private unsafe ClsAuthUtil* m_impl;

		public unsafe AuthUtil(void* impl)
		{
			// The caller's pointer is wrapped, not copied; a reference is added below so this
			// wrapper shares ownership with whoever supplied it.
			m_impl = (ClsAuthUtil *)impl;
			m_lockImpl = new object();
			if (m_impl != null) {
				Module1.bgl((RefCountedObject*)m_impl);
			}

			Module1.ahe = 564;
		}

		public unsafe AuthUtil()
		{
			m_lockImpl = new object();
			// A null result is tolerated: every member checks m_impl, so LastMethodSuccess then
			// reads false and writes are ignored.
			m_impl = Module1.bla();
			if (m_impl != null) {
				Module1.bgl((RefCountedObject*)m_impl);
			}

			Module1.ahe = 564;
		}

		/// <summary>
		/// The internal reference to the C/C++ implementation object.
		/// </summary>
		public unsafe void* getImpl()
		{
			return (void *)m_impl;
		}

		/// <summary>
		/// True if the most recent method call succeeded, otherwise false if it failed.
		/// Each Chilkat method/function/property returns a success/failure indication.
		/// LastMethodSuccess makes the success/failure indication available as a separate property so
		/// that a method's return value may be directly used in an expression without having to an
		/// intervening assignment.
		/// </summary>
		public unsafe bool LastMethodSuccess {
			[return: MarshalAsAttribute(UnmanagedType.U1)] get {
				if (m_impl == null) { return false; }
				return Module1.bfz((ClsBase*)m_impl);
			}
			[param: MarshalAsAttribute(UnmanagedType.U1)] set {
				if (m_impl != null) {
					Module1.bfy((ClsBase*)m_impl, value);
				}
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Explicit disposal and finalization take separate release paths; only Dispose()
			// suppresses finalization afterwards, so the native reference is not released twice.
			if (disposing) {
				izk();
			} else {
				izl();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}

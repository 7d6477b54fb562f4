/*
 * Provides a disposable connector type whose Dispose follows the standard pattern, so subclasses
 * can extend the virtual overload.
 */
namespace Chilkat
{
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.CompilerServices;


public class StreamConnector : IDisposable
	{

		public StreamConnector()
		{
		}
	
		[HandleProcessCorruptedStateExceptions]
		private void Attach()
		{

		}

		[HandleProcessCorruptedStateExceptions]
		private void Detach()
		{

		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
		}
		public void Dispose()
		{
			// Passing true runs the disposing path, and suppressing finalization then keeps the
			// finalizer from running for this object.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	
	}

}

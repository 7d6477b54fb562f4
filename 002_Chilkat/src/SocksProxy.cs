/*
 * Wraps a native SOCKS proxy object behind a managed class, keeping a raw pointer to it and
 * forwarding each property read or write to a native entry point in Module1. Every property takes
 * the same per-instance lock, checks the pointer and returns a default of false or 0 when it is
 * null, so a wrapper with no native object answers quietly instead of faulting. Abort-check,
 * percent-done and progress-info callbacks are kept in delegate fields and invoked through either
 * a protected raise method or a public Fire method. The opaque structs at the end give the native
 * types a fixed byte size so pointers to them can be declared from managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Chilkat {

	public partial class SocksProxy : IDisposable
		{
		/// <summary>
		/// Guards every property's access to m_impl; each instance gets its own lock object from
		/// its constructor.
		/// </summary>
		private System.Object m_lockImpl = null;
		private unsafe ClsSocksProxy *m_impl;

		/// <summary>
		/// Adopts an existing native object instead of creating one; the pointer is stored
		/// unchecked, so a null argument leaves every property returning defaults.
		/// </summary>
		public unsafe SocksProxy(void *impl)
			{
			m_impl = (ClsSocksProxy *)impl;
			m_lockImpl = new System.Object();
			Module1.sg = 564;
			}


		/// <summary>
		/// Creates a new native object through Module1 and keeps its pointer.
		/// </summary>
		public unsafe SocksProxy()
			{
			m_lockImpl = new System.Object();
			m_impl = Module1.enj();
			Module1.sg = 564;
			}



		/// <summary>
		/// Exposes the raw pointer without taking the lock, so callers share the native object with
		/// this wrapper.
		/// </summary>
		public unsafe void *getImpl()
			{
			return m_impl;
		
			}

		/// <summary>
		/// The getter reports true whatever was assigned, and assignments are not stored.
		/// </summary>
		public bool EnableEvents
			{
			get { return true; }
			set {  }
			}


		#region Delegates
		public delegate void AbortCheckEventHandler(object sender, Chilkat.AbortCheckEventArgs args);
		public delegate void PercentDoneEventHandler(object sender, Chilkat.PercentDoneEventArgs args);
		public delegate void ProgressInfoEventHandler(object sender, Chilkat.ProgressInfoEventArgs args);
		#endregion


		#region Events
		private AbortCheckEventHandler m_abortCheckHandler;
		public event AbortCheckEventHandler OnAbortCheck
			{
			// Synchronized accessors lock on this instance, so concurrent subscribe and
			// unsubscribe calls cannot lose each other's change to the delegate field.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add
						{
					// Combine builds a new delegate rather than changing the old one, which is
					// what makes the local copy taken by the raise and Fire methods stable.
					m_abortCheckHandler = (AbortCheckEventHandler)System.Delegate.Combine(m_abortCheckHandler, value);
					}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
						remove
						{
					m_abortCheckHandler = (AbortCheckEventHandler)System.Delegate.Remove(m_abortCheckHandler, value);
					}
			}

		protected void raise_OnAbortCheck(System.Object value0, Chilkat.AbortCheckEventArgs value1)
			{
			// Reading the field once into a local means a handler removed on another thread after
			// the null check cannot turn the call into a null invocation.
			AbortCheckEventHandler handlers = m_abortCheckHandler;
			if (handlers != null)
				{
				handlers(value0, value1);
				}
			}



		/// <summary>
		/// Public counterpart of raise_OnAbortCheck with the same null-safe invocation, letting
		/// outside code trigger the subscribers.
		/// </summary>
		public void FireAbortCheck(Object sender, Chilkat.AbortCheckEventArgs args)
			{
			AbortCheckEventHandler handlers = m_abortCheckHandler;
			if (handlers != null)
				{
				handlers(sender, args);
				}
			}

		private PercentDoneEventHandler m_percentDoneHandler;
		public event PercentDoneEventHandler OnPercentDone
			{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add
						{
					m_percentDoneHandler = (PercentDoneEventHandler)System.Delegate.Combine(m_percentDoneHandler, value);
					}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
						remove
						{
					m_percentDoneHandler = (PercentDoneEventHandler)System.Delegate.Remove(m_percentDoneHandler, value);
					}
			}

		protected void raise_OnPercentDone(System.Object value0, Chilkat.PercentDoneEventArgs value1)
			{
			PercentDoneEventHandler handlers = m_percentDoneHandler;
			if (handlers != null)
				{
				handlers(value0, value1);
				}
			}



		public void FirePercentDone(Object sender, Chilkat.PercentDoneEventArgs args)
			{
			PercentDoneEventHandler handlers = m_percentDoneHandler;
			if (handlers != null)
				{
				handlers(sender, args);
				}
			}

		private ProgressInfoEventHandler m_progressInfoHandler;
		public event ProgressInfoEventHandler OnProgressInfo
			{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
					add
						{
					m_progressInfoHandler = (ProgressInfoEventHandler)System.Delegate.Combine(m_progressInfoHandler, value);
					}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
						remove
						{
					m_progressInfoHandler = (ProgressInfoEventHandler)System.Delegate.Remove(m_progressInfoHandler, value);
					}
			}

		protected void raise_OnProgressInfo(System.Object value0, Chilkat.ProgressInfoEventArgs value1)
			{
			ProgressInfoEventHandler handlers = m_progressInfoHandler;
			if (handlers != null)
				{
				handlers(value0, value1);
				}
			}



		public void FireProgressInfo(Object sender, Chilkat.ProgressInfoEventArgs args)
			{
			ProgressInfoEventHandler handlers = m_progressInfoHandler;
			if (handlers != null)
				{
				handlers(sender, args);
				}
			}
		#endregion

		public unsafe bool AllowUnauthenticatedSocks5
			{
			get 
				{
				// The same pattern repeats in every property: lock, release and return a default
				// if the native pointer is null, otherwise call Module1 and release before
				// returning.
				Monitor.Enter(m_lockImpl);

				// This block runs exactly once; its only job is the early exit that releases the
				// lock when there is no native object.
				do {
					if (m_impl == null) 
						{ 
						Monitor.Exit(m_lockImpl);
						return false; 
						} 


				} while(false);
				bool retVal =  Module1.eni(m_impl);
				Monitor.Exit(m_lockImpl);
				return retVal;
				}
			set 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{  
						Monitor.Exit(m_lockImpl);
						return;  
						} 


				} while(false);
				Module1.enh(m_impl,value);
				Monitor.Exit(m_lockImpl);
				return;
				}
			}

		/// <summary>
		/// Read-only here; this wrapper exposes no setter for it.
		/// </summary>
		public unsafe bool AuthenticatedSocks5
			{
			get 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{ 
						Monitor.Exit(m_lockImpl);
						return false; 
						} 


				} while(false);
				bool retVal =  Module1.eng(m_impl);
				Monitor.Exit(m_lockImpl);
				return retVal;
				}
			}

		public unsafe int ClientPort
			{
			get 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{ 
						Monitor.Exit(m_lockImpl);
						return 0; 
						} 


				} while(false);
				int retVal =  Module1.ene(m_impl);
				Monitor.Exit(m_lockImpl);
				return retVal;
				}
			}

		public unsafe bool ConnectionPending
			{
			get 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{ 
						Monitor.Exit(m_lockImpl);
						return false; 
						} 


				} while(false);
				bool retVal =  Module1.end(m_impl);
				Monitor.Exit(m_lockImpl);
				return retVal;
				}
			}

		public unsafe int OutboundBindPort
			{
			get 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{ 
						Monitor.Exit(m_lockImpl);
						return 0; 
						} 


				} while(false);
				int retVal =  Module1.emx(m_impl);
				Monitor.Exit(m_lockImpl);
				return retVal;
				}
			set 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{  
						Monitor.Exit(m_lockImpl);
						return;  
						} 


				} while(false);
				Module1.emw(m_impl,value);
				Monitor.Exit(m_lockImpl);
				return;
				}
			}

		public unsafe int ServerPort
			{
			get 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{ 
						Monitor.Exit(m_lockImpl);
						return 0; 
						} 


				} while(false);
				int retVal =  Module1.emt(m_impl);
				Monitor.Exit(m_lockImpl);
				return retVal;
				}
			}

		public unsafe int SocksVersion
			{
			get 
				{
				Monitor.Enter(m_lockImpl);

				do {
					if (m_impl == null) 
						{ 
						Monitor.Exit(m_lockImpl);
						return 0; 
						} 


				} while(false);
				int retVal =  Module1.ems(m_impl);
				Monitor.Exit(m_lockImpl);
				return retVal;
				}
			}

		/// <summary>
		/// Lets this method catch corrupted-state exceptions on older .NET Framework runtimes,
		/// where they would otherwise skip managed handlers.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			// Explicit disposal goes through do_cleanup and returns; the other branch runs only
			// when disposing is false.
			if (disposing) {
				do_cleanup();
				return;
			} 
			outcallDoDispose();
		}

		public void Dispose()
			{
			Dispose(true);
			// Tells the GC no finalizer run is needed after explicit disposal.
			System.GC.SuppressFinalize(this);
			}
		}
		}



/// <summary>
/// Size fixes the struct at the byte size reserved for the native object; m_data is the only
/// declared field and the rest is padding.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=6928)]
[NativeCppClass, UnsafeValueType]
internal struct ClsSocksProxy
{
	private long m_data;
}
namespace Chilkat
{
	/// <summary>
	/// Same opaque layout idea for the callback type, reserving 24 bytes.
	/// </summary>
	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size=24)]
	internal struct _SocksProxyCallback
	{
		private long m_data;
	}
}

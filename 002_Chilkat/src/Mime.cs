/*
 * Wraps a pointer to a native ClsMime object and exposes its counts and settings as properties,
 * each of which forwards to a Module1 function. Every accessor reads the pointer into a local and
 * checks it for null first: getters then return 0 or false, and setters do nothing. Dispose() and
 * Dispose(bool) follow the standard .NET dispose pattern, and the flag chooses between juj and
 * juk.
 */
namespace Chilkat
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;




	public partial class Mime : IDisposable
	{
		private object m_lockImpl;

		/// <summary>
		/// Native object behind every property. When it is null, the wrapper still works but only
		/// reports defaults and drops writes.
		/// </summary>
		private unsafe ClsMime* m_impl;

		/// <summary>
		/// Hands out the same raw pointer the wrapper keeps, without a null check. The wrapper
		/// still holds it, so the caller must not outlive or release it.
		/// </summary>
		public unsafe void* getImpl()
		{
			return (void*)this.m_impl;
		}

		public unsafe int NumDecryptCerts
		{
			get
			{
				// The field is read once into a local, so the null test and the native call both
				// use the same pointer value.
				ClsMime* impl = this.m_impl;
				int result;
				if (impl == null)
				{
					result = 0;
				}
				else
				{
					result = Module1.fvy(impl);
				}
				return result;
			}
		}

		public unsafe int NumEncryptCerts
		{
			get
			{
				ClsMime* impl = this.m_impl;
				int result;
				if (impl == null)
				{
					result = 0;
				}
				else
				{
					result = Module1.fvx(impl);
				}
				return result;
			}
		}

		public unsafe int NumHeaderFields
		{
			get
			{
				ClsMime* impl = this.m_impl;
				int result;
				if (impl == null)
				{
					result = 0;
				}
				else
				{
					result = Module1.fvw(impl);
				}
				return result;
			}
		}

		public unsafe int NumParts
		{
			get
			{
				ClsMime* impl = this.m_impl;
				int result;
				if (impl == null)
				{
					result = 0;
				}
				else
				{
					result = Module1.fvv(impl);
				}
				return result;
			}
		}

		public unsafe int NumSignerCerts
		{
			get
			{
				ClsMime* impl = this.m_impl;
				int result;
				if (impl == null)
				{
					result = 0;
				}
				else
				{
					result = Module1.fvu(impl);
				}
				return result;
			}
		}

		public unsafe bool OaepPadding
		{
			// The native bool is marshalled as a single byte rather than a four-byte Win32 BOOL.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				ClsMime* impl = this.m_impl;
				bool result;
				if (impl == null)
				{
					result = false;
				}
				else
				{
					result = Module1.fvp(impl);
				}
				return result;
			}
			// When the pointer is null the assigned value is lost, and a later read returns false.
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ClsMime* impl = this.m_impl;
				if (impl != null)
				{
					Module1.fvo(impl, value);
				}
			}
		}

		/// <summary>
		/// Reads 0 when there is no native object. Writes are passed to fvk without any range check
		/// here.
		/// </summary>
		public unsafe int Pkcs7KeyLength
		{
			get
			{
				ClsMime* impl = this.m_impl;
				int result;
				if (impl == null)
				{
					result = 0;
				}
				else
				{
					result = Module1.fvl(impl);
				}
				return result;
			}
			set
			{
				ClsMime* impl = this.m_impl;
				if (impl != null)
				{
					Module1.fvk(impl, value);
				}
			}
		}

		public unsafe bool UnwrapExtras
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				ClsMime* impl = this.m_impl;
				bool result;
				if (impl == null)
				{
					result = false;
				}
				else
				{
					result = Module1.fvd(impl);
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ClsMime* impl = this.m_impl;
				if (impl != null)
				{
					Module1.fvc(impl, value);
				}
			}
		}

		public unsafe bool UseMmDescription
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				ClsMime* impl = this.m_impl;
				bool result;
				if (impl == null)
				{
					result = false;
				}
				else
				{
					result = Module1.fvb(impl);
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ClsMime* impl = this.m_impl;
				if (impl != null)
				{
					Module1.fva(impl, value);
				}
			}
		}

		public unsafe bool UseXPkcs7
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				ClsMime* impl = this.m_impl;
				bool result;
				if (impl == null)
				{
					result = false;
				}
				else
				{
					result = Module1.fuz(impl);
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ClsMime* impl = this.m_impl;
				if (impl != null)
				{
					Module1.fuy(impl, value);
				}
			}
		}

		/// <summary>
		/// The flag picks the cleanup path: true runs juj and false runs juk.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.juj();
			}
			else
			{
				this.juk();
			}
		}

		/// <summary>
		/// Disposes explicitly, then stops the runtime from finalizing this object, so cleanup is
		/// not repeated.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

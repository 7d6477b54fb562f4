/*
 * Wraps a native string table, held as a raw pointer in m_impl, with the same structure as
 * JsonObject: constructors add a native reference, properties forward to native code after a null
 * check, and methods lock m_lockImpl, check a marker in native memory, record success in a byte at
 * a fixed offset, and call the native function. Dispose releases the native table once and nulls
 * the pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	/// <summary>
	/// A table of strings.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class StringTable : IDisposable
	{
		/// <summary>
		/// Same marker and flag offsets that JsonObject uses, read and written directly in the
		/// native table's memory.
		/// </summary>
		private const int ObjMagicOffset = 572;
		private const int ObjMagicValue = -1726921558;
		private const int LastSuccessOffset = 576;

		private Object m_lockImpl;

		unsafe
		private void *m_impl;

		/// <summary>
		/// A null pointer leaves m_impl null and adds no reference, so every method returns its
		/// failure value.
		/// </summary>
		unsafe public StringTable(void *impl)
		{
			m_impl = impl;
			m_lockImpl = new Object();

			if (m_impl != null) {
			ClsStringTable *x = (ClsStringTable *)m_impl;
			ChilkatModule.ClsStringTable_AddRef(x);
			}
			ChilkatModule.ckNoteDotnetUsed();
		}

		unsafe public StringTable()
		{
			m_lockImpl = new Object();

			// If ClsStringTable_Create returns null, the wrapper behaves as if already disposed.
			ClsStringTable *x = ChilkatModule.ClsStringTable_Create();
			m_impl = (void *)x;
			
			if (m_impl != null) {
			ChilkatModule.ClsStringTable_AddRef(x);
			}
			ChilkatModule.ckNoteDotnetUsed();
		}

		unsafe public void *getImpl()
		{
			return m_impl;
		}

		unsafe private bool isValidImpl()
		{
			if (m_impl == null) { return false; }
			// Reads the marker directly, so this is called only with m_lockImpl held and a
			// non-null handle.
			return *(int *)((byte *)m_impl + ObjMagicOffset) == ObjMagicValue;
		}

		unsafe private void setLastSuccess(bool success)
		{
			*((byte *)m_impl + LastSuccessOffset) = (byte)(success ? 1 : 0);
		}

		/// <summary>
		/// The number of strings in the table.
		/// </summary>
		unsafe public int Count
		{
			get {
				if (m_impl == null) { return 0; }

				unsafe {
				return ChilkatModule.ClsStringTable_get_Count(m_impl);
				}
			}
		}

		unsafe public bool LastMethodSuccess
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return false; }

				unsafe {
				return ChilkatModule.ClsBase_get_LastMethodSuccess((ClsBase *)m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsBase_put_LastMethodSuccess((ClsBase *)m_impl,value);
				}
			}
		}

		/// <summary>
		/// Removes all items from the object.
		/// </summary>
		unsafe public void Clear()
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return;
			}
			setLastSuccess(false);
			ChilkatModule.ClsStringTable_Clear(m_impl);
			setLastSuccess(true);
			
			System.Threading.Monitor.Exit(m_lockImpl);
		}

		/// <summary>
		/// Returns -1 when the handle is invalid; the flag is set true before the native call.
		/// </summary>
		unsafe public int IntAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return -1;
			}
			setLastSuccess(false);
			setLastSuccess(true);
			int retval = ChilkatModule.ClsStringTable_IntAt(m_impl,index);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Sort the string table in ascending or descending order, case insensitive or case sensitive.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool Sort([MarshalAs(UnmanagedType.U1)] bool ascending, [MarshalAs(UnmanagedType.U1)] bool caseSensitive)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			// The flag copies the native result, so LastMethodSuccess matches the returned bool.
			bool retval = ChilkatModule.ClsStringTable_Sort(m_impl,ascending,caseSensitive);
			setLastSuccess(retval);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Implements the IDisposable 'Dispose' method
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// Returns early on a null handle, so a repeated Dispose makes no second native call.
			if (m_impl == null) { return; }
			if (A_0) {
			ChilkatModule.ClsStringTable_Dispose(m_impl);
			} else {
			ChilkatModule.ClsStringTable_Dispose(m_impl);
			}
			m_impl = null;
		}

		/// <summary>
		/// Implements the IDisposable 'Dispose' method
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}

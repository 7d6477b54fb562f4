/*
 * Wraps a native JSON object, held as a raw pointer in m_impl, and forwards each property and
 * method to the matching ChilkatModule function. Properties only check m_impl for null before
 * forwarding. Methods take m_lockImpl, confirm through isValidImpl that the native object still
 * carries its marker, clear a success byte, make the native call, then set that byte before
 * releasing the lock. Methods that return an object or array wrap the returned native pointer in a
 * new JsonObject or JsonArray, whose constructor adds its own reference. Dispose passes the
 * pointer to the native dispose function and nulls m_impl, so afterwards properties return
 * defaults and methods return their failure values.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
	/// <summary>
	/// Builds and parses JavaScript Object Notation (JSON) documents.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class JsonObject : IDisposable
	{
		/// <summary>
		/// Byte offsets into the native object: isValidImpl reads a 32-bit marker at ObjMagicOffset
		/// and compares it with ObjMagicValue, and setLastSuccess writes a single byte at
		/// LastSuccessOffset, four bytes after the marker.
		/// </summary>
		private const int ObjMagicOffset = 572;
		private const int ObjMagicValue = -1726921558;
		private const int LastSuccessOffset = 576;

		/// <summary>
		/// Per-instance lock taken by every indexed method around its checks and native call; the
		/// property accessors do not take it.
		/// </summary>
		private Object m_lockImpl;

		/// <summary>
		/// Native handle shared by every member; it is null after Dispose or when the native create
		/// call returned null.
		/// </summary>
		unsafe
		private void *m_impl;

		/// <summary>
		/// Wraps a pointer that came from native code, such as the result of ObjectAt or Clone, and
		/// adds a reference only when it is non-null, so a null pointer yields a wrapper whose
		/// methods all return their failure values.
		/// </summary>
		unsafe public JsonObject(void *impl)
		{
			m_impl = impl;
			m_lockImpl = new Object();

			if (m_impl != null) {
			ClsJsonObject *x = (ClsJsonObject *)m_impl;
			ChilkatModule.ClsJsonObject_AddRef(x);
			}
			ChilkatModule.ckNoteDotnetUsed();
		}

		/// <summary>
		/// If ClsJsonObject_Create returns null, m_impl stays null and no reference is added.
		/// </summary>
		unsafe public JsonObject()
		{
			m_lockImpl = new Object();

			ClsJsonObject *x = ChilkatModule.ClsJsonObject_Create();
			m_impl = (void *)x;
			
			if (m_impl != null) {
			ChilkatModule.ClsJsonObject_AddRef(x);
			}
			ChilkatModule.ckNoteDotnetUsed();
		}

		/// <summary>
		/// Returns the raw handle without taking the lock or checking the marker; after Dispose
		/// this is null.
		/// </summary>
		unsafe public void *getImpl()
		{
			return m_impl;
		}

		/// <summary>
		/// A null handle fails at once; otherwise the marker is read directly from native memory,
		/// so this is called only while m_lockImpl is held.
		/// </summary>
		unsafe private bool isValidImpl()
		{
			if (m_impl == null) { return false; }
			return *(int *)((byte *)m_impl + ObjMagicOffset) == ObjMagicValue;
		}

		/// <summary>
		/// Writes 1 for true and 0 for false with no null check, so callers reach it only after
		/// isValidImpl has returned true.
		/// </summary>
		unsafe private void setLastSuccess(bool success)
		{
			*((byte *)m_impl + LastSuccessOffset) = (byte)(success ? 1 : 0);
		}

		/// <summary>
		/// Controls whether the JSON is emitted in compact form or the default expanded form.
		/// </summary>
		unsafe public bool EmitCompact
		{
			// Marshals the bool return as a single byte, matching the native one-byte boolean.
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return false; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_EmitCompact(m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsJsonObject_put_EmitCompact(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Controls whether carriage return and linefeeds ("\r\n") or just linefeed ("\n") are used
		/// when emitting JSON documents.
		/// </summary>
		unsafe public bool EmitCrLf
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return false; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_EmitCrLf(m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsJsonObject_put_EmitCrLf(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Goes through the ClsBase accessors, with m_impl cast to ClsBase, rather than a
		/// JSON-specific function.
		/// </summary>
		unsafe public bool EnableSecrets
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return false; }

				unsafe {
				return ChilkatModule.ClsBase_get_EnableSecrets((ClsBase *)m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsBase_put_EnableSecrets((ClsBase *)m_impl,value);
				}
			}
		}

		unsafe public int I
		{
			get {
				if (m_impl == null) { return 0; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_I(m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsJsonObject_put_I(m_impl,value);
				}
			}
		}

		unsafe public int J
		{
			get {
				if (m_impl == null) { return 0; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_J(m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsJsonObject_put_J(m_impl,value);
				}
			}
		}

		unsafe public int K
		{
			get {
				if (m_impl == null) { return 0; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_K(m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsJsonObject_put_K(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Read and written through ClsBase, not through the LastSuccessOffset byte that the
		/// methods below write directly.
		/// </summary>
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

		unsafe public bool LowerCaseNames
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return false; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_LowerCaseNames(m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsJsonObject_put_LowerCaseNames(m_impl,value);
				}
			}
		}

		/// <summary>
		/// Returns the number of members in the object.
		/// </summary>
		unsafe public int Size
		{
			get {
				if (m_impl == null) { return 0; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_Size(m_impl);
				}
			}
		}

		unsafe public bool Strict
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get {
				if (m_impl == null) { return false; }

				unsafe {
				return ChilkatModule.ClsJsonObject_get_Strict(m_impl);
				}
			}
			set {
				if (m_impl == null) { return; }
				unsafe {
					ChilkatModule.ClsJsonObject_put_Strict(m_impl,value);
				}
			}
		}

		/// <summary>
		/// A null pointer from native code gives a null result and leaves the flag false; a
		/// non-null pointer is wrapped in a JsonArray that adds its own reference.
		/// </summary>
		unsafe public JsonArray ArrayAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return null;
			}
			setLastSuccess(false);
			void *x = ChilkatModule.ClsJsonObject_ArrayAt(m_impl,index);
			if (x != null) {
			setLastSuccess(true);
			}
			JsonArray ret = null;
			if (x != null) {
			ret = new JsonArray(x);
			}
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return ret;
		}

		/// <summary>
		/// The flag is set true as soon as the native call returns, so a false result by itself
		/// does not mean the call failed.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool BoolAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_BoolAt(m_impl,index);
			setLastSuccess(true);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Clears all items in the JSON object.
		/// </summary>
		unsafe public void Clear()
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return;
			}
			setLastSuccess(false);
			ChilkatModule.ClsJsonObject_Clear(m_impl);
			setLastSuccess(true);
			
			System.Threading.Monitor.Exit(m_lockImpl);
		}

		/// <summary>
		/// Returns a copy of the JSON object.
		/// </summary>
		unsafe public JsonObject Clone()
		{
			// Same pattern as ArrayAt: the copy is wrapped only when the native pointer is
			// non-null.
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return null;
			}
			setLastSuccess(false);
			void *x = ChilkatModule.ClsJsonObject_Clone(m_impl);
			if (x != null) {
			setLastSuccess(true);
			}
			JsonObject ret = null;
			if (x != null) {
			ret = new JsonObject(x);
			}
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return ret;
		}

		/// <summary>
		/// Here the flag follows the returned bool, so a false result also leaves LastMethodSuccess
		/// false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool DeleteAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_DeleteAt(m_impl,index);
			setLastSuccess(retval);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Gets the root JSON object.
		/// </summary>
		unsafe public JsonObject GetDocRoot()
		{
			// The returned root is a new wrapper with its own reference, separate from this
			// instance.
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return null;
			}
			setLastSuccess(false);
			void *x = ChilkatModule.ClsJsonObject_GetDocRoot(m_impl);
			if (x != null) {
			setLastSuccess(true);
			}
			JsonObject ret = null;
			if (x != null) {
			ret = new JsonObject(x);
			}
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return ret;
		}

		/// <summary>
		/// Returns -1 when the handle is null or the marker does not match; in this method the flag
		/// is set true before the native call is made.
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
			int retval = ChilkatModule.ClsJsonObject_IntAt(m_impl,index);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool IsNullAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_IsNullAt(m_impl,index);
			setLastSuccess(true);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// The flag mirrors the native result, so a rejected move leaves it false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool MoveMember(int fromIndex, int toIndex)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_MoveMember(m_impl,fromIndex,toIndex);
			setLastSuccess(retval);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Wraps a non-null native pointer in a new JsonObject; a null pointer gives null and a
		/// false flag.
		/// </summary>
		unsafe public JsonObject ObjectAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return null;
			}
			setLastSuccess(false);
			void *x = ChilkatModule.ClsJsonObject_ObjectAt(m_impl,index);
			if (x != null) {
			setLastSuccess(true);
			}
			JsonObject ret = null;
			if (x != null) {
			ret = new JsonObject(x);
			}
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return ret;
		}

		/// <summary>
		/// As with the other setters, the flag copies the native bool result.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool SetBoolAt(int index, [MarshalAs(UnmanagedType.U1)] bool value)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_SetBoolAt(m_impl,index,value);
			setLastSuccess(retval);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool SetIntAt(int index, int value)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_SetIntAt(m_impl,index,value);
			setLastSuccess(retval);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool SetNullAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_SetNullAt(m_impl,index);
			setLastSuccess(retval);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Returns nothing, so the flag, set true after the call, is the only outcome a caller can
		/// check.
		/// </summary>
		unsafe public void Sort([MarshalAs(UnmanagedType.U1)] bool ascending, [MarshalAs(UnmanagedType.U1)] bool caseSensitive)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return;
			}
			setLastSuccess(false);
			ChilkatModule.ClsJsonObject_Sort(m_impl,ascending,caseSensitive);
			setLastSuccess(true);
			
			System.Threading.Monitor.Exit(m_lockImpl);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool Swap(int index1, int index2)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return false;
			}
			setLastSuccess(false);
			bool retval = ChilkatModule.ClsJsonObject_Swap(m_impl,index1,index2);
			setLastSuccess(retval);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Returns -1 when the handle is invalid, and, as in IntAt, the flag is set true before the
		/// native call.
		/// </summary>
		unsafe public int TypeAt(int index)
		{
			System.Threading.Monitor.Enter(m_lockImpl);
			if (!isValidImpl()) {
			System.Threading.Monitor.Exit(m_lockImpl);
			return -1;
			}
			setLastSuccess(false);
			setLastSuccess(true);
			int retval = ChilkatModule.ClsJsonObject_TypeAt(m_impl,index);
			
			System.Threading.Monitor.Exit(m_lockImpl);
			return retval;
		}

		/// <summary>
		/// Implements the IDisposable 'Dispose' method
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// A null handle returns at once, so calling Dispose twice makes only one native
			// dispose call; both values of A_0 lead to the same native call.
			if (m_impl == null) { return; }
			if (A_0) {
			ChilkatModule.ClsJsonObject_Dispose(m_impl);
			} else {
			ChilkatModule.ClsJsonObject_Dispose(m_impl);
			}
			m_impl = null;
		}

		/// <summary>
		/// Implements the IDisposable 'Dispose' method
		/// </summary>
		public void Dispose()
		{
			// Suppressing finalization leaves the native release to this explicit call alone.
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}

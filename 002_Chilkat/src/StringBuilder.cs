/*
 * Wraps a native, reference-counted text builder in a managed class that holds a ClsStringBuilder
 * pointer and a per-instance lock. Instances either adopt an existing pointer or create one
 * through Module1, and take a reference whenever the pointer is non-null. Each public method runs
 * one sequence: take the lock, return early with a default if the pointer is null or its magic
 * field does not match, clear m_lastMethodSuccess, call the matching Module1 function, set the
 * flag, and release the lock. Bool methods store the native result as the flag, while void methods
 * set it true once the call returns. The properties read or write native state without the lock or
 * the magic check, and LastMethodSuccess exposes the flag that the methods leave behind.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat
{
    public partial class StringBuilder : IDisposable
    {
	#region ChilkatDN
	
	    /// <summary>
	    /// Monitor object owned by this wrapper alone; it serializes the locked methods but is not
	    /// used by the property accessors.
	    /// </summary>
	    private object m_lockImpl;
	    /// <summary>
	    /// Native object pointer; null when creation failed, and every member tests for that before
	    /// any dereference.
	    /// </summary>
	    private unsafe ClsStringBuilder *m_impl;

	    /// <summary>
	    /// Wraps a pointer created elsewhere and adds a reference, so this wrapper and the supplier
	    /// both hold one; a null pointer yields an inert wrapper whose members return default
	    /// values.
	    /// </summary>
	    public unsafe StringBuilder(void *impl)
	    {
		m_impl = (ClsStringBuilder *)impl;

		m_lockImpl = new Object();
		if (m_impl != null) {
		    Module1.IncRefCount((RefCountedObject *)m_impl);
		}
Module1.WrapperInitCode = 5;
	    }

	    /// <summary>
	    /// Creates a fresh native object through Module1 and takes a reference on it; a null result
	    /// leaves the wrapper in the same inert state as passing null to the other constructor.
	    /// </summary>
	    public unsafe StringBuilder()
	    {
		m_lockImpl = new Object();
		m_impl = Module1.CreateStringBuilder();

		if (m_impl != null) {
		    Module1.IncRefCount((RefCountedObject *)m_impl);
		}
Module1.WrapperInitCode = 5;
	    }

	    /// <summary>
	    /// Returns the stored pointer unchanged and adds no reference.
	    /// </summary>
	    public unsafe void *getImpl()
	    {
		return (void *)m_impl;
	    }

	    /// <summary>
	    /// Read-only and unlocked; false when there is no native object, so callers cannot tell
	    /// that case from a real false here.
	    /// </summary>
	    public unsafe bool HasEmojis {
		[return: MarshalAs(UnmanagedType.U1)]
		get {
		    if (m_impl == null) {
			return false;
		    } else {

			bool bval = Module1.StringBuilder_GetHasEmojis(m_impl);
			
			return bval;
		    }
		}
	    }
		
	    /// <summary>
	    /// Both accessors skip the lock and the magic check; the getter returns 0 and the setter
	    /// does nothing when there is no native object.
	    /// </summary>
	    public unsafe int IntValue {
		get {
		    if (m_impl == null) {
			return 0;
		    } else {
			int retVal = Module1.StringBuilder_GetIntValue(m_impl);
			return retVal;
		    }
		}
		// The value goes straight to the native setter; this wrapper keeps no copy of it.
		set {
		    if (m_impl != null) {
			Module1.StringBuilder_SetIntValue(m_impl,value);
		    }
		}
	    }
		
	    /// <summary>
	    /// Unlocked query; a missing native object reads as false.
	    /// </summary>
	    public unsafe bool IsBase64 {
		[return: MarshalAs(UnmanagedType.U1)]
		get {
		    if (m_impl == null) {
			return false;
		    } else {

			bool bval = Module1.StringBuilder_GetIsBase64(m_impl);
			
			return bval;
		    }
		}
	    }
		
	    /// <summary>
	    /// Exposes the flag that the locked methods clear and then set; with no native object the
	    /// getter returns false and the setter is ignored, and neither accessor takes m_lockImpl.
	    /// </summary>
	    public unsafe bool LastMethodSuccess {
		[return: MarshalAs(UnmanagedType.U1)]
		get {
		    if (m_impl == null) {
			return false;
		    } else {
			bool bval = Module1.GetLastMethodSuccess((ClsBase *)m_impl);
			
			return bval;
		    }
		}
		[param: MarshalAs(UnmanagedType.U1)]
		set {
		    if (m_impl != null) {
			Module1.SetLastMethodSuccess((ClsBase *)m_impl,value);
		    }
		}
	    }
		
	    /// <summary>
	    /// Returns 0 when there is no native object, so an empty builder and a missing one look
	    /// alike through this property.
	    /// </summary>
	    public unsafe int Length {
		get {
		    if (m_impl == null) {
			return 0;
		    } else {
			int retVal = Module1.StringBuilder_GetLength(m_impl);
			return retVal;
		    }
		}
	    }
	

	/// <summary>
	/// The lock is taken first so that the checks, native call and flag update are atomic with
	/// respect to other locked calls on this instance.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool AppendInt(int value)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		// The magic field must match a fixed value before native code runs; on a mismatch the
		// method returns false and leaves the flag as it was.
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		// Clearing the flag before the call means it never keeps a stale true from an earlier
		// call; it is replaced with this call's result.
		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_AppendInt(m_impl,value);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Same sequence as AppendInt with a 64-bit argument; the native result is both the return
	/// value and the new flag.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool AppendInt64(long value)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_AppendInt64(m_impl,value);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The U1 attributes marshal lowerCase and the result as single bytes; the flag then takes the
	/// native result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool AppendUuid([MarshalAs(UnmanagedType.U1)] bool lowerCase)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_AppendUuid(m_impl,lowerCase);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Same lock, check and flag sequence as AppendUuid; only the Module1 function differs.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool AppendUuid7([MarshalAs(UnmanagedType.U1)] bool lowerCase)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_AppendUuid7(m_impl,lowerCase);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The native call returns nothing, so the flag is set true after it; a null or mismatched
	/// object returns early without touching the flag.
	/// </summary>
	public unsafe void Clear()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}

		m_impl->m_lastMethodSuccess = false;


		Module1.StringBuilder_Clear(m_impl);

		m_impl->m_lastMethodSuccess = true;

System.Threading.Monitor.Exit(m_lockImpl);
		return;
	    }
	/// <summary>
	/// The bool result is stored as the flag, so LastMethodSuccess is false after a failed call.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool EntityDecode()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_EntityDecode(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Follows the same bool pattern; a false result leaves LastMethodSuccess false for the caller
	/// to check.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool HtmlToMarkdown()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_HtmlToMarkdown(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Void method: the flag is forced true once the native call returns, so it carries no outcome
	/// from that call.
	/// </summary>
	public unsafe void Obfuscate()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}

		m_impl->m_lastMethodSuccess = false;


		Module1.StringBuilder_Obfuscate(m_impl);

		m_impl->m_lastMethodSuccess = true;

System.Threading.Monitor.Exit(m_lockImpl);
		return;
	    }
	/// <summary>
	/// The native result becomes both the return value and LastMethodSuccess.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool PunyDecode()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_PunyDecode(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Same sequence as PunyDecode, calling the matching Module1 function.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool PunyEncode()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_PunyEncode(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The result is recorded as the flag before the lock is released.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool RemoveAccents()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_RemoveAccents(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// startIndex and numChars pass to the native call as given, with no range check on the managed
	/// side; the flag takes the result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool RemoveCharsAt(int startIndex,int numChars)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_RemoveCharsAt(m_impl,startIndex,numChars);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// No native result, so the flag is set true after the call, as in Clear.
	/// </summary>
	public unsafe void RemoveEmojis()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}

		m_impl->m_lastMethodSuccess = false;


		Module1.StringBuilder_RemoveEmojis(m_impl);

		m_impl->m_lastMethodSuccess = true;

System.Threading.Monitor.Exit(m_lockImpl);
		return;
	    }
	/// <summary>
	/// Unlike BinData.SecureClear this returns nothing, and the flag is forced true after the
	/// native call.
	/// </summary>
	public unsafe void SecureClear()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}

		m_impl->m_lastMethodSuccess = false;


		Module1.StringBuilder_SecureClear(m_impl);

		m_impl->m_lastMethodSuccess = true;

System.Threading.Monitor.Exit(m_lockImpl);
		return;
	    }
	/// <summary>
	/// numChars goes to native code unchecked; the native result sets the flag.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool Shorten(int numChars)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_Shorten(m_impl,numChars);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Bool pattern: the native result is both the return value and the flag.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool ToCRLF()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_ToCRLF(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Same sequence as ToCRLF with its own Module1 function.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool ToLF()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_ToLF(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The flag and the return value come from the same native result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool ToLowercase()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_ToLowercase(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Same sequence as ToLowercase.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool ToUppercase()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_ToUppercase(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The native result is stored as the flag before the lock is released.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool Trim()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_Trim(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Follows the same bool sequence as Trim.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool TrimInsideSpaces()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.StringBuilder_TrimInsideSpaces(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	public unsafe void Unobfuscate()
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return;
		}

		m_impl->m_lastMethodSuccess = false;


		Module1.StringBuilder_Unobfuscate(m_impl);

		m_impl->m_lastMethodSuccess = true;

System.Threading.Monitor.Exit(m_lockImpl);
		return;
	    }
	    /// <summary>
	    /// The two branches are exclusive: true runs only the managed cleanup call and false only
	    /// the unmanaged one.
	    /// </summary>
	    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	    protected virtual void Dispose( [MarshalAs(UnmanagedType.U1)] bool disposing )
	    {
		    if( disposing )
		    {
			    // Dispose managed resources.
			    DisposeManagedResources();
		    }
		    else
		    {
			    // Dispose unmanaged resources
			    DisposeUnmanagedResources();
		    }
	    }

	#endregion

	    /// <summary>
	    /// Runs the managed path, then SuppressFinalize so the garbage collector does not queue a
	    /// finalizer for this instance.
	    /// </summary>
	    public void Dispose()
	    {
		Dispose(true);
		GC.SuppressFinalize(this);
	    }
    }
}

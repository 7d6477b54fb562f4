/*
 * Wraps a native, reference-counted binary buffer in a managed class: each instance holds a
 * ClsBinData pointer and its own lock object. The constructors either adopt a pointer they are
 * given or create one through Module1, and both take a reference when the pointer is non-null.
 * Each public method follows one sequence: take the lock, return a fixed failure value if the
 * pointer is null or its magic field does not match, clear m_lastMethodSuccess, call the matching
 * Module1 function, set the flag, and release the lock. The properties skip the lock and the magic
 * check and go straight to Module1.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat
{
    public partial class BinData : IDisposable
    {
	#region ChilkatDN
	
	    /// <summary>
	    /// Per-instance monitor that serializes the locked methods on this wrapper; the property
	    /// accessors read and write without it.
	    /// </summary>
	    private object m_lockImpl;
	    /// <summary>
	    /// Native object pointer, null when creation returned nothing; every member checks it and
	    /// returns a default value rather than dereferencing null.
	    /// </summary>
	    private unsafe ClsBinData *m_impl;

	    /// <summary>
	    /// Adopts a pointer created elsewhere instead of making a new one, and adds a reference so
	    /// this wrapper shares ownership with the supplier; a null pointer gives a wrapper whose
	    /// members all return their default values.
	    /// </summary>
	    public unsafe BinData(void *impl)
	    {
		m_impl = (ClsBinData *)impl;

		m_lockImpl = new Object();
		if (m_impl != null) {
		    Module1.IncRefCount((RefCountedObject *)m_impl);
		}
Module1.WrapperInitCode = 5;
	    }

	    /// <summary>
	    /// Creates a new native object through Module1 and takes a reference on it; if creation
	    /// yields null the wrapper stays constructible but inert.
	    /// </summary>
	    public unsafe BinData()
	    {
		m_lockImpl = new Object();
		m_impl = Module1.CreateBinData();

		if (m_impl != null) {
		    Module1.IncRefCount((RefCountedObject *)m_impl);
		}
Module1.WrapperInitCode = 5;
	    }

	    /// <summary>
	    /// Returns the stored pointer as is; no reference is added here.
	    /// </summary>
	    public unsafe void *getImpl()
	    {
		return (void *)m_impl;
	    }

	    /// <summary>
	    /// Reads and writes the same native flag that the locked methods set; with no native object
	    /// the getter returns false and the setter does nothing, and neither side takes m_lockImpl.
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
	    /// Returns 0 when there is no native object, so an empty buffer and a missing one look the
	    /// same through this property.
	    /// </summary>
	    public unsafe int NumBytes {
		get {
		    if (m_impl == null) {
			return 0;
		    } else {
			int retVal = Module1.BinData_GetNumBytes(m_impl);
			return retVal;
		    }
		}
	    }
	

	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool AppendByte(int byteValue)
	    {
		// The lock is taken before the checks so that the null test, magic test, native call and
		// flag update run as one unit with respect to other locked calls on this instance.
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}
		// The magic field must equal a fixed value before any native call is made; on a mismatch
		// the method returns false and leaves the flag as it was.
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return false;
		}

		// Clearing first means the flag cannot keep a stale true from an earlier call; it is then
		// overwritten with this call's result.
		m_impl->m_lastMethodSuccess = false;


		bool retVal = Module1.BinData_AppendByte(m_impl,byteValue);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The U1 marshalling attributes carry each bool as a single byte; otherwise this follows the
	/// same lock, check and flag sequence as AppendByte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool AppendInt2(int value,[MarshalAs(UnmanagedType.U1)] bool littleEndian)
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


		bool retVal = Module1.BinData_AppendInt2(m_impl,value,littleEndian);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool AppendInt4(int value,[MarshalAs(UnmanagedType.U1)] bool littleEndian)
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


		bool retVal = Module1.BinData_AppendInt4(m_impl,value,littleEndian);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The native call returns nothing, so once it returns the flag is set true regardless; a null
	/// or mismatched object returns early with the flag untouched.
	/// </summary>
	public unsafe void ByteSwap(int size)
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


		Module1.BinData_ByteSwap(m_impl,size);

		m_impl->m_lastMethodSuccess = true;

System.Threading.Monitor.Exit(m_lockImpl);
		return;
	    }
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool Clear()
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


		bool retVal = Module1.BinData_Clear(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Failure for a missing or mismatched object is -1; after the native call, a negative result
	/// sets the flag false and zero or above sets it true, e.g. a result of 200 gives true and -1
	/// gives false.
	/// </summary>
	public unsafe int GetByte(int index)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return -1;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return -1;
		}

		m_impl->m_lastMethodSuccess = false;


		int retVal = Module1.BinData_GetByte(m_impl,index);

		bool methodSuccess = retVal >= 0 ? true : false;;
		m_impl->m_lastMethodSuccess = methodSuccess;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// A missing or mismatched object returns -1; here the flag is set true before the native read
	/// and is not changed afterwards.
	/// </summary>
	public unsafe int GetInt2(int index,[MarshalAs(UnmanagedType.U1)] bool littleEndian)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return -1;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return -1;
		}

		m_impl->m_lastMethodSuccess = false;

		m_impl->m_lastMethodSuccess = true;

		int retVal = Module1.BinData_GetInt2(m_impl,index,littleEndian);

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	public unsafe int GetInt4(int index,[MarshalAs(UnmanagedType.U1)] bool littleEndian)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return -1;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return -1;
		}

		m_impl->m_lastMethodSuccess = false;

		m_impl->m_lastMethodSuccess = true;

		int retVal = Module1.BinData_GetInt4(m_impl,index,littleEndian);

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Unsigned read: a missing or mismatched object returns 0, which looks the same as a stored
	/// zero, so LastMethodSuccess is the only way to separate them; the flag is set true before the
	/// read, as in GetInt2.
	/// </summary>
	public unsafe uint GetUInt2(int index,[MarshalAs(UnmanagedType.U1)] bool littleEndian)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return 0;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return 0;
		}

		m_impl->m_lastMethodSuccess = false;

		m_impl->m_lastMethodSuccess = true;

		uint retVal = Module1.BinData_GetUInt2(m_impl,index,littleEndian);

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	public unsafe uint GetUInt4(int index,[MarshalAs(UnmanagedType.U1)] bool littleEndian)
	    {
		System.Threading.Monitor.Enter(m_lockImpl);

		if (m_impl == null) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return 0;
		}
		if (m_impl->m_magic != -1726921558) {
		    System.Threading.Monitor.Exit(m_lockImpl);
		    return 0;
		}

		m_impl->m_lastMethodSuccess = false;

		m_impl->m_lastMethodSuccess = true;

		uint retVal = Module1.BinData_GetUInt4(m_impl,index,littleEndian);

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// The answer doubles as the success flag, so after this call LastMethodSuccess reads false for
	/// content that is not valid UTF-8.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool IsValidUtf8()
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


		bool retVal = Module1.BinData_IsValidUtf8(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// No result comes back from the native side, so the flag is forced true after the call.
	/// </summary>
	public unsafe void RemoveByteVal(int value)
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


		Module1.BinData_RemoveByteVal(m_impl,value);

		m_impl->m_lastMethodSuccess = true;

System.Threading.Monitor.Exit(m_lockImpl);
		return;
	    }
	/// <summary>
	/// offset and numBytes go to the native call as given, with no range check on the managed side;
	/// its result becomes the flag.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool RemoveChunk(int offset,int numBytes)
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


		bool retVal = Module1.BinData_RemoveChunk(m_impl,offset,numBytes);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

	    }
	/// <summary>
	/// Same sequence as Clear: the native result is both the return value and the new flag.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	    public unsafe bool SecureClear()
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


		bool retVal = Module1.BinData_SecureClear(m_impl);

		m_impl->m_lastMethodSuccess = retVal;

System.Threading.Monitor.Exit(m_lockImpl);
		return retVal;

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

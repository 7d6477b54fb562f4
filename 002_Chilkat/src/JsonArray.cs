/*
 * Wraps a native JSON array object in a managed IDisposable class that holds a raw pointer to it
 * and forwards its operations to static functions on Module1. The pointer either comes from the
 * caller or is created by Module1.eov, and any non-null pointer is passed to Module1.axt.
 * Properties call the native getters and setters directly, without locking. Each indexed method
 * takes a per-instance lock and checks a fixed integer at byte offset 572 of the native object. It
 * then clears a byte at offset 576, calls the native function and writes a value back to offset
 * 576. ArrayAt and ObjectAt wrap the native pointers they get back in new managed wrappers.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
namespace Chilkat {
  public partial class JsonArray : IDisposable {
    /// <summary>
    /// Per-instance monitor object. Only the indexed methods take it; the properties and getImpl do
    /// not. Two wrappers around the same native pointer each have their own lock.
    /// </summary>
    private object m_lockImpl;
    /// <summary>
    /// Raw pointer to the native object. It is null when the pointer constructor is given null or
    /// eov returns null, and every member checks for that and returns a default instead of
    /// dereferencing it.
    /// </summary>
    private unsafe ClsJsonArray* m_impl;
    /// <summary>
    /// Adopts a native pointer supplied by the caller, as ArrayAt does with a nested array. A null
    /// pointer is accepted and leaves every member returning its default.
    /// </summary>
    public unsafe JsonArray(void* impl) {
      m_impl = (ClsJsonArray*)impl;
      m_lockImpl = new object();
      ClsJsonArray* c = m_impl;
      // axt is called only for a non-null pointer, the same step the default constructor takes, so
      // both construction paths treat the native object alike.
      if (c != null) {
        Module1.axt((RefCountedObject*)c);
      }
      Module1.we = 5;
    }
    /// <summary>
    /// Creates the native object through Module1.eov rather than wrapping an existing one.
    /// </summary>
    public unsafe JsonArray() {
      m_lockImpl = new object();
      ClsJsonArray* c = Module1.eov();
      m_impl = c;
      if (c != null) {
        Module1.axt((RefCountedObject*)c);
      }
      Module1.we = 5;
    }
    /// <summary>
    /// Returns the raw pointer unchanged, possibly null, without taking the lock or running the
    /// offset-572 check.
    /// </summary>
    public unsafe void* getImpl() {
      return (void*)m_impl;
    }
    /// <summary>
    /// These properties call the native getters and setters without the lock or the offset-572
    /// check. Getters return false or 0 on a null pointer, and setters then do nothing.
    /// </summary>
    public unsafe bool EmitCompact {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        ClsJsonArray* impl = m_impl;
        if (impl == null) {
          return false;
        }
        return Module1.eou(impl);
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set {
        ClsJsonArray* impl = m_impl;
        if (impl != null) {
          Module1.eot(impl, value);
        }
      }
    }
    public unsafe bool EmitCrlf {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        ClsJsonArray* impl = m_impl;
        if (impl == null) {
          return false;
        }
        return Module1.eos(impl);
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set {
        ClsJsonArray* impl = m_impl;
        if (impl != null) {
          Module1.eor(impl, value);
        }
      }
    }
    /// <summary>
    /// Returns 0 when there is no native object, which cannot be told apart from a real value of 0.
    /// </summary>
    public unsafe int FindStartIndex {
      get {
        ClsJsonArray* impl = m_impl;
        if (impl == null) {
          return 0;
        }
        return Module1.eoq(impl);
      }
      set {
        ClsJsonArray* impl = m_impl;
        if (impl != null) {
          Module1.eop(impl, value);
        }
      }
    }
    /// <summary>
    /// Reads and writes through the pointer cast to ClsBase, while the other properties pass the
    /// ClsJsonArray pointer directly.
    /// </summary>
    public unsafe bool LastMethodSuccess {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        ClsJsonArray* impl = m_impl;
        if (impl == null) {
          return false;
        }
        return Module1.awp((ClsBase*)impl);
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set {
        ClsJsonArray* impl = m_impl;
        if (impl != null) {
          Module1.awo((ClsBase*)impl, value);
        }
      }
    }
    /// <summary>
    /// Read-only. It returns 0 on a null pointer, the same value as when eoo itself reports 0.
    /// </summary>
    public unsafe int Size {
      get {
        ClsJsonArray* impl = m_impl;
        if (impl == null) {
          return 0;
        }
        return Module1.eoo(impl);
      }
    }
    /// <summary>
    /// Each mutator follows one sequence: enter the lock, and return false if the pointer is null
    /// or the int at offset 572 differs from the fixed constant. Otherwise it sets the byte at 576
    /// to 0, calls the native function, stores the bool result at 576 and exits the lock.
    /// Monitor.Exit is written out on every return path, so any added early return must call it
    /// too.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddArrayAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      // A mismatch returns false before anything at offset 576 is written, leaving that byte as
      // the previous call left it.
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      // Passes m_impl rather than the local impl. Both hold the same pointer here, because nothing
      // between the check and the call changes the field.
      bool result = Module1.eon(m_impl, index);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddBoolAt(int index, [MarshalAs(UnmanagedType.U1)] bool value) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.eol(m_impl, index, value);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddIntAt(int index, int value) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.eok(m_impl, index, value);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddNullAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.eoj(m_impl, index);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddObjectAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.eoh(m_impl, index);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool AddUIntAt(int index, uint value) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.eod(m_impl, index, value);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    /// <summary>
    /// Returns null on a null pointer, a failed offset check, or a null result from eob. Only when
    /// eob returns null is the cleared byte at 576 left at 0.
    /// </summary>
    public unsafe JsonArray ArrayAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* rawObj;
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return null;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return null;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      rawObj = Module1.eob(m_impl, index);
      if (((void*)rawObj) != null) {
        *(sbyte*)((byte*)m_impl + 576) = 1;
      }
      JsonArray result = null;
      if (((void*)rawObj) != null) {
        // The new wrapper goes through the pointer constructor, so axt is called on the nested
        // native array as for any adopted pointer. Each call yields a distinct managed wrapper,
        // even for the same index.
        result = new JsonArray((void*)rawObj);
      }
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool BoolAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.enz(m_impl, index);
      *(sbyte*)((byte*)m_impl + 576) = 1;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    /// <summary>
    /// Returns nothing; the byte at 576 is set to 1 once eny returns.
    /// </summary>
    public unsafe void Clear() {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      Module1.eny(m_impl);
      *(sbyte*)((byte*)m_impl + 576) = 1;
      System.Threading.Monitor.Exit(m_lockImpl);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool DeleteAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.enw(m_impl, index);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    /// <summary>
    /// Returns -1 on a null pointer or a failed check, which a caller cannot tell apart from a
    /// stored -1. Here the byte at 576 is set to 1 before enq is called, so it is 1 whatever enq
    /// returns.
    /// </summary>
    public unsafe int IntAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return -1;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return -1;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      *(sbyte*)((byte*)m_impl + 576) = 1;
      int result = Module1.enq(m_impl, index);
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsNullAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.enp(m_impl, index);
      *(sbyte*)((byte*)m_impl + 576) = 1;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    /// <summary>
    /// Mirrors ArrayAt but wraps the result in a JsonObject. The byte at 576 becomes 1 only when
    /// enm returns a non-null pointer, and null is returned otherwise.
    /// </summary>
    public unsafe JsonObject ObjectAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonObject* rawObj;
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return null;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return null;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      rawObj = Module1.enm(m_impl, index);
      if (((void*)rawObj) != null) {
        *(sbyte*)((byte*)m_impl + 576) = 1;
      }
      JsonObject result = null;
      if (((void*)rawObj) != null) {
        result = new JsonObject((void*)rawObj);
      }
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool SetBoolAt(int index, [MarshalAs(UnmanagedType.U1)] bool value) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.enk(m_impl, index, value);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool SetIntAt(int index, int value) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.enj(m_impl, index, value);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool SetNullAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.eni(m_impl, index);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool SetUIntAt(int index, uint value) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.enf(m_impl, index, value);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool Swap(int index1, int index2) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return false;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      bool result = Module1.end(m_impl, index1, index2);
      *(bool*)((byte*)m_impl + 576) = result;
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    /// <summary>
    /// Returns -1 on a null pointer or a failed check. The byte at 576 is set to 1 before enc runs.
    /// </summary>
    public unsafe int TypeAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return -1;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return -1;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      *(sbyte*)((byte*)m_impl + 576) = 1;
      int result = Module1.enc(m_impl, index);
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    /// <summary>
    /// Returns 0 on both early paths, the same as a stored 0. The byte at 576 is set to 1 before
    /// enb runs.
    /// </summary>
    public unsafe uint UIntAt(int index) {
      System.Threading.Monitor.Enter(m_lockImpl);
      ClsJsonArray* impl = m_impl;
      if (impl == null) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return 0;
      }
      if (*(int*)((byte*)impl + 572) != -1726921558) {
        System.Threading.Monitor.Exit(m_lockImpl);
        return 0;
      }
      *(sbyte*)((byte*)impl + 576) = 0;
      *(sbyte*)((byte*)m_impl + 576) = 1;
      uint result = Module1.enb(m_impl, index);
      System.Threading.Monitor.Exit(m_lockImpl);
      return result;
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
      if (A_0) {
        jgx();
      } else {
        jgy();
      }
    }
    public void Dispose() {
      Dispose(true);
      // Suppresses finalization after the explicit dispose, so the runtime does not also queue
      // this object for finalization.
      System.GC.SuppressFinalize(this);
    }
  }
}

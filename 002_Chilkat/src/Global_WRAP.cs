/*
 * Declares one disposable type that holds a raw pointer, and four event-argument types that each
 * carry a progress percentage and an abort flag. Each event-argument object gets its percentage at
 * construction, and that value stays fixed. Its abort flag starts false and can be changed by
 * whoever receives the object. Every type exposes SuppressFinalization, which asks the garbage
 * collector to skip its finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace Chilkat {
  using System;
  using System.Runtime.InteropServices;
  
  public class FileSys : IDisposable {
    /// <summary>
    /// The pointer field is declared unsafe, so this class only compiles with unsafe code allowed.
    /// </summary>
    private unsafe ClsFileSys* m_fs;
	
    public virtual void Dispose() {
    }
    /// <summary>
    /// Only removes the object from finalization; it frees nothing by itself.
    /// </summary>
    public void SuppressFinalization() {
      System.GC.SuppressFinalize(this);
    }
  }
  public class FtpPercentDoneEventArgs : EventArgs {
    private int m_percentDone;
	
    private bool m_abort;
	
    /// <param name="pctDone">(No Description)</param>
    public FtpPercentDoneEventArgs(int pctDone) {
      m_percentDone = pctDone;
      // A new instance reports no abort until a receiver sets the flag.
      m_abort = false;
    }
    /// <summary>
    /// There is no setter and no range check, so a value such as 150 or -5 is kept exactly as
    /// passed.
    /// </summary>
    public int PercentDone {
      get {
        return m_percentDone;
      }
    }
    public bool Abort {
      // U1 marshals the bool as a single byte rather than the default four-byte BOOL when this
      // getter is reached from native code.
      [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      get {
        return m_abort;
      }
      // The setter takes the same one-byte layout, so a flag written from native code reads back
      // the same.
      [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      set {
        m_abort = value;
      }
    }
    public void SuppressFinalization() {
      System.GC.SuppressFinalize(this);
    }
  }
  /// <summary>
  /// Same shape as FtpPercentDoneEventArgs: a fixed percentage and an abort flag that starts false.
  /// </summary>
  public class MailPercentDoneEventArgs : EventArgs {
    private int m_percentDone;
	
    private bool m_abort;
	
    /// <param name="pctDone">(No Description)</param>
    public MailPercentDoneEventArgs(int pctDone) {
      m_percentDone = pctDone;
      m_abort = false;
    }
    public int PercentDone {
      get {
        return m_percentDone;
      }
    }
    public bool Abort {
      [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      get {
        return m_abort;
      }
      [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      set {
        m_abort = value;
      }
    }
    public void SuppressFinalization() {
      System.GC.SuppressFinalize(this);
    }
  }
  /// <summary>
  /// Same fixed-percentage, abort-flag pattern, used for unzip progress.
  /// </summary>
  public class UnzipPercentDoneEventArgs : EventArgs {
    private int m_percentDone;
	
    private bool m_abort;
	
    /// <param name="pctDone">(No Description)</param>
    public UnzipPercentDoneEventArgs(int pctDone) {
      m_percentDone = pctDone;
      m_abort = false;
    }
    public int PercentDone {
      get {
        return m_percentDone;
      }
    }
    public bool Abort {
      [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      get {
        return m_abort;
      }
      [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      set {
        m_abort = value;
      }
    }
    public void SuppressFinalization() {
      System.GC.SuppressFinalize(this);
    }
  }
  /// <summary>
  /// Same fixed-percentage, abort-flag pattern, used for zip-writing progress.
  /// </summary>
  public class WriteZipPercentDoneEventArgs : EventArgs {
    private int m_percentDone;
	
    private bool m_abort;
	
    /// <param name="pctDone">(No Description)</param>
    public WriteZipPercentDoneEventArgs(int pctDone) {
      m_percentDone = pctDone;
      m_abort = false;
    }
    public int PercentDone {
      get {
        return m_percentDone;
      }
    }
    public bool Abort {
      [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      get {
        return m_abort;
      }
      [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
      set {
        m_abort = value;
      }
    }
    public void SuppressFinalization() {
      System.GC.SuppressFinalize(this);
    }
  }
}

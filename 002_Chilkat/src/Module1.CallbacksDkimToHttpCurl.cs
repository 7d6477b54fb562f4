/*
 * Turns callbacks from native code into events on managed objects. Each handler gets a pointer c
 * and treats the address 20 bytes past it as a slot holding a GCHandle value stored as a 32-bit
 * int. It resolves that handle to the owning Dkim, Dns, Ftp2, Gzip or Http object, or, for
 * HttpCurl, calls adt and adu in those places, and then calls a Fire method with a new EventArgs.
 * Out-flags such as abort and skip are cleared to false before the event and set to true only when
 * the handler set Abort or Skip on its args. Free...Handle releases a slot's handle and zeroes it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;
using Chilkat;

internal partial class Module1 {

  /// <summary>
  /// Extern with MethodImplOptions.Unmanaged and no body, so a call goes straight to native code,
  /// and SuppressUnmanagedCodeSecurity drops the security stack walk on each call. The
  /// TaskCompleted handlers call it on the native task pointer before wrapping that pointer in a
  /// managed Task.
  /// </summary>
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  [SecurityCritical]
  internal static extern unsafe void AddRefNative(RefCountedObject* p0);

  /// <summary>
  /// Reads the first four bytes at c as a GCHandle value and returns the handle's Target cast to
  /// Crypt2. A null Target comes back as null, and a Target of another type makes the cast throw
  /// InvalidCastException.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Crypt2 GetCrypt2Object(aq* c) {
    // Only four bytes at c are read and widened to IntPtr. Every getter and Free method below
    // reads its slot the same way, so a change to the slot's width must be made in all of them
    // together.
    IntPtr ptr = new IntPtr(*(int*)c);
    // The explicit IntPtr-to-GCHandle conversion rebuilds the handle struct from the stored value;
    // it neither allocates a new handle nor pins anything.
    GCHandle handle = (GCHandle)ptr;
    Crypt2 obj = (Crypt2)handle.Target;
    return obj;
  }

  /// <summary>
  /// Polls the owning Dkim object for cancellation. With a null abort pointer it returns at once
  /// without firing, because there is nowhere to write the answer. Otherwise *abort is cleared
  /// first and ends true only if evt.Abort is true after FireAbortCheck returns.
  /// </summary>
  internal static unsafe void DkimAbortCheck(_DkimCallback* c, bool* abort) {
    if (abort != null) {
      *abort = false;
      // The handle slot lies 20 bytes past c. holder points there and is reinterpreted as au* so
      // the getters read the 32-bit handle value at that address.
      _DkimCallback* holder = (_DkimCallback*)((byte*)c + 20);
      // A null target skips the event entirely. The handle is resolved again for the receiver and
      // again for the sender argument, so each fired event resolves the same slot three times.
      if (GetDkimSender((au*)holder) != null) {
        AbortCheckEventArgs evt = new AbortCheckEventArgs();
        GetDkimReceiver((au*)holder).FireAbortCheck(GetDkimSender((au*)holder), evt);
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Unlike DkimAbortCheck, the event is built and fired even when abort is null; the pointer is
  /// used only to clear it beforehand and to report afterwards. For pctDone 40 with a handler that
  /// sets evt.Abort, *abort ends true; with a null abort the handler still sees 40, but its answer
  /// is dropped.
  /// </summary>
  internal static unsafe void DkimPercentDone(_DkimCallback* c, int pctDone, bool* abort) {
    if (abort != null) {
      *abort = false;
    }
    _DkimCallback* holder;
    // The args object is created before the sender check, so it is built even on calls that fire
    // nothing.
    PercentDoneEventArgs evt = new PercentDoneEventArgs(pctDone);
    holder = (_DkimCallback*)((byte*)c + 20);
    if (GetDkimSender((au*)holder) != null) {
      GetDkimReceiver((au*)holder).FirePercentDone(GetDkimSender((au*)holder), evt);
      if (abort != null) {
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// name and value pass unchanged to ProgressInfoEventArgs, which does any string conversion.
  /// Nothing flows back to the native caller from this event.
  /// </summary>
  internal static unsafe void DkimProgressInfo(_DkimCallback* c, sbyte* name, sbyte* value) {
    _DkimCallback* holder;
    ProgressInfoEventArgs evt = new ProgressInfoEventArgs(name, value);
    holder = (_DkimCallback*)((byte*)c + 20);
    if (GetDkimSender((au*)holder) != null) {
      GetDkimReceiver((au*)holder).FireProgressInfo(GetDkimSender((au*)holder), evt);
    }
  }

  /// <summary>
  /// The native text pointer goes as given into TextDataEventArgs, which is built before the sender
  /// check.
  /// </summary>
  internal static unsafe void DkimTextData(_DkimCallback* c, sbyte* data) {
    _DkimCallback* holder;
    TextDataEventArgs evt = new TextDataEventArgs(data);
    holder = (_DkimCallback*)((byte*)c + 20);
    if (GetDkimSender((au*)holder) != null) {
      GetDkimReceiver((au*)holder).FireTextData(GetDkimSender((au*)holder), evt);
    }
  }

  /// <summary>
  /// The data pointer and its byte count travel together into BinaryDataEventArgs. A length of 0
  /// still produces an event whenever a sender is found.
  /// </summary>
  internal static unsafe void DkimBinaryData(_DkimCallback* c, byte* data, uint length) {
    _DkimCallback* holder;
    BinaryDataEventArgs evt = new BinaryDataEventArgs(data, length);
    holder = (_DkimCallback*)((byte*)c + 20);
    if (GetDkimSender((au*)holder) != null) {
      GetDkimReceiver((au*)holder).FireBinaryData(GetDkimSender((au*)holder), evt);
    }
  }

  /// <summary>
  /// A null task pointer does nothing at all. Otherwise AddRefNative is called on the task before
  /// it is wrapped in a managed Task. Both steps run before the sender check, so they happen even
  /// when no event is fired.
  /// </summary>
  internal static unsafe void DkimTaskCompleted(_DkimCallback* c, ClsTask* pClsTask) {
    if (pClsTask != null) {
      AddRefNative((RefCountedObject*)pClsTask);
      _DkimCallback* holder;
      TaskCompletedEventArgs evt = new TaskCompletedEventArgs(new Task((void*)pClsTask));
      holder = (_DkimCallback*)((byte*)c + 20);
      if (GetDkimSender((au*)holder) != null) {
        GetDkimReceiver((au*)holder).FireTaskCompleted(GetDkimSender((au*)holder), evt);
      }
    }
  }

  /// <summary>
  /// Releases the GCHandle stored at c and writes 0 back into the slot. After this, the slot holds
  /// no live handle, and converting a zero value back to a GCHandle throws
  /// InvalidOperationException. The Dkim getters must therefore not be used on this slot again, and
  /// Free must run only once per handle.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeDkimHandle(au* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    handle.Free();
    *(int*)c = 0;
  }

  /// <summary>
  /// Resolves the slot at c to its Target and casts it to Dkim. A null Target returns null, which
  /// every Dkim handler treats as "fire nothing".
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Dkim GetDkimSender(au* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Dkim obj = (Dkim)handle.Target;
    return obj;
  }

  /// <summary>
  /// Reads the same slot and casts the same target as GetDkimSender, so the Fire method runs on the
  /// very object that is passed as its sender.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Dkim GetDkimReceiver(au* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Dkim obj = (Dkim)handle.Target;
    return obj;
  }

  /// <summary>
  /// Same protocol as DkimAbortCheck for a Dns owner. The slot 20 bytes past c is read through av*,
  /// and nothing fires when abort is null.
  /// </summary>
  internal static unsafe void DnsAbortCheck(_DnsCallback* c, bool* abort) {
    if (abort != null) {
      *abort = false;
      _DnsCallback* holder = (_DnsCallback*)((byte*)c + 20);
      if (GetDnsSender((av*)holder) != null) {
        AbortCheckEventArgs evt = new AbortCheckEventArgs();
        GetDnsReceiver((av*)holder).FireAbortCheck(GetDnsSender((av*)holder), evt);
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Fires even when abort is null and writes *abort only when the pointer is non-null: cleared
  /// first, then set true if evt.Abort is true.
  /// </summary>
  internal static unsafe void DnsPercentDone(_DnsCallback* c, int pctDone, bool* abort) {
    if (abort != null) {
      *abort = false;
    }
    _DnsCallback* holder;
    PercentDoneEventArgs evt = new PercentDoneEventArgs(pctDone);
    holder = (_DnsCallback*)((byte*)c + 20);
    if (GetDnsSender((av*)holder) != null) {
      GetDnsReceiver((av*)holder).FirePercentDone(GetDnsSender((av*)holder), evt);
      if (abort != null) {
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Passes name and value through unchanged; no result returns to the caller.
  /// </summary>
  internal static unsafe void DnsProgressInfo(_DnsCallback* c, sbyte* name, sbyte* value) {
    _DnsCallback* holder;
    ProgressInfoEventArgs evt = new ProgressInfoEventArgs(name, value);
    holder = (_DnsCallback*)((byte*)c + 20);
    if (GetDnsSender((av*)holder) != null) {
      GetDnsReceiver((av*)holder).FireProgressInfo(GetDnsSender((av*)holder), evt);
    }
  }

  internal static unsafe void DnsTextData(_DnsCallback* c, sbyte* data) {
    _DnsCallback* holder;
    TextDataEventArgs evt = new TextDataEventArgs(data);
    holder = (_DnsCallback*)((byte*)c + 20);
    if (GetDnsSender((av*)holder) != null) {
      GetDnsReceiver((av*)holder).FireTextData(GetDnsSender((av*)holder), evt);
    }
  }

  /// <summary>
  /// data and length go together into BinaryDataEventArgs; a zero length still fires when the Dns
  /// sender resolves.
  /// </summary>
  internal static unsafe void DnsBinaryData(_DnsCallback* c, byte* data, uint length) {
    _DnsCallback* holder;
    BinaryDataEventArgs evt = new BinaryDataEventArgs(data, length);
    holder = (_DnsCallback*)((byte*)c + 20);
    if (GetDnsSender((av*)holder) != null) {
      GetDnsReceiver((av*)holder).FireBinaryData(GetDnsSender((av*)holder), evt);
    }
  }

  /// <summary>
  /// AddRefNative runs on a non-null task before the Task wrapper is made and before the sender
  /// check, even if the Dns target turns out to be null.
  /// </summary>
  internal static unsafe void DnsTaskCompleted(_DnsCallback* c, ClsTask* pClsTask) {
    if (pClsTask != null) {
      AddRefNative((RefCountedObject*)pClsTask);
      _DnsCallback* holder;
      TaskCompletedEventArgs evt = new TaskCompletedEventArgs(new Task((void*)pClsTask));
      holder = (_DnsCallback*)((byte*)c + 20);
      if (GetDnsSender((av*)holder) != null) {
        GetDnsReceiver((av*)holder).FireTaskCompleted(GetDnsSender((av*)holder), evt);
      }
    }
  }

  /// <summary>
  /// Frees the Dns slot's handle and then stores 0, so the Dns getters must not be called on this
  /// slot afterwards.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeDnsHandle(av* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    handle.Free();
    *(int*)c = 0;
  }

  /// <summary>
  /// Returns the slot's Target as Dns, or null when the target is null.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Dns GetDnsSender(av* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Dns obj = (Dns)handle.Target;
    return obj;
  }

  /// <summary>
  /// Identical lookup to GetDnsSender, so receiver and sender are the same Dns object.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Dns GetDnsReceiver(av* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Dns obj = (Dns)handle.Target;
    return obj;
  }

  /// <summary>
  /// Ftp2 version of the abort poll. With a null abort it returns without firing; otherwise *abort
  /// starts false and follows evt.Abort.
  /// </summary>
  internal static unsafe void Ftp2AbortCheck(_Ftp2Callback* c, bool* abort) {
    if (abort != null) {
      *abort = false;
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        AbortCheckEventArgs evt = new AbortCheckEventArgs();
        GetFtp2Receiver((aw*)holder).FireAbortCheck(GetFtp2Sender((aw*)holder), evt);
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Forwards the two progress strings as raw pointers; ProgressInfoEventArgs handles them.
  /// </summary>
  internal static unsafe void Ftp2ProgressInfo(_Ftp2Callback* c, sbyte* name, sbyte* value) {
    _Ftp2Callback* holder;
    ProgressInfoEventArgs evt = new ProgressInfoEventArgs(name, value);
    holder = (_Ftp2Callback*)((byte*)c + 20);
    if (GetFtp2Sender((aw*)holder) != null) {
      GetFtp2Receiver((aw*)holder).FireProgressInfo(GetFtp2Sender((aw*)holder), evt);
    }
  }

  /// <summary>
  /// As with the other PercentDone handlers, the event fires even for a null abort pointer, and the
  /// answer is written back only when one is given.
  /// </summary>
  internal static unsafe void Ftp2PercentDone(_Ftp2Callback* c, int pctDone, bool* abort) {
    if (abort != null) {
      *abort = false;
    }
    _Ftp2Callback* holder;
    PercentDoneEventArgs evt = new PercentDoneEventArgs(pctDone);
    holder = (_Ftp2Callback*)((byte*)c + 20);
    if (GetFtp2Sender((aw*)holder) != null) {
      GetFtp2Receiver((aw*)holder).FirePercentDone(GetFtp2Sender((aw*)holder), evt);
      if (abort != null) {
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// The reference is added and the Task wrapper is built before the Ftp2 sender check; a null task
  /// pointer skips everything.
  /// </summary>
  internal static unsafe void Ftp2TaskCompleted(_Ftp2Callback* c, ClsTask* pClsTask) {
    if (pClsTask != null) {
      AddRefNative((RefCountedObject*)pClsTask);
      _Ftp2Callback* holder;
      TaskCompletedEventArgs evt = new TaskCompletedEventArgs(new Task((void*)pClsTask));
      holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        GetFtp2Receiver((aw*)holder).FireTaskCompleted(GetFtp2Sender((aw*)holder), evt);
      }
    }
  }

  /// <summary>
  /// A null path returns at once and leaves *skip untouched, so whatever the caller stored there
  /// stands. Given a path, *skip is cleared before the sender check, which means an unresolved
  /// sender still reports false. It turns true only if the handler set evt.Skip. A null skip
  /// pointer still lets the event fire, but the handler's choice is dropped.
  /// </summary>
  internal static unsafe void Ftp2BeginDownloadFile(_Ftp2Callback* c, sbyte* pathUtf8, bool* skip) {
    if (pathUtf8 != null) {
      if (skip != null) {
        *skip = false;
      }
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8);
        GetFtp2Receiver((aw*)holder).FireBeginDownloadFile(GetFtp2Sender((aw*)holder), evt);
        if (skip != null) {
          if (evt.Skip) {
            *skip = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Reports a finished download: the path and the 64-bit byte count go to the two-argument
  /// FtpTreeEventArgs constructor. There is no out-flag, so the handler cannot change what the
  /// caller does next.
  /// </summary>
  internal static unsafe void Ftp2EndDownloadFile(_Ftp2Callback* c, sbyte* pathUtf8, long numBytes) {
    if (pathUtf8 != null) {
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8, numBytes);
        GetFtp2Receiver((aw*)holder).FireEndDownloadFile(GetFtp2Sender((aw*)holder), evt);
      }
    }
  }

  /// <summary>
  /// Same skip protocol as Ftp2BeginDownloadFile, raised through FireVerifyDownloadDir for a
  /// directory path.
  /// </summary>
  internal static unsafe void Ftp2VerifyDownloadDir(_Ftp2Callback* c, sbyte* pathUtf8, bool* skip) {
    if (pathUtf8 != null) {
      if (skip != null) {
        *skip = false;
      }
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8);
        GetFtp2Receiver((aw*)holder).FireVerifyDownloadDir(GetFtp2Sender((aw*)holder), evt);
        if (skip != null) {
          if (evt.Skip) {
            *skip = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Upload-side counterpart of Ftp2BeginDownloadFile with the same null-path and skip rules.
  /// </summary>
  internal static unsafe void Ftp2BeginUploadFile(_Ftp2Callback* c, sbyte* pathUtf8, bool* skip) {
    if (pathUtf8 != null) {
      if (skip != null) {
        *skip = false;
      }
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8);
        GetFtp2Receiver((aw*)holder).FireBeginUploadFile(GetFtp2Sender((aw*)holder), evt);
        if (skip != null) {
          if (evt.Skip) {
            *skip = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Counterpart of Ftp2EndDownloadFile for uploads: it gets the path plus byte count and has no
  /// out-flag.
  /// </summary>
  internal static unsafe void Ftp2EndUploadFile(_Ftp2Callback* c, sbyte* pathUtf8, long numBytes) {
    if (pathUtf8 != null) {
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8, numBytes);
        GetFtp2Receiver((aw*)holder).FireEndUploadFile(GetFtp2Sender((aw*)holder), evt);
      }
    }
  }

  /// <summary>
  /// Skip protocol for a directory about to be used for upload, raised through FireVerifyUploadDir.
  /// </summary>
  internal static unsafe void Ftp2VerifyUploadDir(_Ftp2Callback* c, sbyte* pathUtf8, bool* skip) {
    if (pathUtf8 != null) {
      if (skip != null) {
        *skip = false;
      }
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8);
        GetFtp2Receiver((aw*)holder).FireVerifyUploadDir(GetFtp2Sender((aw*)holder), evt);
        if (skip != null) {
          if (evt.Skip) {
            *skip = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Skip protocol for a directory about to be deleted. Setting evt.Skip leaves *skip true after
  /// the call.
  /// </summary>
  internal static unsafe void Ftp2VerifyDeleteDir(_Ftp2Callback* c, sbyte* pathUtf8, bool* skip) {
    if (pathUtf8 != null) {
      if (skip != null) {
        *skip = false;
      }
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8);
        GetFtp2Receiver((aw*)holder).FireVerifyDeleteDir(GetFtp2Sender((aw*)holder), evt);
        if (skip != null) {
          if (evt.Skip) {
            *skip = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Skip protocol for a single file about to be deleted, raised through FireVerifyDeleteFile.
  /// </summary>
  internal static unsafe void Ftp2VerifyDeleteFile(_Ftp2Callback* c, sbyte* pathUtf8, bool* skip) {
    if (pathUtf8 != null) {
      if (skip != null) {
        *skip = false;
      }
      _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
      if (GetFtp2Sender((aw*)holder) != null) {
        FtpTreeEventArgs evt = new FtpTreeEventArgs(pathUtf8);
        GetFtp2Receiver((aw*)holder).FireVerifyDeleteFile(GetFtp2Sender((aw*)holder), evt);
        if (skip != null) {
          if (evt.Skip) {
            *skip = true;
          }
        }
      }
    }
  }

  /// <summary>
  /// Has no pointer arguments to check. The args are built only after the sender resolves, with
  /// byteCount as a signed 64-bit total and bytesPerSec as an unsigned 32-bit rate.
  /// </summary>
  internal static unsafe void Ftp2UploadRate(_Ftp2Callback* c, long byteCount, uint bytesPerSec) {
    _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
    if (GetFtp2Sender((aw*)holder) != null) {
      DataRateEventArgs evt = new DataRateEventArgs(byteCount, bytesPerSec);
      GetFtp2Receiver((aw*)holder).FireUploadRate(GetFtp2Sender((aw*)holder), evt);
    }
  }

  /// <summary>
  /// Download-side twin of Ftp2UploadRate, raised through FireDownloadRate.
  /// </summary>
  internal static unsafe void Ftp2DownloadRate(_Ftp2Callback* c, long byteCount, uint bytesPerSec) {
    _Ftp2Callback* holder = (_Ftp2Callback*)((byte*)c + 20);
    if (GetFtp2Sender((aw*)holder) != null) {
      DataRateEventArgs evt = new DataRateEventArgs(byteCount, bytesPerSec);
      GetFtp2Receiver((aw*)holder).FireDownloadRate(GetFtp2Sender((aw*)holder), evt);
    }
  }

  /// <summary>
  /// Frees the Ftp2 slot's handle and zeroes it; a second call, or a getter call afterwards, would
  /// convert a zero value.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeFtp2Handle(aw* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    handle.Free();
    *(int*)c = 0;
  }

  /// <summary>
  /// Returns the slot's Target cast to Ftp2, or null when there is no target.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Ftp2 GetFtp2Sender(aw* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Ftp2 obj = (Ftp2)handle.Target;
    return obj;
  }

  /// <summary>
  /// Same slot and same cast as GetFtp2Sender, so Fire runs on the sender object itself.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Ftp2 GetFtp2Receiver(aw* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Ftp2 obj = (Ftp2)handle.Target;
    return obj;
  }

  /// <summary>
  /// Gzip abort poll. The slot is read through az*, and a null abort pointer means no event.
  /// </summary>
  internal static unsafe void GzipAbortCheck(_GzipCallback* c, bool* abort) {
    if (abort != null) {
      *abort = false;
      _GzipCallback* holder = (_GzipCallback*)((byte*)c + 20);
      if (GetGzipSender((az*)holder) != null) {
        AbortCheckEventArgs evt = new AbortCheckEventArgs();
        GetGzipReceiver((az*)holder).FireAbortCheck(GetGzipSender((az*)holder), evt);
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Fires regardless of abort; *abort is cleared first and reflects evt.Abort only when the
  /// pointer is non-null.
  /// </summary>
  internal static unsafe void GzipPercentDone(_GzipCallback* c, int pctDone, bool* abort) {
    if (abort != null) {
      *abort = false;
    }
    _GzipCallback* holder;
    PercentDoneEventArgs evt = new PercentDoneEventArgs(pctDone);
    holder = (_GzipCallback*)((byte*)c + 20);
    if (GetGzipSender((az*)holder) != null) {
      GetGzipReceiver((az*)holder).FirePercentDone(GetGzipSender((az*)holder), evt);
      if (abort != null) {
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Name and value pointers pass straight to ProgressInfoEventArgs.
  /// </summary>
  internal static unsafe void GzipProgressInfo(_GzipCallback* c, sbyte* name, sbyte* value) {
    _GzipCallback* holder;
    ProgressInfoEventArgs evt = new ProgressInfoEventArgs(name, value);
    holder = (_GzipCallback*)((byte*)c + 20);
    if (GetGzipSender((az*)holder) != null) {
      GetGzipReceiver((az*)holder).FireProgressInfo(GetGzipSender((az*)holder), evt);
    }
  }

  internal static unsafe void GzipTextData(_GzipCallback* c, sbyte* data) {
    _GzipCallback* holder;
    TextDataEventArgs evt = new TextDataEventArgs(data);
    holder = (_GzipCallback*)((byte*)c + 20);
    if (GetGzipSender((az*)holder) != null) {
      GetGzipReceiver((az*)holder).FireTextData(GetGzipSender((az*)holder), evt);
    }
  }

  /// <summary>
  /// Builds BinaryDataEventArgs from pointer and length before checking for a Gzip sender.
  /// </summary>
  internal static unsafe void GzipBinaryData(_GzipCallback* c, byte* data, uint length) {
    _GzipCallback* holder;
    BinaryDataEventArgs evt = new BinaryDataEventArgs(data, length);
    holder = (_GzipCallback*)((byte*)c + 20);
    if (GetGzipSender((az*)holder) != null) {
      GetGzipReceiver((az*)holder).FireBinaryData(GetGzipSender((az*)holder), evt);
    }
  }

  /// <summary>
  /// AddRefNative and the Task wrapper both precede the Gzip sender check; a null task pointer does
  /// nothing.
  /// </summary>
  internal static unsafe void GzipTaskCompleted(_GzipCallback* c, ClsTask* pClsTask) {
    if (pClsTask != null) {
      AddRefNative((RefCountedObject*)pClsTask);
      _GzipCallback* holder;
      TaskCompletedEventArgs evt = new TaskCompletedEventArgs(new Task((void*)pClsTask));
      holder = (_GzipCallback*)((byte*)c + 20);
      if (GetGzipSender((az*)holder) != null) {
        GetGzipReceiver((az*)holder).FireTaskCompleted(GetGzipSender((az*)holder), evt);
      }
    }
  }

  /// <summary>
  /// Releases the Gzip handle and writes 0 into its slot.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeGzipHandle(az* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    handle.Free();
    *(int*)c = 0;
  }

  /// <summary>
  /// Casts the slot's Target to Gzip; a null target yields null and so no event.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Gzip GetGzipSender(az* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Gzip obj = (Gzip)handle.Target;
    return obj;
  }

  /// <summary>
  /// Same lookup as GetGzipSender.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Gzip GetGzipReceiver(az* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Gzip obj = (Gzip)handle.Target;
    return obj;
  }

  /// <summary>
  /// Http abort poll through bb*. It fires only when abort is non-null.
  /// </summary>
  internal static unsafe void HttpAbortCheck(_HttpCallback* c, bool* abort) {
    if (abort != null) {
      *abort = false;
      _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
      if (GetHttpSender((bb*)holder) != null) {
        AbortCheckEventArgs evt = new AbortCheckEventArgs();
        GetHttpReceiver((bb*)holder).FireAbortCheck(GetHttpSender((bb*)holder), evt);
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Fires even for a null abort; the reported answer follows evt.Abort.
  /// </summary>
  internal static unsafe void HttpPercentDone(_HttpCallback* c, int pctDone, bool* abort) {
    if (abort != null) {
      *abort = false;
    }
    _HttpCallback* holder;
    PercentDoneEventArgs evt = new PercentDoneEventArgs(pctDone);
    holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      GetHttpReceiver((bb*)holder).FirePercentDone(GetHttpSender((bb*)holder), evt);
      if (abort != null) {
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  internal static unsafe void HttpProgressInfo(_HttpCallback* c, sbyte* name, sbyte* value) {
    _HttpCallback* holder;
    ProgressInfoEventArgs evt = new ProgressInfoEventArgs(name, value);
    holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      GetHttpReceiver((bb*)holder).FireProgressInfo(GetHttpSender((bb*)holder), evt);
    }
  }

  /// <summary>
  /// For a non-null task, the reference is taken and the wrapper built before the Http sender is
  /// checked.
  /// </summary>
  internal static unsafe void HttpTaskCompleted(_HttpCallback* c, ClsTask* pClsTask) {
    if (pClsTask != null) {
      AddRefNative((RefCountedObject*)pClsTask);
      _HttpCallback* holder;
      TaskCompletedEventArgs evt = new TaskCompletedEventArgs(new Task((void*)pClsTask));
      holder = (_HttpCallback*)((byte*)c + 20);
      if (GetHttpSender((bb*)holder) != null) {
        GetHttpReceiver((bb*)holder).FireTaskCompleted(GetHttpSender((bb*)holder), evt);
      }
    }
  }

  /// <summary>
  /// *abort is cleared before the sender check, so an unresolved sender reports false. Both URL
  /// pointers pass as given into HttpRedirectEventArgs. If a handler sets evt.Abort, *abort ends
  /// true; with a null abort pointer the redirect event still fires, but the answer is lost.
  /// </summary>
  internal static unsafe void HttpRedirect(_HttpCallback* c, sbyte* originalUrl, sbyte* redirectUrl, bool* abort) {
    if (abort != null) {
      *abort = false;
    }
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      HttpRedirectEventArgs evt = new HttpRedirectEventArgs(originalUrl, redirectUrl);
      GetHttpReceiver((bb*)holder).FireHttpRedirect(GetHttpSender((bb*)holder), evt);
      if (abort != null) {
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Chunked, BeginReceive and BeginSend carry no data. Each fires with a plain EventArgs and
  /// returns nothing to the caller.
  /// </summary>
  internal static unsafe void HttpChunked(_HttpCallback* c) {
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      EventArgs evt = new EventArgs();
      GetHttpReceiver((bb*)holder).FireHttpChunked(GetHttpSender((bb*)holder), evt);
    }
  }

  internal static unsafe void HttpBeginReceive(_HttpCallback* c) {
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      EventArgs evt = new EventArgs();
      GetHttpReceiver((bb*)holder).FireHttpBeginReceive(GetHttpSender((bb*)holder), evt);
    }
  }

  internal static unsafe void HttpBeginSend(_HttpCallback* c) {
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      EventArgs evt = new EventArgs();
      GetHttpReceiver((bb*)holder).FireHttpBeginSend(GetHttpSender((bb*)holder), evt);
    }
  }

  /// <summary>
  /// MarshalAs U1 reads success as a single byte rather than the four-byte default for bool. The
  /// flag is handed to StatusEventArgs.
  /// </summary>
  internal static unsafe void HttpEndReceive(_HttpCallback* c, [MarshalAs(UnmanagedType.U1)] bool success) {
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      StatusEventArgs evt = new StatusEventArgs(success);
      GetHttpReceiver((bb*)holder).FireHttpEndReceive(GetHttpSender((bb*)holder), evt);
    }
  }

  /// <summary>
  /// Same one-byte success flag as HttpEndReceive, raised for the end of sending.
  /// </summary>
  internal static unsafe void HttpEndSend(_HttpCallback* c, [MarshalAs(UnmanagedType.U1)] bool success) {
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      StatusEventArgs evt = new StatusEventArgs(success);
      GetHttpReceiver((bb*)holder).FireHttpEndSend(GetHttpSender((bb*)holder), evt);
    }
  }

  /// <summary>
  /// Byte total and rate go into DataRateEventArgs only after the sender resolves.
  /// </summary>
  internal static unsafe void HttpReceiveRate(_HttpCallback* c, long byteCount, uint bytesPerSec) {
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      DataRateEventArgs evt = new DataRateEventArgs(byteCount, bytesPerSec);
      GetHttpReceiver((bb*)holder).FireReceiveRate(GetHttpSender((bb*)holder), evt);
    }
  }

  internal static unsafe void HttpSendRate(_HttpCallback* c, long byteCount, uint bytesPerSec) {
    _HttpCallback* holder = (_HttpCallback*)((byte*)c + 20);
    if (GetHttpSender((bb*)holder) != null) {
      DataRateEventArgs evt = new DataRateEventArgs(byteCount, bytesPerSec);
      GetHttpReceiver((bb*)holder).FireSendRate(GetHttpSender((bb*)holder), evt);
    }
  }

  /// <summary>
  /// Frees the Http slot's handle and zeroes it, after which the Http getters must not read that
  /// slot.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeHttpHandle(bb* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    handle.Free();
    *(int*)c = 0;
  }

  /// <summary>
  /// Returns the slot's Target as Http, or null.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Http GetHttpSender(bb* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Http obj = (Http)handle.Target;
    return obj;
  }

  /// <summary>
  /// Reads the same slot as GetHttpSender, so receiver and sender coincide.
  /// </summary>
  [SecuritySafeCritical]
  internal static unsafe Http GetHttpReceiver(bb* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    Http obj = (Http)handle.Target;
    return obj;
  }

  /// <summary>
  /// The HttpCurl handlers follow the same abort pattern with the slot cast to bg*. adt's result is
  /// null-checked and passed as the sender, and FireAbortCheck is called on adu's result.
  /// </summary>
  internal static unsafe void HttpCurlAbortCheck(_HttpCurlCallback* c, bool* abort) {
    if (abort != null) {
      *abort = false;
      _HttpCurlCallback* holder = (_HttpCurlCallback*)((byte*)c + 20);
      if (adt((bg*)holder) != null) {
        AbortCheckEventArgs evt = new AbortCheckEventArgs();
        adu((bg*)holder).FireAbortCheck(adt((bg*)holder), evt);
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Fires even when abort is null; the pointer is only cleared and then written from evt.Abort.
  /// </summary>
  internal static unsafe void HttpCurlPercentDone(_HttpCurlCallback* c, int pctDone, bool* abort) {
    if (abort != null) {
      *abort = false;
    }
    _HttpCurlCallback* holder;
    PercentDoneEventArgs evt = new PercentDoneEventArgs(pctDone);
    holder = (_HttpCurlCallback*)((byte*)c + 20);
    if (adt((bg*)holder) != null) {
      adu((bg*)holder).FirePercentDone(adt((bg*)holder), evt);
      if (abort != null) {
        if (evt.Abort) {
          *abort = true;
        }
      }
    }
  }

  /// <summary>
  /// Progress pointers pass through unchanged, with adt and adu in the sender and receiver places.
  /// </summary>
  internal static unsafe void HttpCurlProgressInfo(_HttpCurlCallback* c, sbyte* name, sbyte* value) {
    _HttpCurlCallback* holder;
    ProgressInfoEventArgs evt = new ProgressInfoEventArgs(name, value);
    holder = (_HttpCurlCallback*)((byte*)c + 20);
    if (adt((bg*)holder) != null) {
      adu((bg*)holder).FireProgressInfo(adt((bg*)holder), evt);
    }
  }

  /// <summary>
  /// Text pointer is wrapped before the adt check, as in the other families.
  /// </summary>
  internal static unsafe void HttpCurlTextData(_HttpCurlCallback* c, sbyte* data) {
    _HttpCurlCallback* holder;
    TextDataEventArgs evt = new TextDataEventArgs(data);
    holder = (_HttpCurlCallback*)((byte*)c + 20);
    if (adt((bg*)holder) != null) {
      adu((bg*)holder).FireTextData(adt((bg*)holder), evt);
    }
  }

  /// <summary>
  /// data and length go into BinaryDataEventArgs ahead of the adt check.
  /// </summary>
  internal static unsafe void HttpCurlBinaryData(_HttpCurlCallback* c, byte* data, uint length) {
    _HttpCurlCallback* holder;
    BinaryDataEventArgs evt = new BinaryDataEventArgs(data, length);
    holder = (_HttpCurlCallback*)((byte*)c + 20);
    if (adt((bg*)holder) != null) {
      adu((bg*)holder).FireBinaryData(adt((bg*)holder), evt);
    }
  }

  /// <summary>
  /// A non-null task gets AddRefNative and a Task wrapper before adt is consulted.
  /// </summary>
  internal static unsafe void HttpCurlTaskCompleted(_HttpCurlCallback* c, ClsTask* pClsTask) {
    if (pClsTask != null) {
      AddRefNative((RefCountedObject*)pClsTask);
      _HttpCurlCallback* holder;
      TaskCompletedEventArgs evt = new TaskCompletedEventArgs(new Task((void*)pClsTask));
      holder = (_HttpCurlCallback*)((byte*)c + 20);
      if (adt((bg*)holder) != null) {
        adu((bg*)holder).FireTaskCompleted(adt((bg*)holder), evt);
      }
    }
  }

  /// <summary>
  /// Same release-then-zero step for the HttpCurl slot: it reads four bytes at c, frees that
  /// handle, then stores 0.
  /// </summary>
  [SecurityCritical]
  [DebuggerStepThrough]
  internal static unsafe void FreeHttpCurlHandle(bg* c) {
    IntPtr ptr = new IntPtr(*(int*)c);
    GCHandle handle = (GCHandle)ptr;
    handle.Free();
    *(int*)c = 0;
  }
}

internal partial class Module1
{
    /// <summary>
    /// Native entry point with no managed body. Unmanaged marks the implementation as unmanaged
    /// code, and PreserveSig passes the return through without HRESULT translation.
    /// SuppressUnmanagedCodeSecurity skips the per-call stack walk for unmanaged-code permission.
    /// Every TaskCompleted handler below calls it on the native task pointer before wrapping that
    /// pointer in a Chilkat.Task.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged|System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    internal static extern unsafe void IncRefCount(RefCountedObject* p0);

    /// <summary>
    /// Releases the GCHandle whose value is stored in the first four bytes at c, then zeroes those
    /// bytes. After this call the slot refers to no managed object, and GetPrivateKeyRoot or
    /// DerefPrivateKeyRoot must not be called on it.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreePrivateKeyRoot(bu* c)
    {
        nint h;
        // Only 32 bits are read from the slot and widened to a native-size IntPtr. For a stored
        // value of 1234, the handle becomes IntPtr 1234.
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        // The explicit IntPtr-to-GCHandle conversion throws InvalidOperationException for a zero
        // value. So a slot already cleared by an earlier free fails here and never reaches Free.
        g = (System.Runtime.InteropServices.GCHandle)h;
        // Free releases the handle so the object is no longer held through it. The slot is zeroed
        // straight after, so a repeated free or lookup hits the zero check in the conversion
        // above. Without that, it would reuse a stale handle value that may since belong to
        // another allocation.
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Turns the handle stored at c back into the Chilkat.PrivateKey it refers to. Target is null
    /// when the handle currently refers to no object. A slot holding zero makes the conversion
    /// throw instead of returning null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.PrivateKey GetPrivateKeyRoot(bu* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        // The cast throws InvalidCastException if the handle's object is of another type, so the
        // slot must hold a handle to a PrivateKey.
        return (Chilkat.PrivateKey)g.Target;
    }

    /// <summary>
    /// Runs the same steps as GetPrivateKeyRoot, so for one slot both return the same object. In
    /// the handlers below, the Get result gives the null test and the sender, and the Deref result
    /// receives the Fire call.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.PrivateKey DerefPrivateKeyRoot(bu* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.PrivateKey)g.Target;
    }

    /// <summary>
    /// Relays the native abort poll to the Rest object's AbortCheck event and writes the answer
    /// back through abort. When abort is null, no event is raised at all. RestPercentDone differs:
    /// it still raises its event without an abort pointer.
    /// </summary>
    internal static unsafe void RestAbortCheck(Chilkat._RestCallback* c, bool* abort)
    {
        // The flag is cleared first, so if no Rest object is found, the native caller reads false
        // and carries on.
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._RestCallback* cb;
        // The handle slot lies 20 bytes past the start of the callback structure. For c at address
        // 0x1000, cb points at 0x1014, and GetRestRoot reads the four bytes there.
        cb = (Chilkat._RestCallback*)((nint)c+20);
        // This test catches a handle whose Target is null. The slot itself must still hold a
        // nonzero handle, because a zero value throws during the GCHandle conversion.
        if (GetRestRoot((bv*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        // Get and Deref decode the same slot into the same object, so the Rest object raises the
        // event with itself as the sender.
        DerefRestRoot((bv*)cb).FireAbortCheck(GetRestRoot((bv*)cb), args);
        // Abort is read after FireAbortCheck returns. True is stored as byte 1, which the native
        // side reads as a set bool.
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Forwards a progress value to the Rest object's PercentDone event. For pctDone 40 with a
    /// handler that sets Abort, *abort ends as 1. With a null abort pointer, the event still fires
    /// but the handler's Abort choice is dropped.
    /// </summary>
    internal static unsafe void RestPercentDone(Chilkat._RestCallback* c, int pctDone, bool* abort)
    {
        // Cleared before the lookup, so a missing Rest object, or a handler that leaves Abort
        // false, reports no abort.
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._RestCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        // The args are built before the root check, so they are created even when no receiver
        // exists. The AbortCheck handlers build theirs only after the check.
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._RestCallback*)((nint)c+20);
        if (GetRestRoot((bv*)cb)!=null)
        {
        DerefRestRoot((bv*)cb).FirePercentDone(GetRestRoot((bv*)cb), args);
        // A second null test is needed because the event is raised whether or not abort was
        // supplied; only the write-back needs the pointer.
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Passes a native name/value pair to the Rest object's ProgressInfo event. The raw sbyte
    /// pointers go to the ProgressInfoEventArgs constructor before the receiver is looked up, and
    /// nothing is written back to the caller.
    /// </summary>
    internal static unsafe void RestProgressInfo(Chilkat._RestCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._RestCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._RestCallback*)((nint)c+20);
        if (GetRestRoot((bv*)cb)!=null)
        {
        DerefRestRoot((bv*)cb).FireProgressInfo(GetRestRoot((bv*)cb), args);
        }
    }

    /// <summary>
    /// Hands a native text pointer to the Rest object's TextData event. There is no abort pointer,
    /// so handlers of this event cannot stop the operation through this call.
    /// </summary>
    internal static unsafe void RestTextData(Chilkat._RestCallback* c, sbyte* data)
    {
        Chilkat._RestCallback* cb;
        Chilkat.TextDataEventArgs args;
        args = new Chilkat.TextDataEventArgs(data);
        cb = (Chilkat._RestCallback*)((nint)c+20);
        if (GetRestRoot((bv*)cb)!=null)
        {
        DerefRestRoot((bv*)cb).FireTextData(GetRestRoot((bv*)cb), args);
        }
    }

    /// <summary>
    /// Wraps a native buffer and its unsigned 32-bit byte count for the BinaryData event. The
    /// pointer and length are passed on as given, a zero length included.
    /// </summary>
    internal static unsafe void RestBinaryData(Chilkat._RestCallback* c, byte* data, uint length)
    {
        Chilkat._RestCallback* cb;
        Chilkat.BinaryDataEventArgs args;
        args = new Chilkat.BinaryDataEventArgs(data, length);
        cb = (Chilkat._RestCallback*)((nint)c+20);
        if (GetRestRoot((bv*)cb)!=null)
        {
        DerefRestRoot((bv*)cb).FireBinaryData(GetRestRoot((bv*)cb), args);
        }
    }

    /// <summary>
    /// Delivers a finished native task to the Rest object's TaskCompleted event as a Chilkat.Task.
    /// A null task pointer skips everything, including the reference-count increase.
    /// </summary>
    internal static unsafe void RestTaskCompleted(Chilkat._RestCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        // The count is raised before the pointer is wrapped. This happens even when no Rest object
        // is found below, so the increase does not depend on the event being delivered.
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._RestCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        // A fresh Chilkat.Task is built around the raw pointer on each call, even for a pointer
        // seen before.
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._RestCallback*)((nint)c+20);
        if (GetRestRoot((bv*)cb)!=null)
        {
        DerefRestRoot((bv*)cb).FireTaskCompleted(GetRestRoot((bv*)cb), args);
        }
        }
    }

    /// <summary>
    /// Rest counterpart of FreePrivateKeyRoot: frees the handle stored at c and zeroes the slot.
    /// Any later GetRestRoot or DerefRestRoot on that slot then throws in the GCHandle conversion.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeRestRoot(bv* c)
    {
        nint h;
        // The handle value is copied into a local before the slot is zeroed, so Free still has it.
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Returns the Rest object for a slot; the Rest handlers use it for the null test and as the
    /// sender. The cast throws if the handle's object is not a Chilkat.Rest.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Rest GetRestRoot(bv* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Rest)g.Target;
    }

    /// <summary>
    /// Same decoding as GetRestRoot; in the handlers, its result is the object whose Fire method is
    /// called.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Rest DerefRestRoot(bv* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Rest)g.Target;
    }

    /// <summary>
    /// Same abort-poll relay as RestAbortCheck, aimed at a Chilkat.SCard decoded from the slot 20
    /// bytes into the callback structure. A null abort pointer suppresses the event entirely.
    /// </summary>
    internal static unsafe void SCardAbortCheck(Chilkat._SCardCallback* c, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._SCardCallback* cb;
        cb = (Chilkat._SCardCallback*)((nint)c+20);
        if (GetSCardRoot((bx*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        DerefSCardRoot((bx*)cb).FireAbortCheck(GetSCardRoot((bx*)cb), args);
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Zeroes abort first, then fires PercentDone whenever a SCard object is present. Abort is
    /// copied back only if the pointer was supplied.
    /// </summary>
    internal static unsafe void SCardPercentDone(Chilkat._SCardCallback* c, int pctDone, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._SCardCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._SCardCallback*)((nint)c+20);
        if (GetSCardRoot((bx*)cb)!=null)
        {
        DerefSCardRoot((bx*)cb).FirePercentDone(GetSCardRoot((bx*)cb), args);
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Name/value progress notice for SCard. The args are built from the raw pointers before the
    /// lookup, and nothing flows back to native code.
    /// </summary>
    internal static unsafe void SCardProgressInfo(Chilkat._SCardCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._SCardCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._SCardCallback*)((nint)c+20);
        if (GetSCardRoot((bx*)cb)!=null)
        {
        DerefSCardRoot((bx*)cb).FireProgressInfo(GetSCardRoot((bx*)cb), args);
        }
    }

    /// <summary>
    /// Text notice for SCard; with no abort pointer, nothing is reported back.
    /// </summary>
    internal static unsafe void SCardTextData(Chilkat._SCardCallback* c, sbyte* data)
    {
        Chilkat._SCardCallback* cb;
        Chilkat.TextDataEventArgs args;
        args = new Chilkat.TextDataEventArgs(data);
        cb = (Chilkat._SCardCallback*)((nint)c+20);
        if (GetSCardRoot((bx*)cb)!=null)
        {
        DerefSCardRoot((bx*)cb).FireTextData(GetSCardRoot((bx*)cb), args);
        }
    }

    /// <summary>
    /// Binary notice for SCard; the buffer pointer and its length go unchanged into
    /// BinaryDataEventArgs.
    /// </summary>
    internal static unsafe void SCardBinaryData(Chilkat._SCardCallback* c, byte* data, uint length)
    {
        Chilkat._SCardCallback* cb;
        Chilkat.BinaryDataEventArgs args;
        args = new Chilkat.BinaryDataEventArgs(data, length);
        cb = (Chilkat._SCardCallback*)((nint)c+20);
        if (GetSCardRoot((bx*)cb)!=null)
        {
        DerefSCardRoot((bx*)cb).FireBinaryData(GetSCardRoot((bx*)cb), args);
        }
    }

    /// <summary>
    /// As in RestTaskCompleted, the native task's count is raised before a receiver is known. A
    /// null task pointer returns without any call.
    /// </summary>
    internal static unsafe void SCardTaskCompleted(Chilkat._SCardCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._SCardCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._SCardCallback*)((nint)c+20);
        if (GetSCardRoot((bx*)cb)!=null)
        {
        DerefSCardRoot((bx*)cb).FireTaskCompleted(GetSCardRoot((bx*)cb), args);
        }
        }
    }

    /// <summary>
    /// Frees the SCard handle and zeroes the slot. A second free then fails in the GCHandle
    /// conversion instead of freeing a handle value that may have been reused.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeSCardRoot(bx* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Returns the SCard object held by the slot, or null if the handle refers to no object. A zero
    /// slot throws instead.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.SCard GetSCardRoot(bx* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.SCard)g.Target;
    }

    /// <summary>
    /// Decodes the same slot as GetSCardRoot; its result receives the Fire calls.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.SCard DerefSCardRoot(bx* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.SCard)g.Target;
    }

    /// <summary>
    /// Abort poll for Chilkat.SFtp, with the same contract as the other AbortCheck handlers. The
    /// flag is cleared to false, the event fires only when abort is non-null, and the flag is set
    /// to 1 only when a handler asks.
    /// </summary>
    internal static unsafe void SFtpAbortCheck(Chilkat._SFtpCallback* c, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._SFtpCallback* cb;
        cb = (Chilkat._SFtpCallback*)((nint)c+20);
        if (GetSFtpRoot((ca*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        DerefSFtpRoot((ca*)cb).FireAbortCheck(GetSFtpRoot((ca*)cb), args);
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// The SFtp percent-done relay keeps the same rules: the event fires whenever the SFtp object
    /// exists, and Abort is copied back only through a non-null pointer.
    /// </summary>
    internal static unsafe void SFtpPercentDone(Chilkat._SFtpCallback* c, int pctDone, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._SFtpCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._SFtpCallback*)((nint)c+20);
        if (GetSFtpRoot((ca*)cb)!=null)
        {
        DerefSFtpRoot((ca*)cb).FirePercentDone(GetSFtpRoot((ca*)cb), args);
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Name/value progress notice for SFtp; the args are created before the receiver check.
    /// </summary>
    internal static unsafe void SFtpProgressInfo(Chilkat._SFtpCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._SFtpCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._SFtpCallback*)((nint)c+20);
        if (GetSFtpRoot((ca*)cb)!=null)
        {
        DerefSFtpRoot((ca*)cb).FireProgressInfo(GetSFtpRoot((ca*)cb), args);
        }
    }

    /// <summary>
    /// Raises the native task's reference count, wraps it in a Chilkat.Task, and delivers it to the
    /// SFtp object if one is found. A null task pointer does nothing.
    /// </summary>
    internal static unsafe void SFtpTaskCompleted(Chilkat._SFtpCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._SFtpCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._SFtpCallback*)((nint)c+20);
        if (GetSFtpRoot((ca*)cb)!=null)
        {
        DerefSFtpRoot((ca*)cb).FireTaskCompleted(GetSFtpRoot((ca*)cb), args);
        }
        }
    }

    /// <summary>
    /// Reports upload progress as a running byte total and a rate. The args are built only after
    /// the SFtp object is found. There is no abort pointer, so handlers cannot cancel the transfer
    /// through this event.
    /// </summary>
    internal static unsafe void SFtpUploadRate(Chilkat._SFtpCallback* c, long byteCount, uint bytesPerSec)
    {
        Chilkat._SFtpCallback* cb;
        cb = (Chilkat._SFtpCallback*)((nint)c+20);
        if (GetSFtpRoot((ca*)cb)!=null)
        {
        Chilkat.DataRateEventArgs args;
        // byteCount is a signed 64-bit total, so counts past 4 GB fit; bytesPerSec is an unsigned
        // 32-bit rate.
        args = new Chilkat.DataRateEventArgs(byteCount, bytesPerSec);
        DerefSFtpRoot((ca*)cb).FireUploadRate(GetSFtpRoot((ca*)cb), args);
        }
    }

    /// <summary>
    /// Download-side twin of SFtpUploadRate: the same DataRateEventArgs shape is raised through
    /// FireDownloadRate instead.
    /// </summary>
    internal static unsafe void SFtpDownloadRate(Chilkat._SFtpCallback* c, long byteCount, uint bytesPerSec)
    {
        Chilkat._SFtpCallback* cb;
        cb = (Chilkat._SFtpCallback*)((nint)c+20);
        if (GetSFtpRoot((ca*)cb)!=null)
        {
        Chilkat.DataRateEventArgs args;
        args = new Chilkat.DataRateEventArgs(byteCount, bytesPerSec);
        DerefSFtpRoot((ca*)cb).FireDownloadRate(GetSFtpRoot((ca*)cb), args);
        }
    }

    /// <summary>
    /// Frees the SFtp handle and zeroes the slot; the SFtp handlers read that same slot at offset
    /// 20.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeSFtpRoot(ca* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Returns the SFtp object held by the slot. The cast throws if the handle refers to an object
    /// of another type.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.SFtp GetSFtpRoot(ca* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.SFtp)g.Target;
    }

    /// <summary>
    /// Same decoding as GetSFtpRoot; the handlers call FireUploadRate and the other Fire methods on
    /// this result.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.SFtp DerefSFtpRoot(ca* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.SFtp)g.Target;
    }

    /// <summary>
    /// Abort poll for Chilkat.Scp. A null abort pointer means no event, the flag starts false, and
    /// it becomes 1 only if a handler sets Abort.
    /// </summary>
    internal static unsafe void ScpAbortCheck(Chilkat._ScpCallback* c, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._ScpCallback* cb;
        cb = (Chilkat._ScpCallback*)((nint)c+20);
        if (GetScpRoot((cd*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        DerefScpRoot((cd*)cb).FireAbortCheck(GetScpRoot((cd*)cb), args);
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Scp percent-done relay. For pctDone 100 with no handler setting Abort, *abort stays 0 when
    /// supplied.
    /// </summary>
    internal static unsafe void ScpPercentDone(Chilkat._ScpCallback* c, int pctDone, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._ScpCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._ScpCallback*)((nint)c+20);
        if (GetScpRoot((cd*)cb)!=null)
        {
        DerefScpRoot((cd*)cb).FirePercentDone(GetScpRoot((cd*)cb), args);
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Name/value progress notice for Scp; nothing is returned to native code.
    /// </summary>
    internal static unsafe void ScpProgressInfo(Chilkat._ScpCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._ScpCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._ScpCallback*)((nint)c+20);
        if (GetScpRoot((cd*)cb)!=null)
        {
        DerefScpRoot((cd*)cb).FireProgressInfo(GetScpRoot((cd*)cb), args);
        }
    }

    /// <summary>
    /// Text notice for Scp, raised only when the slot yields a non-null object.
    /// </summary>
    internal static unsafe void ScpTextData(Chilkat._ScpCallback* c, sbyte* data)
    {
        Chilkat._ScpCallback* cb;
        Chilkat.TextDataEventArgs args;
        args = new Chilkat.TextDataEventArgs(data);
        cb = (Chilkat._ScpCallback*)((nint)c+20);
        if (GetScpRoot((cd*)cb)!=null)
        {
        DerefScpRoot((cd*)cb).FireTextData(GetScpRoot((cd*)cb), args);
        }
    }

    /// <summary>
    /// Binary notice for Scp; the native pointer and length go unchanged into the args.
    /// </summary>
    internal static unsafe void ScpBinaryData(Chilkat._ScpCallback* c, byte* data, uint length)
    {
        Chilkat._ScpCallback* cb;
        Chilkat.BinaryDataEventArgs args;
        args = new Chilkat.BinaryDataEventArgs(data, length);
        cb = (Chilkat._ScpCallback*)((nint)c+20);
        if (GetScpRoot((cd*)cb)!=null)
        {
        DerefScpRoot((cd*)cb).FireBinaryData(GetScpRoot((cd*)cb), args);
        }
    }

    /// <summary>
    /// Raises the native task's count even if no Scp object receives the event, then delivers a new
    /// Chilkat.Task wrapper.
    /// </summary>
    internal static unsafe void ScpTaskCompleted(Chilkat._ScpCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._ScpCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._ScpCallback*)((nint)c+20);
        if (GetScpRoot((cd*)cb)!=null)
        {
        DerefScpRoot((cd*)cb).FireTaskCompleted(GetScpRoot((cd*)cb), args);
        }
        }
    }

    /// <summary>
    /// Frees the Scp handle and zeroes the slot, so any later lookup on it throws instead of
    /// reading a stale handle.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeScpRoot(cd* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Returns the Scp object for the slot; used for the null test and as the event sender.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Scp GetScpRoot(cd* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Scp)g.Target;
    }

    /// <summary>
    /// Same decoding as GetScpRoot; its result is the event raiser.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Scp DerefScpRoot(cd* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Scp)g.Target;
    }

    /// <summary>
    /// Abort poll for Chilkat.Secrets, following the same clear-then-set rule on the native bool.
    /// </summary>
    internal static unsafe void SecretsAbortCheck(Chilkat._SecretsCallback* c, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._SecretsCallback* cb;
        cb = (Chilkat._SecretsCallback*)((nint)c+20);
        if (GetSecretsRoot((cf*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        DerefSecretsRoot((cf*)cb).FireAbortCheck(GetSecretsRoot((cf*)cb), args);
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Secrets percent-done relay: the event fires even without an abort pointer, but its Abort
    /// answer is then discarded.
    /// </summary>
    internal static unsafe void SecretsPercentDone(Chilkat._SecretsCallback* c, int pctDone, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._SecretsCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._SecretsCallback*)((nint)c+20);
        if (GetSecretsRoot((cf*)cb)!=null)
        {
        DerefSecretsRoot((cf*)cb).FirePercentDone(GetSecretsRoot((cf*)cb), args);
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Name/value progress notice for Secrets.
    /// </summary>
    internal static unsafe void SecretsProgressInfo(Chilkat._SecretsCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._SecretsCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._SecretsCallback*)((nint)c+20);
        if (GetSecretsRoot((cf*)cb)!=null)
        {
        DerefSecretsRoot((cf*)cb).FireProgressInfo(GetSecretsRoot((cf*)cb), args);
        }
    }

    /// <summary>
    /// Text notice for Secrets; the args are built before the receiver check.
    /// </summary>
    internal static unsafe void SecretsTextData(Chilkat._SecretsCallback* c, sbyte* data)
    {
        Chilkat._SecretsCallback* cb;
        Chilkat.TextDataEventArgs args;
        args = new Chilkat.TextDataEventArgs(data);
        cb = (Chilkat._SecretsCallback*)((nint)c+20);
        if (GetSecretsRoot((cf*)cb)!=null)
        {
        DerefSecretsRoot((cf*)cb).FireTextData(GetSecretsRoot((cf*)cb), args);
        }
    }

    /// <summary>
    /// Binary notice for Secrets; the buffer pointer and unsigned length are forwarded unchanged.
    /// </summary>
    internal static unsafe void SecretsBinaryData(Chilkat._SecretsCallback* c, byte* data, uint length)
    {
        Chilkat._SecretsCallback* cb;
        Chilkat.BinaryDataEventArgs args;
        args = new Chilkat.BinaryDataEventArgs(data, length);
        cb = (Chilkat._SecretsCallback*)((nint)c+20);
        if (GetSecretsRoot((cf*)cb)!=null)
        {
        DerefSecretsRoot((cf*)cb).FireBinaryData(GetSecretsRoot((cf*)cb), args);
        }
    }

    /// <summary>
    /// Completed-task delivery for Secrets. The count increase happens before, and independently
    /// of, the receiver check.
    /// </summary>
    internal static unsafe void SecretsTaskCompleted(Chilkat._SecretsCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._SecretsCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._SecretsCallback*)((nint)c+20);
        if (GetSecretsRoot((cf*)cb)!=null)
        {
        DerefSecretsRoot((cf*)cb).FireTaskCompleted(GetSecretsRoot((cf*)cb), args);
        }
        }
    }

    /// <summary>
    /// Frees the Secrets handle and clears the slot to zero.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeSecretsRoot(cf* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Returns the Secrets object for the slot; a zero slot throws in the conversion instead of
    /// returning null.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Secrets GetSecretsRoot(cf* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Secrets)g.Target;
    }

    /// <summary>
    /// Same decoding as GetSecretsRoot; it supplies the object whose Fire methods run.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Secrets DerefSecretsRoot(cf* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Secrets)g.Target;
    }

    /// <summary>
    /// Abort poll for Chilkat.Socket. The native bool is written only when the pointer is non-null,
    /// first as 0, then as 1 if a handler asks.
    /// </summary>
    internal static unsafe void SocketAbortCheck(Chilkat._SocketCallback* c, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._SocketCallback* cb;
        cb = (Chilkat._SocketCallback*)((nint)c+20);
        if (GetSocketRoot((cg*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        DerefSocketRoot((cg*)cb).FireAbortCheck(GetSocketRoot((cg*)cb), args);
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Socket percent-done relay, with the same write-back rule as the other PercentDone handlers.
    /// </summary>
    internal static unsafe void SocketPercentDone(Chilkat._SocketCallback* c, int pctDone, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._SocketCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._SocketCallback*)((nint)c+20);
        if (GetSocketRoot((cg*)cb)!=null)
        {
        DerefSocketRoot((cg*)cb).FirePercentDone(GetSocketRoot((cg*)cb), args);
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Name/value progress notice for Socket; nothing flows back.
    /// </summary>
    internal static unsafe void SocketProgressInfo(Chilkat._SocketCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._SocketCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._SocketCallback*)((nint)c+20);
        if (GetSocketRoot((cg*)cb)!=null)
        {
        DerefSocketRoot((cg*)cb).FireProgressInfo(GetSocketRoot((cg*)cb), args);
        }
    }

    /// <summary>
    /// Completed-task delivery for Socket. The native task gets its extra reference before the
    /// Socket object is looked up.
    /// </summary>
    internal static unsafe void SocketTaskCompleted(Chilkat._SocketCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._SocketCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._SocketCallback*)((nint)c+20);
        if (GetSocketRoot((cg*)cb)!=null)
        {
        DerefSocketRoot((cg*)cb).FireTaskCompleted(GetSocketRoot((cg*)cb), args);
        }
        }
    }

    /// <summary>
    /// Frees the Socket handle and zeroes the slot the Socket handlers read.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeSocketRoot(cg* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Returns the Socket object held by the slot. The cast fails if the handle refers to another
    /// type.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Socket GetSocketRoot(cg* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Socket)g.Target;
    }

    /// <summary>
    /// Same decoding as GetSocketRoot; its result raises the events.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Socket DerefSocketRoot(cg* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Socket)g.Target;
    }

    /// <summary>
    /// Abort poll for Chilkat.Spider; a null abort pointer means the event is never raised.
    /// </summary>
    internal static unsafe void SpiderAbortCheck(Chilkat._SpiderCallback* c, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._SpiderCallback* cb;
        cb = (Chilkat._SpiderCallback*)((nint)c+20);
        if (GetSpiderRoot((cj*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        DerefSpiderRoot((cj*)cb).FireAbortCheck(GetSpiderRoot((cj*)cb), args);
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Spider percent-done relay. Abort is zeroed first and set to 1 only through a non-null
    /// pointer.
    /// </summary>
    internal static unsafe void SpiderPercentDone(Chilkat._SpiderCallback* c, int pctDone, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._SpiderCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._SpiderCallback*)((nint)c+20);
        if (GetSpiderRoot((cj*)cb)!=null)
        {
        DerefSpiderRoot((cj*)cb).FirePercentDone(GetSpiderRoot((cj*)cb), args);
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Name/value progress notice for Spider.
    /// </summary>
    internal static unsafe void SpiderProgressInfo(Chilkat._SpiderCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._SpiderCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._SpiderCallback*)((nint)c+20);
        if (GetSpiderRoot((cj*)cb)!=null)
        {
        DerefSpiderRoot((cj*)cb).FireProgressInfo(GetSpiderRoot((cj*)cb), args);
        }
    }

    /// <summary>
    /// Text notice for Spider, passed through only when the slot yields an object.
    /// </summary>
    internal static unsafe void SpiderTextData(Chilkat._SpiderCallback* c, sbyte* data)
    {
        Chilkat._SpiderCallback* cb;
        Chilkat.TextDataEventArgs args;
        args = new Chilkat.TextDataEventArgs(data);
        cb = (Chilkat._SpiderCallback*)((nint)c+20);
        if (GetSpiderRoot((cj*)cb)!=null)
        {
        DerefSpiderRoot((cj*)cb).FireTextData(GetSpiderRoot((cj*)cb), args);
        }
    }

    /// <summary>
    /// Binary notice for Spider; the pointer and length are forwarded as given.
    /// </summary>
    internal static unsafe void SpiderBinaryData(Chilkat._SpiderCallback* c, byte* data, uint length)
    {
        Chilkat._SpiderCallback* cb;
        Chilkat.BinaryDataEventArgs args;
        args = new Chilkat.BinaryDataEventArgs(data, length);
        cb = (Chilkat._SpiderCallback*)((nint)c+20);
        if (GetSpiderRoot((cj*)cb)!=null)
        {
        DerefSpiderRoot((cj*)cb).FireBinaryData(GetSpiderRoot((cj*)cb), args);
        }
    }

    /// <summary>
    /// Completed-task delivery for Spider. A null task pointer skips both the count increase and
    /// the event.
    /// </summary>
    internal static unsafe void SpiderTaskCompleted(Chilkat._SpiderCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._SpiderCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._SpiderCallback*)((nint)c+20);
        if (GetSpiderRoot((cj*)cb)!=null)
        {
        DerefSpiderRoot((cj*)cb).FireTaskCompleted(GetSpiderRoot((cj*)cb), args);
        }
        }
    }

    /// <summary>
    /// Frees the Spider handle and zeroes the slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeSpiderRoot(cj* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }

    /// <summary>
    /// Returns the Spider object for the slot; it is used for the null test and as the sender.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Spider GetSpiderRoot(cj* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Spider)g.Target;
    }

    /// <summary>
    /// Same decoding as GetSpiderRoot; its result is the event raiser.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Chilkat.Spider DerefSpiderRoot(cj* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        return (Chilkat.Spider)g.Target;
    }

    /// <summary>
    /// Ssh abort poll. It passes a ck* at the same 20-byte offset to alq and alr. The result of alq
    /// is tested for null and used as the sender, and the result of alr receives FireAbortCheck.
    /// The abort flag follows the same clear-then-set rule as RestAbortCheck.
    /// </summary>
    internal static unsafe void SshAbortCheck(Chilkat._SshCallback* c, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        Chilkat._SshCallback* cb;
        cb = (Chilkat._SshCallback*)((nint)c+20);
        if (alq((ck*)cb)!=null)
        {
        Chilkat.AbortCheckEventArgs args;
        args = new Chilkat.AbortCheckEventArgs();
        alr((ck*)cb).FireAbortCheck(alq((ck*)cb), args);
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Ssh percent-done relay. The event fires when alq's result is non-null, and Abort is copied
    /// back only through a non-null pointer.
    /// </summary>
    internal static unsafe void SshPercentDone(Chilkat._SshCallback* c, int pctDone, bool* abort)
    {
        if (abort!=null)
        {
        *(sbyte*)abort = 0;
        }
        Chilkat._SshCallback* cb;
        Chilkat.PercentDoneEventArgs args;
        args = new Chilkat.PercentDoneEventArgs(pctDone);
        cb = (Chilkat._SshCallback*)((nint)c+20);
        if (alq((ck*)cb)!=null)
        {
        alr((ck*)cb).FirePercentDone(alq((ck*)cb), args);
        if (abort!=null)
        {
        if (args.Abort)
        {
        *(sbyte*)abort = 1;
        }
        }
        }
    }

    /// <summary>
    /// Name/value progress notice for Ssh, delivered through the object returned by alr.
    /// </summary>
    internal static unsafe void SshProgressInfo(Chilkat._SshCallback* c, sbyte* name, sbyte* value)
    {
        Chilkat._SshCallback* cb;
        Chilkat.ProgressInfoEventArgs args;
        args = new Chilkat.ProgressInfoEventArgs(name, value);
        cb = (Chilkat._SshCallback*)((nint)c+20);
        if (alq((ck*)cb)!=null)
        {
        alr((ck*)cb).FireProgressInfo(alq((ck*)cb), args);
        }
    }

    /// <summary>
    /// Text notice for Ssh, sent only when alq returns non-null.
    /// </summary>
    internal static unsafe void SshTextData(Chilkat._SshCallback* c, sbyte* data)
    {
        Chilkat._SshCallback* cb;
        Chilkat.TextDataEventArgs args;
        args = new Chilkat.TextDataEventArgs(data);
        cb = (Chilkat._SshCallback*)((nint)c+20);
        if (alq((ck*)cb)!=null)
        {
        alr((ck*)cb).FireTextData(alq((ck*)cb), args);
        }
    }

    /// <summary>
    /// Binary notice for Ssh; the pointer and unsigned length are forwarded unchanged.
    /// </summary>
    internal static unsafe void SshBinaryData(Chilkat._SshCallback* c, byte* data, uint length)
    {
        Chilkat._SshCallback* cb;
        Chilkat.BinaryDataEventArgs args;
        args = new Chilkat.BinaryDataEventArgs(data, length);
        cb = (Chilkat._SshCallback*)((nint)c+20);
        if (alq((ck*)cb)!=null)
        {
        alr((ck*)cb).FireBinaryData(alq((ck*)cb), args);
        }
    }

    /// <summary>
    /// Raises the native task's count before wrapping it, whether or not alq returns an object. A
    /// null task pointer does nothing.
    /// </summary>
    internal static unsafe void SshTaskCompleted(Chilkat._SshCallback* c, ClsTask* pClsTask)
    {
        if (pClsTask!=null)
        {
        IncRefCount((RefCountedObject*)pClsTask);
        Chilkat._SshCallback* cb;
        Chilkat.TaskCompletedEventArgs args;
        args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task((void*)pClsTask));
        cb = (Chilkat._SshCallback*)((nint)c+20);
        if (alq((ck*)cb)!=null)
        {
        alr((ck*)cb).FireTaskCompleted(alq((ck*)cb), args);
        }
        }
    }

    /// <summary>
    /// Frees the handle held in the Ssh slot and zeroes it, like the other Free methods. The Ssh
    /// handlers above pass a ck* taken from offset 20 of the callback structure.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeSshRoot(ck* c)
    {
        nint h;
        h = new System.IntPtr(*(int*)c);
        System.Runtime.InteropServices.GCHandle g;
        g = (System.Runtime.InteropServices.GCHandle)h;
        g.Free();
        *(int*)c = 0;
        return;
    }
}

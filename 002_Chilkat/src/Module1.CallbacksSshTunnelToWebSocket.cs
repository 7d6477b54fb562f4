/*
 * Routes native callback records to managed objects and back. For SshTunnel, Stream, Tar,
 * TrustedRoots, UnixCompress and Upload, the record at byte offset 20 from the callback pointer
 * begins with a 32-bit word holding a GCHandle to the managed object. The handlers turn that word
 * back into the object and raise one of its Fire* events with a new EventArgs. The WebSocket
 * handlers pass the same offset to aps and apt. Where the native side supplies an abort or skip
 * flag, it is cleared to 0 first and set to 1 only on request. A second group serves a
 * System.IO.Stream whose handle sits 40 bytes into a native stream record, with an end-of-stream
 * byte at offset 52.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Diagnostics;

using Chilkat;

    internal partial class Module1
    {

        /// <summary>
        /// Declared extern with an unmanaged implementation. Each *TaskCompleted handler below
        /// calls it on the native task pointer before wrapping that pointer in a managed Task.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
        [SuppressUnmanagedCodeSecurity]
        [SecurityCritical]
        internal static unsafe extern void IncRef(RefCountedObject * p0);

        /// <summary>
        /// Reads the first 32-bit word at c as a GCHandle value and returns its target cast to Ssh.
        /// A null target comes back as null. A target of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Ssh GetSsh(ck* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Ssh)gch.Target;
        }


        /// <summary>
        /// Same three steps as GetSsh, so both return the same object for the same c.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Ssh GetSshTarget(ck* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Ssh)gch.Target;
        }

        /// <summary>
        /// Asks the managed SshTunnel whether the native operation should stop. When abort is null
        /// nothing is read or written and no event fires. Otherwise the flag is set to 0 before any
        /// lookup, so it reads as 0 unless the handler sets e.Abort. That covers an empty handle, a
        /// handler that does nothing and a handler that leaves e.Abort false.
        /// </summary>
        internal static unsafe void SshTunnelAbortCheck(_SshTunnelCallback* c, Boolean* abort)
        {
            if (abort != null) {
                *(SByte *)abort = 0;
                // The handle word sits 20 bytes past c. The address is computed as a 32-bit
                // integer and reinterpreted as a cm pointer for GetSshTunnel and
                // GetSshTunnelTarget.
                _SshTunnelCallback *cb = (_SshTunnelCallback *)(((Int32)c) + 20);
                SshTunnel host = GetSshTunnel((cm *)cb);
                // A null target means there is no object to notify, so the event is skipped and
                // abort keeps the 0 written above.
                if (host != null) {
                    AbortCheckEventArgs e = new AbortCheckEventArgs();
                    // The handle is resolved separately for the object whose event fires and for
                    // the sender argument. Both lookups read the same word, so both yield the same
                    // SshTunnel.
                    GetSshTunnelTarget((cm *)cb).FireAbortCheck(GetSshTunnel((cm *)cb),e);
                    // Only a true e.Abort writes 1. The write goes through an SByte cast, so
                    // exactly one byte changes.
                    if (e.Abort)
                        *(SByte *)abort = 1;
                }
            }
        }   
    
        /// <summary>
        /// Reports pctDone to the SshTunnel. Unlike the abort check, the event fires even when
        /// abort is null; only the write-back is skipped. Example: with abort null and a handler
        /// that sets e.Abort, the handler runs but nothing is stored. With abort non-null the flag
        /// ends as 1.
        /// </summary>
        internal static unsafe void SshTunnelPercentDone(_SshTunnelCallback* c, Int32 pctDone, Boolean* abort)
        {
            if (abort != null)
                *(SByte *)abort = 0;

            _SshTunnelCallback  *cb;
            // The event args are built before the host check, so they are created even when no
            // event fires.
            PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
            cb = (_SshTunnelCallback *)(((Int32)c) + 20);
            // An empty handle skips the event, leaving abort at the 0 stored above when abort is
            // non-null.
            if (GetSshTunnel((cm *)cb) != null) {
                GetSshTunnelTarget((cm *)cb).FirePercentDone(GetSshTunnel((cm *)cb),e);
                if (abort != null && e.Abort)
                    *(SByte *)abort = 1;
            }
        }

        /// <summary>
        /// Forwards a name/value pair as raw SByte pointers; ProgressInfoEventArgs does any
        /// conversion. There is no out parameter, so nothing the handler changes in e is passed
        /// back.
        /// </summary>
        internal static unsafe void SshTunnelProgressInfo(_SshTunnelCallback* c, SByte* name, SByte* value)
        {
            _SshTunnelCallback  *cb;
            ProgressInfoEventArgs e = new ProgressInfoEventArgs(name,value);
            cb = (_SshTunnelCallback *)(((Int32)c) + 20);
            if (GetSshTunnel((cm *)cb) != null)
                GetSshTunnelTarget((cm *)cb).FireProgressInfo(GetSshTunnel((cm *)cb),e);
        }

        /// <summary>
        /// Passes the raw text pointer to TextDataEventArgs and fires TextData when the handle
        /// holds an SshTunnel.
        /// </summary>
        internal static unsafe void SshTunnelTextData(_SshTunnelCallback* c, SByte* data)
        {
            _SshTunnelCallback  *cb;
            TextDataEventArgs e = new TextDataEventArgs(data);
            cb = (_SshTunnelCallback *)(((Int32)c) + 20);
            if (GetSshTunnel((cm *)cb) != null)
                GetSshTunnelTarget((cm *)cb).FireTextData(GetSshTunnel((cm *)cb),e);
        }

        /// <summary>
        /// Hands the byte pointer and its length to BinaryDataEventArgs as is. A length of 0 is not
        /// filtered here.
        /// </summary>
        internal static unsafe void SshTunnelBinaryData(_SshTunnelCallback* c, Byte* data, UInt32 length)
        {
            _SshTunnelCallback  *cb;
            BinaryDataEventArgs e = new BinaryDataEventArgs(data,length);
            cb = (_SshTunnelCallback *)(((Int32)c) + 20);
            if (GetSshTunnel((cm *)cb) != null)
                GetSshTunnelTarget((cm *)cb).FireBinaryData(GetSshTunnel((cm *)cb),e);
        }

        /// <summary>
        /// Does nothing for a null task pointer. For a non-null one, IncRef and the Task wrapper
        /// both run before the handle lookup. So they happen even when the lookup yields null and
        /// no TaskCompleted event fires.
        /// </summary>
        internal static unsafe void SshTunnelTaskCompleted(_SshTunnelCallback* c, ClsTask* pClsTask)
        {
            if ( pClsTask != null ) {
                IncRef((RefCountedObject*)pClsTask);
                _SshTunnelCallback *cb;
                // The handler receives the Task built around the native pointer, not the pointer
                // itself.
                TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void*)pClsTask));
                cb = (_SshTunnelCallback *)(((Int32)c) + 20);
                if (GetSshTunnel((cm *)cb) != null)
                    GetSshTunnelTarget((cm *)cb).FireTaskCompleted(GetSshTunnel((cm *)cb),e);
            }
        }

        /// <summary>
        /// Frees the GCHandle stored in the first word at c and writes 0 over that word. This must
        /// follow the last callback or Get* call on the slot. Each of them converts the word back
        /// to a GCHandle, and that fails once the handle is freed or the word is 0.
        /// </summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeSshTunnelHandle(cm* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Returns the SshTunnel held by the slot's handle, or null when the handle's target is
        /// null. That null is what the SshTunnel callbacks test before firing.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe SshTunnel GetSshTunnel(cm* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (SshTunnel)gch.Target;
        }


        /// <summary>
        /// Identical to GetSshTunnel. The callbacks use this one for the object whose event fires
        /// and GetSshTunnel for the sender.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe SshTunnel GetSshTunnelTarget(cm* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (SshTunnel)gch.Target;
        }

        /// <summary>
        /// Stream version of the abort check: same offset 20, same clear-then-set treatment of
        /// abort, with the handle resolved as a Chilkat.Stream.
        /// </summary>
        internal static unsafe void StreamAbortCheck(_StreamCallback* c, Boolean* abort)
        {
            if (abort != null) {
                *(SByte *)abort = 0;
                _StreamCallback *cb = (_StreamCallback *)(((Int32)c) + 20);
                // Written as Chilkat.Stream because System.IO is also imported and also defines a
                // Stream type.
                Chilkat.Stream host = GetStream((cp *)cb);
                if (host != null) {
                    AbortCheckEventArgs e = new AbortCheckEventArgs();
                    GetStreamTarget((cp *)cb).FireAbortCheck(GetStream((cp *)cb),e);
                    if (e.Abort)
                        *(SByte *)abort = 1;
                }
            }
        }   
    
        /// <summary>
        /// Progress for a Chilkat.Stream. The event fires whether or not abort is null; 1 is stored
        /// only when abort is non-null and e.Abort is set.
        /// </summary>
        internal static unsafe void StreamPercentDone(_StreamCallback* c, Int32 pctDone, Boolean* abort)
        {
            if (abort != null)
                *(SByte *)abort = 0;

            _StreamCallback  *cb;
            PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
            cb = (_StreamCallback *)(((Int32)c) + 20);
            if (GetStream((cp *)cb) != null) {
                GetStreamTarget((cp *)cb).FirePercentDone(GetStream((cp *)cb),e);
                if (abort != null && e.Abort)
                    *(SByte *)abort = 1;
            }
        }

        /// <summary>
        /// Forwards name and value pointers to the Stream's ProgressInfo event; no result is read
        /// back.
        /// </summary>
        internal static unsafe void StreamProgressInfo(_StreamCallback* c, SByte* name, SByte* value)
        {
            _StreamCallback  *cb;
            ProgressInfoEventArgs e = new ProgressInfoEventArgs(name,value);
            cb = (_StreamCallback *)(((Int32)c) + 20);
            if (GetStream((cp *)cb) != null)
                GetStreamTarget((cp *)cb).FireProgressInfo(GetStream((cp *)cb),e);
        }

        /// <summary>
        /// Raises TextData on the Stream held at offset 20, skipping it when the handle has no
        /// target.
        /// </summary>
        internal static unsafe void StreamTextData(_StreamCallback* c, SByte* data)
        {
            _StreamCallback  *cb;
            TextDataEventArgs e = new TextDataEventArgs(data);
            cb = (_StreamCallback *)(((Int32)c) + 20);
            if (GetStream((cp *)cb) != null)
                GetStreamTarget((cp *)cb).FireTextData(GetStream((cp *)cb),e);
        }

        /// <summary>
        /// Raises BinaryData with the native pointer and length unchanged.
        /// </summary>
        internal static unsafe void StreamBinaryData(_StreamCallback* c, Byte* data, UInt32 length)
        {
            _StreamCallback  *cb;
            BinaryDataEventArgs e = new BinaryDataEventArgs(data,length);
            cb = (_StreamCallback *)(((Int32)c) + 20);
            if (GetStream((cp *)cb) != null)
                GetStreamTarget((cp *)cb).FireBinaryData(GetStream((cp *)cb),e);
        }

        /// <summary>
        /// Skipped entirely for a null task. Otherwise IncRef runs and a Task is built before the
        /// Stream lookup decides whether the event fires.
        /// </summary>
        internal static unsafe void StreamTaskCompleted(_StreamCallback* c, ClsTask* pClsTask)
        {
            if ( pClsTask != null ) {
                IncRef((RefCountedObject*)pClsTask);
                _StreamCallback *cb;
                TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void*)pClsTask));
                cb = (_StreamCallback *)(((Int32)c) + 20);
                if (GetStream((cp *)cb) != null)
                    GetStreamTarget((cp *)cb).FireTaskCompleted(GetStream((cp *)cb),e);
            }
        }

        /// <summary>
        /// Frees the Stream's GCHandle and zeroes its word. The Stream callbacks above must not run
        /// on this record afterwards.
        /// </summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeStreamHandle(cp* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Returns the handle's target as Chilkat.Stream, or null for an empty target.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Chilkat.Stream GetStream(cp* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Chilkat.Stream)gch.Target;
        }


        /// <summary>
        /// Same result as GetStream for the same c.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Chilkat.Stream GetStreamTarget(cp* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Chilkat.Stream)gch.Target;
        }
        /// <summary>
        /// Writes nbytes from the native buffer to the System.IO.Stream whose handle is 40 bytes
        /// into the record. The result is returned to the native side as a one-byte bool. A null
        /// buffer or nbytes of 0 returns true without looking up the stream.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe Boolean DnStreamWrite(_ckDnStream* c, Byte* buffer, UInt32 nbytes, UInt32 idleTimeoutMs_wf, _ckIoParams* ioParams, LogBase* log)
        {
            if (buffer != null && nbytes != 0) {
                Boolean retval = true;
                // Stream.Write takes a managed byte[], so the native bytes are first turned into
                // an array of the same length.
                Byte[] managedBuf = CkMarshal.UnmanagedToManaged(buffer, (Int32)nbytes);
                // Outcomes: a normal write returns true. EndOfStreamException sets the byte at
                // offset 52, which DnStreamEndOfStream reports, and still returns true.
                // IOException or any other exception, including a failed lookup, returns false
                // without setting that byte.
                try {
                    System.IO.Stream oStream = GetDnStream((cr *)(((Int32)c) + 40));
                    oStream.Write(managedBuf, 0, (Int32)nbytes);
                } catch (EndOfStreamException) { 
                    *(SByte *)(((Int32)c) + 52) = 1;
                } catch (IOException) {
                    retval = false;
                } catch (Exception) {
                    retval = false;
                }
                return retval;
            }

            // Nothing to write counts as success. Example: a valid buffer with nbytes 0 returns
            // true.
            return true;
        }

        /// <summary>
        /// Reports CanWrite of the stream at offset 40. There is no try/catch here, so an exception
        /// from the lookup or the property reaches the caller instead of becoming false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe Boolean DnStreamCanWrite(_ckDnStream* c)
        {
            return GetDnStream((cr *)(((Int32)c) + 40)).CanWrite;
        }

        /// <summary>
        /// Reports CanRead of the same stream, with the same lack of exception handling as
        /// DnStreamCanWrite.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe Boolean DnStreamCanRead(_ckDnStream* c)
        {
            System.IO.Stream oStream = GetDnStream((cr *)(((Int32)c) + 40));
            return oStream.CanRead;
        }

        /// <summary>
        /// Starts at -1 and keeps it if the lookup or Length throws. For example, a stream that
        /// cannot seek throws NotSupportedException from Length, so the native side gets -1 instead
        /// of an exception.
        /// </summary>
        internal static unsafe Int64 DnStreamLength(_ckDnStream* c)
        {
            Int64 n = -1;
            try {
                n = GetDnStream((cr*)(((System.Int32)c) + 40)).Length;
            }
	        catch (Exception) {
                n = -1;
            }
            return n;
        }

        /// <summary>
        /// True once DnStreamWrite has stored 1 at offset 52 after an EndOfStreamException. It
        /// reads the flag only and does not query the stream.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe Boolean DnStreamEndOfStream(_ckDnStream* c)
        {
            return *(byte *)(((System.Int32)c) + 52) != 0;
        }

        /// <summary>
        /// Returns true whatever c points to; no stream or record field is read.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe Boolean DnStreamDefaultTrue(_ckDnStream* c)
        {
            return true;
        }

        /// <summary>
        /// Frees the GCHandle in the first word at c and zeroes it. The Dn* methods look up the
        /// word 40 bytes into their record. Once that slot is freed, they can no longer reach the
        /// stream.
        /// </summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void FreeDnStreamHandle(cr* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Converts the word at c back to a GCHandle and returns its target as System.IO.Stream.
        /// The result is null when the target is null.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe System.IO.Stream GetDnStream(cr* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (System.IO.Stream)gch.Target;
        }

        /// <summary>
        /// Frees the byte-array handle in the first word at c and zeroes it. SetByteArray and
        /// GetByteArray need that word to still hold a live handle.
        /// </summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeByteArrayHandle(cs* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Repoints the existing handle at t instead of allocating a new one. The word at c stays
        /// the same, and c itself is returned.
        /// </summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe cs* SetByteArray(cs* c, Byte[] t)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Target = t;
            return c;
        }

        /// <summary>
        /// Returns the array the handle currently targets, for example the last one stored by
        /// SetByteArray. The cast throws if the target is not a Byte[].
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe byte[] GetByteArray(cs* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Byte[])gch.Target;
        }

        /// <summary>
        /// Tar version of the abort check, reading the handle 20 bytes past c and storing 1 only
        /// when e.Abort is set.
        /// </summary>
        internal static unsafe void TarAbortCheck(_TarCallback* c, Boolean* abort)
        {
            if (abort != null) {
                *(SByte *)abort = 0;
                _TarCallback *cb = (_TarCallback *)(((Int32)c) + 20);
                Tar host = GetTar((cw *)cb);
                if (host != null) {
                    AbortCheckEventArgs e = new AbortCheckEventArgs();
                    GetTarTarget((cw *)cb).FireAbortCheck(GetTar((cw *)cb),e);
                    if (e.Abort)
                        *(SByte *)abort = 1;
                }
            }
        }   
    
        /// <summary>
        /// Progress for a Tar. It fires regardless of abort, and the abort write-back needs both a
        /// non-null pointer and e.Abort.
        /// </summary>
        internal static unsafe void TarPercentDone(_TarCallback* c, Int32 pctDone, Boolean* abort)
        {
            if (abort != null)
                *(SByte *)abort = 0;

            _TarCallback  *cb;
            PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
            cb = (_TarCallback *)(((Int32)c) + 20);
            if (GetTar((cw *)cb) != null) {
                GetTarTarget((cw *)cb).FirePercentDone(GetTar((cw *)cb),e);
                if (abort != null && e.Abort)
                    *(SByte *)abort = 1;
            }
        }

        /// <summary>
        /// Forwards a name/value pair to the Tar's ProgressInfo event when the handle holds an
        /// object.
        /// </summary>
        internal static unsafe void TarProgressInfo(_TarCallback* c, SByte* name, SByte* value)
        {
            _TarCallback  *cb;
            ProgressInfoEventArgs e = new ProgressInfoEventArgs(name,value);
            cb = (_TarCallback *)(((Int32)c) + 20);
            if (GetTar((cw *)cb) != null)
                GetTarTarget((cw *)cb).FireProgressInfo(GetTar((cw *)cb),e);
        }

        /// <summary>
        /// Returns early on a null task. Otherwise IncRef and the Task wrapper run before the Tar
        /// lookup.
        /// </summary>
        internal static unsafe void TarTaskCompleted(_TarCallback* c, ClsTask* pClsTask)
        {
            if ( pClsTask != null ) {
                IncRef((RefCountedObject*)pClsTask);
                _TarCallback *cb;
                TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void*)pClsTask));
                cb = (_TarCallback *)(((Int32)c) + 20);
                if (GetTar((cw *)cb) != null)
                    GetTarTarget((cw *)cb).FireTaskCompleted(GetTar((cw *)cb),e);
            }
        }

        /// <summary>
        /// Offers each archive entry's name, size and directory flag to the managed Tar;
        /// isDirectory arrives as a one-byte bool. When skip is null nothing fires at all.
        /// Otherwise skip is cleared to 0 and set to 1 only if the handler sets e.Skip.
        /// </summary>
        internal static unsafe void TarNextTarFile(_TarCallback* c, SByte* fileName, Int64 fileSize, [MarshalAs(UnmanagedType.U1)] Boolean isDirectory, Boolean* skip)
        {
            if (skip != null) {
                *(SByte *)skip = 0;
                // Computes c + 20 inline at each use instead of keeping a cb local. It is the same
                // slot the other Tar handlers use.
                if (GetTar((cw *)(((Int32)c) + 20)) != null) {
                    NextTarFileEventArgs e = new NextTarFileEventArgs(fileName,fileSize,isDirectory);
                    GetTarTarget((cw *)(((Int32)c) + 20)).FireNextTarFile(GetTar((cw *)(((Int32)c) + 20)),e);
                    if (e.Skip)
                        *(SByte *)skip = 1;
                }
            }
        }

        /// <summary>
        /// Frees the Tar's GCHandle and zeroes the word. Tar callbacks on this record must have
        /// finished by then.
        /// </summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeTarHandle(cw* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Returns the Tar held by the handle, or null when the target is null.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Tar GetTar(cw* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Tar)gch.Target;
        }


        /// <summary>
        /// Same three steps as GetTar, so the event source and sender in the Tar handlers match.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Tar GetTarTarget(cw* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Tar)gch.Target;
        }

        /// <summary>
        /// TrustedRoots version of the abort check: flag cleared first, set to 1 only by a handler
        /// that sets e.Abort, untouched when abort is null.
        /// </summary>
        internal static unsafe void TrustedRootsAbortCheck(_TrustedRootsCallback* c, Boolean* abort)
        {
            if (abort != null) {
                *(SByte *)abort = 0;
                _TrustedRootsCallback *cb = (_TrustedRootsCallback *)(((Int32)c) + 20);
                TrustedRoots host = GetTrustedRoots((cx *)cb);
                if (host != null) {
                    AbortCheckEventArgs e = new AbortCheckEventArgs();
                    GetTrustedRootsTarget((cx *)cb).FireAbortCheck(GetTrustedRoots((cx *)cb),e);
                    if (e.Abort)
                        *(SByte *)abort = 1;
                }
            }
        }   
    
        /// <summary>
        /// Progress for TrustedRoots, fired even without an abort pointer. It writes 1 only when
        /// abort is non-null and e.Abort is set.
        /// </summary>
        internal static unsafe void TrustedRootsPercentDone(_TrustedRootsCallback* c, Int32 pctDone, Boolean* abort)
        {
            if (abort != null)
                *(SByte *)abort = 0;

            _TrustedRootsCallback  *cb;
            PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
            cb = (_TrustedRootsCallback *)(((Int32)c) + 20);
            if (GetTrustedRoots((cx *)cb) != null) {
                GetTrustedRootsTarget((cx *)cb).FirePercentDone(GetTrustedRoots((cx *)cb),e);
                if (abort != null && e.Abort)
                    *(SByte *)abort = 1;
            }
        }

        /// <summary>
        /// Forwards name and value to TrustedRoots' ProgressInfo event; nothing is returned.
        /// </summary>
        internal static unsafe void TrustedRootsProgressInfo(_TrustedRootsCallback* c, SByte* name, SByte* value)
        {
            _TrustedRootsCallback  *cb;
            ProgressInfoEventArgs e = new ProgressInfoEventArgs(name,value);
            cb = (_TrustedRootsCallback *)(((Int32)c) + 20);
            if (GetTrustedRoots((cx *)cb) != null)
                GetTrustedRootsTarget((cx *)cb).FireProgressInfo(GetTrustedRoots((cx *)cb),e);
        }

        /// <summary>
        /// Raises TextData on the TrustedRoots object, skipped for an empty handle.
        /// </summary>
        internal static unsafe void TrustedRootsTextData(_TrustedRootsCallback* c, SByte* data)
        {
            _TrustedRootsCallback  *cb;
            TextDataEventArgs e = new TextDataEventArgs(data);
            cb = (_TrustedRootsCallback *)(((Int32)c) + 20);
            if (GetTrustedRoots((cx *)cb) != null)
                GetTrustedRootsTarget((cx *)cb).FireTextData(GetTrustedRoots((cx *)cb),e);
        }

        /// <summary>
        /// Raises BinaryData with the unchanged pointer and length.
        /// </summary>
        internal static unsafe void TrustedRootsBinaryData(_TrustedRootsCallback* c, Byte* data, UInt32 length)
        {
            _TrustedRootsCallback  *cb;
            BinaryDataEventArgs e = new BinaryDataEventArgs(data,length);
            cb = (_TrustedRootsCallback *)(((Int32)c) + 20);
            if (GetTrustedRoots((cx *)cb) != null)
                GetTrustedRootsTarget((cx *)cb).FireBinaryData(GetTrustedRoots((cx *)cb),e);
        }

        /// <summary>
        /// For a non-null task, runs IncRef and builds the Task before checking whether a
        /// TrustedRoots object is present.
        /// </summary>
        internal static unsafe void TrustedRootsTaskCompleted(_TrustedRootsCallback* c, ClsTask* pClsTask)
        {
            if ( pClsTask != null ) {
                IncRef((RefCountedObject*)pClsTask);
                _TrustedRootsCallback *cb;
                TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void*)pClsTask));
                cb = (_TrustedRootsCallback *)(((Int32)c) + 20);
                if (GetTrustedRoots((cx *)cb) != null)
                    GetTrustedRootsTarget((cx *)cb).FireTaskCompleted(GetTrustedRoots((cx *)cb),e);
            }
        }

        /// <summary>
        /// Frees the TrustedRoots handle and zeroes its word. Later lookups through this slot would
        /// fail.
        /// </summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void FreeTrustedRootsHandle(cx* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Returns the TrustedRoots target, or null, which the callbacks test before firing.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe TrustedRoots GetTrustedRoots(cx* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (TrustedRoots)gch.Target;
        }


        /// <summary>
        /// Same result as GetTrustedRoots for the same c.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe TrustedRoots GetTrustedRootsTarget(cx* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (TrustedRoots)gch.Target;
        }

        /// <summary>
        /// UnixCompress version of the abort check, using the same offset and clear-then-set rule.
        /// </summary>
        internal static unsafe void UnixCompressAbortCheck(_UnixCompressCallback* c, Boolean* abort)
        {
            if (abort != null) {
                *(SByte *)abort = 0;
                _UnixCompressCallback *cb = (_UnixCompressCallback *)(((Int32)c) + 20);
                UnixCompress host = GetUnixCompress((cz *)cb);
                if (host != null) {
                    AbortCheckEventArgs e = new AbortCheckEventArgs();
                    GetUnixCompressTarget((cz *)cb).FireAbortCheck(GetUnixCompress((cz *)cb),e);
                    if (e.Abort)
                        *(SByte *)abort = 1;
                }
            }
        }   
    
        /// <summary>
        /// Progress for UnixCompress. It fires even when abort is null; the 1 is stored only when
        /// abort is non-null and e.Abort is set.
        /// </summary>
        internal static unsafe void UnixCompressPercentDone(_UnixCompressCallback* c, Int32 pctDone, Boolean* abort)
        {
            if (abort != null)
                *(SByte *)abort = 0;

            _UnixCompressCallback  *cb;
            PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
            cb = (_UnixCompressCallback *)(((Int32)c) + 20);
            if (GetUnixCompress((cz *)cb) != null) {
                GetUnixCompressTarget((cz *)cb).FirePercentDone(GetUnixCompress((cz *)cb),e);
                if (abort != null && e.Abort)
                    *(SByte *)abort = 1;
            }
        }

        /// <summary>
        /// Forwards a name/value pair to UnixCompress' ProgressInfo event.
        /// </summary>
        internal static unsafe void UnixCompressProgressInfo(_UnixCompressCallback* c, SByte* name, SByte* value)
        {
            _UnixCompressCallback  *cb;
            ProgressInfoEventArgs e = new ProgressInfoEventArgs(name,value);
            cb = (_UnixCompressCallback *)(((Int32)c) + 20);
            if (GetUnixCompress((cz *)cb) != null)
                GetUnixCompressTarget((cz *)cb).FireProgressInfo(GetUnixCompress((cz *)cb),e);
        }

        /// <summary>
        /// Raises TextData on UnixCompress when the handle has a target.
        /// </summary>
        internal static unsafe void UnixCompressTextData(_UnixCompressCallback* c, SByte* data)
        {
            _UnixCompressCallback  *cb;
            TextDataEventArgs e = new TextDataEventArgs(data);
            cb = (_UnixCompressCallback *)(((Int32)c) + 20);
            if (GetUnixCompress((cz *)cb) != null)
                GetUnixCompressTarget((cz *)cb).FireTextData(GetUnixCompress((cz *)cb),e);
        }

        /// <summary>
        /// Raises BinaryData with the pointer and length as received.
        /// </summary>
        internal static unsafe void UnixCompressBinaryData(_UnixCompressCallback* c, Byte* data, UInt32 length)
        {
            _UnixCompressCallback  *cb;
            BinaryDataEventArgs e = new BinaryDataEventArgs(data,length);
            cb = (_UnixCompressCallback *)(((Int32)c) + 20);
            if (GetUnixCompress((cz *)cb) != null)
                GetUnixCompressTarget((cz *)cb).FireBinaryData(GetUnixCompress((cz *)cb),e);
        }

        /// <summary>
        /// A non-null task gets IncRef and a Task wrapper before the UnixCompress lookup decides
        /// whether the event fires.
        /// </summary>
        internal static unsafe void UnixCompressTaskCompleted(_UnixCompressCallback* c, ClsTask* pClsTask)
        {
            if ( pClsTask != null ) {
                IncRef((RefCountedObject*)pClsTask);
                _UnixCompressCallback *cb;
                TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void*)pClsTask));
                cb = (_UnixCompressCallback *)(((Int32)c) + 20);
                if (GetUnixCompress((cz *)cb) != null)
                    GetUnixCompressTarget((cz *)cb).FireTaskCompleted(GetUnixCompress((cz *)cb),e);
            }
        }

        /// <summary>
        /// Frees the UnixCompress handle and zeroes the word the callbacks read.
        /// </summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void FreeUnixCompressHandle(cz* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Returns the UnixCompress target, or null when there is none.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe UnixCompress GetUnixCompress(cz* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (UnixCompress)gch.Target;
        }


        /// <summary>
        /// Same steps and result as GetUnixCompress.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe UnixCompress GetUnixCompressTarget(cz* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (UnixCompress)gch.Target;
        }

        /// <summary>
        /// Upload version of the abort check: nothing happens for a null abort pointer, the flag is
        /// cleared otherwise, and 1 is stored only on e.Abort.
        /// </summary>
        internal static unsafe void UploadAbortCheck(_UploadCallback* c, Boolean* abort)
        {
            if (abort != null) {
                *(SByte *)abort = 0;
                _UploadCallback *cb = (_UploadCallback *)(((Int32)c) + 20);
                Upload host = GetUpload((db *)cb);
                if (host != null) {
                    AbortCheckEventArgs e = new AbortCheckEventArgs();
                    GetUploadTarget((db *)cb).FireAbortCheck(GetUpload((db *)cb),e);
                    if (e.Abort)
                        *(SByte *)abort = 1;
                }
            }
        }   
    
        /// <summary>
        /// Progress for Upload, fired regardless of abort. It sets the flag only when abort is
        /// non-null and e.Abort is set.
        /// </summary>
        internal static unsafe void UploadPercentDone(_UploadCallback* c, Int32 pctDone, Boolean* abort)
        {
            if (abort != null)
                *(SByte *)abort = 0;

            _UploadCallback  *cb;
            PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
            cb = (_UploadCallback *)(((Int32)c) + 20);
            if (GetUpload((db *)cb) != null) {
                GetUploadTarget((db *)cb).FirePercentDone(GetUpload((db *)cb),e);
                if (abort != null && e.Abort)
                    *(SByte *)abort = 1;
            }
        }

        /// <summary>
        /// Forwards name and value to Upload's ProgressInfo event.
        /// </summary>
        internal static unsafe void UploadProgressInfo(_UploadCallback* c, SByte* name, SByte* value)
        {
            _UploadCallback  *cb;
            ProgressInfoEventArgs e = new ProgressInfoEventArgs(name,value);
            cb = (_UploadCallback *)(((Int32)c) + 20);
            if (GetUpload((db *)cb) != null)
                GetUploadTarget((db *)cb).FireProgressInfo(GetUpload((db *)cb),e);
        }

        /// <summary>
        /// Raises TextData on Upload when the handle has a target.
        /// </summary>
        internal static unsafe void UploadTextData(_UploadCallback* c, SByte* data)
        {
            _UploadCallback  *cb;
            TextDataEventArgs e = new TextDataEventArgs(data);
            cb = (_UploadCallback *)(((Int32)c) + 20);
            if (GetUpload((db *)cb) != null)
                GetUploadTarget((db *)cb).FireTextData(GetUpload((db *)cb),e);
        }

        /// <summary>
        /// Raises BinaryData on Upload with the native pointer and length.
        /// </summary>
        internal static unsafe void UploadBinaryData(_UploadCallback* c, Byte* data, UInt32 length)
        {
            _UploadCallback  *cb;
            BinaryDataEventArgs e = new BinaryDataEventArgs(data,length);
            cb = (_UploadCallback *)(((Int32)c) + 20);
            if (GetUpload((db *)cb) != null)
                GetUploadTarget((db *)cb).FireBinaryData(GetUpload((db *)cb),e);
        }

        /// <summary>
        /// A non-null task gets IncRef and a Task wrapper even if the Upload lookup then finds no
        /// target.
        /// </summary>
        internal static unsafe void UploadTaskCompleted(_UploadCallback* c, ClsTask* pClsTask)
        {
            if ( pClsTask != null ) {
                IncRef((RefCountedObject*)pClsTask);
                _UploadCallback *cb;
                TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void*)pClsTask));
                cb = (_UploadCallback *)(((Int32)c) + 20);
                if (GetUpload((db *)cb) != null)
                    GetUploadTarget((db *)cb).FireTaskCompleted(GetUpload((db *)cb),e);
            }
        }

        /// <summary>
        /// Frees the Upload handle and writes 0 over its word. Upload callbacks on this record must
        /// come first.
        /// </summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void FreeUploadHandle(db* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            gch.Free();
            *(Int32 *)c = 0;
        }

        /// <summary>
        /// Returns the Upload held by the handle, or null.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Upload GetUpload(db* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Upload)gch.Target;
        }


        /// <summary>
        /// Same result as GetUpload for the same c.
        /// </summary>
        [SecuritySafeCritical]
        internal static unsafe Upload GetUploadTarget(db* c)
        {
            IntPtr ReferencedHandle = new IntPtr(*(Int32 *)c);
            GCHandle gch = (GCHandle)ReferencedHandle;
            return (Upload)gch.Target;
        }

        /// <summary>
        /// Same clear-then-set abort handling as the other families. The pointer 20 bytes past c
        /// goes to aps for the null check and sender, and to apt for the object whose AbortCheck
        /// fires.
        /// </summary>
        internal static unsafe void WebSocketAbortCheck(_WebSocketCallback* c, Boolean* abort)
        {
            if (abort != null) {
                *(SByte *)abort = 0;
                _WebSocketCallback *cb = (_WebSocketCallback *)(((Int32)c) + 20);
                // A null result from aps skips the event and leaves abort at 0.
                WebSocket host = aps((dc *)cb);
                if (host != null) {
                    AbortCheckEventArgs e = new AbortCheckEventArgs();
                    apt((dc *)cb).FireAbortCheck(aps((dc *)cb),e);
                    if (e.Abort)
                        *(SByte *)abort = 1;
                }
            }
        }   
    
        /// <summary>
        /// WebSocket progress. It fires when aps returns non-null, whether or not abort is null,
        /// and stores 1 only for a non-null abort with e.Abort set.
        /// </summary>
        internal static unsafe void WebSocketPercentDone(_WebSocketCallback* c, Int32 pctDone, Boolean* abort)
        {
            if (abort != null)
                *(SByte *)abort = 0;

            _WebSocketCallback  *cb;
            PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
            cb = (_WebSocketCallback *)(((Int32)c) + 20);
            if (aps((dc *)cb) != null) {
                apt((dc *)cb).FirePercentDone(aps((dc *)cb),e);
                if (abort != null && e.Abort)
                    *(SByte *)abort = 1;
            }
        }

        /// <summary>
        /// Forwards name and value to the WebSocket ProgressInfo event when aps returns non-null.
        /// </summary>
        internal static unsafe void WebSocketProgressInfo(_WebSocketCallback* c, SByte* name, SByte* value)
        {
            _WebSocketCallback  *cb;
            ProgressInfoEventArgs e = new ProgressInfoEventArgs(name,value);
            cb = (_WebSocketCallback *)(((Int32)c) + 20);
            if (aps((dc *)cb) != null)
                apt((dc *)cb).FireProgressInfo(aps((dc *)cb),e);
        }

        /// <summary>
        /// Raises TextData through apt with aps's result as sender, skipped when aps returns null.
        /// </summary>
        internal static unsafe void WebSocketTextData(_WebSocketCallback* c, SByte* data)
        {
            _WebSocketCallback  *cb;
            TextDataEventArgs e = new TextDataEventArgs(data);
            cb = (_WebSocketCallback *)(((Int32)c) + 20);
            if (aps((dc *)cb) != null)
                apt((dc *)cb).FireTextData(aps((dc *)cb),e);
        }

        /// <summary>
        /// Raises BinaryData with the unchanged pointer and length, guarded by the same aps null
        /// check.
        /// </summary>
        internal static unsafe void WebSocketBinaryData(_WebSocketCallback* c, Byte* data, UInt32 length)
        {
            _WebSocketCallback  *cb;
            BinaryDataEventArgs e = new BinaryDataEventArgs(data,length);
            cb = (_WebSocketCallback *)(((Int32)c) + 20);
            if (aps((dc *)cb) != null)
                apt((dc *)cb).FireBinaryData(aps((dc *)cb),e);
        }

        /// <summary>
        /// For a non-null task, IncRef and the Task wrapper run before aps is checked. So both
        /// happen even when aps returns null and no event fires.
        /// </summary>
        internal static unsafe void WebSocketTaskCompleted(_WebSocketCallback* c, ClsTask* pClsTask)
        {
            if ( pClsTask != null ) {
                IncRef((RefCountedObject*)pClsTask);
                _WebSocketCallback *cb;
                TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void*)pClsTask));
                cb = (_WebSocketCallback *)(((Int32)c) + 20);
                if (aps((dc *)cb) != null)
                    apt((dc *)cb).FireTaskCompleted(aps((dc *)cb),e);
            }
        }
    }

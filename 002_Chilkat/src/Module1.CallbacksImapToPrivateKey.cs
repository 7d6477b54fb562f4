/*
 * Forwards native progress callbacks for several Chilkat objects to their managed events. Each
 * handler is given a native callback pointer and moves 20 bytes past it to a slot. It reads the
 * first 32 bits there as a GCHandle value and recovers the managed owner from that handle. It then
 * calls the owner's Fire method with newly built event args. Handlers that carry an abort flag
 * clear it first and set it only when an event handler asks to stop. The Free*Handle methods
 * release the handle and zero the slot, so they must run after the last callback that reads that
 * slot.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Chilkat;
internal partial class Module1 
{
	/// <summary>
	/// Declared with no body and marked Unmanaged, so calls go straight to native code. The
	/// TaskCompleted handlers pass it the native task pointer before that pointer is wrapped in a
	/// managed Task.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity, SecurityCritical]
	internal static extern unsafe void AddRefObject(RefCountedObject *p0);
	[SecuritySafeCritical]
	internal static unsafe HttpCurl GetHttpCurl(bg *c)
	{
		// Only 32 bits are read at c, and that value is widened to an IntPtr and turned back into
		// the GCHandle.
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		// A handle whose target is not an HttpCurl fails this cast with InvalidCastException. A
		// null Target comes back as null.
		return (HttpCurl)gCHandle.Target;
	}
	/// <summary>
	/// Same body as GetHttpCurl, so both return the same object for the same slot. Every Get/Deref
	/// pair below follows this pattern.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe HttpCurl DerefHttpCurl(bg *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (HttpCurl)gCHandle.Target;
	}
#pragma warning disable 0162
#pragma warning disable 0219
	/// <summary>
	/// Asks the managed Imap object whether the native operation should stop. A null abort pointer
	/// skips everything, including the event, because there would be nowhere to write the answer.
	/// </summary>
	internal static unsafe  void ImapAbortCheck(_ImapCallback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			// Every handler in this file finds its slot at the same 20-byte offset from c. A
			// change to the native layout has to be made in all of them.
			_ImapCallback *root = (_ImapCallback *)((byte *)c + 20);
			// A null Target skips the event. GetImap is then called again to get the sender, and
			// both calls read the same handle.
			if (GetImap((bh *)root) != null)
			{
				Imap imap = GetImap((bh *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				// The object from DerefImap raises the event and the one from GetImap is passed as
				// sender. Both are the same Imap.
				DerefImap((bh *)root).FireAbortCheck(imap, abortCheckEventArgs);
				// For example, when a handler sets Abort to true, 1 is written and the native side
				// sees true. Otherwise the 0 written above remains.
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// Unlike the abort check, this event fires even when abort is null. The flag is only cleared
	/// and set when a pointer was supplied.
	/// </summary>
	internal static unsafe  void ImapPercentDone(_ImapCallback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_ImapCallback *root = (_ImapCallback *)((byte *)c + 20);
		// The args are built before the owner lookup, so they are created even when no Imap is
		// found. pctDone is passed into them unchanged.
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (GetImap((bh *)root) != null)
		{
			Imap imap = GetImap((bh *)root);
			DerefImap((bh *)root).FirePercentDone(imap, e);
			// The pointer is tested again because this branch can be reached with a null abort
			// pointer.
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// Forwards a name/value pair of native strings to the ProgressInfo event. Nothing is returned
	/// to the native side.
	/// </summary>
	internal static unsafe void ImapProgressInfo(_ImapCallback *c, sbyte *name, sbyte *value)
	{
		_ImapCallback *root = (_ImapCallback *)((byte *)c + 20);
		// The raw sbyte pointers go into ProgressInfoEventArgs as they are, with no null check
		// here.
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (GetImap((bh *)root) != null)
		{
			Imap imap = GetImap((bh *)root);
			DerefImap((bh *)root).FireProgressInfo(imap, e);
		}
	}
	/// <summary>
	/// Forwards one native text pointer to the TextData event. As with progress info, there is no
	/// abort flag to report back.
	/// </summary>
	internal static unsafe void ImapTextData(_ImapCallback *c, sbyte *data)
	{
		_ImapCallback *root = (_ImapCallback *)((byte *)c + 20);
		TextDataEventArgs e = new TextDataEventArgs(data);
		if (GetImap((bh *)root) != null)
		{
			Imap imap = GetImap((bh *)root);
			DerefImap((bh *)root).FireTextData(imap, e);
		}
	}
	/// <summary>
	/// The byte count comes with the pointer and both are handed to BinaryDataEventArgs unchanged,
	/// including a length of 0.
	/// </summary>
	internal static unsafe  void ImapBinaryData(_ImapCallback *c, byte *data, uint length)
	{
		_ImapCallback *root = (_ImapCallback *)((byte *)c + 20);
		BinaryDataEventArgs e = new BinaryDataEventArgs(data, length);
		if (GetImap((bh *)root) != null)
		{
			Imap imap = GetImap((bh *)root);
			DerefImap((bh *)root).FireBinaryData(imap, e);
		}
	}
	/// <summary>
	/// A null task pointer makes the whole callback a no-op: no reference is added and no event
	/// fires.
	/// </summary>
	internal static unsafe void ImapTaskCompleted(_ImapCallback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			// The reference is added before the owner lookup. It is therefore taken even when
			// GetImap finds no Imap and no event fires.
			AddRefObject((RefCountedObject *)pClsTask);
			_ImapCallback *root = (_ImapCallback *)((byte *)c + 20);
			// A new Task wrapper is created around the native pointer for every completion
			// callback.
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (GetImap((bh *)root) != null)
			{
				Imap imap = GetImap((bh *)root);
				DerefImap((bh *)root).FireTaskCompleted(imap, e);
			}
		}
	}
#pragma warning restore 0219
	/// <summary>
	/// Releases the GCHandle stored at c and writes 0 back. Converting a zero value to a GCHandle
	/// throws InvalidOperationException, so any later Get, Deref or Free on this slot throws. This
	/// call must come after the last Imap callback.
	/// </summary>
	[DebuggerStepThrough, SecurityCritical]
	internal static unsafe void FreeImapHandle(bh *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		// The slot is zeroed right after the free. A repeated call then fails at the cast instead
		// of freeing the same handle value twice.
		gCHandle.Free();
		*(int *)c = 0;
	}
	/// <summary>
	/// Returns null only when the handle's Target is null. The Imap handlers rely on that null to
	/// skip raising their event.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Imap GetImap(bh *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Imap)gCHandle.Target;
	}
	/// <summary>
	/// Identical to GetImap. The handlers call it only after GetImap has returned a non-null
	/// object.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Imap DerefImap(bh *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Imap)gCHandle.Target;
	}
	/// <summary>
	/// Js handlers repeat the Imap scheme with the slot read as bj and the owner cast to Js. Here
	/// too, a null abort pointer skips the event.
	/// </summary>
	internal static unsafe  void JsAbortCheck(_JsCallback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			// Same 20-byte step from c as the Imap handlers.
			_JsCallback *root = (_JsCallback *)((byte *)c + 20);
			if (GetJs((bj *)root) != null)
			{
				Js js = GetJs((bj *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				DerefJs((bj *)root).FireAbortCheck(js, abortCheckEventArgs);
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// The percent value reaches the Js PercentDone event even when the native side passes no abort
	/// pointer.
	/// </summary>
	internal static unsafe  void JsPercentDone(_JsCallback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_JsCallback *root = (_JsCallback *)((byte *)c + 20);
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (GetJs((bj *)root) != null)
		{
			Js js = GetJs((bj *)root);
			DerefJs((bj *)root).FirePercentDone(js, e);
			// The flag is written only when a pointer exists and the handler asked to stop.
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// Native name and value pointers are wrapped and raised on the Js object. A missing owner
	/// drops them silently.
	/// </summary>
	internal static unsafe void JsProgressInfo(_JsCallback *c, sbyte *name, sbyte *value)
	{
		_JsCallback *root = (_JsCallback *)((byte *)c + 20);
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (GetJs((bj *)root) != null)
		{
			Js js = GetJs((bj *)root);
			DerefJs((bj *)root).FireProgressInfo(js, e);
		}
	}
	/// <summary>
	/// The text pointer is wrapped before the lookup, so the args exist even when no Js is
	/// registered.
	/// </summary>
	internal static unsafe void JsTextData(_JsCallback *c, sbyte *data)
	{
		_JsCallback *root = (_JsCallback *)((byte *)c + 20);
		TextDataEventArgs e = new TextDataEventArgs(data);
		if (GetJs((bj *)root) != null)
		{
			Js js = GetJs((bj *)root);
			DerefJs((bj *)root).FireTextData(js, e);
		}
	}
	/// <summary>
	/// The data pointer and length are forwarded as one pair and are never checked here.
	/// </summary>
	internal static unsafe  void JsBinaryData(_JsCallback *c, byte *data, uint length)
	{
		_JsCallback *root = (_JsCallback *)((byte *)c + 20);
		BinaryDataEventArgs e = new BinaryDataEventArgs(data, length);
		if (GetJs((bj *)root) != null)
		{
			Js js = GetJs((bj *)root);
			DerefJs((bj *)root).FireBinaryData(js, e);
		}
	}
	/// <summary>
	/// Js completion follows the same order: null check, add a reference, wrap in a Task, look up
	/// the owner, fire.
	/// </summary>
	internal static unsafe void JsTaskCompleted(_JsCallback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			AddRefObject((RefCountedObject *)pClsTask);
			_JsCallback *root = (_JsCallback *)((byte *)c + 20);
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (GetJs((bj *)root) != null)
			{
				Js js = GetJs((bj *)root);
				DerefJs((bj *)root).FireTaskCompleted(js, e);
			}
		}
	}
	/// <summary>
	/// Same rule as FreeImapHandle: once the slot is zeroed, any Js callback that reaches GetJs
	/// throws on the zero handle value.
	/// </summary>
	[DebuggerStepThrough, SecurityCritical]
	internal static unsafe void FreeJsHandle(bj *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(int *)c = 0;
	}
	/// <summary>
	/// A handle that targets something other than a Js fails this cast with InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Js GetJs(bj *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Js)gCHandle.Target;
	}
	/// <summary>
	/// Same body as GetJs. It supplies the object that raises the event.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Js DerefJs(bj *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Js)gCHandle.Target;
	}
	/// <summary>
	/// MailMan handlers read their slot as bk and cast the owner to MailMan. The lookup and firing
	/// order are the same as for Imap.
	/// </summary>
	internal static unsafe  void MailManProgressInfo(_MailManCallback *c, sbyte *name, sbyte *value)
	{
		_MailManCallback *root = (_MailManCallback *)((byte *)c + 20);
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (GetMailMan((bk *)root) != null)
		{
			MailMan mailMan = GetMailMan((bk *)root);
			DerefMailMan((bk *)root).FireProgressInfo(mailMan, e);
		}
	}
	/// <summary>
	/// Clears the flag when one is given, raises PercentDone on the MailMan, and copies the
	/// handler's Abort back as 1.
	/// </summary>
	internal static unsafe void MailManPercentDone(_MailManCallback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_MailManCallback *root = (_MailManCallback *)((byte *)c + 20);
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (GetMailMan((bk *)root) != null)
		{
			MailMan mailMan = GetMailMan((bk *)root);
			DerefMailMan((bk *)root).FirePercentDone(mailMan, e);
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// The MailMan abort check fires nothing when abort is null, matching the other abort checks.
	/// </summary>
	internal static unsafe void MailManAbortCheck(_MailManCallback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			_MailManCallback *root = (_MailManCallback *)((byte *)c + 20);
			if (GetMailMan((bk *)root) != null)
			{
				MailMan mailMan = GetMailMan((bk *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				DerefMailMan((bk *)root).FireAbortCheck(mailMan, abortCheckEventArgs);
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// The native task gets its extra reference before the MailMan lookup, as in the other
	/// completion handlers.
	/// </summary>
	internal static unsafe void MailManTaskCompleted(_MailManCallback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			AddRefObject((RefCountedObject *)pClsTask);
			_MailManCallback *root = (_MailManCallback *)((byte *)c + 20);
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (GetMailMan((bk *)root) != null)
			{
				MailMan mailMan = GetMailMan((bk *)root);
				DerefMailMan((bk *)root).FireTaskCompleted(mailMan, e);
			}
		}
	}
	/// <summary>
	/// Builds event args from seven native values describing one received message and raises
	/// EmailReceived.
	/// </summary>
	internal static unsafe void MailManEmailReceived(_MailManCallback *c, sbyte *subject, sbyte *fromAddr, sbyte *fromName, sbyte *returnPath, sbyte *date, sbyte *uidl, int sizeInBytes)
	{
		_MailManCallback *root = (_MailManCallback *)((byte *)c + 20);
		EmailEventArgs emailEventArgs;
		// Unlike the other handlers, the args are created only after the owner is found. The seven
		// values are wrapped only when a MailMan exists.
		if (GetMailMan((bk *)root) != null)
		{
			// sizeInBytes is passed through as given. The string pointers are handed on without
			// conversion here.
			emailEventArgs = new EmailEventArgs(subject, fromAddr, fromName, returnPath, date, uidl, sizeInBytes);
			MailMan mailMan = GetMailMan((bk *)root);
			DerefMailMan((bk *)root).FireEmailReceived(mailMan, emailEventArgs);
		}
	}
	/// <summary>
	/// Frees the MailMan handle and zeroes the bk slot. No MailMan callback may arrive after this.
	/// </summary>
	[SecurityCritical, DebuggerStepThrough]
	internal static unsafe void FreeMailManHandle(bk *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(int *)c = 0;
	}
	/// <summary>
	/// Returns the MailMan behind the slot, or null when the handle's Target is null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe MailMan GetMailMan(bk *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (MailMan)gCHandle.Target;
	}
	/// <summary>
	/// Same body as GetMailMan. The handlers call it to raise the event.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe MailMan DerefMailMan(bk *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (MailMan)gCHandle.Target;
	}
	/// <summary>
	/// Mcp handlers read their slot as bo. A null abort pointer skips the abort check entirely.
	/// </summary>
	internal static unsafe  void McpAbortCheck(_McpCallback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			_McpCallback *root = (_McpCallback *)((byte *)c + 20);
			if (GetMcp((bo *)root) != null)
			{
				Mcp mcp = GetMcp((bo *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				DerefMcp((bo *)root).FireAbortCheck(mcp, abortCheckEventArgs);
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// For example, pctDone 40 with a handler that sets Abort writes 1. With no Mcp found, the flag
	/// stays 0.
	/// </summary>
	internal static unsafe void McpPercentDone(_McpCallback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_McpCallback *root = (_McpCallback *)((byte *)c + 20);
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (GetMcp((bo *)root) != null)
		{
			Mcp mcp = GetMcp((bo *)root);
			DerefMcp((bo *)root).FirePercentDone(mcp, e);
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// Wraps the native name and value and raises ProgressInfo on the Mcp, if one is found.
	/// </summary>
	internal static unsafe void McpProgressInfo(_McpCallback *c, sbyte *name, sbyte *value)
	{
		_McpCallback *root = (_McpCallback *)((byte *)c + 20);
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (GetMcp((bo *)root) != null)
		{
			Mcp mcp = GetMcp((bo *)root);
			DerefMcp((bo *)root).FireProgressInfo(mcp, e);
		}
	}
	/// <summary>
	/// TextData args are built first and discarded when the slot has no Mcp.
	/// </summary>
	internal static unsafe  void McpTextData(_McpCallback *c, sbyte *data)
	{
		_McpCallback *root = (_McpCallback *)((byte *)c + 20);
		TextDataEventArgs e = new TextDataEventArgs(data);
		if (GetMcp((bo *)root) != null)
		{
			Mcp mcp = GetMcp((bo *)root);
			DerefMcp((bo *)root).FireTextData(mcp, e);
		}
	}
	/// <summary>
	/// Forwards the buffer pointer and its length to the Mcp's BinaryData event.
	/// </summary>
	internal static unsafe void McpBinaryData(_McpCallback *c, byte *data, uint length)
	{
		_McpCallback *root = (_McpCallback *)((byte *)c + 20);
		BinaryDataEventArgs e = new BinaryDataEventArgs(data, length);
		if (GetMcp((bo *)root) != null)
		{
			Mcp mcp = GetMcp((bo *)root);
			DerefMcp((bo *)root).FireBinaryData(mcp, e);
		}
	}
	/// <summary>
	/// A null task pointer returns at once. Otherwise the reference is added even when no Mcp is
	/// found.
	/// </summary>
	internal static unsafe void McpTaskCompleted(_McpCallback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			AddRefObject((RefCountedObject *)pClsTask);
			_McpCallback *root = (_McpCallback *)((byte *)c + 20);
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (GetMcp((bo *)root) != null)
			{
				Mcp mcp = GetMcp((bo *)root);
				DerefMcp((bo *)root).FireTaskCompleted(mcp, e);
			}
		}
	}
	/// <summary>
	/// Frees the Mcp handle and writes 0 to the bo slot, which makes any later lookup on that slot
	/// throw.
	/// </summary>
	[DebuggerStepThrough, SecurityCritical]
	internal static unsafe void FreeMcpHandle(bo *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(int *)c = 0;
	}
	/// <summary>
	/// A handle targeting another type fails this cast to Mcp.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Mcp GetMcp(bo *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Mcp)gCHandle.Target;
	}
	/// <summary>
	/// Same body as GetMcp.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Mcp DerefMcp(bo *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Mcp)gCHandle.Target;
	}
	/// <summary>
	/// Mht handlers read their slot as bq. As with every abort check here, the flag is zeroed
	/// before the owner lookup.
	/// </summary>
	internal static unsafe  void MhtAbortCheck(_MhtCallback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			_MhtCallback *root = (_MhtCallback *)((byte *)c + 20);
			if (GetMht((bq *)root) != null)
			{
				Mht mht = GetMht((bq *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				DerefMht((bq *)root).FireAbortCheck(mht, abortCheckEventArgs);
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// The Mht percent path fires with or without an abort pointer and writes back only through a
	/// non-null one.
	/// </summary>
	internal static unsafe void MhtPercentDone(_MhtCallback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_MhtCallback *root = (_MhtCallback *)((byte *)c + 20);
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (GetMht((bq *)root) != null)
		{
			Mht mht = GetMht((bq *)root);
			DerefMht((bq *)root).FirePercentDone(mht, e);
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// Raises ProgressInfo on the Mht with the raw name and value pointers.
	/// </summary>
	internal static unsafe void MhtProgressInfo(_MhtCallback *c, sbyte *name, sbyte *value)
	{
		_MhtCallback *root = (_MhtCallback *)((byte *)c + 20);
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (GetMht((bq *)root) != null)
		{
			Mht mht = GetMht((bq *)root);
			DerefMht((bq *)root).FireProgressInfo(mht, e);
		}
	}
	/// <summary>
	/// Raises TextData on the Mht, or drops the text when no owner is found.
	/// </summary>
	internal static unsafe void MhtTextData(_MhtCallback *c, sbyte *data)
	{
		_MhtCallback *root = (_MhtCallback *)((byte *)c + 20);
		TextDataEventArgs e = new TextDataEventArgs(data);
		if (GetMht((bq *)root) != null)
		{
			Mht mht = GetMht((bq *)root);
			DerefMht((bq *)root).FireTextData(mht, e);
		}
	}
	/// <summary>
	/// Forwards the binary buffer and byte count to the Mht unchanged.
	/// </summary>
	internal static unsafe  void MhtBinaryData(_MhtCallback *c, byte *data, uint length)
	{
		_MhtCallback *root = (_MhtCallback *)((byte *)c + 20);
		BinaryDataEventArgs e = new BinaryDataEventArgs(data, length);
		if (GetMht((bq *)root) != null)
		{
			Mht mht = GetMht((bq *)root);
			DerefMht((bq *)root).FireBinaryData(mht, e);
		}
	}
	/// <summary>
	/// Adds a reference to the native task and raises TaskCompleted with a new Task wrapper, when
	/// an Mht is found.
	/// </summary>
	internal static unsafe void MhtTaskCompleted(_MhtCallback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			AddRefObject((RefCountedObject *)pClsTask);
			_MhtCallback *root = (_MhtCallback *)((byte *)c + 20);
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (GetMht((bq *)root) != null)
			{
				Mht mht = GetMht((bq *)root);
				DerefMht((bq *)root).FireTaskCompleted(mht, e);
			}
		}
	}
	/// <summary>
	/// Frees the Mht handle and zeroes the bq slot. It must follow the last Mht callback.
	/// </summary>
	[SecurityCritical, DebuggerStepThrough]
	internal static unsafe void FreeMhtHandle(bq *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(int *)c = 0;
	}
	/// <summary>
	/// Returns the Mht, or null when the handle's Target is null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Mht GetMht(bq *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Mht)gCHandle.Target;
	}
	/// <summary>
	/// Same body as GetMht.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Mht DerefMht(bq *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Mht)gCHandle.Target;
	}
	/// <summary>
	/// OAuth2 handlers read their slot as br. The sender local is named oAuth but holds the same
	/// OAuth2 that DerefOAuth2 returns.
	/// </summary>
	internal static unsafe  void OAuth2AbortCheck(_OAuth2Callback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			_OAuth2Callback *root = (_OAuth2Callback *)((byte *)c + 20);
			if (GetOAuth2((br *)root) != null)
			{
				OAuth2 oAuth = GetOAuth2((br *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				DerefOAuth2((br *)root).FireAbortCheck(oAuth, abortCheckEventArgs);
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// The OAuth2 percent path has the same rules: the flag is cleared when present and set only on
	/// a handler's Abort.
	/// </summary>
	internal static unsafe void OAuth2PercentDone(_OAuth2Callback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_OAuth2Callback *root = (_OAuth2Callback *)((byte *)c + 20);
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (GetOAuth2((br *)root) != null)
		{
			OAuth2 oAuth = GetOAuth2((br *)root);
			DerefOAuth2((br *)root).FirePercentDone(oAuth, e);
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// Raises ProgressInfo on the OAuth2 object with the native pointers as they came.
	/// </summary>
	internal static unsafe void OAuth2ProgressInfo(_OAuth2Callback *c, sbyte *name, sbyte *value)
	{
		_OAuth2Callback *root = (_OAuth2Callback *)((byte *)c + 20);
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (GetOAuth2((br *)root) != null)
		{
			OAuth2 oAuth = GetOAuth2((br *)root);
			DerefOAuth2((br *)root).FireProgressInfo(oAuth, e);
		}
	}
	/// <summary>
	/// Raises TextData on the OAuth2 object, when one is found.
	/// </summary>
	internal static unsafe  void OAuth2TextData(_OAuth2Callback *c, sbyte *data)
	{
		_OAuth2Callback *root = (_OAuth2Callback *)((byte *)c + 20);
		TextDataEventArgs e = new TextDataEventArgs(data);
		if (GetOAuth2((br *)root) != null)
		{
			OAuth2 oAuth = GetOAuth2((br *)root);
			DerefOAuth2((br *)root).FireTextData(oAuth, e);
		}
	}
	/// <summary>
	/// Raises BinaryData on the OAuth2 object with the pointer and length unchanged.
	/// </summary>
	internal static unsafe void OAuth2BinaryData(_OAuth2Callback *c, byte *data, uint length)
	{
		_OAuth2Callback *root = (_OAuth2Callback *)((byte *)c + 20);
		BinaryDataEventArgs e = new BinaryDataEventArgs(data, length);
		if (GetOAuth2((br *)root) != null)
		{
			OAuth2 oAuth = GetOAuth2((br *)root);
			DerefOAuth2((br *)root).FireBinaryData(oAuth, e);
		}
	}
	/// <summary>
	/// OAuth2 completion takes the task reference before the lookup, like the other completion
	/// handlers.
	/// </summary>
	internal static unsafe void OAuth2TaskCompleted(_OAuth2Callback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			AddRefObject((RefCountedObject *)pClsTask);
			_OAuth2Callback *root = (_OAuth2Callback *)((byte *)c + 20);
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (GetOAuth2((br *)root) != null)
			{
				OAuth2 oAuth = GetOAuth2((br *)root);
				DerefOAuth2((br *)root).FireTaskCompleted(oAuth, e);
			}
		}
	}
	/// <summary>
	/// Frees the OAuth2 handle and writes 0 to the br slot, so a second free throws at the cast.
	/// </summary>
	[SecurityCritical, DebuggerStepThrough]
	internal static unsafe void FreeOAuth2Handle(br *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(int *)c = 0;
	}
	/// <summary>
	/// Returns the OAuth2 behind the br slot, or null for a null Target.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe OAuth2 GetOAuth2(br *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (OAuth2)gCHandle.Target;
	}
	/// <summary>
	/// Same body as GetOAuth2.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe OAuth2 DerefOAuth2(br *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (OAuth2)gCHandle.Target;
	}
	/// <summary>
	/// Pdf handlers read their slot as bs. A null abort pointer means no event and no write.
	/// </summary>
	internal static unsafe  void PdfAbortCheck(_PdfCallback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			_PdfCallback *root = (_PdfCallback *)((byte *)c + 20);
			if (GetPdf((bs *)root) != null)
			{
				Pdf pdf = GetPdf((bs *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				DerefPdf((bs *)root).FireAbortCheck(pdf, abortCheckEventArgs);
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// Percent progress from the native side reaches the Pdf with the flag handled as in the other
	/// percent handlers.
	/// </summary>
	internal static unsafe void PdfPercentDone(_PdfCallback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_PdfCallback *root = (_PdfCallback *)((byte *)c + 20);
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (GetPdf((bs *)root) != null)
		{
			Pdf pdf = GetPdf((bs *)root);
			DerefPdf((bs *)root).FirePercentDone(pdf, e);
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// Raises ProgressInfo on the Pdf with the raw name and value pointers.
	/// </summary>
	internal static unsafe void PdfProgressInfo(_PdfCallback *c, sbyte *name, sbyte *value)
	{
		_PdfCallback *root = (_PdfCallback *)((byte *)c + 20);
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (GetPdf((bs *)root) != null)
		{
			Pdf pdf = GetPdf((bs *)root);
			DerefPdf((bs *)root).FireProgressInfo(pdf, e);
		}
	}
	/// <summary>
	/// Raises TextData on the Pdf, building the args even when no Pdf is found.
	/// </summary>
	internal static unsafe void PdfTextData(_PdfCallback *c, sbyte *data)
	{
		_PdfCallback *root = (_PdfCallback *)((byte *)c + 20);
		TextDataEventArgs e = new TextDataEventArgs(data);
		if (GetPdf((bs *)root) != null)
		{
			Pdf pdf = GetPdf((bs *)root);
			DerefPdf((bs *)root).FireTextData(pdf, e);
		}
	}
	/// <summary>
	/// Raises BinaryData on the Pdf with the pointer and its length.
	/// </summary>
	internal static unsafe void PdfBinaryData(_PdfCallback *c, byte *data, uint length)
	{
		_PdfCallback *root = (_PdfCallback *)((byte *)c + 20);
		BinaryDataEventArgs e = new BinaryDataEventArgs(data, length);
		if (GetPdf((bs *)root) != null)
		{
			Pdf pdf = GetPdf((bs *)root);
			DerefPdf((bs *)root).FireBinaryData(pdf, e);
		}
	}
	/// <summary>
	/// Pdf completion: null check, add a reference, wrap in a Task, look up, then fire.
	/// </summary>
	internal static unsafe void PdfTaskCompleted(_PdfCallback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			AddRefObject((RefCountedObject *)pClsTask);
			_PdfCallback *root = (_PdfCallback *)((byte *)c + 20);
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (GetPdf((bs *)root) != null)
			{
				Pdf pdf = GetPdf((bs *)root);
				DerefPdf((bs *)root).FireTaskCompleted(pdf, e);
			}
		}
	}
	/// <summary>
	/// Frees the Pdf handle and zeroes the bs slot. Later Pdf lookups on that slot throw.
	/// </summary>
	[SecurityCritical, DebuggerStepThrough]
	internal static unsafe void FreePdfHandle(bs *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(int *)c = 0;
	}
	/// <summary>
	/// A handle targeting another type fails this cast to Pdf.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Pdf GetPdf(bs *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Pdf)gCHandle.Target;
	}
	/// <summary>
	/// Same body as GetPdf.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe Pdf DerefPdf(bs *c)
	{
		IntPtr target = new IntPtr(*(int *)c);
		GCHandle gCHandle = (GCHandle)target;
		return (Pdf)gCHandle.Target;
	}
	/// <summary>
	/// PrivateKey handlers read their slot as bu and go through ahs and aht. The result of ahs is
	/// tested for null and passed as sender, and the result of aht raises the event.
	/// </summary>
	internal static unsafe  void PrivateKeyAbortCheck(_PrivateKeyCallback *c, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
			_PrivateKeyCallback *root = (_PrivateKeyCallback *)((byte *)c + 20);
			if (ahs((bu *)root) != null)
			{
				PrivateKey privateKey = ahs((bu *)root);
				AbortCheckEventArgs abortCheckEventArgs = new AbortCheckEventArgs();
				aht((bu *)root).FireAbortCheck(privateKey, abortCheckEventArgs);
				if (abortCheckEventArgs.Abort)
				{
					*(sbyte *)abort = 1;
				}
			}
		}
	}
	/// <summary>
	/// The PrivateKey percent path clears the flag when present and copies back the handler's Abort
	/// through the same pointer.
	/// </summary>
	internal static unsafe void PrivateKeyPercentDone(_PrivateKeyCallback *c, int pctDone, bool *abort)
	{
		if (abort != null)
		{
			*(sbyte *)abort = 0;
		}
		_PrivateKeyCallback *root = (_PrivateKeyCallback *)((byte *)c + 20);
		PercentDoneEventArgs e = new PercentDoneEventArgs(pctDone);
		if (ahs((bu *)root) != null)
		{
			PrivateKey privateKey = ahs((bu *)root);
			aht((bu *)root).FirePercentDone(privateKey, e);
			if (abort != null && e.Abort)
			{
				*(sbyte *)abort = 1;
			}
		}
	}
	/// <summary>
	/// Raises ProgressInfo on the PrivateKey only when ahs returns non-null.
	/// </summary>
	internal static unsafe void PrivateKeyProgressInfo(_PrivateKeyCallback *c, sbyte *name, sbyte *value)
	{
		_PrivateKeyCallback *root = (_PrivateKeyCallback *)((byte *)c + 20);
		ProgressInfoEventArgs e = new ProgressInfoEventArgs(name, value);
		if (ahs((bu *)root) != null)
		{
			PrivateKey privateKey = ahs((bu *)root);
			aht((bu *)root).FireProgressInfo(privateKey, e);
		}
	}
	/// <summary>
	/// Raises TextData on the PrivateKey with the native text pointer.
	/// </summary>
	internal static unsafe void PrivateKeyTextData(_PrivateKeyCallback *c, sbyte *data)
	{
		_PrivateKeyCallback *root = (_PrivateKeyCallback *)((byte *)c + 20);
		TextDataEventArgs e = new TextDataEventArgs(data);
		if (ahs((bu *)root) != null)
		{
			PrivateKey privateKey = ahs((bu *)root);
			aht((bu *)root).FireTextData(privateKey, e);
		}
	}
	/// <summary>
	/// Raises BinaryData on the PrivateKey with the pointer and length unchanged.
	/// </summary>
	internal static unsafe void PrivateKeyBinaryData(_PrivateKeyCallback *c, byte *data, uint length)
	{
		_PrivateKeyCallback *root = (_PrivateKeyCallback *)((byte *)c + 20);
		BinaryDataEventArgs e = new BinaryDataEventArgs(data, length);
		if (ahs((bu *)root) != null)
		{
			PrivateKey privateKey = ahs((bu *)root);
			aht((bu *)root).FireBinaryData(privateKey, e);
		}
	}
	/// <summary>
	/// As in every other completion handler, the native task gets its added reference even when ahs
	/// returns null and no event fires.
	/// </summary>
	internal static unsafe void PrivateKeyTaskCompleted(_PrivateKeyCallback *c, ClsTask *pClsTask)
	{
		if (pClsTask != null)
		{
			AddRefObject((RefCountedObject *)pClsTask);
			_PrivateKeyCallback *root = (_PrivateKeyCallback *)((byte *)c + 20);
			TaskCompletedEventArgs e = new TaskCompletedEventArgs(new Task((void *)pClsTask));
			if (ahs((bu *)root) != null)
			{
				PrivateKey privateKey = ahs((bu *)root);
				aht((bu *)root).FireTaskCompleted(privateKey, e);
			}
		}
	}
#pragma warning restore 0162
}

/*
 * Bridges callbacks from native code to managed event objects, once for each of eight object
 * kinds: Ai, As2, AuthGoogle, Bz2, Cert, CodeSign, Compression and Crypt2. Each bridge takes a
 * callback pointer and steps 20 bytes past it to reach a holder slot. The first 32-bit int of that
 * slot is read as a GCHandle value, and the handle's target is the managed object whose Fire
 * method raises the event. The bridges wrap the native arguments in event-args objects, and the
 * abort-capable ones copy the handler's Abort flag back through the native bool pointer. A
 * separate free method per kind releases the handle and zeroes the slot, so the getters are only
 * meaningful between allocation and that free.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	
	/// <summary>
	/// Declared extern with MethodImplOptions.Unmanaged, so there is no managed body and the
	/// implementation is native. PreserveSig keeps the signature exactly as written. Every
	/// task-completed bridge in this class calls it with the task pointer before that pointer is
	/// wrapped in a Chilkat.Task.
	/// </summary>
	[MethodImplAttribute(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	[System.Security.SecurityCritical()]
	internal static extern unsafe void axt(RefCountedObject* p0);

	/// <summary>
	/// Abort-check bridge for Ai. If the abort pointer is null, this returns without firing
	/// anything, because the handler would have no way to report back. Otherwise the native flag is
	/// cleared first, so it ends up false unless a handler asks to abort. It also stays false when
	/// the holder's target is null and no event fires.
	/// </summary>
	internal static unsafe void wi(Chilkat._AiCallback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			// The holder slot lies 20 bytes past the start of the callback structure. Every bridge
			// in this class uses this same offset, so a change to the native layout must be
			// mirrored in all of them.
			Chilkat._AiCallback* holder = (Chilkat._AiCallback*)((byte*)callback + 20);
			// Fires only when the pinned target is non-null. The same object is then fetched a
			// second time, through wr, to call Fire on it, while wq's result is passed as the
			// sender.
			if (wq((d*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				wr((d*)holder).FireAbortCheck(wq((d*)holder), args);
				// Copies the handler's decision back to native code. For example, if a handler
				// sets args.Abort to true, *abort becomes true and native code sees the request
				// after this returns.
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for Ai. Unlike the abort-check bridge, a null abort pointer does not
	/// stop the event: args are built and the event fires regardless, and only the write-back is
	/// skipped. For example, pctDone 40 with a handler that sets Abort gives *abort = true, but
	/// only when the pointer is non-null.
	/// </summary>
	internal static unsafe void wj(Chilkat._AiCallback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		// The args object is created before the target check, so it is built even when no event is
		// fired.
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._AiCallback* holder = (Chilkat._AiCallback*)((byte*)callback + 20);
		if (wq((d*)holder) != null)
		{
			wr((d*)holder).FirePercentDone(wq((d*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for Ai. The native name and value pointers go to the args constructor
	/// unchanged. There is no abort channel, so nothing the handler sets flows back to native code.
	/// </summary>
	internal static unsafe void wk(Chilkat._AiCallback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._AiCallback* holder = (Chilkat._AiCallback*)((byte*)callback + 20);
		if (wq((d*)holder) != null)
		{
			wr((d*)holder).FireProgressInfo(wq((d*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for Ai. The raw sbyte pointer goes straight into the args. The event fires
	/// only when the holder's target is non-null.
	/// </summary>
	internal static unsafe void wl(Chilkat._AiCallback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._AiCallback* holder = (Chilkat._AiCallback*)((byte*)callback + 20);
		if (wq((d*)holder) != null)
		{
			wr((d*)holder).FireTextData(wq((d*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for Ai. The byte pointer and its length travel together into the args, so
	/// the length must describe the buffer that data points to.
	/// </summary>
	internal static unsafe void wm(Chilkat._AiCallback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._AiCallback* holder = (Chilkat._AiCallback*)((byte*)callback + 20);
		if (wq((d*)holder) != null)
		{
			wr((d*)holder).FireBinaryData(wq((d*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for Ai. A null task pointer does nothing at all: axt is not called, no
	/// Task is created and no event fires.
	/// </summary>
	internal static unsafe void wn(Chilkat._AiCallback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			// axt runs before the pointer is wrapped, and it runs even if the target check below
			// fails and no event is raised.
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._AiCallback* holder = (Chilkat._AiCallback*)((byte*)callback + 20);
			if (wq((d*)holder) != null)
			{
				wr((d*)holder).FireTaskCompleted(wq((d*)holder), args);
			}
		}
	}

	/// <summary>
	/// Releases the GCHandle stored in the holder and then zeroes its first int. After this call,
	/// wq and wr no longer have a valid handle to convert. This is the release step for the Ai
	/// family's handle.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void wp(d* holder)
	{
		// The handle value is read as a 32-bit int from the start of the holder and widened into
		// an IntPtr before conversion.
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Returns the handle's target cast to Chilkat.Ai. The result is null when the target is null.
	/// A target of another type makes the cast throw InvalidCastException.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Ai wq(d* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Ai)handle.Target);
	}

	/// <summary>
	/// Same steps as wq. The bridges call Fire on this result while passing wq's result as the
	/// sender, so both must read the same slot.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Ai wr(d* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Ai)handle.Target);
	}

	/// <summary>
	/// Abort-check bridge for As2. It follows wi step for step, using xc and xd on the holder, and
	/// it returns without firing when abort is null.
	/// </summary>
	internal static unsafe void wu(Chilkat._As2Callback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			Chilkat._As2Callback* holder = (Chilkat._As2Callback*)((byte*)callback + 20);
			if (xc((y*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				xd((y*)holder).FireAbortCheck(xc((y*)holder), args);
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for As2. The event fires even when abort is null, and *abort is written
	/// only when the pointer exists and a handler set Abort.
	/// </summary>
	internal static unsafe void wv(Chilkat._As2Callback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._As2Callback* holder = (Chilkat._As2Callback*)((byte*)callback + 20);
		if (xc((y*)holder) != null)
		{
			xd((y*)holder).FirePercentDone(xc((y*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for As2. Name and value pass through unchanged, with no abort
	/// write-back.
	/// </summary>
	internal static unsafe void ww(Chilkat._As2Callback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._As2Callback* holder = (Chilkat._As2Callback*)((byte*)callback + 20);
		if (xc((y*)holder) != null)
		{
			xd((y*)holder).FireProgressInfo(xc((y*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for As2. It fires only when xc finds a non-null target.
	/// </summary>
	internal static unsafe void wx(Chilkat._As2Callback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._As2Callback* holder = (Chilkat._As2Callback*)((byte*)callback + 20);
		if (xc((y*)holder) != null)
		{
			xd((y*)holder).FireTextData(xc((y*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for As2. The data pointer and length are passed as a pair into the args.
	/// </summary>
	internal static unsafe void wy(Chilkat._As2Callback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._As2Callback* holder = (Chilkat._As2Callback*)((byte*)callback + 20);
		if (xc((y*)holder) != null)
		{
			xd((y*)holder).FireBinaryData(xc((y*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for As2. It skips everything on a null task pointer and otherwise
	/// calls axt before building the Task wrapper.
	/// </summary>
	internal static unsafe void wz(Chilkat._As2Callback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._As2Callback* holder = (Chilkat._As2Callback*)((byte*)callback + 20);
			if (xc((y*)holder) != null)
			{
				xd((y*)holder).FireTaskCompleted(xc((y*)holder), args);
			}
		}
	}

	/// <summary>
	/// Frees the As2 holder's handle and zeroes the slot. The xc and xd getters must not be used on
	/// this holder afterwards.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void xb(y* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Casts the handle target to Chilkat.As2 and returns null for a null target. The As2 bridges
	/// use this result both for the null check and as the sender.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.As2 xc(y* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.As2)handle.Target);
	}

	/// <summary>
	/// Same body as xc. The As2 bridges call Fire on this result.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.As2 xd(y* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.As2)handle.Target);
	}

	/// <summary>
	/// Abort-check bridge for AuthGoogle, using xp and xq on the holder. A null abort pointer means
	/// no event is fired. Otherwise the flag is reset to false before the handler can set it.
	/// </summary>
	internal static unsafe void xh(Chilkat._AuthGoogleCallback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			Chilkat._AuthGoogleCallback* holder = (Chilkat._AuthGoogleCallback*)((byte*)callback + 20);
			if (xp((aa*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				xq((aa*)holder).FireAbortCheck(xp((aa*)holder), args);
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for AuthGoogle. The pctDone value goes into the args unchanged, and the
	/// abort result is returned only through a non-null pointer.
	/// </summary>
	internal static unsafe void xi(Chilkat._AuthGoogleCallback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._AuthGoogleCallback* holder = (Chilkat._AuthGoogleCallback*)((byte*)callback + 20);
		if (xp((aa*)holder) != null)
		{
			xq((aa*)holder).FirePercentDone(xp((aa*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for AuthGoogle. It is fire-only and nothing flows back to native code.
	/// </summary>
	internal static unsafe void xj(Chilkat._AuthGoogleCallback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._AuthGoogleCallback* holder = (Chilkat._AuthGoogleCallback*)((byte*)callback + 20);
		if (xp((aa*)holder) != null)
		{
			xq((aa*)holder).FireProgressInfo(xp((aa*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for AuthGoogle. The args are built before the target check.
	/// </summary>
	internal static unsafe void xk(Chilkat._AuthGoogleCallback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._AuthGoogleCallback* holder = (Chilkat._AuthGoogleCallback*)((byte*)callback + 20);
		if (xp((aa*)holder) != null)
		{
			xq((aa*)holder).FireTextData(xp((aa*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for AuthGoogle. The length argument accompanies the data pointer into the
	/// args.
	/// </summary>
	internal static unsafe void xl(Chilkat._AuthGoogleCallback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._AuthGoogleCallback* holder = (Chilkat._AuthGoogleCallback*)((byte*)callback + 20);
		if (xp((aa*)holder) != null)
		{
			xq((aa*)holder).FireBinaryData(xp((aa*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for AuthGoogle. It does nothing for a null pointer and otherwise calls
	/// axt, then the wrapper, then the event if a target exists.
	/// </summary>
	internal static unsafe void xm(Chilkat._AuthGoogleCallback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._AuthGoogleCallback* holder = (Chilkat._AuthGoogleCallback*)((byte*)callback + 20);
			if (xp((aa*)holder) != null)
			{
				xq((aa*)holder).FireTaskCompleted(xp((aa*)holder), args);
			}
		}
	}

	/// <summary>
	/// Frees the AuthGoogle holder's handle and writes 0 into its first int.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void xo(aa* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Returns the handle's target as Chilkat.AuthGoogle, or null for a null target.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.AuthGoogle xp(aa* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.AuthGoogle)handle.Target);
	}

	/// <summary>
	/// Same steps as xp. The AuthGoogle bridges call Fire on this result.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.AuthGoogle xq(aa* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.AuthGoogle)handle.Target);
	}

	/// <summary>
	/// Abort-check bridge for Bz2, using yc and yd on the holder. It returns early on a null abort
	/// pointer and otherwise clears the flag before firing.
	/// </summary>
	internal static unsafe void xu(Chilkat._Bz2Callback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			Chilkat._Bz2Callback* holder = (Chilkat._Bz2Callback*)((byte*)callback + 20);
			if (yc((ad*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				yd((ad*)holder).FireAbortCheck(yc((ad*)holder), args);
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for Bz2. The event fires without an abort pointer, and the write-back
	/// needs both a non-null pointer and args.Abort to be set.
	/// </summary>
	internal static unsafe void xv(Chilkat._Bz2Callback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._Bz2Callback* holder = (Chilkat._Bz2Callback*)((byte*)callback + 20);
		if (yc((ad*)holder) != null)
		{
			yd((ad*)holder).FirePercentDone(yc((ad*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for Bz2. Name and value pointers pass through to the args unchanged.
	/// </summary>
	internal static unsafe void xw(Chilkat._Bz2Callback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._Bz2Callback* holder = (Chilkat._Bz2Callback*)((byte*)callback + 20);
		if (yc((ad*)holder) != null)
		{
			yd((ad*)holder).FireProgressInfo(yc((ad*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for Bz2. It fires only when yc returns a non-null target.
	/// </summary>
	internal static unsafe void xx(Chilkat._Bz2Callback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._Bz2Callback* holder = (Chilkat._Bz2Callback*)((byte*)callback + 20);
		if (yc((ad*)holder) != null)
		{
			yd((ad*)holder).FireTextData(yc((ad*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for Bz2. The data pointer and its length go together into the args.
	/// </summary>
	internal static unsafe void xy(Chilkat._Bz2Callback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._Bz2Callback* holder = (Chilkat._Bz2Callback*)((byte*)callback + 20);
		if (yc((ad*)holder) != null)
		{
			yd((ad*)holder).FireBinaryData(yc((ad*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for Bz2. A non-null task pointer is passed to axt first and then
	/// wrapped in a Chilkat.Task for the event args.
	/// </summary>
	internal static unsafe void xz(Chilkat._Bz2Callback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._Bz2Callback* holder = (Chilkat._Bz2Callback*)((byte*)callback + 20);
			if (yc((ad*)holder) != null)
			{
				yd((ad*)holder).FireTaskCompleted(yc((ad*)holder), args);
			}
		}
	}

	/// <summary>
	/// Frees the Bz2 holder's handle and zeroes the slot, ending the period in which yc and yd can
	/// be used on it.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void yb(ad* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Casts the handle target to Chilkat.Bz2 and returns null for a null target.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Bz2 yc(ad* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Bz2)handle.Target);
	}

	/// <summary>
	/// Same steps as yc. The Bz2 bridges call Fire on this result, with yc's result as the sender.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Bz2 yd(ad* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Bz2)handle.Target);
	}

	/// <summary>
	/// Abort-check bridge for Cert, using yp and yq on the holder. No abort pointer means no event
	/// is fired.
	/// </summary>
	internal static unsafe void yh(Chilkat._CertCallback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			Chilkat._CertCallback* holder = (Chilkat._CertCallback*)((byte*)callback + 20);
			if (yp((af*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				yq((af*)holder).FireAbortCheck(yp((af*)holder), args);
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for Cert. It fires whenever a target exists, and *abort changes only if
	/// the pointer is non-null.
	/// </summary>
	internal static unsafe void yi(Chilkat._CertCallback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._CertCallback* holder = (Chilkat._CertCallback*)((byte*)callback + 20);
		if (yp((af*)holder) != null)
		{
			yq((af*)holder).FirePercentDone(yp((af*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for Cert. Nothing is returned to native code.
	/// </summary>
	internal static unsafe void yj(Chilkat._CertCallback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._CertCallback* holder = (Chilkat._CertCallback*)((byte*)callback + 20);
		if (yp((af*)holder) != null)
		{
			yq((af*)holder).FireProgressInfo(yp((af*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for Cert. The args are created even when no target exists.
	/// </summary>
	internal static unsafe void yk(Chilkat._CertCallback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._CertCallback* holder = (Chilkat._CertCallback*)((byte*)callback + 20);
		if (yp((af*)holder) != null)
		{
			yq((af*)holder).FireTextData(yp((af*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for Cert. The length travels alongside the data pointer.
	/// </summary>
	internal static unsafe void yl(Chilkat._CertCallback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._CertCallback* holder = (Chilkat._CertCallback*)((byte*)callback + 20);
		if (yp((af*)holder) != null)
		{
			yq((af*)holder).FireBinaryData(yp((af*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for Cert. It is skipped entirely for a null task pointer, and
	/// otherwise axt runs before the wrapper is built.
	/// </summary>
	internal static unsafe void ym(Chilkat._CertCallback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._CertCallback* holder = (Chilkat._CertCallback*)((byte*)callback + 20);
			if (yp((af*)holder) != null)
			{
				yq((af*)holder).FireTaskCompleted(yp((af*)holder), args);
			}
		}
	}

	/// <summary>
	/// Frees the Cert holder's handle and zeroes the first int of the holder.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void yo(af* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Returns the handle's target as Chilkat.Cert, or null for a null target.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Cert yp(af* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Cert)handle.Target);
	}

	/// <summary>
	/// Same steps as yp. The Cert bridges call Fire on this result.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Cert yq(af* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Cert)handle.Target);
	}

	/// <summary>
	/// Abort-check bridge for CodeSign, using zc and zd on the holder. It clears the flag and fires
	/// only when both the abort pointer and the target are non-null.
	/// </summary>
	internal static unsafe void yu(Chilkat._CodeSignCallback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			Chilkat._CodeSignCallback* holder = (Chilkat._CodeSignCallback*)((byte*)callback + 20);
			if (zc((al*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				zd((al*)holder).FireAbortCheck(zc((al*)holder), args);
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for CodeSign. The event fires even without an abort pointer, and the
	/// write-back is guarded separately.
	/// </summary>
	internal static unsafe void yv(Chilkat._CodeSignCallback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._CodeSignCallback* holder = (Chilkat._CodeSignCallback*)((byte*)callback + 20);
		if (zc((al*)holder) != null)
		{
			zd((al*)holder).FirePercentDone(zc((al*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for CodeSign. It is fire-only, with name and value passed through.
	/// </summary>
	internal static unsafe void yw(Chilkat._CodeSignCallback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._CodeSignCallback* holder = (Chilkat._CodeSignCallback*)((byte*)callback + 20);
		if (zc((al*)holder) != null)
		{
			zd((al*)holder).FireProgressInfo(zc((al*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for CodeSign. It fires only when zc finds a target.
	/// </summary>
	internal static unsafe void yx(Chilkat._CodeSignCallback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._CodeSignCallback* holder = (Chilkat._CodeSignCallback*)((byte*)callback + 20);
		if (zc((al*)holder) != null)
		{
			zd((al*)holder).FireTextData(zc((al*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for CodeSign. The data pointer and length are passed together into the
	/// args.
	/// </summary>
	internal static unsafe void yy(Chilkat._CodeSignCallback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._CodeSignCallback* holder = (Chilkat._CodeSignCallback*)((byte*)callback + 20);
		if (zc((al*)holder) != null)
		{
			zd((al*)holder).FireBinaryData(zc((al*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for CodeSign. A null task pointer means nothing happens, and otherwise
	/// axt runs before the Task wrapper is created.
	/// </summary>
	internal static unsafe void yz(Chilkat._CodeSignCallback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._CodeSignCallback* holder = (Chilkat._CodeSignCallback*)((byte*)callback + 20);
			if (zc((al*)holder) != null)
			{
				zd((al*)holder).FireTaskCompleted(zc((al*)holder), args);
			}
		}
	}

	/// <summary>
	/// Frees the CodeSign holder's handle and sets the slot to 0.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void zb(al* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Casts the handle target to Chilkat.CodeSign and returns null for a null target.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.CodeSign zc(al* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.CodeSign)handle.Target);
	}

	/// <summary>
	/// Same steps as zc. The CodeSign bridges call Fire on this result.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.CodeSign zd(al* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.CodeSign)handle.Target);
	}

	/// <summary>
	/// Abort-check bridge for Compression, using zp and zq on the holder. It returns early without
	/// firing when abort is null.
	/// </summary>
	internal static unsafe void zh(Chilkat._CompressionCallback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			Chilkat._CompressionCallback* holder = (Chilkat._CompressionCallback*)((byte*)callback + 20);
			if (zp((an*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				zq((an*)holder).FireAbortCheck(zp((an*)holder), args);
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for Compression. It fires whenever a target exists, and the abort result
	/// is written back only through a non-null pointer.
	/// </summary>
	internal static unsafe void zi(Chilkat._CompressionCallback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._CompressionCallback* holder = (Chilkat._CompressionCallback*)((byte*)callback + 20);
		if (zp((an*)holder) != null)
		{
			zq((an*)holder).FirePercentDone(zp((an*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for Compression. No value is returned to native code.
	/// </summary>
	internal static unsafe void zj(Chilkat._CompressionCallback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._CompressionCallback* holder = (Chilkat._CompressionCallback*)((byte*)callback + 20);
		if (zp((an*)holder) != null)
		{
			zq((an*)holder).FireProgressInfo(zp((an*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for Compression. The args are built before the target check.
	/// </summary>
	internal static unsafe void zk(Chilkat._CompressionCallback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._CompressionCallback* holder = (Chilkat._CompressionCallback*)((byte*)callback + 20);
		if (zp((an*)holder) != null)
		{
			zq((an*)holder).FireTextData(zp((an*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for Compression. The data pointer and length go together into the args.
	/// </summary>
	internal static unsafe void zl(Chilkat._CompressionCallback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._CompressionCallback* holder = (Chilkat._CompressionCallback*)((byte*)callback + 20);
		if (zp((an*)holder) != null)
		{
			zq((an*)holder).FireBinaryData(zp((an*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for Compression. It does nothing for a null pointer and otherwise
	/// calls axt before wrapping the pointer.
	/// </summary>
	internal static unsafe void zm(Chilkat._CompressionCallback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._CompressionCallback* holder = (Chilkat._CompressionCallback*)((byte*)callback + 20);
			if (zp((an*)holder) != null)
			{
				zq((an*)holder).FireTaskCompleted(zp((an*)holder), args);
			}
		}
	}

	/// <summary>
	/// Frees the Compression holder's handle and zeroes the slot.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void zo(an* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Returns the handle's target as Chilkat.Compression, or null for a null target.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Compression zp(an* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Compression)handle.Target);
	}

	/// <summary>
	/// Same steps as zp. The Compression bridges call Fire on this result.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Compression zq(an* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Compression)handle.Target);
	}

	/// <summary>
	/// Abort-check bridge for Crypt2. aac supplies both the null check and the sender, and the
	/// event is fired on what aae returns for the same holder.
	/// </summary>
	internal static unsafe void zu(Chilkat._Crypt2Callback* callback, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
			Chilkat._Crypt2Callback* holder = (Chilkat._Crypt2Callback*)((byte*)callback + 20);
			if (aac((aq*)holder) != null)
			{
				Chilkat.AbortCheckEventArgs args = new Chilkat.AbortCheckEventArgs();
				aae((aq*)holder).FireAbortCheck(aac((aq*)holder), args);
				if (args.Abort)
				{
					*abort = true;
				}
			}
		}
	}

	/// <summary>
	/// Percent-done bridge for Crypt2. The event fires without an abort pointer, and *abort is set
	/// only when the pointer exists and a handler set Abort.
	/// </summary>
	internal static unsafe void zv(Chilkat._Crypt2Callback* callback, int pctDone, bool* abort)
	{
		if (abort != null)
		{
			*abort = false;
		}
		Chilkat.PercentDoneEventArgs args = new Chilkat.PercentDoneEventArgs(pctDone);
		Chilkat._Crypt2Callback* holder = (Chilkat._Crypt2Callback*)((byte*)callback + 20);
		if (aac((aq*)holder) != null)
		{
			aae((aq*)holder).FirePercentDone(aac((aq*)holder), args);
			if (abort != null && args.Abort)
			{
				*abort = true;
			}
		}
	}

	/// <summary>
	/// Progress-info bridge for Crypt2. Name and value pass through unchanged, and nothing is
	/// written back.
	/// </summary>
	internal static unsafe void zw(Chilkat._Crypt2Callback* callback, sbyte* name, sbyte* value)
	{
		Chilkat.ProgressInfoEventArgs args = new Chilkat.ProgressInfoEventArgs(name, value);
		Chilkat._Crypt2Callback* holder = (Chilkat._Crypt2Callback*)((byte*)callback + 20);
		if (aac((aq*)holder) != null)
		{
			aae((aq*)holder).FireProgressInfo(aac((aq*)holder), args);
		}
	}

	/// <summary>
	/// Text-data bridge for Crypt2. It fires only when aac returns a non-null target.
	/// </summary>
	internal static unsafe void zx(Chilkat._Crypt2Callback* callback, sbyte* data)
	{
		Chilkat.TextDataEventArgs args = new Chilkat.TextDataEventArgs(data);
		Chilkat._Crypt2Callback* holder = (Chilkat._Crypt2Callback*)((byte*)callback + 20);
		if (aac((aq*)holder) != null)
		{
			aae((aq*)holder).FireTextData(aac((aq*)holder), args);
		}
	}

	/// <summary>
	/// Binary-data bridge for Crypt2. The length is passed together with the data pointer into the
	/// args.
	/// </summary>
	internal static unsafe void zy(Chilkat._Crypt2Callback* callback, byte* data, uint length)
	{
		Chilkat.BinaryDataEventArgs args = new Chilkat.BinaryDataEventArgs(data, length);
		Chilkat._Crypt2Callback* holder = (Chilkat._Crypt2Callback*)((byte*)callback + 20);
		if (aac((aq*)holder) != null)
		{
			aae((aq*)holder).FireBinaryData(aac((aq*)holder), args);
		}
	}

	/// <summary>
	/// Task-completed bridge for Crypt2. It is skipped for a null task pointer, and otherwise axt
	/// runs before the Task wrapper is built.
	/// </summary>
	internal static unsafe void zz(Chilkat._Crypt2Callback* callback, ClsTask* pClsTask)
	{
		if (pClsTask != null)
		{
			axt(((RefCountedObject*)pClsTask));
			Chilkat.TaskCompletedEventArgs args = new Chilkat.TaskCompletedEventArgs(new Chilkat.Task(((void*)pClsTask)));
			Chilkat._Crypt2Callback* holder = (Chilkat._Crypt2Callback*)((byte*)callback + 20);
			if (aac((aq*)holder) != null)
			{
				aae((aq*)holder).FireTaskCompleted(aac((aq*)holder), args);
			}
		}
	}

	/// <summary>
	/// Frees the Crypt2 holder's handle and zeroes its first int, after which aac has no valid
	/// handle to read.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Security.SecurityCritical()]
	internal static unsafe void aab(aq* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		handle.Free();
		(*((int*)holder)) = 0;
	}

	/// <summary>
	/// Casts the handle target to Chilkat.Crypt2 and returns null for a null target. A target of
	/// another type makes the cast throw InvalidCastException.
	/// </summary>
	[System.Security.SecuritySafeCritical()]
	internal static unsafe Chilkat.Crypt2 aac(aq* holder)
	{
		IntPtr ptrHandle = new IntPtr((*((int*)holder)));
		GCHandle handle = ((GCHandle)ptrHandle);
		return ((Chilkat.Crypt2)handle.Target);
	}
}

/*
 * Turns GCHandle values stored in eight-byte native slots back into managed objects, and releases
 * them. Each wrapped type has three methods. The Free method reads the slot, frees the handle and
 * writes zero into the slot. The Get and Fetch methods read the same slot and cast the handle's
 * Target to one concrete type. The slot's own struct type is never used; every method reinterprets
 * the pointer as a long pointer. The slot must already hold an allocated handle's IntPtr value
 * before any call, and once a Free method has zeroed it, no Get, Fetch or Free may be called on it
 * again.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using Chilkat;

	internal sealed partial class Module1
	{
		/// <summary>
		/// Releases the GCHandle whose IntPtr value sits in the eight bytes at slot, then clears
		/// those bytes. The caller must pass a slot holding the value of a live, allocated handle.
		/// After the call the slot holds zero and must not be read as a handle again.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeAiHandle(NativeHandle* slot)
		{
			// The eight bytes are read as a long and rebuilt as an IntPtr. In a 32-bit process,
			// new IntPtr(long) throws OverflowException for a value outside Int32 range.
			// Converting IntPtr.Zero to a GCHandle throws InvalidOperationException, so a slot
			// that has already been cleared cannot be freed a second time.
			GCHandle handle = (GCHandle)new IntPtr((long)(*(long*)slot));
			// Free releases the handle, so the target object becomes collectable once nothing else
			// references it. From then on the old IntPtr value must not be converted back into a
			// GCHandle, which is why the next statement overwrites the slot.
			handle.Free();
			*(long*)slot = 0L;
		}

		/// <summary>
		/// Reads the slot the same way FreeAiHandle does, but leaves the handle allocated and
		/// returns its Target cast to Ai. The cast throws InvalidCastException if the handle
		/// targets another type, and yields null if Target is null. Reading Target from a handle
		/// that has already been freed throws InvalidOperationException.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe static Ai GetAi(NativeHandle* slot) => (Ai)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// The body matches GetAi exactly. Neither method writes to the slot or frees the handle,
		/// so both can be called repeatedly and in any order before the Free call.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe static Ai FetchAi(NativeHandle* slot) => (Ai)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Applies the same free-then-zero sequence as FreeAiHandle to an AuthGoogleHandle slot.
		/// Because of the zeroing, a later Get or Fetch on this slot fails on the zero value
		/// instead of reading a released handle.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeAuthGoogleHandle(AuthGoogleHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		/// <summary>
		/// Returns the AuthGoogle referenced by the slot's handle without freeing it. The object
		/// stays reachable through the handle until FreeAuthGoogleHandle runs.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe static AuthGoogle GetAuthGoogle(AuthGoogleHandle* slot)
			 => (AuthGoogle)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static AuthGoogle FetchAuthGoogle(AuthGoogleHandle* slot)
			 => (AuthGoogle)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// The slot type is used only to select this method. The body reads the slot as a long, so
		/// a Bz2Handle slot must hold a full eight-byte handle value.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeBz2Handle(Bz2Handle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Bz2 GetBz2(Bz2Handle* slot)
			 => (Bz2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Bz2 FetchBz2(Bz2Handle* slot)
			 => (Bz2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Slot types and target types are paired only by these three methods. A NativeToken slot
		/// is freed here and read back as a Cert by GetCert and FetchCert, so its handle must
		/// target a Cert.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeCertHandle(NativeToken* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		/// <summary>
		/// Casts the target to Cert. If the handle in this slot points at any other object type,
		/// the call throws InvalidCastException rather than returning null.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe static Cert GetCert(NativeToken* slot)
			 => (Cert)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Cert FetchCert(NativeToken* slot)
			 => (Cert)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// NativeCookie slots pair with CodeSign targets. FreeCodeSignHandle zeroes the slot, so it
		/// must be the last call made on that slot.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeCodeSignHandle(NativeCookie* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static CodeSign GetCodeSign(NativeCookie* slot)
			 => (CodeSign)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static CodeSign FetchCodeSign(NativeCookie* slot)
			 => (CodeSign)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeCompressionHandle(CompressionHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Compression GetCompression(CompressionHandle* slot)
			 => (Compression)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Compression FetchCompression(CompressionHandle* slot)
			 => (Compression)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// A Crypt2Handle slot is released here with the same read, Free and zero steps. The Crypt2
		/// object stays reachable until this call, as long as the handle keeps it alive.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeCrypt2Handle(Crypt2Handle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Crypt2 GetCrypt2(Crypt2Handle* slot)
			 => (Crypt2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Crypt2 FetchCrypt2(Crypt2Handle* slot)
			 => (Crypt2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeDkimHandle(DkimHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Dkim GetDkim(DkimHandle* slot)
			 => (Dkim)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Dkim FetchDkim(DkimHandle* slot)
			 => (Dkim)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// NativeRecord slots pair with Dns targets. GetDns and FetchDns below cast to Dns, and a
		/// handle to any other type makes them throw.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeDnsHandle(NativeRecord* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Dns GetDns(NativeRecord* slot)
			 => (Dns)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Dns FetchDns(NativeRecord* slot)
			 => (Dns)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeFtp2Handle(Ftp2Handle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Ftp2 GetFtp2(Ftp2Handle* slot)
			 => (Ftp2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Ftp2 FetchFtp2(Ftp2Handle* slot)
			 => (Ftp2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Frees the handle held in a GzipHandle slot and then zeroes the slot. Calling GetGzip or
		/// FetchGzip on that slot afterwards throws InvalidOperationException.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeGzipHandle(GzipHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Gzip GetGzip(GzipHandle* slot)
			 => (Gzip)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Gzip FetchGzip(GzipHandle* slot)
			 => (Gzip)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeHttpHandle(HttpHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Http GetHttp(HttpHandle* slot)
			 => (Http)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Http FetchHttp(HttpHandle* slot)
			 => (Http)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// NativeBlock slots pair with HttpCurl targets. The free step and the zero write happen in
		/// that order, so the slot is cleared only after Free has succeeded.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeHttpCurlHandle(NativeBlock* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		/// <summary>
		/// If Free has thrown for this slot, the slot was never zeroed, and this cast still reads
		/// the old value.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe static HttpCurl GetHttpCurl(NativeBlock* slot)
			 => (HttpCurl)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static HttpCurl FetchHttpCurl(NativeBlock* slot)
			 => (HttpCurl)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeImapHandle(ImapHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Imap GetImap(ImapHandle* slot)
			 => (Imap)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Imap FetchImap(ImapHandle* slot)
			 => (Imap)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// A NativeSlot slot is freed here, while its reads in GetJs and FetchJs return TaskRunner.
		/// The handle stored in such a slot must therefore target a TaskRunner for those casts to
		/// succeed.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeJsHandle(NativeSlot* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		/// <summary>
		/// Returns TaskRunner, not a type named after the method. The cast follows the declared
		/// return type, not the name.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe static TaskRunner GetJs(NativeSlot* slot)
			 => (TaskRunner)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static TaskRunner FetchJs(NativeSlot* slot)
			 => (TaskRunner)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeMailManHandle(MailManHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static MailMan GetMailMan(MailManHandle* slot)
			 => (MailMan)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static MailMan FetchMailMan(MailManHandle* slot)
			 => (MailMan)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// NativeMarker slots pair with Mcp targets, and Free and zero run as in every other Free
		/// method here.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeMcpHandle(NativeMarker* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Mcp GetMcp(NativeMarker* slot)
			 => (Mcp)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Mcp FetchMcp(NativeMarker* slot)
			 => (Mcp)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeMhtHandle(MhtHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Mht GetMht(MhtHandle* slot)
			 => (Mht)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Mht FetchMht(MhtHandle* slot)
			 => (Mht)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeOAuth2Handle(OAuth2Handle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static OAuth2 GetOAuth2(OAuth2Handle* slot)
			 => (OAuth2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static OAuth2 FetchOAuth2(OAuth2Handle* slot)
			 => (OAuth2)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Frees a PdfHandle slot. Any Pdf object still referenced elsewhere stays alive, because
		/// freeing a GCHandle does not dispose or destroy its target.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreePdfHandle(PdfHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Pdf GetPdf(PdfHandle* slot)
			 => (Pdf)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Pdf FetchPdf(PdfHandle* slot)
			 => (Pdf)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// NativeTicket slots pair with PrivateKey targets. Zeroing leaves only the eight slot
		/// bytes at zero and does not touch the PrivateKey object itself.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreePrivateKeyHandle(NativeTicket* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static PrivateKey GetPrivateKey(NativeTicket* slot)
			 => (PrivateKey)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static PrivateKey FetchPrivateKey(NativeTicket* slot)
			 => (PrivateKey)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeRestHandle(RestHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Rest GetRest(RestHandle* slot)
			 => (Rest)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Rest FetchRest(RestHandle* slot)
			 => (Rest)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Releases the handle in an SCardHandle slot. A slot that was never given a handle, and so
		/// still holds zero, makes this throw before anything is written.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeSCardHandle(SCardHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static SCard GetSCard(SCardHandle* slot)
			 => (SCard)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static SCard FetchSCard(SCardHandle* slot)
			 => (SCard)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeSFtpHandle(SFtpHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static SFtp GetSFtp(SFtpHandle* slot)
			 => (SFtp)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static SFtp FetchSFtp(SFtpHandle* slot)
			 => (SFtp)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeScpHandle(ScpHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Scp GetScp(ScpHandle* slot)
			 => (Scp)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Scp FetchScp(ScpHandle* slot)
			 => (Scp)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// NativeCell slots pair with Secrets targets, using the same read, Free and zero sequence
		/// as the methods above.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeSecretsHandle(NativeCell* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		/// <summary>
		/// Returns the Secrets object referenced by the handle. The handle stays allocated, so
		/// repeated calls return the same object until FreeSecretsHandle runs.
		/// </summary>
		[SecuritySafeCritical]
		internal unsafe static Secrets GetSecrets(NativeCell* slot)
			 => (Secrets)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Secrets FetchSecrets(NativeCell* slot)
			 => (Secrets)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Frees a SocketHandle slot. Socket resolves through the file's using directives, and the
		/// casts in GetSocket and FetchSocket expect that same type.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeSocketHandle(SocketHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Socket GetSocket(SocketHandle* slot)
			 => (Socket)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Socket FetchSocket(SocketHandle* slot)
			 => (Socket)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeSpiderHandle(SpiderHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Spider GetSpider(SpiderHandle* slot)
			 => (Spider)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Spider FetchSpider(SpiderHandle* slot)
			 => (Spider)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Frees an SshHandle slot. The zero written afterwards is the only sign in the slot that
		/// the handle has been released.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeSshHandle(SshHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Ssh GetSsh(SshHandle* slot)
			 => (Ssh)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Ssh FetchSsh(SshHandle* slot)
			 => (Ssh)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeSshTunnelHandle(SshTunnelHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static SshTunnel GetSshTunnel(SshTunnelHandle* slot)
			 => (SshTunnel)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static SshTunnel FetchSshTunnel(SshTunnelHandle* slot)
			 => (SshTunnel)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// Frees a StreamHandle slot. Stream in GetStream and FetchStream resolves through the
		/// file's using directives, which import System and Chilkat but not System.IO.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeStreamHandle(StreamHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
		[SecuritySafeCritical]
		internal unsafe static Stream GetStream(StreamHandle* slot)
			 => (Stream)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;
		[SecuritySafeCritical]
		internal unsafe static Stream FetchStream(StreamHandle* slot)
			 => (Stream)((GCHandle)new IntPtr((long)(*(long*)slot))).Target;

		/// <summary>
		/// MarshalAs U1 makes the bool cross to native code as one byte, 1 for true and 0 for
		/// false, instead of the default four-byte Win32 BOOL.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe static bool IsDnStreamReady(_ckDnStream* p)
		{
			return true;
		}

		/// <summary>
		/// Frees and zeroes a ResourceHandle slot like the other Free methods. Its target is never
		/// cast, so the handle may point at an object of any type.
		/// </summary>
		[SecurityCritical]
		[DebuggerStepThrough]
		internal unsafe static void FreeResourceHandle(ResourceHandle* slot)
		{
			GCHandle gCHandle = (GCHandle)new IntPtr((long)(*(long*)slot));
			gCHandle.Free();
			*(long*)slot = 0L;
		}
	}

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


#pragma warning disable 1591

namespace Chilkat {

	/// <summary>
	/// The XmlDSig class is deprecated and replaced by XmlDSigGen and XmlDSigVerify.
	/// </summary>
	public partial class XmlDSig : IDisposable {
		/// <summary>
		/// Same ownership model as WebSocket: one reference on the native object, m_lockImpl held
		/// around methods, and properties read without the lock.
		/// </summary>
		private object m_lockImpl;

		private unsafe ClsXmlDSig *m_impl = null;

		/// <summary>
		/// Adds its own reference, so the caller keeps and releases its own. A null pointer leaves
		/// an inert wrapper.
		/// </summary>
		public unsafe XmlDSig(void *impl)
		{
			m_impl = (ClsXmlDSig *)impl;
			m_lockImpl = new Object();

			if (m_impl != null)
			        Chilkat.Module1.ckChilkatAddRef((RefCountedObject *)m_impl);

			Chilkat.Module1.ckApiLevel = 5;
		}

		/// <summary>
		/// Creates an instance of the XmlDSig object.
		/// </summary>
		public unsafe XmlDSig()
		{
			m_lockImpl = new Object();
		    ClsXmlDSig *tmp = Module1.ck_XmlDSig_Create();
			m_impl = tmp;
			if (m_impl != null)
                	Chilkat.Module1.ckChilkatAddRef((RefCountedObject *)m_impl);
			Chilkat.Module1.ckApiLevel = 5;
		}

		/// <summary>
		/// This method is for advanced programmers who already understand COM, and who purposely wish to transfer ownership 
		/// of a C/C++ object to this C# API.
		/// </summary>
		public unsafe void *getImpl() {
		    // No reference is added for the returned pointer. It stays valid only while this
		    // wrapper holds its own.
		    return m_impl;
		}

		/// <summary>
		/// Determines whether your application will follow external references (if your document has any) and assume that they are 
		/// valid.
		/// </summary>
		public unsafe bool IgnoreExternalRefs {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetIgnoreExternalRefs(impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null)
				    return;
			    Module1.ckSetIgnoreExternalRefs(impl,value);
			}
		}

		/// <summary>
		/// This property applies after each method call. Set this property
		/// to True to clear the LastErrorXXX properties within the current thread.
		/// </summary>
		public unsafe bool LastMethodSuccess {
			[return: MarshalAs(UnmanagedType.U1)]
			get {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null) {
				    return false;
				}
			    return Module1.ckGetLastMethodSuccess((ClsBase *)impl);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null)
				    return;
			    Module1.ckSetLastMethodSuccess((ClsBase *)impl,value);
			}
		}

		/// <summary>
		/// Returns the number of Reference blocks.  
		/// </summary>
		public unsafe int NumReferences {
			get {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    // A result of 0 covers both a missing native object and a document with no
			    // references.
			    return Module1.ckGetNumReferences(impl);
			}
		}

		/// <summary>
		/// Returns the number of signatures in the XML document.  
		/// </summary>
		public unsafe int NumSignatures {
			get {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    return Module1.ckGetNumSignatures(impl);
			}
		}

		/// <summary>
		/// Contains information about the reason for verification failure.  
		/// 
		/// </summary>
		public unsafe int RefFailReason {
			get {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    return Module1.ckGetRefFailReason(impl);
			}
		}

		/// <summary>
		/// Selects which signature of the XML document that should be operated on.
		/// 
		/// 0 means to select the first signature in the XML document.
		/// 1 means to select the second signature in the XML document.
		/// 2 means to select the third signature in the XML document.
		/// 
		/// Example:
		/// 
		///  XmlDSig dsig = new XmlDSig();
		/// 
		///  // use the first signature
		///  dsig.Selector = 0;
		/// 
		///  // Verify the signature
		///  bool success = dsig.VerifySignature(true);
		/// 
		/// </summary>
		public unsafe int Selector {
			get {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null) {
				    return 0;
				}
			    return Module1.ckGetSelector(impl);
			}
			set {
			    ClsXmlDSig *impl = this.m_impl;
				if (impl == null)
				    return;
			    // The value is passed through unchecked. It is zero-based, so 0 selects the first
			    // signature and valid values run below NumSignatures.
			    Module1.ckSetSelector(impl,value);
			}
		}


		public unsafe Chilkat.Xml GetKeyInfo()
		{
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsXmlDSig *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return null;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return null;
			}
				
			impl->m_base.m_inEventCallback = false;
			// With no native object, a bad marker or a null native result, the caller gets null
			// rather than an empty Xml.
			ClsXml *retObj = Module1.ckGetKeyInfo(this.m_impl);
			if (retObj != ((ClsXml *)0x00000000)) {
			    // The flag becomes true only when an object came back. Otherwise it stays false
			    // from the step above.
			    m_impl->m_base.m_inEventCallback = true;
			}
			Chilkat.Xml objW = null;
			if (retObj != ((ClsXml *)0x00000000)) {
			    // The native pointer goes straight to the Xml wrapper, so callers must check the
			    // result for null.
			    objW = new Chilkat.Xml((void *)retObj);
			}
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return objW;
		}

		/// <summary>
		/// Returns the last public key information in the signature. 
		/// </summary>
		public unsafe Chilkat.PublicKey GetPublicKey()
		{
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsXmlDSig *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return null;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return null;
			}
				
			impl->m_base.m_inEventCallback = false;
			// Same rules as GetKeyInfo: null from the native call gives null here, and the flag is
			// only set on success.
			ClsPublicKey *retObj = Module1.ckGetPublicKey(this.m_impl);
			if (retObj != ((ClsPublicKey *)0x00000000)) {
			    m_impl->m_base.m_inEventCallback = true;
			}
			Chilkat.PublicKey objW = null;
			if (retObj != ((ClsPublicKey *)0x00000000)) {
			    objW = new Chilkat.PublicKey((void *)retObj);
			}
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return objW;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool HasEncapsulatedTimeStamp()
		{
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsXmlDSig *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			impl->m_base.m_inEventCallback = false;
			bool methodResult = Module1.ckHasEncapsulatedTimeStamp(this.m_impl);
			// The flag is set to true whatever the result was.
			m_impl->m_base.m_inEventCallback = true;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsReferenceExternal(int index)
		{
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsXmlDSig *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			impl->m_base.m_inEventCallback = false;
			// index reaches the native call with no range check here. The number of references
			// comes from NumReferences.
			bool methodResult = Module1.ckIsReferenceExternal(this.m_impl,index);
			m_impl->m_base.m_inEventCallback = true;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool VerifyReferenceDigest(int index)
		{
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsXmlDSig *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			impl->m_base.m_inEventCallback = false;
			bool methodResult = Module1.ckVerifyReferenceDigest(this.m_impl,index);
			m_impl->m_base.m_inEventCallback = true;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		/// <summary>
		/// Verifies the signature of an XML document.  
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool VerifySignature([MarshalAs(UnmanagedType.U1)]bool verifyReferenceDigests)
		{
		    System.Threading.Monitor.Enter(this.m_lockImpl);
		    ClsXmlDSig *impl = this.m_impl;
			if (impl ==  null) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
			if ((impl->m_magic != unchecked((int)0x991144AA))) {
			    System.Threading.Monitor.Exit(this.m_lockImpl);
				return false;
			}
				
			impl->m_base.m_inEventCallback = false;
			bool methodResult = Module1.ckVerifySignature(this.m_impl,verifyReferenceDigests);
			// Here the flag mirrors the result, unlike the other XmlDSig methods, which always set
			// it to true after the call.
			m_impl->m_base.m_inEventCallback = methodResult;
			System.Threading.Monitor.Exit(this.m_lockImpl);
			return methodResult;
		}

		/// <summary>
		/// Free the memory associated with this object.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool A_0)
		{
			// True comes from Dispose() and false from the finalizer path.
			if (A_0) {
				__unmanaged_dispose();
			} else {
				// Code for finalizer called by VM
				__unmanaged_finalize();
			}
		}

		/// <summary>
		/// Free the memory associated with this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}

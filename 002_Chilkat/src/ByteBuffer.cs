/*
 * Wraps a pointer to a native DataBuffer and exposes its length and contents as a byte array. A
 * null pointer reads as an empty buffer. Dispose sends explicit and non-explicit release down two
 * separate methods.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
    public partial class ByteBuffer : IDisposable {
        #region Native Unmanaged Code
        private unsafe DataBuffer* m_impl;
        #endregion

        /// <summary>
        /// Adopts a buffer pointer supplied by the caller instead of creating one.
        /// </summary>
        public unsafe ByteBuffer(void* impl) {
            this.m_impl = (DataBuffer*)impl;
        }

        /// <summary>
        /// Gets its buffer pointer from Module1.bek.
        /// </summary>
        public unsafe ByteBuffer() {
            this.m_impl = Module1.bek();
        }

        /// <summary>
        /// The length, in bytes, of the buffer. Can be zero (0).
        /// </summary>
        /// <value>The length.</value>
        public unsafe uint Length { 
            get {
                DataBuffer* impl = this.m_impl;
                // A null pointer reports zero without calling into native code.
                if (impl == null)
                    return 0;
                return Module1.awg(impl);
            }
        }

        public unsafe byte[] GetBytes() {
            DataBuffer* impl = this.m_impl;
            // Returns an empty array for a null pointer, which matches Length reporting zero.
            if (impl == null) { return new byte[0]; }
            // Pairs the data pointer from awf with the byte count from awg, cast from uint to int,
            // to build the array.
            return CkMarshal.UnmanagedToManaged(Module1.awf(this.m_impl), (int)Module1.awg(impl));
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // True means Dispose() was called directly. False takes the other release path.
            if (A_0) {
                this.iec();
            }
            else {
                this.ied();
            }
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/// <summary>
/// Sequential layout with Size set to 168 bytes, whatever the single 8-byte field declares.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 168)]
[UnsafeValueType]
internal struct _ckCharset
{
    private long storage;
}

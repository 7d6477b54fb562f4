/*
 * Allocates a 728-byte block with Module1.new and passes it to gzg, keeping the resulting
 * ClsSysUtil pointer. If gzg throws, the finally block deletes the block so it is not lost.
 * Dispose routes by its flag to ivc or ivd.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
    public partial class SysUtil : IDisposable {
        #region Native Unmanaged Code
        private unsafe ClsSysUtil* m_impl;
        #endregion

        public unsafe SysUtil() {
            ClsSysUtil* memory = (ClsSysUtil*)Module1.@new(728);
            // Stays false only when gzg throws, the one case where the finally block frees the
            // memory.
            bool constructed = false;
            ClsSysUtil* impl;
            try {
                // When new returns null, gzg is skipped and the stored pointer becomes null.
                impl = (memory != null) ? Module1.gzg(memory) : null;
                constructed = true;
            }
            finally {
                if (!constructed) {
                    Module1.delete((void*)memory);
                }
            }
            // Reached only after construction completes, because an exception leaves the
            // constructor before this line.
            this.m_impl = impl;
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            if (A_0) {
                this.ivc();
            }
            else {
                this.ivd();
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

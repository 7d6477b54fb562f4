/*
 * Owns a native ClsHtmlUtil pointer obtained from Module1.dmo and frees it through Module1.bnd.
 * Both release paths pass it as a ClsBase pointer and then null the field, so a repeated release
 * does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Chilkat {
    public class HtmlUtil : IDisposable {
        #region Native Unmanaged Code
        private unsafe ClsHtmlUtil* m_impl;
        #endregion

        public unsafe HtmlUtil() {
            this.m_impl = Module1.dmo();
        }

        /// <summary>
        /// Clears the field right after bnd, so a second Dispose finds null and skips the native
        /// call.
        /// </summary>
        private unsafe void ReleaseImpl() {
            ClsHtmlUtil* impl = this.m_impl;
            if (impl != null) {
                Module1.bnd((ClsBase*)impl);
                this.m_impl = null;
            }
        }

        /// <summary>
        /// Same steps as ReleaseImpl. Dispose(false) reaches this one.
        /// </summary>
        private unsafe void FinalizeImpl() {
            ClsHtmlUtil* impl = this.m_impl;
            if (impl != null) {
                Module1.bnd((ClsBase*)impl);
                this.m_impl = null;
            }
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0) {
            // Either branch leaves m_impl null, so later calls are harmless.
            if (A_0) {
                this.ReleaseImpl();
            }
            else {
                this.FinalizeImpl();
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

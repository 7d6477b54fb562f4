using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using Microsoft.Win32.SafeHandles;
using System.Security.Permissions;


namespace Obtanix.Utility
{
    /// <summary>
    /// Class that wraps the windows loadlibrary call and provides a way to look up funcitons within the library.
    /// </summary>
    /// <remarks>
    /// Guarantees that the library will not be freed until the handle is disposed.
    /// </remarks>
    /// 
    [SuppressUnmanagedCodeSecurity, HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    public sealed class Win32LibraryHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// A failed load gives a handle the base class treats as invalid; check IsInvalid, as no
        /// exception is thrown here.
        /// </summary>
        public static Win32LibraryHandle LoadLibrary(string path)
        {
            return ExternalLoadLibrary(path);
            
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode),
        ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        private static extern bool FreeLibrary(IntPtr moduleHandle);
        /// <summary>
        /// SetLastError lets Win32Exception pick up the load failure code.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "LoadLibrary", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern Win32LibraryHandle ExternalLoadLibrary(string path);
        /// <summary>
        /// GetProcAddress takes ANSI names only, so ExactSpelling with Ansi avoids an A or W suffix
        /// lookup.
        /// </summary>
        [DllImport("Kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr moduleHandle, string procedureName);

        /// <summary>
        /// Owns the handle, so ReleaseHandle frees the library on dispose or finalization.
        /// </summary>
        Win32LibraryHandle() : base(true) { }

        protected override bool ReleaseHandle()
        {
            return FreeLibrary(handle);
        }
        /// <summary>
        /// Gets the function from this library with the specified signature <typeparamref name="TDelegate"/>
        /// </summary>
        /// <typeparam name="TDelegate">A delegate type that describes the signature of the method to be retrieved from the library</typeparam>
        /// <param name="functionName">The name of the function</param>
        /// <returns>A delegate of type <typeparamref name="TDelegate" /> to be used to at runtime</returns>
        public TDelegate GetFunction<TDelegate>(string functionName) where TDelegate : class
        {
            TDelegate tDelegate = FindFunction<TDelegate>(functionName);
            if (tDelegate == null)
                throw new Exception(String.Format("Failed to find function ({0}) in library", functionName), new Win32Exception());
            return tDelegate;             
        }
        /// <summary>
        /// Tries to get the function from this library with the specified signature <typeparamref name="TDelegate"/>. 
        /// If it cannot be found, it will return null but will not throw an exception
        /// </summary>
        /// <typeparam name="TDelegate">A delegate type that describes the signature of the method to be retrieved from the library</typeparam>
        /// <param name="functionName">The name of the function</param>
        /// <returns>A delegate of type <typeparamref name="TDelegate" /> to be used to at runtime or null if it failes</returns>
        public TDelegate FindFunction<TDelegate>(string functionName) where TDelegate : class
        {
            IntPtr procaddress = GetProcAddress(handle, functionName);
            // The delegate is valid only while this handle keeps the library loaded.
            return (procaddress.Equals(IntPtr.Zero)) ? null : Marshal.GetDelegateForFunctionPointer(procaddress, typeof(TDelegate)) as TDelegate;
        }
    }
}

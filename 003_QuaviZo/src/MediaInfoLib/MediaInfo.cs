using System;
using System.Runtime.InteropServices;
using System.Text;

namespace MediaInfoLib
{
    /// <summary>
    /// Wrapper over the native MediaInfo library (libmediainfo.so.0, Debian package libmediainfo0v5),
    /// with the calls the program makes: Option, Open, Get, Close.
    /// The wide (wchar_t) entry points are used; wchar_t is 4 bytes (UTF-32) on Linux, so strings
    /// are marshalled by hand.
    /// </summary>
    public class MediaInfo
    {
        const string Lib = "libmediainfo.so.0";

        [DllImport(Lib)] static extern IntPtr MediaInfo_New();
        [DllImport(Lib)] static extern void MediaInfo_Delete(IntPtr handle);
        [DllImport(Lib)] static extern UIntPtr MediaInfo_Open(IntPtr handle, IntPtr fileName);
        [DllImport(Lib)] static extern void MediaInfo_Close(IntPtr handle);
        [DllImport(Lib)] static extern IntPtr MediaInfo_Option(IntPtr handle, IntPtr option, IntPtr value);
        [DllImport(Lib)] static extern IntPtr MediaInfo_GetI(IntPtr handle, StreamKind streamKind, UIntPtr streamNumber, UIntPtr parameter, InfoKind kindOfInfo);

        IntPtr handle;

        public MediaInfo()
        {
            handle = MediaInfo_New();
        }

        ~MediaInfo()
        {
            if (handle != IntPtr.Zero) MediaInfo_Delete(handle);
        }

        /// <summary>Opens a file; returns 1 when the library could read it, 0 otherwise.</summary>
        public int Open(string fileName)
        {
            IntPtr name = ToWide(fileName);
            try { return (int)MediaInfo_Open(handle, name); }
            finally { Marshal.FreeHGlobal(name); }
        }

        public void Close()
        {
            MediaInfo_Close(handle);
        }

        /// <summary>Sets or reads a library option; "Info_Version" answers "" when the version asked for is not supported.</summary>
        public string Option(string option, string value)
        {
            IntPtr o = ToWide(option), v = ToWide(value);
            try { return FromWide(MediaInfo_Option(handle, o, v)); }
            finally { Marshal.FreeHGlobal(o); Marshal.FreeHGlobal(v); }
        }

        /// <summary>Value of the parameter at index <paramref name="parameter"/> of stream number <paramref name="streamNumber"/>.</summary>
        public string Get(StreamKind streamKind, int streamNumber, int parameter)
        {
            return FromWide(MediaInfo_GetI(handle, streamKind, (UIntPtr)(uint)streamNumber, (UIntPtr)(uint)parameter, InfoKind.Text));
        }

        static IntPtr ToWide(string s)
        {
            byte[] bytes = Encoding.UTF32.GetBytes((s ?? "") + "\0");
            IntPtr p = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            return p;
        }

        static string FromWide(IntPtr p)
        {
            if (p == IntPtr.Zero) return "";
            int n = 0;
            while (Marshal.ReadInt32(p, n * 4) != 0) n++;
            byte[] bytes = new byte[n * 4];
            Marshal.Copy(p, bytes, 0, bytes.Length);
            return Encoding.UTF32.GetString(bytes);
        }
    }
}

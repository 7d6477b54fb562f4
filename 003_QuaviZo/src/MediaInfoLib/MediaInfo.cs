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
        [DllImport(Lib)] static extern IntPtr MediaInfo_Get(IntPtr handle, StreamKind streamKind, UIntPtr streamNumber, IntPtr parameter, InfoKind kindOfInfo, InfoKind kindOfSearch);

        /// <summary>
        /// The parameters the program asks for by number, in the numbering of MediaInfo 0.7 (the version it checks for),
        /// by name: later versions number them otherwise. Where the 0.7 lists leave a number open, the name follows the
        /// program's use (durations parsed as hh:mm:ss.mmm, sizes stripped of "pixels", the same caption for the same
        /// kind of value). Names the library renamed since (Resolution, Title/More) are given as it answers them now.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<StreamKind, string[]> Named07 = new System.Collections.Generic.Dictionary<StreamKind, string[]>
        {
            { StreamKind.General, new[] { "47=Format", "76=FileSize/String", "81=Duration/String3", "85=OverallBitRate_Mode/String",
                "87=OverallBitRate/String", "93=StreamSize/String", "114=Title", "115=Title_More", "147=Performer", "152=Composer",
                "157=Conductor", "168=WrittenBy", "179=EncodedBy", "183=Publisher", "186=Genre", "200=Recorded_Date",
                "201=Encoded_Date", "206=File_Modified_Date", "208=Encoded_Application", "231=Copyright", "259=Comment" } },
            { StreamKind.Video, new[] { "12=Format", "42=CodecID", "68=Duration/String3", "75=BitRate_Mode/String", "78=BitRate/String",
                "85=Width", "86=Width/String", "89=Height", "90=Height/String", "98=DisplayAspectRatio/String",
                "108=FrameRate/String", "125=BitDepth/String", "148=StreamSize/String" } },
            { StreamKind.Audio, new[] { "12=Format", "18=Format_Profile", "37=CodecID", "61=Duration/String3", "63=BitRate_Mode/String",
                "65=BitRate/String", "72=Channel(s)", "77=SamplingRate/String", "81=BitDepth/String", "110=StreamSize/String" } },
            { StreamKind.Image, new[] { "13=Format", "32=Width", "33=Width/String", "34=Height", "35=Height/String", "39=BitDepth/String" } },
        };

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

        /// <summary>Value of the parameter that index <paramref name="parameter"/> names in MediaInfo 0.7, of stream number <paramref name="streamNumber"/>.</summary>
        public string Get(StreamKind streamKind, int streamNumber, int parameter)
        {
            string[] named;
            string name = Named07.TryGetValue(streamKind, out named) ? Array.Find(named, n => n.StartsWith(parameter + "=")) : null;
            if (name == null)
                return FromWide(MediaInfo_GetI(handle, streamKind, (UIntPtr)(uint)streamNumber, (UIntPtr)(uint)parameter, InfoKind.Text));
            IntPtr p = ToWide(name.Substring(name.IndexOf('=') + 1));
            try { return FromWide(MediaInfo_Get(handle, streamKind, (UIntPtr)(uint)streamNumber, p, InfoKind.Text, InfoKind.Name)); }
            finally { Marshal.FreeHGlobal(p); }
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

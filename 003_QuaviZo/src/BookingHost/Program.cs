using System;
using System.Configuration;
using System.IO;
using Mono.Unix;
using Mono.Unix.Native;
using QuaviZo.booking;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("QuaviZo.Tests")]

namespace QuaviZo.BookingHost
{
    /// <summary>
    /// Start of the booking engine: bookingSystem in mode 0 (it loads the configurations and starts its tasks),
    /// run until SIGINT (Ctrl+C) or SIGTERM, then arreteTasks.
    /// Usage: BookingHost.exe [BraraLinDir [localDir]] (else appSettings BraraLinDir / localDir; localDir holds logBooking.txt;
    /// a relative BraraLinDir is taken from the directory the host is started in).
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string dir = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["BraraLinDir"];
            string localDir = args.Length > 1 ? args[1] : ConfigurationManager.AppSettings["localDir"];
            if (string.IsNullOrEmpty(localDir)) localDir = dir;
            bookingSystem bs = Start(dir, localDir);
            if (!bs.success)
            {
                Console.Error.WriteLine("booking engine not started: " + bs.error + " (see " + localDir + "/logBooking.txt)");
                bs.arreteTasks();
                return 1;
            }
            Console.WriteLine("booking engine started");
            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) });
            bs.arreteTasks();
            Console.WriteLine("booking engine stopped");
            return 0;
        }

        /// <summary>The engine's relative folders (jobsV2, errorJobs) are those it creates under BraraLinDir\prive\dotnet\TELREVEXBooking.</summary>
        internal static bookingSystem Start(string dir, string localDir)
        {
            dir = Path.GetFullPath(dir);
            localDir = Path.GetFullPath(localDir);
            string work = Path.Combine(dir, "prive", "dotnet", "TELREVEXBooking");
            Directory.CreateDirectory(work);
            Directory.CreateDirectory(localDir);
            Environment.CurrentDirectory = work;
            return new bookingSystem(dir, localDir, 0);
        }
    }
}

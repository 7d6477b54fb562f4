// The web site's engine cache (TORRIDOR.Models.ThreadWorker) drives the booking engine, whose class is internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TORRIDOR")]
// So do the engine's own start (BookingHost) and its tests.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("BookingHost")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("QuaviZo.Tests")]

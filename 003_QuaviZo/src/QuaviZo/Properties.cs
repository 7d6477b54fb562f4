// The web site's engine cache (TORRIDOR.Models.ThreadWorker) drives the booking engine, whose class is internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TORRIDOR")]

using System.Runtime.CompilerServices;

// The tests drive Session, which is internal, as SharedSerial creates it.
[assembly: InternalsVisibleTo("Obtanix.Servlink.Tests")]

using System.Runtime.CompilerServices;

// The GUI (ZenlaLix) uses Navi's internal messaging helpers and message args.
[assembly: InternalsVisibleTo("LaserMarkerNAVIsmart")]

using System.Runtime.CompilerServices;

// The GUI (010) uses Navi's internal messaging helpers and message args.
[assembly: InternalsVisibleTo("LaserMarkerNAVIsmart")]

using System.Runtime.CompilerServices;

// The tests reach the backup archive classes, which are internal, as the program does.
[assembly: InternalsVisibleTo("LmCore.Tests")]
// LmUtil builds the backup and restore services and the session managers itself, and Navi reaches
// the internal logging and editing helpers, as they do with LmData.
[assembly: InternalsVisibleTo("LmUtil")]
[assembly: InternalsVisibleTo("Navi")]

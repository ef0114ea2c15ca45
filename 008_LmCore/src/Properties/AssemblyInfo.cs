using System.Runtime.CompilerServices;

// The tests reach the backup archive classes, which are internal, as the program does.
[assembly: InternalsVisibleTo("LmCore.Tests")]

using System.Runtime.CompilerServices;

// Assemblies built on LmData that use its internal members.
[assembly: InternalsVisibleTo("LmVect")]
[assembly: InternalsVisibleTo("LmConv")]
[assembly: InternalsVisibleTo("LmConv.Tests")]
[assembly: InternalsVisibleTo("LmCore.Tests")]
[assembly: InternalsVisibleTo("LmCore.Conversion")]
[assembly: InternalsVisibleTo("LmCore")]
[assembly: InternalsVisibleTo("Navi")]
[assembly: InternalsVisibleTo("LmUtil")]

using System.Runtime.CompilerServices;

// LmCore reads legacy files through the internal converters (Conversion/CompatibleBackupFileReader.cs).
[assembly: InternalsVisibleTo("LmCore")]
[assembly: InternalsVisibleTo("LmCore.Conversion.Tests")]

using System.Runtime.CompilerServices;

// LmCore の Packaging の読み書きクラスは OriginalFileReader / OriginalFileWriter を継承する。
[assembly: InternalsVisibleTo("LmCore")]
[assembly: InternalsVisibleTo("LmConv.Tests")]

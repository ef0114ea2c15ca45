using System.Runtime.CompilerServices;

// 008 の VectorHelper などが内部のクラスを使う。
[assembly: InternalsVisibleTo("LmCore")]
[assembly: InternalsVisibleTo("LmVect.Tests")]
[assembly: InternalsVisibleTo("LmUtil")]

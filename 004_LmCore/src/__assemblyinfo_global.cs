using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyVersion("3.5.4.31017")]
[assembly: AssemblyFileVersion("3.5.4.31017")]
// The spec version of the files this build writes: the product version without its revision.
[assembly: AssemblyMetadata("SpecVersion", "3.5.4")]
[assembly: ComVisible(false)]

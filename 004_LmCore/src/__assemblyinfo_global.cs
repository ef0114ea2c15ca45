using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyVersion("3.5.4.31017")]
[assembly: AssemblyFileVersion("3.5.4.31017")]
[assembly: ComVisible(false)]

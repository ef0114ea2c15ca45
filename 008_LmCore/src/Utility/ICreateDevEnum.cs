/*
 * Declares the COM interface ICreateDevEnum by its GUID; PreserveSig makes CreateClassEnumerator
 * return its HRESULT as an int instead of throwing.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace LmCore.Utility
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("29840822-5B84-11D0-BD3B-00A0C911CE86")]
    interface ICreateDevEnum
    {
        [PreserveSig]
        int CreateClassEnumerator(
          [In] ref System.Guid deviceClass,
          out IEnumMoniker enumMoniker,
          [In] int flags);
    }
}

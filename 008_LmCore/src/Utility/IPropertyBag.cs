/*
 * Declares the COM IPropertyBag interface by its GUID. Read and Write take the property name as a
 * wide string and the value marshalled as a VARIANT, and PreserveSig makes both return HRESULTs as
 * int.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LmCore.Utility
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("55272A00-42CB-11CE-8135-00AA004BB851")]
    interface IPropertyBag
    {
        [PreserveSig]
        int Read(
            [In, MarshalAs(UnmanagedType.LPWStr)] string propertyName,
            [In, Out, MarshalAs(UnmanagedType.Struct)] ref object value,
            [In] System.IntPtr errorLog);

        [PreserveSig]
        int Write(
            [In, MarshalAs(UnmanagedType.LPWStr)] string propertyName,
            [In, MarshalAs(UnmanagedType.Struct)] ref object value);
    }
}

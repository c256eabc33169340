/*
 * Dispatch-only declaration of Excel's Interior interface with only Color, passed as a VARIANT
 * object and reached by its DispId.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType((short) 2), Guid("00020870-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Interior
    {
        [DispId(0x63)]
        object Color { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
    }
}

/*
 * Dispatch-only declaration of Excel's Font interface, limited to Bold and Color. Both are passed
 * as VARIANT objects and reached by DispId. The Guid and TypeIdentifier tie it to Excel's type.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, InterfaceType((short) 2), Guid("0002084D-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Font
    {
        [DispId(0x60)]
        object Bold { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(0x63)]
        object Color { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
    }
}

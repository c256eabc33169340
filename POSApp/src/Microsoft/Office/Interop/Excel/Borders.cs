/*
 * Declares Excel's Borders COM interface with only the members this program uses. TypeIdentifier
 * and the Guid mark it for type equivalence with Excel's own interface. InterfaceType 2 makes
 * calls go through IDispatch, so each member is found by its DispId. IEnumerable lets foreach walk
 * the individual borders.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, DefaultMember("_Default"), TypeIdentifier, InterfaceType((short) 2), Guid("00020855-0000-0000-C000-000000000046")]
    public interface Borders : IEnumerable
    {
        /// <summary>
        /// Property values cross COM as VARIANTs, so they are typed object. The DispId has to match
        /// Excel's.
        /// </summary>
        [DispId(0x77)]
        object LineStyle { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }

        [DispId(120)]
        object Weight { [return: MarshalAs(UnmanagedType.Struct)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
    }
}

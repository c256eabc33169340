/*
 * Enum for QuickBooks file open modes in the QBXMLRP2 COM library. The explicit values must match
 * that type library's numbering.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBXMLRP2Lib
{
    [Guid("1BF2FE55-3BE7-44F7-AEC4-157814B73ADB")]
    [TypeIdentifier("4351618F-9059-4A79-B638-DCB8B97B3262", "Interop.QBXMLRP2Lib.QBFileMode")]
    public enum QBFileMode
    {
        qbFileOpenSingleUser = 0,
        qbFileOpenMultiUser = 1,
        qbFileOpenDoNotCare = 2,
    }
}

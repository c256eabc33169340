/*
 * Connection kinds for the QBXMLRP2 COM library. The values are implicit, counting from 0 in
 * declaration order, so reordering changes what COM receives.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.QBXMLRP2Lib
{
    [TypeIdentifier("4351618F-9059-4A79-B638-DCB8B97B3262", "Interop.QBXMLRP2Lib.QBXMLRPConnectionType")]
    public enum QBXMLRPConnectionType
    {
        unknown,
        localQBD,
        remoteQBD,
        localQBDLaunchUI,
        remoteQBOE,
    }
}

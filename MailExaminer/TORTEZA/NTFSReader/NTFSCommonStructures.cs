/*
 * Declares fields for one NTFS attribute list entry: type, length, name size and offset, VCN and
 * record ID.
 */
using System;

namespace TORTEZA.NTFSReader
{
    internal class NTFSCommonStructures
    {
        internal class ATTRIB_LIST_ENTRY
        {
            internal uint dwType;
            internal UInt16 wLen;
            internal byte bytNameLen;
            internal byte bytOffSetToName;
            internal ulong ulVCN;
            internal uint uiUniqueRecID;
        }
    }
}

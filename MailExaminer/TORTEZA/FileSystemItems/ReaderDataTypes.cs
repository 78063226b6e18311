/*
 * Describes one reader as public fields: its name, file extension, file type, and flags for scan
 * state, scan support and multiple folder entries.
 */
using System;

namespace TORTEZA.FileSystemItems
{
    [Serializable]
    public class ReaderDetails
    {
        public string strReaderName;
        public string strFileExtension;
        public FileType Ftype;
        public bool _bool_Scan_Active;
        public bool _bool_Scan_Supported;
        public bool _bool_Folder_Entries_multiple;
    }
}

using System;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Which mail-store file kinds a scan reports; ALL reports every file.
    /// </summary>
    [Serializable]
    public class SCAN_FILTER
    {
        /// <summary>
        /// Stored in the NTFS reader's state, which Serialize writes with BinaryFormatter, hence
        /// [Serializable].
        /// </summary>
        public bool ALL;
        public bool EDB;
        public bool OST;
        public bool PST;
        public bool BAT;
        public bool DBX;
        public bool EML;
        public bool MSG;
        public bool NSF;
        public bool OLM;
        public bool MBOX;
        public bool OLK;
    }
}

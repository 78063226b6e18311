namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// What a storage reader hands to the file system reader of a partition.
    /// </summary>
    public class FileSystemReaderParams
    {
        #region Members
        private string m_strDriveFilePath;
        private string m_strReaderID;
        private string m_strPartitionName;
        private byte[] m_btBootSectorBlock;
        /// <summary>
        /// Unlike the item types, this class is not marked Serializable, so BinaryFormatter cannot
        /// store it.
        /// </summary>
        private PartitionInfo m_objPartitionInfo;
        #endregion

        #region Properties
        /// <summary>path of the image file on this machine</summary>
        public string DriveFilePath
        {
            get { return m_strDriveFilePath; }
            set { m_strDriveFilePath = value; }
        }
        public string ReaderID
        {
            get { return m_strReaderID; }
            set { m_strReaderID = value; }
        }
        public string PartitionName
        {
            get { return m_strPartitionName; }
            set { m_strPartitionName = value; }
        }
        /// <summary>the first sector of the volume (or of the image)</summary>
        public byte[] BootSectorBlock
        {
            get { return m_btBootSectorBlock; }
            set { m_btBootSectorBlock = value; }
        }
        public PartitionInfo PartitionInfo
        {
            get { return m_objPartitionInfo; }
            set { m_objPartitionInfo = value; }
        }
        #endregion

        /// <summary>
        /// Sets nothing. Every member stays null until the storage reader fills it, and a file
        /// system reader gets no defaults.
        /// </summary>
        public FileSystemReaderParams()
        { }
    }
}

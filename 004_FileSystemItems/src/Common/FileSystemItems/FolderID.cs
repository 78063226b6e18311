using System;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Identifies a folder: its node number in the file system and the partition it belongs to.
    /// </summary>
    [Serializable]
    public class FolderID
    {
        #region Members
        private long m_lngFolderNodeNumber;
        private PartitionId m_objPartitionId;
        #endregion

        #region Properties
        public long FolderNodeNumber
        {
            get { return m_lngFolderNodeNumber; }
            set { m_lngFolderNodeNumber = value; }
        }
        public PartitionId PartitionID
        {
            get { return m_objPartitionId; }
            set { m_objPartitionId = value; }
        }
        #endregion

        public FolderID()
        { }
    }
}

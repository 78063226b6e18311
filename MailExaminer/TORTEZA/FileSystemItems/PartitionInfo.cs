/*
 * Stores the geometry and identity of one partition: label, file system type, total space, byte
 * and sector offsets, cluster and sector sizes, and its PartitionId. The class has no logic. Each
 * property only stores what a caller sets, and none is derived from another.
 */
using System;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// The referenced PartitionId is also marked Serializable, which BinaryFormatter needs in order
    /// to serialize this object while that property is set.
    /// </summary>
    [Serializable]
    public class PartitionInfo
    {
        #region Members
        private string m_strPartitionLabel;
        private FileSystemType m_enmFileSystemType;
        private long m_lngTotalSpace;
        private long m_lngOffset;
        private long m_uiOffsetInSectors;
        private long m_lngBytesPerCluster;
        private long m_lngSectorsPerCluster;
        private long m_lngBytesPerSectors;
        private PartitionId m_objPartitionId;
        #endregion

        #region Properties
        public string PartitionLabel
        {
            get { return m_strPartitionLabel; }
            set { m_strPartitionLabel = value; }
        }
        public FileSystemType FileSystemType
        {
            get { return m_enmFileSystemType; }
            set { m_enmFileSystemType = value; }
        }
        public long BytesPerSectors
        {
            get { return m_lngBytesPerSectors; }
            set { m_lngBytesPerSectors = value; }
        }

        public long SectorsPerCluster
        {
            get { return m_lngSectorsPerCluster; }
            set { m_lngSectorsPerCluster = value; }
        }
        /// <summary>
        /// Not computed from SectorsPerCluster and BytesPerSectors; nothing here keeps the three
        /// values in step.
        /// </summary>
        public long BytesPerCluster
        {
            get { return m_lngBytesPerCluster; }
            set { m_lngBytesPerCluster = value; }
        }
        public long TotalSpace
        {
            get { return m_lngTotalSpace; }
            set { m_lngTotalSpace = value; }
        }
        /// <summary>
        /// Kept separately from Offset, and neither value is converted into the other here.
        /// </summary>
        public long OffsetInSectors
        {
            get { return m_uiOffsetInSectors; }
            set { m_uiOffsetInSectors = value; }
        }
        public long Offset
        {
            get { return m_lngOffset; }
            set { m_lngOffset = value; }
        }   
        public PartitionId PartitionID  
        {
            get { return m_objPartitionId; }
            set { m_objPartitionId = value; }
        }
        #endregion

        public PartitionInfo()
        {  }
    }
}

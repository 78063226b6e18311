/*
 * Names a folder by its node number and its partition. The text constructor builds both from text
 * parts, and the properties let a reader set them one by one.
 */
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

        public FolderID(string p_strReaderId, string p_strPartitionId, string p_strFolderNodeNumber)
        {
            m_objPartitionId = new PartitionId(p_strReaderId, p_strPartitionId);
            // long.Parse throws on null, on text such as "12a" and on numbers beyond the range of
            // long, so the object is never made from bad text.
            m_lngFolderNodeNumber = long.Parse(p_strFolderNodeNumber);
        }
    }
}

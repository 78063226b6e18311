using System;

namespace TORTEZA.FileSystemItems
{
    /// <summary>
    /// Identifies a file: its node number in the file system and its parent folder.
    /// </summary>
    [Serializable]
    public class FileID
    {
        #region Members
        private long m_lngFileNodeNumber;
        private FolderID m_objParentFolderID;
        #endregion

        #region Properties
        public long FileNodeNumber
        {
            get { return m_lngFileNodeNumber; }
            set { m_lngFileNodeNumber = value; }
        }
        public FolderID ParentFolderID
        {
            get { return m_objParentFolderID; }
            set { m_objParentFolderID = value; }
        }
        #endregion

        /// <summary>
        /// Builds an empty FileID. ParentFolderID stays null and FileNodeNumber stays 0 until the
        /// setters are used.
        /// </summary>
        public FileID()
        { }
    }
}

/*
 * Carries one folder that a reader reports: its names, path, kind, identity, parent node, three
 * dates and deleted flag. All are plain properties with no checks.
 */
using System;

namespace TORTEZA.FileSystemItems
{
    [Serializable]
    public class SysFolder
    {
        #region Members
        private string m_strName;
        private string m_strShortName;
        private string m_strFolderPath;
        /// <summary>
        /// An unset kind reads as NONE, the same value as eNORMAL and Normal, so the folder counts
        /// as an ordinary one.
        /// </summary>
        private SysFolderType m_enmFolderType;
        private FolderID m_objFolderID;
        /// <summary>
        /// Unlike FolderID, which pairs a node number with its partition, the parent here is a bare
        /// node number with no partition.
        /// </summary>
        private long m_lngParentFolderID;
        /// <summary>
        /// Dates that a reader does not set stay at DateTime.MinValue.
        /// </summary>
        private DateTime m_dtCreated;
        private DateTime m_dtModified;
        private DateTime m_dtLastAccess;
        /// <summary>
        /// The deleted flag stays false unless a reader sets it.
        /// </summary>
        private bool m_blDeleted;
        #endregion

        #region Properties
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
        public string ShortName
        {
            get { return m_strShortName; }
            set { m_strShortName = value; }
        }
        public string FolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }
        public SysFolderType FolderType
        {
            get { return m_enmFolderType; }
            set { m_enmFolderType = value; }
        }
        public FolderID FolderID
        {
            get { return m_objFolderID; }
            set { m_objFolderID = value; }
        }
        public long ParentFolderID
        {
            get { return m_lngParentFolderID; }
            set { m_lngParentFolderID = value; }
        }
        public DateTime Created
        {
            get { return m_dtCreated; }
            set { m_dtCreated = value; }
        }
        public DateTime Modified
        {
            get { return m_dtModified; }
            set { m_dtModified = value; }
        }
        public DateTime LastAccess
        {
            get { return m_dtLastAccess; }
            set { m_dtLastAccess = value; }
        }
        public bool Deleted
        {
            get { return m_blDeleted; }
            set { m_blDeleted = value; }
        }
        #endregion

        public SysFolder()
        { }
    }
}

/*
 * Describes one file found by a reader: names, paths, parent folders, timestamps, sizes, offset
 * and size lists, deletion and residency flags, untyped reader stream handles, and the path of a
 * saved copy. Every member is a plain property with no checks. The constructor sets nothing, so
 * all lists are null until a reader fills them. EDBFile copies most of these properties from an
 * existing SysFile, and the Serializable mark lets ObjectConverter turn an instance into text.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.FileSystemItems
{
    [Serializable]
    public class SysFile
    {
        #region Members
        //Input Members
        private string m_strName;
        private string m_strShortName;
        /// <summary>
        /// This is a list rather than one string. EDBFile.AddStmFileAttributes iterates it, so it
        /// must not be null when that method receives this file with a name ending in stm.
        /// </summary>
        private List<string> m_lstFilePath;
        private List<string> m_strParentFolderNames;
        private List<FolderID> m_lstParentFolderIDs;
        private DateTime m_dtCreated;
        private DateTime m_dtModified;
        private DateTime m_dtLastAccess;
        /// <summary>
        /// Shared by reference when EDBFile copies a SysFile, so a change to the list through one
        /// object shows in the other.
        /// </summary>
        private List<long> m_lstOffsets;
        private List<long> m_lstSizes;
        private long m_lngSizeOnDisk;
        private long m_lngActualSize;
        private FileID m_objFileID;
        private bool m_blDeleted;
        private bool m_blDataResident;
        /// <summary>
        /// Serialized with the rest of the object. A stored value whose type is not marked
        /// Serializable makes BinaryFormatter throw, and ObjectToString then returns null.
        /// </summary>
        private object m_objVMReaderStream;
        private object m_objReaderStream;

        //For holding saved file.
        private string m_strSavedFilePath;
        /// <summary>
        /// This field and the two after it, together with the saved file path and both stream
        /// fields, are not copied by the EDBFile constructor that takes a SysFile.
        /// </summary>
        private string m_strFolderPath;
        /// <summary>
        /// Held as a plain int; no enum type is applied to it here.
        /// </summary>
        private int m_filePermissionEnum;
        private FileSystemType m_fileSystemType;
        #endregion

        #region Properties
        public object ReaderStream
        {
            get { return m_objReaderStream; }
            set { m_objReaderStream = value; }
        }

        public object VMReaderStream
        {
            get { return m_objVMReaderStream; }
            set { m_objVMReaderStream = value; }
        }
        public string SavedFilePath
        {
            get { return m_strSavedFilePath; }
            set { m_strSavedFilePath = value; }
        }

        public string FolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
        public bool Deleted
        {
            get { return m_blDeleted; }
            set { m_blDeleted = value; }
        }

        public bool IsDataResident
        {
            get { return m_blDataResident; }
            set { m_blDataResident = value; }
        }

        public List<FolderID> ParentFolderIDs
        {
            get { return m_lstParentFolderIDs; }
            set { m_lstParentFolderIDs = value; }
        }
        public string ShortName
        {
            get { return m_strShortName; }
            set { m_strShortName = value; }
        }
        public List<string> FilePath
        {
            get { return m_lstFilePath; }
            set { m_lstFilePath = value; }
        }
        public List<string> ParentFolderNames
        {
            get { return m_strParentFolderNames; }
            set { m_strParentFolderNames = value; }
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
        public List<long> Offsets
        {
            get { return m_lstOffsets; }
            set { m_lstOffsets = value; }
        }
        public List<long> Sizes
        {
            get { return m_lstSizes; }
            set { m_lstSizes = value; }
        }
        public long SizeOnDisk
        {
            get { return m_lngSizeOnDisk; }
            set { m_lngSizeOnDisk = value; }
        }
        public long ActualSize
        {
            get { return m_lngActualSize; }
            set { m_lngActualSize = value; }
        }
        public FileID FileID
        {
            get { return m_objFileID; }
            set { m_objFileID = value; }
        }
        public int FilePermissionsEnum
        {
            get { return m_filePermissionEnum; }
            set { m_filePermissionEnum = value; }
        }
        public FileSystemType CurrentFileSystemType
        {
            get { return m_fileSystemType; }
            set { m_fileSystemType = value; }
        }
        #endregion
        public SysFile()
        {
        }
    }
}

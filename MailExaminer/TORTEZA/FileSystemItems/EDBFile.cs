/*
 * Extends SysFile with the location of a companion file whose name ends in stm: its path and its
 * lists of offsets and sizes. An EDBFile is built by copying an existing SysFile.
 * AddStmFileAttributes is then called with the stm SysFile to fill the three STM members, which
 * are empty or null until then.
 */
using System;
using System.Collections.Generic;

namespace TORTEZA.FileSystemItems
{
    [Serializable]
    public class EDBFile : SysFile
    {
        private string m_strSTMPath;
        private List<long> m_lngSTMOffsets;
        private List<long> m_lngSTMSizes;

        public string STMPath
        {
            get { return m_strSTMPath; }
            set { m_strSTMPath = value; }
        }
        public List<long> STMSizes
        {
            get { return m_lngSTMSizes; }
            set { m_lngSTMSizes = value; }
        }
        public List<long> STMOffsets
        {
            get { return m_lngSTMOffsets; }
            set { m_lngSTMOffsets = value; }
        }

        /// <summary>
        /// Offsets and Sizes here are the inherited SysFile lists; the STM lists stay at their
        /// default null.
        /// </summary>
        public EDBFile()
            : base()
        {
            STMPath = string.Empty;
            Offsets = null;
            Sizes = null;
        }

        /// <summary>
        /// Copies the SysFile properties one by one, and the lists are shared by reference rather
        /// than cloned. SavedFilePath, FolderPath, both reader streams, FilePermissionsEnum and
        /// CurrentFileSystemType are not copied and keep their defaults.
        /// </summary>
        public EDBFile(SysFile p_objFile)
            : base()
        {
            ActualSize = p_objFile.ActualSize;
            Created = p_objFile.Created;
            Deleted = p_objFile.Deleted;
            FileID = p_objFile.FileID;
            FilePath = p_objFile.FilePath;
            IsDataResident = p_objFile.IsDataResident;
            LastAccess = p_objFile.LastAccess;
            Modified = p_objFile.Modified;
            Name = p_objFile.Name;
            Offsets = p_objFile.Offsets;
            ParentFolderIDs = p_objFile.ParentFolderIDs;
            ParentFolderNames = p_objFile.ParentFolderNames;
            ShortName = p_objFile.ShortName;
            SizeOnDisk = p_objFile.SizeOnDisk;
            Sizes = p_objFile.Sizes;
            STMPath = string.Empty;
            STMOffsets = null;
            STMSizes = null;
        }

        /// <summary>
        /// The STM offsets and sizes are taken even when no path in FilePath ends in stm; in that
        /// case STMPath keeps its previous value.
        /// </summary>
        public void AddStmFileAttributes(SysFile p_objFile)
        {
            if (p_objFile == null) return;
            // The check ignores case, so "Mail.STM" passes while "Mail.edb" returns without any
            // change.
            if (string.IsNullOrEmpty(p_objFile.Name) || !p_objFile.Name.ToLower().EndsWith("stm")) return;

            foreach (string strFilePath in p_objFile.FilePath)
            {
                if (!(string.IsNullOrEmpty(strFilePath)) && strFilePath.ToLower().EndsWith("stm"))
                {
                    this.STMPath = strFilePath; break;
                }
            }

            this.STMOffsets = p_objFile.Offsets;
            this.STMSizes = p_objFile.Sizes;
        }
    }
}

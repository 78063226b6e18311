using System.Collections.Generic;
using TORTEZA.FileSystemItems;

namespace TORTEZA.Storage
{
    public delegate void FileFound(SysFile p_objFile);
    public delegate void FolderFound(SysFolder p_objFolder);
    public delegate void UpdateProgress(int p_intPercent);
    public delegate void PartitionFound(PartitionInfo p_objPartition);

    /// <summary>
    /// A reader of one evidence image (raw, E01, DMG, L01/Lx01), as the host drives it.
    /// </summary>
    public interface IStorageReader
    {
        string ReaderID { get; set; }
        string FilePath { get; set; }
        SysFile FileToPreview { get; set; }

        event FileFound eFileFound;
        event FolderFound eFolderFound;
        event UpdateProgress eUpdatePercent;
        event PartitionFound ePartitionFound;

        bool Scan(FSReaderScanParams p_objScanParams);
        void StopScan();
        void GetAllFiles();
        SysFile[] GetFiles(FileID[] p_objFileIDs);
        bool GetFolderFiles(FolderID p_objFolderID);
        List<SysFolder> GetSubFolders(FolderID p_objFolderID);
        PartitionInfo[] GetPartitions();
        void GetRootDirectoryFiles();
        int Read(out byte[] p_btBuffer, long p_lngOffset, int p_intSize);
        int Read(FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize);
        void Search(SearchReaderParams p_objSearchParams);
        bool Serialize(string p_strFilePath);
    }

    /// <summary>
    /// What a host gives a storage reader factory.
    /// </summary>
    public class StorageParams
    {
        private FileSystemReaderParams m_objFileSystemReaderParams;

        public FileSystemReaderParams FileSystemReaderParams
        {
            get { return m_objFileSystemReaderParams; }
            set { m_objFileSystemReaderParams = value; }
        }
    }

    /// <summary>
    /// Makes the storage reader of one image kind.
    /// </summary>
    public abstract class IStorageFactory
    {
        public abstract IStorageReader CreateInstance(StorageParams p_objStorageParams);
    }
}

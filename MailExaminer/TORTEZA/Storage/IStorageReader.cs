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

        /// <summary>
        /// The host subscribes to these before calling Scan, and the events raised during the scan
        /// are how found items reach it.
        /// </summary>
        event FileFound eFileFound;
        event FolderFound eFolderFound;
        event UpdateProgress eUpdatePercent;
        event PartitionFound ePartitionFound;

        /// <summary>
        /// The host reports false as a failed scan but still saves the files it was handed.
        /// </summary>
        bool Scan(FSReaderScanParams p_objScanParams);
        void StopScan();
        void GetAllFiles();
        SysFile[] GetFiles(FileID[] p_objFileIDs);
        bool GetFolderFiles(FolderID p_objFolderID);
        List<SysFolder> GetSubFolders(FolderID p_objFolderID);
        PartitionInfo[] GetPartitions();
        void GetRootDirectoryFiles();
        /// <summary>
        /// Returns how many bytes were placed at the start of the buffer. The host treats zero or
        /// less as a failed read and gives up on that file.
        /// </summary>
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
        /// <summary>
        /// The host treats a null result as an unsupported image.
        /// </summary>
        public abstract IStorageReader CreateInstance(StorageParams p_objStorageParams);
    }

    /// <summary>
    /// A reader of logical evidence (L01, Lx01) that extracts files as the host asks for them.
    /// </summary>
    public interface IStorageReader2 : IStorageReader
    {
        /// <summary>
        /// The host calls this after Scan, and only on readers that implement this interface.
        /// </summary>
        void GetAllFiles(StorageParams2 p_objStorageParams2);
        SysFile[] GetFiles(FileID[] p_objFileIDs, StorageParams2 p_objStorageParams2);
        bool GetFolderFiles(FolderID p_objFolderID, StorageParams2 p_objStorageParams2);
        List<SysFolder> GetSubFolders(FolderID p_objFolderID, StorageParams2 p_objStorageParams2);
    }

    /// <summary>
    /// Where and whether a logical evidence reader writes the files it is asked for.
    /// </summary>
    public class StorageParams2 : StorageParams
    {
        private string m_strExtractionPath;
        private SCAN_MODE m_enmScanMode;

        /// <summary>the folder the files are written into</summary>
        public string Extraction_Path
        {
            get { return m_strExtractionPath; }
            set { m_strExtractionPath = value; }
        }
        /// <summary>files are written in SCAN_MODE.IMAGE only</summary>
        public SCAN_MODE ScanMode
        {
            get { return m_enmScanMode; }
            set { m_enmScanMode = value; }
        }
    }
}

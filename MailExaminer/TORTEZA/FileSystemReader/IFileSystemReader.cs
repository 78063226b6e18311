using System.Collections.Generic;
using TORTEZA.FileSystemItems;

namespace TORTEZA.FileSystemReader
{
    /// <summary>reads p_lngSize bytes at an absolute image offset; returns the count read, 0 or -1 at the end</summary>
    public delegate int DelGetBuffer(out byte[] btBuffer, long lngOffset, long lngSize);
    public delegate void DelFileFound(SysFile objFile);
    public delegate void DelFolderFound(SysFolder objFolder);
    /// <summary>
    /// NTFSReader sends only values above the last one it sent during a scan.
    /// </summary>
    public delegate void UpdatePercent(int Percent);
    /// <summary>maps an offset of the file system onto the image; a result of 0 or less keeps the offset</summary>
    public delegate long DelGetActualOffset(long lngOffset);

    /// <summary>
    /// A file system reader (FAT32, NTFS) of one partition, fed with image bytes by its storage reader.
    /// </summary>
    public interface IFileSystemReader
    {
        string ReaderID { get; set; }
        /// <summary>
        /// Byte offset of the partition in the image; NTFSReader adds it to partition-relative
        /// offsets before every buffer request.
        /// </summary>
        long PartitionOffset { get; set; }

        event DelGetBuffer eGetBufferEvent;
        event DelFileFound eFileFoundEvent;
        event DelFolderFound eFolderFoundEvent;
        event UpdatePercent eUpdatePercent;
        event DelGetActualOffset eGetActualOffset;

        bool NormalScan(FSReaderScanParams p_objScanParams);
        bool FormattedScan(FSReaderScanParams p_objScanParams);
        /// <summary>
        /// Sets a flag that the scan loops test between records; it does not wait for them.
        /// </summary>
        void StopScan();
        SysFile[] ReadFileNodes(FileID[] p_objFileIDs);
        object[] GetFolderObjects(FolderID p_objFolderID);
        List<SysFile> GetRootDirectoryFiles();
        void GetAllFiles();
        PartitionInfo GetPartitionInfo(byte[] p_btBootSector, long p_lngRelativeOffset);
        int Read(FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize);
        bool SaveFile(object p_objSaveFileParam);
        bool Serialize(string p_strFilePath);
        bool DeSerialize(string p_strFilePath);
    }
}

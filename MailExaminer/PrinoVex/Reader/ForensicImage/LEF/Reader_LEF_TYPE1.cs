/*
 * Extracts the files stored in a segmented evidence image and reports them through events. Scan
 * must run first. It reads the header from the first segment and raises a placeholder partition. A
 * SegmentFile_L01 reader then builds the file and folder maps from the LTREE section of the last
 * segment and reads the volume entry from the first segment. GetAllFiles, GetFiles and
 * GetFolderFiles then stream each file's bytes by reading chunks in order through the segment
 * files, tracking a running logical offset, and write the bytes to disk. These calls share the two
 * maps, the volume entry, the header's compression setting and the stop flag set by StopScan.
 */
using System;
using System.Collections.Generic;
using System.IO;

using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using Logger;
using PrinoVex.Reader.ForensicImage.LEF.Models;

namespace PrinoVex.Reader.ForensicImage.LEF
{
    internal class Reader_LEF_TYPE1 : IStorageReader2
    {
        /// <summary>
        /// Source name passed to every LogError call that supplies one.
        /// </summary>
        private string CLASS_NAME;
        private ExceptionLogger m_objLogFile;

        /// <summary>
        /// Mapping of FileID and File Properties
        /// </summary>
        private Dictionary<FileID, LefFile> m_objPoolOfFiles;

        /// <summary>
        /// To map Folders with Files contained in them
        /// </summary>
        private Dictionary<FolderID, List<FileID>> m_objPoolOfFolders;
        private LTreeTableEntry m_objLTreeTableEntry;
        /// <summary>
        /// Volume section read from the first segment by Scan. Each extraction method reassigns it
        /// from its parameter, which callers pass from this same field, and copies it onto every
        /// segment reader it opens.
        /// </summary>
        private VolumeTableEntry m_objVolumeTableEntry;

        private string Temp_Storage;

        /// <summary>
        /// Set once by Scan from the first segment. Its COMPRESS_ALGO goes to every SegmentFile_L01
        /// this class opens. Because Scan only does its work while this is null, the scan body runs
        /// once per instance.
        /// </summary>
        internal FILE_HEADER_TYPE1 Header;

        /// <summary>
        /// Raised for each file Scan's section reader finds, and again for each file the extraction
        /// loops process, including files served as duplicates.
        /// </summary>
        public event FileFound eFileFound;

        public event FolderFound eFolderFound;

        public event PartitionFound ePartitionFound;

        /// <summary>
        /// Receives whole percentages: 10 after setup, 10 to 100 as files are processed, and 100 at
        /// the end.
        /// </summary>
        public event UpdateProgress eUpdatePercent;

        /// <summary>
        /// Set only by StopScan and checked before each file and each chunk. Nothing here clears
        /// it, so once it is set, later extraction calls on this instance stop at their first
        /// check.
        /// </summary>
        private bool bStopScan;

        /// <summary>
        /// Placeholder partition built from ReaderID in Scan and handed to both section reads.
        /// </summary>
        private PartitionInfo Partition;

        public string FilePath { get; set; }

        public string ReaderID { get; set; }

        /// <summary>
        /// The maps and the volume entry start null. Until Scan fills them, GetFiles returns null,
        /// GetFolderFiles returns false and GetAllFiles logs a "No File Entry Found" error.
        /// </summary>
        public Reader_LEF_TYPE1()
        {
            CLASS_NAME = "Reader_LEF_TYPE1";
            m_objLogFile = new ExceptionLogger("");
            m_objPoolOfFiles = null;
            m_objPoolOfFolders = null;
            m_objLTreeTableEntry = null;
            m_objVolumeTableEntry = null;
            Temp_Storage = string.Empty;
            bStopScan = false;
        }

        /// <summary>
        /// Extracts every file in the pool through StartReadingAllFiles. With null params nothing
        /// is read, but both progress updates still fire. Any exception is logged and swallowed,
        /// and the final 100 update is then skipped. This includes the "No File Entry Found"
        /// exception thrown when Scan has not filled the pool.
        /// </summary>
        public void GetAllFiles(StorageParams2 p_objStorageParams2)
        {
            try
            {
                // The segment list is fetched again on each call. The reading loop opens index 0
                // and moves through the rest in array order.
                string[] arrSegmentFiles = Helper.GetAllSegmentFiles(FilePath);
                if (this.eUpdatePercent != null)
                    eUpdatePercent(10);
                if (p_objStorageParams2 != null)
                {
                    StartReadingAllFiles(this.m_objPoolOfFiles, arrSegmentFiles, p_objStorageParams2, m_objVolumeTableEntry);
                }
                if (this.eUpdatePercent != null)
                    eUpdatePercent(100);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetAllFiles", ex);
            }
        }

        /// <summary>
        /// Returns an array parallel to p_objFileIDs: slot i holds the extracted file for the i-th
        /// ID, or null when that ID is null or not in the pool. Each found file is extracted on its
        /// own through GetSingleFileItem, which streams from the start of the image. If an
        /// exception escapes, it is logged and the partly filled array is returned.
        /// </summary>
        public SysFile[] GetFiles(FileID[] p_objFileIDs, StorageParams2 p_objStorageParams2)
        {
            if (p_objFileIDs == null) return null;
            if (this.m_objPoolOfFiles == null) return null;

            SysFile[] arrSysFiles = new SysFile[p_objFileIDs.Length];
            int intCounter = 0;
            string strMethodName = string.Empty;
            try
            {
                string[] arrSegmentFiles = Helper.GetAllSegmentFiles(FilePath);
                foreach (var lngFileOffset in p_objFileIDs)
                {
                    // Null IDs still advance the counter so that later results stay at their own
                    // index.
                    if (lngFileOffset == null)
                    {
                        intCounter++;
                        continue;
                    }

                    LefFile objLefFile = null;
                    m_objPoolOfFiles.TryGetValue(lngFileOffset, out objLefFile);
                    if (objLefFile != null)
                        arrSysFiles[intCounter] = GetSingleFileItem(objLefFile, arrSegmentFiles, p_objStorageParams2, m_objVolumeTableEntry);
                    intCounter++;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetFiles", ex);
            }
            return arrSysFiles;
        }

        /// <summary>
        /// Extracts the files listed under one folder. Returns false when an argument or a map is
        /// missing, when the folder is not in the map, or when an exception escapes. Otherwise it
        /// returns the result of GetFilesItemsForSpecFolder.
        /// </summary>
        public bool GetFolderFiles(FolderID p_objFolderID, StorageParams2 p_objStorageParams2)
        {
            List<FileID> p_files = null;
            bool boolResult = false;

            if (p_objFolderID == null) return false;
            if (this.m_objPoolOfFiles == null) return false;
            if (this.m_objPoolOfFolders == null) return false;
            if (p_objStorageParams2 == null) return false;

            try
            {
                this.m_objPoolOfFolders.TryGetValue(p_objFolderID, out p_files);

                if (p_files != null)
                {
                    string[] arrSegmentFiles = Helper.GetAllSegmentFiles(FilePath);
                    boolResult = GetFilesItemsForSpecFolder(p_files, arrSegmentFiles, p_objStorageParams2, m_objVolumeTableEntry);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetFolderFiles", ex);
                return false;
            }

            return boolResult;
        }

        /// <summary>
        /// Loads the image index. It returns false when no segment files are found, or when Header
        /// is already set, so a second call on the same instance does nothing. A header that cannot
        /// be read or a partition that cannot be built throws to the caller, since there is no
        /// catch here. It returns true once the maps are loaded and, for a FileCarving scan, once
        /// every file has been copied to the temporary path.
        /// </summary>
        public bool Scan(FSReaderScanParams p_objScanParams)
        {
            bool boolResult = false;
            string[] arrSegmentFiles = Helper.GetAllSegmentFiles(FilePath);

            if (arrSegmentFiles != null && arrSegmentFiles.Length > 0)
            {
                Temp_Storage = p_objScanParams.TmpStoragePath;

                if (Header == null)
                {
                    FILE_HEADER objHeader;
                    Helper.ReadFileHeader(arrSegmentFiles[0], out objHeader);
                    // The header read from the first segment is cast to FILE_HEADER_TYPE1. A
                    // header object of another type would throw InvalidCastException here.
                    if (objHeader != null) this.Header = (FILE_HEADER_TYPE1)objHeader;
                    else throw new Exception("Error while reading file header " + arrSegmentFiles[0]);

                    // The partition event is raised before any file or folder events, so
                    // subscribers can attach items to it.
                    if ((this.Partition = Helper.CreateDummyPartition(this.ReaderID)) == null) throw new Exception("Error Creating Partition instance");
                    if (ePartitionFound != null) ePartitionFound(Partition);

                    if (this.eUpdatePercent != null)
                        eUpdatePercent(10);

                    //Read Files
                    SegmentFile_L01 file = new SegmentFile_L01(arrSegmentFiles[arrSegmentFiles.Length - 1], Header.COMPRESS_ALGO);
                    // The section reader raises folder and file events while it parses LTREE.
                    // These handlers forward them to this reader's subscribers, so they must be
                    // attached before the read below.
                    file.eFolderFound += new FolderFound(file_eFolderFound);
                    file.eFileFound += new FileFound(file_eFileFound);
                    file.first_segment_path = arrSegmentFiles[0];
                    // The LTREE section of the last segment yields the file pool keyed by FileID.
                    // The same reader collects the folder map as a side effect, and the next line
                    // takes it.
                    m_objPoolOfFiles = (Dictionary<FileID, LefFile>)file.ReadParticularSection(arrSegmentFiles[arrSegmentFiles.Length - 1], Partition, SECTION_NAMES.LTREE);
                    m_objPoolOfFolders = file.m_objPoolOfFolders;
                    m_objVolumeTableEntry = (VolumeTableEntry)file.ReadParticularSection(arrSegmentFiles[0], Partition, SECTION_NAMES.VOLUME);
                    Dictionary<string, ReaderDetails> lstFileToProcess = Helper.PrepareListofFilesToProcess(p_objScanParams.ReaderDetails);
                    // Only a FileCarving scan extracts contents at scan time, into the temporary
                    // path and guided by lstFileToProcess. Other scan types leave extraction to
                    // GetAllFiles, GetFiles or GetFolderFiles.
                    if (p_objScanParams.ScanType == ScanType.FileCarving)
                    {
                        AdvanceScan(m_objPoolOfFiles, arrSegmentFiles, p_objScanParams.TmpStoragePath, lstFileToProcess, m_objVolumeTableEntry);
                    }
                    if (this.eUpdatePercent != null)
                        eUpdatePercent(100);
                    boolResult = true;
                    // Drops the section reader's references to the folder map and the volume
                    // entry. This reader keeps its own references to both.
                    if (file != null)
                    {
                        file.m_objPoolOfFolders = null;
                        file.m_objVolumeTableEntry = null;
                        file = null;
                    }
                }
            }

            return (boolResult);
        }

        /// <summary>
        /// Relays each file raised by the section reader during Scan.
        /// </summary>
        private void file_eFileFound(SysFile p_objFile)
        {
            if (eFileFound != null)
                eFileFound(p_objFile);
        }

        /// <summary>
        /// One segment reader, the segment index and the logical offset lngCurrentOffset are
        /// carried across all files. Each file's start is therefore reached by reading forward from
        /// where the previous file ended, and ReadFirstChunk can step back at most one chunk. Files
        /// are taken in the dictionary's enumeration order. A failure on one file is logged, and
        /// the loop moves to the next file.
        /// </summary>
        private void StartReadingAllFiles(Dictionary<FileID, LefFile> lstFiles, string[] arrSegmentFiles, StorageParams2 p_objStorageParams2, VolumeTableEntry p_objVolumeTableEntry)
        {
            int intSegmentFileCounter = 0;
            // Maps a file's first logical offset to the file already processed there. A later file
            // whose DuplicateOffset points at that offset reuses the earlier output instead of
            // reading the stream again.
            Dictionary<long, LefFile> lstFilesFoundTillNow = new Dictionary<long, LefFile>();
            this.m_objVolumeTableEntry = p_objVolumeTableEntry;
            // The pool size is compared with intSegmentFileCounter while it is still 0, so this
            // only requires a non-empty pool. A null or empty pool throws.
            if (lstFiles != null && lstFiles.Count > intSegmentFileCounter)
            {
                // The first segment is opened lazily below. The counter now holds 1, the index
                // ReadNextChunk will open when this segment runs out.
                string strPath = arrSegmentFiles[intSegmentFileCounter++];
                SegmentFile_L01 readerLEFCases = null;
                int j = 0;
                long lngCurrentOffset = 0;
                foreach (LefFile objFile in lstFiles.Values)
                {
                    try
                    {
                        if (this.bStopScan)
                        {
                            break;
                        }

                        bool isFirstRead = true;
                        // Output path under Extraction_Path. When it is empty nothing is written,
                        // but the file is still recorded and reported.
                        string strSavePath = Helper.GetFilePath(null, p_objStorageParams2.Extraction_Path, objFile);

                        //search already recovered in the past
                        LefFile objOriginalFile = null;
                        // A duplicate is reported without touching the segment stream, so
                        // lngCurrentOffset stays where the previous file left it.
                        if (lstFilesFoundTillNow.TryGetValue(objFile.DuplicateOffset, out objOriginalFile) && objOriginalFile != null)
                        {
                            if (!string.IsNullOrEmpty(objOriginalFile.SavedFilePath)) //only a scan that writes the files has a copy
                            {
                                System.IO.File.Copy(objOriginalFile.SavedFilePath, strSavePath, true);
                                objFile.SavedFilePath = strSavePath;
                            }
                            if (eFileFound != null)
                                eFileFound(objFile);
                            continue;
                        }

                        if (readerLEFCases == null)
                        {
                            readerLEFCases = new SegmentFile_L01(strPath, this.Header.COMPRESS_ALGO);
                            readerLEFCases.m_objVolumeTableEntry = m_objVolumeTableEntry;
                        }

                        // Contents are written only in IMAGE scan mode. In other modes the file is
                        // reported without any read, and SavedFilePath stays unset.
                        if (p_objStorageParams2.ScanMode == TORTEZA.FileSystemItems.SCAN_MODE.IMAGE &&
                            !string.IsNullOrEmpty(strSavePath))
                        {
                            // FileMode.Create truncates any existing file at the path.
                            BinaryWriter writer = new BinaryWriter(File.Open(strSavePath, System.IO.FileMode.Create));
                            try
                            {
                                long lngRemainingDataToWrite;
                                objFile.SavedFilePath = strSavePath;
                                // ActualSize counts the bytes to keep, and any chunk data beyond
                                // it is cut. Example: with ActualSize 70000, a first slice of
                                // 25536 bytes leaves 44464 and a 32768-byte chunk leaves 11696.
                                // Only 11696 bytes of the next chunk are then written. A size of 0
                                // skips the loop and leaves an empty file.
                                lngRemainingDataToWrite = objFile.ActualSize;
                                while (lngRemainingDataToWrite > 0 && !this.bStopScan)
                                {
                                    byte[] btBlock = null;
                                    if (isFirstRead)
                                    {
                                        // Only a file with exactly one start offset is read. A
                                        // file with none or several logs an error and keeps the
                                        // empty output already created, yet it is still reported
                                        // below.
                                        if (objFile.Offsets != null && objFile.Offsets.Count == 1)
                                        {
                                            // Moves the stream to the file's start and returns
                                            // only the part of that chunk from the start offset
                                            // on.
                                            btBlock = ReadFirstChunk(objFile.Offsets[0], ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                        }
                                        else
                                        {
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + objFile.Name);
                                            break;
                                        }
                                        isFirstRead = false;
                                    }
                                    else
                                    {
                                        btBlock = ReadNextChunk(ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                    }
                                    // A null chunk means the stream gave no data, for example past
                                    // the last segment. The loop stops and the output stays
                                    // shorter than ActualSize.
                                    if (btBlock != null)
                                    {
                                        if (lngRemainingDataToWrite > btBlock.Length)
                                        {
                                            writer.Write(btBlock);
                                            lngRemainingDataToWrite = lngRemainingDataToWrite - btBlock.Length;
                                        }
                                        else
                                        {
                                            writer.Write(btBlock, 0, (int)lngRemainingDataToWrite);
                                            lngRemainingDataToWrite = 0;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                if (writer != null)
                                    ((IDisposable)writer).Dispose();
                            }
                        }

                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();

                        // Add throws if a file with the same first offset was already recorded.
                        // The catch then logs it, and no event is raised for that file.
                        if (objFile.Offsets != null && objFile.Offsets.Count > 0)
                            lstFilesFoundTillNow.Add(objFile.Offsets[0], objFile);
                        if (eFileFound != null)
                            eFileFound(objFile);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("", "", "Error reading file " + objFile.Name);
                        m_objLogFile.LogError(CLASS_NAME, "StartReadingAllFiles", ex);
                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();
                    }
                    // Reports 10 plus the processed share of 90 in integer division. With 3 files
                    // it reports 40, 70 and 100. Files that took the duplicate path skip this step
                    // through continue.
                    j++;
                    if (this.eUpdatePercent != null)
                        eUpdatePercent(10 + ((j) * 90 / lstFiles.Count));
                }
            }
            else
                throw new Exception("No File Entry Found");
        }

        /// <summary>
        /// Runs the same streaming loop as StartReadingAllFiles for a FileCarving scan. It writes
        /// each file to TempPath whenever GetFilePath returns a path, whatever the scan mode, and
        /// it also fills an empty FolderPath. It is called only from Scan, so the "No File Entry
        /// Found" exception reaches Scan's caller.
        /// </summary>
        private void AdvanceScan(Dictionary<FileID, LefFile> lstFiles, string[] arrSegmentFiles, string TempPath, Dictionary<string, ReaderDetails> fileToProcess, VolumeTableEntry p_objVolumeTableEntry)
        {
            int intSegmentFileCounter = 0;
            Dictionary<long, LefFile> lstFilesFoundTillNow = new Dictionary<long, LefFile>();
            this.m_objVolumeTableEntry = p_objVolumeTableEntry;
            if (lstFiles.Values != null && lstFiles.Values.Count > intSegmentFileCounter)
            {
                string strPath = arrSegmentFiles[intSegmentFileCounter++];
                SegmentFile_L01 readerLEFCases = null;
                int j = 0;
                long lngCurrentOffset = 0;
                byte btMagicByte = 0x00;

                foreach (LefFile objFile in lstFiles.Values)
                {
                    try
                    {
                        if (this.bStopScan)
                        {
                            break;
                        }

                        bool isFirstRead = true;
                        // fileToProcess is passed to GetFilePath here, while the other extraction
                        // paths pass null. An empty result skips writing.
                        string strSavePath = Helper.GetFilePath(fileToProcess, TempPath, objFile);

                        //search already recovered in the past
                        LefFile objOriginalFile = null;
                        // A duplicate gets a copy of the earlier file's output at its own
                        // temporary path, and the segment stream is left untouched.
                        if (lstFilesFoundTillNow.TryGetValue(objFile.DuplicateOffset, out objOriginalFile) && objOriginalFile != null)
                        {
                            System.IO.File.Copy(objOriginalFile.SavedFilePath, strSavePath, true);
                            objFile.SavedFilePath = strSavePath;
                            if (eFileFound != null)
                                eFileFound(objFile);
                            continue;
                        }

                        if (readerLEFCases == null)
                        {
                            readerLEFCases = new SegmentFile_L01(strPath, this.Header.COMPRESS_ALGO);
                            readerLEFCases.m_objVolumeTableEntry = m_objVolumeTableEntry;
                        }
                        if (!string.IsNullOrEmpty(strSavePath))
                        {
                            BinaryWriter writer = new BinaryWriter(File.Open(strSavePath, System.IO.FileMode.Create));
                            try
                            {
                                long lngRemainingDataToWrite;
                                objFile.SavedFilePath = strSavePath;
                                lngRemainingDataToWrite = objFile.ActualSize;
                                while (lngRemainingDataToWrite > 0 && !this.bStopScan)
                                {
                                    byte[] btBlock = null;
                                    if (isFirstRead)
                                    {
                                        if (objFile.Offsets != null && objFile.Offsets.Count == 1)
                                        {
                                            btBlock = ReadFirstChunk(objFile.Offsets[0], ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                            if (btBlock != null)
                                                btMagicByte = btBlock[0];
                                        }
                                        else
                                        {
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + objFile.Name);
                                            break;
                                        }
                                        isFirstRead = false;
                                    }
                                    else
                                    {
                                        btBlock = ReadNextChunk(ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                    }
                                    if (btBlock != null)
                                    {
                                        if (lngRemainingDataToWrite > btBlock.Length)
                                        {
                                            writer.Write(btBlock);
                                            lngRemainingDataToWrite = lngRemainingDataToWrite - btBlock.Length;
                                        }
                                        else
                                        {
                                            writer.Write(btBlock, 0, (int)lngRemainingDataToWrite);
                                            lngRemainingDataToWrite = 0;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                if (writer != null)
                                    ((IDisposable)writer).Dispose();
                            }
                        }

                        // Takes the folder path from the first path entry, up to its last
                        // backslash. "Case\\Docs\\a.txt" gives "Case\\Docs". A path with no
                        // backslash gives an empty string, because Math.Max turns the -1 from
                        // LastIndexOf into 0.
                        if (string.IsNullOrEmpty(objFile.FolderPath))
                        {
                            objFile.FolderPath = objFile.FilePath[0].Substring(0, Math.Max(0, objFile.FilePath[0].LastIndexOf('\\')));
                        }

                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();

                        if (objFile.Offsets != null && objFile.Offsets.Count > 0)
                            lstFilesFoundTillNow.Add(objFile.Offsets[0], objFile);
                        if (eFileFound != null)
                            eFileFound(objFile);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("", "", "Error reading file " + objFile.Name);
                        m_objLogFile.LogError(CLASS_NAME, "AdvanceScan", ex);
                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();
                    }
                    j++;
                    if (this.eUpdatePercent != null)
                        eUpdatePercent(10 + ((j) * 90 / lstFiles.Count));
                }
            }
            else
                throw new Exception("No File Entry Found");
        }

        /// <summary>
        /// Extracts one folder's files in the list's order, sharing one stream across them as
        /// StartReadingAllFiles does. IDs missing from the pool are skipped. An exception on any
        /// file stops the whole folder and returns false, while a stop request ends the loop and
        /// still returns true.
        /// </summary>
        private bool GetFilesItemsForSpecFolder(List<FileID> lstFiles, string[] arrSegmentFiles, StorageParams2 p_objStorageParams2, VolumeTableEntry p_objVolumeTableEntry)
        {
            int intSegmentFileCounter = 0;
            Dictionary<long, LefFile> lstFilesFoundTillNow = new Dictionary<long, LefFile>();
            this.m_objVolumeTableEntry = p_objVolumeTableEntry;
            if (lstFiles != null && lstFiles.Count > intSegmentFileCounter)
            {
                string strPath = arrSegmentFiles[intSegmentFileCounter++];
                SegmentFile_L01 readerLEFCases = null;
                int j = 0;
                long lngCurrentOffset = 0;
                foreach (FileID lngFileOffset in lstFiles)
                {
                    LefFile objFile = null;
                    try
                    {
                        if (this.bStopScan)
                        {
                            break;
                        }
                        // The pool is checked for each ID, so a pool cleared midway returns false
                        // instead of throwing.
                        if (this.m_objPoolOfFiles == null)
                            return false;
                        m_objPoolOfFiles.TryGetValue(lngFileOffset, out objFile);
                        if (objFile == null)
                        {
                            continue;
                        }
                        bool isFirstRead = true;
                        string strSavePath = Helper.GetFilePath(null, p_objStorageParams2.Extraction_Path, objFile);

                        //search already recovered in the past
                        LefFile objOriginalFile = null;
                        if (lstFilesFoundTillNow.TryGetValue(objFile.DuplicateOffset, out objOriginalFile) && objOriginalFile != null)
                        {
                            if (!string.IsNullOrEmpty(objOriginalFile.SavedFilePath)) //only a scan that writes the files has a copy
                            {
                                System.IO.File.Copy(objOriginalFile.SavedFilePath, strSavePath, true);
                                objFile.SavedFilePath = strSavePath;
                            }
                            if (eFileFound != null)
                                eFileFound(objFile);
                            continue;
                        }

                        if (readerLEFCases == null)
                        {
                            readerLEFCases = new SegmentFile_L01(strPath, this.Header.COMPRESS_ALGO);
                            readerLEFCases.m_objVolumeTableEntry = m_objVolumeTableEntry;
                        }

                        // As in the full extraction, bytes are written only in IMAGE mode with a
                        // non-empty path.
                        if (p_objStorageParams2.ScanMode == TORTEZA.FileSystemItems.SCAN_MODE.IMAGE && !string.IsNullOrEmpty(strSavePath))
                        {
                            BinaryWriter writer = new BinaryWriter(File.Open(strSavePath, System.IO.FileMode.Create));
                            try
                            {
                                long lngRemainingDataToWrite;
                                objFile.SavedFilePath = strSavePath;
                                lngRemainingDataToWrite = objFile.ActualSize;
                                while (lngRemainingDataToWrite > 0 && !this.bStopScan)
                                {
                                    byte[] btBlock = null;
                                    if (isFirstRead)
                                    {
                                        if (objFile.Offsets != null && objFile.Offsets.Count == 1)
                                        {
                                            btBlock = ReadFirstChunk(objFile.Offsets[0], ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                        }
                                        else
                                        {
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + objFile.Name);
                                            break;
                                        }
                                        isFirstRead = false;
                                    }
                                    else
                                    {
                                        btBlock = ReadNextChunk(ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                    }
                                    if (btBlock != null)
                                    {
                                        if (lngRemainingDataToWrite > btBlock.Length)
                                        {
                                            writer.Write(btBlock);
                                            lngRemainingDataToWrite = lngRemainingDataToWrite - btBlock.Length;
                                        }
                                        else
                                        {
                                            writer.Write(btBlock, 0, (int)lngRemainingDataToWrite);
                                            lngRemainingDataToWrite = 0;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                if (writer != null)
                                    ((IDisposable)writer).Dispose();
                            }
                        }

                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();

                        if (objFile.Offsets != null && objFile.Offsets.Count > 0)
                            lstFilesFoundTillNow.Add(objFile.Offsets[0], objFile);
                        if (eFileFound != null)
                            eFileFound(objFile);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("", "", "Error reading file " + objFile.Name);
                        m_objLogFile.LogError(CLASS_NAME, "StartReadingAllFiles", ex);
                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();
                        return false;
                    }
                    j++;
                    if (this.eUpdatePercent != null)
                        eUpdatePercent(10 + ((j) * 90 / lstFiles.Count));
                }
            }
            else
            {
                throw new Exception("No File Entry Found");
            }

            return true;
        }

        /// <summary>
        /// Extracts one file from scratch. Each call opens a new reader on the first segment with
        /// logical offset 0, so the file's start is reached by reading forward through every chunk
        /// before it. The same LefFile is returned as the result, also when nothing was written or
        /// reading failed.
        /// </summary>
        private SysFile GetSingleFileItem(LefFile p_file, string[] arrSegmentFiles, StorageParams2 p_objStorageParams2, VolumeTableEntry p_objVolumeTableEntry)
        {
            LefFile objFile = null;
            int intSegmentFileCounter = 0;
            Dictionary<long, LefFile> lstFilesFoundTillNow = new Dictionary<long, LefFile>();
            this.m_objVolumeTableEntry = p_objVolumeTableEntry;
            if (1 > intSegmentFileCounter)
            {
                string strPath = arrSegmentFiles[intSegmentFileCounter++];
                SegmentFile_L01 readerLEFCases = null;
                int j = 0;
                long lngCurrentOffset = 0;
                if (p_file != null)
                {
                    objFile = p_file;
                    try
                    {
                        if (this.bStopScan)
                            return null;

                        bool isFirstRead = true;
                        string strSavePath = Helper.GetFilePath(null, p_objStorageParams2.Extraction_Path, objFile);

                        //search already recovered in the past
                        LefFile objOriginalFile = null;
                        if (lstFilesFoundTillNow.TryGetValue(objFile.DuplicateOffset, out objOriginalFile) && objOriginalFile != null)
                        {
                            System.IO.File.Copy(objOriginalFile.SavedFilePath, strSavePath, true);
                            objFile.SavedFilePath = strSavePath;
                            if (eFileFound != null)
                                eFileFound(objFile);
                        }

                        if (readerLEFCases == null)
                        {
                            readerLEFCases = new SegmentFile_L01(strPath, this.Header.COMPRESS_ALGO);
                            readerLEFCases.m_objVolumeTableEntry = m_objVolumeTableEntry;
                        }

                        // Writes only with a non-empty path in IMAGE mode. Otherwise the file is
                        // returned unread, with SavedFilePath unchanged.
                        if (!string.IsNullOrEmpty(strSavePath) && p_objStorageParams2.ScanMode == TORTEZA.FileSystemItems.SCAN_MODE.IMAGE)
                        {
                            BinaryWriter writer = new BinaryWriter(File.Open(strSavePath, System.IO.FileMode.Create));
                            try
                            {
                                long lngRemainingDataToWrite;
                                objFile.SavedFilePath = strSavePath;
                                lngRemainingDataToWrite = objFile.ActualSize;
                                while (lngRemainingDataToWrite > 0 && !this.bStopScan)
                                {
                                    byte[] btBlock = null;
                                    if (isFirstRead)
                                    {
                                        if (objFile.Offsets != null && objFile.Offsets.Count == 1)
                                        {
                                            btBlock = ReadFirstChunk(objFile.Offsets[0], ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                        }
                                        else
                                        {
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + objFile.Name);
                                            break;
                                        }
                                        isFirstRead = false;
                                    }
                                    else
                                    {
                                        btBlock = ReadNextChunk(ref lngCurrentOffset, ref readerLEFCases, ref intSegmentFileCounter, arrSegmentFiles);
                                    }
                                    if (btBlock != null)
                                    {
                                        if (lngRemainingDataToWrite > btBlock.Length)
                                        {
                                            writer.Write(btBlock);
                                            lngRemainingDataToWrite = lngRemainingDataToWrite - btBlock.Length;
                                        }
                                        else
                                        {
                                            writer.Write(btBlock, 0, (int)lngRemainingDataToWrite);
                                            lngRemainingDataToWrite = 0;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                if (writer != null)
                                    ((IDisposable)writer).Dispose();
                            }
                        }

                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();

                        if (objFile.Offsets != null && objFile.Offsets.Count > 0)
                            lstFilesFoundTillNow.Add(objFile.Offsets[0], objFile);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("", "", "Error reading file " + objFile.Name);
                        m_objLogFile.LogError(CLASS_NAME, "StartReadingAllFiles", ex);
                        // Clears SavedFilePath after a failure, so callers do not take a partly
                        // written output as the file's saved copy.
                        objFile.SavedFilePath = null; //no whole copy
                        if (readerLEFCases != null) //Close the current segment
                            readerLEFCases.Close();
                    }
                    j++;
                    // With a single file this always reports 100.
                    if (this.eUpdatePercent != null)
                        eUpdatePercent(10 + ((j) * 90 / 1));
                }
            }
            else
                throw new Exception("No File Entry Found");

            return objFile;
        }

        /// <summary>
        /// Returns the bytes of the chunk that contains seekOffset, from seekOffset to that chunk's
        /// end, and leaves currentOffset at that chunk's end. currentOffset is the logical position
        /// just past the last chunk read, counted across all segments. Errors are logged and
        /// rethrown to the caller's per-file catch.
        /// </summary>
        private byte[] ReadFirstChunk(long seekOffset, ref long currentOffset, ref SegmentFile_L01 file, ref int segmentFileCounter, string[] arrSegmentFiles)
        {
            byte[] btBlockFirst = null;
            byte[] btData = null;
            try
            {
                /* if required offset is more than the current offset, then read until we reach the required offset and return
                 * last retrieved block as data . No need to truncate.
                 */
                if (seekOffset > currentOffset)
                {
                    // Example: currentOffset 0, 32768-byte chunks, seekOffset 40000. Reads end at
                    // 32768 and then 65536, and the last chunk read, covering 32768 to 65536,
                    // holds the start. A null chunk or a stop request ends the loop early, and the
                    // check below then throws.
                    while (seekOffset > currentOffset && !this.bStopScan)
                    {
                        btBlockFirst = ReadNextChunk(ref currentOffset, ref file, ref segmentFileCounter, arrSegmentFiles);
                        if (btBlockFirst == null)
                            break;
                    }
                }
                // If required offset is lesser than the current offset, move one block back (sector back) and 
                // Adjust the current Offset accordingly
                else if (seekOffset < currentOffset)
                {
                    // Covers a start inside the chunk just read, as when the previous file ended
                    // mid-chunk. ReadNextChunk adds the chunk length and the next line subtracts
                    // it, so currentOffset stays at the end of the chunk read again. With
                    // currentOffset 65536 and seekOffset 50000, it stays 65536. A start more than
                    // one chunk back fails the check below.
                    file.SeekSector(-1);

                    btBlockFirst = ReadNextChunk(ref currentOffset, ref file, ref segmentFileCounter, arrSegmentFiles);
                    if (btBlockFirst != null)
                        currentOffset = currentOffset - btBlockFirst.Length;
                    else
                        throw new Exception("Could not find first chunk even after going back one sector ");
                }
                else
                {
                    // The start is exactly at the current position, so the whole next chunk is
                    // taken.
                    btBlockFirst = ReadNextChunk(ref currentOffset, ref file, ref segmentFileCounter, arrSegmentFiles);
                    if (btBlockFirst == null)
                        throw new Exception("Chunk is NULL . Current offset was equal");
                }

                //Read chunks should begin from the required offset . Truncate First block read if required .

                if (btBlockFirst != null && btBlockFirst.Length > 0 && seekOffset >= currentOffset - btBlockFirst.Length)
                {
                    // Sized from the start offset to the chunk's end, for example 65536 - 40000 =
                    // 25536 bytes.
                    btData = new byte[currentOffset - seekOffset];

                    // When seekOffset is below the chunk length, it is used directly as the index.
                    // This matches the chunk-start formula when the chunk begins at 0: seekOffset
                    // 100 in the first 32768-byte chunk copies from index 100. Otherwise the index
                    // is seekOffset minus the chunk's start: 40000 - (65536 - 32768) = 7232, and
                    // 7232 + 25536 ends exactly at the chunk's end.
                    if (seekOffset < btBlockFirst.Length)
                        Array.Copy(btBlockFirst, seekOffset, btData, 0, btData.Length);
                    else if (currentOffset > seekOffset)
                        Array.Copy(btBlockFirst, seekOffset - (currentOffset - btBlockFirst.Length), btData, 0, btData.Length);
                }
                else
                {
                    // Reached when no chunk was read, or when the start lies before the last chunk
                    // read.
                    throw new Exception("Unexpected condition encountered.");
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadFirstChunk", ex);
                throw;
            }
            return btData;
        }

        /// <summary>
        /// Reads one chunk and moves currentOffset past it. A Read result of 0 means a chunk was
        /// read. A result of 1 means the current segment is exhausted, so it is closed and the next
        /// path in SegmentFiles is opened and read from its start. file and segmentFileCounter are
        /// ref parameters so the caller's reader and index follow this switch. Any other result
        /// leaves currentOffset unchanged.
        /// </summary>
        private byte[] ReadNextChunk(ref long currentOffset, ref SegmentFile_L01 file, ref int segmentFileCounter, string[] SegmentFiles)
        {
            byte[] btBlock = null;
            try
            {
                int returnValue = file.Read(out btBlock);
                if (returnValue == 0)
                {
                    if (btBlock != null)
                    {
                        currentOffset = currentOffset + btBlock.Length;
                    }
                    else
                    {
                        m_objLogFile.LogError(this.CLASS_NAME, "ReadNextChunk", "Empty byte read from segment file. 1st attempt");
                    }
                }
                // Read till last block in the current segment file . Open the next file and read from the begining from it
                else if (returnValue == 1)
                {
                    file.Close();
                    if (SegmentFiles.Length > segmentFileCounter)
                    {
                        string segmentFile = SegmentFiles[segmentFileCounter++];
                        file = new SegmentFile_L01(segmentFile, Header.COMPRESS_ALGO);
                        // The new reader gets the volume entry from Scan when it has none,
                        // matching what callers set on the first reader.
                        if (file.m_objVolumeTableEntry == null)
                            file.m_objVolumeTableEntry = this.m_objVolumeTableEntry;
                        returnValue = file.Read(out btBlock);
                        if (btBlock != null)
                        {
                            currentOffset = currentOffset + btBlock.Length;
                        }
                        else
                        {
                            m_objLogFile.LogError(this.CLASS_NAME, "ReadNextChunk", "Empty byte read from segment file. 2nd attempt");
                        }
                    }
                    else
                    {
                        // Past the last segment only a log entry is made. btBlock is whatever the
                        // exhausted segment's Read produced, and callers treat null as the end of
                        // data.
                        m_objLogFile.LogError(this.CLASS_NAME, "ReadNextChunk", "Last segment reached");
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(this.CLASS_NAME, "ReadNextChunk", ex);
                throw;
            }
            return btBlock;
        }

        /// <summary>
        /// Relays each folder raised by the section reader during Scan.
        /// </summary>
        private void file_eFolderFound(SysFolder p_objFolder)
        {
            if (eFolderFound != null)
                eFolderFound(p_objFolder);
        }

        /// <summary>
        /// Requests a stop. The loops check it before each file and each chunk, so a file being
        /// written at that moment is left partial. Scan itself stops early only inside AdvanceScan.
        /// </summary>
        public void StopScan()
        {
            bStopScan = true;
        }

        #region IStorageReader Members
        #region NotImplemented
        /// <summary>
        /// Every member in this region throws NotImplementedException, including the overloads of
        /// GetAllFiles, GetFiles and GetFolderFiles without StorageParams2. Only the StorageParams2
        /// overloads above do work, and folders arrive only through the folder events and the
        /// folder map filled by Scan.
        /// </summary>
        public SysFile FileToPreview
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public PartitionInfo[] GetPartitions()
        {
            throw new NotImplementedException();
        }

        public void GetRootDirectoryFiles()
        {
            throw new NotImplementedException();
        }

        public List<SysFolder> GetSubFolders(FolderID p_objFolderID)
        {
            throw new NotImplementedException();
        }

        public int Read(out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            throw new NotImplementedException();
        }

        public int Read(FileID p_objFileID, out byte[] c, long p_lngOffset, int p_intSize)
        {
            throw new NotImplementedException();
        }

        public void Search(SearchReaderParams p_objSearchParams)
        {
            throw new NotImplementedException();
        }

        public bool Serialize(string p_filePath)
        {
            throw new NotImplementedException();
        }


        public void GetAllFiles()
        {
            throw new NotImplementedException();
        }

        public SysFile[] GetFiles(FileID[] p_objFileIDs)
        {
            throw new NotImplementedException();
        }

        public bool GetFolderFiles(FolderID p_objFolderID)
        {
            throw new NotImplementedException();
        }

        public List<SysFolder> GetSubFolders(FolderID p_objFolderID, StorageParams2 p_objStorageParams2)
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion
    }
}

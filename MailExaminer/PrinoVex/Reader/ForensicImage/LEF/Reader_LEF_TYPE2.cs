using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using Logger;
using PrinoVex.Reader.ForensicImage.LEF.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace PrinoVex.Reader.ForensicImage.LEF
{
    /// <summary>
    /// Reader for segmented LEF images whose header is a FILE_HEADER_TYPE2. Scan builds the file
    /// and folder pools, and the StorageParams2 calls extract files from them.
    /// </summary>
    class Reader_LEF_TYPE2 : IStorageReader2, IStorageReader
    {
        private String CLASS_NAME;
        private ExceptionLogger m_objLogFile;

        private bool bStopScan;
        /// <summary>
        /// Keyed by FileID; Scan fills it from the last segment's tree.
        /// </summary>
        private Dictionary<FileID, LefFile> m_objPoolOfFiles;
        private Dictionary<FolderID, List<FileID>> m_objPoolOfFolders;
        private PartitionInfo Partition;
        /// <summary>
        /// Read once from the first segment; its COMPRESS_ALGO is passed to every SegmentFile
        /// opened.
        /// </summary>
        internal FILE_HEADER_TYPE2 Header; 

        public event FileFound eFileFound;
        public event UpdateProgress eUpdatePercent;
        public event FolderFound eFolderFound;
        public event PartitionFound ePartitionFound;

        private string m_szFilePath;
        public string FilePath
        {
            get { return m_szFilePath; }
            set { m_szFilePath = value; }
        }

        private string m_szReaderID;
        public string ReaderID
        {
            get { return m_szReaderID; }
            set { m_szReaderID = value; }
        }
        

        /// <summary>
        /// Needs a prior Scan; otherwise the null pool throws inside StartReadingAllFiles and the
        /// error is only logged. A null parameter just reports 10 and then 100.
        /// </summary>
        public void GetAllFiles(StorageParams2 p_objStorageParams2)
        {
            try
            {
                string[] arrSegmentFiles = Helper.GetAllSegmentFiles(this.FilePath);
                if (eUpdatePercent != null)
                    eUpdatePercent(10);
                if (p_objStorageParams2 != null)
                    StartReadingAllFiles(m_objPoolOfFiles, arrSegmentFiles, p_objStorageParams2);
                if (eUpdatePercent != null)
                    eUpdatePercent(100);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetAllFiles", ex);
            }
        }

        /// <summary>
        /// The result is parallel to the input: a null or unknown ID leaves null at its index. Each
        /// found file is extracted on its own. An exception is logged and the partly filled array
        /// returned.
        /// </summary>
        public SysFile[] GetFiles(FileID[] p_objFileIDs, StorageParams2 p_objStorageParams2)
        {
            if (p_objFileIDs == null)
                return null;
            if (m_objPoolOfFiles == null)
                return null;

            SysFile[] arrRetFiles = new SysFile[p_objFileIDs.Length];
            int objFileIndex = 0;
            String strFilePath = String.Empty;
            try
            {
                string[] arrSegmentFiles = Helper.GetAllSegmentFiles(this.FilePath);
                foreach (FileID objID in p_objFileIDs)
                {
                    if (objID == null)
                    {
                        objFileIndex++;
                        continue;
                    }
                    LefFile item = null;
                    m_objPoolOfFiles.TryGetValue(objID, out item);
                    if (item != null)
                    {
                        arrRetFiles[objFileIndex] = GetSingleFileItem(item, arrSegmentFiles, p_objStorageParams2);
                    }
                    objFileIndex++;
                }                
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetFiles", ex);
            }
            return arrRetFiles;
        }

        /// <summary>
        /// Returns false for null arguments, before Scan, or for a folder not in the pool.
        /// </summary>
        public bool GetFolderFiles(FolderID p_objFolderID, StorageParams2 p_objStorageParams2)
        {
            List<FileID> lstFileIDs = null;
            bool bRetVal = false;
            if (p_objFolderID == null)
                return false;
            if (m_objPoolOfFiles == null)
                return false;
            if (m_objPoolOfFolders == null)
                return false;
            if (p_objStorageParams2 == null)
                return false;

            try
            {
                m_objPoolOfFolders.TryGetValue(p_objFolderID, out lstFileIDs);

                if (lstFileIDs != null)
                {
                    string[] arrSegmentFiles = Helper.GetAllSegmentFiles(this.FilePath);
                    // Segment names are fetched only once the folder is known.
                    bRetVal = GetFilesItemsForSpecFolder(lstFileIDs,arrSegmentFiles,p_objStorageParams2);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetFolderFiles", ex);
                return false;
            }
            return bRetVal;
        }

        /// <summary>
        /// The header is read from the first segment once per instance, and later scans reuse it.
        /// The file and folder pools come from the tree in the last segment. This must run before
        /// the extraction calls, which return null or false, or fail, while the pools are null.
        /// Returns false when no segment files are found.
        /// </summary>
        public bool Scan(FSReaderScanParams p_objScanParams)
        {
            bool bRetVal = false;

            string[] arrSegmentFiles = Helper.GetAllSegmentFiles(FilePath);
            if (arrSegmentFiles != null && arrSegmentFiles.Length > 0)
            {
                if (Header == null )
                {
                    FILE_HEADER objHeader;
                    Helper.ReadFileHeader(arrSegmentFiles[0], out objHeader);
                    
                    if (objHeader != null)
                        Header = (FILE_HEADER_TYPE2)objHeader;
                    else
                        throw new Exception("Error while reading file header " + arrSegmentFiles[0]);
                }


                Partition = Helper.CreateDummyPartition(ReaderID);
                if(Partition == null)
                    throw new Exception("Error Creating Partition instance");
                if (ePartitionFound != null)
                    ePartitionFound(Partition);
                if (eUpdatePercent != null)
                    eUpdatePercent(10);
                //Reading last Segment File To Get List of file
                SegmentFile objseg = new SegmentFile(arrSegmentFiles[arrSegmentFiles.Length - 1], Header.COMPRESS_ALGO);
                // Subscribed before ReadLTree so that folders found while the tree is read reach
                // this reader's subscribers.
                objseg.eFolderFound += new FolderFound(file_eFolderFound);
                objseg.first_segment_path = arrSegmentFiles[0];
                m_objPoolOfFiles = objseg.ReadLTree(Partition);
                m_objPoolOfFolders = objseg.m_objPoolOfFolders;

                Dictionary<string, ReaderDetails> FileToProcess = Helper.PrepareListofFilesToProcess(p_objScanParams.ReaderDetails);
                // Only an ADVANCE scan extracts files here, into TmpStoragePath.
                if (p_objScanParams.ScanType == ScanType.ADVANCE)
                {
                    AdvanceScan(this.m_objPoolOfFiles, arrSegmentFiles, p_objScanParams.TmpStoragePath, FileToProcess);
                }

                if (objseg != null)
                {
                    // Only the segment's link to the folder pool is dropped; m_objPoolOfFolders
                    // still holds it.
                    objseg.m_objPoolOfFolders = null;
                    objseg = null;
                }
                if (eUpdatePercent != null)
                    eUpdatePercent(100);
                bRetVal = true;
            }
            return bRetVal;
        }

       
        #region Local Helper Methods
        #region Customs Events

        /// <summary>
        /// Forwards folders found by the segment to this reader's own eFolderFound subscribers.
        /// </summary>
        private void file_eFolderFound(SysFolder p_objFolder)
        {
            if (eFolderFound != null)
                eFolderFound(p_objFolder);
        }

        /// <summary>
        /// Extracts every pooled file, in the pool's enumeration order, into Extraction_Path. Scan
        /// must have filled the pool and Header first; an empty pool throws "No File Entry Found".
        /// StopScan ends the walk between files and between chunks.
        /// </summary>
        private void StartReadingAllFiles(Dictionary<FileID, LefFile> lstFiles, string[] arrSegmentFiles, StorageParams2 p_objStorageParams)
        {
            int iSegmentCounter = 0;
            Dictionary<Int64, LefFile> dctrOffsetVsFile = new Dictionary<long, LefFile>();

            if (lstFiles.Values != null && lstFiles.Values.Count > iSegmentCounter)
            {
                string CurrentSegmentFilePath = arrSegmentFiles[iSegmentCounter++];
                SegmentFile oCurrentSegmentFile = null;

                
                int index = 0;
                Int64 CurFileOffset = 0;
                foreach (LefFile item in lstFiles.Values)
                {
                    try
                    {
                        if (bStopScan)
                        {
                            break;
                        }
                        bool bFirstChunk = true;
                        String SavedFilePath = Helper.GetFilePath(null, p_objStorageParams.Extraction_Path, item);
                        LefFile objTmpNextFile = null;

                        // A file whose DuplicateOffset matches the start of a file already handled
                        // in this loop is copied from that file's output instead of being read
                        // again. Only earlier files count, because a start is recorded only after
                        // extraction.
                        if (dctrOffsetVsFile.TryGetValue(item.DuplicateOffset, out objTmpNextFile) && objTmpNextFile != null)
                        {
                            if (!string.IsNullOrEmpty(objTmpNextFile.SavedFilePath)) //only a scan that writes the files has a copy
                            {
                                System.IO.File.Copy(objTmpNextFile.SavedFilePath, SavedFilePath, true);
                                item.SavedFilePath = SavedFilePath;
                            }
                            
                            if (eFileFound != null)
                                eFileFound(item);
                            continue;
                        }

                        if (oCurrentSegmentFile == null)
                            oCurrentSegmentFile = new SegmentFile(CurrentSegmentFilePath, Header.COMPRESS_ALGO);
                        // Bytes are written only in IMAGE mode. In other modes the file is still
                        // reported and its start recorded, but SavedFilePath is not set here.
                        if (p_objStorageParams.ScanMode == SCAN_MODE.IMAGE
                            && !string.IsNullOrEmpty(SavedFilePath))
                        {
                            using (BinaryWriter objWriter = new BinaryWriter(File.Open(SavedFilePath, FileMode.Create)))
                            {
                                item.SavedFilePath = SavedFilePath;
                                Int64 lngBytesToBeSave = item.ActualSize;
                                while (lngBytesToBeSave > 0 && !bStopScan)
                                {
                                    byte[] data = null;
                                    if (bFirstChunk)
                                    {
                                        // A file must have exactly one start offset. Otherwise it
                                        // is logged and its output stays empty, though
                                        // SavedFilePath already points to it.
                                        if (item.Offsets != null && item.Offsets.Count == 1)
                                        {
                                            data = ReadFirstChunk(item.Offsets[0], ref CurFileOffset,
                                                                          ref oCurrentSegmentFile,
                                                                          ref iSegmentCounter, arrSegmentFiles);
                                        }
                                        else
                                        {
                                            // Error Scenario
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + item.Name);
                                            break;
                                        }
                                        bFirstChunk = false;
                                    }
                                    else
                                    {
                                        data = ReadNextChunk(ref CurFileOffset, ref oCurrentSegmentFile,
                                                                             ref iSegmentCounter, arrSegmentFiles);
                                    }

                                    if (data != null)
                                    {
                                        // ActualSize limits the output, and chunk bytes past the
                                        // file's end are cut off. Example: ActualSize 5000 with a
                                        // first piece of 28304 bytes writes 5000 and ends the
                                        // loop.
                                        if (lngBytesToBeSave > data.Length)
                                        {
                                            objWriter.Write(data);
                                            lngBytesToBeSave -= data.Length;
                                        }

                                        else
                                        {
                                            // The cast holds because the remaining count is not
                                            // more than data.Length here.
                                            objWriter.Write(data, 0, (int)lngBytesToBeSave);
                                            lngBytesToBeSave = 0;
                                        }
                                    }
                                    else
                                    {
                                        break; // End of reading
                                    }
                                }
                            }
                        }
                        if (oCurrentSegmentFile != null)
                            oCurrentSegmentFile.Close();

                        // Records this start so later duplicates can copy its output.
                        // Dictionary.Add throws on a second file with the same start; that lands
                        // in the catch, is logged as a read error, and eFileFound is not raised
                        // for that file.
                        if (item.Offsets != null && item.Offsets.Count > 0)
                            dctrOffsetVsFile.Add(item.Offsets[0], item);

                        if (eFileFound != null)
                            eFileFound(item);
                    }
                    catch (Exception ex)
                    {
                        // A failed file is logged and the loop goes on to the next one.
                        m_objLogFile.LogError("", "", "Error reading file " + item.Name);
                        m_objLogFile.LogError(CLASS_NAME, "StartReadingAllFiles", ex);
                        if (oCurrentSegmentFile != null) //Close the current segment
                            oCurrentSegmentFile.Close();
                    }
                    index++;
                    // Progress runs from 10 to 100, after the 10 sent by GetAllFiles. Example: 3
                    // of 12 files gives 10 + 270 / 12 = 32 with integer division.
                    if (eUpdatePercent != null)
                        eUpdatePercent(10 + (index * 90) / lstFiles.Count);
                }
            }
            else
            {
                throw new Exception("No File Entry Found");
            }
        }

        /// <summary>
        /// The same walk as StartReadingAllFiles, but paths come from GetFilePath with
        /// fileToProcess under TmpStoragePath. Bytes are written whenever a path is returned,
        /// whatever the scan mode.
        /// </summary>
        private void AdvanceScan(Dictionary<FileID, LefFile> lstFiles, string[] arrSegmentFiles, string TmpStoragePath, Dictionary<string, ReaderDetails> fileToProcess)
        {
            int iSegmentCounter = 0;
            Dictionary<Int64, LefFile> dctrOffsetVsFile = new Dictionary<long, LefFile>();

            if (lstFiles.Values != null && lstFiles.Values.Count > iSegmentCounter)
            {
                string CurrentSegmentFilePath = arrSegmentFiles[iSegmentCounter++];
                SegmentFile oSegmentFile = null;

                
                int index = 0;
                Int64 CurFileOffset = 0;
                foreach (LefFile item in lstFiles.Values)
                {
                    try
                    {
                        if (bStopScan)
                        {
                            break;
                        }
                        bool bFirstChunk = true;
                        String SavedFilePath = Helper.GetFilePath(fileToProcess,TmpStoragePath, item);
                        LefFile objTmpNextFile = null;

                        if (dctrOffsetVsFile.TryGetValue(item.DuplicateOffset, out objTmpNextFile) && objTmpNextFile != null)
                        {
                            System.IO.File.Copy(objTmpNextFile.SavedFilePath, SavedFilePath, true);
                            item.SavedFilePath = SavedFilePath;
                            
                            if (eFileFound != null)
                                eFileFound(item);
                            continue;
                        }

                        if(oSegmentFile == null)
                            oSegmentFile = new SegmentFile(CurrentSegmentFilePath, Header.COMPRESS_ALGO);
                        
                        if (!string.IsNullOrEmpty(SavedFilePath))
                        {
                            using (BinaryWriter objWriter = new BinaryWriter(File.Open(SavedFilePath, FileMode.Create)))
                            {
                                item.SavedFilePath = SavedFilePath;
                                Int64 lngBytesToBeSave = item.ActualSize;
                                while (lngBytesToBeSave > 0 && !bStopScan)
                                {
                                    byte[] data = null;
                                    if (bFirstChunk)
                                    {
                                        if (item.Offsets != null && item.Offsets.Count == 1)
                                        {
                                            data = ReadFirstChunk(item.Offsets[0], ref CurFileOffset,
                                                                          ref oSegmentFile,
                                                                          ref iSegmentCounter, arrSegmentFiles);
                                        }
                                        else
                                        {
                                            // Error Scenario
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + item.Name);
                                            break;
                                        }
                                        bFirstChunk = false;
                                    }
                                    else
                                    {
                                        data = ReadNextChunk(ref CurFileOffset, ref oSegmentFile,
                                                                             ref iSegmentCounter, arrSegmentFiles);
                                    }

                                    if (data != null)
                                    {
                                        if (lngBytesToBeSave > data.Length)
                                        {
                                            objWriter.Write(data);
                                            lngBytesToBeSave -= data.Length;
                                        }

                                        else
                                        {
                                            objWriter.Write(data, 0, (int)lngBytesToBeSave);
                                            lngBytesToBeSave = 0;
                                        }
                                    }
                                    else
                                    {
                                        break; // End of reading
                                    }
                                }
                            }
                        }
                        if (oSegmentFile != null)
                            oSegmentFile.Close();
                        
                        if (item.Offsets != null && item.Offsets.Count > 0)
                            dctrOffsetVsFile.Add(item.Offsets[0], item);

                        if (eFileFound != null)
                            eFileFound(item);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("", "", "Error reading file " + item.Name);
                        m_objLogFile.LogError(CLASS_NAME, "StartReadingAllFiles", ex);
                        if (oSegmentFile != null) //Close the current segment
                            oSegmentFile.Close();
                    }
                    index++;
                    if (eUpdatePercent != null)
                        eUpdatePercent(10 + (index * 90) / lstFiles.Count);
                }
            }
            else
            {
                throw new Exception("No File Entry Found");
            }
        }

        /// <summary>
        /// Extracts the listed files. IDs missing from the pool are skipped, but they still count
        /// toward progress. The first exception stops the walk and returns false.
        /// </summary>
        private bool GetFilesItemsForSpecFolder(List<FileID> lstFiles, string[] arrSegmentFiles, StorageParams2 p_objStorageParams)
        {
            int iSegmentCounter = 0;
            Dictionary<Int64, LefFile> dctrOffsetVsFile = new Dictionary<long, LefFile>();

            if (lstFiles != null && lstFiles.Count > iSegmentCounter)
            {
                string CurrentSegmentFilePath = arrSegmentFiles[iSegmentCounter++];
                SegmentFile oSegmentFile = null;

                
                int index = 0;
                Int64 CurFileOffset = 0;
                foreach (FileID item in lstFiles)
                {
                    LefFile objFile = null;
                    try
                    {
                        if (bStopScan)
                        {
                            break;
                        }
                        if (m_objPoolOfFiles == null)
                            return false;
                        m_objPoolOfFiles.TryGetValue(item, out objFile);
                        if (objFile == null)
                        {
                            continue;
                        }
                        bool bFirstChunk = true;
                        String SavedFilePath = Helper.GetFilePath(null,p_objStorageParams.Extraction_Path, objFile);
                        LefFile objTmpNextFile = null;
                        if (dctrOffsetVsFile.TryGetValue(objFile.DuplicateOffset, out objTmpNextFile) && objTmpNextFile != null)
                        {
                            if (!string.IsNullOrEmpty(objTmpNextFile.SavedFilePath)) //only a scan that writes the files has a copy
                            {
                                System.IO.File.Copy(objTmpNextFile.SavedFilePath, SavedFilePath, true);
                                objFile.SavedFilePath = SavedFilePath;
                            }

                            if (eFileFound != null)
                                eFileFound(objFile);
                            continue;
                        }

                        if(oSegmentFile == null)
                            oSegmentFile = new SegmentFile(CurrentSegmentFilePath, Header.COMPRESS_ALGO);
                        if (p_objStorageParams.ScanMode == SCAN_MODE.IMAGE
                            && !string.IsNullOrEmpty(SavedFilePath))
                        {
                            using (BinaryWriter objWriter = new BinaryWriter(File.Open(SavedFilePath, FileMode.Create)))
                            {
                                objFile.SavedFilePath = SavedFilePath;
                                Int64 lngBytesToBeSave = objFile.ActualSize;
                                while (lngBytesToBeSave > 0 && !bStopScan)
                                {
                                    byte[] data = null;
                                    if (bFirstChunk)
                                    {
                                        if (objFile.Offsets != null && objFile.Offsets.Count == 1)
                                        {
                                            data = ReadFirstChunk(objFile.Offsets[0], ref CurFileOffset,
                                                                          ref oSegmentFile,
                                                                          ref iSegmentCounter, arrSegmentFiles);
                                        }
                                        else
                                        {
                                            // Error Scenario
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + objFile.Name);
                                            break;
                                        }
                                        bFirstChunk = false;
                                    }
                                    else
                                    {
                                        data = ReadNextChunk(ref CurFileOffset, ref oSegmentFile,
                                                                             ref iSegmentCounter, arrSegmentFiles);
                                    }

                                    if (data != null)
                                    {
                                        if (lngBytesToBeSave > data.Length)
                                        {
                                            objWriter.Write(data);
                                            lngBytesToBeSave -= data.Length;
                                        }

                                        else
                                        {
                                            objWriter.Write(data, 0, (int)lngBytesToBeSave);
                                            lngBytesToBeSave = 0;
                                        }
                                    }
                                    else
                                    {
                                        break; // End of reading
                                    }
                                }
                            }
                        }
                        if (oSegmentFile != null)
                            oSegmentFile.Close();
                        if (objFile.Offsets != null && objFile.Offsets.Count > 0)
                            dctrOffsetVsFile.Add(objFile.Offsets[0], objFile);

                        if (eFileFound != null)
                            eFileFound(objFile);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("", "", "Error reading file " + objFile.Name);
                        m_objLogFile.LogError(CLASS_NAME, "StartReadingAllFiles", ex);
                        if (oSegmentFile != null) //Close the current segment
                            oSegmentFile.Close();
                        return false;
                    }
                    index++;
                    if (eUpdatePercent != null)
                        eUpdatePercent(10 + (index * 90) / lstFiles.Count);
                }
            }
            else
            {
                throw new Exception("No File Entry Found");
            }
            return true;
        }
        
        /// <summary>
        /// Extracts one file, starting again from the first segment at offset 0, so each call
        /// decompresses every chunk before the file again. Returns the same object, or null when
        /// p_file is null or a stop was requested. Progress always goes straight to 100.
        /// </summary>
        private SysFile GetSingleFileItem(LefFile p_file, string[] arrSegmentFiles, StorageParams2 p_objStorageParams)
        {
            int iSegmentCounter = 0;
            LefFile objFile = null;
            Dictionary<Int64, LefFile> dctrOffsetVsFile = new Dictionary<long, LefFile>();
            if (1 > iSegmentCounter) 
            {
                string CurrentSegmentFilePath = arrSegmentFiles[iSegmentCounter++];
                SegmentFile oSegmentFile = null;

                
                int index = 0;
                Int64 CurFileOffset = 0;
                if(p_file != null) 
                {
                    objFile = p_file;
                    try
                    {
                        if (bStopScan)
                            return null;
                        bool bFirstChunk = true;
                        String SavedFilePath = Helper.GetFilePath(null,p_objStorageParams.Extraction_Path, objFile);
                        LefFile objTmpNextFile = null;
                        if (dctrOffsetVsFile.TryGetValue(objFile.DuplicateOffset, out objTmpNextFile) && objTmpNextFile != null)
                        {
                            System.IO.File.Copy(objTmpNextFile.SavedFilePath, SavedFilePath, true);
                            objFile.SavedFilePath = SavedFilePath;

                            if (eFileFound != null)
                                eFileFound(objFile);
                        }

                        if(oSegmentFile == null)
                            oSegmentFile = new SegmentFile(CurrentSegmentFilePath, Header.COMPRESS_ALGO);
                        if (p_objStorageParams.ScanMode == SCAN_MODE.IMAGE
                            && !string.IsNullOrEmpty(SavedFilePath))
                        {
                            using (BinaryWriter objWriter = new BinaryWriter(File.Open(SavedFilePath, FileMode.Create)))
                            {
                                objFile.SavedFilePath = SavedFilePath;
                                Int64 lngBytesToBeSave = objFile.ActualSize;
                                while (lngBytesToBeSave > 0 && !bStopScan)
                                {
                                    byte[] data = null;
                                    if (bFirstChunk)
                                    {
                                        if (objFile.Offsets != null && objFile.Offsets.Count == 1)
                                        {
                                            data = ReadFirstChunk(objFile.Offsets[0], ref CurFileOffset,
                                                                          ref oSegmentFile,
                                                                          ref iSegmentCounter, arrSegmentFiles);
                                        }
                                        else
                                        {
                                            // Error Scenario
                                            m_objLogFile.LogError("", " ", "Error reading first sector for file : " + objFile.Name);
                                            break;
                                        }
                                        bFirstChunk = false;
                                    }
                                    else
                                    {
                                        data = ReadNextChunk(ref CurFileOffset, ref oSegmentFile,
                                                                             ref iSegmentCounter, arrSegmentFiles);
                                    }

                                    if (data != null)
                                    {
                                        if (lngBytesToBeSave > data.Length)
                                        {
                                            objWriter.Write(data);
                                            lngBytesToBeSave -= data.Length;
                                        }

                                        else
                                        {
                                            objWriter.Write(data, 0, (int)lngBytesToBeSave);
                                            lngBytesToBeSave = 0;
                                        }
                                    }
                                    else
                                    {
                                        break; // End of reading
                                    }
                                }
                            }
                        }
                        if (oSegmentFile != null)
                            oSegmentFile.Close();
                        if (objFile.Offsets != null && objFile.Offsets.Count > 0)
                            dctrOffsetVsFile.Add(objFile.Offsets[0], objFile);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("", "", "Error reading file " + objFile.Name);
                        m_objLogFile.LogError(CLASS_NAME, "StartReadingAllFiles", ex);
                        objFile.SavedFilePath = null; //no whole copy
                        if (oSegmentFile != null) //Close the current segment
                            oSegmentFile.Close();
                    }
                    index++;
                    if (eUpdatePercent != null)
                        eUpdatePercent(10 + (index * 90) / 1);
                }
            }
            else
            {
                throw new Exception("No File Entry Found");
            }
            return objFile;
        }

        /// <summary>
        /// Returns the first piece of a file: the bytes from seekOffset to the end of the
        /// decompressed chunk that holds it. currentOffset is the decompressed offset just past the
        /// last chunk read. It is shared across files, so reading only goes forward, or back one
        /// chunk at most. Files must therefore come in rising Offsets[0] order, or the start cannot
        /// be reached and this throws. Exceptions are logged and rethrown.
        /// </summary>
        private byte[] ReadFirstChunk(Int64 seekOffset, ref Int64 currentOffset, ref SegmentFile file, ref int segmentFileCounter, string[] arrSegmentFiles)
        {
            //while loop for reading the first chunk
            byte[] data = null;
            byte[] retData = null;
            try
            {
                if (seekOffset > currentOffset)
                {
                    // Skips whole chunks until one ends at or past seekOffset; that chunk holds
                    // the file's start.
                    while (seekOffset > currentOffset && !bStopScan)
                    {
                        data = ReadNextChunk(ref currentOffset, ref file, ref segmentFileCounter, arrSegmentFiles);
                        if (data == null)
                            break;
                    }
                }
                else if (seekOffset < currentOffset)
                {
                    // The previous file ended inside the last chunk read and this file starts in
                    // the same chunk, so it steps back one sector and reads that chunk again.
                    file.SeekSector(-1);
                    data = ReadNextChunk(ref currentOffset, ref file, ref segmentFileCounter, arrSegmentFiles);
                    if (data != null)
                        currentOffset = currentOffset - data.Length;
                    else
                        throw new Exception("Could not find first chunk even after going back one sector ");
                }
                else
                {
                    // seekOffset equals currentOffset, so the file starts exactly at the next
                    // chunk, which is returned whole. The first file read with offset 0 lands
                    // here.
                    data = ReadNextChunk(ref currentOffset, ref file, ref segmentFileCounter, arrSegmentFiles);
                    if (data == null)
                        throw new Exception("Chunk is NULL . Current offset was equal");
                }

                // Only a chunk that contains seekOffset gets past this check. Example with
                // 32768-byte chunks: after three chunks currentOffset is 98304, and seekOffset
                // 70000 lies in the chunk starting at 65536. That gives 28304 bytes, copied from
                // index 4464. If the forward skip stops with currentOffset equal to seekOffset,
                // the array is empty and the file's bytes come from the following chunks.
                if (data != null && data.Length > 0 && seekOffset >= currentOffset - data.Length)
                {
                    retData = new byte[(currentOffset - seekOffset)];
                    if (seekOffset < data.Length)
                        Array.Copy(data, seekOffset, retData, 0, retData.Length);
                    else if (currentOffset > seekOffset)
                        Array.Copy(data, seekOffset - (currentOffset - data.Length), retData, 0, retData.Length);
                }
                else
                {
                    throw new Exception("Unexpected condition encountered.");
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadFirstChunk", ex);
                throw;
            }
            return retData;
        }

        /// <summary>
        /// Reads the next decompressed chunk and adds its length to currentOffset. A return of 1
        /// from Read ends the current segment: it is closed, and the next one in SegmentFiles is
        /// opened and handed back through file. segmentFileCounter is the index of the next segment
        /// to open; callers start it at 1 because segment 0 is opened first. Returns null past the
        /// last segment or when nothing was read, and callers take that as the end of data.
        /// </summary>
        private byte[] ReadNextChunk(ref Int64 currentOffset, ref SegmentFile file, ref int segmentFileCounter, string[] SegmentFiles)
        {
            byte[] data = null;
            try
            {
                int c = file.Read(out data);
                if (c == 0)
                {
                    if (data != null)
                    {
                        currentOffset = currentOffset + data.Length;
                    }
                    else
                    {
                        m_objLogFile.LogError(CLASS_NAME, "ReadNextChunk", "Empty byte read from segment file. 1st attempt");
                    }
                }
                else if (c == 1)
                {
                    file.Close();

                    if (SegmentFiles.Length > segmentFileCounter)
                    {
                        // Post-increment, so a later call opens the segment after this one.
                        string sFile = SegmentFiles[segmentFileCounter++];
                        file = new SegmentFile(sFile, Header.COMPRESS_ALGO);
                        c = file.Read(out data);
                        if (data != null)
                        {
                            currentOffset = currentOffset + data.Length;
                        }
                        else
                        {
                            m_objLogFile.LogError(CLASS_NAME, "ReadNextChunk", "Empty byte read from segment file. 2nd attempt");
                        }
                    }
                    else
                    {
                        m_objLogFile.LogError(CLASS_NAME, "ReadNextChunk", "Last segment reached");
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadNextChunk", ex);
                throw;
            }
            return data;
        }

        #endregion
        #endregion
        

        #region constructor

        /// <summary>
        /// The pools stay null until Scan fills them.
        /// </summary>
        public Reader_LEF_TYPE2()
        {
            CLASS_NAME = "Reader_LEF_TYPE2";
            m_objLogFile = new ExceptionLogger("");
            bStopScan = false;
            m_objPoolOfFiles = null;
            m_objPoolOfFolders = null;
        }
        #endregion

        /// <summary>
        /// The flag is cleared only in the constructor, so after a stop every later extraction on
        /// this instance ends at once.
        /// </summary>
        public void StopScan()
        {
            bStopScan = true;
        }

        public TORTEZA.FileSystemItems.SysFile FileToPreview
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public void GetAllFiles()
        {
            throw new NotImplementedException();
        }

        public TORTEZA.FileSystemItems.SysFile[] GetFiles(FileID[] p_objFileIDs)
        {
            throw new NotImplementedException();
        }

        public bool GetFolderFiles(FolderID p_objFolderID)
        {
            throw new NotImplementedException();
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

        public int Read(FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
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

        public List<SysFolder> GetSubFolders(FolderID p_objFolderID, StorageParams2 p_objStorageParams2)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Reads one segment of a forensic image: the chain of 64-byte section descriptors at the end of
 * the file, the sector tables they point to, the chunks those tables address, and a text tree
 * section listing folders and files. SearchSection and SearchSections walk the descriptor chain
 * backwards from the file's final 64 bytes. ReadSectorTable flattens every sector table into one
 * index that Read and SeekSector move through via CurrentSector, while ReadSector inflates and
 * trims each chunk through a reader kept open until Close. ReadLTree turns the tree text into
 * SysFolder and LefFile objects, assigns IDs from counters, records each folder's files in
 * m_objPoolOfFolders and raises eFolderFound for each folder.
 */
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using ICSharpCode.SharpZipLib.BZip2;
using Logger;
using PrinoVex.Reader.ForensicImage.LEF.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZLibNet;


namespace PrinoVex.Reader.ForensicImage.LEF
{
    internal class SegmentFile
    {
        #region "Variable Declaration"
        string                      CLASS_NAME      = "SegmentFile";
        internal string           segmentFilePath = null;
        internal string           first_segment_path = string.Empty;
        /// <summary>
        /// Next folder number. ReadLTree hands out 2, 3, 4 and so on in the order folders appear,
        /// and the value carries over between calls on the same instance.
        /// </summary>
        internal int                FolderCounter   = 2;
        /// <summary>
        /// Next file node number, starting at 1 and advanced once for each file created under a
        /// parent folder.
        /// </summary>
        int                         FileCounter     = 1;
        /// <summary>
        /// Maps each folder ID created by ReadLTree to the IDs of the files directly inside that
        /// folder.
        /// </summary>
        internal Dictionary<FolderID, List<FileID>> m_objPoolOfFolders = null;
        ExceptionLogger m_objLogFile = new ExceptionLogger("");
        /// <summary>
        /// Zero-based index into the flattened sector table; Read advances it by one and SeekSector
        /// moves it relative to its current value.
        /// </summary>
        internal int                CurrentSector = 0;
        /// <summary>
        /// Opened lazily by ReadSector and reused across reads so the file is not reopened per
        /// chunk; Close releases it.
        /// </summary>
        BinaryReader                reader     = null;
        /// <summary>
        /// Loaded on the first Read and kept; keys run from 0 to n-1 across all sector tables of
        /// the segment.
        /// </summary>
        Dictionary<int, SectorTableEntry> sectorEntries = null;
        /// <summary>
        /// Chooses how compressed chunks are inflated in ReadSector; chunks without the compressed
        /// flag are returned as stored, whatever this value is.
        /// </summary>
        COMPRESSION_METHOD          compressionMethod = COMPRESSION_METHOD.COMPRESSION_NONE;
        #endregion

        #region "Event Declaration"
        /// <summary>
        /// Raised once per folder ReadLTree creates, after the folder has its FolderID and, at the
        /// top level, its parent ID and path.
        /// </summary>
        public event FolderFound eFolderFound;
        #endregion

        #region "Constructor/Destructor"
        internal SegmentFile(string path, COMPRESSION_METHOD method)
        {
            segmentFilePath = path;
            compressionMethod = method;

            // Each instance starts with its own empty folder pool.
            if (m_objPoolOfFolders == null)
                m_objPoolOfFolders = new Dictionary<FolderID, List<FileID>>();
        }
        #endregion

        #region "Methods"
        
        /// <summary>
        /// Moves CurrentSector by a signed distance. From 5, SeekSector(-3) gives 2, while
        /// SeekSector(-8) would give -3, so the pointer is set to 0 and an error is logged instead.
        /// There is no upper clamp here; Read reports the end when the pointer is at or past the
        /// entry count.
        /// </summary>
        internal void SeekSector(int SeekDistance)
        {
            int nPos = CurrentSector + SeekDistance;
            if (nPos >= 0)
                CurrentSector = nPos;
            else
            {
                CurrentSector = 0;
                m_objLogFile.LogError(CLASS_NAME, "SeekSector",
                    "Sector pointer must be non - negative value");
            }
        }

        /// <summary>
        /// Reads data. It uses a index to maintain the current position. 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal int Read(out byte[] data)
        {
            // Result codes: 0 means data holds the sector at the old CurrentSector, 1 means the
            // pointer is at or past the last entry, and -1 means nothing was read, as when no
            // table was found.
            int iFlagStatus = -1;
            data = null;
            try
            {
                // The first call parses every sector table of the file; later calls reuse the
                // result.
                if (sectorEntries == null)
                    sectorEntries = ReadSectorTable();

                if (sectorEntries != null && CurrentSector < sectorEntries.Count)
                {
                    // Post-increment moves to the next sector even when this entry turns out to be
                    // null.
                    SectorTableEntry entry = sectorEntries[CurrentSector++];
                    if (entry != null)
                    {
                        data = ReadSector(entry);
                        iFlagStatus = 0;
                    }
                }

                // Reached only when nothing was read, so reading the last sector still returns 0
                // and the following call returns 1.
                if (iFlagStatus == -1 && sectorEntries != null && (CurrentSector >= sectorEntries.Count))
                    iFlagStatus = 1;
            }
            catch { throw; }
            return iFlagStatus;
        }

        /// <summary>
        /// Close all pending pointers
        /// </summary>
        internal void Close()
        {
            if (reader != null)
            {
                // The stream and then the reader are closed; clearing the field lets ReadSector
                // reopen the file on a later read.
                reader.BaseStream.Close();
                reader.Close();
                reader = null;
            }
        }

        /// <summary>
        /// Read Data Stored in the Sector
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        private byte[] ReadSector(SectorTableEntry entry)
        {
            byte[] bytes = null;
            try
            {
                if (reader == null)
                    reader = new BinaryReader(new FileStream(segmentFilePath, 
                        FileMode.Open, FileAccess.Read, FileShare.Read));
                // entry.Offset is an absolute position in this segment file and DataSize is the
                // stored length of the chunk, before any inflating.
                reader.BaseStream.Position = entry.Offset;
                bytes = reader.ReadBytes(entry.DataSize);

                // Only flagged chunks are inflated. LZ goes through zlib and BZIP2 streams into
                // memory; any other method, including none, leaves the bytes as read.
                if((entry.ChunkFlag & SectorTableEntry.FLAG_COMPRESSED) == SectorTableEntry.FLAG_COMPRESSED)
                {
                    switch (compressionMethod)
                    {
                        case COMPRESSION_METHOD.COMPRESSION_LZ:
                            {
                                bytes = ZLibCompressor.DeCompress(bytes);
                            } break;
                        case COMPRESSION_METHOD.COMPRESSION_BZIP2:
                            {
                                using (MemoryStream stream = new MemoryStream())
                                {
                                    // The true argument lets the call close both streams;
                                    // MemoryStream.ToArray still returns the written bytes after
                                    // the stream is closed.
                                    BZip2.Decompress(new MemoryStream(bytes), stream, true);
                                    bytes = stream.ToArray();
                                }
                            } break;
                    }
                }

                // For checksummed chunks the last 4 bytes are cut off after inflating, so 32772
                // bytes become 32768; chunks of 4 bytes or fewer are kept whole.
                if((entry.ChunkFlag & SectorTableEntry.FLAG_CHECKSUMED) == SectorTableEntry.FLAG_CHECKSUMED && bytes.Length > 4)
                {
                    Array.Resize(ref bytes, bytes.Length - 4);
                }

                // Pattern-fill chunks are only logged; their bytes are returned as read and
                // trimmed above.
                if ((entry.ChunkFlag & SectorTableEntry.FLAG_PATTERNFILL) == SectorTableEntry.FLAG_PATTERNFILL)
                {
                    m_objLogFile.LogError(CLASS_NAME, "ReadSector", "Pattern Fill Encountered. Not supported");
                }
            }
            catch (Exception ex)
            {
                // The failure is logged here and rethrown so Read's caller still receives it.
                m_objLogFile.LogError(CLASS_NAME, "ReadSector", ex);
                throw;
            }
            return bytes;
        }

        /// <summary>
        /// Returns the tree's files keyed by FileID. It throws when the LTREE section, its records
        /// or its "entry" block is missing, and returns null if that block has too few lines.
        /// </summary>
        internal Dictionary<FileID, LefFile> ReadLTree(PartitionInfo partition)
        {
            Dictionary<FileID, LefFile> lefFiles = null;

            try
            {
                //search section
                SectionDescriptor sectionDescriptor = this.SearchSection(segmentFilePath, SECTION_TYPE.LTREE);

                if (sectionDescriptor != null)
                {

                    using (BinaryReader reader = new BinaryReader(new FileStream(segmentFilePath, 
                        FileMode.Open, FileAccess.Read, FileShare.Read)))
                    {
                        //read all other records 
                        reader.BaseStream.Position = sectionDescriptor.Offset - sectionDescriptor.DataSize;
                        // The position set above lies DataSize bytes before the descriptor, so
                        // this reads exactly the section's data, which ends where the descriptor
                        // begins.
                        byte[] buffer = reader.ReadBytes((int)sectionDescriptor.DataSize);

                        string allEnteries = "";
                        using (StreamReader tmpReader = new StreamReader(new MemoryStream(buffer), Encoding.UTF8))
                        {
                            allEnteries = tmpReader.ReadToEnd();
                        }

                        if (!string.IsNullOrEmpty(allEnteries))
                        {
                            // Blocks are separated by two consecutive line feeds; empty blocks are
                            // dropped.
                            string[] rows = allEnteries.Split(new string[] { Encoding.ASCII.GetString(new byte[] { 0x0a, 0x0a }) }, StringSplitOptions.RemoveEmptyEntries);
                            if (rows != null && rows.Length > 0)
                            {
                                String tmpHeader = "";
                                // Only the first block whose text starts with "entry", in any
                                // letter case, is parsed; all other blocks are skipped.
                                foreach (string tmp in rows)
                                    if (tmp.ToLower().StartsWith("entry"))
                                    {
                                        tmpHeader = tmp;
                                        break;
                                    }

                                if (!string.IsNullOrEmpty(tmpHeader))
                                {
                                    lefFiles = new Dictionary<FileID, LefFile>();
                                    Stack<SysFolder> parentFolders = new Stack<SysFolder>();
                                    Stack<int> iNestedFolderCount = new Stack<int>();
                                    string[] columns = tmpHeader.Split(Encoding.ASCII.GetChars(new byte[] { 0x0a }));
                                    string[] tmpColumns = columns[2].Split('\t');
                                    // Number of child items still expected under currentParent. It
                                    // is -1 before the first count line, so nothing is pushed for
                                    // that line.
                                    int iCounter = -1;
                                    Stack<String> sPaths = new Stack<string>();
                                    SysFolder currentParent = null;
                                    // At least five lines are needed: the three lines up to the
                                    // column names plus a count line and a record line.
                                    if (columns.Length > 4)
                                    {
                                        for (int iCol = 3; iCol < columns.Length; iCol++)
                                        {
                                            var values = columns[iCol].Split('\t');
                                            // An odd-numbered line with exactly two tab fields is
                                            // a count line, whose second field gives the child
                                            // count of the record after it. Any other line with as
                                            // many fields as there are column names is a record.
                                            if ((iCol % 2 == 1) && (values.Length == 2))
                                            {
                                                // When the current folder has no children left,
                                                // climb to the nearest ancestor that still has some,
                                                // restoring that ancestor's saved count.
                                                if (iCounter <= 0 && parentFolders.Count > 0)
                                                {
                                                    do
                                                    {
                                                        currentParent = parentFolders.Pop();
                                                        iCounter = iNestedFolderCount.Pop();
                                                    } while (iCounter <= 0 && parentFolders.Count > 0);
                                                }

                                                // Saves the parent's remaining count minus the item
                                                // about to be read, so the count can be restored
                                                // once that item is done.
                                                if (iCounter != -1)
                                                    iNestedFolderCount.Push(--iCounter);
                                                // current count of records
                                                iCounter = Convert.ToInt32(values[1]);
                                            }
                                            else if (tmpColumns.Length == values.Length)
                                            {
                                                // Pairs each column name with the value in the same
                                                // position; a repeated column name would make Add
                                                // throw.
                                                Dictionary<string, string> keyValue = new Dictionary<string, string>();
                                                List<string> tmpColumnNames = new List<string>(tmpColumns);
                                                for (int iTmpCol = 0; iTmpCol < tmpColumns.Length; iTmpCol++)
                                                    keyValue.Add(tmpColumns[iTmpCol], values[iTmpCol]);

                                                // File creation is tried first and succeeds only
                                                // when column "p" exists and is empty; otherwise the
                                                // record is handled as a folder.
                                                LefFile tmpFile = this.CreateFileInstance(keyValue, currentParent);
                                                if (tmpFile != null)
                                                {
                                                    if (currentParent != null && currentParent.FolderID != null)
                                                    {
                                                        List<FileID> lstFiles = null;
                                                        m_objPoolOfFolders.TryGetValue(currentParent.FolderID, out lstFiles);
                                                        // Every folder that has an ID was given a pool list
                                                        // when it was created, so the lookup finds the list
                                                        // for this parent.
                                                        lstFiles.Add(tmpFile.FileID);
                                                    }

                                                    // A file has no children, so the parent's saved
                                                    // remaining count is restored at once.
                                                    iCounter = iNestedFolderCount.Pop();
                                                    lefFiles.Add(tmpFile.FileID, tmpFile);

                                                    //  Decrement Directory Count
                                                    if (iCounter <= 0 && parentFolders.Count > 0)
                                                    {
                                                        do
                                                        {
                                                            currentParent = parentFolders.Pop();
                                                            iCounter = iNestedFolderCount.Pop();
                                                        } while (iCounter <= 0 && parentFolders.Count > 0);
                                                    }
                                                }
                                                else
                                                {
                                                    // The old parent is stacked so it can be restored
                                                    // when this folder's children run out; the folder's
                                                    // own child count stays in iCounter.
                                                    if (currentParent != null)
                                                        parentFolders.Push(currentParent);

                                                    currentParent = this.CreateFolderInstance(keyValue, currentParent);

                                                    if (currentParent != null)
                                                    {
                                                        // The ID combines the partition's reader ID and
                                                        // partition ID or offset with the folder counter;
                                                        // the first folder on a fresh instance gets number
                                                        // 2.
                                                        currentParent.FolderID = new FolderID(partition.PartitionID.ReaderId, 
                                                            partition.PartitionID.PartitionIdOrOffset.ToString(), 
                                                            (FolderCounter++).ToString());

                                                        if (!m_objPoolOfFolders.ContainsKey(currentParent.FolderID))
                                                            m_objPoolOfFolders.Add(currentParent.FolderID, new List<FileID>());

                                                        // An empty parent stack marks a top-level folder.
                                                        // Its parent is the partition, and its path is the
                                                        // first segment's file name, then the partition
                                                        // label, then the folder name.
                                                        if (parentFolders.Count == 0)
                                                        {
                                                            currentParent.ParentFolderID = partition.PartitionID.PartitionIdOrOffset;
                                                            currentParent.FolderPath = Path.GetFileName(first_segment_path) + "\\" + partition.PartitionLabel + "\\" + currentParent.Name;
                                                        }

                                                        if (eFolderFound != null)
                                                            eFolderFound(currentParent);
                                                    }
                                                    else
                                                    {
                                                        m_objLogFile.LogError(CLASS_NAME, "ReadLTree", "Folder instance is empty");
                                                    }
                                                }


                                            }
                                        }
                                    }
                                }
                                else
                                    throw new Exception("No Entry Section found");
                            }
                            else
                                throw new Exception("No Entry Records found");
                        }
                        else
                            throw new Exception("No Entry Records found");
                    }
                }

                else
                    throw new Exception("Could not find LTree Section");
            }
            catch { throw; }
            return lefFiles;
        }

        /// <summary>
        /// Returns the first section of the given type found by following PreviousSectionOffset
        /// links back from the final descriptor. Returns null if a link of 0 ends the walk without
        /// a match. Matches keep Offset at the descriptor's own position.
        /// </summary>
        private SectionDescriptor SearchSection(string filePath, SECTION_TYPE pType)
        {
            SectionDescriptor sectionDescriptor = null;
            try
            {
                using (BinaryReader binReader = new BinaryReader(new FileStream(filePath, 
                    FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // The last descriptor fills the file's final 64 bytes; its Offset is then
                    // reset to the start of its data.
                    SectionDescriptor descriptor = this.ReadSection(binReader, binReader.BaseStream.Length - 64);
                    descriptor.Offset = (binReader.BaseStream.Length - 64) - descriptor.DataSize;

                    SectionDescriptor tmpInstance;
                    for (SectionDescriptor current = descriptor; current.PreviousSectionOffset != 0;
                        current = tmpInstance)
                    {
                        tmpInstance = ReadSection(binReader, current.PreviousSectionOffset);
                        if (tmpInstance.SectionType == pType)
                        {
                            sectionDescriptor = tmpInstance;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
            return sectionDescriptor;
        }

        /// <summary>the descriptors of every section of a type, in file order</summary>
        private List<SectionDescriptor> SearchSections(string filePath, SECTION_TYPE pType)
        {
            List<SectionDescriptor> lstDescriptors = new List<SectionDescriptor>();
            using (BinaryReader binReader = new BinaryReader(new FileStream(filePath,
                FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                // Walks back from the final descriptor. Inserting each match at the front yields
                // file order, so the returned list is empty when no section of the type is linked.
                for (SectionDescriptor current = this.ReadSection(binReader, binReader.BaseStream.Length - 64);
                    current.PreviousSectionOffset != 0; )
                {
                    current = ReadSection(binReader, current.PreviousSectionOffset);
                    if (current.SectionType == pType)
                        lstDescriptors.Insert(0, current);
                }
            }
            return lstDescriptors;
        }

        /// <summary>
        /// Decodes one descriptor at an absolute offset. The fields are a 4-byte type, a 4-byte
        /// flag, an 8-byte previous offset, an 8-byte data size, two 4-byte sizes, a 16-byte MD5,
        /// 12 padding bytes and a 4-byte checksum, totalling 4+4+8+8+4+4+16+12+4 = 64 bytes.
        /// </summary>
        private SectionDescriptor ReadSection(BinaryReader binReader, long offset)
        {
            SectionDescriptor ret = new SectionDescriptor();
            binReader.BaseStream.Position = offset;
            ret.SectionType = Helper.GetSectionType(binReader.ReadInt32());
            ret.Flag = GetDataFlag(binReader.ReadInt32());
            ret.PreviousSectionOffset = binReader.ReadInt64();
            ret.DataSize = binReader.ReadInt64();
            ret.SectionDescriptorSize = binReader.ReadInt32();
            ret.PaddingSize = binReader.ReadInt32();
            ret.MD5hashOfData = binReader.ReadBytes(16);
            ret.Padding = binReader.ReadBytes(12);
            ret.Checksum = binReader.ReadBytes(4);
            // Offset records where the descriptor starts; callers find the section data DataSize
            // bytes before it.
            ret.Offset = offset;

            return ret;
        }

        /// <summary>
        /// Maps the raw flag word. Any value other than 0, 1 or 2, including a combination such as
        /// 3, is logged and returned as UNKNOWN.
        /// </summary>
        private DataFlags GetDataFlag(int flag)
        {
            switch (flag)
            {
                case 0x00000001: return DataFlags.MD5_HASHED; // means that the data includes a file-related md5 check
                case 0x00000002: return DataFlags.ENCRYPTED; // means that the data is encrypted
                case 0x00000000: return DataFlags.NONE; // no flag set
                default: m_objLogFile.LogError(CLASS_NAME, "GetDataFlag", "Unknown flag encountered " + flag); return DataFlags.UNKNOWN;
            }
        }



        /// <summary>
        /// Builds a folder only when column "p" has a non-empty value, and returns null otherwise.
        /// The name and three timestamps come from keys "n", "cr", "ac" and "wr" in any letter
        /// case, with timestamps parsed as doubles. A value that fails to convert is logged, and
        /// the remaining keys are still applied.
        /// </summary>
        private SysFolder CreateFolderInstance(Dictionary<string, string> keyValue, SysFolder parentFolder)
        {
            SysFolder folderInstance = null;
            if (keyValue != null && keyValue.ContainsKey("p") && !String.IsNullOrEmpty(keyValue["p"]))
            {
                folderInstance = new SysFolder();
                foreach (KeyValuePair<string, string> keyVal in keyValue)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(keyVal.Key))
                        {
                            switch (keyVal.Key.ToLower())
                            {
                                //Item Name
                                case "n":
                                    folderInstance.Name = keyVal.Value;
                                    break;
                                //Created Time Stamp
                                case "cr":
                                    folderInstance.Created = Helper.UnixTimeStampToDateTime(Convert.ToDouble(keyVal.Value));
                                    break;
                                //Last Accessed Time Stamp
                                case "ac":
                                    folderInstance.LastAccess = Helper.UnixTimeStampToDateTime(Convert.ToDouble(keyVal.Value));
                                    break;
                                //  Modified Time Stamp
                                case "wr":
                                    folderInstance.Modified = Helper.UnixTimeStampToDateTime(Convert.ToDouble(keyVal.Value));
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogInformation("Key = " + keyVal.Key + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                    }
                }

                // With a parent, the path and ParentFolderID are derived from it; top-level
                // folders get theirs in ReadLTree.
                if (parentFolder != null)
                {
                    folderInstance.FolderPath = parentFolder.FolderPath + "\\" + folderInstance.Name;
                    folderInstance.ParentFolderID = parentFolder.FolderID.FolderNodeNumber;
                }
            }
            return folderInstance;
        }

        /// <summary>
        /// Builds a file only when column "p" exists and is empty. Blank or whitespace values are
        /// skipped, and each value that fails to parse is logged without stopping the other keys.
        /// </summary>
        private LefFile CreateFileInstance(Dictionary<string, string> keyValue, SysFolder parentFolder)
        {
            LefFile fileInstance = null;
            if (keyValue != null && keyValue.ContainsKey("p") && string.IsNullOrEmpty(keyValue["p"]))
            {
                fileInstance = new LefFile();
                string[] arrStringValue;
                foreach (KeyValuePair<string, string> keyVal in keyValue)
                {
                    try
                    {
                        // For each key
                        if (!string.IsNullOrEmpty(keyVal.Value.Trim()))
                            switch (keyVal.Key.ToLower())
                        {
                            // Item Name
                            case "n":
                                fileInstance.Name = keyVal.Value;
                                break;
                            // Item Size
                            case "ls":
                                fileInstance.ActualSize = Convert.ToInt64(keyVal.Value);
                                break;
                            // Item Offset 
                            case "be":
                                // The value must split into exactly three space-separated tokens,
                                // and the middle one is read as hex: "x 1A0 y" adds 416 to
                                // Offsets. Any other token count adds nothing.
                                arrStringValue = keyVal.Value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                                if (arrStringValue != null && arrStringValue.Length == 3)
                                {
                                    if (fileInstance.Offsets == null)
                                        fileInstance.Offsets = new List<long>();

                                    fileInstance.Offsets.Add(long.Parse(arrStringValue[1], System.Globalization.NumberStyles.HexNumber));
                                }
                                break;
                            // Created Time Stamp
                            case "cr":
                                fileInstance.Created = Helper.UnixTimeStampToDateTime(Convert.ToDouble(keyVal.Value));
                                break;
                            // Last Accessed Time Stamp
                            case "ac":
                                fileInstance.LastAccess = Helper.UnixTimeStampToDateTime(Convert.ToDouble(keyVal.Value));
                                break;
                            // Modified Time Stamp
                            case "wr":
                                fileInstance.Modified = Helper.UnixTimeStampToDateTime(Convert.ToDouble(keyVal.Value));
                                break;
                                // Duplicate Offset 
                            case "du":
                                // Parsed as a decimal number, unlike the hex offset above.
                                fileInstance.DuplicateOffset = Int64.Parse(keyVal.Value);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogInformation(ex.Message + " " + ex.StackTrace);
                    }
                }

                //create file instance
                if (fileInstance != null && parentFolder != null)
                {
                    fileInstance.FileID = new FileID();
                    fileInstance.FileID.ParentFolderID = parentFolder.FolderID;
                    fileInstance.FileID.FileNodeNumber = FileCounter++;
                    // The single file path is the folder path joined to the file name with a
                    // backslash.
                    fileInstance.FilePath = new List<string>() { parentFolder.FolderPath + "\\" + fileInstance.Name };
                    fileInstance.FolderPath = parentFolder.FolderPath;
                    fileInstance.Deleted = false;
                }
            }
            return fileInstance;
        }

        /// <summary>
        /// Read Sector Table from EnCase File
        /// </summary>
        internal Dictionary<int, SectorTableEntry> ReadSectorTable()
        {
            Dictionary<int, SectorTableEntry> retEntries = null;
            try
            {
                //open file if not open

                using (BinaryReader binReader = new BinaryReader(new FileStream(segmentFilePath, 
                    FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    //every sector table of the segment, in file order
                    foreach (SectionDescriptor sectionDescriptor in this.SearchSections(segmentFilePath, SECTION_TYPE.SECTOR_TABLE))
                    {
                        //seek to table location
                        binReader.BaseStream.Position = sectionDescriptor.Offset - sectionDescriptor.DataSize;

                        //read header
                        BinaryReader headerBinReader = new BinaryReader(new MemoryStream(binReader.ReadBytes(32)));
                        // The first 12 of the 32 header bytes hold the base offset and the entry
                        // count; reading 32 leaves the file positioned at the first entry.
                        long baseOffset = headerBinReader.ReadInt64();

                        int totalEnteries = headerBinReader.ReadInt32();

                        byte[] bytes = null;
                        BinaryReader currentBinReader = null;

                        // Stops at the header's entry count or when the remaining data size
                        // reaches zero, using 16 bytes per entry.
                        for (int enteryDataSize = (int)sectionDescriptor.DataSize, i = 0; 
                            i < totalEnteries && enteryDataSize > 0; i++)
                        {
                            // An 8192-byte buffer holds exactly 512 entries, so Position equals
                            // 8192 only when a buffer is used up.
                            if (currentBinReader == null || currentBinReader.BaseStream.Position == 8192)
                            {
                                if (enteryDataSize > 8192)
                                    bytes = binReader.ReadBytes(8192);
                                else
                                    bytes = binReader.ReadBytes(enteryDataSize);

                                if (currentBinReader != null)
                                    currentBinReader.Close();

                                currentBinReader = new BinaryReader(new MemoryStream(bytes));
                            }

                            SectorTableEntry entry = new SectorTableEntry();
                            entry.Offset = currentBinReader.ReadInt64();
                            entry.DataSize = currentBinReader.ReadInt32();
                            entry.ChunkFlag = currentBinReader.ReadInt32();

                            if (retEntries == null)
                                retEntries = new Dictionary<int, SectorTableEntry>();

                            // Keying by the running count continues the numbering across tables:
                            // if the first table holds 3 entries, the second table's entries start
                            // at 3.
                            retEntries.Add(retEntries.Count, entry);

                            enteryDataSize -= 16;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadSectorTable", ex);
                throw;
            }
            return retEntries;
        }
        #endregion
    }
}

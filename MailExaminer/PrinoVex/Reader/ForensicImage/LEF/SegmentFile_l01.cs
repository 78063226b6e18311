/*
 * Reads one segment file of a logical evidence image. It walks the chain of section descriptors
 * that starts at byte 13 and pulls out three kinds of section: the volume section, which gives the
 * chunk size; the table sections, which give chunk offsets and compression flags; and the ltree
 * section, which holds a UTF-16 text tree of folders and files. Read lazily builds the full chunk
 * table on its first call and then returns one chunk per call, advancing CurrentSector; ReadSector
 * lazily loads the volume entry and keeps one shared reader open until Close. Asking
 * ReadParticularSection for LTREE parses the tree into folder and file objects, fills
 * m_objPoolOfFolders and raises eFolderFound. Folder and file numbering comes from instance
 * counters, so each instance numbers its own tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Logger;
using TORTEZA.FileSystemItems;
using PrinoVex.Reader.ForensicImage.LEF.Models;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;
using System.IO.Compression;
using TORTEZA.Storage;
using ZLibNet;

namespace PrinoVex.Reader.ForensicImage.LEF
{
    class SegmentFile_L01
    {
        #pragma warning disable 0414
        /// <summary>
        /// Passed as the source tag on every LogError call in this class.
        /// </summary>
        string CLASS_NAME = "SegmentFile_L01";
        internal string segmentFilePath;
        /// <summary>
        /// Each folder created in ReadLTree takes the current value as its node number and then
        /// increments it, so the first folder gets "2", the next "3", and so on.
        /// </summary>
        internal int FolderCounter = 2;
        /// <summary>
        /// Advanced only when a file is created under a known parent folder, so file node numbers
        /// start at 1 and are unique within this instance.
        /// </summary>
        int FileCounter = 1;
        /// <summary>
        /// Only its file name part is used, as the first component of the path of every top-level
        /// folder built in ReadLTree; it has to be set before the tree is read.
        /// </summary>
        internal string first_segment_path = string.Empty;
        /// <summary>
        /// Cached volume section; loaded on the first ReadSector call, and also assigned as a side
        /// effect whenever ReadParticularSection is asked for VOLUME.
        /// </summary>
        internal VolumeTableEntry m_objVolumeTableEntry = null;
        private ExceptionLogger m_objLogFile;
        public event FolderFound eFolderFound;
        public event FileFound eFileFound;
        /// <summary>
        /// Maps each folder ID to the IDs of the files found directly under it; folders are added
        /// as ReadLTree creates them and files are appended to their parent's list.
        /// </summary>
        internal Dictionary<FolderID, List<FileID>> m_objPoolOfFolders;
        /// <summary>
        /// Index into tableEntries of the next chunk that Read will return; moved relatively by
        /// SeekSector and advanced by one on each successful lookup.
        /// </summary>
        internal int CurrentSector = 0;
        /// <summary>
        /// Kept open across ReadSector calls so each chunk read does not reopen the file; released
        /// only by Close.
        /// </summary>
        BinaryReader reader = null;
        /// <summary>
        /// Chunk number to table entry, built once from every TABLE section of the segment on the
        /// first Read.
        /// </summary>
        Dictionary<int, TableEntry> tableEntries;
        /// <summary>
        /// Fixed at construction and applied to every chunk whose table entry carries the
        /// compression flag.
        /// </summary>
        COMPRESSION_METHOD compressionMethod = COMPRESSION_METHOD.COMPRESSION_NONE;
        /// <summary>
        /// No file is opened here; all I/O waits until the first Read or section request.
        /// </summary>
        internal SegmentFile_L01(string path, COMPRESSION_METHOD method)
        {
            m_objLogFile = new ExceptionLogger("");
            this.segmentFilePath = path;
            this.compressionMethod = method;
            if (m_objPoolOfFolders == null)
                m_objPoolOfFolders = new Dictionary<FolderID, List<FileID>>();
        }
        /// <summary>
        /// This method is used to set current sector pointer in a segment
        /// </summary>
        /// <param name="SeekDistance"></param>
        internal void SeekSector(int SeekDistance)
        {
            // The move is relative: with CurrentSector 5, a distance of -3 gives 2, while -7 would
            // give -2, so the pointer is clamped to 0 and the error is logged instead.
            int newSectorPointer = CurrentSector + SeekDistance;
            if (newSectorPointer >= 0)
                CurrentSector = newSectorPointer;
            else
            {
                CurrentSector = 0;
                m_objLogFile.LogError(CLASS_NAME, "SeekSector", "Sector pointer must be non - negative value");
            }
        }
        /// <summary>
        /// This method reads the sector contents and returns it to the caller
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal int Read(out byte[] data)
        {
            // Result codes: 0 when an entry was looked up and passed to ReadSector, 1 once
            // CurrentSector has run past the last table entry, and -1 otherwise. A result of 0 can
            // still come with null data.
            int retVal = -1;
            data = null;
            try
            {
                if (tableEntries == null)
                {
                    // Runs only on the first call; the whole table is kept in memory. That method
                    // returns an empty dictionary when the segment has no TABLE section, and in
                    // that case every call returns 1.
                    tableEntries = (Dictionary<int, TableEntry>)ReadEntireTableSectionOfSegment(this.segmentFilePath, null);
                }
                if (tableEntries != null && CurrentSector < tableEntries.Count)
                {
                    // Post-increment means the entry at the current index is read while the
                    // pointer moves on, so the number logged next is one past that index.
                    TableEntry tableEntry = tableEntries[CurrentSector++];
                    m_objLogFile.LogInformation("SECTOR NUMBER=>" + this.CurrentSector);
                    m_objLogFile.LogInformation("Sector Compressed=>" + tableEntry.IsCompressed.ToString());
                    m_objLogFile.LogInformation("Sector Offset=>" + tableEntry.Offset.ToString());

                    if (tableEntry != null)
                    {
                        // ReadSector returns null for an entry whose offset is 0, yet the result
                        // is still 0.
                        data = ReadSector(tableEntry);
                        retVal = 0;
                    }
                }
                // With a 3-entry table, after three reads CurrentSector is 3, the lookup above is
                // skipped, and this branch turns -1 into 1 to signal the end.
                if (retVal == -1)
                {
                    if (tableEntries != null && CurrentSector >= tableEntries.Count)
                        retVal = 1;
                }
            }
            catch
            {
                throw;
            }
            return retVal;
        }

        /// <summary>
        /// This method releases the stream of segment file
        /// </summary>
        internal void Close()
        {
            // The base stream is closed before the reader, and the field is reset so that a later
            // ReadSector reopens the file.
            if (reader != null)
            {
                reader.BaseStream.Close();
                reader.Close();
                reader = null;
            }
        }
        /// <summary>
        /// Gets the contents of sector
        /// </summary>
        /// <param name="p_entry"></param>
        /// <returns></returns>
        private byte[] ReadSector(TableEntry p_entry)
        {
            byte[] buffer = null;
            int size = 0;
            try
            {
                if (m_objVolumeTableEntry == null)
                {
                    // The volume section is read through a separate file open. If it is not found,
                    // ReadParticularSection returns null, the size computation below throws, and
                    // the exception is logged and rethrown by this method's catch.
                    m_objVolumeTableEntry =
                        (VolumeTableEntry)ReadParticularSection
                        (
                                this.segmentFilePath,
                                null,
                                SECTION_NAMES.VOLUME
                        );
                    //Size of each sector
                    size = (int)(m_objVolumeTableEntry.NumberOfSectorPerChunk * m_objVolumeTableEntry.BytesPerSectorSize);
                }
                else
                    size = (int)(m_objVolumeTableEntry.NumberOfSectorPerChunk * m_objVolumeTableEntry.BytesPerSectorSize);

                if (reader == null)
                    reader = new BinaryReader(new FileStream(this.segmentFilePath, FileMode.Open, FileAccess.Read, FileShare.Read));
                // An offset of 0 means the entry has no data, so null is returned without reading.
                if (p_entry.Offset == 0)
                {
                    return null;
                }
                reader.BaseStream.Position = p_entry.Offset;
                // The read is clamped to the end of the file. For a file of 100000 bytes and an
                // offset of 90000, a 32768-byte read becomes 10000 bytes.
                long available = reader.BaseStream.Length - p_entry.Offset;
                if (size > available)
                    size = (int)Math.Max(0L, available);
                buffer = reader.ReadBytes(size);
                m_objLogFile.LogInformation("Current Selected Segment" + this.segmentFilePath.ToString());
                // Compressed chunks use the same read length as plain ones, and the buffer goes to
                // the decompressor exactly as read.
                if (p_entry.IsCompressed)
                {
                    // Only LZ, decompressed through zlib, and BZIP2 are handled; with any other
                    // method, a flagged buffer is returned exactly as read.
                    switch (compressionMethod)
                    {
                        case COMPRESSION_METHOD.COMPRESSION_LZ:
                            buffer = ZLibNet.ZLibCompressor.DeCompress(buffer);
                            break;
                        case COMPRESSION_METHOD.COMPRESSION_BZIP2:
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // The true argument lets the decompressor close both streams;
                                // ToArray still returns the contents of a closed MemoryStream.
                                BZip2.Decompress(new MemoryStream(buffer), ms, true);
                                buffer = ms.ToArray();
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller of Read sees it.
                m_objLogFile.LogError(CLASS_NAME, "ReadSector", ex);
                throw;
            }
            return buffer;
        }
        /// <summary>
        /// Reads the Ltree section and creates LEf file instances
        /// </summary>
        /// <param name="p_LtreeTableEntry"></param>
        /// <param name="p_binReader"></param>
        /// <returns></returns>
        internal Dictionary<FileID, LefFile> ReadLTree(
                    PartitionInfo partition,
                    LTreeTableEntry p_LtreeTableEntry,
                    BinaryReader p_binReader)
        {
            Dictionary<FileID, LefFile> FilesCreated = null;
            try
            {
                LTreeTableEntry lTableEntry = p_LtreeTableEntry;
                if (lTableEntry != null)
                {
                    ///This is where the data starts
                    p_binReader.BaseStream.Position = lTableEntry.Offset;

                    ///Retrieve the data from this section
                    long availableData = p_binReader.BaseStream.Length - p_binReader.BaseStream.Position;
                    // The text length is the size recorded in the header, limited to the bytes
                    // left in the file, so a header past the end yields an empty read.
                    long dataSize = Math.Min(lTableEntry.DataSize, Math.Max(0L, availableData));
                    byte[] data = p_binReader.ReadBytes((int)dataSize);
                    string s = "";
                    // The ltree text is stored as UTF-16 little-endian.
                    using (StreamReader reader = new StreamReader(
                        new MemoryStream(data), Encoding.Unicode))
                    {
                        s = reader.ReadToEnd();
                    }
                    if (!string.IsNullOrEmpty(s))
                    {
                        // The text is split into blocks at each blank line (two line feeds); empty
                        // blocks are dropped.
                        string[] nodes = s.Split(new string[] { Encoding.ASCII.GetString(new byte[] { 0xA, 0xA }) }, StringSplitOptions.RemoveEmptyEntries);
                        if (nodes != null && nodes.Length > 0)
                        {
                            string entry = "";

                            //This loop will produce the 'Entry' part of the Ltree section
                            foreach (string node in nodes)
                            {
                                // Only the first block whose text starts with "entry", in any
                                // case, is used; every other block is ignored.
                                if (node.ToLower().StartsWith("entry"))
                                {
                                    entry = node;
                                    break;
                                }
                            }
                            if (!string.IsNullOrEmpty(entry))
                            {
                                FilesCreated = new Dictionary<FileID, LefFile>();
                                Stack<SysFolder> folders = new Stack<SysFolder>();
                                Stack<int> numbers = new Stack<int>();
                                /// This is the entry part from the ltree section
                                string[] entries = entry.Split(Encoding.ASCII.GetChars(new byte[] { 0xA }));

                                /// This portion obtains the set of keys defined in the segment
                                string[] keys = entries[2].Split(new char[] { '\t' });
                                // Children still expected under the current parent; -1 means no
                                // count line has been seen yet. The numbers stack holds the saved
                                // counters of enclosing folders and stays paired with the folders
                                // stack.
                                int mergedFolders = -1;
                                Stack<string> mergedParents = new Stack<string>();
                                SysFolder parent = null;

                                // At least two lines must follow the key line; a block of four or
                                // fewer lines creates nothing.
                                if (entries.Length > 4)
                                {
                                    for (int index = 3; index < entries.Length; index++)
                                    {
                                        string[] data1 = entries[index].Split(new char[] { '\t' });
                                        // An odd-index line with two fields is a count line whose
                                        // second field is the child count of the next record.
                                        // Trace: count 2 then folder A sets the counter to 2.
                                        // Count 0 before file f1 pushes 1 and sets the counter to
                                        // 0; f1 pops 1. Count 0 before f2 pushes 0; f2 pops 0, and
                                        // with the stack empty A stays the parent.
                                        if (index % 2 == 1 && data1.Length == 2)
                                        {
                                            // If the current parent has no children left, the code
                                            // climbs to the nearest ancestor that still has some
                                            // before the new record is placed.
                                            if (mergedFolders <= 0 && folders.Count > 0)
                                            {
                                                do
                                                {
                                                    parent = folders.Pop();
                                                    mergedFolders = numbers.Pop();
                                                }
                                                while (mergedFolders <= 0 && folders.Count > 0);
                                            }
                                            // The parent's counter, reduced by one for the record
                                            // about to be read, is saved and restored once that
                                            // record is done.
                                            if (mergedFolders != -1)
                                                numbers.Push(--mergedFolders);
                                            mergedFolders = System.Convert.ToInt32(data1[1]);
                                        }
                                        else if (keys.Length == data1.Length)
                                        {
                                            Dictionary<string, string> keyValue = new Dictionary<string, string>();
                                            List<string> copyofkeys = new List<string>(keys);
                                            // Keys and values are paired by position; only lines
                                            // with exactly as many fields as the key line reach
                                            // here.
                                            for (int nxtindex = 0; nxtindex < keys.Length; nxtindex++)
                                                keyValue.Add(keys[nxtindex], data1[nxtindex]);

                                            // A record whose "p" value is empty becomes a file;
                                            // any other record is treated as a folder in the else
                                            // branch.
                                            LefFile createdCaseFile = CreateFileInstance(keyValue, parent);

                                            if (createdCaseFile != null)
                                            {
                                                if (parent.FolderID != null)
                                                {
                                                    List<FileID> files = null;
                                                    this.m_objPoolOfFolders.TryGetValue(parent.FolderID, out files);
                                                    files.Add(createdCaseFile.FileID);
                                                }
                                                // After a file, the parent's remaining-children
                                                // counter saved at the preceding count line comes
                                                // back.
                                                mergedFolders = numbers.Pop();
                                                FilesCreated.Add(createdCaseFile.FileID, createdCaseFile);
                                                // When the parent has run out of children, the
                                                // ancestors and their counters are popped until one
                                                // still expects children or the stack is empty.
                                                if (mergedFolders <= 0 && folders.Count > 0)
                                                {
                                                    do
                                                    {
                                                        parent = folders.Pop();
                                                        mergedFolders = numbers.Pop();
                                                    }
                                                    while (mergedFolders <= 0 && folders.Count > 0);
                                                }
                                            }
                                            else
                                            {
                                                // The current parent is stacked so it becomes
                                                // current again once the new folder's children are
                                                // done; its counter is already on the numbers stack.
                                                if (parent != null)
                                                    folders.Push(parent);
                                                parent = CreateFolderInstance(keyValue, parent);
                                                if (parent != null)
                                                {
                                                    // Folder IDs combine the partition's reader ID, the
                                                    // partition offset and the instance counter.
                                                    parent.FolderID = new FolderID(partition.PartitionID.ReaderId, partition.PartitionID.PartitionIdOrOffset.ToString(), (FolderCounter++).ToString());
                                                    // If an ID already exists, its existing file list is
                                                    // kept.
                                                    if (!this.m_objPoolOfFolders.ContainsKey(parent.FolderID))
                                                        this.m_objPoolOfFolders.Add(parent.FolderID, new List<FileID>());
                                                    // An empty folders stack here means the folder was
                                                    // created with no parent, so it is top level: its
                                                    // parent ID is the partition ID and its path is the
                                                    // segment file name, then the partition label, then
                                                    // its own name.
                                                    if (folders.Count == 0)
                                                    {
                                                        parent.ParentFolderID = partition.PartitionID.PartitionIdOrOffset;
                                                        parent.FolderPath = Path.GetFileName(first_segment_path) + "\\" + partition.PartitionLabel + @"\" + parent.Name;
                                                    }
                                                    // Subscribers hear of each folder as soon as its ID
                                                    // and path are set, before any of its children are
                                                    // read.
                                                    if (this.eFolderFound != null)
                                                        this.eFolderFound(parent);
                                                }
                                                else
                                                    m_objLogFile.LogError(CLASS_NAME, "ReadLTree", "Folder instance is empty");
                                            }
                                        }
                                    }
                                }
                            }
                            else
                                throw new Exception("No Entry Section found");
                        }
                        else
                            throw new System.Exception("No Entry Records found");
                    }
                    else
                    {
                        throw new System.Exception("No Entry Records found");
                    }
                }
                else
                {
                    // All failures in this method propagate. When the call comes from
                    // ReadParticularSection, that method logs them and returns null.
                    throw (new System.Exception("Could not find LTree Section"));
                }
            }
            catch
            {
                throw;
            }
            return FilesCreated;
        }
        /// <summary>
        /// This method searches the section inside the segment file.
        /// </summary>
        /// <param name="filePath">Segment file</param>
        /// <param name="p_SectionName">Section name</param>
        /// <returns>Returns the section descriptor of the type <see cref="SectionDescriptor"/></returns>
        private SectionDescriptor SearchSection(string filePath, SECTION_NAMES p_SectionName)
        {
            SectionDescriptor objsectionDesc = null;
            try
            {
                // Opens its own read-only stream for the search and closes it when ReadSection
                // returns.
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (BinaryReader binReader = new BinaryReader(stream))
                    {
                        objsectionDesc = ReadSection(binReader, p_SectionName);
                    }
                }
            }
            catch (Exception objEx)
            {
                throw objEx;
            }
            return objsectionDesc;
        }
        /// <summary>
        /// This method reads a particular section inside a segment file
        /// </summary>
        /// <param name="binReader">Binary file reader</param>
        /// <param name="p_Sectionname">Section name</param>
        /// <returns>Returns the section descriptor of the type <see cref="SectionDescriptor"/></returns>
        private SectionDescriptor ReadSection(BinaryReader binReader, SECTION_NAMES p_Sectionname)
        {
            // Returns an empty descriptor when no section matches; a match does not stop the walk,
            // so a later match overwrites the earlier fields.
            SectionDescriptor objSectionDescriptor = new SectionDescriptor();
            binReader.BaseStream.Position = 0;

            ///This is the position where the section descriptor starts
            binReader.BaseStream.Position = 13;
            long nextSectionOffset = 0;
            long prevSecOffSet = 0;
            while (nextSectionOffset < binReader.BaseStream.Length)
            {
                if (binReader.BaseStream.Position != 0)
                    prevSecOffSet = binReader.BaseStream.Position;
                byte[] buffer = new byte[76];
                binReader.BaseStream.Read(buffer, 0, 76);
                string strSecName = Encoding.Unicode.GetString(buffer);
                // The 76 bytes at the descriptor start are decoded as UTF-16 and compared with the
                // enum name, ignoring case.
                if (p_Sectionname.ToString().ToLower() == strSecName.ToLower())
                {
                    objSectionDescriptor.SectionDescriptorSize = 76;
                    objSectionDescriptor.SectionName = p_Sectionname;
                    objSectionDescriptor.NextSectionOffset = binReader.ReadInt64();
                    objSectionDescriptor.DataSize = binReader.ReadInt64();
                    objSectionDescriptor.Padding = binReader.ReadBytes(40);
                    objSectionDescriptor.Checksum = binReader.ReadBytes(4);
                    objSectionDescriptor.Offset = prevSecOffSet;
                    binReader.BaseStream.Position = prevSecOffSet;
                }
                else if (strSecName.ToUpper().Contains(SECTION_NAMES.DONE.ToString()))
                {
                    break;
                }

                //Skip the reserved part of the Section Descriptor
                //1+ Reserved+ NextSectionOffSet+ DataSize
                binReader.BaseStream.Position += 16;
                //Next section offset
                nextSectionOffset = binReader.ReadInt64();
                // The walk stops when the next offset does not move forward, so a chain pointing
                // to itself or backward cannot loop forever.
                if (nextSectionOffset <= prevSecOffSet)
                    break;
                //Go to that offset
                binReader.BaseStream.Position = nextSectionOffset;
            }
            return objSectionDescriptor;
        }
        /// <summary>
        /// This method finds the flag as passed in method parameter
        /// </summary>
        /// <param name="flag">Flag</param>
        /// <returns>Returns an enum of type <see cref="DataFlags"/></returns>
        private DataFlags GetDataFlag(int flag)
        {
            // 0 maps to NONE, 1 to MD5_HASHED and 2 to ENCRYPTED. Any other value, including a
            // combination such as 3, is logged and yields UNKNOWN.
            switch (flag)
            {
                case 0x001: return DataFlags.MD5_HASHED;
                case 0x0002: return DataFlags.ENCRYPTED;
                case 0x0000: return DataFlags.NONE;
                default:
                    m_objLogFile.LogError(CLASS_NAME, "GetDataFlag", "Unknown flag encountered " + flag);
                    return DataFlags.UNKNOWN;
            }
        }
        /// <summary>
        /// This method creates a folder instance looking at the key/values passed
        /// </summary>
        /// <param name="keyValue">Key/values</param>
        /// <param name="parentFolder">parent folder</param>
        /// <returns>Return the folder instance</returns>
        private SysFolder CreateFolderInstance(Dictionary<string, string> keyValue, SysFolder parentFolder)
        {
            SysFolder childFolder = null;
            // Only a record with a non-empty "p" value becomes a folder; otherwise null is
            // returned and the caller logs it.
            if (keyValue != null && keyValue.ContainsKey("p") && !string.IsNullOrEmpty(keyValue["p"]))
            {
                childFolder = new SysFolder();
                foreach (KeyValuePair<string, string> itm in keyValue)
                {
                    // Each key is parsed in its own try, so a bad timestamp loses only that field
                    // and is logged; the folder is still returned.
                    try
                    {
                        if (!string.IsNullOrEmpty(itm.Key))
                        {
                            switch (itm.Key.ToLower())
                            {
                                case "n":
                                    childFolder.Name = itm.Value;
                                    break;
                                case "cr":
                                    // Timestamp values are read as Unix times in floating-point
                                    // form and converted by Helper.
                                    childFolder.Created = Helper.UnixTimeStampToDateTime(System.Convert.ToDouble(itm.Value));
                                    break;
                                case "ac":
                                    childFolder.LastAccess = Helper.UnixTimeStampToDateTime(System.Convert.ToDouble(itm.Value));
                                    break;
                                case "wr":
                                    childFolder.Modified = Helper.UnixTimeStampToDateTime(System.Convert.ToDouble(itm.Value));
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogInformation("Key = " + itm.Key + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                    }
                }
                // For a nested folder, the path is the parent path plus "\" plus the name, and the
                // parent ID is the parent's node number; ReadLTree sets both for top-level
                // folders.
                if (parentFolder != null)
                {
                    childFolder.FolderPath = parentFolder.FolderPath + "\\" + childFolder.Name;
                    childFolder.ParentFolderID = parentFolder.FolderID.FolderNodeNumber;
                }
            }
            return childFolder;
        }
        /// <summary>
        /// This method creates the file instance as per the key/values passed
        /// </summary>
        /// <param name="keyValue">Key/values</param>
        /// <param name="parentFolder">Parent folder</param>
        /// <returns>Returns the file instance created</returns>
        private LefFile CreateFileInstance(Dictionary<string, string> keyValue, SysFolder parentFolder)
        {
            LefFile evidFileWrap = null;
            // This is the mirror of the folder test: "p" must exist and be empty. A missing "p"
            // key yields null here and also null from CreateFolderInstance.
            if (keyValue != null && keyValue.ContainsKey("p") && string.IsNullOrEmpty(keyValue["p"]))
            {
                evidFileWrap = new LefFile();
                foreach (KeyValuePair<string, string> itm in keyValue)
                {
                    try
                    {
                        // Blank or whitespace values are skipped, so their fields keep their
                        // defaults.
                        if (!string.IsNullOrEmpty(itm.Value.Trim()))
                        {
                            switch (itm.Key.ToLower())
                            {
                                case "n":
                                    evidFileWrap.Name = itm.Value;
                                    break;
                                case "opr":
                                    // "opr" holds hexadecimal flags, and only bit 26 is examined.
                                    evidFileWrap.IsDataSpare = checkDataIsSpare(itm.Value.ToString());
                                    break;
                                case "ls":
                                    evidFileWrap.ActualSize = Convert.ToInt64(itm.Value);
                                    break;
                                case "be":
                                    // Only a value of exactly three space-separated parts is used;
                                    // the middle part is read as hexadecimal, so a middle part of
                                    // 200 adds offset 512.
                                    string[] offsetData = itm.Value.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                                    if (offsetData != null && offsetData.Length == 3)
                                    {
                                        if (evidFileWrap.Offsets == null) evidFileWrap.Offsets = new List<long>();
                                        evidFileWrap.Offsets.Add(long.Parse(offsetData[1], System.Globalization.NumberStyles.HexNumber));
                                    }
                                    break;
                                case "cr":
                                    evidFileWrap.Created = Helper.UnixTimeStampToDateTime(System.Convert.ToDouble(itm.Value));
                                    break;
                                case "ac":
                                    evidFileWrap.LastAccess = Helper.UnixTimeStampToDateTime(System.Convert.ToDouble(itm.Value));
                                    break;
                                case "wr":
                                    evidFileWrap.Modified = Helper.UnixTimeStampToDateTime(System.Convert.ToDouble(itm.Value));
                                    break;
                                case "du":
                                    // Unlike the "be" offset, the duplicate offset is parsed as
                                    // decimal.
                                    evidFileWrap.DuplicateOffset = Int64.Parse(itm.Value);
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogInformation(ex.Message + " " + ex.StackTrace);
                    }
                }
                // An ID, paths and a file number are assigned only when a parent folder is known;
                // without one, FileID stays unset and FileCounter does not move.
                if (evidFileWrap != null && parentFolder != null)
                {
                    evidFileWrap.FileID = new FileID();
                    evidFileWrap.FileID.ParentFolderID = parentFolder.FolderID;
                    evidFileWrap.FileID.FileNodeNumber = FileCounter++;
                    // Each file gets a single path: the parent folder path plus "\" plus the file
                    // name.
                    evidFileWrap.FilePath = new List<string>
                        (
                            new string[1]
                                       {
                                       	parentFolder.FolderPath + "\\" + evidFileWrap.Name
                                       }
                        );
                    evidFileWrap.FolderPath = parentFolder.FolderPath;
                    evidFileWrap.Deleted = false;
                }
            }
            return evidFileWrap;
        }
        /// <summary>
        /// This method checks whether the data is spare
        /// </summary>
        /// <param name="p_Content"></param>
        /// <returns></returns>
        private bool checkDataIsSpare(string p_Content)
        {
            bool isSpare = false;
            Int64 retval = 0;
            try
            {
                // An empty or null value counts as not spare.
                if (String.IsNullOrEmpty(p_Content))
                    return false;
                /* 
                 =>Convert back the Hex Number found in 'Content' to the Decimal number in 'i' variable
                 =>Take the AND of 'i' with 0x4000000 containing 26 0s after 1
                 =>If the result is 0x4000000, then it implies that the bit is set
                 =>Set the isSpare to True 
                */

                long i = long.Parse(p_Content, System.Globalization.NumberStyles.HexNumber);
                // The value is masked with bit 26. Hex "4000010" has it set and gives true; "10"
                // gives false. Text that is not valid hex is logged and gives false.
                retval = (i & 0x4000000);

                if (retval == 0x4000000)
                {
                    isSpare = true;
                }
                else
                    isSpare = false;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogInformation("IN checkDataIsSpare()");
                m_objLogFile.LogInformation(ex.Message + " " + ex.StackTrace);
            }
            return isSpare;
        }
        /// <summary>
        /// Reads a particular section
        /// </summary>
        /// <param name="p_segmentPath"></param>
        /// <param name="p_objpartition"></param>
        /// <param name="p_sectionName"></param>
        /// <returns></returns>
        internal object ReadParticularSection(string p_segmentPath, PartitionInfo p_objpartition, SECTION_NAMES p_sectionName)
        {
            try
            {
                // Uses its own stream, which the using block closes on every return path,
                // including the early returns.
                using (BinaryReader p_binFileReader = new BinaryReader(new FileStream(p_segmentPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    FileInfo fileInfo = new FileInfo(p_segmentPath);
                    long segmentSize = fileInfo.Length;
                    fileInfo = null;
                    p_binFileReader.BaseStream.Position = 0;
                    //File descriptor size
                    //This is the position where the section descriptor starts
                    p_binFileReader.BaseStream.Position = 13;
                    long endofFiledescriptor = 0;
                    long prevSecOffSet = 0;
                    while (endofFiledescriptor < p_binFileReader.BaseStream.Length)
                    {

                        /////This is the current position
                        if (p_binFileReader.BaseStream.Position != 0)
                            prevSecOffSet = p_binFileReader.BaseStream.Position;

                        byte[] buffer = new byte[76]; p_binFileReader.BaseStream.Read(buffer, 0, 76);
                        // The descriptor name is decoded as ASCII and matched by substring after
                        // upper-casing, so any descriptor whose 76 bytes contain the name matches.
                        string secDescriptorName = System.Text.Encoding.ASCII.GetString(buffer);

                        //Now go back to start of the Section Descriptor again
                        p_binFileReader.BaseStream.Position -= 76;

                        if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.VOLUME.ToString()) && p_sectionName == SECTION_NAMES.VOLUME)
                        {
                            // The result is cached in the field as well as returned, so a later
                            // ReadSector finds it.
                            this.m_objVolumeTableEntry = ReadVolumeTableEntry(p_binFileReader, p_binFileReader.BaseStream.Position);
                            p_binFileReader.BaseStream.Position = prevSecOffSet;
                            return this.m_objVolumeTableEntry;
                        }
                        else if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.LTREE.ToString())
                            && p_sectionName == SECTION_NAMES.LTREE_HEADER_SECTION)
                        {
                            // LTREE_HEADER_SECTION returns only the header, with its data offset
                            // and size, without parsing the tree.
                            LTreeTableEntry objltreeEntry = ReadLtreeSectionHeaderInfo
                                                        (
                                                            p_binFileReader,
                                                            p_binFileReader.BaseStream.Position
                                                        );
                            return objltreeEntry;
                        }
                        else if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.LTREE.ToString())
                        && p_sectionName == SECTION_NAMES.LTREE)
                        {
                            LTreeTableEntry objltreeEntry = ReadLtreeSectionHeaderInfo
                                                        (
                                                            p_binFileReader,
                                                            p_binFileReader.BaseStream.Position
                                                        );
                            // Any exception thrown by ReadLTree lands in this method's catch,
                            // which logs it and returns null instead of the dictionary.
                            Dictionary<FileID, LefFile> lEFFiles = ReadLTree(p_objpartition, objltreeEntry, p_binFileReader);
                            p_binFileReader.BaseStream.Position = prevSecOffSet;
                            return lEFFiles;
                        }
                        else if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.NEXT.ToString()))
                        {
                            break;
                        }
                        else if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.DONE.ToString()))
                        {
                            break;
                        }

                        //Skip the reserved part of the Section Descriptor
                        //1+ Reserved+ NextSectionOffSet+ DataSize
                        p_binFileReader.BaseStream.Position += 16;
                        //Next section offset
                        endofFiledescriptor = p_binFileReader.ReadInt64();
                        // The next-section offset sits 16 bytes into the descriptor; it must move
                        // forward, or the walk stops.
                        if (endofFiledescriptor <= prevSecOffSet)
                            break;
                        //Go to that offset
                        p_binFileReader.BaseStream.Position = endofFiledescriptor;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and null is returned, so callers receive null in place of the
                // requested section.
                m_objLogFile.LogError(CLASS_NAME, "ReadParticularSection", ex);
            }
            return null;
        }
        /// <summary>
        /// This method reads the entire table section
        /// </summary>
        /// <param name="p_segmentPath"></param>
        /// <param name="p_objpartition"></param>
        /// <returns></returns>
        internal object ReadEntireTableSectionOfSegment(string p_segmentPath, PartitionInfo p_objpartition)
        {
            // Entries from every TABLE section are merged under consecutive keys, so chunk numbers
            // run 0 to n-1 across the whole segment.
            Dictionary<int, TableEntry> TotalRecords = new Dictionary<int, TableEntry>();
            long maxRecordOffsetNumber = 0;
            try
            {
                using (BinaryReader p_binFileReader = new BinaryReader(new FileStream(p_segmentPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    FileInfo fileInfo = new FileInfo(p_segmentPath);
                    long segmentSize = fileInfo.Length;
                    fileInfo = null;
                    p_binFileReader.BaseStream.Position = 0;
                    //File descriptor size
                    //This is the position where the section descriptor starts
                    p_binFileReader.BaseStream.Position = 13;
                    long endofFiledescriptor = 0;
                    long prevSecOffSet = 0;
                    while (endofFiledescriptor < p_binFileReader.BaseStream.Length)
                    {

                        /////This is the current position
                        if (p_binFileReader.BaseStream.Position != 0)
                            prevSecOffSet = p_binFileReader.BaseStream.Position;
                        
                        byte[] buffer = new byte[76]; p_binFileReader.BaseStream.Read(buffer, 0, 76);
                        string secDescriptorName = System.Text.Encoding.ASCII.GetString(buffer);

                        //Now go back to start of the Section Descriptor again
                        p_binFileReader.BaseStream.Position -= 76;
                        // TABLE2 also contains "TABLE", so it is excluded explicitly and only
                        // primary table sections are read.
                        if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.TABLE.ToString())
                            && !secDescriptorName.ToUpper().Contains(SECTION_NAMES.TABLE2.ToString()))
                        {
                            ReadTableEntry
                                                    (
                                                        p_binFileReader,
                                                        p_binFileReader.BaseStream.Position,
                                                        segmentSize,
                                                        ref TotalRecords,
                                                        ref maxRecordOffsetNumber
                                                    );
                            p_binFileReader.BaseStream.Position += 4;
                        }
                        else
                        {
                            if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.NEXT.ToString()))
                            {
                                break;
                            }
                            else if (secDescriptorName.ToUpper().Contains(SECTION_NAMES.DONE.ToString()))
                            {
                                break;
                            }
                        }
                        //Skip the reserved part of the Section Descriptor
                        //1+ Reserved+ NextSectionOffSet+ DataSize
                        p_binFileReader.BaseStream.Position = prevSecOffSet;
                        p_binFileReader.BaseStream.Position += 16;
                        //Next section offset
                        endofFiledescriptor = p_binFileReader.ReadInt64();
                        if (endofFiledescriptor <= prevSecOffSet)
                            break;
                        //Go to that offset
                        p_binFileReader.BaseStream.Position = endofFiledescriptor;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "ReadParticularSection", ex);
                // Unlike ReadParticularSection, this rethrows after logging, so Read's caller sees
                // table errors.
                throw;
            }
            return TotalRecords;
        }
        #region Read Ltree Stuffs
        /// <summary>
        /// This method reads the ltree section header part and retuns it to the caller
        /// </summary>
        /// <param name="p_binFileReader">The binary reader instance of a segment file</param>
        /// <param name="p_offset">Section offset number</param>
        /// <returns>Returns the ltree section header info <see cref="LTreeTableEntry"/></returns>
        private LTreeTableEntry ReadLtreeSectionHeaderInfo(BinaryReader p_binFileReader, long p_offset)
        {
            // Layout after the 76-byte descriptor: a 16-byte MD5, an 8-byte data size, a 4-byte
            // checksum and 20 reserved bytes, so the tree text starts 124 bytes past the
            // descriptor.
            LTreeTableEntry objLtreeTableEntry = null;
            try
            {
                objLtreeTableEntry = new LTreeTableEntry();
                //76 size of Section Descriptor
                p_binFileReader.BaseStream.Position += 76;
                objLtreeTableEntry.MD5hashOfData = p_binFileReader.ReadBytes(16);
                objLtreeTableEntry.DataSize = p_binFileReader.ReadInt64();
                objLtreeTableEntry.Checksum = p_binFileReader.ReadBytes(4);
                //20 size of reserved bytes between 
                //this section header + this ltree data
                p_binFileReader.BaseStream.Position += 20;
                objLtreeTableEntry.Offset = p_binFileReader.BaseStream.Position;

            }
            catch (Exception ex)
            {
                // On error the entry created above is still returned, with whatever fields were
                // read before the failure.
                m_objLogFile.LogError(CLASS_NAME, "ReadLtreeSectionHeaderInfo", ex);
            }

            return objLtreeTableEntry;
        }
        #endregion
        private void ReadTableEntry(
            BinaryReader p_binFileReader,
            long p_offset,
            long p_totalsegmentSize,
            ref Dictionary<int, TableEntry> TotalRecords,
            ref long p_maxrecordoffset)
        {
            Dictionary<int, TableEntry> objEntries = null;
            // Numbering continues from the entries already collected: if the first section added
            // keys 0 to 2, this section starts at 3.
            int noofRecords = TotalRecords.Values.Count;
            try
            {
                if (objEntries == null)
                    objEntries = new Dictionary<int, TableEntry>();

                //move past section descriptor 76 bytes
                p_binFileReader.BaseStream.Position += 76;

                // 4 bytes for table entries of this section
                int no_of_table_entries = p_binFileReader.ReadInt32();

                //4 bytes are reserved within the section descriptor
                p_binFileReader.BaseStream.Position += 4;

                //On careful observance it has been shown that in some LE Cases the base offset 
                //inside table section in every segment is the same. But, we have at times noticed deviations in 
                //which case base offset should take precedence. Hence code is being written such that 
                //the base offset is read for every table section be it table or table2.

                long baseOffSet = p_binFileReader.ReadInt64();

                // After skipping 8 more bytes, the 4-byte entries start at descriptor +100.
                p_binFileReader.BaseStream.Position += 8;
                // The declared count is limited to what the rest of the file can hold; 1000
                // remaining bytes allow at most 250 entries.
                long maxEntries = Math.Max(0L, (p_binFileReader.BaseStream.Length - p_binFileReader.BaseStream.Position) / 4);
                if (no_of_table_entries > maxEntries)
                    no_of_table_entries = (int)maxEntries;
                for (int i = 0; i < no_of_table_entries; i++)
                {
                    TableEntry objTableEntry = new TableEntry();

                    Int64 offsetWithoutMSB = 0;
                    // With a non-zero base, the offset is the base plus the low 31 bits of the raw
                    // value, and bit 31 marks compression. For a raw value of 0x80001000 and a
                    // base of 0x2000, the offset is 0x3000 and the chunk is compressed.
                    if (baseOffSet != 0)
                    {
                        offsetWithoutMSB = 0;
                        objTableEntry.TableBaseOffsetFound = true;
                        Int64 offset = p_binFileReader.ReadInt32();

                        ////Subtract the most significant bit from this number to get the real offset.
                        offsetWithoutMSB = offset & 0x7FFFFFFF;

                        objTableEntry.Offset = baseOffSet + offsetWithoutMSB;
                        objTableEntry.IsCompressed = CheckDataIsCompressed(offset);
                        TotalRecords.Add(noofRecords, objTableEntry); noofRecords++;
                    }
                    else
                    {
                        Int64 offset = p_binFileReader.ReadInt32();
                        // With a zero base, a positive raw value is used directly and is never
                        // flagged as compressed; a negative one keeps its low 31 bits and carries
                        // the flag; zero gives offset 0, which ReadSector treats as no data.
                        if (offset > 0)
                        {
                            objTableEntry.Offset = offset;
                            objTableEntry.IsCompressed = CheckDataIsCompressed(offset);
                            TotalRecords.Add(noofRecords, objTableEntry); noofRecords++;
                        }
                        else
                        {
                            objTableEntry.Offset = (offset & 0x7FFFFFFF);
                            objTableEntry.IsCompressed = CheckDataIsCompressed(offset);
                            TotalRecords.Add(noofRecords, objTableEntry); noofRecords++;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown; entries added before the failure stay in
                // TotalRecords.
                m_objLogFile.LogError(CLASS_NAME, "ReadTableEntry", ex);
            }
        }
        private bool CheckDataIsCompressed(Int64 p_datarecordoffset)
        {
            // The Int32 cast keeps the raw 32-bit entry, and GetMSB tests its bit 31.
            long mask = GetMSB((Int32)p_datarecordoffset);
            if (mask == 0)
            {
                return false;
            }
            else
                return true;
        }

        public long GetMSB(Int64 p_dataoffset)
        {
            // Returns 0x80000000 when bit 31 is set and 0 otherwise; a sign-extended negative
            // Int32 always has it set.
            return (p_dataoffset & 0x80000000);
        }
        /// <summary>
        /// Reads the volume table entry, all numbers are in little endian format
        /// </summary>
        /// <param name="p_binFileReader"></param>
        /// <param name="p_offset"></param>
        /// <returns></returns>
        private VolumeTableEntry ReadVolumeTableEntry(BinaryReader p_binFileReader, long p_offset)
        {
            VolumeTableEntry objVolumeTableEntry = null;
            try
            {
                objVolumeTableEntry = new VolumeTableEntry();
                // The recorded offset is the descriptor start, not the start of the volume data.
                objVolumeTableEntry.VolumeSectionOffset = p_offset;
                //headers skipped 76 bytes
                p_binFileReader.BaseStream.Position += 76;


                //Reserved 1 (4 bytes)
                p_binFileReader.BaseStream.Position += 4;

                //Read total number of chunks (4 bytes)
                objVolumeTableEntry.TotalNumberOfChunkInAllSegment = p_binFileReader.ReadInt32();

                objVolumeTableEntry.NumberOfSectorPerChunk = p_binFileReader.ReadInt32();

                objVolumeTableEntry.BytesPerSectorSize = p_binFileReader.ReadInt32();

                objVolumeTableEntry.SectorCount = p_binFileReader.ReadInt32();
            }
            catch (Exception ex)
            {
                // On error the partly filled entry is still returned, not null, and fields that
                // were not read keep their defaults.
                m_objLogFile.LogError(CLASS_NAME, "ReadVolumeTableEntry", ex);
            }
            return objVolumeTableEntry;
        }
    }
}

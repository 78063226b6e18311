/*
 * Parses an NTFS volume image through a host-supplied buffer callback. The boot sector gives the
 * sector and cluster sizes and the place of the MFT. NormalScan then reads 1024-byte MFT records
 * one by one, applies each record's fixup bytes, and turns the record into a SysFolder, SysFile or
 * EDBFile with names, times, deletion state, data runs and paths. Every result is kept in the
 * dictionaries of one NTFSAppVar object: by record number, by folder record number and by parent.
 * Each result is also announced through eFolderFoundEvent or eFileFoundEvent as it is found. Read,
 * ReadFileNodes, GetFolderObjects, SaveFile and GetAllFiles later answer from those maps and fetch
 * file bytes again through eGetBufferEvent. Serialize and DeSerialize store and restore the state
 * object, so a scan's results can be reused without rescanning.
 */
#region

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemReader;

using log4net;

#endregion

namespace TORTEZA.NTFSReader
{
    /// <summary>
    /// Serialize writes only m_objAppVar, not this object, so anything that must survive a save and
    /// load has to live in NTFSAppVar.
    /// </summary>
    [Serializable]
    public class NTFSReader : IFileSystemReader
    {
        

        #region Global Members and Constructors

        /// <summary>
        /// One log4net logger shared by every instance, created once by the static constructor; the
        /// catch blocks in the class write the message and stack trace here and do not rethrow.
        /// </summary>
        internal static ILog LogFile;
        /// <summary>
        /// Raised with a whole-number percentage during NormalScan, and only when the value is
        /// higher than the last one sent, so a handler sees each percentage at most once per walk.
        /// </summary>
        public event UpdatePercent eUpdatePercent;
        /// <summary>
        /// All scan state lives here behind the properties below: geometry, partition, filters,
        /// maps, the $MFT object and the stop flag. Serialize writes exactly this object and
        /// DeSerialize replaces it.
        /// </summary>
        private NTFSAppVar m_objAppVar;
        

        public int Savecount = 0;
        public int OffsetNullFailCount;
        public int catchBlockFail = 0;
        /// <summary>
        /// Base names of multi-part image files, collected by SaveFile across calls; a later file
        /// with one of these base names keeps its real name in temporary storage instead of getting
        /// a GUID name.
        /// </summary>
        public List<string> m_objListFilename = null;
        public List<string> lstSaveFile = null;

        /// <summary>
        /// Raw first sector of the partition; ReadMetaData, NormalScan and GetPartitionInfo read
        /// fixed offsets of it, so it must be set before any of them runs.
        /// </summary>
        public byte[] BootSectorBlock
        {
            get { return m_objAppVar.m_btBootSectorBlock; }
            set { m_objAppVar.m_btBootSectorBlock = value; }
        }

        /// <summary>
        /// Put in front of every file and folder path by GetCorrectPath.
        /// </summary>
        public string PartitionName
        {
            get { return m_objAppVar.m_strPartitionName; }
            set { m_objAppVar.m_strPartitionName = value; }
        }

        /// <summary>
        /// A fresh GUID string per instance in the parameterised constructor and empty in the
        /// parameterless one.
        /// </summary>
        public string ReaderID
        {
            get { return m_objAppVar.m_strReaderID; }
            set { m_objAppVar.m_strReaderID = value; }
        }

        /// <summary>
        /// Per-type switches plus ALL; ReadRecords uses them to decide which parsed files are
        /// registered and announced, and GetAllFiles uses them when replaying files.
        /// </summary>
        public SCAN_FILTER ScanFilter
        {
            get { return m_objAppVar.m_stScanFilter; }
            set { m_objAppVar.m_stScanFilter = value; }
        }

        /// <summary>
        /// Files keyed by MFT record number written as a decimal string, e.g. record 42 is "42";
        /// the first object stored for a number is kept, so a later copy of the same record never
        /// replaces it.
        /// </summary>
        public Dictionary<string, Object> FileIDToFileObjMap
        {
            get { return m_objAppVar.m_dictFileIDToFileObjMap; }
            set { m_objAppVar.m_dictFileIDToFileObjMap = value; }
        }

        /// <summary>
        /// Children of each folder keyed by the folder's record number, holding SysFolder, SysFile
        /// and EDBFile objects; every registered folder also gets its own key, so a folder without
        /// children still has a key.
        /// </summary>
        public Dictionary<Int64, List<Object>> FolderToSubObjectsMap
        {
            get { return m_objAppVar.m_dictFolderToSubObjectsMap; }
            set { m_objAppVar.m_dictFolderToSubObjectsMap = value; }
        }

        /// <summary>
        /// Folders keyed by record number; key 5 holds the root folder object that NormalScan
        /// creates, and SetPath reads that key every time it builds a path.
        /// </summary>
        public Dictionary<int, SysFolder> FolderIDToFolderObjMap
        {
            get { return m_objAppVar.m_dictFolderIDToFolderObjMap; }
            set { m_objAppVar.m_dictFolderIDToFolderObjMap = value; }
        }

        /// <summary>
        /// Stays -1 until ReadMetaData runs, and only the parameterised constructor calls it;
        /// GetPartitionInfo multiplies its sector count by this value.
        /// </summary>
        public Int16 BytesPerSector
        {
            get { return m_objAppVar.m_shrtBytesPerSector; }
            set { m_objAppVar.m_shrtBytesPerSector = value; }
        }

        /// <summary>
        /// Stays -1 until ReadMetaData runs; it is only used to derive BytesPerCluster.
        /// </summary>
        public Int64 SectorsPerCluster
        {
            get { return m_objAppVar.m_lngSectorsPerCluster; }
            set { m_objAppVar.m_lngSectorsPerCluster = value; }
        }

        /// <summary>
        /// Bytes per sector times sectors per cluster; every cluster number is turned into a byte
        /// offset with it, e.g. 512 × 8 = 4096, so cluster 786432 starts at partition byte
        /// 3221225472.
        /// </summary>
        public Int32 BytesPerCluster
        {
            get { return m_objAppVar.m_intBytesPerCluster; }
            set { m_objAppVar.m_intBytesPerCluster = value; }
        }

        /// <summary>
        /// Byte offset of the MFT from the partition start, not from the image start; GetParentName
        /// and CopyFieldsFrmAttribList find record n at n × 1024 past this value and then add
        /// PartitionOffset.
        /// </summary>
        public UInt32 MFTStartOffset
        {
            get { return m_objAppVar.m_intMFTStartOffset; }
            set { m_objAppVar.m_intMFTStartOffset = value; }
        }

        /// <summary>
        /// Derived from the $MFT's SizeOnDisk in ReadRecords; NormalScan uses it for a plain
        /// 1024-byte stride walk only when no $MFT object was kept.
        /// </summary>
        public Int32 TotalMFTEntries
        {
            get { return m_objAppVar.m_intTotalMFTEntries; }
            set { m_objAppVar.m_intTotalMFTEntries = value; }
        }

        public Int32 NoOfMFTEntries
        {
            get { return m_objAppVar.m_intNoOfMFTEntries; }
            set { m_objAppVar.m_intNoOfMFTEntries = value; }
        }

        /// <summary>
        /// Where the partition starts within the image; it is added to every partition-relative
        /// offset before eGetBufferEvent is called, and data run offsets already include it.
        /// </summary>
        public Int64 PartitionOffset
        {
            get { return m_objAppVar.m_intPartitionOffset; }
            set { m_objAppVar.m_intPartitionOffset = value; }
        }

        /// <summary>
        /// Extension rules from the scan parameters; when the list is non-empty it takes precedence
        /// over the ScanFilter flags in ApplyFilter, GetAllFiles and SaveFile's naming.
        /// </summary>
        public List<ReaderDetails> ReaderDetails
        {
            get { return m_objAppVar.m_lstReaderDetails; }
            set { m_objAppVar.m_lstReaderDetails = value; }
        }

        /// <summary>
        /// Runs once, before the first instance, so LogFile exists for every method.
        /// </summary>
        static NTFSReader()
        {
            LogFile = LogManager.GetLogger("NTFS Reader");
        }

        /// <summary>
        /// Builds an empty reader: no boot sector is parsed, geometry stays at -1 and ReaderID is
        /// empty, so the state has to come from DeSerialize or from the setters before it is
        /// useful.
        /// </summary>
        public NTFSReader()
        {

            Savecount = 0;
            OffsetNullFailCount = 0;
            catchBlockFail = 0;
            m_objListFilename = null;
            lstSaveFile = null;

            m_objAppVar = new NTFSAppVar();
            BootSectorBlock = null;
            BytesPerSector = -1;
            BytesPerCluster = -1;
            SectorsPerCluster = -1;
            FolderToSubObjectsMap = new Dictionary<long, List<object>>();
            FileIDToFileObjMap = new Dictionary<string, object>();
            ReaderID = string.Empty;
            m_objAppVar.m_blStopScan = false;
            m_objListFilename = new List<string>();

            // Loads the log4net settings from the application configuration; both constructors do
            // this on every new instance.
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Parses the given boot sector at once, gives the reader a new GUID as ReaderID and
        /// records the partition. Without PartitionInfo, one is built with PartitionIdOrOffset 0
        /// and the caller's ReaderID, so every FolderID created later still gets a PartitionID.
        /// </summary>
        public NTFSReader(FileSystemReaderParams p_objFSReaderParams)
        {

            Savecount = 0;
            OffsetNullFailCount = 0;
            catchBlockFail = 0;
            m_objListFilename = null;
            lstSaveFile = null;

            log4net.Config.XmlConfigurator.Configure();

            m_objAppVar = new NTFSAppVar();
            m_objAppVar.m_blStopScan = false;
            BootSectorBlock = p_objFSReaderParams.BootSectorBlock;
            // ReadMetaData reads BootSectorBlock, so it has to run after the assignment above; the
            // BytesPerCluster it sets is used by every later offset computation.
            ReadMetaData();
            lstSaveFile = new List<string>();
            FolderToSubObjectsMap = new Dictionary<long, List<object>>();
            FileIDToFileObjMap = new Dictionary<string, object>();
            m_objListFilename = new List<string>();
            ReaderID = Guid.NewGuid().ToString();
            // Without PartitionInfo, PartitionOffset is not assigned here at all.
            if (null != p_objFSReaderParams.PartitionInfo)
                PartitionOffset = p_objFSReaderParams.PartitionInfo.Offset;

            PartitionName = p_objFSReaderParams.PartitionName;

            if (null != p_objFSReaderParams.PartitionInfo)
                m_objAppVar.m_objPartition = p_objFSReaderParams.PartitionInfo;
            else
            {
                m_objAppVar.m_objPartition = new PartitionInfo();
                m_objAppVar.m_objPartition.PartitionID = new PartitionId();
                m_objAppVar.m_objPartition.PartitionID.PartitionIdOrOffset = 0;
                m_objAppVar.m_objPartition.PartitionID.ReaderId = p_objFSReaderParams.ReaderID;
            }

        }

        /// <summary>
        /// Only sets a flag; the record loops in NormalScan test it between records and stop, and
        /// nothing here waits for the scan to end.
        /// </summary>
        public void StopScan()
        {
            if (null != m_objAppVar)
                m_objAppVar.m_blStopScan = true;
        }
        #endregion

        #region public methods...

        /// <summary>
        /// Returns the entries directly under root record 5 whose exact type is SysFile, so EDBFile
        /// and folder entries are left out. Names starting with "$", the NTFS metadata files such
        /// as $MFT, are also dropped. Gives null rather than an empty list when nothing qualifies.
        /// </summary>
        public List<SysFile> GetRootDirectoryFiles()
        {
            List<SysFile> lstRootFiles = null;
            List<Object> lstObjects = null;
            SysFile objFile = null;
            if (FolderToSubObjectsMap.TryGetValue(5, out lstObjects))
            {
                foreach (Object obj in lstObjects)
                {
                    if (null != obj && typeof(SysFile) == obj.GetType())
                    {
                        objFile = (SysFile)obj;
                        if (null != objFile && !string.IsNullOrEmpty(objFile.Name) && !objFile.Name.StartsWith("$"))
                        {
                            if (null == lstRootFiles)
                                lstRootFiles = new List<SysFile>();
                            lstRootFiles.Add(objFile);
                        }
                    }
                }
            }
            return lstRootFiles;
        }

        /// <summary>
        /// Full scan. Reads the MFT's start cluster from the boot sector, creates the root and
        /// Orphan folders, and parses record 0 to obtain the $MFT file and its data runs. It then
        /// walks every 1024-byte record along those runs. When no $MFT object was kept but
        /// TotalMFTEntries is known, it walks records back to back from the MFT start instead.
        /// Returns true unless an exception escapes.
        /// </summary>
        public bool NormalScan(FSReaderScanParams p_objScanParams)
        {
            bool bRetVal = false;
            BinaryReader binReader = null;
            MemoryStream memoryInput = null;
            byte[] btBuffer = null;
            UInt32 uiStartingOffset = 0;
            int iBytesRead = 0;
            UInt32 uiMFTDataOffset = 0;
            // Counts records in the back-to-back walk and feeds its percentage; it starts at 1
            // because record 0 has already been parsed.
            int iParentFolderID = 1;
            int iPreviousComp = 0;
            Random random = new Random();
            try
            {

                // Every read below goes through this handler; with none attached nothing is read,
                // yet CheckEDBFiles still runs and true is returned.
                if (null != eGetBufferEvent)
                {
                    if (null != p_objScanParams)
                    {
                        // The filter and rules are copied into the shared state before any record
                        // is parsed, because ReadRecords consults them for each file.
                        ScanFilter = p_objScanParams.ScanFilter;
                        ReaderDetails = p_objScanParams.ReaderDetails;
                    }

                    memoryInput = new MemoryStream(BootSectorBlock);
                    binReader = new BinaryReader(memoryInput);
                    // NTFS boot sector offset 0x30 holds the MFT's starting cluster; the code
                    // reads a UInt32 there.
                    memoryInput.Position = 0x30;
                    uiStartingOffset = binReader.ReadUInt32();

                    uiMFTDataOffset = uiStartingOffset;
                    // Cluster number to partition-relative bytes, e.g. cluster 786432 × 4096 =
                    // 3221225472; MFTStartOffset keeps this for later record lookups.
                    uiStartingOffset *= (uint)BytesPerCluster;
                    uiMFTDataOffset = uiStartingOffset;
                    MFTStartOffset = uiStartingOffset;

                    // Reads record 0, the $MFT's own record, at its image offset.
                    iBytesRead = eGetBufferEvent(out btBuffer, uiStartingOffset + PartitionOffset,
                                               1024);

                    // Root folder object keyed by record 5, NTFS's root directory record, created
                    // here rather than read from disk. It is registered before any record is
                    // parsed, so AddObjectInCollection's first-wins rule keeps it in
                    // FolderIDToFolderObjMap. SetPath prefixes its name to every path.
                    SysFolder objRootFolder = new SysFolder();
                    objRootFolder.FolderPath = "\\Root-Folder";
                    objRootFolder.Name = "Root-Folder";
                    objRootFolder.FolderType = SysFolderType.eNORMAL;
                    var objFolderID = new FolderID();
                    objFolderID.FolderNodeNumber = 5;
                    objFolderID.PartitionID = m_objAppVar.m_objPartition.PartitionID;
                    objRootFolder.FolderID = objFolderID;
                    // The root's parent is the partition's id, so the upward walk in ReadFileNodes
                    // ends at the root unless that id is also a folder key.
                    objRootFolder.ParentFolderID = m_objAppVar.m_objPartition.PartitionID.PartitionIdOrOffset;
                    AddObjectInCollection(objRootFolder);


                    if (null != eFolderFoundEvent)
                        eFolderFoundEvent(objRootFolder);
                    // A second folder, under the root, with the fixed node number 12345; its
                    // FolderPath is filled only when key 5 is registered, which the call above has
                    // just done.
                    SysFolder objOrphanFolder = new SysFolder();
                    if (null != FolderIDToFolderObjMap && FolderIDToFolderObjMap.ContainsKey(5))
                    {
                        SysFolder objRoot = FolderIDToFolderObjMap[5];

                        if (null != objRoot)
                            objOrphanFolder.FolderPath = "\\" + objRoot.Name + "\\Orphan";
                    }
                    objOrphanFolder.Name = "Orphan";
                    objOrphanFolder.FolderType = SysFolderType.eNORMAL;
                    var objFolderID1 = new FolderID();
                    objFolderID1.FolderNodeNumber = 12345;
                    objFolderID1.PartitionID = m_objAppVar.m_objPartition.PartitionID;
                    objOrphanFolder.FolderID = objFolderID1;
                    objOrphanFolder.ParentFolderID = 5;
                    AddObjectInCollection(objOrphanFolder);


                    if (null != eFolderFoundEvent)
                        eFolderFoundEvent(objOrphanFolder);
                    // Restores the sector-end bytes that the update sequence replaced, before any
                    // field is parsed.
                    UpdateSequenceBytes(ref btBuffer);
                    // Parsing record 0 stores the $MFT object in m_objAppVar.m_objMFTFile and
                    // fills TotalMFTEntries; those two choose the branch below.
                    ReadFileNode(btBuffer, uiStartingOffset + PartitionOffset);

                    // Preferred path: the $MFT's own data runs are followed, so a fragmented MFT
                    // is read in its real order.
                    if (null != m_objAppVar.m_objMFTFile)
                    {
                        
                        long iiBytesRead = 1024;  // how much has been read so far...
                        
                        // A stop request seen here is cleared and ends the walk; the body ends
                        // with a break, so the runs are walked once.
                        while (iiBytesRead <= m_objAppVar.m_objMFTFile.SizeOnDisk)
                        {
                            if (m_objAppVar.m_blStopScan)
                            {
                                m_objAppVar.m_blStopScan = false;
                                break;
                            }
                            if (null != eGetBufferEvent)
                            {
                                int intIndex = 0;
                                long lInternalFileReadOffset = 0;
                                long lBytesToRead = 1024;
                                // Sizes and Offsets are parallel lists: run i holds Sizes[i] bytes
                                // at image offset Offsets[i], and intIndex keeps the two lists in
                                // step.
                                foreach (long lSize in m_objAppVar.m_objMFTFile.Sizes)
                                {
                                    lInternalFileReadOffset = 0;
                                    lBytesToRead = 1024;
                                    // A stop request also ends each run's loop between records;
                                    // the remaining runs are then passed over without any reads.
                                    while (lInternalFileReadOffset < lSize && !m_objAppVar.m_blStopScan)
                                    {
                                        try
                                        {
                                            // Shortens the last read of a run, e.g. a 4608-byte
                                            // run is read as four 1024-byte blocks and then 512
                                            // bytes; a short block like that is not parsed,
                                            // because the check below wants exactly 1024 bytes.
                                            if (lInternalFileReadOffset + lBytesToRead > lSize)
                                                lBytesToRead = lSize - lInternalFileReadOffset;
                                            iBytesRead = eGetBufferEvent(out btBuffer,
                                                                      lInternalFileReadOffset + m_objAppVar.m_objMFTFile.Offsets[intIndex],
                                                                      lBytesToRead);
                                            // A record is parsed only when exactly 1024 bytes came
                                            // back and the first five bytes match the record
                                            // signature this code expects; free or damaged slots
                                            // are skipped but still counted in iiBytesRead.
                                            if (1024 == iBytesRead && null != btBuffer && btBuffer.Length > 5 &&
                                            0x46 == btBuffer[0] && 0x49 == btBuffer[1] &&
                                            0x4C == btBuffer[2] && 0x45 == btBuffer[3] &&
                                            0x30 == btBuffer[4])
                                            {
                                                //This is a file node. 
                                                UpdateSequenceBytes(ref btBuffer);
                                                // The record's image offset is passed on because
                                                // resident data offsets are built from it.
                                                if (ReadFileNode(btBuffer, lInternalFileReadOffset + m_objAppVar.m_objMFTFile.Offsets[intIndex]))
                                                {
                                                    int iPercentComp = 0;
                                                    // Progress is bytes walked against the $MFT's
                                                    // SizeOnDisk, e.g. 131072 of 262144 gives 50; it
                                                    // only moves on records that parsed.
                                                    iPercentComp = (int)(iiBytesRead * 100 / m_objAppVar.m_objMFTFile.SizeOnDisk);

                                                    if (null != eUpdatePercent && (iPercentComp > iPreviousComp))
                                                    {
                                                        eUpdatePercent(iPercentComp);
                                                        iPreviousComp = iPercentComp;
                                                    }
                                                }
                                            }
                                            // A zero-byte read is logged and leaves only the
                                            // current run; the next run is still tried, and a -1
                                            // does the same without logging.
                                            if (0 == iBytesRead)
                                            {

                                                LogFile.Error("Actual bytes read found 0...!!");
                                                break;
                                            }
                                            if (-1 == iBytesRead || 0 == iBytesRead)
                                            {
                                                break;
                                            }
                                            // iiBytesRead drives the progress value, while
                                            // lInternalFileReadOffset moves through the current
                                            // run.
                                            iiBytesRead += iBytesRead;
                                            lInternalFileReadOffset += iBytesRead;
                                            btBuffer = null;
                                        }
                                        catch
                                        {
                                            // An exception while reading or parsing one record
                                            // abandons only the rest of that run.
                                            break;
                                        }
                                    }
                                    intIndex++;
                                }
                            }
                            break;
                        }
                    }
                    else if (0 < TotalMFTEntries)
                    {
                        // Fallback walk: records are taken to lie back to back, so record n is
                        // read at MFTStartOffset + n × 1024 + PartitionOffset.
                        iParentFolderID = 1;
                        while (iParentFolderID < TotalMFTEntries)
                        {
                            if (m_objAppVar.m_blStopScan)
                            {
                                m_objAppVar.m_blStopScan = false;
                                break;
                            }
                            // The offset moves before the read, so the first record read here is
                            // record 1.
                            uiStartingOffset += 1024;
                            iParentFolderID++; //every record of the MFT counts, parsed or free
                            iBytesRead = eGetBufferEvent(out btBuffer,
                                                      uiStartingOffset + PartitionOffset,
                                                      1024);
                            if (1024 == iBytesRead && null != btBuffer && btBuffer.Length > 5 &&
                                0x46 == btBuffer[0] && 0x49 == btBuffer[1] &&
                                0x4C == btBuffer[2] && 0x45 == btBuffer[3] &&
                                0x30 == btBuffer[4])
                            {
                                //This is a file node. 
                                UpdateSequenceBytes(ref btBuffer);
                                if (ReadFileNode(btBuffer, uiStartingOffset + PartitionOffset))
                                {
                                    int iPercentComp = 0;
                                    // e.g. record 256 of 512 gives 50.
                                    iPercentComp = (iParentFolderID * 100) / TotalMFTEntries;
                                    if (null != eUpdatePercent && (iPercentComp > iPreviousComp))
                                    {
                                        eUpdatePercent(iPercentComp);
                                        iPreviousComp = iPercentComp;
                                    }

                                }
                            }
                            // Short but non-empty reads are only skipped; 0 or -1 ends the walk.
                            if (0 == iBytesRead || -1 == iBytesRead)
                            {
                                LogFile.Error("Actual bytes read found 0...!!");
                                break;
                            }
                        }
                    }
                }

                // Runs after the walk, so every .edb file and the files beside it are already in
                // the folder lists.
                CheckEDBFiles();

                bRetVal = true;

            }
            catch (Exception ex)
            {
                // Any exception during setup or the walk ends the scan with false; the records
                // already parsed stay in the maps.
                bRetVal = false;
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (null != binReader)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (null != memoryInput)
                {
                    memoryInput.Close();
                    memoryInput = null;
                }
                btBuffer = null;
            }

            return bRetVal;
        }



        /// <summary>
        /// Writes the whole NTFSAppVar (maps, geometry, partition and $MFT object) with
        /// BinaryFormatter, replacing any existing file. Returns false for an empty path or on any
        /// exception, which is logged; the stream is closed in finally either way.
        /// </summary>
        public bool Serialize(string p_filePath)
        {
            Stream stream = null;
            try
            {

                BinaryFormatter binaryFormatter = new BinaryFormatter();

                if (string.IsNullOrEmpty(p_filePath))
                    return false;

                stream = File.Open(p_filePath, FileMode.Create);

                binaryFormatter.Serialize(stream, m_objAppVar);

                return true;
            }
            catch (Exception Exp)
            {

                LogFile.Error(Exp.Message);
                LogFile.Error(Exp.StackTrace.ToString());

                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();

            }
        }


        /// <summary>
        /// Replaces all scan state with the object read from the file. The formatter's binder is an
        /// ItemTypeBinder built from this assembly and the one that defines IFileSystemReader. On a
        /// missing file or a failure it returns false and keeps the old state, because m_objAppVar
        /// is assigned only after Deserialize returns.
        /// </summary>
        public bool DeSerialize(string p_filePath)
        {
            Stream stream = null;
            try
            {

                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new ItemTypeBinder(typeof(NTFSReader).Assembly, typeof(IFileSystemReader).Assembly);

                if (string.IsNullOrEmpty(p_filePath))
                    return false;
                if (!File.Exists(p_filePath))
                    return false;

                stream = File.Open(p_filePath, FileMode.Open);
                m_objAppVar = (NTFSAppVar)binaryFormatter.Deserialize(stream);

                return true;
            }
            catch (Exception Exp)
            {

                LogFile.Error(Exp.Message);
                LogFile.Error(Exp.StackTrace.ToString());

                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }


        /// <summary>
        /// Returns the files for the given IDs, in the same order, after rebuilding each of their
        /// FilePath entries from the folder map; if any ID is unknown the whole result is null, not
        /// a partial array.
        /// </summary>
        public SysFile[] ReadFileNodes(FileID[] p_objFileIDs)
        {
            SysFile[] arrFiles = null;
            int iCount = 0;
            string strPath = null;

            arrFiles = new SysFile[p_objFileIDs.Length];

            foreach (FileID objFileID in p_objFileIDs)
            {
                if (FileIDToFileObjMap.ContainsKey(objFileID.FileNodeNumber.ToString()))
                {
                    SysFile objFile = (SysFile)FileIDToFileObjMap[objFileID.FileNodeNumber.ToString()];
                    arrFiles[iCount] = objFile;

                    // One path per parent: FilePath[i] is rebuilt from ParentFolderIDs[i], so the
                    // two lists must be the same length, as SetPath builds them.
                    for (int iIndex = 0; iIndex < objFile.FilePath.Count; iIndex++)
                    {
                        strPath = objFile.Name;
                        Int32 iFolderID = (Int32)objFile.ParentFolderIDs[iIndex].FolderNodeNumber;
                        SysFolder objFolder = null; //a parent that was not scanned leaves the name alone
                        // Climbs parent links, prefixing each folder's name, until a folder is its
                        // own parent or the next id is not a key. For example, a.pst in folder 40
                        // "Mail" under root 5 "Root-Folder", whose parent is partition id 0, gives
                        // "Root-Folder\Mail\a.pst".
                        while (null != FolderIDToFolderObjMap && FolderIDToFolderObjMap.ContainsKey(iFolderID))
                        {
                            objFolder = FolderIDToFolderObjMap[iFolderID];

                            if (null != objFolder)
                                strPath = objFolder.Name + "\\" + strPath;

                            if ((Int32)objFolder.ParentFolderID != iFolderID)
                                iFolderID = (Int32)objFolder.ParentFolderID;
                            else
                                break;

                        }
                        objFile.FilePath[iIndex] = strPath;

                    }
                }
                else
                    return null;
                iCount++;
            }
            return arrFiles;
        }


        /// <summary>
        /// Returns a copy of the folder's child list as an array, or null when the ID is null or
        /// unknown; a registered folder without children gives an empty array.
        /// </summary>
        public Object[] GetFolderObjects(FolderID p_objFolderID)
        {
            Object[] arrObjects = null;
            List<Object> lstRetVal = null;
            if (null != p_objFolderID && null != FolderToSubObjectsMap &&
                FolderToSubObjectsMap.ContainsKey(p_objFolderID.FolderNodeNumber))
            {
                lstRetVal = FolderToSubObjectsMap[p_objFolderID.FolderNodeNumber];
                arrObjects = lstRetVal.ToArray();
            }
            return arrObjects;

        }

        /// <summary>
        /// Copies one file's bytes from the image into m_strTmpStoragePath. It first picks a name
        /// (the real name, a numbered one or a GUID, following the rules below) and then appends
        /// each data run in requests of at most 26214400 bytes. The method returns false on every
        /// path, so the outcome shows only in m_strSavedFilePath.
        /// </summary>
        public bool SaveFile(Object p_objParam)
        {
            string strFinalSaveFilePath = null;
            FileStream filestream = null;
            //Variables used for file partitioning
            byte[] btBuffer = null;
            long lTotalDataWritten = 0;
            int iBytesRead = 0;
            // 26214400 = 25 × 1024 × 1024, the largest request made to the buffer handler per
            // read.
            long lBytesToRead = 26214400;
            string[] splitstr;
            bool extfilter = false;
            bool FilenameExt = false;


            // Casting null succeeds, so a null argument reaches the check below and returns before
            // the try block; in that case m_objDone is not signalled.
            SaveFileParam objSaveFileParam = (SaveFileParam)p_objParam;
            if (null == p_objParam)
                return extfilter;

            try
            {

                //Read Save File Param and proceed

                if (ReaderDetails != null && ReaderDetails.Count > 0)
                {
                    try
                    {
                        // Rules are tried in order, and the first one that matches sets the name
                        // and leaves the loop with break.
                        foreach (ReaderDetails strFileExtension in ReaderDetails)
                        {
                            string fName = Path.GetExtension(objSaveFileParam.m_objFile.Name); //File name (with extension)
                            if (!string.IsNullOrEmpty(strFileExtension.strFileExtension))
                            {
                                // A rule lists extensions separated by commas, e.g. "*.pst,*.ost"
                                // becomes ".PST" and ".OST" for the upper-case comparison below.
                                splitstr = strFileExtension.strFileExtension.Split(',');
                                List<string> lstSplitString = new List<string>();

                                foreach (string str in splitstr)
                                {
                                    string nstr = str;
                                    lstSplitString.Add(nstr.ToUpper().TrimStart('*'));
                                }


                                #region Added for OST

                                try
                                {
                                    // Extensions made of ".E" and a number above 0, such as ".E01"
                                    // or ".E12", add the base name to m_objListFilename. A
                                    // non-numeric tail such as ".EDB" makes Convert.ToInt16 throw,
                                    // and the empty catch leaves the list as it was.
                                    string extension = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                                    if (extension.ToUpper().StartsWith(".E"))
                                    {
                                        string str = extension.ToUpper().Replace(".E", "");
                                        var result = Convert.ToInt16(str);
                                        if (result > 0)
                                            m_objListFilename.Add(Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name));
                                    }
                                }
                                catch (Exception ex)
                                { }


                                string filenamew = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);
                                // Every part of a recorded set keeps its real name, e.g.
                                // "disk.E02", or "disk1.E02", "disk2.E02" and so on when that is
                                // taken; this check wins over the extension rules and ends the
                                // loop.
                                if (m_objListFilename != null && m_objListFilename.Contains(filenamew))
                                {

                                    strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;
                                    if (File.Exists(strFinalSaveFilePath))
                                    {
                                        int count = 1;
                                        string fileExtension = Path.GetExtension(objSaveFileParam.m_objFile.Name);
                                        string filename = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                                        do
                                        {
                                            strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + filename + (count++).ToString() + fileExtension;
                                        }
                                        while (File.Exists(strFinalSaveFilePath));
                                    }
                                    FilenameExt = true;

                                    break;
                                }

                                #endregion

                                // eFormatted rules keep the real name and add the first free
                                // counter after the base name on a clash; a clash on ".E01" also
                                // records the base name, so later parts of the set keep their
                                // names.
                                if (!string.IsNullOrEmpty(fName) && lstSplitString != null && lstSplitString.Contains(fName.ToUpper()) && strFileExtension.Ftype == FileType.eFormatted)
                                {

                                    strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;
                                    if (File.Exists(strFinalSaveFilePath))
                                    {
                                        int count = 1;
                                        string fileExtension = Path.GetExtension(objSaveFileParam.m_objFile.Name);
                                        string filename = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                                        if (fName.ToUpper() == ".E01")
                                        {
                                            m_objListFilename.Add(filename);
                                        }
                                        do
                                        {
                                            strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + filename + (count++).ToString() + fileExtension;
                                        }
                                        while (File.Exists(strFinalSaveFilePath));

                                    }
                                    FilenameExt = true;
                                    break;
                                }
                                // eFormatted_CustomFolderPath rules save into a subfolder named
                                // after strReaderName with '/' turned into '_', e.g. "Box/Inbox"
                                // becomes "Box_Inbox". The subfolder is created on first use, and
                                // the same counter scheme applies.
                                if (!string.IsNullOrEmpty(fName) && lstSplitString != null && lstSplitString.Contains(fName.ToUpper()) && strFileExtension.Ftype == FileType.eFormatted_CustomFolderPath)
                                {

                                    string strFolderPath = strFileExtension.strReaderName.Replace('/','_');
                                    strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFolderPath + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;
                                    string temppart = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFolderPath;
                                    if (!string.IsNullOrEmpty(temppart) && !Directory.Exists(temppart))
                                        Directory.CreateDirectory(temppart);

                                    if (File.Exists(strFinalSaveFilePath))
                                    {
                                        int count = 1;
                                        string fileExtension = Path.GetExtension(objSaveFileParam.m_objFile.Name);
                                        string filename = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                                        do
                                        {
                                            strFinalSaveFilePath = temppart + Path.DirectorySeparatorChar + filename + (count++).ToString() + fileExtension;
                                        }
                                        while (File.Exists(strFinalSaveFilePath));


                                    }
                                    FilenameExt = true;
                                    break;
                                }

                            }
                        }

                        // If the chosen path exists anyway, a GUID is put between base name and
                        // extension; File.Exists(null) is false, so the no-match case passes
                        // through untouched.
                        try
                        {
                            if (File.Exists(strFinalSaveFilePath))
                            {
                                string fileExtension = Path.GetExtension(objSaveFileParam.m_objFile.Name);
                                string filename = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                                string strDirectory = Path.GetDirectoryName(strFinalSaveFilePath);
                                string uniqueFilename = Guid.NewGuid().ToString();
                                strFinalSaveFilePath = strDirectory + Path.DirectorySeparatorChar + filename + uniqueFilename + fileExtension;
                            }
                        }
                        catch (Exception exp)
                        {
                            LogFile.Error("catch block");
                            LogFile.Error(exp.Message);
                            LogFile.Error(exp.StackTrace);
                        }

                        // No rule matched, so the file is saved under a GUID with its real
                        // extension.
                        if (!FilenameExt)
                            strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + Path.GetExtension(objSaveFileParam.m_objFile.Name);

                    }
                    catch (Exception e)
                    {

                        // If a name makes the Path calls throw, the path chosen so far is used as
                        // it is; with none chosen, creating the output file later throws and is
                        // logged by the outer catch.
                        LogFile.Error("iellegal path");
                        LogFile.Error(e.Message);
                        LogFile.Error(e.StackTrace);
                    }

                }
                else
                {

                    #region Added for OST

                    // Without rules, files ending .edb, .pst, .ost or .stm keep their names,
                    // numbered on a clash, and every other file gets a GUID name.
                    if (!string.IsNullOrEmpty(objSaveFileParam.m_objFile.Name) && (objSaveFileParam.m_objFile.Name.EndsWith(".edb", StringComparison.OrdinalIgnoreCase) || objSaveFileParam.m_objFile.Name.EndsWith(".pst", StringComparison.OrdinalIgnoreCase) || objSaveFileParam.m_objFile.Name.EndsWith(".ost", StringComparison.OrdinalIgnoreCase) || objSaveFileParam.m_objFile.Name.EndsWith(".stm", StringComparison.OrdinalIgnoreCase)))
                    {
                        strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;
                        if (File.Exists(strFinalSaveFilePath))
                        {
                            int count = 1;
                            string fileExtension = Path.GetExtension(objSaveFileParam.m_objFile.Name);
                            string filename = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                            do
                            {
                                strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + filename + (count++).ToString() + fileExtension;
                            }
                            while (File.Exists(strFinalSaveFilePath));
                        }
                    }
                    else
                    {
                        strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + Path.GetExtension(objSaveFileParam.m_objFile.Name);
                    }


                    #endregion
                }

                // Names come from the image, so the resolved path may lie outside the storage
                // folder, e.g. a name with ".." parts; such a path is replaced by a GUID name
                // inside the folder.
                if (null != strFinalSaveFilePath && !IsInsideFolder(strFinalSaveFilePath, objSaveFileParam.m_strTmpStoragePath))
                    strFinalSaveFilePath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + Path.GetExtension(objSaveFileParam.m_objFile.Name);

                // An existing target is never overwritten or appended to, and files without runs
                // are skipped; in both cases m_strSavedFilePath stays unset.
                if (!File.Exists(strFinalSaveFilePath) && null != objSaveFileParam.m_objFile && null != objSaveFileParam.m_objFile.Offsets &&
                    0 < objSaveFileParam.m_objFile.Offsets.Count)
                {
                    //Read Buffer from Offset of File-0 and then to end of file!
                    lTotalDataWritten = 0;
                    lBytesToRead = 26214400;
                    // Append mode on a path that did not exist, so the writes lay the runs down
                    // one after another in file order.
                    filestream = new FileStream(strFinalSaveFilePath, FileMode.Append, FileAccess.Write);
                    if (null != eGetBufferEvent)
                    {
                        long lFileReadOffset = 0;

                        int intIndex = 0;
                        foreach (long lSize in objSaveFileParam.m_objFile.Sizes)
                        {
                            lFileReadOffset = 0;
                            lBytesToRead = 26214400;
                            while (lFileReadOffset < lSize)
                            {
                                try
                                {
                                    // Trims the last request of a run, e.g. a 30000000-byte run is
                                    // read as 26214400 and then 3785600 bytes.
                                    if (lFileReadOffset + lBytesToRead > lSize)
                                        lBytesToRead = lSize - lFileReadOffset;
                                    // Offsets already include the partition start, so they go to
                                    // the handler unchanged.
                                    iBytesRead = eGetBufferEvent(out btBuffer, lFileReadOffset + objSaveFileParam.m_objFile.Offsets[intIndex], lBytesToRead);

                                    if (-1 == iBytesRead || 0 == iBytesRead)
                                    {
                                        break;
                                    }
                                    filestream.Write(btBuffer, 0, btBuffer.Length);
                                    lTotalDataWritten += iBytesRead;
                                    lFileReadOffset += iBytesRead;
                                    btBuffer = null;

                                    // Leaves the current run once the output file is longer than
                                    // the file's SizeOnDisk.
                                    if (filestream.Length > objSaveFileParam.m_objFile.SizeOnDisk)
                                    {
                                        break;
                                    }

                                }
                                catch
                                {
                                    break;
                                }
                            }
                            intIndex++;

                        }
                    }
                    filestream.Close();
                    filestream = null;

                    // Set once the copy loop has ended, including when it stopped early on a
                    // failed read.
                    objSaveFileParam.m_strSavedFilePath = strFinalSaveFilePath;
                }
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                // Reached by every path that entered the try block, so a caller waiting on this
                // signal is released even after an error.
                if (null != objSaveFileParam.m_objDone)
                    objSaveFileParam.m_objDone.Set();
                btBuffer = null;



            }

            return extfilter;
        }


        /// <summary>
        /// Copies up to p_intSize bytes, starting at p_lngOffset within a file's data, into a new
        /// buffer and returns how many were copied. The request is cut at ActualSize. It returns 0
        /// with a null buffer when the record number is unknown or the object has no run lists.
        /// </summary>
        public int Read(FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            int intRetVal = 0;
            long lngDataOffset = 0;
            Object objReadObject = null;
            byte[] btBuffer = null;
            MemoryStream memoryInput = null;
            BinaryReader binReader = null;
            SysFile objFile = null;
            EDBFile objEDBFile = null;
            long lCurrentReadBytes = 0;
            int iBytesRead = 0;
            p_btBuffer = null;

            try
            {
                if (null != FileIDToFileObjMap && FileIDToFileObjMap.ContainsKey(p_objFileID.FileNodeNumber.ToString()))
                    FileIDToFileObjMap.TryGetValue(p_objFileID.FileNodeNumber.ToString(), out objReadObject);

                // a SysFile or an EDBFile: the bytes [offset, offset + size), cut at the file's size
                objFile = objReadObject as SysFile;
                objEDBFile = objReadObject as EDBFile;
                // When the object is also an EDBFile, a start at or past its SizeOnDisk is
                // refused.
                if (null != objFile && null != objFile.Offsets && null != objFile.Sizes &&
                    (null == objEDBFile || p_lngOffset < objEDBFile.SizeOnDisk))
                {
                    // Clamps the request, e.g. ActualSize 5000, offset 4096 and request 4096 give
                    // 904 bytes; an offset at or past the end gives 0 and an empty buffer.
                    int intSize = (int)Math.Max(0, Math.Min(p_intSize, objFile.ActualSize - p_lngOffset));
                    p_btBuffer = new byte[intSize];
                    // Resident data sits inside the MFT record itself, so the whole record is read
                    // and fixed up before copying.
                    if (objFile.IsDataResident && 1 == objFile.Offsets.Count)
                    {
                        // the value lies in the file's 1 KiB MFT record; Offsets[0] is its place in the image
                        long lngInRecord = (objFile.Offsets[0] - PartitionOffset) % 1024;
                        if (null != eGetBufferEvent)
                            eGetBufferEvent(out btBuffer, objFile.Offsets[0] - lngInRecord, 1024);

                        UpdateSequenceBytes(ref btBuffer);
                        Array.Copy(btBuffer, lngInRecord + p_lngOffset, p_btBuffer, 0, intSize);
                        iBytesRead = intSize;
                    }
                    else
                    {
                        // Runs are laid end to end in file order; lCurrentReadBytes is the file
                        // offset where the current run ends, and runs wholly before the wanted
                        // position are skipped without reading.
                        for (int intIndex = 0; intIndex < objFile.Offsets.Count && iBytesRead < intSize && null != eGetBufferEvent; intIndex++)
                        {
                            if (objFile.Sizes[intIndex] < 0) continue;
                            long lngRunStart = lCurrentReadBytes;
                            lCurrentReadBytes += objFile.Sizes[intIndex];
                            long lngPosition = p_lngOffset + iBytesRead;
                            if (lngPosition >= lCurrentReadBytes) continue;

                            // Reads from (position - run start) inside the run, no further than
                            // the run's end or the remaining request. For example, with runs of
                            // 8192 and 4096 bytes, offset 10000 and size 1000, the first run is
                            // skipped and 1000 bytes come from Offsets[1] + 1808.
                            intRetVal = eGetBufferEvent(out btBuffer, objFile.Offsets[intIndex] + (lngPosition - lngRunStart),
                                                        Math.Min(intSize - iBytesRead, lCurrentReadBytes - lngPosition));
                            // A failed or empty read stops the copy; the count so far is returned
                            // and the rest of the buffer stays zero.
                            if (intRetVal <= 0)
                                break;
                            Array.Copy(btBuffer, 0, p_btBuffer, iBytesRead, intRetVal);
                            iBytesRead += intRetVal;
                        }
                    }
                    intRetVal = iBytesRead;
                }
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                objFile = null;
                if (null != binReader)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (null != memoryInput)
                {
                    memoryInput.Close();
                    memoryInput = null;
                }
            }

            return intRetVal;
        }

        public bool FormattedScan(FSReaderScanParams p_objScanParams)
        {
            bool blRetVal = false;
            return blRetVal;
        }

        /// <summary>
        /// Builds a PartitionInfo from a boot sector. Total size is the sector count at offset 0x28
        /// times this reader's BytesPerSector, not the given sector's own value, e.g. 2097152 × 512
        /// = 1073741824 bytes. The label is fixed, and Offset is the relative offset passed in.
        /// </summary>
        public PartitionInfo GetPartitionInfo(byte[] p_btBootSector, long p_lngRelativeOffset)
        {
            PartitionInfo objPartition = null;
            MemoryStream memoryInput = null;
            BinaryReader binReader = null;
            UInt64 ullTotalSize = 0;

            memoryInput = new MemoryStream(p_btBootSector);
            binReader = new BinaryReader(memoryInput);

            objPartition = new PartitionInfo();
            objPartition.FileSystemType = FileSystemType.eNTFS;
            objPartition.PartitionLabel = "Partition0";
            memoryInput.Position = 0x28;
            ullTotalSize = binReader.ReadUInt64();
            objPartition.TotalSpace = (Int64)ullTotalSize * BytesPerSector;

            objPartition.Offset = p_lngRelativeOffset;
            return objPartition;
        }


        /// <summary>
        /// Replays eFileFoundEvent for stored files that have an extension, deciding as the scan
        /// does: every such file when ScanFilter.ALL is set, else by ReaderDetails when that list
        /// has entries, else by the per-type flags. This lets a caller receive files again from
        /// stored state, e.g. after DeSerialize.
        /// </summary>
        public void GetAllFiles()
        {
            SysFile objFile = null;
            string strFileExtn = null;
            if (null != FileIDToFileObjMap)
            {
                foreach (string strKey in FileIDToFileObjMap.Keys)
                {
                    objFile = (SysFile)FileIDToFileObjMap[strKey];

                    if (null != objFile)
                    {
                        strFileExtn = Path.GetExtension(objFile.Name);

                        if (!string.IsNullOrEmpty(strFileExtn))
                        {
                            if (ScanFilter.ALL)
                            {
                                if (null != eFileFoundEvent)
                                    eFileFoundEvent(objFile);

                            }
                            else if (ReaderDetails != null && ReaderDetails.Count > 0)
                            {

                                foreach (var item in ReaderDetails)
                                {
                                    // A rule matches only when its whole strFileExtension equals
                                    // the extension, ignoring case, e.g. ".PST" matches ".pst"; a
                                    // file matching two rules is raised twice.
                                    if (item.strFileExtension != null && strFileExtn.Equals(item.strFileExtension, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (null != eFileFoundEvent)
                                            eFileFoundEvent(objFile);
                                    }

                                }
                            }



                            else if (ScanFilter.EDB && strFileExtn.Equals(".edb", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.OST && strFileExtn.Equals(".ost", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.PST && strFileExtn.Equals(".pst", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.BAT && strFileExtn.Equals(".bat", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.DBX && strFileExtn.Equals(".dbx", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.EML && strFileExtn.Equals(".eml", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.MSG && strFileExtn.Equals(".msg", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.NSF && strFileExtn.Equals(".nsf", StringComparison.OrdinalIgnoreCase) ||
                                 ScanFilter.OLM && strFileExtn.Equals(".olm", StringComparison.OrdinalIgnoreCase))
                            {
                                if (null != eFileFoundEvent)
                                    eFileFoundEvent(objFile);
                            }
                        }


                    }
                }


            }

        }
        #endregion

        #region public events...
        /// <summary>
        /// Announces each file or EDBFile as it is registered during a scan, and again during
        /// GetAllFiles.
        /// </summary>
        public event DelFileFound eFileFoundEvent;
        /// <summary>
        /// Announces the root and Orphan folders first, then each parsed folder whose name is not
        /// ".".
        /// </summary>
        public event DelFolderFound eFolderFoundEvent;

        /// <summary>
        /// Host image reader: it fills a buffer with up to the given number of bytes from an
        /// absolute image offset and returns the count; this code treats 0 and -1 as failure.
        /// </summary>
        public event DelGetBuffer eGetBufferEvent;
        /// <summary>
        /// Optional translation of the image offset computed for each data run; a positive result
        /// replaces the computed offset, and any other result keeps it.
        /// </summary>
        public event DelGetActualOffset eGetActualOffset;
        #endregion

        #region private methods...

        /// <summary>
        /// Links each EDBFile in every folder list to a file beside it through UpdateEDBFile; any
        /// exception ends the whole pass silently.
        /// </summary>
        private void CheckEDBFiles()
        {
            List<Object> lstEDBFiles = null;
            EDBFile objEDBFile = null;
            if (null == FolderToSubObjectsMap)
                return;
            try
            {
                foreach (long FileFolderKey in FolderToSubObjectsMap.Keys)
                {
                    lstEDBFiles = FolderToSubObjectsMap[FileFolderKey];

                    // Folders without children have empty lists; null lists are skipped.
                    if (null == lstEDBFiles)
                        continue;
                    foreach (Object objEDB in lstEDBFiles)
                    {
                        if (null != objEDB && typeof(EDBFile) == objEDB.GetType())
                        {
                            objEDBFile = (EDBFile)objEDB;
                            UpdateEDBFile(ref objEDBFile, lstEDBFiles);
                        }
                    }
                }



            }
            catch
            {


            }
        }

        /// <summary>
        /// Takes the EDB name's base, the text before the last '.', e.g. "priv1" from "priv1.edb".
        /// The first SysFile in the same list whose name contains that base supplies STMOffsets and
        /// STMSizes, and its last path ending ".stm" becomes STMPath. Names without a '.' are left
        /// alone.
        /// </summary>
        private void UpdateEDBFile(ref EDBFile p_objEDBFile, List<object> p_objListOfFilesFolders)
        {
            string strPureFileName = null;
            SysFile objFile = null;

            if (null == p_objEDBFile || null == p_objListOfFilesFolders ||
                 string.IsNullOrEmpty(p_objEDBFile.Name) || !string.IsNullOrEmpty(p_objEDBFile.Name) && !p_objEDBFile.Name.Contains("."))
                return;
            try
            {
                strPureFileName = p_objEDBFile.Name.Substring(0, p_objEDBFile.Name.LastIndexOf("."));

                foreach (object objSysObject in p_objListOfFilesFolders)
                {
                    if (null != objSysObject && typeof(SysFile) == objSysObject.GetType())
                    {
                        objFile = (SysFile)objSysObject;
                        if (null != objFile && !string.IsNullOrEmpty(objFile.Name) &&
                             objFile.Name.Contains(strPureFileName))
                        {
                            foreach (string strPath in objFile.FilePath)
                            {
                                if (strPath.EndsWith(".stm"))
                                    p_objEDBFile.STMPath = strPath;
                            }
                            p_objEDBFile.STMOffsets = objFile.Offsets;
                            p_objEDBFile.STMSizes = objFile.Sizes;
                            break;
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Magnitude of a negative run offset stored in n bytes: the value is negated in two's
        /// complement and masked to n bytes, e.g. the single byte 0xF0 gives (~0xF0 + 1) &amp; 0xFF
        /// = 0x10, a step of 16 clusters backwards.
        /// </summary>
        private UInt64 calNegDataRunOffset(byte[] p_bOffset, UInt64 p_ulOffset)
        {
            try
            {
                byte[] result = new byte[8];
                for (int i = 0; i < 8; i++)
                    result[i] = 0x0;

                p_ulOffset = (~p_ulOffset) + 1;

                for (int index = 0; index < p_bOffset.Length; index++)
                {
                    result[index] = 0xFF;
                }
                p_ulOffset = p_ulOffset & BitConverter.ToUInt64(result, 0);
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return p_ulOffset;
        }

        /// <summary>
        /// Reads the geometry from BootSectorBlock into the shared state; with no boot sector the
        /// geometry is left as it was.
        /// </summary>
        private void ReadMetaData()
        {
            MemoryStream memoryInputS = null;
            BinaryReader binReaderS = null;
            try
            {

                if (null != BootSectorBlock && BootSectorBlock.Length > 0)
                {
                    memoryInputS = new MemoryStream(BootSectorBlock);
                    binReaderS = new BinaryReader(memoryInputS);

                    if (null != binReaderS && null != memoryInputS)
                    {
                        // Bytes per sector sits at 0x0B in an NTFS boot sector; BytesPerCluster,
                        // set below, is the product that every cluster-to-byte conversion uses,
                        // e.g. 512 × 8 = 4096.
                        memoryInputS.Position = 0x0B;
                        BytesPerSector = binReaderS.ReadInt16();
                        SectorsPerCluster = binReaderS.ReadInt64();
                        BytesPerCluster = (Int32)(BytesPerSector * SectorsPerCluster);
                    }
                }

            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                if (null != binReaderS)
                {
                    binReaderS.Close();
                    binReaderS = null;
                }
                if (null != memoryInputS)
                {
                    memoryInputS.Close();
                    memoryInputS = null;
                }
            }
        }

        /// <summary>
        /// Parses one fixed-up 1024-byte MFT record. It finds the first file name attribute (type
        /// 0x30) to tell a folder from a file, creates a SysFolder or SysFile with the record
        /// number read at 0x2C, and hands it to ReadRecords from the first attribute. Returns true
        /// only when ReadRecords succeeds; a record without a file name attribute, or with a broken
        /// attribute length, gives false.
        /// </summary>
        private bool ReadFileNode(byte[] p_btBuffer, Int64 p_lngCurrentFileOffset)
        {
            MemoryStream memoryInput = null;
            BinaryReader binReader = null;
            SysFile objFile = null;
            FileID objFileID = null;
            SysFolder objFolder = null;
            FolderID objFolderID = null;
            UInt16 uiAttribOffset = 0;
            bool blRetVal = false;
            int intFirstIndexEntry = 0;
            int intOffset = 0;
            UInt32 uiFileFlags = 0;
            Object objReadObject = null;
            Int64 lngFileNodeEndOffset = 0;
            bool blHasOffset = false;
            try
            {
                memoryInput = new MemoryStream(p_btBuffer);
                binReader = new BinaryReader(memoryInput);
                // Offset 0x14 of the record holds the offset of its first attribute.
                memoryInput.Position = 0x14;
                uiAttribOffset = binReader.ReadUInt16();

                if ((long)uiAttribOffset < memoryInput.Length)
                    memoryInput.Position = uiAttribOffset;
                else
                    return blHasOffset;

                if (memoryInput.Position + 4 < memoryInput.Length)
                {
                    // Walks attribute headers (type, then length) until type 0x30 is found; a type
                    // of -1 or 0 ends the list, and a length outside 1 to the buffer size ends the
                    // parse.
                    while (0x30 != (intFirstIndexEntry = binReader.ReadInt32()))
                    {
                        if (intFirstIndexEntry == -1 || intFirstIndexEntry == 0) break;
                        if(memoryInput.Position + 4 < memoryInput.Length)
                        intOffset = binReader.ReadInt32();
                        else  return blHasOffset;
                        memoryInput.Position -= 8;

                        if (intOffset > 0 && intOffset < memoryInput.Length)
                            memoryInput.Seek(intOffset, SeekOrigin.Current);
                        else
                            return blHasOffset;

                    }
                }
                if (-1 == intFirstIndexEntry || 0 == intFirstIndexEntry)
                    return blHasOffset;
                // Moves back to the start of the 0x30 attribute, because the loop has already read
                // its type.
                memoryInput.Position -= 4;
                lngFileNodeEndOffset = memoryInput.Position;
                // The file-name flags sit 0x50 bytes into a resident 0x30 attribute: the value
                // starts at 0x18 and the flags are 0x38 into it.
                memoryInput.Seek(0x50, SeekOrigin.Current);
                uiFileFlags = binReader.ReadUInt32();
                bool blIsDirectory = false;

                // Bit 0x10000000 is taken to mean directory; every other case, including the 0x20
                // case, becomes a file.
                if ((uiFileFlags & (0x10000000)) == (0x10000000))
                    blIsDirectory = true;
                else if ((uiFileFlags & (0x20)) == 0x20)
                    blIsDirectory = false;

                // The record number at header offset 0x2C identifies the object and becomes its
                // map key.
                memoryInput.Seek(0x2C, SeekOrigin.Begin);


                //Read Base File Name and Parent Dir...
                if (blIsDirectory == false)
                {
                    objFile = new SysFile();
                    objFileID = new FileID();
                    objFileID.FileNodeNumber = binReader.ReadInt32();
                    objFile.FileID = objFileID;
                    // Rewinding to the first attribute lets ReadRecords see every attribute, not
                    // only those after the file name.
                    memoryInput.Position = uiAttribOffset;
                    objReadObject = objFile;
                }
                else
                {
                    objFolder = new SysFolder();
                    objFolderID = new FolderID();
                    objFolderID.FolderNodeNumber = binReader.ReadInt32();
                    objFolderID.PartitionID = m_objAppVar.m_objPartition.PartitionID;
                    objFolder.FolderID = objFolderID;

                    memoryInput.Position = uiAttribOffset;
                    objReadObject = objFolder;
                }

                if (ReadRecords(binReader, ref objReadObject, p_lngCurrentFileOffset))
                    blHasOffset = true;
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                if (null != binReader)
                {
                    binReader.Close();
                    binReader = null;
                }
                if (null != memoryInput)
                {
                    memoryInput.Close();
                    memoryInput = null;
                }
                objFile = null;
                objFileID = null;
                objFolder = null;
                objFolderID = null;
                objReadObject = null;
            }
            return blHasOffset;
        }
        /// <summary>
        /// Parses an attribute list value made of entries of at least 32 bytes. For every entry
        /// stored in another MFT record, it collects the attribute type under that record's number,
        /// taken from the two bytes at entry offset 0x10. Entries of the current record are left
        /// out, so the result names only the extension records to read.
        /// </summary>
        private void ReadAttribListEntry(byte[] bytArrAttribList, out Dictionary<UInt32, ArrayList> p_dictInodeToAttribTypList, UInt32 p_ActualUniqueRecID)
        {
            MemoryStream memInputStream = null;
            BinaryReader binInStream = null;

            p_dictInodeToAttribTypList = new Dictionary<uint, ArrayList>();
            try
            {
                memInputStream = new MemoryStream(bytArrAttribList);
                binInStream = new BinaryReader(memInputStream);

                // At least 32 bytes must remain, the size of an unnamed entry; a shorter tail is
                // ignored.
                while (memInputStream.Position + 32 <= memInputStream.Length)
                {
                    long iInitialPos = memInputStream.Position;
                    NTFSCommonStructures.ATTRIB_LIST_ENTRY objALEntry = new NTFSCommonStructures.ATTRIB_LIST_ENTRY();
                    objALEntry.dwType = binInStream.ReadUInt32();
                    objALEntry.wLen = binInStream.ReadUInt16();
                    objALEntry.bytNameLen = binInStream.ReadByte();
                    objALEntry.bytOffSetToName = binInStream.ReadByte();
                    objALEntry.ulVCN = binInStream.ReadUInt64();
                    objALEntry.uiUniqueRecID = binInStream.ReadUInt16();
                    // e.g. entries for types 0x10 and 0x30 in the current record and two 0x80
                    // entries in record 418 give {418: [0x80, 0x80]}.
                    if (p_ActualUniqueRecID != objALEntry.uiUniqueRecID)
                    {
                        ArrayList alTemp = null;
                        if (p_dictInodeToAttribTypList.TryGetValue(objALEntry.uiUniqueRecID, out alTemp))
                        {
                            alTemp.Add(objALEntry.dwType);
                        }
                        else
                        {
                            alTemp = new ArrayList();
                            alTemp.Add(objALEntry.dwType);
                            p_dictInodeToAttribTypList.Add(objALEntry.uiUniqueRecID, alTemp);
                        }
                    }

                    // Unnamed entries move on by the fixed 32 bytes (18 read plus 14 skipped);
                    // named ones move by their own length, but never by less than 32.
                    if (0 == objALEntry.bytNameLen)
                        memInputStream.Position += 14;
                    else
                    {
                        //A named entry is longer: the next one starts after its length
                        memInputStream.Position = iInitialPos + Math.Max((int)objALEntry.wLen, 32);
                    }
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                if (null != memInputStream)
                {
                    memInputStream.Close();
                    memInputStream = null;
                }
                if (null != binInStream)
                {
                    binInStream.Close();
                    binInStream = null;
                }
            }
        }

        /// <summary>
        /// Reads each listed extension record into a new SysFile through ReadRecords, starting at
        /// stream position 0, at the image offset record × 1024 + MFTStartOffset + PartitionOffset;
        /// the effects happen only through ReadRecords' collections and events.
        /// </summary>
        private void CopyFieldsFrmAttribList(Dictionary<UInt32, ArrayList> dictInodeToAttribTypList)
        {
            MemoryStream memStream = null;
            BinaryReader binReader = null;
            byte[] arrRecordBytes = null;

            SysFile objFile = null;
            object objFileAsObj = null;
            try
            {
                foreach (KeyValuePair<UInt32, ArrayList> objKeyVal in dictInodeToAttribTypList)
                {
                    if (null != eGetBufferEvent)
                        eGetBufferEvent(out arrRecordBytes, objKeyVal.Key * 1024L + m_objAppVar.m_intMFTStartOffset + PartitionOffset, 1024);

                    memStream = new MemoryStream(arrRecordBytes);
                    binReader = new BinaryReader(memStream);
                    objFile = new SysFile();
                    objFileAsObj = objFile;
                    ReadRecords(binReader, ref objFileAsObj, objKeyVal.Key * 1024L + m_objAppVar.m_intMFTStartOffset + PartitionOffset);
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Merges attributes from each extension record into the given file. The record is read at
        /// number × 1024 + MFTStartOffset + PartitionOffset, e.g. record 418 with the MFT at
        /// 3145728 and the partition at 1048576 gives 4622336. Its first-attribute offset is read
        /// at 0x14, and ReadAttributes fills the same SysFile. A failing record is logged and the
        /// next one is tried.
        /// </summary>
        private void CopyFieldsFrmAttribList(Dictionary<UInt32, ArrayList> dictInodeToAttribTypList, ref SysFile p_objFile)
        {
            MemoryStream memStream = null;
            BinaryReader binReader = null;
            byte[] arrRecordBytes = null;
            Object objFileAsObj = null;

            try
            {
                foreach (KeyValuePair<UInt32, ArrayList> objKeyVal in dictInodeToAttribTypList)
                {
                    try
                    {
                        if (null != eGetBufferEvent)
                            eGetBufferEvent(out arrRecordBytes, objKeyVal.Key * 1024L + m_objAppVar.m_intMFTStartOffset + PartitionOffset, 1024);

                        memStream = new MemoryStream(arrRecordBytes);
                        binReader = new BinaryReader(memStream);
                        objFileAsObj = p_objFile;
                        binReader.BaseStream.Position = 0x14;
                        UInt16 uiAttribOffset = binReader.ReadUInt16();
                        binReader.BaseStream.Position = uiAttribOffset;
                        ReadAttributes(binReader, ref objFileAsObj, objKeyVal.Key * 1024L + m_objAppVar.m_intMFTStartOffset + PartitionOffset);
                    }
                    catch (Exception e)
                    {
                        LogFile.Error("Error while processing attributes...");
                        LogFile.Error(e.Message);
                        LogFile.Error(e.StackTrace);
                    }
                    finally
                    {
                        if (null != memStream)
                        {
                            memStream.Close();
                            memStream = null;
                        }
                        if (null != binReader)
                        {
                            binReader.Close();
                            binReader = null;
                        }
                    }
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                if (null != memStream)
                {
                    memStream.Close();
                    memStream = null;
                }
                if (null != binReader)
                {
                    binReader.Close();
                    binReader = null;
                }
            }
        }

        /// <summary>
        /// Folder form: each extension record is passed to ReadRecords from offset 0x38, so name
        /// and times can come from those records; ReadRecords then registers and announces the
        /// folder again.
        /// </summary>
        private void CopyFieldsFrmAttribList(Dictionary<UInt32, ArrayList> dictInodeToAttribTypList, ref SysFolder p_objFolder)
        {
            MemoryStream memStream = null;
            BinaryReader binReader = null;
            byte[] arrRecordBytes = null;
            Object objFileAsObj = null;

            try
            {
                foreach (KeyValuePair<UInt32, ArrayList> objKeyVal in dictInodeToAttribTypList)
                {
                    if (null != eGetBufferEvent)
                        eGetBufferEvent(out arrRecordBytes, objKeyVal.Key * 1024L + m_objAppVar.m_intMFTStartOffset + PartitionOffset, 1024);

                    memStream = new MemoryStream(arrRecordBytes);
                    binReader = new BinaryReader(memStream);
                    objFileAsObj = p_objFolder;
                    binReader.BaseStream.Position = 0x38;
                    ReadRecords(binReader, ref objFileAsObj, objKeyVal.Key * 1024L + m_objAppVar.m_intMFTStartOffset + PartitionOffset);
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// This subroutine reads MFT Entries...
        /// </summary>
        /// <param name="p_objReader"></param>
        private bool ReadRecords(BinaryReader p_objReader, ref Object p_objGeneric, long p_lngCurrentFileOffset)
        {
            // Walks attribute headers from the reader's current position, fills the object from
            // the types it knows, then registers and announces it; returns true unless an
            // exception escapes. For files it also sets Deleted from the record's in-use bit,
            // treats the $MFT specially and applies the scan filter. For folders it registers and
            // announces every folder not named ".".
            bool blRetVal = false;
            int iTypeValue = 0;
            int iAttribSize = 0;
            BinaryReader objInternalReader = null;
            SysFile objFile = null;

            EDBFile objEDBFile = null;
            SysFolder objFolder = null;
            DateTime dtTemp = DateTime.MinValue;
            Int64 lngNextAtrribOffset = 0;
            String strExtension = null;
            int iFileFlags = 0;
            Int64 lngCurPosition = 0;
            FolderID objFolderID = null;
            uint uiOrgnlUniqueIDExt = 0;


            if (null == p_objReader || null == p_objGeneric)
                return blRetVal;
            try
            {
                objInternalReader = p_objReader;

                if (typeof(SysFile) == p_objGeneric.GetType())
                {
                    objFile = (SysFile)p_objGeneric;
                    lngCurPosition = p_objReader.BaseStream.Position;
                    // Record header offset 0x16 holds the flags, where bit 0x01 means in use, so a
                    // clear bit marks the file deleted; 0x14 bytes further on, at 0x2C, is the
                    // record's own number, which ReadAttribListEntry uses to leave this record
                    // out.
                    p_objReader.BaseStream.Seek(0x16, SeekOrigin.Begin);
                    iFileFlags = p_objReader.ReadInt16();
                    if (Convert.ToBoolean(iFileFlags & 0x01))
                        objFile.Deleted = false;
                    else
                        objFile.Deleted = true;

                    p_objReader.BaseStream.Seek(0x14, SeekOrigin.Current);
                    uiOrgnlUniqueIDExt = p_objReader.ReadUInt32();
                    p_objReader.BaseStream.Position = lngCurPosition;
                    // A type of -1 ends the attributes. Each step jumps to the attribute start
                    // plus its declared length, so unhandled types are skipped whole. A length
                    // outside 1 to 1024 ends the walk.
                    while (-1 != (iTypeValue = objInternalReader.ReadInt32()))
                    {
                        iAttribSize = objInternalReader.ReadInt32();

                        if (iAttribSize > 1024 || iAttribSize <= 0)
                        {
                            break;
                        }
                        lngNextAtrribOffset = objInternalReader.BaseStream.Position - 8 + iAttribSize;
                        switch (iTypeValue)
                        {
                            // Attribute list: the resident value starts 0x18 into the attribute,
                            // after the 8 header bytes already read and 16 more. The records it
                            // names are read and merged into this file, which is how data runs
                            // held in extension records are found.
                            case 0x20://Attribute list // Added for handling File Size...
                                try
                                {
                                    objInternalReader.BaseStream.Position += 16;
                                    byte[] bytArrAttribList = null;
                                    // iAttribSize - 24 is the value length when the value follows
                                    // straight after the 24-byte header.
                                    bytArrAttribList = objInternalReader.ReadBytes(iAttribSize - 24);
                                    Dictionary<UInt32, ArrayList> dictInodeToAttribTypList = null;
                                    ReadAttribListEntry(bytArrAttribList, out dictInodeToAttribTypList, uiOrgnlUniqueIDExt);
                                    CopyFieldsFrmAttribList(dictInodeToAttribTypList, ref objFile);

                                }
                                catch (Exception e)
                                {
                                    LogFile.Error("Exception while reading attrib list...");
                                    LogFile.Error(e.Message);
                                    LogFile.Error(e.Message);

                                }
                                break;
                            case 0x10: //Standard Information...
                                ReadStandardFileInfo(objInternalReader, ref objFile);
                                break;
                            case 0x30://File Name Information...
                                ReadFileNameInfo(objInternalReader, ref objFile, ref objFolderID);
                                break;
                            // Only the first data attribute that reaches ReadDataInfo while both
                            // sizes are still 0 sets the layout; later ones, including any already
                            // merged from extension records, are ignored.
                            case 0x80:	//Data Attribute extraction...
                                ReadDataInfo(p_lngCurrentFileOffset, objInternalReader, ref objFile);
                                break;
                        }
                        objInternalReader.BaseStream.Seek(lngNextAtrribOffset, SeekOrigin.Begin);
                    }


                    // The first $MFT seen sets the record count, e.g. SizeOnDisk 262144 gives 256
                    // records.
                    if (null != objFile && !string.IsNullOrEmpty(objFile.Name) &&
                            objFile.Name.Equals("$MFT") && 0 < objFile.SizeOnDisk &&
                            0 == TotalMFTEntries)
                    {
                        TotalMFTEntries = (int)objFile.SizeOnDisk / 1024;
                    }

                    //To have the presence within result array for FilePath updations.
                    if (null != objFile && !string.IsNullOrEmpty(objFile.Name) &&
                         objFile.Name.Equals("$MFT") && null != m_objAppVar.m_objMFTFile)
                        return blRetVal;


                    // A $MFT met again after one is stored has already returned false above, so
                    // record 0 is not reported twice. Paths are built before the filter runs, so
                    // event handlers get full paths.
                    SetPath(ref p_objGeneric);


                    // With ALL set, every file is registered and announced; otherwise only files
                    // that pass ApplyFilter enter the maps, and filtered-out files cannot be read
                    // or saved later.
                    if (null != objFile)
                    {
                        if (!ScanFilter.ALL)
                        {
                            ApplyFilter(objFile, ref objEDBFile, ref strExtension);
                        }
                        else
                        {
                            objEDBFile = RaiseFileEvent(objFile, objEDBFile);
                        }
                    }

                    // Kept after registration so NormalScan can follow this file's data runs
                    // through the rest of the MFT.
                    if (null != objFile && !string.IsNullOrEmpty(objFile.Name) &&
                         objFile.Name.Equals("$MFT"))
                        m_objAppVar.m_objMFTFile = objFile;


                }
                else if (typeof(SysFolder) == p_objGeneric.GetType())
                {
                    objFolder = (SysFolder)p_objGeneric;
                    lngCurPosition = p_objReader.BaseStream.Position;
                    p_objReader.BaseStream.Seek(0x16, SeekOrigin.Begin);
                    iFileFlags = p_objReader.ReadInt16();
                    if (Convert.ToBoolean(iFileFlags & 0x01))
                        objFolder.Deleted = false;
                    else
                        objFolder.Deleted = true;
                    p_objReader.BaseStream.Position = lngCurPosition;

                    // Same walk for folders, but only standard information and file name are read,
                    // so folders never get data runs.
                    while (-1 != (iTypeValue = objInternalReader.ReadInt32()))
                    {
                        iAttribSize = objInternalReader.ReadInt32();


                        if (iAttribSize > 1024 || iAttribSize <= 0)
                        {
                            break;
                        }
                        lngNextAtrribOffset = objInternalReader.BaseStream.Position - 8 + iAttribSize;
                        switch (iTypeValue)
                        {
                            case 0x10: //Standard Information...
                                ReadStandardFolderInfo(objInternalReader, ref objFolder);
                                break;
                            case 0x30://File Name Information...
                                ReadFolderNameInfo(objInternalReader, ref objFolder);
                                break;
                        }
                        objInternalReader.BaseStream.Seek(lngNextAtrribOffset, SeekOrigin.Begin);
                    }

                    SetPath(ref p_objGeneric);

                    // Registers the folder in both maps (folders named "." are skipped there),
                    // then stamps the partition id on it; the event is also skipped for ".".
                    AddObjectInCollection(objFolder);

                    if (null != m_objAppVar.m_objPartition.PartitionID)
                    {
                        objFolder.FolderID.PartitionID = m_objAppVar.m_objPartition.PartitionID;
                    }

                    if (objFolder.Name != ".")
                        if (null != eFolderFoundEvent)
                            eFolderFoundEvent(objFolder);
                }
                blRetVal = true;
            }
            catch (Exception exp)
            {
                blRetVal = false;
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                objFile = null;
                objFolder = null;
            }

            return blRetVal;
        }

        /// <summary>
        /// Same attribute walk as ReadRecords but without paths, registration, filtering or events,
        /// so it can merge an extension record's attributes into an existing object. An exception
        /// inside one file attribute is swallowed, and the walk goes on from wherever the stream
        /// stands.
        /// </summary>
        private bool ReadAttributes(BinaryReader p_objReader, ref Object p_objGeneric, long p_lngCurrentFileOffset)
        {
            bool blRetVal = false;
            int iTypeValue = 0;
            int iAttribSize = 0;
            BinaryReader objInternalReader = null;
            SysFile objFile = null;
            SysFolder objFolder = null;
            DateTime dtTemp = DateTime.MinValue;
            Int64 lngNextAtrribOffset = 0;
            int iFileFlags = 0;
            Int64 lngCurPosition = 0;
            FolderID objFolderID = null;
            uint uiOrgnlUniqueIDExt = 0;


            if (null == p_objReader || null == p_objGeneric)
                return blRetVal;
            try
            {
                objInternalReader = p_objReader;

                if (typeof(SysFile) == p_objGeneric.GetType())
                {
                    objFile = (SysFile)p_objGeneric;
                    lngCurPosition = p_objReader.BaseStream.Position;
                    p_objReader.BaseStream.Seek(0x16, SeekOrigin.Begin);
                    iFileFlags = p_objReader.ReadInt16();
                    if (Convert.ToBoolean(iFileFlags & 0x01))
                        objFile.Deleted = false;
                    else
                        objFile.Deleted = true;

                    // Record number at 0x2C of this record, passed on if it also holds an
                    // attribute list.
                    p_objReader.BaseStream.Seek(0x14, SeekOrigin.Current);
                    uiOrgnlUniqueIDExt = p_objReader.ReadUInt32();
                    p_objReader.BaseStream.Position = lngCurPosition;
                    while (-1 != (iTypeValue = objInternalReader.ReadInt32()))
                    {
                        try
                        {
                            iAttribSize = objInternalReader.ReadInt32();

                            if (iAttribSize > 1024 || iAttribSize <= 0)
                            {
                                break;
                            }
                            lngNextAtrribOffset = objInternalReader.BaseStream.Position - 8 + iAttribSize;
                            switch (iTypeValue)
                            {
                                case 0x20://Attribute list // Added for handling File Size...
                                    try
                                    {
                                        objInternalReader.BaseStream.Position += 16;
                                        byte[] bytArrAttribList = null;
                                        bytArrAttribList = objInternalReader.ReadBytes(iAttribSize - 24);
                                        Dictionary<UInt32, ArrayList> dictInodeToAttribTypList = null;
                                        ReadAttribListEntry(bytArrAttribList, out dictInodeToAttribTypList, uiOrgnlUniqueIDExt);
                                        CopyFieldsFrmAttribList(dictInodeToAttribTypList, ref objFile);

                                    }
                                    catch (Exception e)
                                    {
                                        LogFile.Error("Exception while reading attrib list...");
                                        LogFile.Error(e.Message);
                                        LogFile.Error(e.Message);

                                    }
                                    break;
                                case 0x10: //Standard Information...
                                    ReadStandardFileInfo(objInternalReader, ref objFile);
                                    break;
                                case 0x30://File Name Information...
                                    ReadFileNameInfo(objInternalReader, ref objFile, ref objFolderID);
                                    break;
                                case 0x80:	//Data Attribute extraction...
                                    ReadDataInfo(p_lngCurrentFileOffset, objInternalReader, ref objFile);
                                    break;
                            }
                            objInternalReader.BaseStream.Seek(lngNextAtrribOffset, SeekOrigin.Begin);
                        }
                        catch (Exception exc)
                        {

                        }
                    }
                }
                else if (typeof(SysFolder) == p_objGeneric.GetType())
                {
                    objFolder = (SysFolder)p_objGeneric;
                    lngCurPosition = p_objReader.BaseStream.Position;
                    p_objReader.BaseStream.Seek(0x16, SeekOrigin.Begin);
                    iFileFlags = p_objReader.ReadInt16();
                    if (Convert.ToBoolean(iFileFlags & 0x01))
                        objFolder.Deleted = false;
                    else
                        objFolder.Deleted = true;
                    p_objReader.BaseStream.Position = lngCurPosition;

                    while (-1 != (iTypeValue = objInternalReader.ReadInt32()))
                    {
                        iAttribSize = objInternalReader.ReadInt32();


                        if (iAttribSize > 1024 || iAttribSize <= 0)
                        {
                            break;
                        }
                        lngNextAtrribOffset = objInternalReader.BaseStream.Position - 8 + iAttribSize;
                        switch (iTypeValue)
                        {
                            case 0x10: //Standard Information...
                                ReadStandardFolderInfo(objInternalReader, ref objFolder);
                                break;
                            case 0x30://File Name Information...
                                ReadFolderNameInfo(objInternalReader, ref objFolder);
                                break;
                        }
                        objInternalReader.BaseStream.Seek(lngNextAtrribOffset, SeekOrigin.Begin);
                    }
                }
                blRetVal = true;
            }
            catch (Exception exp)
            {
                blRetVal = false;
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                objFile = null;
                objFolder = null;
            }

            return blRetVal;
        }

        /// <summary>
        /// From the attribute header, with its 8 bytes already read, it moves to the value at 0x18.
        /// It takes the low four bytes of the parent reference as ParentFolderID, then jumps to
        /// value + 0x40 for the name length in characters and its namespace. Names are UTF-16, so 5
        /// characters take 10 bytes.
        /// </summary>
        private void ReadFolderNameInfo(BinaryReader p_objReader, ref SysFolder p_objFolder)
        {
            short iNameLength = 0;
            short iNameSpace = 0;
            Encoding objEncoding = null;
            byte[] btName = null;


            try
            {
                //Increment position by 0x10 to have access to Parent Directory
                p_objReader.BaseStream.Position += 0x10;
                p_objFolder.ParentFolderID = p_objReader.ReadInt32();
                //Increment position to access fileName...
                p_objReader.BaseStream.Position += 0x3C;
                iNameLength = p_objReader.ReadByte();
                iNameSpace = p_objReader.ReadByte();
                iNameLength *= 2;
                objEncoding = Encoding.Unicode;
                switch (iNameSpace)
                {
                    case 0:
                    case 1:
                    case 3:
                        btName = p_objReader.ReadBytes(iNameLength);
                        // NUL characters become spaces before invalid path characters become '_';
                        // when several name attributes exist, the last one in namespace 0, 1 or 3
                        // wins, and namespace 2 fills ShortName instead.
                        p_objFolder.Name = objEncoding.GetString(btName).Replace("\0", " ");

                        p_objFolder.Name = removeInvalidPathChars(p_objFolder.Name);
                        break;
                    case 2:
                        btName = p_objReader.ReadBytes(iNameLength);
                        p_objFolder.ShortName = objEncoding.GetString(btName).Replace("\0", " ");
                        p_objFolder.ShortName = removeInvalidPathChars(p_objFolder.ShortName);
                        break;
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }



        /// <summary>
        /// Creation (value + 0) and modification (value + 8) times are read, then one 8-byte field
        /// is skipped to reach last access at value + 0x18. Each is a FILETIME converted to local
        /// time by DateTime.FromFileTime. An out-of-range value throws and leaves the later fields
        /// unset.
        /// </summary>
        private static void ReadStandardFolderInfo(BinaryReader p_objReader, ref SysFolder p_objFolder)
        {

            try
            {
                //Increment position to access Creation Date...
                p_objReader.BaseStream.Position += 0x10;
                p_objFolder.Created = DateTime.FromFileTime(p_objReader.ReadInt64());
                p_objFolder.Modified = DateTime.FromFileTime(p_objReader.ReadInt64());

                //Increment position by 0x8 to access accessed date...
                p_objReader.BaseStream.Position += 0x8;
                p_objFolder.LastAccess = DateTime.FromFileTime(p_objReader.ReadInt64());
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }        

        /// <summary>
        /// Registration in ALL mode: a name ending in "edb" in any case, with or without a dot, is
        /// wrapped in an EDBFile, which is then the object stored and announced. Other files are
        /// stored as they are. Returns the new EDBFile, or the argument unchanged.
        /// </summary>
        private EDBFile RaiseFileEvent(SysFile p_objFile, EDBFile p_objEDBFile)
        {
            // Create EDB File is File extn = .edb
            if (p_objFile.Name.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
            {
                p_objEDBFile = new EDBFile(p_objFile);
                AddObjectInCollection(p_objEDBFile);
                if (null != eFileFoundEvent)
                    eFileFoundEvent(p_objEDBFile);
            }
            else
            {
                AddObjectInCollection(p_objFile);
                if (null != eFileFoundEvent)
                    eFileFoundEvent(p_objFile);
            }
            return p_objEDBFile;
        }

        /// <summary>
        /// Filtered registration: the extension is the text from the last '.', e.g. ".pst" from
        /// "mail.backup.pst". With ReaderDetails, every rule whose whole strFileExtension equals
        /// it, ignoring case, registers and announces the file, so two equal rules announce it
        /// twice. Otherwise the ScanFilter flag for that type decides. Names without a '.' are
        /// never registered here.
        /// </summary>
        private void ApplyFilter(SysFile p_objFile, ref EDBFile p_objEDBFile, ref String p_strExtension)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_objFile.Name) && p_objFile.Name.Contains("."))
                {

                    p_strExtension = p_objFile.Name.Substring(p_objFile.Name.LastIndexOf("."));
                    if (!string.IsNullOrEmpty(p_strExtension))
                    {
                        if (ReaderDetails != null && ReaderDetails.Count > 0)
                        {

                            foreach (var item in ReaderDetails)
                            {
                                if (item.strFileExtension != null && p_strExtension.Equals(item.strFileExtension, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (p_strExtension.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                    {

                                        p_objEDBFile = new EDBFile(p_objFile);

                                        AddObjectInCollection(p_objEDBFile);
                                        if (null != eFileFoundEvent)
                                        {
                                            eFileFoundEvent(p_objEDBFile);
                                        }
                                    }
                                    else
                                    {
                                        AddObjectInCollection(p_objFile);
                                        if (null != eFileFoundEvent)
                                            eFileFoundEvent(p_objFile);
                                    }
                                }
                            }
                        }
                        else if (ScanFilter.EDB && p_strExtension.Equals(".edb", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.OST && p_strExtension.Equals(".ost", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.PST && p_strExtension.Equals(".pst", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.BAT && p_strExtension.Equals(".bat", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.DBX && p_strExtension.Equals(".dbx", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.EML && p_strExtension.Equals(".eml", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.MSG && p_strExtension.Equals(".msg", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.NSF && p_strExtension.Equals(".nsf", StringComparison.OrdinalIgnoreCase) ||
                             ScanFilter.OLM && p_strExtension.Equals(".olm", StringComparison.OrdinalIgnoreCase)
                            )
                        {
                            if (p_strExtension.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                            {

                                p_objEDBFile = new EDBFile(p_objFile);

                                AddObjectInCollection(p_objEDBFile);
                                if (null != eFileFoundEvent)
                                {
                                    eFileFoundEvent(p_objEDBFile);
                                }
                            }
                            else
                            {
                                AddObjectInCollection(p_objFile);
                                if (null != eFileFoundEvent)
                                    eFileFoundEvent(p_objFile);
                            }
                        }
                    }

                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }

        }

        /// <summary>
        /// Reads an n-byte little-endian run offset and returns it in bytes, as clusters ×
        /// p_iClusterSz. When the top byte is above 127 the value is negative: p_bIsNegative is set
        /// and the magnitude is returned, e.g. 0xF0 with 4096-byte clusters gives 16 × 4096 =
        /// 65536. n = 0 gives 0.
        /// </summary>
        private UInt64 ConvertClusterNoToUlong(BinaryReader binReader, int dataClustersBytes, ref bool p_bIsNegative, int p_iClusterSz)
        {
            UInt64 ullRetVal = 0;
            p_bIsNegative = false;
            try
            {
                if (dataClustersBytes > 0)
                {
                    byte[] tmp1 = binReader.ReadBytes(dataClustersBytes);

                    if (tmp1[dataClustersBytes - 1] > 127)
                    {
                        p_bIsNegative = true;
                        byte[] ullTemp = null;
                        if (tmp1.Length > 8)
                            ullTemp = new byte[tmp1.Length];
                        else
                            ullTemp = new byte[8];
                        for (int i = 0; i < tmp1.Length; i++)
                            ullTemp[i] = tmp1[i];
                        ullRetVal = BitConverter.ToUInt64(ullTemp, 0);

                        ullRetVal = calNegDataRunOffset(tmp1, ullRetVal, p_iClusterSz);

                    }
                    else
                    {
                        byte[] ullTemp = null;
                        if (tmp1.Length < 8)
                            ullTemp = new byte[8];
                        else
                            ullTemp = new byte[tmp1.Length];
                        copyBytesReverse(ullTemp, tmp1);
                        ullRetVal = BitConverter.ToUInt64(ullTemp, 0);
                        ullRetVal *= (ulong)p_iClusterSz;
                    }
                }

            }
            catch (Exception exp)
            {
            }
            return ullRetVal;
        }

        /// <summary>
        /// Same negation and mask as the two-argument form, then scaled to bytes by the cluster
        /// size.
        /// </summary>
        private UInt64 calNegDataRunOffset(byte[] p_bOffset, UInt64 p_ulOffset, int p_iClsterSz)
        {
            try
            {
                byte[] result = new byte[8];
                p_ulOffset = (~p_ulOffset) + 1;

                for (int index = 0; index < p_bOffset.Length; index++)
                {
                    result[index] = 0xFF;
                }
                p_ulOffset = p_ulOffset & BitConverter.ToUInt64(result, 0);
                p_ulOffset *= (ulong)p_iClsterSz;
            }
            catch (Exception exp)
            {
            }
            return p_ulOffset;
        }

        /// <summary>
        /// Reads DATA ATTRIBUTES...
        /// </summary>
        /// <param name="p_objReader"></param>
        /// <param name="p_objFile"></param>
        private void ReadDataInfo(Int64 p_lngCurrentFileOffset, BinaryReader p_objReader, ref SysFile p_objFile)
        {
            // Fills the file's data layout from a data attribute whose 8-byte header has just been
            // read. Non-resident data becomes lists of image offsets and byte sizes taken from the
            // run list; resident data becomes one offset inside the record. Nothing happens when
            // either size is already non-zero, so the first data attribute seen for a file wins.
            byte ucVal = 0;
            int intAtrListLength = 0;
            UInt64 ullBytes = 0;
            UInt64 ullBytesLoc = 0;

            byte bDummy = 0;
            byte bSizeOfLength = 0;
            UInt64 ulStartCluster = 0;

            byte[] tmp1 = null;
            Int64 lngOffset = 0;
            Int64 lngRemainingSize = 0;
            Int64 lngTempOffset = 0;
            try
            {
                if (0 == p_objFile.SizeOnDisk && 0 == p_objFile.ActualSize)
                {
                    // Byte 8 of the attribute is the non-resident flag.
                    bDummy = p_objReader.ReadByte();
                    if (0x01 == bDummy)
                    {//Non-resident...

                        p_objFile.IsDataResident = false;

                        // After the flag (attribute + 9), skipping 23 bytes reaches the run list
                        // offset at attribute + 32. The seek of (that value - 57) from attribute +
                        // 33 lands at run list offset - 24, e.g. 0x40 gives 0x28. There, allocated
                        // size, real size and one skipped 8-byte field come just before the run
                        // list.
                        p_objReader.BaseStream.Seek(23, SeekOrigin.Current);
                        bSizeOfLength = p_objReader.ReadByte();
                        p_objReader.BaseStream.Seek((bSizeOfLength - 57), SeekOrigin.Current);
                        // SizeOnDisk is the allocated size and ActualSize the real size;
                        // lngRemainingSize counts down so the last run can be trimmed.
                        p_objFile.SizeOnDisk = p_objReader.ReadInt64();
                        p_objFile.ActualSize = p_objReader.ReadInt64();
                        lngRemainingSize = p_objFile.ActualSize;// file size
                        p_objReader.BaseStream.Seek(8, SeekOrigin.Current);

                        p_objFile.Offsets = new List<Int64>();
                        p_objFile.Sizes = new List<Int64>();

                        ucVal = p_objReader.ReadByte();

                        int allocClusterBytes = ucVal & 0x0F;
                        int dataClustersBytes = ucVal & 0xF0;
                        dataClustersBytes = dataClustersBytes >> 4;

                        ullBytesLoc = 0;
                        // Each run starts with a header byte whose low nibble is the size of the
                        // length field and whose high nibble is the size of the offset field, e.g.
                        // 0x31 means a 1-byte length and a 3-byte offset; a header with a zero low
                        // nibble ends the loop.
                        while (DecodeDataRunByte(ucVal, out allocClusterBytes, out dataClustersBytes))
                        {


                            // Length in clusters times BytesPerCluster gives the run's size in
                            // bytes, e.g. 0x10 clusters × 4096 = 65536.
                            ullBytes = ConvertToUlong(p_objReader, allocClusterBytes);
                            // The offset comes back scaled to bytes, with its raw bytes kept in
                            // tmp1 so the sign can be tested.
                            ullBytesLoc = ConvertToUlong(p_objReader, dataClustersBytes, ref tmp1);

                            // Run offsets are relative to the previous run's start cluster. A top
                            // byte above 127 means a backward step: the value is turned back into
                            // clusters, reduced to its magnitude and subtracted, e.g. 0xF0 moves
                            // 16 clusters back.
                            if (null != tmp1 && tmp1.Length > 0 &&
                                tmp1[tmp1.Length - 1] > 127)
                            {
                                ullBytesLoc /= (uint)BytesPerCluster;
                                ullBytesLoc = calNegDataRunOffset(tmp1, ullBytesLoc);
                                ulStartCluster -= ullBytesLoc;
                            }
                            else
                            {
                                // Forward step, e.g. a first run with offset bytes 00 10 starts at
                                // cluster 0x1000 = 4096.
                                ulStartCluster += (ullBytesLoc / (uint)BytesPerCluster);
                            }

                            // Apply Offset Logic
                            lngOffset = (Int64)ulStartCluster * BytesPerCluster + PartitionOffset;
                            if (null != eGetActualOffset)
                                lngTempOffset = eGetActualOffset(lngOffset);

                            if (lngTempOffset > 0)
                                p_objFile.Offsets.Add(lngTempOffset);
                            else
                                p_objFile.Offsets.Add(lngOffset);


                            // The last run is trimmed to the bytes left, e.g. ActualSize 10000
                            // with runs of 8192 and 4096 bytes gives sizes 8192 and 1808.
                            if (lngRemainingSize < (Int64)ullBytes)
                                p_objFile.Sizes.Add(lngRemainingSize);
                            else
                            {
                                p_objFile.Sizes.Add((Int64)ullBytes);
                                lngRemainingSize -= (Int64)ullBytes;
                            }

                            ucVal = p_objReader.ReadByte();
                            // A header above 127 is reduced by 127 and decoded. When the reduced
                            // value has a zero length nibble, its offset-field count of bytes is
                            // skipped and the next byte read; otherwise the header is left as read
                            // for the outer loop.
                            while (ucVal > 127)
                            {
                                byte ucVvarVal = (byte)(ucVal - 127);
                                int iCountVal = 0;
                                int jCountVal = 0;

                                bool bReturnValue = DecodeDataRunByte(ucVvarVal, out iCountVal, out jCountVal);

                                if (false == bReturnValue)
                                {

                                    p_objReader.BaseStream.Position += iCountVal + jCountVal;

                                    //Reading next byte
                                    ucVal = p_objReader.ReadByte();
                                }
                                else
                                    break; //a run with a length: the loop above reads it
                            }

                            // A zero header byte ends the run list.
                            if (0 == ucVal)
                            {
                                break;
                            }

                        }
                    }
                    else
                    {//Resident..
                        // Resident: after the flag (attribute + 9), a 7-byte skip reaches the
                        // value length at attribute + 0x10. That length becomes ActualSize and the
                        // single size, and SizeOnDisk is set to one cluster. The offset stored is
                        // the record's image offset plus attribute + 0x18, where the value is
                        // taken to start.
                        p_objFile.IsDataResident = true;


                        p_objReader.BaseStream.Seek(7, SeekOrigin.Current);
                        if (null == p_objFile.Sizes)
                            p_objFile.Sizes = new List<long>();
                        if (null == p_objFile.Offsets)
                            p_objFile.Offsets = new List<long>();
                        intAtrListLength = p_objReader.ReadInt32();
                        p_objFile.Sizes.Add(intAtrListLength);
                        p_objFile.ActualSize = intAtrListLength;
                        p_objFile.SizeOnDisk = BytesPerCluster;
                        p_objFile.Offsets.Add(p_lngCurrentFileOffset + p_objReader.BaseStream.Position + 4);
                    }





                }


            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }

        }

        /// <summary>
        /// Same layout as ReadFolderNameInfo, but the parent becomes a FolderID carrying this
        /// partition's id. It is set as FileID.ParentFolderID and appended to ParentFolderIDs
        /// unless that node number is already listed. Long and short name attributes in one folder
        /// give one parent entry, and a hard link in another folder gives a second.
        /// </summary>
        private void ReadFileNameInfo(BinaryReader p_objReader, ref SysFile p_objFile, ref FolderID p_objFolderID)
        {
            short iNameLength = 0;
            short iNameSpace = 0;
            Encoding objEncoding = null;
            byte[] btName = null;


            try
            {
                //Increment position by 0x10 to have access to Parent Directory
                p_objReader.BaseStream.Position += 0x10;
                if (null == p_objFile.ParentFolderIDs)
                    p_objFile.ParentFolderIDs = new List<FolderID>();
                // A new FolderID per name attribute, so the last one read stays in
                // FileID.ParentFolderID.
                p_objFolderID = new FolderID();
                p_objFolderID.FolderNodeNumber = p_objReader.ReadInt32();
                p_objFolderID.PartitionID = m_objAppVar.m_objPartition.PartitionID;
                p_objFile.FileID.ParentFolderID = p_objFolderID;
                if (!CheckParentFolderExists(ref p_objFile, p_objFolderID))
                    p_objFile.ParentFolderIDs.Add(p_objFolderID);
                //Increment position to access fileName...
                p_objReader.BaseStream.Position += 0x3C;
                iNameLength = p_objReader.ReadByte();
                iNameSpace = p_objReader.ReadByte();
                iNameLength *= 2;
                objEncoding = Encoding.Unicode;
                switch (iNameSpace)
                {
                    case 0:
                    case 1:
                    case 3:
                        btName = p_objReader.ReadBytes(iNameLength);
                        p_objFile.Name = objEncoding.GetString(btName).Replace("\0", " ");
                        p_objFile.Name = removeInvalidPathChars(p_objFile.Name);
                        break;
                    case 2:
                        btName = p_objReader.ReadBytes(iNameLength);
                        p_objFile.ShortName = objEncoding.GetString(btName).Replace("\0", " ");
                        p_objFile.ShortName = removeInvalidPathChars(p_objFile.ShortName);
                        break;
                }
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Same timestamp layout as ReadStandardFolderInfo, applied to a file.
        /// </summary>
        private static void ReadStandardFileInfo(BinaryReader p_objReader, ref SysFile p_objFile)
        {

            try
            {
                //Increment position to access Creation Date...
                p_objReader.BaseStream.Position += 0x10;
                p_objFile.Created = DateTime.FromFileTime(p_objReader.ReadInt64());
                p_objFile.Modified = DateTime.FromFileTime(p_objReader.ReadInt64());

                //Increment position by 0x8 to access accessed date...
                p_objReader.BaseStream.Position += 0x8;
                p_objFile.LastAccess = DateTime.FromFileTime(p_objReader.ReadInt64());
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Registers a parsed object. Folders named "." are skipped; other folders go into
        /// FolderIDToFolderObjMap, into their parent's child list, and get a child list of their
        /// own. Files and EDBFiles go through AddFileInCollection.
        /// </summary>
        private void AddObjectInCollection(Object p_objReadObject)
        {
            SysFolder objFolder = null;
            List<Object> lstObject = null;

            try
            {
                // A fresh list per call becomes the parent's list when the parent has none yet.
                lstObject = new List<Object>();
                if (null == FolderToSubObjectsMap)
                    FolderToSubObjectsMap = new Dictionary<Int64, List<Object>>();

                if (typeof(SysFolder) == p_objReadObject.GetType())
                {
                    objFolder = (SysFolder)p_objReadObject;

                    if (null != objFolder && !string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("."))
                        return;

                    if (null == FolderIDToFolderObjMap)
                        FolderIDToFolderObjMap = new Dictionary<Int32, SysFolder>();

                    // The first folder per record number is kept, which is why the root created by
                    // NormalScan stays at key 5 after the real record 5 is parsed.
                    if (null != objFolder.FolderID && !FolderIDToFolderObjMap.ContainsKey((int)objFolder.FolderID.FolderNodeNumber))
                        FolderIDToFolderObjMap[(int)objFolder.FolderID.FolderNodeNumber] = objFolder;
                    if (null == FolderToSubObjectsMap)
                        FolderToSubObjectsMap = new Dictionary<Int64, List<Object>>();
                    // A folder is appended to its parent's list each time it is registered; only
                    // the ID map guards against repeats.
                    if (!FolderToSubObjectsMap.ContainsKey(objFolder.ParentFolderID))
                    {
                        lstObject.Add(objFolder);
                        FolderToSubObjectsMap.Add(objFolder.ParentFolderID, lstObject);
                    }
                    else
                        FolderToSubObjectsMap[objFolder.ParentFolderID].Add(objFolder);

                    // An own, empty list lets GetFolderObjects return an empty array for an empty
                    // folder; a list already made by earlier children is kept.
                    if (!FolderToSubObjectsMap.ContainsKey(objFolder.FolderID.FolderNodeNumber))
                        FolderToSubObjectsMap.Add(objFolder.FolderID.FolderNodeNumber, new List<Object>());
                }
                else
                {
                    lstObject = AddFileInCollection(p_objReadObject, lstObject);
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            finally
            {
                objFolder = null;
                lstObject = null;
            }
        }

        /// <summary>
        /// Stores the file under its record number, keeping the first one, and appends it to the
        /// child list of every parent in ParentFolderIDs. A parent seen for the first time gets
        /// p_objList as its list, and the list returned is the last one appended to. The exact type
        /// tests mean only SysFile and EDBFile objects are stored.
        /// </summary>
        private List<Object> AddFileInCollection(Object p_objGenericFileObj, List<Object> p_objList)
        {
            EDBFile objEDBFile = null;
            SysFile objFileObj = null;

            if (null == p_objGenericFileObj || null == p_objList)
                return p_objList;

            if (null == FileIDToFileObjMap)
                FileIDToFileObjMap = new Dictionary<String, Object>();

            if (typeof(SysFile) == p_objGenericFileObj.GetType())
            {
                objFileObj = (SysFile)p_objGenericFileObj;

                if (!FileIDToFileObjMap.ContainsKey(objFileObj.FileID.FileNodeNumber.ToString()))
                    FileIDToFileObjMap.Add(objFileObj.FileID.FileNodeNumber.ToString(), objFileObj);

                if (null != objFileObj.ParentFolderIDs)
                {
                    for (int iCount = 0; iCount < objFileObj.ParentFolderIDs.Count; iCount++)
                    {
                        if (FolderToSubObjectsMap.ContainsKey(objFileObj.ParentFolderIDs[iCount].FolderNodeNumber))
                        {
                            p_objList = null;
                            p_objList = FolderToSubObjectsMap[objFileObj.ParentFolderIDs[iCount].FolderNodeNumber];
                            p_objList.Add(objFileObj);

                            FolderToSubObjectsMap[objFileObj.ParentFolderIDs[iCount].FolderNodeNumber] = p_objList;
                        }
                        else
                        {
                            p_objList.Add(objFileObj);
                            FolderToSubObjectsMap.Add(objFileObj.ParentFolderIDs[iCount].FolderNodeNumber, p_objList);
                        }
                    }
                }
            }
            else if (typeof(EDBFile) == p_objGenericFileObj.GetType())
            {
                objEDBFile = (EDBFile)p_objGenericFileObj;

                if (!FileIDToFileObjMap.ContainsKey(objEDBFile.FileID.FileNodeNumber.ToString()))
                    FileIDToFileObjMap.Add(objEDBFile.FileID.FileNodeNumber.ToString(), objEDBFile);

                if (null != objEDBFile.ParentFolderIDs)
                {
                    for (int iCount = 0; iCount < objEDBFile.ParentFolderIDs.Count; iCount++)
                    {
                        if (FolderToSubObjectsMap.ContainsKey(objEDBFile.ParentFolderIDs[iCount].FolderNodeNumber))
                        {
                            p_objList = null;
                            p_objList = FolderToSubObjectsMap[objEDBFile.ParentFolderIDs[iCount].FolderNodeNumber];
                            p_objList.Add(objEDBFile);

                            FolderToSubObjectsMap[objEDBFile.ParentFolderIDs[iCount].FolderNodeNumber] = p_objList;
                        }
                        else
                        {
                            p_objList.Add(objEDBFile);
                            FolderToSubObjectsMap.Add(objEDBFile.ParentFolderIDs[iCount].FolderNodeNumber, p_objList);
                        }
                    }
                }
            }
            return p_objList;
        }


        /// <summary>
        /// Builds display paths. A file gets one FilePath entry per parent, e.g. "a.pst" under
        /// folder 40 "Mail" becomes "Mail\a.pst" through GetParentName and then "P1\Mail\a.pst"
        /// through GetCorrectPath, with the root folder's name put in front. Key 5 is indexed
        /// directly, so the root must already be registered, as NormalScan does; otherwise the
        /// lookup throws and the path is left unfinished.
        /// </summary>
        private void SetPath(ref Object p_objGeneric)
        {
            SysFile objFile = null;

            SysFolder objFolder = null;
            string strPath = null;

            try
            {
                if (null != p_objGeneric)
                {
                    if (typeof(SysFile) == p_objGeneric.GetType())
                    {
                        objFile = (SysFile)p_objGeneric;

                        if (null == objFile.FilePath)
                            objFile.FilePath = new List<String>();
                        if (null != objFile.ParentFolderIDs && 0 < objFile.ParentFolderIDs.Count)
                        {
                            for (int iCount = 0; iCount < objFile.ParentFolderIDs.Count; iCount++)
                            {
                                strPath = objFile.Name;
                                GetParentName((int)objFile.ParentFolderIDs[iCount].FolderNodeNumber, ref strPath);
                                strPath = GetCorrectPath(strPath);

                                if (null != FolderIDToFolderObjMap)
                                {
                                    SysFolder objRootSysFolder = FolderIDToFolderObjMap[5];

                                    if (null != objRootSysFolder)
                                        strPath = "\\" + objRootSysFolder.Name + strPath;
                                }

                                objFile.FilePath.Add(strPath);
                            }
                        }
                    }
                    else if (typeof(SysFolder) == p_objGeneric.GetType())
                    {
                        objFolder = (SysFolder)p_objGeneric;

                        // A folder whose name attribute was not read is named "Dummy" plus its
                        // record number, e.g. "Dummy77".
                        if (null == objFolder.Name)
                        {
                            objFolder.Name = "Dummy" + objFolder.FolderID.FolderNodeNumber;
                        }


                        strPath = objFolder.Name;

                        GetParentName((int)objFolder.ParentFolderID, ref strPath);
                        strPath = GetCorrectPath(strPath);
                        if (null != FolderIDToFolderObjMap)
                        {
                            SysFolder objRootSysFolder = FolderIDToFolderObjMap[5];

                            if (null != objRootSysFolder)
                                strPath = objRootSysFolder.Name + strPath;

                        }

                        objFolder.FolderPath = strPath;
                    }
                }

            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Puts the partition name in front: ".\." becomes PartitionName + "\". A path starting
        /// with "." loses everything up to its first "\", e.g. ".\Mail\a.pst" becomes "Mail\a.pst".
        /// Then PartitionName + "\" is prefixed, e.g. "P1\Mail\a.pst"; null stays null.
        /// </summary>
        private string GetCorrectPath(string p_strPath)
        {
            if (null != p_strPath)
            {
                if (p_strPath.Equals(".\\."))
                    p_strPath = this.PartitionName + "\\";
                else
                {

                    if (p_strPath.StartsWith("."))
                        p_strPath = p_strPath.Remove(0, p_strPath.IndexOf("\\") + 1);

                    p_strPath = this.PartitionName + "\\" + p_strPath;
                }
            }
            return p_strPath;
        }

        /// <summary>
        /// Prepends the names of folder p_intParentID and its ancestors to p_strName by reading
        /// each folder's MFT record at MFTStartOffset + id × 1024. From 0x38 it looks for a file
        /// name attribute flagged as a directory in namespace 0, 1 or 3, prepends that name and
        /// recurses on its parent. For example, record 40 "Mail" under root 5 turns "a.pst" into
        /// "Mail\a.pst", and record 5 adds nothing because it is its own parent.
        /// </summary>
        private bool GetParentName(int p_intParentID, ref string p_strName)
        {
            UInt32 uliBroffset = 0;
            int intBytesRead = 0;
            byte[] btBuffer = null;
            bool blRetVal = false;

            MemoryStream memoryinput = null;
            BinaryReader binReader = null;
            int iAttribType = 0;
            int iAttribSize = 0;
            int iFlags = 0;
            short bytNameLen = 0;
            short bytNameType = 0;
            Encoding objEncoding = null;
            string strFileName = null;
          

            try
            {

                // e.g. id 40 gives 40960 + MFTStartOffset; PartitionOffset is added for the read
                // itself.
                if (0 != p_intParentID)
                    uliBroffset = (UInt32)(p_intParentID * 1024) + MFTStartOffset;
                else
                    uliBroffset = MFTStartOffset;

                intBytesRead = eGetBufferEvent(out btBuffer, uliBroffset + PartitionOffset, 1024);
                if (intBytesRead > 0)
                {
                    memoryinput = new MemoryStream(btBuffer);
                    binReader = new BinaryReader(memoryinput);
                    memoryinput.Position = 0x2C;
                    var ActualUniqueRecID = binReader.ReadInt32();

                    if (ActualUniqueRecID < 0)
                        return blRetVal;

                    // Skips 8 bytes to 0x38, where the first attribute is taken to start.
                    memoryinput.Position += 8;
                    while (true)
                    {
                        try
                        {
                            if (memoryinput.Position + 8 > memoryinput.Length)
                            {
                                break;
                            }

                            iAttribType = binReader.ReadInt32();

                            if (-1 == iAttribType)
                            {
                                break;
                            }


                            iAttribSize = binReader.ReadInt32();

                            // Other attributes are skipped by their length; a length outside 1 to
                            // the buffer size ends the lookup with false.
                            if (0x30 != iAttribType)
                            {
                                memoryinput.Position -= 8;
                                if (iAttribSize > 0 && iAttribSize < memoryinput.Length)
                                    memoryinput.Seek(iAttribSize, SeekOrigin.Current);
                                else
                                    return blRetVal;
                                continue;
                            }
                            // The value at attribute + 0x18 starts with the parent reference,
                            // whose low four bytes are compared.
                            memoryinput.Position += 16;

                            int ParentDir = binReader.ReadInt32();

                            // A folder that is its own parent, the root, ends the climb without
                            // adding its name.
                            if (ParentDir == p_intParentID)
                            {
                                break;
                            }


                            // Attribute + 0x50 holds the file-name flags.
                            memoryinput.Position += 52;
                            iFlags = binReader.ReadInt32();

                            if ((iFlags & (0x10000000)) == (0x10000000))
                            {
                                // Attribute + 0x58 holds the name length and + 0x59 the namespace.
                                memoryinput.Position += 4;
                                //0x01C = Length
                                bytNameLen = binReader.ReadByte();
                                //0x01D= Name space
                                bytNameType = binReader.ReadByte();

                                switch (bytNameType)
                                {
                                    case 0:
                                    case 1:
                                    case 3:
                                        {
                                            objEncoding = Encoding.Unicode;
                                            bytNameLen *= 2;
                                            strFileName = objEncoding.GetString(binReader.ReadBytes(bytNameLen));

                                            p_strName = strFileName + "\\" + p_strName;
                                            blRetVal = true;
                                            if (".".Equals(strFileName))
                                                return blRetVal;

                                            // Recurses upward unless the parent is this record
                                            // itself; a name of "." has already ended the climb.
                                            if (ParentDir != ActualUniqueRecID)
                                                GetParentName(ParentDir, ref p_strName);

                                            break;
                                        }
                                    default:
                                        // A namespace-2 name is skipped: from attribute + 0x5A,
                                        // which is 90, the seek of size - 90 reaches the next
                                        // attribute.
                                        memoryinput.Seek(iAttribSize - 90, SeekOrigin.Current);
                                        continue;
                                }
                                break;
                            }
                            // A name attribute without the directory flag is skipped: from
                            // attribute + 84, the seek of size - 84 reaches the next attribute.
                            memoryinput.Seek(iAttribSize - 84, SeekOrigin.Current);

                        }
                        catch (Exception exp)
                        {
                            // An exception inside the loop is logged, and the next header is read
                            // from wherever the stream stands.
                            LogFile.Error("In loop...");
                            LogFile.Error(exp.Message);
                            LogFile.Error(exp.StackTrace);
                        }
                    }
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }

            return blRetVal;
        }

        /// <summary>
        /// Splits a run header into field sizes: the low nibble gives the length bytes and the high
        /// nibble the offset bytes, e.g. 0x21 gives 1 and 2. Returns true only when the length size
        /// is non-zero, which is how the run walk finds the end at header 0x00.
        /// </summary>
        private bool DecodeDataRunByte(byte p_bytDataRunInfo, out int p_allocClusterBytes, out int p_dataClustersBytes)
        {
            bool blRetVal = false;
            p_allocClusterBytes = 0;
            p_dataClustersBytes = 0;
            try
            {
                p_allocClusterBytes = p_bytDataRunInfo & 0x0F;
                p_dataClustersBytes = p_bytDataRunInfo & 0xF0;
                p_dataClustersBytes = p_dataClustersBytes >> 4;

                if (p_allocClusterBytes > 0)
                    blRetVal = true;
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return blRetVal;
        }

        /// <summary>
        /// Reads n bytes as a little-endian unsigned number, zero-extended to 8 bytes, and scales
        /// it by BytesPerCluster, e.g. bytes 10 00 with 4096-byte clusters give 16 × 4096 = 65536;
        /// n = 0 gives 0.
        /// </summary>
        private UInt64 ConvertToUlong(BinaryReader binRead, int p_ibytesToRead)
        {
            UInt64 ullRetVal = 0;
            try
            {
                byte[] btZeroAdded = new byte[8];
                byte[] btTemp = binRead.ReadBytes(p_ibytesToRead);

                copyBytesReverse(btZeroAdded, btTemp);
                ullRetVal = BitConverter.ToUInt64(btZeroAdded, 0);
                ullRetVal *= (UInt32)BytesPerCluster;
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return ullRetVal;
        }

        /// <summary>
        /// Same as above, but the raw bytes are handed back so the caller can test the sign of a
        /// run offset.
        /// </summary>
        private UInt64 ConvertToUlong(BinaryReader binRead, int p_ibytesToRead, ref byte[] p_btOffsetBytes)
        {
            UInt64 ullRetVal = 0;
            try
            {
                byte[] btZeroAdded = new byte[8];
                byte[] btTemp = binRead.ReadBytes(p_ibytesToRead);

                copyBytesReverse(btZeroAdded, btTemp);
                ullRetVal = BitConverter.ToUInt64(btZeroAdded, 0);
                ullRetVal *= (UInt32)BytesPerCluster;
                p_btOffsetBytes = btTemp;
            }
            catch (Exception exp)
            {
                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
            return ullRetVal;
        }

        /// <summary>
        /// Walks from the last byte down but writes each byte to the same index, so order is kept:
        /// {0x00, 0x10} sets dest[0] = 0x00 and dest[1] = 0x10 and leaves the rest zero; bytes
        /// beyond dest's length are dropped.
        /// </summary>
        private void copyBytesReverse(byte[] dest, byte[] source)
        {
            try
            {
                if (null != source && source.Length > 0)
                {
                    for (int i = source.Length - 1; i >= 0; i--)
                    {
                        if (i < dest.Length)
                            dest[i] = source[i];
                    }
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Undoes the update sequence fixup in a 1024-byte record. The header's offset (at 4) and
        /// count (at 6) locate the array, whose entries after the first are written back over the
        /// last two bytes of each 512-byte sector. An out-of-range offset or count leaves the
        /// buffer unchanged, and the second sector is restored only when its saved pair is not 0,
        /// 0.
        /// </summary>
        private void UpdateSequenceBytes(ref byte[] p_btFile0Blk)
        {
            BinaryReader binReader = null;
            MemoryStream memoryInput = null;
            Int16 iOffset = 0;
            Int16 iSize = 0;
            byte btTmp1 = 0;
            byte btTmp2 = 0;

            if (null == p_btFile0Blk)
                return;
            if (0 == p_btFile0Blk.Length)
                return;

            try
            {

                memoryInput = new MemoryStream(p_btFile0Blk);
                binReader = new BinaryReader(memoryInput);
                memoryInput.Seek(4, SeekOrigin.Begin);
                iOffset = binReader.ReadInt16();
                iSize = binReader.ReadInt16();

                if (iOffset <= 0 || iOffset > p_btFile0Blk.Length || iSize <= 0 || iSize > p_btFile0Blk.Length)
                    return;

                iSize *= 2;
                // The array's first entry is the check value written at each sector end; skipping
                // it reaches the saved original bytes.
                memoryInput.Seek(iOffset + 2, SeekOrigin.Begin);
                btTmp1 = binReader.ReadByte();
                btTmp2 = binReader.ReadByte();
                p_btFile0Blk[510] = btTmp1;
                p_btFile0Blk[511] = btTmp2;
                btTmp1 = binReader.ReadByte();
                btTmp2 = binReader.ReadByte();
                if (0 != btTmp1 || 0 != btTmp2)
                {
                    p_btFile0Blk[1022] = btTmp1;
                    p_btFile0Blk[1023] = btTmp2;
                }
            }
            catch (Exception exp)
            {

                LogFile.Error(exp.Message);
                LogFile.Error(exp.StackTrace);
            }


        }

        /// <summary>
        /// True when a parent with the same node number is already listed; the partition part of
        /// the ID is not compared.
        /// </summary>
        private bool CheckParentFolderExists(ref SysFile p_objFile, FolderID p_objFolderID)
        {
            bool blRetVal = false;
            FolderID objFolderID = null;

            if (null == p_objFile || null == p_objFolderID ||
                 null == p_objFile.ParentFolderIDs || 0 == p_objFile.ParentFolderIDs.Count)
                return blRetVal;

            for (int iCount = 0; iCount < p_objFile.ParentFolderIDs.Count; iCount++)
            {
                objFolderID = p_objFile.ParentFolderIDs[iCount];

                if (objFolderID.FolderNodeNumber == p_objFolderID.FolderNodeNumber)
                {
                    blRetVal = true;
                    break;
                }


            }
            return blRetVal;
        }

        /// <summary>
        /// True only when the fully resolved path lies strictly below the base folder, compared
        /// without case. The separator added to the base stops "C:\tmp2\x" from passing for base
        /// "C:\tmp", and the base itself does not count. Any error while resolving counts as
        /// outside.
        /// </summary>
        private static bool IsInsideFolder(string p_strPath, string p_strBaseFolder)
        {
            try
            {
                string strBase = Path.GetFullPath((p_strBaseFolder ?? string.Empty) + Path.DirectorySeparatorChar);
                string strFull = Path.GetFullPath(p_strPath);
                return strFull.Length > strBase.Length && strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces every character returned by Path.GetInvalidPathChars with '_'; a null input
        /// makes Replace throw into the empty catch, and null is returned.
        /// </summary>
        internal string removeInvalidPathChars(string p_inputStr)
        {
            try
            {
                char[] chrArrInvalidChars = Path.GetInvalidPathChars();

                foreach (char chrVal in chrArrInvalidChars)
                {
                    p_inputStr = p_inputStr.Replace(chrVal, '_');
                }
            }
            catch (Exception e)
            {
            }
            return p_inputStr;
        }

        #endregion
    }
}

/*
 * Presents an EWF disk image as a storage reader. The constructor opens the image through a
 * segment provider, an image reader and a stream, then reads the first 512-byte block. It either
 * walks the partition table, building one file-system reader per partition that gets a reader, or
 * gives the whole image to a single file-system reader. Scan runs each reader's NormalScan in turn
 * and handles its folder and file callbacks, which give every item a path made of the image name,
 * a device label and the in-image path. Items whose parent folder hasn't been reported yet are
 * held back and released after that reader finishes; files that still have no parent are placed
 * under an Orphan folder. Read, GetFiles, Search and GetFolderFiles send each request to the
 * reader that owns the item's partition, and the image stream is reopened on demand after each
 * Scan closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUABEVIK.Libewfcs;
using QUABEVIK.Libewfcs.StreamService;

using TORTEZA.FileSystemReaderManager;
using TORTEZA.FileSystemReader;
using TORTEZA.FileSystemItems;
using System.IO;
using log4net;

using TORTEZA.Storage;

using TORTEZA.FileSystemItems;

namespace TORTEZA.E01Reader
{
    /// <summary>
    /// Two modes share the members below. In single-volume mode FileSystemReader is set. In
    /// partition-table mode FileSystemReader stays null and LstFileSystRedr holds one reader per
    /// partition, index-aligned with LstPartitions. The request methods test FileSystemReader
    /// first. Scan and the scan callbacks test the reader list and map first; in single-volume mode
    /// these also hold the one reader.
    /// </summary>
    public class E01Reader : TORTEZA.Storage.IStorageReader
    {
        /// <summary>
        /// Label of the partition whose root folder the folder callback saw last, such as
        /// "Device0". It is placed after the image name in every folder and file path built after
        /// that point, so the order in which roots arrive decides each item's prefix.
        /// </summary>
        private string m_strPartitionLevel;
        /// <summary>
        /// Holds the image path after the constructor has upper-cased its extension. Its file name
        /// alone becomes the first element of every path built during a scan.
        /// </summary>
        private string m_strFilePath;
        /// <summary>
        /// Opened by the constructor, and again by InitializeStream or the buffer callback whenever
        /// it is null. The finally block of Scan closes it and sets it to null.
        /// </summary>
        private EWFImageStream m_objImageStream;
        private EWFImageReader m_objImageReader;
        /// <summary>
        /// Set only in single-volume mode. When it is non-null, Read, GetFiles, Search,
        /// GetFolderFiles, SaveFile and GetPartitions send everything to it.
        /// </summary>
        private IFileSystemReader m_objFileSystemReader;
        /// <summary>
        /// One reader for each partition entry that got a reader, in the order the table was
        /// walked. Index i matches LstPartitions[i], and Search, GetFolderFiles and the progress
        /// scaling rely on that. In single-volume mode it holds the one reader.
        /// </summary>
        private List<IFileSystemReader> m_lstFileSystRedr;
        /// <summary>
        /// Raised and waiting folder state for each reader, keyed by that reader's ReaderID. The
        /// scan callbacks always pick the entry for LstFileSystRedr[m_i16ReadrIndex], so the index
        /// must point at the reader now scanning.
        /// </summary>
        private Dictionary<string, ReaderCollection> m_objReaderCollMap;

        /// <summary>
        /// Files that arrived before their parent folder was raised, keyed by file node number.
        /// ProcessWaitingFiles drains it, and Scan clears it after each reader. If a second file
        /// has a node number that is already present, Add throws; the file callback's catch logs
        /// it, and that file is neither raised nor held back.
        /// </summary>
        private Dictionary<long, SysFile> m_objWatingFileCollection;

        /// <summary>
        /// Byte offsets of extended boot records already followed. If a link points back to an
        /// earlier record, it is not read again, so the recursion in ReadMBR ends.
        /// </summary>
        private HashSet<long> m_setVisitedMbrOffsets;

        private EWFSegmentFileStreamProvider m_objSegmentProvider;

        /// <summary>
        /// Created only by the parameter constructor. An instance built with the parameterless
        /// constructor has no logger, so any path that logs would fail on it.
        /// </summary>
        private ILog LogFile;

        /// <summary>
        /// A fresh GUID for each instance. The constructor copies it into the reader parameters,
        /// and every partition id built here carries it.
        /// </summary>
        private string m_strReaderID;

        public string ReaderID
        {
            get { return m_strReaderID; }
            set { m_strReaderID = value; }
        }

        public string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }
        public EWFImageStream ImageStream
        {
            get { return m_objImageStream; }
            set { m_objImageStream = value; }
        }
        public EWFSegmentFileStreamProvider SegmentProvider
        {
            get { return m_objSegmentProvider; }
            set { m_objSegmentProvider = value; }
        }
        public EWFImageReader ImageReader
        {
            get { return m_objImageReader; }
            set { m_objImageReader = value; }
        }
        public IFileSystemReader FileSystemReader
        {
            get { return m_objFileSystemReader; }
            set { m_objFileSystemReader = value; }
        }
        public List<IFileSystemReader> LstFileSystRedr
        {
            get { return m_lstFileSystRedr; }
            set { m_lstFileSystRedr = value; }
        }
        /// <summary>
        /// The file that the parameterless Read overload reads. It must be set before that call,
        /// because that overload takes the FileID from it without a null check.
        /// </summary>
        public SysFile FileToPreview { get => m_objFileToPreview; set => m_objFileToPreview = value; }
        /// <summary>
        /// In partition-table mode, holds one entry for each reader in LstFileSystRedr, in the same
        /// order. In single-volume mode, holds one entry with a random id.
        /// </summary>
        public List<PartitionInfo> LstPartitions { get => m_lstPartitions; set => m_lstPartitions = value; }

        /// <summary>
        /// Builds an instance with no image opened, no logger and no lists. Only ReaderID gets a
        /// value, so the caller must assign FilePath and the other properties before use.
        /// </summary>
        public E01Reader()
        {
            orphanCount = 0;
            waitingCount = 0;
            FilePath = null;
            ImageReader = null;
            ImageStream = null;
            this.FileSystemReader = null;
            ReaderID = Guid.NewGuid().ToString();
        }

        public E01Reader(FileSystemReaderParams p_objFSReaderParams)
        {
            orphanCount = 0;
            waitingCount = 0;
            // Configure with no arguments loads log4net settings from the application
            // configuration file, and it runs again on every construction.
            LogFile = log4net.LogManager.GetLogger("E01 Reader");
            log4net.Config.XmlConfigurator.Configure();
            TORTEZA.FileSystemReaderManager.FileSystemReaderManager o = new TORTEZA.FileSystemReaderManager.FileSystemReaderManager();
            FilePath = p_objFSReaderParams.DriveFilePath;
            // The path must contain a '.': if it doesn't, LastIndexOf returns -1 and Substring
            // throws. Example: "C:\cases\disk.e01" gives ".e01", and UpdateExtension turns the
            // path into "C:\cases\disk.E01".
            String strExt = FilePath.Substring(FilePath.LastIndexOf("."));
            FilePath = UpdateExtension(FilePath, strExt);
            // Opening order is segment provider, then image reader over the path, then a stream
            // over that reader. InitializeStream and the buffer callback repeat the same order.
            SegmentProvider = new EWFSegmentFileStreamProvider();
            ImageReader = new EWFImageReader(SegmentProvider, FilePath);
            ImageStream = new EWFImageStream(ImageReader);

            ReaderID = Guid.NewGuid().ToString();
            // The params object carries this ReaderID to the file-system readers the manager
            // creates, tying them to this image reader.
            p_objFSReaderParams.ReaderID = ReaderID;
            // Read the Boot Sector Record
            p_objFSReaderParams.BootSectorBlock = GetBootSectorBlock(ImageStream);

            // Identify Filesystem
            String strBootSec = BitConverter.ToString(p_objFSReaderParams.BootSectorBlock).Replace("-", "");
            // The first block is turned into hex text with the dashes removed and searched for a
            // fixed byte pattern. If the pattern is found, the image is treated as having a
            // partition table and each entry is walked. Otherwise the whole image is one volume.
            if (strBootSec.Contains("4D697373696E67206F7065726174696E672073797374656D"))
            {
                ReadAllPartitions(p_objFSReaderParams, o);
            }
            else
            {
                // With no partition table, the one partition's id is a random non-negative number
                // from Random.Next, not a byte offset.
                Random objRand = new Random();

                m_objWatingFileCollection = new Dictionary<long, SysFile>();
                LstPartitions = new List<PartitionInfo>();
                // m_shrtDeviceCountr is 0 on a new instance, so the label is "Device0" and the
                // counter becomes 1 until it is reset at the end of the constructor.
                PartitionInfo objPart = new PartitionInfo { PartitionID = new PartitionId { ReaderId = ReaderID, PartitionIdOrOffset = Convert.ToInt64(objRand.Next()) }, PartitionLabel = "Device" + m_shrtDeviceCountr++ };
                LstPartitions.Add(objPart);
                p_objFSReaderParams.PartitionInfo = objPart;
                // The manager picks a reader from the boot block and partition info in the params.
                // If it returns null, the reader list and map stay empty and FileSystemReader
                // stays null.
                this.FileSystemReader = o.GetFileSystemReader(p_objFSReaderParams);

                m_objReaderCollMap = new Dictionary<string, ReaderCollection>();
                LstFileSystRedr = new List<IFileSystemReader>();
                // The single reader also goes into the reader list and the map. Because Scan and
                // the callbacks check those first, they handle this reader through its
                // ReaderCollection.
                if (null != this.FileSystemReader)
                {
                    ReaderCollection objReaderColl = new ReaderCollection();
                    m_objReaderCollMap.Add(this.FileSystemReader.ReaderID, objReaderColl);
                    LstFileSystRedr.Add(this.FileSystemReader);
                }
            }
            // Both branches end here. The scan bookkeeping lists are created, and the device
            // counter returns to 0 because the folder callback uses it again to index
            // LstPartitions from the first entry.
            m_lstRaisedIds = new List<long>();
            m_lstWaiting = new List<SysFolder>();
            m_lstWaitingIds = new List<long>();
            o = null;
            m_shrtDeviceCountr = 0;
            m_partitionCounter = 0;
        }

        /// <summary>
        /// Creates fresh partition, reader, map, waiting-file and visited-offset containers, then
        /// walks the table held in the boot block. The table sits at image offset 0, so the base
        /// offset passed in is 0.
        /// </summary>
        private void ReadAllPartitions(FileSystemReaderParams p_objFSReaderParams, TORTEZA.FileSystemReaderManager.FileSystemReaderManager p_objFSReaderManager)
        {
            LstPartitions = new List<PartitionInfo>();
            m_objReaderCollMap = new Dictionary<string, ReaderCollection>();
            m_objWatingFileCollection = new Dictionary<long, SysFile>();
            LstFileSystRedr = new List<IFileSystemReader>();
            m_setVisitedMbrOffsets = new HashSet<long>();
            long lngOffset = 0;

            //in case of MBR, create a loop and read boot sector records to check if its an extended one..
            ReadMBR(p_objFSReaderParams.BootSectorBlock, p_objFSReaderParams, p_objFSReaderManager, lngOffset);
        }

        /// <summary>
        /// Parses the four 16-byte entries of one partition table. p_lngOffset is the image byte
        /// offset of the block being parsed: 0 for the first block, or an extended record's offset
        /// when called recursively. Each extended entry is followed by reading its 512-byte record
        /// and recursing. Each other entry gets its 512-byte boot block read and passed to the
        /// reader manager. Partitions that get a reader are added to LstPartitions, LstFileSystRedr
        /// and m_objReaderCollMap together, keeping their indexes aligned.
        /// </summary>
        private void ReadMBR(byte[] p_btMBR, FileSystemReaderParams p_objFSReaderParams, TORTEZA.FileSystemReaderManager.FileSystemReaderManager p_objFSReaderManager, long p_lngOffset)
        {
            long lngPartationOffset = 0;
            long lngTotalSectors = 0;
            byte[] ptRecords = new byte[16 * 4];
            MemoryStream strm = null;
            BinaryReader bReader = null;
            byte bytFileSystemId = 0;
            byte[] btMbrBlk = null;

            strm = new MemoryStream(p_btMBR);
            // The four entries start at byte 446 of the block and take 64 bytes in all. They are
            // copied into their own buffer so that positions below count from the first entry.
            strm.Seek(446, SeekOrigin.Begin);
            strm.Read(ptRecords, 0, 16 * 4);
            strm.Flush();
            strm.Close();
            strm = new MemoryStream(ptRecords);
            bReader = new BinaryReader(strm);

            strm.Seek(16 - 12, SeekOrigin.Begin); //according to the MBR format..so that the reader gets
            //pointed at the File System's identifier..

            for (int i = 0; i < 4; i++)
            {
                PartitionInfo objParti = new PartitionInfo();
                PartitionId objPartId = new PartitionId();
                IFileSystemReader objPartitionReader = null;
                byte[] btArrPartitionBlk = new byte[512];

                /*read the File System's Identifier*/
                bytFileSystemId = bReader.ReadByte();
                // A zero type byte returns from this call, so any later entries in the same table
                // are not read. In a nested call, this ends only that extended record.
                if (bytFileSystemId == 0)
                    return; // time to end loop coz there is no more data
                // Skips the three bytes between the type byte and the 32-bit starting sector.
                strm.Seek(3, SeekOrigin.Current);

                // The starting sector is read as an unsigned 32-bit value and multiplied by 512,
                // which assumes 512-byte sectors everywhere.
                lngPartationOffset = bReader.ReadUInt32(); //bytes length
                lngPartationOffset = lngPartationOffset * 512; //sectors to bytes
                //A logical drive counts from its own extended record, a link to the next record from the extended partition's start
                bool blnExtended = (byte)FileSystemType.EXTENDED == bytFileSystemId || (byte)FileSystemType.WIN95_EXT == bytFileSystemId;
                // In the first table both kinds of entry count from 0. Inside an extended record,
                // a logical drive counts from that record and a link counts from the extended
                // partition's start. Example: an extended entry at sector 2048 gives 1,048,576. A
                // logical drive there at sector 63 gives 63*512 + 1,048,576 = 1,080,832. A link at
                // sector 204,800 gives 104,857,600 + 1,048,576 = 105,906,176.
                lngPartationOffset = lngPartationOffset + (blnExtended && 0 != p_lngOffset ? m_lngExtendedStart : p_lngOffset);
                // m_lngExtendedStart is set only by an extended entry in the first table, so every
                // later link is measured from that one value.
                if (blnExtended && 0 == p_lngOffset)
                    m_lngExtendedStart = lngPartationOffset;
                objPartId.PartitionIdOrOffset = lngPartationOffset;
                objPartId.ReaderId = ReaderID;
                objParti.PartitionID = objPartId;
                // The sector count is also multiplied by 512. Example: 204,800 sectors give a
                // TotalSpace of 104,857,600 bytes.
                lngTotalSectors = bReader.ReadUInt32(); // totals sectors
                objParti.Offset = lngPartationOffset;
                objParti.OffsetInSectors = lngPartationOffset / 512;
                objParti.TotalSpace = lngTotalSectors * 512;
                // After the type byte, three skipped bytes and two 32-bit reads, the position is
                // at the start of the next entry. Skipping four more lands on that entry's type
                // byte.
                strm.Seek(4, SeekOrigin.Current);

                LogFile.Debug("File System Id found : " + bytFileSystemId);
                // Only FAT32, FAT32X and exFAT set FileSystemType on the partition info. The other
                // cases only log, and the two extended types also follow their record.
                switch (bytFileSystemId)
                {
                    case (byte)FileSystemType.FAT12:
                        LogFile.Debug("File System detected : " + FileSystemType.FAT12.ToString());
                        break;
                    case (byte)FileSystemType.FAT16_1:
                        LogFile.Debug("File System detected : " + FileSystemType.FAT16_1.ToString());
                        break;
                    case (byte)FileSystemType.FAT32:
                        objParti.FileSystemType = FileSystemType.FAT32;
                        LogFile.Debug("File System detected : " + FileSystemType.FAT32.ToString());
                        break;
                    case (byte)FileSystemType.FAT32X:
                        objParti.FileSystemType = FileSystemType.FAT32X;
                        LogFile.Debug("File System detected : " + FileSystemType.FAT32X.ToString());
                        break;
                    case (byte)FileSystemType.EXTENDED:
                        // HashSet.Add returns false for an offset already followed, so a chain
                        // that loops back is not read a second time.
                        if (m_setVisitedMbrOffsets.Add(lngPartationOffset))
                        {
                            btMbrBlk = new byte[512];
                            ImageStream.Seek(lngPartationOffset, SeekOrigin.Begin);
                            ImageStream.Read(btMbrBlk, 0, 512);
                            // The recursion runs before the rest of this table is parsed. Logical
                            // drives inside the extended partition are therefore added in chain
                            // order, before any primary entry that follows the extended entry.
                            ReadMBR(btMbrBlk, p_objFSReaderParams, p_objFSReaderManager, lngPartationOffset);
                        }
                        LogFile.Debug("File System detected : " + FileSystemType.EXTENDED.ToString());
                        break;
                    case (byte)FileSystemType.WIN95_EXT:
                        if (m_setVisitedMbrOffsets.Add(lngPartationOffset))
                        {
                            btMbrBlk = new byte[512];
                            ImageStream.Seek(lngPartationOffset, SeekOrigin.Begin);
                            ImageStream.Read(btMbrBlk, 0, 512);
                            ReadMBR(btMbrBlk, p_objFSReaderParams, p_objFSReaderManager, lngPartationOffset);
                        }
                        LogFile.Debug("File System detected : " + FileSystemType.WIN95_EXT.ToString());
                        break;
                    case (byte)FileSystemType.NTFS:
                        LogFile.Debug("File System detected : " + FileSystemType.NTFS.ToString());
                        break;
                    case (byte)FileSystemType.Apple_DRV:
                        LogFile.Debug("File System detected : " + FileSystemType.Apple_DRV.ToString());
                        break;
                    case (byte)FileSystemType.EXFAT:
                        objParti.FileSystemType = FileSystemType.EXFAT;
                        LogFile.Debug("File System detected : " + FileSystemType.EXFAT.ToString());
                        break;
                    default:
                        LogFile.Debug("No File System detected..!!");
                        break;
                }
                // For every type other than the two extended ones, the partition's first 512 bytes
                // are read from the image and offered to the reader manager, including for types
                // the switch only logged.
                if (bytFileSystemId != (byte)FileSystemType.EXTENDED && bytFileSystemId != (byte)FileSystemType.WIN95_EXT)
                {
                    ImageStream.Seek(lngPartationOffset, SeekOrigin.Begin);
                    ImageStream.Read(btArrPartitionBlk, 0, 512);

                    p_objFSReaderParams.PartitionInfo = objParti;
                    // The same params object is reused and changed for each partition. The boot
                    // block is handed over as a copy, and PartitionInfo is replaced on each pass.
                    p_objFSReaderParams.BootSectorBlock = (byte[])btArrPartitionBlk.Clone();
                    objPartitionReader = p_objFSReaderManager.GetFileSystemReader(p_objFSReaderParams);

                    ReaderCollection objReaderColl = new ReaderCollection();
                    // A partition the manager gives no reader for is left out of LstPartitions,
                    // LstFileSystRedr and the map alike, so the three stay aligned.
                    if (null != objPartitionReader)
                    {
                        // Labels are numbered only over partitions that got a reader. Example: if
                        // the second entry gets no reader, the third entry is labelled "Device1".
                        objParti.PartitionLabel = "Device" + m_shrtDeviceCountr++;
                        LstPartitions.Add(objParti);
                        m_objReaderCollMap.Add(objPartitionReader.ReaderID, objReaderColl);
                        LstFileSystRedr.Add(objPartitionReader);
                    }
                }
            }
        }

        /// <summary>
        /// Reads p_intSize bytes at p_lngOffset of a file's content through the owning reader and
        /// returns the count that reader reports. It returns 0 with a null buffer when no reader
        /// exists.
        /// </summary>
        public int Read(FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            int intReadBytes = 0;
            p_btBuffer = null;
            if (null != this.FileSystemReader)
            {
                intReadBytes = this.FileSystemReader.Read(p_objFileID, out p_btBuffer, p_lngOffset, p_intSize);
            }
            else if (LstFileSystRedr != null && LstFileSystRedr.Count > 0)
            {
                // In partition-table mode, the reader is found by matching the partition id of the
                // file's parent folder against each reader's PartitionOffset.
                short shrtReaderIndex = getIndexOfFileSystemReader(p_objFileID);
                intReadBytes = LstFileSystRedr[shrtReaderIndex].Read(p_objFileID, out p_btBuffer, p_lngOffset, p_intSize);
            }
            return intReadBytes;
        }

        private SysFile m_objFileToPreview;
        private List<PartitionInfo> m_lstPartitions;

        /// <summary>
        /// Returns the index of the first reader whose PartitionOffset equals the partition id of
        /// the file's parent folder. With no match, or if reading the ids throws (logged), it
        /// returns 0, so the request goes to the first reader.
        /// </summary>
        short getIndexOfFileSystemReader(FileID p_objFileID)
        {
            short shrtIndex = 0;
            try
            {
                long lngParentFldrPart = p_objFileID.ParentFolderID.PartitionID.PartitionIdOrOffset;
                long lngReaderPart;
                for (int i = 0; i < LstFileSystRedr.Count; i++)
                {
                    lngReaderPart = LstFileSystRedr[i].PartitionOffset;
                    if (lngParentFldrPart == lngReaderPart)
                    {
                        shrtIndex = (short)i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return shrtIndex;
        }

        /// <summary>
        /// Same as the FileID overload, but reads FileToPreview, which must be set first.
        /// </summary>
        public int Read(out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            int intReadBytes = 0;
            p_btBuffer = null;
            if (this.FileSystemReader != null)
            {
                intReadBytes = this.FileSystemReader.Read(FileToPreview.FileID, out p_btBuffer, p_lngOffset, p_intSize);
            }
            else if (LstFileSystRedr != null && LstFileSystRedr.Count > 0)
            {
                short shrtReaderIndex = getIndexOfFileSystemReader(FileToPreview.FileID);
                intReadBytes = LstFileSystRedr[shrtReaderIndex].Read(FileToPreview.FileID, out p_btBuffer, p_lngOffset, p_intSize);
            }
            return intReadBytes;
        }

        /// <summary>
        /// Every id in the array is sent to the reader chosen by the first id, so in
        /// partition-table mode all ids must belong to one partition and the array must not be
        /// empty.
        /// </summary>
        public SysFile[] GetFiles(FileID[] p_objFileIDs)
        {
            SysFile[] objFile = null;
            if (null != this.FileSystemReader)
                objFile = this.FileSystemReader.ReadFileNodes(p_objFileIDs);
            else if (LstFileSystRedr != null && LstFileSystRedr.Count > 0)
            {
                short shrtReaderIndex = getIndexOfFileSystemReader(p_objFileIDs[0]);
                objFile = LstFileSystRedr[shrtReaderIndex].ReadFileNodes(p_objFileIDs);
            }
            return objFile;
        }

        /// <summary>
        /// Lists each folder in FoldersToSearch through its reader and raises eFileFound for the
        /// SysFile and EDBFile entries that pass the date and name filters. A failure for one entry
        /// or one folder is logged, and the loop moves on to the next.
        /// </summary>
        public void Search(SearchReaderParams p_objSearchReaderParams)
        {
            List<object> lstFolders = null;
            object[] objAll = null;
            DateTime dtFileDate = DateTime.MinValue;
            SysFile objSysFile = null;
            EDBFile objEDBFile = null;
            // The search runs only when the parameters and folder list are non-null and From holds
            // a real date, neither DateTime.MinValue nor MaxValue. This applies even when
            // FilterType is "none".
            if (null != p_objSearchReaderParams && null != p_objSearchReaderParams.FoldersToSearch && !p_objSearchReaderParams.From.Equals(DateTime.MinValue) && !p_objSearchReaderParams.From.Equals(DateTime.MaxValue))
            {
                try
                {
                    lstFolders = p_objSearchReaderParams.FoldersToSearch;
                    foreach (SysFolder objFolder in lstFolders)
                    {
                        try
                        {
                            if (null != FileSystemReader)
                                objAll = this.FileSystemReader.GetFolderObjects(objFolder.FolderID);
                            else if (LstFileSystRedr != null && LstFileSystRedr.Count > 0)
                            {
                                IFileSystemReader objReader = null;
                                int i = 0;
                                // The reader is found through LstPartitions because that list is
                                // index-aligned with LstFileSystRedr. If no partition matches,
                                // objReader stays null, GetFolderObjects throws, and the
                                // per-folder catch logs it.
                                foreach (PartitionInfo objPart in LstPartitions)
                                {
                                    if (objPart.PartitionID.PartitionIdOrOffset == objFolder.FolderID.PartitionID.PartitionIdOrOffset)
                                    {
                                        objReader = LstFileSystRedr[i];
                                        break;
                                    }
                                    i++;
                                }
                                objAll = objReader.GetFolderObjects(objFolder.FolderID);
                            }

                            if (null != objAll && objAll.Length > 0)
                            {
                                foreach (object objTemp in objAll)
                                {
                                    try
                                    {
                                        // The type test is exact, so a subclass of SysFile is not
                                        // handled by this branch.
                                        if (null != objTemp && objTemp.GetType() == typeof(SysFile))
                                        {
                                            objSysFile = (SysFile)objTemp;
                                            // FilterType is compared through its lower-cased name.
                                            // "created", "modified" and "lastaccess" pick the date
                                            // to test against the range; "none" skips the date
                                            // test.
                                            if (!p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("none"))
                                            {
                                                if (p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("created"))
                                                    dtFileDate = objSysFile.Created;
                                                else if (p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("modified"))
                                                    dtFileDate = objSysFile.Modified;
                                                else if (p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("lastaccess"))
                                                    dtFileDate = objSysFile.LastAccess;

                                                // Both ends of the range are inclusive. Example:
                                                // From 1 Jan and To 31 Jan both let through a file
                                                // modified at exactly 31 Jan 00:00.
                                                if (dtFileDate >= p_objSearchReaderParams.From && dtFileDate <= p_objSearchReaderParams.To)
                                                {
                                                    // The name test is case-insensitive. For example,
                                                    // the text "Rep" matches "Q3report.pst" because
                                                    // "q3report.pst" contains "rep". When the search
                                                    // text is empty, every file in the date range is
                                                    // raised.
                                                    if (!string.IsNullOrEmpty(objSysFile.Name) && !string.IsNullOrEmpty(p_objSearchReaderParams.TextToSearch) && objSysFile.Name.ToLower().Contains(p_objSearchReaderParams.TextToSearch.ToLower()))
                                                    {
                                                        if (null != eFileFound)
                                                            eFileFound(objSysFile);
                                                    }
                                                    else if (string.IsNullOrEmpty(p_objSearchReaderParams.TextToSearch))
                                                    {
                                                        if (null != eFileFound)
                                                            eFileFound(objSysFile);
                                                    }
                                                }
                                            }
                                            else if (!string.IsNullOrEmpty(objSysFile.Name) && !string.IsNullOrEmpty(p_objSearchReaderParams.TextToSearch) && objSysFile.Name.ToLower().Contains(p_objSearchReaderParams.TextToSearch.ToLower()))
                                            {
                                                // Without a date filter, a file is raised only for a
                                                // non-empty search text that its name contains. An
                                                // empty text raises nothing in this case.
                                                if (null != eFileFound)
                                                    eFileFound(objSysFile);
                                            }
                                        }
                                        else if (null != objTemp && objTemp.GetType() == typeof(EDBFile))
                                        {
                                            // EDBFile entries go through the same date and name
                                            // rules as SysFile entries, using the EDBFile's own
                                            // dates and name.
                                            objEDBFile = (EDBFile)objTemp;
                                            if (!p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("none"))
                                            {
                                                if (p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("created"))
                                                    dtFileDate = objEDBFile.Created;
                                                else if (p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("modified"))
                                                    dtFileDate = objEDBFile.Modified;
                                                else if (p_objSearchReaderParams.FilterType.ToString().ToLower().Equals("lastaccess"))
                                                    dtFileDate = objEDBFile.LastAccess;

                                                if (dtFileDate >= p_objSearchReaderParams.From && dtFileDate <= p_objSearchReaderParams.To)
                                                {
                                                    if (!string.IsNullOrEmpty(objEDBFile.Name) && !string.IsNullOrEmpty(p_objSearchReaderParams.TextToSearch) && objEDBFile.Name.ToLower().Contains(p_objSearchReaderParams.TextToSearch.ToLower()))
                                                    {
                                                        if (null != eFileFound)
                                                            eFileFound(objEDBFile);
                                                    }
                                                    else if (string.IsNullOrEmpty(p_objSearchReaderParams.TextToSearch))
                                                    {
                                                        if (null != eFileFound)
                                                            eFileFound(objEDBFile);
                                                    }
                                                }
                                            }
                                            else if (!string.IsNullOrEmpty(objEDBFile.Name) && !string.IsNullOrEmpty(p_objSearchReaderParams.TextToSearch) && objEDBFile.Name.ToLower().Contains(p_objSearchReaderParams.TextToSearch.ToLower()))
                                            {
                                                if (null != eFileFound)
                                                    eFileFound(objEDBFile);
                                            }
                                        }
                                    }
                                    catch (Exception Fileex)
                                    {
                                        LogFile.Error("Exception iterating File Collection..!!!");
                                        LogFile.Error(Fileex.Message);
                                        LogFile.Error(Fileex.StackTrace);
                                    }
                                }
                            }
                        }
                        catch (Exception Folderex)
                        {
                            LogFile.Error("Exception iterating Folder Collection..!!!");
                            LogFile.Error(Folderex.Message);
                            LogFile.Error(Folderex.StackTrace);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogFile.Error(ex.Message);
                    LogFile.Error(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Raises eFileFound for each SysFile and EDBFile in one folder, using the reader that owns
        /// the folder's partition. It returns true when the listing finished without an exception,
        /// and false after a logged exception.
        /// </summary>
        public bool GetFolderFiles(FolderID p_objFolderID)
        {
            object[] objAll = null;
            bool blnFinish = false;
            SysFile objFile = null;
            try
            {
                object objAllTemp;

                if (null != FileSystemReader)
                {
                    objAll = this.FileSystemReader.GetFolderObjects(p_objFolderID);
                    foreach (object temp in objAll)
                    {
                        objAllTemp = temp;
                        if (null != objAllTemp && (objAllTemp.GetType() == typeof(SysFile) || objAllTemp.GetType() == typeof(EDBFile)))
                        {
                            objFile = (SysFile)objAllTemp;
                            if (null != eFileFound)
                                eFileFound(objFile);
                        }
                    }
                }
                else if (LstFileSystRedr != null && LstFileSystRedr.Count > 0)
                {
                    IFileSystemReader objReader = null;
                    int i = 0;
                    foreach (PartitionInfo objPart in LstPartitions)
                    {
                        if (objPart.PartitionID.PartitionIdOrOffset == p_objFolderID.PartitionID.PartitionIdOrOffset)
                        {
                            objReader = LstFileSystRedr[i];
                            break;
                        }
                        i++;
                    }
                    // If no partition matches the folder's partition id, nothing is raised and the
                    // method still returns true.
                    if (null != objReader)
                    {
                        objAll = objReader.GetFolderObjects(p_objFolderID);
                        foreach (object temp in objAll)
                        {
                            objAllTemp = temp;
                            if (null != objAllTemp && (objAllTemp.GetType() == typeof(SysFile) || objAllTemp.GetType() == typeof(EDBFile)))
                            {
                                objFile = (SysFile)objAllTemp;
                                if (null != eFileFound)
                                    eFileFound(objFile);
                            }
                        }
                    }
                }
                blnFinish = true;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return blnFinish;
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public List<SysFolder> GetSubFolders(FolderID p_objFolderID)
        {
            List<SysFolder> lstSysFolder = null;
            return lstSysFolder;
        }

        /// <summary>
        /// Scans every reader in turn and reports folders, files, partitions and progress through
        /// this class's events. It returns true if at least one reader's NormalScan succeeded.
        /// Whatever happens, the finally block drops the bookkeeping lists and closes the image
        /// stream and reader, so a later Scan starts by recreating them.
        /// </summary>
        public bool Scan(FSReaderScanParams p_objScanParams)
        {
            bool blnScaned = false;
            try
            {
                // These parameters stay in place after the scan. The file callback reads ScanMode
                // from them, and SaveFile reads TmpStoragePath from them.
                m_objScanParam = p_objScanParams;
                m_shrtDeviceCountr = 0;
                if (null == m_lstRaisedIds) //a scan before this one let them go
                {
                    m_lstRaisedIds = new List<long>();
                    m_lstWaiting = new List<SysFolder>();
                    m_lstWaitingIds = new List<long>();
                }

                if (string.IsNullOrEmpty(p_objScanParams.TmpStoragePath))
                {
                    // With no temp path given, a "Tmp" folder beside the executing assembly is
                    // used and created if it is missing. Example: an assembly in "C:\app" gives
                    // "C:\app\Tmp".
                    string strTmpOutputPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                    strTmpOutputPath += Path.DirectorySeparatorChar + "Tmp";
                    if (!Directory.Exists(strTmpOutputPath))
                        Directory.CreateDirectory(strTmpOutputPath);
                    m_objScanParam.TmpStoragePath = strTmpOutputPath;
                }
                // A temp path supplied by the caller is also created if it doesn't exist yet.
                if (!Directory.Exists(m_objScanParam.TmpStoragePath))
                    Directory.CreateDirectory(m_objScanParam.TmpStoragePath);

                // Reopens the image if an earlier Scan's finally block closed it. The buffer
                // callback reads through this stream.
                InitializeStream();
                // The callbacks use this index to pick the current reader's collection, so it must
                // match the reader whose NormalScan is running.
                m_i16ReadrIndex = 0;
                // The reader list is tested before FileSystemReader, so a single-volume image
                // whose reader is in the list is also scanned here.
                if (LstFileSystRedr != null && LstFileSystRedr.Count > 0)
                {
                    foreach (IFileSystemReader objReader in LstFileSystRedr)
                    {
                        //Unregister first, so that a scan after another raises each item once
                        objReader.eGetBufferEvent -= new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                        objReader.eFileFoundEvent -= new DelFileFound(FileSystemReader_eFileFoundEvent);
                        objReader.eFolderFoundEvent -= new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                        objReader.eUpdatePercent -= new UpdatePercent(FileSystemReader_eUpdatePercent);
                        objReader.eGetBufferEvent += new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                        objReader.eFileFoundEvent += new DelFileFound(FileSystemReader_eFileFoundEvent);
                        objReader.eFolderFoundEvent += new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                        objReader.eUpdatePercent += new UpdatePercent(FileSystemReader_eUpdatePercent);

                        // After NormalScan returns true, waiting folders are released first and
                        // waiting files second, so the files find their parents in the raised ids.
                        if(objReader.NormalScan(p_objScanParams))
                        {
                            // If no root folder was seen during this scan, the counter is 0 and
                            // the argument is -1. The overload then returns at once, and no
                            // waiting folder is released.
                            ProcessWaitingFldrs(m_shrtDeviceCountr-1);

                            ProcessWaitingFiles();
                            blnScaned = true;
                        }
                        // The index advances only after the waiting items of this reader are
                        // processed, because both of those methods look up the collection through
                        // it.
                        ++m_i16ReadrIndex;
                        // The per-reader state held at instance level is reset before the next
                        // reader runs. The ReaderCollection entries in the map are kept.
                        m_objWatingFileCollection.Clear();
                        m_tmpRootFolderId = 0;
                        m_lstRaisedIds.Clear();
                        m_lstWaiting.Clear();
                        m_lstWaitingIds.Clear();

                        // The running orphan total is written at Error level, so it appears under
                        // a logger set to report errors only.
                        LogFile.Error("Orphan cnt : " + orphanCount);
                    }
                }
                else if (null != this.FileSystemReader)
                {
                    this.FileSystemReader.eGetBufferEvent -= new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                    this.FileSystemReader.eFileFoundEvent -= new DelFileFound(FileSystemReader_eFileFoundEvent);
                    this.FileSystemReader.eFolderFoundEvent -= new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                    this.FileSystemReader.eUpdatePercent -= new UpdatePercent(FileSystemReader_eUpdatePercent);
                    this.FileSystemReader.eGetBufferEvent += new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                    this.FileSystemReader.eFileFoundEvent += new DelFileFound(FileSystemReader_eFileFoundEvent);
                    this.FileSystemReader.eFolderFoundEvent += new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                    this.FileSystemReader.eUpdatePercent += new UpdatePercent(FileSystemReader_eUpdatePercent);
                    if (this.FileSystemReader.NormalScan(p_objScanParams))
                    {
                        // This path uses the instance-level raised and waiting lists instead of a
                        // ReaderCollection.
                        ProcessWaitingFldrs();
                        ProcessWaitingFiles();
                        blnScaned = true;
                    }
                }
                // The totals are not reset by Scan, so these counts add up across scans of the
                // same instance.
                LogFile.Error("File cnt : " + m_lngTotalFile);
                LogFile.Error("Folder cnt : " + m_lngTotalFldr);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Setting the lists to null makes the next Scan recreate them.
                if (null != m_lstRaisedIds)
                {
                    m_lstRaisedIds.Clear();
                    m_lstRaisedIds = null;
                }
                if (null != m_lstWaiting)
                {
                    m_lstWaiting.Clear();
                    m_lstWaiting = null;
                }
                if (null != m_lstWaitingIds)
                {
                    m_lstWaitingIds.Clear();
                    m_lstWaitingIds = null;
                }
                // The stream and image reader are closed, but the segment provider is left alone.
                // InitializeStream or the buffer callback creates a new provider when the stream
                // is next needed.
                if (null != m_objImageStream)
                {
                    m_objImageStream.Close();
                    m_objImageStream = null;
                }
                if (null != m_objImageReader)
                {
                    m_objImageReader.Close();
                    m_objImageReader = null;
                }
            }
            return blnScaned;
        }

        /// <summary>
        /// Raises ePartitionFound once for each entry in LstPartitions, in list order. An exception
        /// thrown by a handler is logged and stops the remaining calls.
        /// </summary>
        private void FileSystemReader_ePartitionFoundEvent()
        {
            try
            {
                if (LstPartitions != null && LstPartitions.Count > 0)
                {
                    for (int i = 0; i < LstPartitions.Count; i++)
                    {
                        if (null != ePartitionFound)
                            ePartitionFound(LstPartitions[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// In single-volume handling: the node numbers of folders already raised, the folders held
        /// back because their parent wasn't raised yet, and the node numbers of those held-back
        /// folders.
        /// </summary>
        private List<long> m_lstRaisedIds;
        private List<SysFolder> m_lstWaiting;
        private List<long> m_lstWaitingIds;

        /// <summary>
        /// Releases the held-back folders from the instance-level lists in passes. Each pass raises
        /// the folders whose parent is raised, and reattaches those whose parent is neither raised
        /// nor waiting. It then removes them and repeats while any remain. Example: held back B
        /// (parent 20) then A (node 20, parent raised). Pass one counts B as waiting on a waiting
        /// parent and raises A. Pass two raises B.
        /// </summary>
        private bool ProcessWaitingFldrs()
        {
            bool blnFinished = false;
            int intWaitingIdExistingCount = 0;
            if (null == m_lstWaiting || m_lstWaiting.Count == 0)
                return true;
            List<SysFolder> lstUsedInThisIte = new List<SysFolder>(); ;
            try
            {
                foreach (SysFolder objTempFolder in m_lstWaiting)
                {
                    SysFolder objFolder = objTempFolder;
                    // A folder raised earlier in the same pass already has its node number in the
                    // raised list, so its children later in the list are released in that same
                    // pass.
                    if (m_lstRaisedIds.Contains(objFolder.ParentFolderID))
                    {
                        m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                        lstUsedInThisIte.Add(objFolder);
                        ++m_lngTotalFldr;

                        if (null != eFolderFound)
                            eFolderFound(objFolder);
                    }
                    else if (!m_lstWaitingIds.Contains(objFolder.ParentFolderID))
                    {
                        // The parent is neither raised nor waiting, so the folder is reattached
                        // under m_tmpRootFolderId, the node of the last root folder seen, and
                        // raised.
                        objFolder.ParentFolderID = m_tmpRootFolderId;
                        m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                        lstUsedInThisIte.Add(objFolder);
                        ++m_lngTotalFldr;

                        if (null != eFolderFound)
                            eFolderFound(objFolder);
                    }
                    else
                    {
                        // The parent is itself waiting, so this folder is left for a later pass.
                        ++intWaitingIdExistingCount;
                    }
                }
                // When the folders counted as waiting on a waiting parent equal the number of
                // waiting ids, every held-back folder is raised as it stands. Example: two folders
                // that are each other's parent are both counted, 2 equals 2, and both are raised
                // with their parents unchanged.
                if (intWaitingIdExistingCount == m_lstWaitingIds.Count)
                {
                    foreach (SysFolder objTempFolder in m_lstWaiting)
                    {
                        SysFolder objFolder = objTempFolder;
                        m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                        lstUsedInThisIte.Add(objFolder);
                        ++m_lngTotalFldr;

                        if (null != eFolderFound)
                            eFolderFound(objFolder);
                    }
                }

                // Folders raised in this pass are removed from both waiting lists before the next
                // pass. A folder raised twice in one pass is listed twice here, and the second
                // Remove finds nothing.
                foreach (SysFolder objTempFolder in lstUsedInThisIte)
                {
                    SysFolder objFolder = objTempFolder;
                        m_lstWaiting.Remove(objFolder);
                    if (m_lstWaitingIds.Contains(objFolder.FolderID.FolderNodeNumber))
                        m_lstWaitingIds.Remove(objFolder.FolderID.FolderNodeNumber);
                }
                lstUsedInThisIte.Clear();
                lstUsedInThisIte = null;

                // The method recurses while folders remain, so each pass must release at least one
                // folder for the recursion to end.
                if (m_lstWaiting.Count > 0)
                    ProcessWaitingFldrs();
                else
                    blnFinished = true;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return blnFinished;
        }

        /// <summary>
        /// The same pass-by-pass release as the parameterless overload, but over the
        /// ReaderCollection of the current reader. That collection is chosen by m_i16ReadrIndex;
        /// p_intIndex is used only for the range check and is passed on unchanged when the method
        /// recurses.
        /// </summary>
        private bool ProcessWaitingFldrs(int p_intIndex)
        {
            bool blnFinished = false;
            int intWaitingIdExistingCount = 0;
            // An index of -1 means no root folder was seen, and the method returns true without
            // releasing anything.
            if (p_intIndex < 0 || p_intIndex > LstFileSystRedr.Count)
                return true;
            List<SysFolder> lstUsedInThisIte = new List<SysFolder>(); ;
            ReaderCollection objReaderColl = null;
            try
            {
                objReaderColl = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];
                foreach (SysFolder objTempFolder in objReaderColl.m_lstWaiting)
                {
                    SysFolder objFolder = objTempFolder;
                    
                    // While the device counter is 0, the folder is made the root of the first
                    // partition: it is renamed "Device0", its parent and partition are set from
                    // LstPartitions[0], and the counter moves to 1.
                    if(m_shrtDeviceCountr==0)
                    {
                        objFolder.Name = "Device" + m_shrtDeviceCountr.ToString();
                        objFolder.FolderType = SysFolderType.Root;
                        objFolder.ParentFolderID = LstPartitions[m_shrtDeviceCountr].PartitionID.PartitionIdOrOffset;
                        objFolder.FolderID.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                        m_shrtDeviceCountr++;
                    }
                    

                    if (objReaderColl.m_lstRaisedIds.Contains(objFolder.ParentFolderID))
                    {
                        objReaderColl.m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                        lstUsedInThisIte.Add(objFolder);
                        ++m_lngTotalFldr;

                        if (null != eFolderFound)
                            eFolderFound(objFolder);
                    }
                    else if (!objReaderColl.m_lstWaitingIds.Contains(objFolder.ParentFolderID))
                    {
                        objFolder.ParentFolderID = m_tmpRootFolderId;
                        objReaderColl.m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                        lstUsedInThisIte.Add(objFolder);
                        ++m_lngTotalFldr;

                        if (null != eFolderFound)
                            eFolderFound(objFolder);
                    }
                    else
                    {
                        ++intWaitingIdExistingCount;
                    }
                }
                // The same rule as the parameterless overload: if every counted folder waits on a
                // waiting parent and the count equals the waiting ids, all held-back folders are
                // raised as they stand.
                if (intWaitingIdExistingCount == objReaderColl.m_lstWaitingIds.Count)
                {
                    foreach (SysFolder objTempFolder in objReaderColl.m_lstWaiting)
                    {
                        SysFolder objFolder = objTempFolder;
                        objReaderColl.m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                        lstUsedInThisIte.Add(objFolder);
                        ++m_lngTotalFldr;

                        if (null != eFolderFound)
                            eFolderFound(objFolder);
                    }
                }

                foreach (SysFolder objTempFolder in lstUsedInThisIte)
                {
                    SysFolder objFolder = objTempFolder;
                    objReaderColl.m_lstWaiting.Remove(objFolder);
                    if (objReaderColl.m_lstWaitingIds.Contains(objFolder.FolderID.FolderNodeNumber))
                        objReaderColl.m_lstWaitingIds.Remove(objFolder.FolderID.FolderNodeNumber);
                }
                lstUsedInThisIte.Clear();
                lstUsedInThisIte = null;

                if (objReaderColl.m_lstWaiting.Count > 0)
                    ProcessWaitingFldrs(p_intIndex);
                else
                    blnFinished = true;
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return blnFinished;
        }

        /// <summary>
        /// Handles the files held back during the current reader's scan. A file whose parent folder
        /// is now in the reader's raised ids is raised with the folder path it got on arrival.
        /// Every other file is moved under an "Orphan" folder with a rebuilt path and then raised.
        /// Both kinds are counted in m_lngTotalFile. The collection itself is cleared by Scan
        /// afterwards.
        /// </summary>
        private void ProcessWaitingFiles()
        {
            ReaderCollection objReaderColl = null;
            try
            {
                objReaderColl = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];
                foreach (KeyValuePair<long, SysFile> objWaiting in m_objWatingFileCollection)
                {
                    long lngParent = objWaiting.Value.FileID.ParentFolderID.FolderNodeNumber;
                    // waitingCount counts every held-back file handled here; orphanCount counts
                    // those that had no raised parent.
                    ++waitingCount;
                    if (objReaderColl.m_lstRaisedIds.Contains(lngParent))
                    {
                        if (null != eFileFound)
                            eFileFound(objWaiting.Value);
                        ++m_lngTotalFile;
                    }
                    else
                    {
                        ++orphanCount;
                        SysFile objOrphanFile = objWaiting.Value;
                        // Both parent references of an orphan are set to the same fixed node
                        // number, so all orphans share one parent.
                        objOrphanFile.ParentFolderIDs[0].FolderNodeNumber = 12345;
                        objOrphanFile.FileID.ParentFolderID.FolderNodeNumber = 12345;
                        
                        string temppath = objOrphanFile.FilePath[0];
                        // The path is split on '\', and "\Orphan" is inserted after its first
                        // component. Example: "\Docs\a\b.txt" splits into "", "Docs", "a", "b.txt"
                        // and becomes "\Docs\Orphan\a\b.txt".
                        string[] arrPath = temppath.Split('\\');
                        string newPath = null;
                        for (int i = 1; i < arrPath.Length; i++)
                        {
                            if (i == 1)
                                newPath = newPath + "\\" + arrPath[i] + "\\Orphan";
                            else
                                newPath = newPath + "\\" + arrPath[i];
                        }
                        
                        objOrphanFile.FilePath[0] = newPath;

                        temppath = objOrphanFile.FilePath[0];
                        // The folder path is the image file name, the current partition label and
                        // the new path, with the last segment removed. Example: "disk.E01" and
                        // "Device0" give "\disk.E01\Device0\Docs\Orphan\a\b.txt", and dropping
                        // "\b.txt" leaves "\disk.E01\Device0\Docs\Orphan\a".
                        temppath = "\\" + Path.GetFileName(FilePath) + "\\" + m_strPartitionLevel + temppath;
                        temppath = temppath.Remove(temppath.LastIndexOf("\\"), temppath.Length - temppath.LastIndexOf("\\"));
                        objOrphanFile.FolderPath = temppath;


                        if (null != eFileFound)
                            eFileFound(objOrphanFile);
                        ++m_lngTotalFile;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Turns one reader's percentage into an overall figure using integer division. Example:
        /// with 3 partitions and the second reader (index 1) at 50%, (100 + 50) / 3 = 50. With no
        /// partitions, the reader's value is passed through unchanged.
        /// </summary>
        private void FileSystemReader_eUpdatePercent(int Percent)
        {
            if (LstPartitions != null && LstPartitions.Count > 0)
                Percent = (m_i16ReadrIndex * 100 + Percent) / LstPartitions.Count;
            if (null != eUpdatePercent)
                eUpdatePercent(Percent);
        }

        /// <summary>
        /// Handles each folder a reader reports. A root folder ("." or "Root-Folder") opens a new
        /// device: it raises ePartitionFound, updates the label and root node, and advances the
        /// device counter. Folders whose parent is known are given a full path and raised once
        /// each. All other folders get their path now and are held back until ProcessWaitingFldrs
        /// runs.
        /// </summary>
        private void FileSystemReader_eFolderFoundEvent(SysFolder objFolder)
        {
            // Every reported folder is first marked Normal. Only the ProcessWaitingFldrs overload
            // that takes an index may later change the type to Root.
            objFolder.FolderType = SysFolderType.Normal;
            try
            {
                if (null != m_objReaderCollMap && m_objReaderCollMap.Count > 0)
                {
                    ReaderCollection objReaderColl = null;
                    objReaderColl = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];

                    // A folder is raised now if its name is ".", if its parent is already raised,
                    // or if it is named "Root-Folder" and its parent equals the id of the
                    // partition at the current device counter. Otherwise it waits.
                    if (!((string.IsNullOrEmpty(objFolder.Name) || !objFolder.Name.Equals(".")) && (!objReaderColl.m_lstRaisedIds.Contains(objFolder.ParentFolderID) && !(objFolder.Name.Equals("Root-Folder") && objFolder.ParentFolderID == LstPartitions[m_shrtDeviceCountr].PartitionID.PartitionIdOrOffset))))
                    {
                        // A root folder starts the next device. Its label becomes the path prefix,
                        // its partition id is taken from LstPartitions at the current counter, and
                        // its node becomes the reattach target for parentless folders. The counter
                        // is then incremented.
                        if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("."))
                        {
                            // Creating Dummy partition for 1 partition NTFS Logical drve
                            PartitionInfo objParti = new PartitionInfo { PartitionLabel = "Device" + m_shrtDeviceCountr };
                            m_strPartitionLevel = objParti.PartitionLabel;
                            objParti.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                            if (null != ePartitionFound)
                                ePartitionFound(objParti);
                            m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                            m_shrtDeviceCountr++;
                        }
                        else if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("Root-Folder"))
                        {
                            // Creating Dummy partition for 1 partition NTFS Logical drve
                            PartitionInfo objParti = new PartitionInfo { PartitionLabel = "Device" + m_shrtDeviceCountr };
                            m_strPartitionLevel = objParti.PartitionLabel;
                            objParti.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                            if (null != ePartitionFound)
                                ePartitionFound(objParti);
                            m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                            m_shrtDeviceCountr++;
                        }
                        // A node number already raised is skipped, so the same folder is reported
                        // to listeners only once per reader.
                        if (!objReaderColl.m_lstRaisedIds.Contains(objFolder.FolderID.FolderNodeNumber))
                        {
                            objReaderColl.m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                            // counter - 1 is the partition opened by the last root folder, so each
                            // folder takes the partition of the most recent root seen.
                            objFolder.FolderID.PartitionID = LstPartitions[m_shrtDeviceCountr - 1].PartitionID;
                            ++m_lngTotalFldr;

                            string strDumpName = "\\" + Path.GetFileName(FilePath);

                            // The bare root path is renamed by device number so that roots of
                            // different partitions differ. Example: with the counter at 1,
                            // "\Root-Folder" becomes "Root-Folder0".
                            if (objFolder.FolderPath.Equals("\\Root-Folder"))
                            {
                                objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                            }
                            // The path becomes the image name, then the label, then the in-image
                            // path. Example: "\Root-Folder\Users" with "Device0" on "disk.E01"
                            // gives "\disk.E01\Device0\Root-Folder\Users".
                            objFolder.FolderPath = m_strPartitionLevel + "\\" + objFolder.FolderPath.TrimStart('\\');
                            objFolder.FolderPath = strDumpName + "\\" + objFolder.FolderPath;
                            if (null != eFolderFound)
                                eFolderFound(objFolder);
                        }
                    }
                    else
                    {
                        string strDumpName = "\\" + Path.GetFileName(FilePath);

                        if (objFolder.FolderPath.Equals("\\Root-Folder"))
                        {
                            objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                            objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                        }
                        objFolder.FolderPath = m_strPartitionLevel + "\\" + objFolder.FolderPath.TrimStart('\\');
                        objFolder.FolderPath = strDumpName + "\\" + objFolder.FolderPath;
                        // A held-back folder's path is built now with the current label. It keeps
                        // that prefix even if another root arrives before it is released.
                        objReaderColl.m_lstWaiting.Add(objFolder);
                        objReaderColl.m_lstWaitingIds.Add(objFolder.FolderID.FolderNodeNumber);
                    }
                }
                else if (null != this.FileSystemReader)
                {
                    // The same rules as above, applied to the instance-level lists when there is
                    // no reader collection map.
                    if (!((string.IsNullOrEmpty(objFolder.Name) || !objFolder.Name.Equals(".")) && (!m_lstRaisedIds.Contains(objFolder.ParentFolderID) && !(objFolder.Name.Equals("Root-Folder") && objFolder.ParentFolderID == LstPartitions[m_shrtDeviceCountr].PartitionID.PartitionIdOrOffset))))
                    {
                        if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("."))
                        {
                            // Creating Dummy partition for 1 partition NTFS Logical drve
                            PartitionInfo objParti = new PartitionInfo { PartitionLabel = "Device" + m_shrtDeviceCountr };
                            m_strPartitionLevel = objParti.PartitionLabel;
                            objParti.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                            if (null != ePartitionFound)
                                ePartitionFound(objParti);
                            m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                            m_shrtDeviceCountr++;
                        }
                        else if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("Root-Folder"))
                        {
                            // Creating Dummy partition for 1 partition NTFS Logical drve
                            PartitionInfo objParti = new PartitionInfo { PartitionLabel = "Device" + m_shrtDeviceCountr };
                            m_strPartitionLevel = objParti.PartitionLabel;
                            objParti.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                            if (null != ePartitionFound)
                                ePartitionFound(objParti);
                            m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                            m_shrtDeviceCountr++;
                        }
                        if (!m_lstRaisedIds.Contains(objFolder.FolderID.FolderNodeNumber))
                        {
                            m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                            objFolder.FolderID.PartitionID = LstPartitions[m_shrtDeviceCountr - 1].PartitionID;
                            ++m_lngTotalFldr;

                            string strDumpName = "\\" + Path.GetFileName(FilePath);

                            if (objFolder.FolderPath.Equals("\\Root-Folder"))
                            {
                                objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                            }
                            objFolder.FolderPath = m_strPartitionLevel + "\\" + objFolder.FolderPath.TrimStart('\\');
                            objFolder.FolderPath = strDumpName + "\\" + objFolder.FolderPath;
                            LogFile.Debug("Raising : " + objFolder.FolderPath);
                            if (null != eFolderFound)
                                eFolderFound(objFolder);
                        }
                    }
                    else
                    {
                        // In this path, a held-back folder is always assigned the first partition.
                        objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;

                        string strDumpName = "\\" + Path.GetFileName(FilePath);

                        if (objFolder.FolderPath.Equals("\\Root-Folder"))
                        {
                            objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                            objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                        }
                        objFolder.FolderPath = m_strPartitionLevel + "\\" + objFolder.FolderPath.TrimStart('\\');
                        objFolder.FolderPath = strDumpName + "\\" + objFolder.FolderPath;
                        m_lstWaiting.Add(objFolder);
                        m_lstWaitingIds.Add(objFolder.FolderID.FolderNodeNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles each file a reader reports. In dump mode the content is saved first, and the
        /// saved path is recorded on the file. The file's folder path is then built. If the file's
        /// first parent folder is already raised, the file is raised and counted; otherwise it is
        /// held back in m_objWatingFileCollection until ProcessWaitingFiles runs.
        /// </summary>
        private void FileSystemReader_eFileFoundEvent(SysFile objFile)
        {
            ReaderCollection objReaderColl = null;
            string strFilePath = string.Empty;
            string strDumpName = string.Empty;
            try
            {
                if (null != m_objReaderCollMap && m_objReaderCollMap.Count > 0)
                {
                    objReaderColl = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];
                    // Only the first entry of ParentFolderIDs decides whether the parent is known.
                    if (objReaderColl.m_lstRaisedIds.Contains(objFile.ParentFolderIDs[0].FolderNodeNumber))
                    {
                        // Saving happens before eFileFound is raised, so listeners already see
                        // SavedFilePath.
                        if (m_objScanParam.ScanMode == SCAN_MODE.DUMP)
                        {
                            SaveFileParam objParam = new SaveFileParam();
                            objParam.m_objFile = objFile;
                            objParam.m_strSavedFilePath = string.Empty;
                            SaveFile(objParam);
                            objFile.SavedFilePath = objParam.m_strSavedFilePath;
                        }
                        strFilePath = objFile.FilePath[0];
                        strDumpName = "\\" + Path.GetFileName(FilePath);
                        // The image name, the partition label and the file path are joined, and
                        // then the last segment (the file name) is cut off. Example: "\Docs\b.txt"
                        // on "disk.E01" in "Device0" gives "\disk.E01\Device0\Docs".
                        strFilePath = strDumpName + "\\" + m_strPartitionLevel + strFilePath;
                        strFilePath = strFilePath.Remove(strFilePath.LastIndexOf("\\"), strFilePath.Length - strFilePath.LastIndexOf("\\"));
                        objFile.FolderPath = strFilePath;
                        
                        if (null != eFileFound)
                            eFileFound(objFile);
                        ++m_lngTotalFile;
                    }
                    else
                    {
                        if (m_objScanParam.ScanMode == SCAN_MODE.DUMP)
                        {
                            SaveFileParam objParam = new SaveFileParam();
                            objParam.m_objFile = objFile;
                            objParam.m_strSavedFilePath = string.Empty;
                            SaveFile(objParam);
                            objFile.SavedFilePath = objParam.m_strSavedFilePath;
                        }
                        //A waiting file gets its folder path in every scan mode
                        strFilePath = objFile.FilePath[0];
                        strDumpName = "\\" + Path.GetFileName(FilePath);
                        strFilePath = strDumpName + "\\" + m_strPartitionLevel + strFilePath;
                        strFilePath = strFilePath.Remove(strFilePath.LastIndexOf("\\"), strFilePath.Length - strFilePath.LastIndexOf("\\"));
                        objFile.FolderPath = strFilePath;
                        // The file is held back under its own node number; ProcessWaitingFiles
                        // decides later whether it becomes an orphan.
                        m_objWatingFileCollection.Add(objFile.FileID.FileNodeNumber, objFile);
                    }
                }
                else if (null != this.FileSystemReader)
                {
                    if (m_lstRaisedIds.Contains(objFile.ParentFolderIDs[0].FolderNodeNumber))
                    {
                        if (m_objScanParam.ScanMode == SCAN_MODE.DUMP)
                        {
                            SaveFileParam objParam = new SaveFileParam();
                            objParam.m_objFile = objFile;
                            objParam.m_strSavedFilePath = string.Empty;
                            SaveFile(objParam);
                            objFile.SavedFilePath = objParam.m_strSavedFilePath;
                        }
                        strFilePath = objFile.FilePath[0];
                        strDumpName = "\\" + Path.GetFileName(FilePath);
                        strFilePath = strDumpName + "\\" + m_strPartitionLevel + strFilePath;
                        strFilePath = strFilePath.Remove(strFilePath.LastIndexOf("\\"), strFilePath.Length - strFilePath.LastIndexOf("\\"));
                        objFile.FolderPath = strFilePath;

                        if (null != eFileFound)
                            eFileFound(objFile);
                        ++m_lngTotalFile;
                    }
                    else
                    {
                        if (m_objScanParam.ScanMode == SCAN_MODE.DUMP)
                        {
                            SaveFileParam objParam = new SaveFileParam();
                            objParam.m_objFile = objFile;
                            objParam.m_strSavedFilePath = string.Empty;
                            SaveFile(objParam);
                            objFile.SavedFilePath = objParam.m_strSavedFilePath;
                        }
                        //A waiting file gets its folder path in every scan mode
                        strFilePath = objFile.FilePath[0];
                        strDumpName = "\\" + Path.GetFileName(FilePath);
                        strFilePath = strDumpName + "\\" + m_strPartitionLevel + strFilePath;
                        strFilePath = strFilePath.Remove(strFilePath.LastIndexOf("\\"), strFilePath.Length - strFilePath.LastIndexOf("\\"));
                        objFile.FolderPath = strFilePath;
                        m_objWatingFileCollection.Add(objFile.FileID.FileNodeNumber, objFile);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Saves one file's content to the scan's temp folder through the active reader. That is
        /// FileSystemReader when set, otherwise the reader at m_i16ReadrIndex. The reader fills in
        /// m_strSavedFilePath. m_objScanParam must already be set, so this works only during or
        /// after a Scan.
        /// </summary>
        internal void SaveFile(object p_objParam)
        {
            SaveFileParam objSaveFileParam = (SaveFileParam)p_objParam;

            // Casting null to SaveFileParam gives null without throwing, so this check still
            // catches a null argument.
            if (null == p_objParam)
                return;
            try
            {
                // Failures while saving are logged and not passed on, so the caller then reads
                // whatever saved path the parameter object holds.
                objSaveFileParam.m_strTmpStoragePath = m_objScanParam.TmpStoragePath;
                if (null != this.FileSystemReader)
                    this.FileSystemReader.SaveFile(objSaveFileParam);
                else
                    LstFileSystRedr[m_i16ReadrIndex].SaveFile(objSaveFileParam);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            finally
            {

            }
        }

        /// <summary>
        /// In single-volume mode, asks the reader to decode the image's first block and returns
        /// that one partition with its id and label replaced by the ones given at construction. In
        /// partition-table mode, returns a copy of LstPartitions. Otherwise it returns null.
        /// </summary>
        public PartitionInfo[] GetPartitions()
        {
            PartitionInfo[] lstPartition = null;

            if (null != this.FileSystemReader)
            {
                PartitionInfo objPartition = null;
                byte[] bootSecSector = null;
                long lngPartation=0, lngPartationOffset = 0;
                InitializeStream();
                // The stream position is saved before seeking to 0 and restored afterwards, so a
                // read in progress elsewhere resumes where it was.
                lngPartationOffset = ImageStream.Position;
                ImageStream.Seek(0, SeekOrigin.Begin);
                bootSecSector = GetBootSectorBlock(ImageStream);
                // The partition offset passed in is 0, because a single-volume image starts at its
                // first byte.
                objPartition = this.FileSystemReader.GetPartitionInfo(bootSecSector, lngPartation);
                objPartition.PartitionID = LstPartitions[0].PartitionID;
                objPartition.PartitionLabel = LstPartitions[0].PartitionLabel;
                lstPartition = new PartitionInfo[1];
                lstPartition[0] = objPartition;
                ImageStream.Position = lngPartationOffset;
            }
            else if (LstPartitions != null && LstPartitions.Count > 0)
                lstPartition = LstPartitions.ToArray();

            return lstPartition;
        }

        /// <summary>
        /// Supplies image bytes to a file-system reader. It allocates lngSize bytes, reopens the
        /// image if Scan closed it, and reads from lngOffset. An offset at or past the end of the
        /// image returns -1. A logged exception returns 0, or whatever count was reached before it.
        /// </summary>
        private int FileSystemReader_eGetBufferEvent(out byte[] btBuffer, long lngOffset, long lngSize)
        {
            int intReadBytes = 0;
            btBuffer = null;
            try
            {
                btBuffer = new byte[lngSize];
                if (null == ImageStream)
                {
                    SegmentProvider = new EWFSegmentFileStreamProvider();
                    ImageReader = new EWFImageReader(SegmentProvider, FilePath);
                    ImageStream = new EWFImageStream(ImageReader);
                }
                // The check covers only the starting offset. A read that starts inside the image
                // but runs past its end returns whatever count the stream reports.
                if (lngOffset < ImageStream.Length)
                {
                    ImageStream.Seek(lngOffset, SeekOrigin.Begin);
                    intReadBytes = ImageStream.Read(btBuffer, 0, (int)lngSize);
                }
                else
                    intReadBytes = -1;
            }
            catch (IOException ioex)
            {
                LogFile.Error("Exception in accessing file..!!!");
                LogFile.Error(ioex.Message);
                LogFile.Error(ioex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return intReadBytes;
        }

        /// <summary>
        /// In single-volume mode, raises eFileFound for each non-null file the reader lists at the
        /// root. In partition-table mode, it does nothing.
        /// </summary>
        public void GetRootDirectoryFiles()
        {
            List<SysFile> lstSysFile = null;
            if (null != this.FileSystemReader)
            {
                lstSysFile = this.FileSystemReader.GetRootDirectoryFiles();
                if (null != lstSysFile && null != eFileFound)
                {
                    foreach (SysFile file in lstSysFile)
                    {
                        if (null != file)
                            eFileFound(file);
                    }
                }
            }
        }

        /// <summary>
        /// Reads 512 bytes from the stream's current position, so the caller must position the
        /// stream first. Returns null for a null stream. After a logged exception, it returns the
        /// buffer as far as it was filled.
        /// </summary>
        private byte[] GetBootSectorBlock(EWFImageStream p_objStream)
        {
            byte[] btBootBlock = null;

            try
            {
                if (null != p_objStream)
                {
                    btBootBlock = new byte[512];
                    p_objStream.Read(btBootBlock, 0, 512);
                }
            }
            catch (NotSupportedException NSex)
            {
                LogFile.Error(NSex.Message);
                LogFile.Error(NSex.StackTrace);
            }
            catch (Exception ex)
            {
                LogFile.Error(ex.Message);
                LogFile.Error(ex.StackTrace);
            }
            return btBootBlock;
        }

        /// <summary>
        /// Replaces everything after the last '.' with the given extension in upper case. Example:
        /// "disk.e01" with ".e01" gives "disk.E01". A null, empty or dot-less name is returned
        /// unchanged.
        /// </summary>
        internal static string UpdateExtension(string p_strFileName, string p_strExt)
        {
            string strFileName = null;
            if (!string.IsNullOrEmpty(p_strFileName) && p_strFileName.Contains("."))
            {
                strFileName = p_strFileName.Substring(0, p_strFileName.LastIndexOf("."));
                strFileName += p_strExt.ToUpper();
                p_strFileName = strFileName;
            }
            return p_strFileName;
        }

        /// <summary>
        /// Closes the stream first, then the image reader under it, then the segment provider,
        /// setting each to null so that InitializeStream builds all three again.
        /// </summary>
        private void CloseStream()
        {
            if (null != ImageStream)
            {
                ImageStream.Close();
                ImageStream = null;
            }
            if (null != ImageReader)
            {
                ImageReader.Close();
                ImageReader = null;
            }
            if (null != SegmentProvider)
            {
                SegmentProvider.Close();
                SegmentProvider = null;
            }
        }

        /// <summary>
        /// Builds provider, reader and stream only when the stream is null. A remaining reader or
        /// provider is replaced, not reused.
        /// </summary>
        private void InitializeStream()
        {
            if (null == ImageStream)
            {
                SegmentProvider = new EWFSegmentFileStreamProvider();
                ImageReader = new EWFImageReader(SegmentProvider, FilePath);
                ImageStream = new EWFImageStream(ImageReader);
            }
        }

        /// <summary>
        /// Set by Scan and kept afterwards. The file callback and SaveFile read it, so neither
        /// works before the first Scan.
        /// </summary>
        private FSReaderScanParams m_objScanParam;
        /// <summary>
        /// Node number of the last root folder seen. Folders whose parent is neither raised nor
        /// waiting are reattached to it. Scan resets it to 0 after each reader.
        /// </summary>
        private long m_tmpRootFolderId;
        private int m_intTmpFldrNo;
        private long m_lngExtendedStart; //where the extended partition of the MBR starts
        /// <summary>
        /// Index of the reader now scanning. It selects that reader's collection in the callbacks
        /// and scales its progress.
        /// </summary>
        private short m_i16ReadrIndex;
        /// <summary>
        /// During a scan, counts the root folders seen. It indexes LstPartitions for the next root
        /// and names devices "Device" plus its value.
        /// </summary>
        private short m_shrtDeviceCountr;
        private short m_partitionCounter;
        /// <summary>
        /// File and folder totals, logged at the end of Scan and never reset by it.
        /// </summary>
        private long m_lngTotalFile;
        private long m_lngTotalFldr;
        int orphanCount = 0;
        int waitingCount = 0;
// Events
public event TORTEZA.Storage.FileFound eFileFound;
/// <summary>
/// eFolderFound receives folders whose FolderPath already starts with the image name and device
/// label; eFileFound receives files whose FolderPath is built the same way.
/// </summary>
public event TORTEZA.Storage.FolderFound eFolderFound;
public event TORTEZA.Storage.UpdateProgress eUpdatePercent;
/// <summary>
/// Raised by the folder callback each time a root folder starts a new device, with a partition info
/// that carries only the label and id.
/// </summary>
public event TORTEZA.Storage.PartitionFound ePartitionFound;
/// <summary>
/// The body is empty.
/// </summary>
public void GetAllFiles()
{
}

/// <summary>
/// Writes nothing and always returns false.
/// </summary>
public bool Serialize(string p_filePath)
{
return false;
}

/// <summary>
/// Forwards the stop request to the single reader, or else to every reader in the list, including
/// readers whose scan has already finished.
/// </summary>
public void StopScan()
{
if(null != this.FileSystemReader)
this.FileSystemReader.StopScan();
else if (null != LstFileSystRedr)
foreach (IFileSystemReader objFSReader in LstFileSystRedr)
objFSReader.StopScan();
}

    }
}

using System;
using System.Collections.Generic;
using System.Text;
using TORTEZA.Storage;
using System.IO;
using TORTEZA.FileSystemItems;
using System.Threading;
using TORTEZA.FileSystemReaderManager;

using SevenZip;
using log4net;
using System.Reflection;
using System.Globalization;
using TORTEZA.MailExaminerCommon;
using System.Xml;
namespace DMGReader
{
    /// <summary>
    /// Holds the state for one image; IDToObjMap and IDToSubObjsMap stay filled after Scan returns,
    /// so the lookup methods can answer from them later.
    /// </summary>
    public class DMGReader : IStorageReader
    {
        //DMG file path
        private string m_strFilePath;
        /// <summary>
        /// Set by ExtractFrmDmg to the first extracted top-level file whose path ends in hfs or
        /// hfsx, ignoring case; when set, ExtrctFrmArch opens it instead of the image.
        /// </summary>
        private string m_strHFSFilePath;
        internal string HFSFilePath
        {
            get { return m_strHFSFilePath; }
            set { m_strHFSFilePath = value; }
        }

        public string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }
        private SysFile m_objFileToPreview;

        public SysFile FileToPreview
        {
            get { return m_objFileToPreview; }
            set { m_objFileToPreview = value; }
        }
        //File steam of DMG file path
        private FileStream m_objStream;
        /// <summary>
        /// Opened by the FileSystemReaderParams constructor together with m_objReader and closed
        /// with it in Scan's finally block; Scan, Read and SaveFile open their own streams on
        /// FilePath and do not depend on this one.
        /// </summary>
        internal FileStream FileStream
        {
            get { return m_objStream; }
            set { m_objStream = value; }
        }
        //to log exceptions
        private ILog m_objLogFile;
        /// <summary>
        /// A GUID string unless the caller supplies one; in OLK mode Scan appends it to the
        /// temporary path, so readers with different IDs write into different folders.
        /// </summary>
        private string m_strReaderID;
        public string ReaderID
        {
            get { return m_strReaderID; }
            set { m_strReaderID = value; }
        }
        private BinaryReader m_objReader;
        /// <summary>
        /// Maps an archive path prefixed with Root-Folder and the device counter, such as
        /// Root-Folder0\Users\a, to that entry's archive index, which is also the node number it is
        /// given. RaiseFileFound and RaiseFolderFound look parents up here, and Scan empties it
        /// when it finishes.
        /// </summary>
        private Dictionary<string, long> m_objPathToIndexMap;
        internal Dictionary<string, long> PathToIndexMap
        {
            get { return m_objPathToIndexMap; }
            set { m_objPathToIndexMap = value; }
        }
        //Hash table to hold the sub items of each folder, key will be folder ID
        private Dictionary<long, List<object>> m_objIDToSubObjsMap;
        internal Dictionary<long, List<object>> IDToSubObjsMap
        {
            get { return m_objIDToSubObjsMap; }
            set { m_objIDToSubObjsMap = value; }
        }
        //Hash table to hold all files and folders, key will be ID and vlaue will be item itself
        private Dictionary<long, object> m_objIDToObjMap;
        /// <summary>
        /// Values are SysFolder or SysFile objects under the same key space, so each reader of the
        /// map casts by context; GetParentName expects every id on an ancestor chain to map to a
        /// SysFolder.
        /// </summary>
        internal Dictionary<long, object> IDToObjMap
        {
            get { return m_objIDToObjMap; }
            set { m_objIDToObjMap = value; }
        }
        private Queue<string> m_objExtrctFile;
        internal Queue<string> ExtrctFile
        {
            get { return m_objExtrctFile; }
            set { m_objExtrctFile = value; }
        }
        //folders whose parent not added yet
        private Queue<long> m_objPendingFolders;
        /// <summary>
        /// Created lazily by ReadFolder the first time a folder has to wait, so it stays null for
        /// images where none does; ProcPendingObjects drains it.
        /// </summary>
        internal Queue<long> PendingFolders
        {
            get { return m_objPendingFolders; }
            set { m_objPendingFolders = value; }
        }
        //files whose parent not added yet
        private Queue<SysFile> m_objPendingFiles;
        internal Queue<SysFile> PendingFiles
        {
            get { return m_objPendingFiles; }
            set { m_objPendingFiles = value; }
        }
        //list of folders added to Treeview
        private List<int> m_lstRaisedIds;
        internal List<TORTEZA.FileSystemItems.ReaderDetails> m_lstReaderDetails;
        private List<SysFolder> m_lstWaiting;
        //List to hold items which are to be added as their parent is not added yet
        private List<int> m_lstWaitingIds;
        /// <summary>
        /// Filled with one partition by the FileSystemReaderParams constructor; both reading paths
        /// take the PartitionID stamped on every folder and file from index 0, or from index
        /// m_shrtDeviceCountr, which is 0 during a scan.
        /// </summary>
        private List<PartitionInfo> m_lstPartitions;
        public List<PartitionInfo> LstPartitions
        {
            get { return m_lstPartitions; }
            set { m_lstPartitions = value; }
        }
        public List<TORTEZA.FileSystemItems.ReaderDetails> ReaderDetails
        {
            get { return m_lstReaderDetails; }
            set { m_lstReaderDetails = value; }
        }

        /// <summary>
        /// Appended to the Device and Root-Folder labels and used as a key prefix in
        /// PathToIndexMap. The constructor's post-increment is undone at the constructor's end,
        /// Scan sets it to 0 again, and nothing else here changes it, so during a scan the labels
        /// read Device0 and Root-Folder0.
        /// </summary>
        private short m_shrtDeviceCountr = 0;
        private int m_intTmpFldrNo;

        /// <summary>
        /// Counts how often the top folder has been handled: node 2 on the raw path, or a folder
        /// whose parent resolves to 0 on the extraction path. While it is 0, the next such folder
        /// raises the partition event and the synthetic Root-Folder node; after that neither is
        /// raised again by this reader.
        /// </summary>
        private int intCntPartition = 0;
        /// <summary>
        /// Partition label placed as the second segment of every display path, right after the
        /// image file name.
        /// </summary>
        private string m_strPartitionLevel;

        private FSReaderScanParams m_objScanParams;

        private long m_lngTotalFiles;

        /// <summary>
        /// Archive entry count set by ExtractFiles; RaiseFileFound divides ScannedFiles by it to
        /// get a progress percentage.
        /// </summary>
        internal long TotalFiles
        {
            get { return m_lngTotalFiles; }
            set { m_lngTotalFiles = value; }
        }

        private long m_lngScannedFiles;

        internal long ScannedFiles
        {
            get { return m_lngScannedFiles; }
            set { m_lngScannedFiles = value; }
        }

        /// <summary>
        /// Set by StopScan and read by the scanning loops and GetFolderFiles. Most loops that see
        /// it reset it to false as they leave. ReadRecord(BinaryReader, int) returns without
        /// resetting it, so the enclosing ProcessBlks loop sees it next and ends the walk.
        /// </summary>
        private bool m_StopScan = false;
        /// <summary>
        /// True only after Scan has taken the raw path. GetFiles then answers straight from
        /// IDToObjMap, and SaveFile reads bytes through Read instead of copying an extracted file.
        /// </summary>
        private bool m_blRawRead = false;

        internal bool RawRead
        {
            get { return m_blRawRead; }
            set { m_blRawRead = value; }
        }


        /// <summary>
        /// Set by Scan from the scan parameters; extraction output, OlKIdentity copies, the
        /// Previews folder and recovered files all live under it.
        /// </summary>
        private string m_strTmpStorage;

        internal string TmpStorage
        {
            get { return m_strTmpStorage; }
            set { m_strTmpStorage = value; }
        }
        /// <summary>
        /// Base names, without extension, of files recognised as numbered .E pieces. SaveFile saves
        /// later files with one of these base names under their own name in the temporary folder
        /// instead of a GUID.
        /// </summary>
        public List<string> m_objListFilename = null;

        /// <summary>
        /// Copied from ScanFilter.OLK in Scan. When true, the temporary path gets the ReaderID
        /// appended, extraction writes straight into TmpStorage rather than its OlKIdentity
        /// subfolder, and ExtractFiles extracts only names whose extension is in the list read by
        /// readSupportedExtentionXML.
        /// </summary>
        internal bool m_IsOLKFlag = false;
        //variable to hold all supported extenion pulled out from xml
        internal List<string> m_ListOfSupportedExtension = new List<string>();
        #region Constructor(s)

        /// <summary>
        /// Sets only an ID and an empty name list; the maps, logger, image stream and LstPartitions
        /// that Scan, Read and the lookups use are created by the other constructor.
        /// </summary>
        public DMGReader()
        {
            intCntPartition = 0;
            m_blRawRead = false;
            ReaderID = Guid.NewGuid().ToString();
            m_objListFilename = new List<string>();
            FilePath = null;
        }

        /// <summary>
        /// Opens the image for shared reading, creates the empty maps and a single partition, and
        /// writes the ReaderID and that partition back into p_objFSReaderParams so the caller can
        /// match later events to this reader. The ReaderID is generated when the caller left it
        /// empty. A missing or locked image makes the FileStream constructor throw out of this
        /// constructor.
        /// </summary>
        public DMGReader(FileSystemReaderParams p_objFSReaderParams)
        {
            intCntPartition = 0;
            m_blRawRead = false;
            m_objLogFile = LogManager.GetLogger("DMGReader");
            m_objListFilename = new List<string>();

            FileSystemReaderManager objFileSystemReaderManager = new FileSystemReaderManager();
            FilePath = p_objFSReaderParams.DriveFilePath;
            if (string.IsNullOrEmpty(p_objFSReaderParams.ReaderID))
            {
                ReaderID = Guid.NewGuid().ToString();
                p_objFSReaderParams.ReaderID = ReaderID;
            }
            else
                ReaderID = p_objFSReaderParams.ReaderID;
            PathToIndexMap = new Dictionary<string, long>();
            IDToSubObjsMap = new Dictionary<long, List<object>>();
            IDToObjMap = new Dictionary<long, object>();

            FileStream = new FileStream(p_objFSReaderParams.DriveFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_objReader = new BinaryReader(FileStream);

            //Add dummy Partition
            Random intIdGenerator = new Random();
            LstPartitions = new List<PartitionInfo>();
            // PartitionIdOrOffset is a random non-negative int, so it differs between runs;
            // ReadFolder and the synthetic root use it as the parent id of top-level folders.
            PartitionInfo p_objPartition = new PartitionInfo() { PartitionID = new PartitionId() { ReaderId = ReaderID, PartitionIdOrOffset = Convert.ToInt64(intIdGenerator.Next()) } };
            //Device
            p_objPartition.PartitionLabel = "Device" + m_shrtDeviceCountr++;
            m_strPartitionLevel = p_objPartition.PartitionLabel;

            LstPartitions.Add(p_objPartition);
            p_objFSReaderParams.PartitionInfo = p_objPartition;

            m_lstRaisedIds = new List<int>();
            m_lstWaiting = new List<SysFolder>();
            m_lstWaitingIds = new List<int>();
            objFileSystemReaderManager = null;
            m_shrtDeviceCountr = 0;
        }
        #endregion

        #region Public Methods - IStorageReader - Implementation
        public void GetAllFiles()
        {

        }

        /// <summary>
        /// To update path of sub folder
        /// </summary>
        /// <param name="p_intParentID"></param>
        /// <param name="p_strName"></param>
        /// <returns></returns>
        private bool GetParentName(int p_intParentID, ref string p_strName)
        {
            // Prefixes p_strName with the names of the parent and each further ancestor found in
            // IDToObjMap, separated by backslashes, but only when the starting parent is already
            // in m_lstRaisedIds. Example: parent 20 named Inbox, whose parent 16 is Mail, whose
            // parent is not in the map: x becomes Inbox\x, then Mail\Inbox\x. An empty start
            // yields a result ending in a backslash, ready for a file name. Returns true only when
            // the result contains a backslash; exceptions, such as a non-folder id on the chain,
            // are logged and give false.
            bool blStatus = false;
            SysFolder objParentFolder = null;
            try
            {
                if (m_lstRaisedIds.Contains(p_intParentID))
                {
                    while (IDToObjMap != null && IDToObjMap.ContainsKey(p_intParentID))
                    {
                        objParentFolder = (SysFolder)IDToObjMap[p_intParentID];
                        if (null != objParentFolder)
                            p_strName = objParentFolder.Name + "\\" + p_strName;

                        // A folder that names itself as parent stops the walk; otherwise it ends
                        // when the next id is not a key of IDToObjMap, as with the synthetic root
                        // id or a partition id.
                        if (p_intParentID == (int)objParentFolder.ParentFolderID)
                            break;
                        else
                            p_intParentID = (int)objParentFolder.ParentFolderID;
                    }

                    if (!string.IsNullOrEmpty(p_strName) && p_strName.Contains("\\"))
                        blStatus = true;
                }
                else
                    blStatus = false;


            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            return blStatus;
        }

        /// <summary>
        /// Returns null for a null or empty id array. After a raw scan each id is looked up in
        /// IDToObjMap and unknown ids are skipped, so the result can be shorter than the input;
        /// otherwise ExtrctFrmArch builds the result. Exceptions are logged, and whatever objFiles
        /// held at that point, possibly null, is returned.
        /// </summary>
        public SysFile[] GetFiles(FileID[] p_objFileIDs)
        {
            SysFile[] objFiles = null;
            List<SysFile> lstFile = null;
            try
            {
                if (null == p_objFileIDs || 0 == p_objFileIDs.Length)
                    return objFiles;

                if (RawRead)
                {
                    lstFile = new List<SysFile>();
                    foreach (var objFileID in p_objFileIDs)
                    {
                        if (IDToObjMap.ContainsKey(objFileID.FileNodeNumber))
                        {
                            lstFile.Add((SysFile)IDToObjMap[objFileID.FileNodeNumber]);                         
                        }
                    }
                    objFiles = lstFile.ToArray();
                }
                else
                    objFiles = ExtrctFrmArch(p_objFileIDs, objFiles);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            return objFiles;
        }


        /// <summary>
        /// Opens a SevenZipExtractor on HFSFilePath when ExtractFrmDmg found one, or on the image
        /// otherwise, and makes sure TmpStorage\Previews exists. The SysFile objects returned come
        /// from IDToObjMap by node number. If an id is missing from the map, the lookup throws and
        /// the catch logs it; the array allocated before the loop, all null, is then returned.
        /// </summary>
        private SysFile[] ExtrctFrmArch(FileID[] p_objFileIDs, SysFile[] objFiles)
        {
            List<SysFile> lstFile = null;
            string strOutputFolder = null;
            int intFileValidCntr = 0;
            SevenZipExtractor objExtractor = null;
            try
            {
                if (!string.IsNullOrEmpty(HFSFilePath))
                    objExtractor = new SevenZipExtractor(HFSFilePath);
                else
                    objExtractor = new SevenZipExtractor(FilePath);
                objFiles = new SysFile[p_objFileIDs.Length];
                // TrimEnd leaves exactly one separator between TmpStorage and Previews, whether or
                // not TmpStorage already ends with one.
                strOutputFolder = TmpStorage.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + "Previews";
                if (!Directory.Exists(strOutputFolder))
                    Directory.CreateDirectory(strOutputFolder);
                ExtrctFile = new Queue<string>();
                var objOutStream = new FileStream[p_objFileIDs.Length];

                lstFile = new List<SysFile>();
                foreach (var objFileID in p_objFileIDs)
                {
                    // Null ids are skipped, so the list can hold fewer entries than p_objFileIDs.
                    if (null == objFileID)
                        continue;

                    SysFile objFileToExtrct = (SysFile)IDToObjMap[objFileID.FileNodeNumber];

                    lstFile.Add(objFileToExtrct);
                    intFileValidCntr++;
                }
                do
                {
                } while (ExtrctFile.Count > 0);
                objFiles = lstFile.ToArray();
                objExtractor.Dispose();
                lstFile = null;
                ExtrctFile = null;
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(Ex.Message);
                m_objLogFile.Error(Ex.StackTrace);
            }

            return objFiles;
        }

        private void f_objExtract_FileExtractionFinished(object sender, FileInfoEventArgs e)
        {
            if (null != ExtrctFile && ExtrctFile.Contains(e.FileInfo.FileName))
                ExtrctFile.Dequeue();
        }

        /// <summary>
        /// Raises eFileFound for each child stored under the folder's node number in IDToSubObjsMap
        /// whose exact type is SysFile or EDBFile; folders and nulls are passed over. Returns false
        /// for a null id or a folder without an entry, and true otherwise, including when a stop
        /// request cut the listing short.
        /// </summary>
        public bool GetFolderFiles(FolderID p_objFolderID)
        {
            List<object> objTempList = null;
            bool blRetValue = false;
            SysFile objFile = null;
            try
            {
                if (null == p_objFolderID || !IDToSubObjsMap.ContainsKey(p_objFolderID.FolderNodeNumber))
                    return blRetValue;

                objTempList = IDToSubObjsMap[p_objFolderID.FolderNodeNumber];

                foreach (var objInnerOb in objTempList)
                {
                    // A pending stop request is consumed here, so it ends this listing instead of
                    // a later scan loop.
                    if (m_StopScan)
                    {
                        m_StopScan = false;
                        break;
                    }

                    if (null != objInnerOb && (objInnerOb.GetType() == typeof(SysFile) || objInnerOb.GetType() == typeof(EDBFile)))
                    {
                        objFile = (SysFile)objInnerOb;
                        if (null != eFileFound)
                            eFileFound(objFile);
                    }
                }

                blRetValue = true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            return blRetValue;


        }

        /// <summary>
        /// Builds a new PartitionInfo labelled with the image name without extension; it carries no
        /// PartitionID and is a different object from the partition the constructor created.
        /// Example: C:\x\disk.dmg gives the label disk.
        /// </summary>
        public PartitionInfo[] GetPartitions()
        {
            PartitionInfo[] objPartitions = null;
            PartitionInfo objPartition = null;

            objPartitions = new PartitionInfo[1];
            objPartition = new PartitionInfo();
            objPartition.PartitionLabel = Path.GetFileNameWithoutExtension(FilePath);
            objPartitions[0] = objPartition;

            return objPartitions;
        }

        public void GetRootDirectoryFiles()
        {
            List<SysFile> lstFile = null;
        }

        public List<SysFolder> GetSubFolders(FolderID p_objFolderID)
        {
            List<SysFolder> lstFolders = null;
            return lstFolders;
        }

        public int Read(out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            int intBytesRead = 0;
            p_btBuffer = null;
            return intBytesRead;
        }

        /// <summary>
        /// Copies bytes of the file, starting at logical offset p_lngOffset, from its extents in
        /// the image at FilePath, opening a new stream on each call. The request is first cut to
        /// what remains of ActualSize, and to zero past the end. Returns the count placed in
        /// p_btBuffer. An unknown id returns 0 with a null buffer; a file without extents returns 0
        /// with a zeroed buffer of the requested size. Exceptions are logged and return 0.
        /// </summary>
        public int Read(FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            int intBytesRead = 0;
            SysFile objFile = null;
            FileStream objReader = null;
            p_btBuffer = null;
            long lngOffset = 0L;
            int intReadCounter = 0;
            int intChunkBytesRead = 0;
            long OffsetToSeek = 0;
            byte[] btSizeToRead = null;
            try
            {
                if (null != IDToObjMap && IDToObjMap.ContainsKey(p_objFileID.FileNodeNumber))
                {
                    objFile = (SysFile)IDToObjMap[p_objFileID.FileNodeNumber];
                    objReader = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    if (null == p_btBuffer)
                        p_btBuffer = new byte[p_intSize];
                    if (null != objFile && null != objFile.Offsets && 0 < objFile.Offsets.Count)
                    {
                        // the bytes [offset, offset + size) of the file, cut at its size, extent by extent
                        p_intSize = (int)Math.Max(0, Math.Min(p_intSize, objFile.ActualSize - p_lngOffset));
                        p_btBuffer = new byte[p_intSize];
                        for (int intIndex = 0; intIndex < objFile.Offsets.Count && intReadCounter < p_intSize; intIndex++)
                        {
                            // lngOffset is the logical start of extent intIndex, the sum of the
                            // sizes before it. Example: extents of 4096 bytes at image offset
                            // 40960 and 8192 bytes at 73728, reading 200 bytes from offset 4000:
                            // the first extent gives 96 bytes from image position 44960; lngOffset
                            // becomes 4096, and the second extent gives the other 104 bytes from
                            // 73728.
                            long lngPosition = p_lngOffset + intReadCounter;
                            // Extents that end before the current position are passed over; only
                            // their sizes are added to lngOffset.
                            if (lngPosition < lngOffset + objFile.Sizes[intIndex])
                            {
                                objReader.Seek(objFile.Offsets[intIndex] + (lngPosition - lngOffset), SeekOrigin.Begin);
                                intChunkBytesRead = objReader.Read(p_btBuffer, intReadCounter, (int)Math.Min(p_intSize - intReadCounter, lngOffset + objFile.Sizes[intIndex] - lngPosition));
                                // Running out of image ends the copy early, and the count returned
                                // covers only the bytes actually read.
                                if (intChunkBytesRead <= 0)
                                    break;
                                intReadCounter += intChunkBytesRead;
                            }
                            lngOffset += objFile.Sizes[intIndex];
                        }
                        intBytesRead = intReadCounter;
                    }
                    objReader.Close();
                    objReader = null;
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            return intBytesRead;
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Reads two bytes as a big-endian value. The bytes are reversed before BitConverter, which
        /// uses the machine's byte order, so this relies on a little-endian machine. Example: bytes
        /// 45 52 give 0x4552. Near the end of the stream ReadBytes returns fewer bytes and
        /// BitConverter throws.
        /// </summary>
        private ushort ReadUInt16(BinaryReader bin)
        {
            ushort shrtVal = 0;
            byte[] buffer = null;
            buffer = bin.ReadBytes(2);
            Array.Reverse(buffer);
            shrtVal = BitConverter.ToUInt16(buffer, 0);

            return shrtVal;
        }

        /// <summary>
        /// Big-endian 32-bit read with the same reversal; ReadFile, ReadFolder, ReadHFSHeader and
        /// ReadPartInfo take ids, block numbers, sizes and raw dates through it.
        /// </summary>
        private uint ReadUInt32(BinaryReader bin)
        {
            uint intVal = 0;
            byte[] buffer = null;

            buffer = bin.ReadBytes(4);
            Array.Reverse(buffer);
            intVal = BitConverter.ToUInt32(buffer, 0);

            return intVal;
        }

        private short ReadInt16(BinaryReader bin)
        {
            short intVal = 0;
            byte[] buffer = null;

            buffer = bin.ReadBytes(2);
            Array.Reverse(buffer);
            intVal = BitConverter.ToInt16(buffer, 0);

            return intVal;
        }

        /// <summary>
        /// Big-endian signed 32-bit read; ReadRWDmg uses it only to test four bytes for zero, where
        /// byte order makes no difference.
        /// </summary>
        private int ReadInt32(BinaryReader bin)
        {
            int intVal = 0;
            byte[] buffer = null;

            buffer = bin.ReadBytes(4);
            Array.Reverse(buffer);
            intVal = BitConverter.ToInt32(buffer, 0);

            return intVal;
        }

        private long ReadInt64(BinaryReader bin)
        {
            long intVal = 0;
            byte[] buffer = null;

            buffer = bin.ReadBytes(8);
            Array.Reverse(buffer);
            intVal = BitConverter.ToInt64(buffer, 0);

            return intVal;
        }

        /// <summary>
        /// Big-endian 64-bit read used for fork logical sizes and the encoding bitmap in
        /// ReadHFSHeader.
        /// </summary>
        private ulong ReadUInt64(BinaryReader bin)
        {
            ulong intVal = 0;
            byte[] buffer = null;

            buffer = bin.ReadBytes(8);
            Array.Reverse(buffer);
            intVal = BitConverter.ToUInt64(buffer, 0);

            return intVal;
        }




        #endregion

        #region Public Methods - DMG Specific

        #region Scan


        /// <summary>
        /// Sets up the temporary folder, then picks a reading path from the image's first two bytes
        /// read big-endian: 0x4552 selects the raw walk with RawRead set, and anything else selects
        /// SevenZipSharp extraction after a 1 percent progress event. The finally block empties the
        /// path and pending collections and closes every stream, including the constructor's, while
        /// IDToObjMap and IDToSubObjsMap keep the results. Returns true when the chosen path
        /// returns; both paths log their own exceptions, so failures inside them still give true.
        /// </summary>
        public bool Scan(FSReaderScanParams p_objScanParams)
        {
            bool blStatus = false;
            FileStream objTmpStream = null;
            BinaryReader objFileReader = null;
            int ushrtTmpVar = 0;
            try
            {
                m_objScanParams = p_objScanParams;
                m_shrtDeviceCountr = 0;
                if (m_objScanParams.ScanFilter.OLK)
                {
                    m_IsOLKFlag = true;
                }
                // Without a configured path, the default is a Tmp folder beside the executing
                // assembly, named after the image file with invalid name characters replaced.
                // Example: image D:\cases\a.dmg gives <assembly folder>\Tmp\a.dmg.
                if (string.IsNullOrEmpty(p_objScanParams.TmpStoragePath))
                {
                    string assemblyFolderName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    assemblyFolderName = assemblyFolderName + Path.DirectorySeparatorChar + "Tmp" + Path.DirectorySeparatorChar + RemoveInvalidCharsFromFileName(Path.GetFileName(FilePath));
                    if (!Directory.Exists(assemblyFolderName))
                        Directory.CreateDirectory(assemblyFolderName);
                    m_objScanParams.TmpStoragePath = assemblyFolderName;
                }


                // In OLK mode each reader gets a subfolder named after its ReaderID, so readers
                // with different IDs never write into the same folder.
                if (m_IsOLKFlag && !string.IsNullOrEmpty(ReaderID))
                {
                    m_objScanParams.TmpStoragePath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + ReaderID;
                }

                if (!Directory.Exists(m_objScanParams.TmpStoragePath))
                    Directory.CreateDirectory(m_objScanParams.TmpStoragePath);
                // SaveFile, ExtractFrmDmg and ExtrctFrmArch build their paths from TmpStorage, so
                // it has to be set before either reading path starts.
                TmpStorage = m_objScanParams.TmpStoragePath;

                objTmpStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                objFileReader = new BinaryReader(objTmpStream);
                // A file shorter than two bytes makes ReadUInt16 throw; the catch logs it and Scan
                // returns false.
                ushrtTmpVar = ReadUInt16(objFileReader);

                if (0x4552 == ushrtTmpVar)
                {
                    RawRead = true;
                    ReadRWDmg(objFileReader);
                }
                else
                {
                    if (null != eUpdatePercent)
                        eUpdatePercent(1); //To Show that, scanning process has been started

                    ExtractFrmDmg();
                }
                blStatus = true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            finally
            {
                // PathToIndexMap is needed only while extraction events arrive, so it is emptied
                // here; the maps keyed by node number are kept for later lookups.
                if (null != PathToIndexMap && 0 < PathToIndexMap.Count)
                    PathToIndexMap.Clear();
                if (null != PendingFiles && 0 < PendingFiles.Count)
                    PendingFiles.Clear();
                if (null != PendingFolders && 0 < PendingFolders.Count)
                    PendingFolders.Clear();
                if (null != ExtrctFile && 0 < ExtrctFile.Count)
                    ExtrctFile.Clear();

                if (null != objTmpStream)
                {
                    objTmpStream.Close();
                    objTmpStream = null;
                }

                if (null != objFileReader)
                {
                    objFileReader.Close();
                    objFileReader = null;
                }

                // The constructor's stream and reader are closed here after either path; nothing
                // that runs after Scan uses them.
                if (null != FileStream)
                {
                    FileStream.Close();
                    FileStream = null;
                }

                if (null != m_objReader)
                {
                    m_objReader.Close();
                    m_objReader = null;
                }
            }
            return blStatus;
        }

        private void FileSystemReader_ePartitionFoundEvent()
        {
            try
            {
                if (null != LstPartitions && 0 < LstPartitions.Count)
                {
                    for (int intIndex = 0; intIndex < LstPartitions.Count; intIndex++)
                    {
                        if (null != ePartitionFound)
                            ePartitionFound(LstPartitions[intIndex]);
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }
        #endregion
        #region Save


        /// <summary>
        /// Writes one file to a path under TmpStorage chosen by the ReaderDetails rules, then fills
        /// it either by copying an already-extracted file or by reading the file's extents through
        /// Read. p_objParam must be a SaveFileParam. For any non-null parameter, m_objDone is set
        /// in the finally block, which lets ApplyFilter's thread-pool caller stop waiting;
        /// m_strSavedFilePath is set only when a file was written. ReaderDetails entries are tried
        /// in order, and the first whose rule matches decides the path.
        /// </summary>
        internal void SaveFile(object p_objParam)
        {
            string strFilePath = null;
            FileStream objWriter = null;
            byte[] btBuffer = null;
            long lngRead = 0L;
            int intActuallyRead = 0;
            int intReadSize = 0;
            bool fileflag = false;
            SaveFileParam p_objSaveFileParam = (SaveFileParam)p_objParam;
            if (null == p_objParam)
                return;
            try
            {
                if (null != m_objScanParams.ReaderDetails && m_objScanParams.ReaderDetails.Count > 0)
                {
                    foreach (ReaderDetails p_objReaderDetails in m_objScanParams.ReaderDetails)
                    {
                        string extension = Path.GetExtension(p_objSaveFileParam.m_objFile.Name);
                        if (!string.IsNullOrEmpty(p_objReaderDetails.strFileExtension))
                        {
                            string[] fileExtensions = p_objReaderDetails.strFileExtension.Split(',');
                            List<string> lstFileExtensions = new List<string>();
                            foreach (string s_strFileEntens in fileExtensions)
                            {
                                string strFileExtns = s_strFileEntens;
                                // Patterns are changed to upper case without leading asterisks, so
                                // *.pst,*.ost becomes .PST and .OST, matching the upper-cased file
                                // extension tested below.
                                lstFileExtensions.Add(strFileExtns.ToUpper().TrimStart('*'));
                            }

                            var extractFilePath = Path.GetExtension(p_objSaveFileParam.m_objFile.Name);
                            try
                            {
                                // An extension made of .E and a positive number puts the base name
                                // into m_objListFilename. Example: disk.E02 parses 02 as 2 and
                                // adds disk; .EML leaves ML, whose parse throws, and the empty
                                // catch ignores it.
                                if (extractFilePath.ToUpper().StartsWith(".E"))
                                {
                                    string ext = extractFilePath.ToUpper().Replace(".E", "");
                                    Int16 extNumer = Convert.ToInt16(ext);
                                    if (extNumer > 0)
                                        m_objListFilename.Add(Path.GetFileNameWithoutExtension(p_objSaveFileParam.m_objFile.Name));
                                }
                            }
                            catch (Exception ept)
                            {
                            }

                            var fileWithoutExt = Path.GetFileNameWithoutExtension(p_objSaveFileParam.m_objFile.Name);
                            // A file whose base name is in m_objListFilename keeps its own name in
                            // TmpStorage, so pieces sharing a base name end up side by side; this
                            // test does not depend on the ReaderDetails entry being checked.
                            if (m_objListFilename != null && m_objListFilename.Contains(fileWithoutExt))
                            {
                                strFilePath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + p_objSaveFileParam.m_objFile.Name;
                                if (File.Exists(strFilePath))
                                {
                                    // Picks the first free numbered name. Example: if disk.E02
                                    // exists, disk1.E02 is checked; if it is free, the
                                    // post-increment has left i at 2 and i - 1 gives 1.
                                    int i = 1;
                                    string ext = Path.GetExtension(p_objSaveFileParam.m_objFile.Name);
                                    string withoutext = Path.GetFileNameWithoutExtension(p_objSaveFileParam.m_objFile.Name);
                                    while (File.Exists(m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + withoutext + (i++) + ext)) ;
                                    strFilePath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + withoutext + (i - 1) + ext;
                                }
                                fileflag = true;
                                break;
                            }
                            else if (!string.IsNullOrEmpty(extension) && lstFileExtensions.Contains(extension.ToUpper()) && p_objReaderDetails.Ftype == TORTEZA.FileSystemItems.FileType.Mail)
                            {
                                strFilePath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + p_objSaveFileParam.m_objFile.Name;
                                if (File.Exists(strFilePath))
                                {
                                    int i = 1;
                                    string ext = Path.GetExtension(p_objSaveFileParam.m_objFile.Name);
                                    string withoutext = Path.GetFileNameWithoutExtension(p_objSaveFileParam.m_objFile.Name);
                                    // A .E01 base name is remembered only when its name clashes
                                    // here, so later pieces with that base name take the branch
                                    // above.
                                    if (extension.ToUpper() == ".E01")
                                        m_objListFilename.Add(withoutext);
                                    while (File.Exists(m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + withoutext + (i++) + ext)) ;
                                    strFilePath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + withoutext + (i - 1) + ext;
                                }
                                fileflag = true;
                                break;
                            }
                            else if (!string.IsNullOrEmpty(extension) && lstFileExtensions.Contains(extension.ToUpper()) && p_objReaderDetails.Ftype == TORTEZA.FileSystemItems.FileType.PstBackup)
                            {
                                // PstBackup files go into a subfolder named after the reader,
                                // created below if needed.
                                strFilePath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + p_objReaderDetails.strReaderName + Path.DirectorySeparatorChar + p_objSaveFileParam.m_objFile.Name;
                                string strFolderPath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + p_objReaderDetails.strReaderName;
                                // For .OLK14 and .OLK15 extensions, the last segments of the
                                // file's path inside the image, without its own name, are added
                                // under the reader folder. IsPathInsideFolder rejects a result
                                // that would resolve outside that folder, and the reader folder
                                // itself is used then.
                                if (extension.ToUpper().Contains(".OLK14") || extension.ToUpper().Contains(".OLK15"))
                                {
                                    string olkfilepath = string.Empty;
                                    olkfilepath = getOlkDirectoryPath(p_objSaveFileParam);
                                    olkfilepath = olkfilepath.Remove(olkfilepath.LastIndexOf('\\'), olkfilepath.Length - olkfilepath.LastIndexOf('\\'));
                                    string strOlkFolderPath = strFolderPath + "\\" + olkfilepath;
                                    if (IsPathInsideFolder(strOlkFolderPath, strFolderPath))
                                        strFolderPath = strOlkFolderPath;
                                    strFilePath = strFolderPath + Path.DirectorySeparatorChar + p_objSaveFileParam.m_objFile.Name;
                                }
                                if (!string.IsNullOrEmpty(strFolderPath) && !Directory.Exists(strFolderPath))
                                    Directory.CreateDirectory(strFolderPath);
                                if (File.Exists(strFilePath))
                                {
                                    int i = 1;
                                    string ext = Path.GetExtension(p_objSaveFileParam.m_objFile.Name);
                                    string withoutext = Path.GetFileNameWithoutExtension(p_objSaveFileParam.m_objFile.Name);
                                    while (File.Exists(strFolderPath + Path.DirectorySeparatorChar + withoutext + (i++) + ext)) ;
                                    strFilePath = strFolderPath + Path.DirectorySeparatorChar + withoutext + (i - 1) + ext;
                                }
                                fileflag = true;
                                break;
                            }
                        }
                    }
                    //Duplicate file added as extra file
                    try
                    {
                        // If the chosen path exists by now, a random integer is appended to the
                        // base name. File.Exists on a null path returns false, so nothing happens
                        // here when no rule matched.
                        if (File.Exists(strFilePath))
                        {
                            var exe = Path.GetExtension(p_objSaveFileParam.m_objFile.Name);
                            var withoutext = Path.GetFileNameWithoutExtension(p_objSaveFileParam.m_objFile.Name);
                            var filedir = Path.GetDirectoryName(strFilePath);
                            Random rand = new Random();
                            strFilePath = filedir + Path.DirectorySeparatorChar + withoutext + rand.Next() + exe;
                        }
                    }
                    catch (Exception ept)
                    {
                        m_objLogFile.Error("catch block");
                        m_objLogFile.Error(ept.Message);
                        m_objLogFile.Error(ept.StackTrace);
                    }
                }
                // When no rule matched, a GUID name keeps the original extension, so unrelated
                // files never share a name.
                if (!fileflag)
                    strFilePath = m_objScanParams.TmpStoragePath + Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + Path.GetExtension(p_objSaveFileParam.m_objFile.Name);

                string filePath = null;
                // The already-extracted copy is either the DuplicateFilePath recorded in the
                // parameter or the entry's archive path under TmpStorage\OlKIdentity, with
                // backslashes turned into the platform separator.
                if (string.IsNullOrEmpty(p_objSaveFileParam.m_objFileInfo.DuplicateFilePath))
                    filePath = TmpStorage + Path.DirectorySeparatorChar + "OlKIdentity" + Path.DirectorySeparatorChar + (p_objSaveFileParam.m_objFileInfo.FileName ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar);
                else
                    filePath = p_objSaveFileParam.m_objFileInfo.DuplicateFilePath;

                // After extraction the existing copy is duplicated; File.Copy throws if
                // strFilePath exists, and the catch logs it. On the raw path, or when no copy
                // exists, the bytes are read from the image instead.
                if (!RawRead && File.Exists(filePath))
                {
                    File.Copy(filePath, strFilePath);
                    p_objSaveFileParam.m_strSavedFilePath = strFilePath;
                }
                else
                {
                    // An existing target is left untouched, and nothing is recorded as saved.
                    if (!File.Exists(strFilePath))
                    {
                        if (null != p_objSaveFileParam.m_objFile && null != p_objSaveFileParam.m_objFile.Offsets && 0 < p_objSaveFileParam.m_objFile.Offsets.Count)
                        {
                            lngRead = 0;
                            // Copies in chunks of at most 25 MB, with the last chunk cut to what
                            // remains. Example: an ActualSize of 60 MB gives reads of 25, 25 and
                            // 10 MB, each through Read at the running offset.
                            intReadSize = 26214400;//25Mb
                            objWriter = new FileStream(strFilePath, FileMode.Append, FileAccess.Write);
                            while (lngRead < p_objSaveFileParam.m_objFile.ActualSize)
                            {
                                try
                                {
                                    if ((p_objSaveFileParam.m_objFile.ActualSize - lngRead) < intReadSize)
                                        intReadSize = (int)(p_objSaveFileParam.m_objFile.ActualSize - lngRead);
                                    intActuallyRead = Read(p_objSaveFileParam.m_objFile.FileID, out btBuffer, lngRead, intReadSize);
                                    if (intActuallyRead <= 0) //the file's extents end before its size
                                        break;
                                    objWriter.Write(btBuffer, 0, intActuallyRead);
                                    lngRead += intActuallyRead;
                                    btBuffer = null;
                                }
                                catch
                                {
                                    // Closes the partial output before rethrowing to the outer
                                    // catch, which logs it; m_strSavedFilePath stays unset.
                                    objWriter.Close();
                                    throw;
                                }
                            }
                            objWriter.Close();
                            objWriter = null;
                            p_objSaveFileParam.m_strSavedFilePath = strFilePath;
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            finally
            {
                if (null != p_objSaveFileParam.m_objDone)
                    p_objSaveFileParam.m_objDone.Set();
                btBuffer = null;
            }
        }

        /// <summary>
        /// Resolves both paths to full form, gives each exactly one trailing separator, and
        /// compares prefixes ignoring case. Example: base C:\t\R and path C:\t\R\..\x resolve to
        /// C:\t\R\ and C:\t\x\, so the result is false. The trailing separator also stops C:\t\R2
        /// from counting as inside C:\t\R. Any exception while resolving gives false.
        /// </summary>
        private static bool IsPathInsideFolder(string p_strPath, string p_strBaseFolder)
        {
            try
            {
                string strBase = Path.GetFullPath(p_strBaseFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string strFull = Path.GetFullPath(p_strPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return strFull.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the last segments of the file's first path in the image, joined by backslashes:
        /// eight segments when the extension contains 14, five when it contains 15, and an empty
        /// string otherwise or on error. Example for a\b\c\d\e\f\g.olk15: the loop collects
        /// g.olk15, f, e, d and c and returns c\d\e\f\g.olk15, from which SaveFile then removes the
        /// last segment.
        /// </summary>
        private string getOlkDirectoryPath(SaveFileParam f_objParam)
        {
            string strOlkDrctPath = string.Empty;
            int intDirCount = 0;
            string[] arrPathParts = null;
            try
            {
                intDirCount = 0;

                var extension = Path.GetExtension(f_objParam.m_objFile.Name);
                if (extension.Contains("14"))
                {
                    arrPathParts = f_objParam.m_objFile.FilePath[0].Split('\\');
                    for (int intIndex = arrPathParts.Length; intIndex > 0 && intDirCount <= 7; intIndex--)
                    {
                        strOlkDrctPath = arrPathParts[intIndex - 1] + "\\" + strOlkDrctPath;
                        intDirCount++;
                    }
                }
                else if (extension.Contains("15"))
                {
                    arrPathParts = f_objParam.m_objFile.FilePath[0].Split('\\');
                    for (int intIndex = arrPathParts.Length; intIndex > 0 && intDirCount < 5; intIndex--)
                    {
                        strOlkDrctPath = arrPathParts[intIndex - 1] + "\\" + strOlkDrctPath;
                        intDirCount++;
                    }
                }
            }
            catch (System.Exception ept)
            {
            }
            // TrimEnd removes the separator the loop leaves after the segment collected last.
            return strOlkDrctPath.TrimEnd('\\');
        }
        #endregion

        #region Read

        /// <summary>
        /// Walks partition map entries from byte 512 until one is named disk image with type
        /// Apple_HFS. It then uses the volume header read with the last entry visited to find where
        /// the block walk starts, hands the blocks to ProcessBlks, and lets ProcPendingObjects
        /// resolve whatever had to wait. Progress is reported at 20, 50 (from ProcessBlks), 80 and
        /// 100 percent. A stop request returns at once without those later steps; exceptions are
        /// logged.
        /// </summary>
        private void ReadRWDmg(BinaryReader p_objReader)
        {
            short intPartInfoCount = 0;
            int ushrtTmpVar = 0;
            int intBlkSize = 4096;
            long lngHeaderPos = 0;
            long lngPos = 0;
            DMGCommonStructure.HFSStruct objHFSHeader;
            DMGCommonStructure.PartitionMapInfo objPartitionDetails = null;
            DMGCommonStructure.PartitionMapInfo objPrevPartitionDetails = null;
            try
            {
                // Partition map entries are read at 512-byte steps from here; ProcessHeader
                // advances lngHeaderPos after each one.
                p_objReader.BaseStream.Seek(512, SeekOrigin.Begin);
                lngHeaderPos = p_objReader.BaseStream.Position;
                do
                {
                    if (m_StopScan)
                    {
                        m_StopScan = false;
                        return;
                    }

                    objHFSHeader = ProcessHeader(p_objReader, ref intPartInfoCount, ref lngHeaderPos, ref objPartitionDetails, ref objPrevPartitionDetails);
                    // The loop ends on the disk image / Apple_HFS entry, or once the counter falls
                    // to 1; ProcessHeader sets the counter from the first entry and decrements it
                    // per entry.
                    if (objPartitionDetails.m_dtName.Equals("disk image") && objPartitionDetails.m_dtType.Equals("Apple_HFS"))
                    {
                        break;
                    }
                } while ((intPartInfoCount - 1) > 0);

                if (null != eUpdatePercent)
                    eUpdatePercent(20);

                // Starts from the first extent of the third fork record in that header, in
                // 4096-byte blocks, plus a fixed 45008 bytes, and then skips 64 more. The 4096L
                // makes the product 64-bit, so large block numbers do not wrap.
                p_objReader.BaseStream.Seek((objHFSHeader.m_BlkDataInfo[2].m_DataBlks[0].m_intStartBlk * 4096L) + (45008), SeekOrigin.Begin);

                p_objReader.BaseStream.Position += 64;
                lngPos = lngHeaderPos = p_objReader.BaseStream.Position;

                // Steps back one block at a time while the first four bytes are zero, widening
                // intBlkSize by 4096 per step. The walk then starts at the nearest earlier
                // position with non-zero data and reads blocks of the widened size. Example: two
                // zero tests give a start 8192 bytes earlier and a block size of 12288.
                while (0 == ushrtTmpVar)
                {
                    if (m_StopScan)
                    {
                        m_StopScan = false;
                        return;
                    }
                    ushrtTmpVar = ReadInt32(p_objReader);
                    if (0 == ushrtTmpVar)
                    {
                        p_objReader.BaseStream.Position -= 4;
                        p_objReader.BaseStream.Position = p_objReader.BaseStream.Position - 4096;
                        lngPos = lngHeaderPos = p_objReader.BaseStream.Position;
                        intBlkSize += 4096;
                    }
                }
                p_objReader.BaseStream.Position = p_objReader.BaseStream.Position - 4;
                lngPos = lngHeaderPos = p_objReader.BaseStream.Position;
                ProcessBlks(p_objReader, ref lngHeaderPos, intBlkSize);

                if (null != eUpdatePercent)
                    eUpdatePercent(80);
                ProcPendingObjects();

                if (null != eUpdatePercent)
                    eUpdatePercent(100);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }


        /// <summary>
        /// Reads the partition map entry at p_lngPos, then a volume header at a position derived
        /// from that entry's size field, and moves p_lngPos 512 bytes on to the next entry. The
        /// first call sets p_intNoOfPart from the entry's own count; each call decrements it and
        /// stores the entry as p_objPrevPartInfo for the next call. On an exception the partly
        /// filled header is returned, and p_lngPos may not have moved.
        /// </summary>
        private DMGCommonStructure.HFSStruct ProcessHeader(BinaryReader p_objReader, ref short p_intNoOfPart, ref long p_lngPos, ref DMGCommonStructure.PartitionMapInfo p_objPartInfo, ref DMGCommonStructure.PartitionMapInfo p_objPrevPartInfo)
        {
            DMGCommonStructure.HFSStruct objHFSHeader = new DMGCommonStructure.HFSStruct();
            try
            {
                p_objReader.BaseStream.Position = p_lngPos;
                p_objPartInfo = ReadPartInfo(p_objReader);
                if (0 == p_intNoOfPart)
                    p_intNoOfPart = (short)p_objPartInfo.m_intNoOfPart;

                // While the counter still equals the entry's count, as on the first entry read,
                // the header sits at (size + 3) × 512; later entries add the previous entry's size
                // minus one instead. Example: a first entry of size 63 gives 33792; a next entry
                // of size 100 gives (100 + 62) × 512 = 82944.
                if (p_intNoOfPart == (short)p_objPartInfo.m_intNoOfPart)
                    p_objReader.BaseStream.Position = (p_objPartInfo.m_intSizeOfPart + 3) * 512L;
                else
                    p_objReader.BaseStream.Position = (p_objPartInfo.m_intSizeOfPart + (p_objPrevPartInfo.m_intSizeOfPart - 1)) * 512L;

                objHFSHeader = ReadHFSHeader(p_objReader);
                p_intNoOfPart = (short)(p_intNoOfPart - 1);
                // The next entry is 512 bytes after this one, wherever reading the header left the
                // stream.
                p_objReader.BaseStream.Position = p_lngPos + 512;
                p_lngPos = p_objReader.BaseStream.Position;
                p_objPrevPartInfo = p_objPartInfo;
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(Ex.Message);
                m_objLogFile.Error(Ex.StackTrace);
            }
            return objHFSHeader;
        }

        /// <summary>
        /// Raises the folders ReadFolder queued because their parents were not raised yet. A folder
        /// whose parent is still queued goes back to the end of the queue, so it is raised after
        /// that parent and GetParentName sees the whole chain. A folder whose parent is missing
        /// from IDToObjMap is moved under node 2. Each raised folder gets the display prefix, joins
        /// m_lstRaisedIds and is reported through eFolderFound; ProcessWaitingFiles then places the
        /// files that waited for these folders.
        /// </summary>
        private void ProcPendingObjects()
        {
            string strParentName = null;
            SysFolder objTmpFolder = null;
            long lngKeyId = 0;
            try
            {
                if (null != PendingFolders && 0 < PendingFolders.Count)
                {
                    while (true)
                    {
                        lngKeyId = PendingFolders.Dequeue();
                        // Ids no longer in IDToObjMap leave the queue without being raised.
                        if (IDToObjMap.ContainsKey(lngKeyId))
                        {
                            objTmpFolder = (SysFolder)IDToObjMap[lngKeyId];

                            // Putting the folder back at the end lets its queued parent be raised
                            // first.
                            if (PendingFolders.Contains(objTmpFolder.ParentFolderID))
                            {
                                PendingFolders.Enqueue(lngKeyId);
                                continue;
                            }

                            strParentName = objTmpFolder.Name;
                            if (null != IDToObjMap && IDToObjMap.ContainsKey((int)objTmpFolder.ParentFolderID))
                                GetParentName((int)objTmpFolder.ParentFolderID, ref strParentName);
                            else
                            {
                                // Node 2 is the folder ReadFolder treats as the top of the tree,
                                // so an orphan folder's path is built from there.
                                objTmpFolder.ParentFolderID = 2;
                                GetParentName((int)objTmpFolder.ParentFolderID, ref strParentName);
                            }
                            objTmpFolder.FolderPath = strParentName;

                            IDToObjMap[lngKeyId] = objTmpFolder;
                            //Adding Display Name
                            string strFilePath = "\\" + Path.GetFileName(FilePath);
                            objTmpFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;
                            // FolderPath becomes \<image name>\<partition
                            // label>\Root-Folder<n>\<chain>. Example: image a.dmg, label Device0,
                            // and chain Vol\Mail\Inbox, where Vol is node 2's name, give
                            // \a.dmg\Device0\Root-Folder0\Vol\Mail\Inbox.
                            objTmpFolder.FolderPath = strFilePath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + objTmpFolder.FolderPath;
                            m_lstRaisedIds.Add((int)objTmpFolder.FolderID.FolderNodeNumber);
                            if (null != eFolderFound)
                                eFolderFound(objTmpFolder);
                        }
                        if (0 == PendingFolders.Count)
                        {
                            break;
                        }

                    }
                }
                // Runs even when no folder was pending, so files waiting on folders that
                // ReadFolder raised directly are placed too.
                ProcessWaitingFiles();

                if (null != PendingFiles)
                    PendingFiles.Clear();
                if (null != PendingFolders)
                    PendingFolders.Clear();

            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        private void ProcessBlks(BinaryReader p_objReader, ref long p_lngPos)
        {
            bool blAddOnSide = false;
            long lngHeaderPos = p_lngPos;
            int intBlkCounter = 0;

            if (null == p_objReader || 0 > p_lngPos)
                return;

            byte[] btBuffer;
            while (true)
            {
                try
                {
                    btBuffer = p_objReader.ReadBytes(4096);
                    MemoryStream objMemBlock = new MemoryStream(btBuffer);
                    BinaryReader objFileReader = new BinaryReader(objMemBlock);
                    int intVar = objFileReader.ReadInt32();
                    if (0 == intVar)
                    {
                        if (false == blAddOnSide)
                        {
                            blAddOnSide = true;
                            p_objReader.BaseStream.Position = lngHeaderPos - 4096;
                            p_lngPos = p_objReader.BaseStream.Position;
                            if (null != eUpdatePercent)
                                eUpdatePercent(50);
                            objFileReader.Close();
                            objMemBlock.Close();
                            objMemBlock = null;
                            objFileReader = null;
                            btBuffer = null;
                            continue;
                        }
                        return;
                    }

                    objMemBlock.Seek(0, SeekOrigin.Begin);
                    ReadRecord(ref objFileReader);
                    if (false == blAddOnSide)
                        p_lngPos = p_lngPos + 4096;
                    else
                        p_lngPos = p_lngPos - 4096;
                    p_objReader.BaseStream.Position = p_lngPos;
                    ++intBlkCounter;
                    objFileReader.Close();
                    objMemBlock.Close();
                    objMemBlock = null;
                    objFileReader = null;
                    btBuffer = null;
                }
                catch (Exception objEx)
                {
                    m_objLogFile.Error(objEx.Message);
                    m_objLogFile.Error(objEx.StackTrace);
                }
            }
        }

        /// <summary>
        /// Reads p_intBlkSize-byte blocks forward from p_lngPos and passes each to ReadRecord,
        /// until a block whose first four bytes are zero or that is shorter than four bytes. It
        /// then goes back to one block before the original start and walks backward until the same
        /// end test holds again, reporting 50 percent at the turn. An exception or a stop request
        /// also ends the walk.
        /// </summary>
        private void ProcessBlks(BinaryReader p_objReader, ref long p_lngPos,int p_intBlkSize)
        {
            bool blAddOnSide = false;
            long lngHeaderPos = p_lngPos;
            int intBlkCounter = 0;

            if (null == p_objReader || 0 > p_lngPos)
                return;

            byte[] btBuffer;
            while (true)
            {
                try
                {
                    if (m_StopScan)
                    {
                        m_StopScan = false;
                        return;
                    }
                    btBuffer = p_objReader.ReadBytes(p_intBlkSize);
                    MemoryStream objMemBlock = new MemoryStream(btBuffer);
                    BinaryReader objFileReader = new BinaryReader(objMemBlock);
                    int intVar = btBuffer.Length < 4 ? 0 : objFileReader.ReadInt32(); //the end of the image ends the walk as a zero block does
                    if (0 == intVar)
                    {
                        if (false == blAddOnSide)
                        {
                            blAddOnSide = true;
                            // The backward walk starts one block before the original start, so the
                            // starting block is not parsed twice.
                            p_objReader.BaseStream.Position = lngHeaderPos - p_intBlkSize;
                            p_lngPos = p_objReader.BaseStream.Position;
                            if (null != eUpdatePercent)
                                eUpdatePercent(50);
                            objFileReader.Close();
                            objMemBlock.Close();
                            objMemBlock = null;
                            objFileReader = null;
                            btBuffer = null;
                            continue;
                        }
                        break;
                    }

                    // ReadRecord reads the block from its first byte; the Int32 test above had
                    // moved the stream on by four.
                    objMemBlock.Seek(0, SeekOrigin.Begin);
                    ReadRecord(ref objFileReader, p_intBlkSize);
                    if (false == blAddOnSide)
                        p_lngPos = p_lngPos + p_intBlkSize;
                    else
                        p_lngPos = p_lngPos - p_intBlkSize;
                    p_objReader.BaseStream.Position = p_lngPos;
                    ++intBlkCounter;
                    objFileReader.Close();
                    objMemBlock.Close();
                    objMemBlock = null;
                    objFileReader = null;
                    btBuffer = null;
                }
                catch (Exception objEx)
                {
                    m_objLogFile.Error(objEx.Message);
                    m_objLogFile.Error(objEx.StackTrace);
                    break; //a block that can't be reached, such as one before the image's start, ends the walk
                }
            }
        }

        #region Read Record
       
        private bool ReadRecord(ref BinaryReader p_objReader)
        {
            bool blStatus = false;

            long lngTmpPos = 0;
            short intMdlDateLen = 0;
            SysFolder objFolder = null;
            SysFile objFile = null;
            byte btDataType = 0;

            try
            {
                while (p_objReader.BaseStream.Position + 256 < p_objReader.BaseStream.Length)
                {
                    lngTmpPos = p_objReader.BaseStream.Position;
                    p_objReader.BaseStream.Position += 4;
                    intMdlDateLen = ReadInt16(p_objReader);

                    intMdlDateLen *= 2;
                    intMdlDateLen += 1;

                    if (1 == intMdlDateLen)
                    {
                        p_objReader.BaseStream.Position += 4;
                        continue;
                    }
                    else
                    {
                        if (intMdlDateLen > (4096 - p_objReader.BaseStream.Position) || intMdlDateLen < 0)
                        {
                            p_objReader.BaseStream.Position -= 4;
                            continue;
                        }

                        p_objReader.BaseStream.Position += intMdlDateLen;
                    }

                    //Read the record type
                    btDataType = p_objReader.ReadByte();
                    if (6 == btDataType)
                    {
                        p_objReader.BaseStream.Position += 10;
                        continue;
                    }
                    else if (1 != btDataType && 2 != btDataType)
                    {
                        continue;
                    }

                    //Obtain the start position of that record type
                    p_objReader.BaseStream.Position = lngTmpPos;

                    //Rereading record type
                    intMdlDateLen--;
                    if (1 == btDataType)
                    {
                        objFolder = ReadFolder(p_objReader, intMdlDateLen);
                        blStatus = true;
                    }
                    else if (2 == btDataType)
                    {
                        objFile = ReadFile(p_objReader, intMdlDateLen);
                        blStatus = true;
                    }

                    if (2 == btDataType)
                    {
                        p_objReader.BaseStream.Position += 142;
                        lngTmpPos = p_objReader.BaseStream.Position;
                    }
                    else if (1 == btDataType)
                    {
                        if (null != objFolder && !string.IsNullOrEmpty(objFolder.FolderPath) && !objFolder.FolderPath.Contains("\\"))
                        {
                            p_objReader.BaseStream.Position += 76;
                            lngTmpPos = p_objReader.BaseStream.Position;
                        }
                        else
                        {
                            p_objReader.BaseStream.Position += 66;
                            lngTmpPos = p_objReader.BaseStream.Position;
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }

            return blStatus;
        }

        /// <summary>
        /// Read Record Sizes
        /// </summary>
        /// <param name="p_objReader"></param>
        /// <returns></returns>
        private List<ushort> GetRecordSizes(BinaryReader p_objReader)
        {
            // Derives record sizes from big-endian 16-bit values near the end of the block,
            // starting 20 bytes before its end and moving toward its start. Each step reads two
            // adjacent values and keeps their difference, then backs up 6 bytes, so the next
            // pair's second value is this pair's first. Example: 0x0100 at length - 22 and 0x00C0
            // at length - 20 give a size of 64. The walk stops on a difference above 1024 or below
            // 0, or after a pair whose first value is 0.
            List<ushort> p_objList = new List<ushort>();
            ushort offset = 1;
            ushort freespace;

            try
            {
                p_objReader.BaseStream.Position = p_objReader.BaseStream.Length - 20;
                while (offset != 0)
                {
                    offset = (ushort)ReadUInt16(p_objReader);
                    freespace = (ushort)ReadUInt16(p_objReader);

                    // The ushort cast turns most negative differences into values above 1024; the
                    // second test catches the rest.
                    if ((ushort)(offset - freespace) > 1024 || (offset - freespace < 0))
                    {
                        break;
                    }

                    p_objList.Add((ushort)(offset - freespace));
                    p_objReader.BaseStream.Position -= 6;
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }

            return p_objList;
        }

        /// <summary>
        /// Walks the block's records in order, using the sizes from GetRecordSizes and starting at
        /// the current position, the block's first byte. For each record it skips 4 bytes, reads a
        /// big-endian 16-bit count n, and skips 2n + 1 bytes to read a one-byte type. Type 1 goes
        /// to ReadFolder and type 2 to ReadFile, each given 2n as the name length after the stream
        /// is put back at the record start. Every other case moves on to the next record start.
        /// Returns true if any folder or file was read.
        /// </summary>
        private bool ReadRecord(ref BinaryReader p_objReader, int p_intBlkSize)
        {
            bool blStatus = false;

            long lngTmpPos = 0;
            short intMdlDateLen = 0;
            SysFolder objFolder = null;
            SysFile objFile = null;
            byte btDataType = 0;
            List<ushort> lstRecordSizes = null;
            try
            {
                lngTmpPos = p_objReader.BaseStream.Position;
                lstRecordSizes = GetRecordSizes(p_objReader);
                p_objReader.BaseStream.Position = lngTmpPos;
                foreach (ushort size in lstRecordSizes)
                {
                    if (m_StopScan)
                        return false;
                    lngTmpPos = p_objReader.BaseStream.Position;
                    p_objReader.BaseStream.Position += 4;
                    intMdlDateLen = ReadInt16(p_objReader);

                    // The compound assignment wraps in 16 bits, so a large count can turn
                    // negative, which the < 0 test below catches. Example: n = 5 gives 11 bytes to
                    // skip and a name length of 10 for the readers.
                    intMdlDateLen *= 2;
                    intMdlDateLen += 1;

                    if (1 == intMdlDateLen)
                    {
                        p_objReader.BaseStream.Position = lngTmpPos + size;
                        continue;
                    }
                    else
                    {
                        // The position is measured from the block start and is 6 bytes past the
                        // record start here, so this compares the skip with what is left of the
                        // block.
                        if (intMdlDateLen > (p_intBlkSize - p_objReader.BaseStream.Position) || intMdlDateLen < 0)
                        {
                            p_objReader.BaseStream.Position = lngTmpPos + size;
                            continue;
                        }

                        p_objReader.BaseStream.Position += intMdlDateLen;
                    }

                    //Read the record type
                    btDataType = p_objReader.ReadByte();
                    if (6 == btDataType)
                    {
                        p_objReader.BaseStream.Position = lngTmpPos + size;
                        continue;
                    }
                    else if (1 != btDataType && 2 != btDataType)
                    {
                        p_objReader.BaseStream.Position = lngTmpPos + size;
                        continue;
                    }

                    //Obtain the start position of that record type
                    p_objReader.BaseStream.Position = lngTmpPos;

                    //Reading record type
                    intMdlDateLen--;
                    if (1 == btDataType)
                    {
                        objFolder = ReadFolder(p_objReader, intMdlDateLen);
                        blStatus = true;
                    }
                    else if (2 == btDataType)
                    {
                        objFile = ReadFile(p_objReader, intMdlDateLen);
                        blStatus = true;
                    }
                    // Always resumes at the next record start, wherever ReadFolder or ReadFile
                    // left the stream.
                    p_objReader.BaseStream.Position = lngTmpPos + size;


                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }

            return blStatus;
        }

        /// <summary>
        /// Read file attributes
        /// </summary>
        /// <param name="p_objReader">Reader to read bytes of attributes</param>
        /// <param name="f_intNameLen">Length of name</param>
        /// <returns></returns>
        private SysFile ReadFile(BinaryReader p_objReader, short f_intNameLen)
        {
            // Reads one file record from its start: parent folder id, a 2-byte skip, a UTF-16
            // big-endian name of f_intNameLen bytes, the file's node number, dates, ActualSize, a
            // size field, then a list of extents. Each extent is a start block and a block count
            // scaled by 4096, with 8 × 4096 added to the start, giving absolute image positions
            // Read can seek to. Example: start 10, count 3 give offset 73728 and size 12288. A
            // file whose parent is not raised yet waits in IDToObjMap and m_lstWaitingIds.
            SysFile objFile = null;
            long lngBlkIndex = 0;
            long lngBlkBlkCount = 0;
            string strDrctName = string.Empty;
            FolderID objParentFolderId = null;
            long lngTmpPos = 0;
            try
            {
                objFile = new SysFile();
                objParentFolderId = new FolderID();
                objFile.FileID = new FileID();
                objFile.ParentFolderIDs = new List<FolderID>();

                objParentFolderId.FolderNodeNumber = ReadUInt32(p_objReader);
                objParentFolderId.PartitionID = LstPartitions[0].PartitionID;
                p_objReader.BaseStream.Position += 2;
                // NUL padding is trimmed and invalid file-name characters are replaced before the
                // name is used in backslash-joined paths.
                objFile.Name = System.Text.Encoding.BigEndianUnicode.GetString(p_objReader.ReadBytes(f_intNameLen)).Trim('\0');
                objFile.Name = RemoveInvalidCharsFromFileName(objFile.Name);
                objFile.ShortName = objFile.Name;
                p_objReader.BaseStream.Position += 8;
                objFile.FileID.FileNodeNumber = ReadUInt32(p_objReader);
                objFile.FileID.ParentFolderID = objParentFolderId;
                // A uint argument converts to both long and double, and C# prefers long, so the
                // instance FromUnixTime(long) with its fixed offset is the overload that runs
                // here.
                objFile.Created = FromUnixTime(ReadUInt32(p_objReader));
                objFile.Modified = FromUnixTime(ReadUInt32(p_objReader));
                p_objReader.BaseStream.Position += 4;
                objFile.LastAccess = FromUnixTime(ReadUInt32(p_objReader));

                p_objReader.BaseStream.Position += 64;
                objFile.ActualSize = ReadUInt32(p_objReader);
                p_objReader.BaseStream.Position += 5;
                objFile.SizeOnDisk = ReadUInt32(p_objReader);
                // Example: a stored 256 becomes a SizeOnDisk of 4096. Sizes is replaced by the
                // extent list below, so only SizeOnDisk keeps this value.
                objFile.SizeOnDisk = objFile.SizeOnDisk << 4;
                objFile.Sizes = new List<long>();
                objFile.Sizes.Add(objFile.SizeOnDisk);
                objFile.ParentFolderIDs.Add(objParentFolderId);
                objFile.FilePath = new List<string>();
                strDrctName = string.Empty;
                // From an empty start GetParentName yields Dir\Sub\ on success, so FilePath
                // becomes Dir\Sub\name; on failure the string stays empty and FilePath is just the
                // name, which ProcessWaitingFiles completes later.
                if (!GetParentName((int)objFile.ParentFolderIDs[0].FolderNodeNumber, ref strDrctName))
                {
                    if (!m_lstWaitingIds.Contains((int)objFile.FileID.FileNodeNumber))
                        m_lstWaitingIds.Add((int)objFile.FileID.FileNodeNumber);
                    // A waiting file is put in IDToObjMap so its id is known; a node number
                    // already present makes Add throw, and the catch logs it.
                    IDToObjMap.Add(objFile.FileID.FileNodeNumber, objFile);
                }
                objFile.FilePath.Add(strDrctName + objFile.Name);


                p_objReader.BaseStream.Position -= 1; //To skip -0x01 or Bytes[1]


                objFile.Offsets = new List<long>();
                objFile.Sizes = new List<long>();

                while (true)
                {
                    lngBlkIndex = ReadUInt32(p_objReader);
                    // lngTmpPos marks the position right after the first start-block value, and
                    // the stream is returned there at the end.
                    if (0 == objFile.Offsets.Count)
                        lngTmpPos = p_objReader.BaseStream.Position;
                    // A zero start block ends the extent list.
                    if (0 == lngBlkIndex)
                        break;
                    lngBlkIndex *= 4096;
                    lngBlkIndex += (8*4096);

                    objFile.Offsets.Add(lngBlkIndex);
                    lngBlkBlkCount = ReadUInt32(p_objReader);
                    lngBlkBlkCount *= 4096;
                    objFile.Sizes.Add(lngBlkBlkCount);
                }

                // Only files that are not waiting and whose parent is raised are filtered now;
                // waiting files reach ApplyFilter through ProcessWaitingFiles.
                if (!m_lstWaitingIds.Contains((int)objFile.FileID.FileNodeNumber) && m_lstRaisedIds.Contains((int)objFile.FileID.ParentFolderID.FolderNodeNumber))
                    ApplyFilter(objFile);
                p_objReader.BaseStream.Position = lngTmpPos;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            return objFile;
        }

        /// <summary>
        /// Goes over a copy of m_lstWaitingIds, so entries can be removed during the loop. A file
        /// whose parent folder has been raised since then gets its directory chain put in front of
        /// its stored name, leaves the waiting list and is passed to ApplyFilter. Files whose
        /// parent never gets raised stay waiting and are never reported.
        /// </summary>
        private void ProcessWaitingFiles()
        {
            object objFile = null;
            string strDrctName = string.Empty;
            try
            {
                foreach (var intId in m_lstWaitingIds.ToArray())
                {
                    objFile = null;
                    if (IDToObjMap.ContainsKey(intId))
                        IDToObjMap.TryGetValue(intId, out objFile);

                    if (null != objFile)
                    {
                        SysFile p_objFile = (SysFile)objFile;
                        if (m_lstRaisedIds.Contains((int)p_objFile.FileID.ParentFolderID.FolderNodeNumber))
                        {
                            strDrctName = string.Empty;
                            GetParentName((int)p_objFile.FileID.ParentFolderID.FolderNodeNumber, ref strDrctName);
                            string strVal = p_objFile.FilePath[0];
                            // TrimStart drops any leading backslash from the stored name, because
                            // the directory chain put in front of it already ends with one.
                            p_objFile.FilePath[0] = strDrctName + strVal.TrimStart('\\');

                            // no longer waiting: ApplyFilter adds it to the maps itself
                            IDToObjMap.Remove(intId);
                            m_lstWaitingIds.Remove(intId);
                            ApplyFilter(p_objFile);
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        /// <summary>
        /// Decides whether a file from the raw walk is kept. Unless ScanFilter.ALL is set, the text
        /// from the last dot on is compared, ignoring case, with the extensions whose flags are on
        /// (EML covers both .eml and .emlx); names without a dot are dropped. A kept file new to
        /// IDToObjMap is stored, saved synchronously in recover mode, listed under its parent and
        /// reported; a repeated node number is only logged. With ALL set, every file is reported,
        /// and a repeated node number is saved and reported again without a second store.
        /// </summary>
        private void ApplyFilter(SysFile p_objFile)
        {
            string strSavePath = string.Empty;
            try
            {
                if (false == m_objScanParams.ScanFilter.ALL)
                {
                    if (!string.IsNullOrEmpty(p_objFile.Name) && p_objFile.Name.Contains("."))
                    {
                        string strExt = p_objFile.Name.Substring(p_objFile.Name.LastIndexOf("."));
                        if (!string.IsNullOrEmpty(strExt))
                        {
                            if ((true == m_objScanParams.ScanFilter.EDB && strExt.Equals(".edb", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.OST && strExt.Equals(".ost", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.PST && strExt.Equals(".pst", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.BAT && strExt.Equals(".bat", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.DBX && strExt.Equals(".dbx", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.MBOX && strExt.Equals(".mbox", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.EML && strExt.Equals(".eml", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.EML && strExt.Equals(".emlx", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.MSG && strExt.Equals(".msg", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.NSF && strExt.Equals(".nsf", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.OLM && strExt.Equals(".olm", StringComparison.OrdinalIgnoreCase)))
                            {
                                if (!IDToObjMap.ContainsKey(p_objFile.FileID.FileNodeNumber))
                                {
                                    IDToObjMap.Add(p_objFile.FileID.FileNodeNumber, p_objFile);
                                    if (SCAN_MODE.RECOVER == m_objScanParams.ScanMode)
                                    {
                                        var objParam = new SaveFileParam();
                                        objParam.m_objDone = new ManualResetEvent(false);
                                        objParam.m_objFile = p_objFile;
                                        objParam.m_strSavedFilePath = string.Empty;
                                        SaveFile(objParam);

                                        // In recover mode FolderPath is the display path of the
                                        // file's directory: the prefix plus FilePath[0] with its
                                        // last segment removed. Example: a.dmg, Device0 and
                                        // Users\x\b.pst give \a.dmg\Device0\Root-Folder0\Users\x.
                                        string strFolderPath = "\\" + Path.GetFileName(FilePath);
                                        strFolderPath = strFolderPath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + p_objFile.FilePath[0];
                                        strFolderPath = strFolderPath.Remove(strFolderPath.LastIndexOf("\\"), strFolderPath.Length - strFolderPath.LastIndexOf("\\"));
                                        p_objFile.FolderPath = strFolderPath;
                                        p_objFile.SavedFilePath = objParam.m_strSavedFilePath;
                                    }
                                    AddToCollection(p_objFile);
                                    // Only files no longer waiting for a parent are reported.
                                    if (!m_lstWaitingIds.Contains((int)p_objFile.FileID.FileNodeNumber))
                                    {
                                        if (null != eFileFound)
                                            eFileFound(p_objFile);
                                    }
                                }
                                else
                                {
                                    //Dupliacte
                                    if (null != p_objFile.FilePath && 0 < p_objFile.FilePath.Count)
                                        m_objLogFile.Error("Duplicate File ID : " + p_objFile.FileID.FileNodeNumber + " Name : " + p_objFile.Name + " Path : " + p_objFile.FilePath[0].ToString());
                                    else
                                        m_objLogFile.Error("Duplicate File ID : " + p_objFile.FileID.FileNodeNumber + " Name : " + p_objFile.Name);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!IDToObjMap.ContainsKey(p_objFile.FileID.FileNodeNumber))
                    {

                        // In this branch the file is listed under its parent before it is stored
                        // in IDToObjMap; both happen before any save.
                        AddToCollection(p_objFile);

                        IDToObjMap.Add(p_objFile.FileID.FileNodeNumber, p_objFile);

                        if (SCAN_MODE.RECOVER == m_objScanParams.ScanMode)
                        {
                            var objParam = new SaveFileParam();
                            objParam.m_objDone = new ManualResetEvent(false);
                            objParam.m_objFile = p_objFile;
                            objParam.m_strSavedFilePath = string.Empty;
                            SaveFile(objParam);

                            string strFolderPath = "\\" + Path.GetFileName(FilePath);
                            strFolderPath = strFolderPath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + p_objFile.FilePath[0];
                            strFolderPath = strFolderPath.Remove(strFolderPath.LastIndexOf("\\"), strFolderPath.Length - strFolderPath.LastIndexOf("\\"));
                            p_objFile.FolderPath = strFolderPath;
                            p_objFile.SavedFilePath = objParam.m_strSavedFilePath;
                        }

                        if (null != eFileFound)
                            eFileFound(p_objFile);
                    }
                    else
                    {
                        // A node number already in IDToObjMap is still saved and reported again in
                        // ALL mode.
                        if (SCAN_MODE.RECOVER == m_objScanParams.ScanMode)
                        {
                            var objParam = new SaveFileParam();
                            objParam.m_objDone = new ManualResetEvent(false);
                            objParam.m_objFile = p_objFile;
                            objParam.m_strSavedFilePath = string.Empty;
                            SaveFile(objParam);
                            string strFolderPath = "\\" + Path.GetFileName(FilePath);
                            strFolderPath = strFolderPath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + p_objFile.FilePath[0];
                            strFolderPath = strFolderPath.Remove(strFolderPath.LastIndexOf("\\"), strFolderPath.Length - strFolderPath.LastIndexOf("\\"));
                            p_objFile.FolderPath = strFolderPath;
                            p_objFile.SavedFilePath = objParam.m_strSavedFilePath;
                        }
                        if (null != eFileFound)
                            eFileFound(p_objFile);
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        /// <summary>
        /// Same extension filter as the other overload, for entries reported by SevenZipSharp;
        /// p_objFileInfo goes to SaveFile so it can find the extracted copy. In filtered mode the
        /// save runs on a thread-pool thread and this method blocks on m_objDone; repeated node
        /// numbers are skipped without a log entry. In ALL mode a new file is stored and listed,
        /// and every file, repeated or not, is saved synchronously and reported.
        /// </summary>
        private void ApplyFilter(SysFile p_objFile, ArchiveFileInfo p_objFileInfo)
        {
            string strSavePath = string.Empty;
            try
            {
                if (false == m_objScanParams.ScanFilter.ALL)
                {
                    if (!string.IsNullOrEmpty(p_objFile.Name) && p_objFile.Name.Contains("."))
                    {
                        string strExt = p_objFile.Name.Substring(p_objFile.Name.LastIndexOf("."));
                        if (!string.IsNullOrEmpty(strExt))
                        {
                            if ((true == m_objScanParams.ScanFilter.EDB && strExt.Equals(".edb", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.OST && strExt.Equals(".ost", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.PST && strExt.Equals(".pst", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.BAT && strExt.Equals(".bat", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.DBX && strExt.Equals(".dbx", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.MBOX && strExt.Equals(".mbox", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.EML && strExt.Equals(".eml", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.EML && strExt.Equals(".emlx", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.MSG && strExt.Equals(".msg", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.NSF && strExt.Equals(".nsf", StringComparison.OrdinalIgnoreCase))
                                || (true == m_objScanParams.ScanFilter.OLM && strExt.Equals(".olm", StringComparison.OrdinalIgnoreCase)))
                            {
                                if (!IDToObjMap.ContainsKey(p_objFile.FileID.FileNodeNumber))
                                {
                                    if (SCAN_MODE.RECOVER == m_objScanParams.ScanMode)
                                    {
                                        var objParam = new SaveFileParam();
                                        objParam.m_objDone = new ManualResetEvent(false);
                                        objParam.m_objFile = p_objFile;
                                        objParam.m_strSavedFilePath = string.Empty;
                                        objParam.m_objFileInfo = p_objFileInfo;
                                        // WaitOne returns only after SaveFile's finally block sets
                                        // m_objDone, so FolderPath and SavedFilePath below read a
                                        // finished save.
                                        ThreadPool.QueueUserWorkItem(new WaitCallback(SaveFile), objParam);
                                        objParam.m_objDone.WaitOne();

                                        string strFolderPath = "\\" + Path.GetFileName(FilePath);
                                        strFolderPath = strFolderPath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + p_objFile.FilePath[0];
                                        strFolderPath = strFolderPath.Remove(strFolderPath.LastIndexOf("\\"), strFolderPath.Length - strFolderPath.LastIndexOf("\\"));
                                        p_objFile.FolderPath = strFolderPath;
                                        p_objFile.SavedFilePath = objParam.m_strSavedFilePath;
                                    }

                                    IDToObjMap.Add(p_objFile.FileID.FileNodeNumber, p_objFile);
                                    AddToCollection(p_objFile);
                                    if (null != eFileFound)
                                        eFileFound(p_objFile);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (!IDToObjMap.ContainsKey(p_objFile.FileID.FileNodeNumber))
                    {
                        AddToCollection(p_objFile);
                        if (!IDToObjMap.ContainsKey(p_objFile.FileID.FileNodeNumber))
                            IDToObjMap.Add(p_objFile.FileID.FileNodeNumber, p_objFile);
                    }

                    if (SCAN_MODE.RECOVER == m_objScanParams.ScanMode)
                    {
                        var objParam = new SaveFileParam();
                        objParam.m_objDone = new ManualResetEvent(false);
                        objParam.m_objFile = p_objFile;
                        objParam.m_strSavedFilePath = string.Empty;
                        objParam.m_objFileInfo = p_objFileInfo;
                        SaveFile(objParam);
                        string strFolderPath = "\\" + Path.GetFileName(FilePath);
                        strFolderPath = strFolderPath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + p_objFile.FilePath[0];
                        strFolderPath = strFolderPath.Remove(strFolderPath.LastIndexOf("\\"), strFolderPath.Length - strFolderPath.LastIndexOf("\\"));
                        p_objFile.FolderPath = strFolderPath;
                        p_objFile.SavedFilePath = objParam.m_strSavedFilePath;
                    }

                    if (null != eFileFound)
                        eFileFound(p_objFile);
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        /// <summary>
        /// Uses exact type comparisons, so only SysFile and SysFolder instances are handled, and
        /// any other type, derived or not, is ignored. A file is appended to the child list of its
        /// first parent, and the list is created if needed. A folder only gets an empty list, so
        /// its later children have somewhere to go. A file with no ParentFolderIDs throws inside,
        /// and the catch logs it.
        /// </summary>
        private void AddToCollection(object p_objToAdd)
        {
            SysFile objFile = null;
            SysFolder objFolder = null;

            if (null == p_objToAdd)
                return;

            try
            {
                List<object> objList;

                if (p_objToAdd.GetType() == typeof(SysFile))
                {
                    objFile = (SysFile)p_objToAdd;
                    if (IDToSubObjsMap.ContainsKey(objFile.ParentFolderIDs[0].FolderNodeNumber))
                    {
                        objList = IDToSubObjsMap[objFile.ParentFolderIDs[0].FolderNodeNumber];
                        objList.Add(objFile);
                        IDToSubObjsMap[objFile.ParentFolderIDs[0].FolderNodeNumber] = objList;
                    }
                    else
                    {
                        objList = new List<object>();
                        objList.Add(objFile);
                        IDToSubObjsMap.Add(objFile.ParentFolderIDs[0].FolderNodeNumber, objList);
                    }
                }
                else if (p_objToAdd.GetType() == typeof(SysFolder))
                {
                    objFolder = (SysFolder)p_objToAdd;
                    if (!IDToSubObjsMap.ContainsKey(objFolder.FolderID.FolderNodeNumber))
                    {
                        objList = new List<object>();
                        IDToSubObjsMap.Add(objFolder.FolderID.FolderNodeNumber, objList);
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        private bool ProcessWaitingFldrs()
        {
            bool blRetFlag = false;

            if (null == m_lstWaiting || 0 == m_lstWaiting.Count)
                return true;

            List<SysFolder> lstToRemoveFrmWaiting = new List<SysFolder>();

            int intCounter = 0;
            try
            {
                foreach (var objTmpWaiting in m_lstWaiting)
                {
                    SysFolder objTmpFolder = objTmpWaiting;
                    if (m_lstRaisedIds.Contains((int)objTmpFolder.ParentFolderID))
                    {
                        m_lstRaisedIds.Add((int)objTmpFolder.FolderID.FolderNodeNumber);
                        lstToRemoveFrmWaiting.Add(objTmpFolder);
                        if (null != eFolderFound)
                            eFolderFound(objTmpFolder);
                    }
                    else if (!m_lstWaitingIds.Contains((int)objTmpFolder.ParentFolderID))
                    {
                        m_lstRaisedIds.Add((int)objTmpFolder.FolderID.FolderNodeNumber);
                        lstToRemoveFrmWaiting.Add(objTmpFolder);
                        if (null != eFolderFound)
                            eFolderFound(objTmpFolder);
                    }
                    intCounter++;
                }

                //Remove all items from waiting queue which are already added into hash table
                foreach (var objTmpFolder in lstToRemoveFrmWaiting)
                {
                    SysFolder objFolder = objTmpFolder;
                    m_lstWaiting.Remove(objFolder);
                    if (m_lstWaitingIds.Contains((int)objFolder.FolderID.FolderNodeNumber))
                        m_lstWaitingIds.Remove((int)objFolder.FolderID.FolderNodeNumber);
                }

                if (0 < m_lstWaiting.Count)
                    ProcessWaitingFldrs();
                else
                    blRetFlag = true;
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            finally
            {
                if (null != lstToRemoveFrmWaiting)
                {
                    lstToRemoveFrmWaiting.Clear();
                    lstToRemoveFrmWaiting = null;
                }
            }
            return blRetFlag;
        }
        #endregion

        /// <summary>
        /// Read folder attributes
        /// </summary>
        /// <param name="p_objReader">Reader to read bytes of attributes</param>
        /// <param name="f_intNameLen">Length of name</param>
        /// <returns></returns>
        private SysFolder ReadFolder(BinaryReader p_objReader, short f_intNameLen)
        {
            // Reads one folder record from its start: parent id, a 2-byte skip, the UTF-16
            // big-endian name and, after an 8-byte skip, the node number. A node number already in
            // IDToObjMap is logged as a duplicate and null is returned. Otherwise the dates are
            // read, the path is built through GetParentName and the folder is stored in both maps.
            // The first node 2 seen raises a partition event and a synthetic Root-Folder with id
            // 123456789, and node 2 is placed under it. Other folders wait in PendingFolders while
            // node 2 is unknown.
            SysFolder objFolder = null;
            string strParentName = string.Empty;
            try
            {
                objFolder = new SysFolder();
                objFolder.FolderID = new FolderID();
                objFolder.ParentFolderID = ReadUInt32(p_objReader);
                // A parent id of 1 marks the folder as Root and attaches it to the partition,
                // whose PartitionIdOrOffset becomes its parent id.
                if (1 == objFolder.ParentFolderID)
                {
                    objFolder.FolderType = SysFolderType.Root;
                    objFolder.ParentFolderID = LstPartitions[0].PartitionID.PartitionIdOrOffset;
                    objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;
                }
                else
                    objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;

                p_objReader.BaseStream.Position += 2;
                // Same decoding and cleanup of the name as in ReadFile.
                objFolder.Name = System.Text.Encoding.BigEndianUnicode.GetString(p_objReader.ReadBytes(f_intNameLen)).Trim('\0');

                objFolder.Name = RemoveInvalidCharsFromFileName(objFolder.Name);
                strParentName = objFolder.ShortName = objFolder.Name;

                p_objReader.BaseStream.Position += 8;
                objFolder.FolderID.FolderNodeNumber = ReadUInt32(p_objReader);
                // The duplicate test comes before the date reads, so a repeated record consumes
                // fewer bytes; ReadRecord(BinaryReader, int) moves to the next record start either
                // way.
                if (!IDToObjMap.ContainsKey(objFolder.FolderID.FolderNodeNumber))
                {
                    objFolder.Created = FromUnixTime(ReadUInt32(p_objReader));
                    objFolder.Modified = FromUnixTime(ReadUInt32(p_objReader));
                    p_objReader.BaseStream.Position += 4;
                    objFolder.LastAccess = FromUnixTime(ReadUInt32(p_objReader));

                    GetParentName((int)objFolder.ParentFolderID, ref strParentName);
                    objFolder.FolderPath = strParentName;

                    if (!IDToSubObjsMap.ContainsKey(objFolder.FolderID.FolderNodeNumber))
                    {
                        AddToCollection((SysFolder)objFolder);
                    }
                    IDToObjMap.Add(objFolder.FolderID.FolderNodeNumber, objFolder);

                    string strFilePath = "\\" + Path.GetFileName(FilePath);
                    // Only the first node 2 seen by this reader takes this branch, because
                    // intCntPartition is incremented at the branch's end.
                    if (objFolder.FolderID.FolderNodeNumber == 2 && intCntPartition == 0)
                    {


                        PartitionInfo p_objPartition = new PartitionInfo();
                        p_objPartition.PartitionLabel = "Device" + m_shrtDeviceCountr;
                        m_strPartitionLevel = p_objPartition.PartitionLabel;
                        p_objPartition.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                        if (null != ePartitionFound)
                            ePartitionFound(p_objPartition);

                        //To add an extra root node
                        if (0 == intCntPartition)
                        {
                            SysFolder p_objRootFolder = new SysFolder()
                            {
                                FolderType = SysFolderType.UserFolder,
                                Name = "Root-Folder" + m_shrtDeviceCountr
                                ,
                                FolderPath = strFilePath+ "\\" + LstPartitions[0].PartitionLabel +  "\\" + "Root-Folder" + m_shrtDeviceCountr
                                ,
                                ParentFolderID = LstPartitions[0].PartitionID.PartitionIdOrOffset,
                                FolderID = new FolderID()
                                {
                                    FolderNodeNumber = 123456789,
                                    PartitionID = LstPartitions[0].PartitionID
                                }
                            };
                            // Node 2 is marked raised here, but it is reported at the end of the
                            // method, after the synthetic root, so a receiver gets the parent
                            // before its child.
                            if (!m_lstRaisedIds.Contains((int)objFolder.FolderID.FolderNodeNumber))
                                m_lstRaisedIds.Add((int)objFolder.FolderID.FolderNodeNumber);
                            if (null != eFolderFound)
                                eFolderFound(p_objRootFolder);
                          }

                        objFolder.FolderType = SysFolderType.UserFolder;
                        if(0 == intCntPartition)
                            objFolder.ParentFolderID = 123456789;
                        objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;
                        objFolder.FolderPath = strFilePath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + objFolder.FolderPath;
                        intCntPartition++;
                    }
                    else
                    {
                        objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;
                        objFolder.FolderPath = strFilePath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + objFolder.FolderPath;
                    }

                    // A folder other than node 2 waits while node 2 has not been read, because its
                    // path could not reach the top yet; it is also queued when its name equals its
                    // already-prefixed FolderPath. ProcPendingObjects raises queued folders after
                    // the walk.
                    if ((objFolder.FolderID.FolderNodeNumber != 2 && !IDToObjMap.ContainsKey(2)) || (objFolder.FolderID.FolderNodeNumber != 2 && (null != objFolder && !string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals(objFolder.FolderPath))))
                    {
                        if (null == PendingFolders)
                            PendingFolders = new Queue<long>();
                        PendingFolders.Enqueue(objFolder.FolderID.FolderNodeNumber);

                    }
                    else
                    {
                        if (!m_lstRaisedIds.Contains((int)objFolder.FolderID.FolderNodeNumber))
                            m_lstRaisedIds.Add((int)objFolder.FolderID.FolderNodeNumber);
                        if (null != eFolderFound)
                            eFolderFound(objFolder);
                    }
                }
                else
                {
                    m_objLogFile.Error("Folder " + objFolder.Name + " found duplicate ignored");
                    objFolder = null;
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            return objFolder;
        }
        /// <summary>
        /// Built with DateTimeKind.Unspecified, unlike the UTC epoch in FromUnixTime(long); only
        /// the two static helpers below use it.
        /// </summary>
        private static DateTime UnixEpoch
        {
            get { return new DateTime(1970, 1, 1); }
        }

        /// <summary>
        /// Inside this assembly, int, uint and long arguments bind to the internal
        /// FromUnixTime(long) instead, so this overload runs for floating-point arguments.
        /// </summary>
        public static DateTime FromUnixTime(double unixTime)
        {
            return UnixEpoch.AddSeconds(unixTime);
        }

        /// <summary>
        /// Converts a date to Unix time
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public static double ToUnixTime(DateTime dateTime)
        {
            // Seconds since UnixEpoch. DateTime subtraction ignores Kind, so a UTC and a local
            // value with the same clock reading give the same result.
            return (dateTime - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// Removes every x, parses the rest as hexadecimal and subtracts 2082844800, giving a count
        /// of seconds. Example: 7c25b080 is 2082844800 and gives 0. Input that fails to parse
        /// leaves num at 0 and returns -2082844800.
        /// </summary>
        public static long ParseHexString_toticks(string hexNumber)
        {
            hexNumber = hexNumber.Replace("x", string.Empty);
            long num = 0;
            Int64.TryParse(hexNumber, System.Globalization.NumberStyles.HexNumber, null, out num);
            num -= 2082844800;
            return num;
        }
        /// <summary>
        /// Turns a raw date from the image into a UTC DateTime. The value goes to hex and straight
        /// back, which returns the same number for any long; the fixed offset is then subtracted,
        /// and the rest is added as seconds to the UTC epoch built here. Example: a raw value of
        /// 2082844800 + 86400 gives one day after that epoch. An exception is logged and returns
        /// DateTime.MinValue.
        /// </summary>
        internal DateTime FromUnixTime(long unixTime)
        {
            DateTime dt = DateTime.MinValue;
            try
            {
                string l_str = unixTime.ToString("x");
                long l_num = ParseHexString_toticks(l_str);
                DateTime l_dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                dt = l_dt.AddSeconds(l_num);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            return dt;
        }

        /// <summary>
        /// Read HFS Header attributes
        /// </summary>
        /// <param name="p_objReader">Reader to read bytes of attributes</param>
        /// <returns></returns>
        private DMGCommonStructure.HFSStruct ReadHFSHeader(BinaryReader p_objReader)
        {
            // Reads a 512-byte volume header from the current position, every field big-endian:
            // 112 bytes of fixed fields, from the signature through the eight finder words, then
            // five 80-byte fork records. Each fork record holds a logical size, a clump size, a
            // block total and eight (start block, block count) extents. ReadRWDmg uses only the
            // first extent of the third fork. An exception leaves the fields not yet read at their
            // defaults.
            DMGCommonStructure.HFSStruct objHFSHeader = new DMGCommonStructure.HFSStruct();

            try
            {
                objHFSHeader.m_intHFSSig = ReadUInt16(p_objReader);
                objHFSHeader.m_intHFSVersion = ReadUInt16(p_objReader);

                objHFSHeader.m_intAttributes = ReadUInt32(p_objReader);
                objHFSHeader.m_intLastMountedVer = ReadUInt32(p_objReader);
                objHFSHeader.m_intJournalInfoBlk = ReadUInt32(p_objReader);
                objHFSHeader.m_dtCreated = FromUnixTime(ReadUInt32(p_objReader));
                objHFSHeader.m_dtModified = FromUnixTime(ReadUInt32(p_objReader));
                objHFSHeader.m_dtBackup = FromUnixTime(ReadUInt32(p_objReader));
                objHFSHeader.m_dtChecked = FromUnixTime(ReadUInt32(p_objReader));

                objHFSHeader.m_intFileCnt = ReadUInt32(p_objReader);
                objHFSHeader.m_intFoldrCnt = ReadUInt32(p_objReader);

                objHFSHeader.m_intBlkSize = ReadUInt32(p_objReader);
                objHFSHeader.m_intTotalBlk = ReadUInt32(p_objReader);
                objHFSHeader.m_intFreeBlks = ReadUInt32(p_objReader);
                objHFSHeader.m_intNextAlloc = ReadUInt32(p_objReader);

                objHFSHeader.m_intSrcClmpSize = ReadUInt32(p_objReader);
                objHFSHeader.m_intDataClmpSize = ReadUInt32(p_objReader);

                objHFSHeader.m_intNextCatID = ReadUInt32(p_objReader);

                objHFSHeader.m_intWriteCnt = ReadUInt32(p_objReader);

                objHFSHeader.m_intEncdngBtMp = ReadUInt64(p_objReader);

                objHFSHeader.m_intFinderInfo = new uint[8];
                for (var intIndex = 0; intIndex < 8; intIndex++)
                    objHFSHeader.m_intFinderInfo[intIndex] = ReadUInt32(p_objReader);

                objHFSHeader.m_BlkDataInfo = new DMGCommonStructure.HFSPlusForkData[5];
                for (var intIndex = 0; intIndex < 5; intIndex++)
                {
                    objHFSHeader.m_BlkDataInfo[intIndex].m_lngLogicalSize = ReadUInt64(p_objReader);
                    objHFSHeader.m_BlkDataInfo[intIndex].m_intClmpSize = ReadUInt32(p_objReader);
                    objHFSHeader.m_BlkDataInfo[intIndex].m_intTotalBlk = ReadUInt32(p_objReader);

                    objHFSHeader.m_BlkDataInfo[intIndex].m_DataBlks = new DMGCommonStructure.BlkInfo[8];
                    for (var intBlkCounter = 0; intBlkCounter < 8; intBlkCounter++)
                    {
                        objHFSHeader.m_BlkDataInfo[intIndex].m_DataBlks[intBlkCounter].m_intStartBlk = ReadUInt32(p_objReader);
                        objHFSHeader.m_BlkDataInfo[intIndex].m_DataBlks[intBlkCounter].m_intBlkCnt = ReadUInt32(p_objReader);
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }

            return objHFSHeader;
        }

        /// <summary>
        /// Read partiton details attributes
        /// </summary>
        /// <param name="p_objReader">Reader to read bytes of attributes</param>
        /// <returns></returns>
        private DMGCommonStructure.PartitionMapInfo ReadPartInfo(BinaryReader p_objReader)
        {
            // Reads an 80-byte partition map entry, big-endian: signature, a reserved word, entry
            // count, start sector and size, then 32-byte name and type fields. The name and type
            // are decoded as UTF-8 with trailing NULs removed, which ReadRWDmg compares with disk
            // image and Apple_HFS.
            DMGCommonStructure.PartitionMapInfo PartInfo = null;

            try
            {
                PartInfo = new DMGCommonStructure.PartitionMapInfo();
                PartInfo.m_intSig = ReadUInt16(p_objReader);
                PartInfo.m_intReserved1 = ReadUInt16(p_objReader);
                PartInfo.m_intNoOfPart = ReadUInt32(p_objReader);
                PartInfo.m_intStartSect = ReadUInt32(p_objReader);
                PartInfo.m_intSizeOfPart = ReadUInt32(p_objReader);

                PartInfo.m_dtName = System.Text.Encoding.UTF8.GetString(p_objReader.ReadBytes(32)).TrimEnd('\0');
                PartInfo.m_dtType = System.Text.Encoding.UTF8.GetString(p_objReader.ReadBytes(32)).TrimEnd('\0');
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }

            return PartInfo;
        }
        #endregion

        #endregion

        #region IStorageReader Members

        /// <summary>
        /// This method will be used to search the data in the given folder structure
        /// </summary>
        /// <param name="p_objSearchParams">Object containing search parameters</param>
        public void Search(SearchReaderParams p_objSearchParams)
        {
            // Raises eFileFound for the SysFile and EDBFile children of each folder in
            // FoldersToSearch. With a FilterType other than none, the chosen date (created,
            // modified or lastaccess, matched by name ignoring case) must lie within From and To
            // inclusive. The name must then contain TextToSearch ignoring case, or TextToSearch
            // must be empty. With none, only the name test applies, and an empty TextToSearch
            // reports nothing. Each entry must be a SysFolder or null: foreach casts every one,
            // and another type throws, which the catch logs, ending the search.
            List<object> lstFoldersToSearch = null;
            object[] objlstFiles = null;
            DateTime dtFilterTime = DateTime.MinValue;
            SysFile objFile = null;
            EDBFile objEDBFile = null;
            try
            {
                if (null == p_objSearchParams || null == (List<object>)p_objSearchParams.FoldersToSearch)
                {
                    return;
                }

                lstFoldersToSearch = p_objSearchParams.FoldersToSearch;

                foreach (SysFolder obj in lstFoldersToSearch)
                {
                    objlstFiles = null;
                    if (null != obj && null != obj.FolderID && IDToSubObjsMap.ContainsKey(obj.FolderID.FolderNodeNumber))
                        objlstFiles = IDToSubObjsMap[obj.FolderID.FolderNodeNumber].ToArray();

                    if (null != objlstFiles && 0 < objlstFiles.Length)
                    {
                        foreach (var tmp in objlstFiles)
                        {
                            if (null != tmp && tmp.GetType() == typeof(SysFile))
                            {
                                objFile = (SysFile)tmp;

                                if (!(p_objSearchParams.FilterType.ToString().ToLower().Equals("none")))
                                {
                                    if ((p_objSearchParams.FilterType.ToString().ToLower().Equals("created")))
                                        dtFilterTime = objFile.Created;
                                    else if ((p_objSearchParams.FilterType.ToString().ToLower().Equals("modified")))
                                        dtFilterTime = objFile.Modified;
                                    else if ((p_objSearchParams.FilterType.ToString().ToLower().Equals("lastaccess")))
                                        dtFilterTime = objFile.LastAccess;

                                    if (dtFilterTime >= p_objSearchParams.From && dtFilterTime <= p_objSearchParams.To)
                                    {
                                        if (!string.IsNullOrEmpty(objFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) && objFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
                                        {
                                            if (null != eFileFound)
                                                eFileFound(objFile);
                                        }
                                        else if (string.IsNullOrEmpty(p_objSearchParams.TextToSearch))
                                        {
                                            if (null != eFileFound)
                                                eFileFound(objFile);
                                        }
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(objFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) && objFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
                                    {
                                        if (null != eFileFound)
                                            eFileFound(objFile);
                                    }
                                }
                            }
                            else if (null != tmp && tmp.GetType() == typeof(EDBFile))
                            {
                                objEDBFile = (EDBFile)tmp;

                                if (!(p_objSearchParams.FilterType.ToString().ToLower().Equals("none")))
                                {
                                    if ((p_objSearchParams.FilterType.ToString().ToLower().Equals("created")))
                                        dtFilterTime = objEDBFile.Created;
                                    else if ((p_objSearchParams.FilterType.ToString().ToLower().Equals("modified")))
                                        dtFilterTime = objEDBFile.Modified;
                                    else if ((p_objSearchParams.FilterType.ToString().ToLower().Equals("lastaccess")))
                                        dtFilterTime = objEDBFile.LastAccess;

                                    if (dtFilterTime >= p_objSearchParams.From && dtFilterTime <= p_objSearchParams.To)
                                    {
                                        if (!string.IsNullOrEmpty(objEDBFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) && objEDBFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
                                        {
                                            if (null != eFileFound)
                                                eFileFound(objEDBFile);
                                        }
                                        else if (string.IsNullOrEmpty(p_objSearchParams.TextToSearch))
                                        {
                                            if (null != eFileFound)
                                                eFileFound(objEDBFile);
                                        }
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(objEDBFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) && objEDBFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
                                    {
                                        if (null != eFileFound)
                                            eFileFound(objEDBFile);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception p_objEx)
            {
                m_objLogFile.Error(p_objEx.Message);
                m_objLogFile.Error(p_objEx.StackTrace);
            }
        }

        /// <summary>
        /// Serialization is not supported by this reader
        /// </summary>
        /// <param name="filePath">File path where results to be serialized</param>
        /// <returns>always false</returns>
        public bool Serialize(string p_filePath)
        {
            return false;
        }

        /// <summary>
        /// Only sets the flag; the scan ends when its current loop next checks the flag.
        /// </summary>
        public void StopScan()
        {
            m_StopScan = true;
        }


        #region File Found
        /// <summary>
        /// Raised from ApplyFilter, GetFolderFiles and Search; handlers run inline in the method
        /// that raises them, so their time adds to that call.
        /// </summary>
        public event FileFound eFileFound;
        #endregion

        #region Folder Found
        /// <summary>
        /// Also raised for the synthetic Root-Folder node with id 123456789, whose parent id is the
        /// partition's PartitionIdOrOffset.
        /// </summary>
        public event FolderFound eFolderFound;
        #endregion

        #region Update Progress
        /// <summary>
        /// Receives whole percentages: fixed milestones on the raw path, and on the extraction path
        /// 1, then ScannedFiles over TotalFiles values from 2 to 100, then 100.
        /// </summary>
        public event UpdateProgress eUpdatePercent;
        #endregion

        #region Partition Found
        /// <summary>
        /// Raised once per reader, when the top folder is first met, with a PartitionInfo carrying
        /// the constructor's partition id.
        /// </summary>
        public event PartitionFound ePartitionFound;
        #endregion

        #endregion

        #region Extract

        /// <summary>
        /// Extraction path of Scan. An ISO-format image goes straight to ExtractFiles. Any other
        /// format is first unpacked whole into the extraction folder, and the first top-level file
        /// whose name ends in hfs or hfsx, ignoring case, becomes HFSFilePath and is opened as a
        /// second archive for ExtractFiles. Both extractors are disposed in finally. A stop request
        /// during the file scan returns before ExtractFiles and the final 100 percent.
        /// </summary>
        private void ExtractFrmDmg()
        {
            string strExtractPath = null;
            string strTmpPath = null;
            SevenZipExtractor objExtractor = null;
            SevenZipExtractor objHFSExtractor = null;
            List<string> lstExtractedFiles = null;
            try
            {
                objExtractor = new SevenZipExtractor(FilePath);
                if (m_IsOLKFlag)
                    strExtractPath = TmpStorage;
                else
                    strExtractPath = TmpStorage + Path.DirectorySeparatorChar + "OlKIdentity";

                if (InArchiveFormat.Iso == objExtractor.Format)
                    ExtractFiles(ref strTmpPath, ref objExtractor);
                else
                {
                    lstExtractedFiles = new List<string>();
                    objExtractor.ExtractArchive(strExtractPath);
                    // Directory.GetFiles without a search option lists only the top level of the
                    // extraction folder.
                    foreach (string strExtractedFile in Directory.GetFiles(strExtractPath))
                    {
                        if (m_StopScan)
                        {
                            m_StopScan = false;
                            return;
                        }
                        lstExtractedFiles.Add(strExtractedFile);
                        // Only the first match is taken; HFSFilePath then stays set on the reader
                        // for ExtrctFrmArch.
                        if (string.IsNullOrEmpty(HFSFilePath) && (strExtractedFile.EndsWith("hfs", StringComparison.OrdinalIgnoreCase) || strExtractedFile.EndsWith("hfsx", StringComparison.OrdinalIgnoreCase)))
                        {
                            HFSFilePath = strExtractedFile;
                        }
                    }
                    objHFSExtractor = new SevenZipExtractor(HFSFilePath);
                    ExtractFiles(ref strTmpPath, ref objHFSExtractor);
                }
                if (null != eUpdatePercent)
                    eUpdatePercent(100);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
            finally
            {
                if (null != objExtractor)
                {
                    objExtractor.Dispose();
                    objExtractor = null;
                }
                if (null != objHFSExtractor)
                {
                    objHFSExtractor.Dispose();
                    objHFSExtractor = null;
                }
            }
        }

        /// <summary>
        /// Subscribes eFileExtractionFinished, which turns each extracted entry into a folder or
        /// file, then extracts by name into TmpStorage in OLK mode or its OlKIdentity subfolder
        /// otherwise. In OLK mode only names whose extension is in the supported list are
        /// extracted, counted in a first pass to size the array; otherwise every archive name is
        /// extracted. TotalFiles is the archive's full entry count either way, so in OLK mode
        /// progress is measured against all entries.
        /// </summary>
        private void ExtractFiles(ref string p_strTmpPath, ref SevenZipExtractor p_objFileToExtrct)
        {
            string[] arrFilesToExtract = null;
            int intIndex = 0;
            int intSupportedCount = 0;
            string strExtension = null;
            try
            {
                if (m_IsOLKFlag)
                    p_strTmpPath = TmpStorage;
                else
                    p_strTmpPath = TmpStorage + Path.DirectorySeparatorChar + "OlKIdentity";

                // Each call adds a handler to the extractor it is given; ExtractFrmDmg passes a
                // newly created extractor each time.
                p_objFileToExtrct.FileExtractionFinished += new EventHandler<FileInfoEventArgs>(eFileExtractionFinished);
                if (m_IsOLKFlag)
                {
                    readSupportedExtentionXML();
                    foreach (string strFileName in p_objFileToExtrct.ArchiveFileNames)
                    {
                        try
                        {
                            strExtension = Path.GetExtension(strFileName);
                        }
                        catch (Exception)
                        {
                        }
                        // Contains compares exactly, so list entries must match
                        // Path.GetExtension's output, leading dot and case included.
                        if (m_ListOfSupportedExtension.Contains(strExtension) && !string.IsNullOrEmpty(strExtension))
                            intSupportedCount++;
                    }
                    arrFilesToExtract = new string[intSupportedCount];
                    TotalFiles = p_objFileToExtrct.FilesCount;
                    foreach (string strFileName in p_objFileToExtrct.ArchiveFileNames)
                    {
                        if (m_StopScan)
                        {
                            m_StopScan = false;
                            return;
                        }
                        try
                        {
                            strExtension = Path.GetExtension(strFileName);
                        }
                        catch (Exception)
                        {
                        }
                        if (m_ListOfSupportedExtension.Contains(strExtension) && !string.IsNullOrEmpty(strExtension))
                            arrFilesToExtract[intIndex++] = strFileName;
                    }
                    if (m_StopScan)
                    {
                        m_StopScan = false;
                        return;
                    }
                    p_objFileToExtrct.ExtractFiles(p_strTmpPath, arrFilesToExtract);
                }
                else
                {
                    arrFilesToExtract = new string[p_objFileToExtrct.FilesCount];
                    TotalFiles = p_objFileToExtrct.FilesCount;
                    foreach (string strFileName in p_objFileToExtrct.ArchiveFileNames)
                    {
                        if (m_StopScan)
                        {
                            m_StopScan = false;
                            return;
                        }
                        arrFilesToExtract[intIndex++] = strFileName;
                    }
                    if (m_StopScan)
                    {
                        m_StopScan = false;
                        return;
                    }
                    p_objFileToExtrct.ExtractFiles(p_strTmpPath, arrFilesToExtract);
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        /// <summary>
        /// Called by SevenZipSharp for each extracted entry. After the folder or file is raised,
        /// its path under Root-Folder&lt;n&gt; is recorded against its archive index, so entries
        /// reported later can find it as their parent. An entry whose parent was not recorded
        /// earlier gets no parent, and a folder in that case becomes its own parent.
        /// </summary>
        private void eFileExtractionFinished(object sender, FileInfoEventArgs e)
        {
            ArchiveFileInfo objFileInfo = e.FileInfo;
            try
            {
                if (objFileInfo.IsDirectory)
                    RaiseFolderFound(ref objFileInfo);
                else
                    RaiseFileFound(ref objFileInfo);

                // Folders and files share one key space here; a path seen twice keeps its first
                // index.
                string strKey = "Root-Folder" + m_shrtDeviceCountr + "\\" + objFileInfo.FileName;
                if (!PathToIndexMap.ContainsKey(strKey))
                    PathToIndexMap.Add(strKey, objFileInfo.Index);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        /// <summary>
        /// Builds a SysFile from the archive entry: its index is the node number, its full archive
        /// path is the FilePath, and the segment after the last backslash, cleaned, is the Name.
        /// The parent is looked up as Root-Folder&lt;n&gt;\&lt;parent path&gt;, with an empty
        /// parent path for top-level files, which resolves to the synthetic root once
        /// RaiseFolderFound has recorded it. ApplyFilter then keeps or drops the file, and progress
        /// is ScannedFiles over TotalFiles. Example: 30 of 200 gives 15; values of 0 and 1 are not
        /// sent.
        /// </summary>
        private void RaiseFileFound(ref ArchiveFileInfo p_objFileInfo)
        {
            SysFile objFile = new SysFile();
            string strParentPath = null;
            int intPercent = 0;
            try
            {
                objFile.ActualSize = (long)p_objFileInfo.Size;
                objFile.SizeOnDisk = objFile.ActualSize;
                objFile.Created = p_objFileInfo.CreationTime;
                objFile.FileID = new FileID();
                objFile.FileID.FileNodeNumber = p_objFileInfo.Index;
                objFile.FilePath = new List<string>();
                objFile.FilePath.Add(p_objFileInfo.FileName);
                objFile.LastAccess = p_objFileInfo.LastAccessTime;
                objFile.Modified = p_objFileInfo.LastWriteTime;
                if (!string.IsNullOrEmpty(p_objFileInfo.FileName) && p_objFileInfo.FileName.Contains("\\"))
                    objFile.Name = p_objFileInfo.FileName.Substring(p_objFileInfo.FileName.LastIndexOf('\\') + 1);
                else
                    objFile.Name = p_objFileInfo.FileName;
                objFile.Name = RemoveInvalidCharsFromFileName(objFile.Name);

                if (!string.IsNullOrEmpty(p_objFileInfo.FileName) && p_objFileInfo.FileName.Contains("\\"))
                    strParentPath = p_objFileInfo.FileName.Substring(0, p_objFileInfo.FileName.LastIndexOf('\\'));
                else
                    strParentPath = string.Empty;

                if (PathToIndexMap.ContainsKey("Root-Folder" + m_shrtDeviceCountr + "\\" + strParentPath))
                {
                    objFile.ParentFolderIDs = new List<FolderID>();
                    FolderID objParentFolderId = new FolderID();
                    objParentFolderId.FolderNodeNumber = PathToIndexMap["Root-Folder" + m_shrtDeviceCountr + "\\" + strParentPath];
                    objParentFolderId.PartitionID = LstPartitions[0].PartitionID;
                    objFile.ParentFolderIDs.Add(objParentFolderId);
                    objFile.FileID.ParentFolderID = objParentFolderId;
                }

                ApplyFilter(objFile, p_objFileInfo);
                ScannedFiles += 1;
                intPercent = (int)((float)ScannedFiles / (float)TotalFiles * 100f);
                if (intPercent > 1 && intPercent <= 100)
                {
                    if (null != eUpdatePercent)
                        eUpdatePercent(intPercent);
                }
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        /// <summary>
        /// Builds a SysFolder from a directory entry, with its archive index as node number and its
        /// parent taken from PathToIndexMap, or its own index when the parent is absent. The first
        /// time the parent comes out as 0, this raises the partition event and the synthetic
        /// Root-Folder and places this folder under it; for an unmapped folder that means its own
        /// index is 0. Every folder gets the display prefix and is reported.
        /// </summary>
        private void RaiseFolderFound(ref ArchiveFileInfo p_objFileInfo)
        {
            SysFolder objFolder = new SysFolder();
            string strParentPath = null;
            m_objLogFile.Error(p_objFileInfo.FileName);
            try
            {
                objFolder.FolderID = new FolderID();
                objFolder.FolderID.FolderNodeNumber = p_objFileInfo.Index;
                objFolder.Created = p_objFileInfo.CreationTime;
                objFolder.FolderPath = p_objFileInfo.FileName;
                objFolder.LastAccess = p_objFileInfo.LastAccessTime;
                objFolder.Modified = p_objFileInfo.LastWriteTime;

                if (p_objFileInfo.FileName.Contains("\\"))
                    strParentPath = p_objFileInfo.FileName.Substring(0, p_objFileInfo.FileName.LastIndexOf('\\'));
                else
                    strParentPath = string.Empty;

                if (p_objFileInfo.FileName.Contains("\\"))
                    objFolder.Name = p_objFileInfo.FileName.Substring(p_objFileInfo.FileName.LastIndexOf('\\') + 1);
                else
                    objFolder.Name = p_objFileInfo.FileName;
                objFolder.Name = RemoveInvalidCharsFromFileName(objFolder.Name);

                if (PathToIndexMap.ContainsKey("Root-Folder" + m_shrtDeviceCountr + "\\" + strParentPath))
                    objFolder.ParentFolderID = PathToIndexMap["Root-Folder" + m_shrtDeviceCountr + "\\" + strParentPath];
                else
                    objFolder.ParentFolderID = p_objFileInfo.Index;

                string strFilePath = "\\" + Path.GetFileName(FilePath);
                if (0 == objFolder.ParentFolderID && 0 == intCntPartition)
                {
                    PartitionInfo p_objPartition = new PartitionInfo();
                    p_objPartition.PartitionLabel = "Device" + m_shrtDeviceCountr;
                    m_strPartitionLevel = p_objPartition.PartitionLabel;
                    p_objPartition.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                    if (null != ePartitionFound)
                        ePartitionFound(p_objPartition);

                    //To add an extra root node
                    if (0 == intCntPartition)
                    {
                        SysFolder p_objRootFolder = new SysFolder()
                        {
                            FolderType = SysFolderType.UserFolder,
                            Name = "Root-Folder" + m_shrtDeviceCountr,
                            FolderPath = strFilePath + "\\" + LstPartitions[0].PartitionLabel + "\\" + "Root-Folder" + m_shrtDeviceCountr,
                            ParentFolderID = LstPartitions[0].PartitionID.PartitionIdOrOffset,
                            FolderID = new FolderID()
                            {
                                FolderNodeNumber = 123456789,
                                PartitionID = LstPartitions[0].PartitionID
                            }
                        };
                        if (null != eFolderFound)
                            eFolderFound(p_objRootFolder);
                        // The key with an empty parent path lets later top-level entries resolve
                        // to the synthetic root.
                        if (!PathToIndexMap.ContainsKey(p_objRootFolder.Name + "\\"))
                            PathToIndexMap.Add(p_objRootFolder.Name + "\\", 123456789);
                    }

                    objFolder.FolderType = SysFolderType.UserFolder;
                    if (0 == intCntPartition)
                        objFolder.ParentFolderID = 123456789;
                    objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;
                    objFolder.FolderPath = strFilePath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + objFolder.FolderPath;
                    intCntPartition++;
                }
                else
                {
                    objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;
                    objFolder.FolderPath = strFilePath + "\\" + m_strPartitionLevel + "\\Root-Folder" + m_shrtDeviceCountr + "\\" + objFolder.FolderPath;
                }

                if (null != eFolderFound)
                    eFolderFound(objFolder);
            }
            catch (Exception objEx)
            {
                m_objLogFile.Error(objEx.Message);
                m_objLogFile.Error(objEx.StackTrace);
            }
        }

        #endregion

        #region Supporting Methods

        /// <summary>
        /// To remove special character
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        internal static string RemoveInvalidCharsFromFileName(string filename)
        {
            // Replaces every character listed by Path.GetInvalidFileNameChars with an underscore
            // and cuts the result to 250 characters. On Windows the list includes the backslash,
            // so a name can never add separators to the backslash-joined paths built elsewhere;
            // there, a:b?c becomes a_b_c. A null name throws.
            string s = filename;
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                s = s.Replace(c, '_');
            }
            if (s.Length > 250)
            {
                s = s.Substring(0, 250);
            }
            return s;
        }

        /// <summary>
        /// Loads the supported-extension list for OLK mode. If the file at Common.XML_File_PATH
        /// exists, FileProtection decrypts it, and the inner text of every element named
        /// Common.TAG_NAME is appended to m_ListOfSupportedExtension. Each call appends again, so
        /// repeated scans add duplicates, which change only the list's size. A missing file leaves
        /// the list as it was, and errors are logged by message only.
        /// </summary>
        private void readSupportedExtentionXML()
        {
            FileProtection objFileProtection = null;
            string strDecryptedXMlContents = null;
            XmlDocument objXmlDoc = null;
            XmlNodeList objXmlNodeList = null;
            try
            {
                if (File.Exists(Common.XML_File_PATH))
                {
                    objFileProtection = new FileProtection();
                    //Decrpt the  xml file (fileExtensions.xml) and check the extension of the archive found. 
                    strDecryptedXMlContents = objFileProtection.DecryptXMLFile(Common.XML_File_PATH);
                    if (!string.IsNullOrEmpty(strDecryptedXMlContents))
                    {
                        objXmlDoc = new XmlDocument();
                        // With no resolver, external resources such as DTDs and entities are not
                        // fetched while the decrypted text is loaded.
                        objXmlDoc.XmlResolver = null;
                        objXmlDoc.LoadXml(strDecryptedXMlContents);
                        objXmlNodeList = objXmlDoc.GetElementsByTagName(Common.TAG_NAME);

                        foreach (XmlNode objNode in objXmlNodeList)
                        {
                            if (null != objNode && !string.IsNullOrEmpty(objNode.InnerText))
                            {
                                m_ListOfSupportedExtension.Add(objNode.InnerText);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ept)
            {
                m_objLogFile.Error(ept.Message);
            }
        }

        #endregion
    }
}

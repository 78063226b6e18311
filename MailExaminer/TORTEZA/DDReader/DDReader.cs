/*
 * Presents a raw disk image, possibly split into several segment files, as one storage reader. The
 * constructor reads the first sector and either walks the partition table, building one
 * file-system reader per recognised partition, or hands the whole image to a single reader. Reads,
 * folder listings and searches go to the reader whose partition matches the requested item.
 * LstPartitions, LstFileSystRedr and m_objReaderCollMap are filled together, so their positions
 * and reader IDs line up. Scan runs the readers in turn; the event handlers rewrite paths under
 * the image name and a DeviceN label and pass an item on only once its parent folder has been
 * passed on, queueing the rest for ProcessWaitingFldrs and ProcessWaitingFiles to release later.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using TORTEZA.Storage;
using TORTEZA.FileSystemReader;
using TORTEZA.DDStreamReader;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemReaderManager;

using log4net;

#endregion Using Directives
namespace TORTEZA.DDReader
{
    /// <summary>
    /// Only the parameter constructor opens the image, creates the logger, and builds the partition
    /// list, reader list and bookkeeping collections that the other members use.
    /// </summary>
    public class DDReader : IStorageReader
    {
        #region Members & fields

        /// <summary>
        /// Label of the current device, such as Device0. It is set when a "." or Root-Folder folder
        /// is reported and is inserted into every folder and file path built after that.
        /// </summary>
        private string m_strPartitionLevel;
        private string m_strFilePath;
        /// <summary>
        /// The file read by the Read overload that takes no FileID.
        /// </summary>
        private SysFile m_objFileToPreview;
        /// <summary>
        /// Created only by the parameter constructor; every catch block in the class writes the
        /// message and stack trace here.
        /// </summary>
        private ILog m_objLogFile;
        private string m_strReaderID;
        /// <summary>
        /// Set only when the first sector lacks the byte sequence the constructor looks for. While
        /// it is non-null, most methods call it directly instead of searching LstFileSystRedr.
        /// </summary>
        private IFileSystemReader m_objFileSystemReader;
        /// <summary>
        /// Stream over the main image file, opened by the parameter constructor and used to read
        /// the first sector.
        /// </summary>
        private FileStream m_objStream;
        /// <summary>
        /// Starts as a reader over the main image stream, but the buffer handler replaces it with
        /// readers over segment streams. Its underlying stream and position therefore depend on the
        /// last buffer request.
        /// </summary>
        private BinaryReader m_objReader;
        /// <summary>
        /// Segment streams in the order DDStreamReader.GetSegmentFiles returns their names. The
        /// buffer handler treats their concatenation as one image-wide address space.
        /// </summary>
        private FileStream[] m_arrFileStream;
        /// <summary>
        /// Node numbers of folders already passed to eFolderFound, in single-reader bookkeeping. A
        /// folder or file whose parent is in this list can be passed on at once.
        /// </summary>
        private List<long> m_lstRaisedIds;
        private long m_lngExtendedStart; //where the extended partition of the MBR starts
        /// <summary>
        /// Kept by Scan so that SaveFile can read TmpStoragePath and the file handler can read
        /// ScanMode.
        /// </summary>
        private FSReaderScanParams m_objScanParam;
        private List<PartitionInfo> m_lstPartitions;
        /// <summary>
        /// Files whose parent folder had not been passed on when they arrived, keyed by file node
        /// number, so one node number can be queued only once. ProcessWaitingFiles releases them
        /// after each reader's scan.
        /// </summary>
        private Dictionary<long, SysFile> m_objWatingFileCollection;
        /// <summary>
        /// Node numbers of the folders in m_lstWaiting. A waiting folder whose parent is in this
        /// list keeps waiting instead of being re-parented.
        /// </summary>
        private List<long> m_lstWaitingIds;
        /// <summary>
        /// Byte offsets of partition records already read, so a chain of extended records that
        /// links back to a visited record cannot recurse again.
        /// </summary>
        private List<long> m_lstVisitedMbrOffsets;

        /// <summary>
        /// Folders that arrived before their parent, in single-reader bookkeeping.
        /// </summary>
        private List<SysFolder> m_lstWaiting;

        private List<IFileSystemReader> m_lstFileSystRedr;
        /// <summary>
        /// Position in LstFileSystRedr of the reader currently scanning. The event handlers and
        /// SaveFile use it to pick that reader's ReaderCollection and reader.
        /// </summary>
        private Int16 m_i16ReadrIndex;
        /// <summary>
        /// Node number of the last "." or Root-Folder folder reported. Waiting folders whose parent
        /// never appears are re-parented to it.
        /// </summary>
        private long m_tmpRootFolderId;
        /// <summary>
        /// Per-reader bookkeeping (raised IDs, waiting folders and their IDs), keyed by each
        /// file-system reader's ReaderID.
        /// </summary>
        private Dictionary<string, ReaderCollection> m_objReaderCollMap;
        private int m_intTmpFldrNo = 0;
        /// <summary>
        /// Counts device labels handed out and indexes LstPartitions. The constructor and Scan both
        /// reset it to 0, and the folder handler advances it for each device root.
        /// </summary>
        private Int16 m_shrtDeviceCountr = 0;
        private Int16 m_partitionCounter = 0;

        #endregion Members & fields

        #region Properties

        public string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }
        public SysFile FileToPreview
        {
            get { return m_objFileToPreview; }
            set { m_objFileToPreview = value; }
        }
        public FileStream FileStream
          {
            get { return m_objStream; }
            set { m_objStream = value; }
          }
        public IFileSystemReader FileSystemReader
        {
            get { return m_objFileSystemReader; }
            set { m_objFileSystemReader = value; }
        }
        /// <summary>
        /// Kept in the same order as LstFileSystRedr: entry i describes the partition that reader i
        /// reads. GetFolderFiles and Search rely on this when they match a folder's partition by
        /// position.
        /// </summary>
        public List<PartitionInfo> LstPartitions
        {
            get { return m_lstPartitions; }
            set { m_lstPartitions = value; }
        }
        public List<IFileSystemReader> LstFileSystRedr
        {
            get { return m_lstFileSystRedr; }
            set { m_lstFileSystRedr = value; }
        }
        #endregion Properties

        public void GetAllFiles()
        {

        }

        public SysFile[] GetFiles(FileID[] p_objFileIDs)
        {
            SysFile[] arrFileNodes = null;
            if (null != FileSystemReader)
                arrFileNodes = FileSystemReader.ReadFileNodes(p_objFileIDs);
            else 
                if(null != LstFileSystRedr && LstFileSystRedr.Count > 0)
                {
                    // With several readers, the reader is chosen from the first ID alone and then
                    // reads every ID passed. When no reader exists, the result stays null.
                    Int16 indx = getIndexOfFileSystemReader(p_objFileIDs[0]);
                    arrFileNodes = LstFileSystRedr[indx].ReadFileNodes(p_objFileIDs);
                }

            return arrFileNodes;
        }

        /// <summary>
        /// Raises eFileFound for each SysFile or EDBFile among the folder's objects. The test is on
        /// the exact runtime type, so subfolders and other derived types are skipped. Returns false
        /// only when an exception was caught and logged.
        /// </summary>
        public bool GetFolderFiles(FolderID p_objFolderID)
        {
            object[] arrObject = null;
            bool blnStatus = false;
            SysFile objFile = null;
            try
            {
                if (null != FileSystemReader)
                {
					arrObject = FileSystemReader.GetFolderObjects(p_objFolderID);
					foreach (object objAny in arrObject)
					{
						object objSysObject = objAny;
						if (objSysObject != null && (objSysObject.GetType() == typeof(SysFile) || objSysObject.GetType() == typeof(EDBFile)))
						{
							objFile = (SysFile)objSysObject;
							if (null != eFileFound)
								eFileFound(objFile);
						}
					}
                }
                else if (null != LstFileSystRedr && LstFileSystRedr.Count > 0)
                {
                    IFileSystemReader reader = null;
                    Int32 cntre = 0;
                    // Finds the reader by position: the index of the partition whose ID matches
                    // the folder's partition ID is used as the index into LstFileSystRedr. If no
                    // partition matches, nothing is raised and the method still returns true.
                    foreach (PartitionInfo pInfo in LstPartitions)
                    {
                        if (pInfo.PartitionID.PartitionIdOrOffset == p_objFolderID.PartitionID.PartitionIdOrOffset)
                        {
                            reader = LstFileSystRedr[cntre];
                            break;
                        }
                        cntre++;
                    }
                    if (null != reader)
                    {
                        arrObject = reader.GetFolderObjects(p_objFolderID);
						foreach (object objAny in arrObject)
						{
							object objSysObject = objAny;
							if (objSysObject != null && (objSysObject.GetType() == typeof(SysFile) || objSysObject.GetType() == typeof(EDBFile)))
							{
								objFile = (SysFile)objSysObject;
								if (null != eFileFound)
									eFileFound(objFile);
							}
						}
                    }
                }
                blnStatus = true;
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            return blnStatus;
        }

        /// <summary>
        /// With several readers, the stored list is returned as it is. Otherwise the first sector
        /// is read from offset 0 and handed to the single reader. The result takes the ID and label
        /// the constructor created, so it matches what the scan reports.
        /// </summary>
        public PartitionInfo[] GetPartitions()
        {
            PartitionInfo[] partitions = null;
            PartitionInfo pInfo = null;
            byte[] bootSectorBlock = null;
            long lngCurrOffset = 0;
            long lngOffset = 0;

            if (null == FileSystemReader && null != LstPartitions)
                return LstPartitions.ToArray();
            // The stream position is saved here and restored before returning, so the caller's
            // position in m_objReader is unchanged.
            lngCurrOffset = m_objReader.BaseStream.Position;
            m_objReader.BaseStream.Seek(0, SeekOrigin.Begin);
            bootSectorBlock = GetBootSectorBlock(m_objReader);

            pInfo = FileSystemReader.GetPartitionInfo(bootSectorBlock, lngOffset);
            pInfo.PartitionID = LstPartitions[0].PartitionID;
            pInfo.PartitionLabel = LstPartitions[0].PartitionLabel;
            partitions = new PartitionInfo[1];
            partitions[0] = pInfo;

            m_objReader.BaseStream.Position = lngCurrOffset;

            return partitions;
        }

        /// <summary>
        /// Only the single reader is asked. With several readers nothing is raised, and null
        /// entries in the returned list are skipped.
        /// </summary>
        public void GetRootDirectoryFiles()
        {
            List<SysFile> lstRootFiles = null;

            if (null != FileSystemReader)
            {
                lstRootFiles = FileSystemReader.GetRootDirectoryFiles();
                if (null != lstRootFiles)
                {
                    if (null != eFileFound)
                    {
                        foreach (SysFile objFile in lstRootFiles)
                        {
                            if (null != objFile)
                                eFileFound(objFile);
                        }
                    }
                }
            }
        }

        public List<SysFolder> GetSubFolders(FolderID p_objFolderID)
        {
            List<SysFolder> lstSubFolder = null;
            return lstSubFolder;
        }

        /// <summary>
        /// Reads from FileToPreview, choosing the reader by the same rule as the overload below.
        /// Returns 0 with a null buffer when no reader exists.
        /// </summary>
        public int Read(out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            var intRead = 0;
            p_btBuffer = null;

            if (null != this.FileSystemReader)
                intRead = this.FileSystemReader.Read(this.FileToPreview.FileID, out p_btBuffer,
                    p_lngOffset, p_intSize);
            else
                if(null != LstFileSystRedr && LstFileSystRedr.Count > 0)
                {
                    Int16 indx = getIndexOfFileSystemReader(FileToPreview.FileID);
                    intRead = LstFileSystRedr[indx].Read(FileToPreview.FileID, out p_btBuffer, p_lngOffset, p_intSize);
                }

            return intRead;
        }

        /// <summary>
        /// With a single reader the call goes straight to it. Otherwise getIndexOfFileSystemReader
        /// picks the reader by the partition of the file's parent folder.
        /// </summary>
        public int Read(FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            var intRead = 0;
            p_btBuffer = null;

            if (null != FileSystemReader)
                intRead = this.FileSystemReader.Read(p_objFileID, out p_btBuffer,
                    p_lngOffset, p_intSize);
            else
                if (null != LstFileSystRedr && LstFileSystRedr.Count > 0)
                {
                    Int16 indx = getIndexOfFileSystemReader(p_objFileID);
                    intRead = LstFileSystRedr[indx].Read(p_objFileID, out p_btBuffer, p_lngOffset, p_intSize);
                }

            return intRead;
        }

        /// <summary>
        /// Compares the partition ID of the file's parent folder with each reader's PartitionOffset
        /// and returns the first index that matches. When nothing matches, or an exception is
        /// caught and logged, it returns 0, so the request falls to the first reader.
        /// </summary>
        private Int16 getIndexOfFileSystemReader(FileID p_objFileID)
        {
            Int16 indx = 0;
            try
            {
                long lngReadrPtLbaOrOffset;
                long lngFilePtLbOrOffset = p_objFileID.ParentFolderID.PartitionID.PartitionIdOrOffset;
                for (int i = 0; i < LstFileSystRedr.Count; i++)
                {
                    lngReadrPtLbaOrOffset = LstFileSystRedr[i].PartitionOffset;
                    if (lngFilePtLbOrOffset == lngReadrPtLbaOrOffset)
                    {
                        indx = (Int16)i;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            return indx;
        }

        public string ReaderID
        {
            get { return m_strReaderID; }
            set { m_strReaderID = value; }
        }

        /// <summary>
        /// Returns true if at least one reader's NormalScan succeeded. An exception is logged and
        /// gives false only if no earlier reader had already succeeded.
        /// </summary>
        public bool Scan(FSReaderScanParams p_objScanParams)
        {
            bool blnStatus = false;
            try
            {
                m_objScanParam = p_objScanParams;
                m_shrtDeviceCountr = 0;
                if (null == m_lstRaisedIds) //a scan before this one let it go
                    m_lstRaisedIds = new List<long>();
                // With no temp path given, a Tmp folder beside the running assembly is used and
                // created if missing. The path is written into m_objScanParam, which refers to the
                // same params object the caller passed.
                if (string.IsNullOrEmpty(p_objScanParams.TmpStoragePath))
                {
                    string strTmpPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    strTmpPath = strTmpPath + Path.DirectorySeparatorChar + @"Tmp";
                    if (!Directory.Exists(strTmpPath))
                        Directory.CreateDirectory(strTmpPath);
                    m_objScanParam.TmpStoragePath = strTmpPath;
                }
                if (!Directory.Exists(m_objScanParam.TmpStoragePath))
                    Directory.CreateDirectory(m_objScanParam.TmpStoragePath);

                m_i16ReadrIndex = 0;
                // The parameter constructor fills LstFileSystRedr on both of its paths, so this
                // loop also runs for an image without a partition table. The branch below is taken
                // only when the list is empty.
                if (null != m_lstFileSystRedr && m_lstFileSystRedr.Count > 0)
                {
                    foreach (IFileSystemReader objFSReader in LstFileSystRedr)
                    {
                        //Unregister first, so that a scan after another raises each item once
                        objFSReader.eGetBufferEvent -= new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                        objFSReader.eFileFoundEvent -= new DelFileFound(FileSystemReader_eFileFoundEvent);
                        objFSReader.eFolderFoundEvent -= new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                        objFSReader.eUpdatePercent -= new UpdatePercent(FileSystemReader_eUpdatePercent);
                        objFSReader.eGetBufferEvent += new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                        objFSReader.eFileFoundEvent += new DelFileFound(FileSystemReader_eFileFoundEvent);
                        objFSReader.eFolderFoundEvent += new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                        objFSReader.eUpdatePercent += new UpdatePercent(FileSystemReader_eUpdatePercent);

                        // During NormalScan the handlers find this reader's ReaderCollection
                        // through m_i16ReadrIndex, so the index must still point at this reader.
                        // Waiting folders are released with the last device index; when no "." or
                        // Root-Folder folder was reported, that index is -1 and the folder step
                        // returns at once.
                        if (objFSReader.NormalScan(p_objScanParams))
                        {
                            ProcessWaitingFldrs(m_shrtDeviceCountr - 1);
                            ProcessWaitingFiles();
                            blnStatus = true;
                        }
                        // Moves to the next reader and clears the per-reader state, so folder IDs
                        // and queued files from one partition never resolve against another's.
                        m_i16ReadrIndex++;
                        m_objWatingFileCollection.Clear();
                        m_tmpRootFolderId = 0;
                        m_lstRaisedIds.Clear();
                        m_lstWaiting.Clear();
                        m_lstWaitingIds.Clear();
                    }
                }
                else
                    if (null != FileSystemReader)
                    {
                        FileSystemReader.eFileFoundEvent -= new DelFileFound(FileSystemReader_eFileFoundEvent);
                        FileSystemReader.eFolderFoundEvent -= new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                        FileSystemReader.eGetActualOffset -= new DelGetActualOffset(FileSystemReader_eGetActualOffset);
                        FileSystemReader.eGetBufferEvent -= new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                        FileSystemReader.eUpdatePercent -= new UpdatePercent(FileSystemReader_eUpdatePercent);
                        FileSystemReader.eFileFoundEvent += new DelFileFound(FileSystemReader_eFileFoundEvent);
                        FileSystemReader.eFolderFoundEvent += new DelFolderFound(FileSystemReader_eFolderFoundEvent);
                        FileSystemReader.eGetActualOffset += new DelGetActualOffset(FileSystemReader_eGetActualOffset);
                        FileSystemReader.eGetBufferEvent += new DelGetBuffer(FileSystemReader_eGetBufferEvent);
                        FileSystemReader.eUpdatePercent += new UpdatePercent(FileSystemReader_eUpdatePercent);

                        // Single-reader path: it also subscribes to eGetActualOffset and releases
                        // waiting items from the class's own lists.
                        if (FileSystemReader.NormalScan(p_objScanParams))
                        {
                            ProcessWaitingFldrs();
                            ProcessWaitingFiles();
                            blnStatus = true;
                        }
                    }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                // In the list path m_lstWaiting is cleared after each reader, so a loop that
                // finishes drops m_lstRaisedIds here. The next Scan recreates it.
                if (m_lstWaiting.Count == 0)
                {
                    m_lstRaisedIds.Clear();
                    m_lstRaisedIds = null;
                }
            }

            return blnStatus;
        }

        /// <summary>
        /// Reports every partition in LstPartitions through ePartitionFound, in list order.
        /// </summary>
        private void FileSystemReader_ePartitionFoundEvent()
        {
            try
            {
                if (null != LstPartitions && LstPartitions.Count > 0)
                {
                    for (int pCount = 0; pCount < LstPartitions.Count; pCount++)
                    {
                        if (null != ePartitionFound)
                            ePartitionFound(LstPartitions[pCount]);
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Releases the files queued during the current reader's scan. A file whose parent folder
        /// is now among that reader's raised IDs is passed on unchanged. Any other file is treated
        /// as an orphan: its parent node number is replaced and "\Orphan" is put in front of its
        /// first path, so "\Docs\a.pst" becomes "\Orphan\Docs\a.pst".
        /// </summary>
        private void ProcessWaitingFiles()
        {
            ReaderCollection objReaderCollcn = null;
            try
            {
                // Uses the raised IDs of the reader at m_i16ReadrIndex, so it must run before Scan
                // advances that index. The queue is not cleared here; Scan clears it afterwards.
                objReaderCollcn = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];
                long lngPrntFldrID;
                foreach (KeyValuePair<long, SysFile> strSysFilePair in m_objWatingFileCollection)
                {
                    lngPrntFldrID = strSysFilePair.Value.FileID.ParentFolderID.FolderNodeNumber;
                    if (objReaderCollcn.m_lstRaisedIds.Contains(lngPrntFldrID))
                    {
                        if (null != eFileFound)
                            eFileFound(strSysFilePair.Value);
                    }
                    else
                    {
                        SysFile objSysFile = strSysFilePair.Value;
                        // Both the first ParentFolderIDs entry and FileID.ParentFolderID are
                        // changed, so the two parent references agree.
                        objSysFile.ParentFolderIDs[0].FolderNodeNumber = 12345;
                        objSysFile.FileID.ParentFolderID.FolderNodeNumber = 12345;
                        string strFilePath = objSysFile.FilePath[0];
                        strFilePath = @"\Orphan" + strFilePath;
                        objSysFile.FilePath[0] = strFilePath;
                        if (null != eFileFound)
                            eFileFound(objSysFile);
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Releases m_lstWaiting in passes until it is empty, recursing once per pass. For example,
        /// with 5 raised and waiting [B(id 20, parent 10), A(id 10, parent 5)]: pass one counts B
        /// as still waiting and raises A, adding 10; pass two raises B. A folder whose parent is
        /// neither raised nor waiting is re-parented to m_tmpRootFolderId and raised.
        /// </summary>
        private bool ProcessWaitingFldrs()
        {
            Boolean blnStatus = false;
            if (null == m_lstWaiting || m_lstWaiting.Count == 0)
                return true;
            List<SysFolder> lstWaitingSorted = new List<SysFolder>();
            int loopNo = 0;
            try
            {
                // The lists are read in order, and a folder raised earlier in the pass adds its ID
                // at once. A child listed after its parent is therefore raised in the same pass.
                foreach (SysFolder objSysFldr in m_lstWaiting)
                {
                    SysFolder objWaiting = objSysFldr;
                    if (m_lstRaisedIds.Contains(objWaiting.ParentFolderID))
                    {
                        m_lstRaisedIds.Add(objWaiting.FolderID.FolderNodeNumber);
                        lstWaitingSorted.Add(objWaiting);
                        if (null != eFolderFound)
                            eFolderFound(objWaiting);
                    }
                    else
                        if (!m_lstWaitingIds.Contains(objWaiting.ParentFolderID))
                        {
                            objWaiting.ParentFolderID = m_tmpRootFolderId;
                            m_lstRaisedIds.Add(objWaiting.FolderID.FolderNodeNumber);
                            lstWaitingSorted.Add(objWaiting);
                            if (null != eFolderFound)
                                eFolderFound(objWaiting);
                        }
                        else
                            loopNo++; //still waiting
                }
                // When every waiting ID was counted as still waiting, the folders only wait on
                // each other, as with D(id 40, parent 50) and E(id 50, parent 40). All of them are
                // then raised as they are, so the recursion can end.
                if (loopNo == m_lstWaitingIds.Count)
                {
                    foreach (SysFolder objWaiting in m_lstWaiting)
                    {
                        m_lstRaisedIds.Add(objWaiting.FolderID.FolderNodeNumber);
                        lstWaitingSorted.Add(objWaiting);
                        loopNo++;

                        if (null != eFolderFound)
                            eFolderFound(objWaiting);
                    }
                }
                // Removal is done after the loop because a List cannot be changed while foreach
                // enumerates it.
                foreach (SysFolder objSysFldr in lstWaitingSorted)
                {
                    SysFolder objWaiting = objSysFldr;
                    m_lstWaiting.Remove(objWaiting);
                    if (m_lstWaitingIds.Contains(objWaiting.FolderID.FolderNodeNumber))
                        m_lstWaitingIds.Remove(objWaiting.FolderID.FolderNodeNumber);
                }
                if (m_lstWaiting.Count > 0)
                    ProcessWaitingFldrs();
                else
                    blnStatus = true;
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                if (null != lstWaitingSorted)
                {
                    lstWaitingSorted.Clear();
                    lstWaitingSorted = null;
                }
            }
            return blnStatus;
        }

        /// <summary>
        /// Same pass-and-recurse release as the overload above, but over the ReaderCollection of
        /// the reader at m_i16ReadrIndex instead of the class's own lists.
        /// </summary>
        private bool ProcessWaitingFldrs(int p_intIndex)
        {
            Boolean blnStatus = false;
            int loopNo = 0;
            // Returns true at once for a negative index, which Scan passes when no device folder
            // was seen. Otherwise the index is only handed on to the recursive call.
            if (p_intIndex < 0 || p_intIndex > LstFileSystRedr.Count)
                return true;
            List<SysFolder> lstWaitingSorted = new List<SysFolder>();
            ReaderCollection objReadrCollctn = null;
            try
            {
                objReadrCollctn = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];
                foreach (SysFolder objSysFldr in objReadrCollctn.m_lstWaiting)
                {
                    SysFolder objWaiting = objSysFldr;
                    // When no device has been counted yet, the folder becomes the device folder:
                    // it is named Device0, typed SDevice, and parented to the first partition's
                    // ID, and the counter moves to 1.
                    if (m_shrtDeviceCountr == 0)
                    {
                        objWaiting.Name = "Device" + m_shrtDeviceCountr;
                        objWaiting.FolderType = SysFolderType.SDevice;
                        objWaiting.ParentFolderID = LstPartitions[m_shrtDeviceCountr].PartitionID.PartitionIdOrOffset;
                        objWaiting.FolderID.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                        m_shrtDeviceCountr += 1;
                    }
                    if (objReadrCollctn.m_lstRaisedIds.Contains(objWaiting.ParentFolderID))
                    {
                        objReadrCollctn.m_lstRaisedIds.Add(objWaiting.FolderID.FolderNodeNumber);
                        lstWaitingSorted.Add(objWaiting);
                        if (null != eFolderFound)
                            eFolderFound(objWaiting);
                    }
                    else
                        if (!objReadrCollctn.m_lstWaitingIds.Contains(objWaiting.ParentFolderID))
                        {
                            objWaiting.ParentFolderID = m_tmpRootFolderId;
                            objReadrCollctn.m_lstRaisedIds.Add(objWaiting.FolderID.FolderNodeNumber);
                            lstWaitingSorted.Add(objWaiting);
                            if (null != eFolderFound)
                                eFolderFound(objWaiting);
                        }
                        else
                        {
                            loopNo++;
                        }
                }
                // As in the other overload, a pass in which every waiting ID stayed waiting raises
                // all remaining folders as they are, so the recursion can end.
                if (loopNo == objReadrCollctn.m_lstWaitingIds.Count)
                {
                    foreach (SysFolder objWaiting in objReadrCollctn.m_lstWaiting)
                    {
                        objReadrCollctn.m_lstRaisedIds.Add(objWaiting.FolderID.FolderNodeNumber);
                        lstWaitingSorted.Add(objWaiting);

                        if (null != eFolderFound)
                            eFolderFound(objWaiting);
                    }
                }
                foreach (SysFolder objSysFldr in lstWaitingSorted)
                {
                    SysFolder objWaiting = objSysFldr;
                    objReadrCollctn.m_lstWaiting.Remove(objWaiting);
                    if (objReadrCollctn.m_lstWaitingIds.Contains(objWaiting.FolderID.FolderNodeNumber))
                        objReadrCollctn.m_lstWaitingIds.Remove(objWaiting.FolderID.FolderNodeNumber);
                }
                if (objReadrCollctn.m_lstWaiting.Count > 0)
                    ProcessWaitingFldrs(p_intIndex);
                else
                    blnStatus = true;
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                if (null != lstWaitingSorted)
                {
                    lstWaitingSorted.Clear();
                    lstWaitingSorted = null;
                }
            }
            return blnStatus;
        }

        /// <summary>
        /// Forwards the reader's progress value unchanged to this class's subscribers.
        /// </summary>
        private void FileSystemReader_eUpdatePercent(Int32 Percent)
        {
            if (null != this.eUpdatePercent)
            {
                this.eUpdatePercent(Percent);
            }
        }

        /// <summary>
        /// Maps an image-wide offset onto the segment streams, using the first segment's length as
        /// the size of every segment. The buffer is allocated at the requested size before the try,
        /// so the caller gets it even when nothing is read. Returns the count of bytes actually
        /// read.
        /// </summary>
        private int FileSystemReader_eGetBufferEvent(out byte[] btBuffer, long lngOffset, long lngSize)
        {
            int intRead = 0;
            btBuffer = new byte[lngSize];
            try
            {
                // Example with 1000-byte segments: offset 2500 gives segment 2 at local offset
                // 500. An index past the last segment reads nothing and returns 0.
                long lngIndx = lngOffset / m_arrFileStream[0].Length;
                if (lngIndx <= m_arrFileStream.Length - 1)
                {
                    long lngOff = lngOffset % m_arrFileStream[0].Length;
                    long lngOffRead = lngOff + lngSize;
                    m_objReader = new BinaryReader(m_arrFileStream[lngIndx]);
                    m_objReader.BaseStream.Position = lngOff;
                    // The request runs past the end of this segment. For offset 2500 and size 800,
                    // 500 bytes come from segment 2, and the remaining 300 are read from the start
                    // of segment 3 into the buffer at index 500.
                    if (m_objReader.BaseStream.Length < lngOffRead)
                    {
                        Int32 intRdCount = (Int32)(m_objReader.BaseStream.Length - lngOff);
                        intRead = m_objReader.Read(btBuffer, 0, intRdCount);
                        // Each pass moves to the next segment from position 0 and either finishes
                        // the request, when that segment is longer than what is left, or takes the
                        // whole segment and continues.
                        for (long lngSzeLeft = lngSize - intRdCount; lngSzeLeft > 0; lngSzeLeft -= m_objReader.BaseStream.Length)
                        {
                            if (m_arrFileStream.Length > (lngIndx += 1))
                            {
                                m_objReader = new BinaryReader(m_arrFileStream[lngIndx]);
                                m_objReader.BaseStream.Position = 0;
                            }
                            if (m_objReader.BaseStream.Length > lngSzeLeft)
                            {
                                intRead += m_objReader.Read(btBuffer, intRdCount, (Int32)lngSzeLeft);
                                break;
                            }
                            else
                            {
                                intRead += m_objReader.Read(btBuffer, intRdCount, (Int32)m_objReader.BaseStream.Length);
                                intRdCount += (Int32)m_objReader.BaseStream.Length;
                            }
                        }
                    }
                    else
                    {
                        // The request fits in one segment: offset 2500 and size 300 end at local
                        // offset 800, below 1000.
                        intRead = m_objReader.Read(btBuffer, 0, (Int32)lngSize);
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            return intRead;
        }
        /// <summary>
        /// Offsets need no translation in a raw image, so the reader's offset is returned as it is.
        /// </summary>
        private long FileSystemReader_eGetActualOffset(long lngOffset)
        {
            return lngOffset;
        }

        /// <summary>
        /// Does nothing unless eFolderFound has a subscriber, so without one neither folders nor
        /// partitions are counted or reported. A folder is passed on when it is ".", when its
        /// parent is already raised, or when it is Root-Folder whose parent is the ID of the next
        /// partition to be labelled. Any other folder is queued for the waiting-folder passes.
        /// </summary>
        private void FileSystemReader_eFolderFoundEvent(SysFolder objFolder)
        {
            try
            {
                if (null != eFolderFound)
                {
                    if (null != m_objReaderCollMap && m_objReaderCollMap.Count > 0)
                    {
                        ReaderCollection objRdrCollcn = null;
                        objRdrCollcn = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];
                        // The first and third tests mark a device root. The third compares against
                        // LstPartitions at the current counter, that is, the partition about to
                        // receive a label.
                        if ((!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals(".")) ||
                            objRdrCollcn.m_lstRaisedIds.Contains(objFolder.ParentFolderID) ||
                            (objFolder.Name.Equals("Root-Folder") && objFolder.ParentFolderID ==
                            LstPartitions[m_shrtDeviceCountr].PartitionID.PartitionIdOrOffset)
                            )
                        {
                            // A device root announces a new PartitionInfo labelled with the
                            // current counter. It becomes the label for later paths and the
                            // re-parenting target for orphans, and it advances the counter.
                            if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("."))
                            {
                                PartitionInfo pInfo = new PartitionInfo();
                                pInfo.PartitionLabel = "Device" + m_shrtDeviceCountr;
                                m_strPartitionLevel = pInfo.PartitionLabel;
                                pInfo.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                                if (null != ePartitionFound)
                                    ePartitionFound(pInfo);
                                m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                                m_shrtDeviceCountr += 1;
                            }
                            else
                                if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("Root-Folder"))
                                {
                                    PartitionInfo pInfo = new PartitionInfo();
                                    pInfo.PartitionLabel = "Device" + m_shrtDeviceCountr;
                                    m_strPartitionLevel = pInfo.PartitionLabel;
                                    pInfo.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                                    if (null != ePartitionFound)
                                        ePartitionFound(pInfo);
                                    m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                                    m_shrtDeviceCountr += 1;
                                }
                            // A folder already raised is neither passed on again nor queued, so a
                            // repeated report is dropped.
                            if (!objRdrCollcn.m_lstRaisedIds.Contains(objFolder.FolderID.FolderNodeNumber))
                            {
                                objRdrCollcn.m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                                objFolder.FolderID.PartitionID = LstPartitions[m_shrtDeviceCountr - 1].PartitionID;
                                // Path example with image disk.dd and label Device0: "\Docs\A"
                                // becomes "\disk.dd\Device0\Docs\A". With the counter at 1,
                                // "\Root-Folder" first becomes "Root-Folder0" and then
                                // "\disk.dd\Device0\Root-Folder0".
                                string strImageName = @"\" + Path.GetFileName(this.FilePath);
                                if (objFolder.FolderPath.Equals(@"\Root-Folder"))
                                {
                                    objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                    objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                }
                                objFolder.FolderPath = m_strPartitionLevel + @"\" + objFolder.FolderPath.TrimStart(new[] { '\\' });
                                objFolder.FolderPath = strImageName + @"\" + objFolder.FolderPath;

                                if (null != eFolderFound)
                                    eFolderFound(objFolder);
                            }
                        }
                        else
                        {
                            // A queued folder gets its final path now, from the current label, so
                            // it keeps the device it arrived under even if it is released later.
                            string strImageName = @"\" + Path.GetFileName(this.FilePath);
                            if (objFolder.FolderPath.Equals(@"\Root-Folder"))
                            {
                                objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                            }
                            objFolder.FolderPath = m_strPartitionLevel + @"\" + objFolder.FolderPath.TrimStart(new[] { '\\' });
                            objFolder.FolderPath = strImageName + @"\" + objFolder.FolderPath;

                            objRdrCollcn.m_lstWaiting.Add(objFolder);
                            objRdrCollcn.m_lstWaitingIds.Add(objFolder.FolderID.FolderNodeNumber);
                        }
                    }
                    else
                        if (null != FileSystemReader)
                        {
                            if ((!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals(".")) ||
                                m_lstRaisedIds.Contains(objFolder.ParentFolderID) ||
                                (objFolder.Name.Equals("Root-Folder") && objFolder.ParentFolderID ==
                                LstPartitions[m_shrtDeviceCountr].PartitionID.PartitionIdOrOffset)
                                )
                            {
                                if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("."))
                                {
                                    PartitionInfo pInfo = new PartitionInfo();
                                    pInfo.PartitionLabel = "Device" + m_shrtDeviceCountr;
                                    m_strPartitionLevel = pInfo.PartitionLabel;
                                    pInfo.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                                    if (null != ePartitionFound)
                                        ePartitionFound(pInfo);
                                    m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                                    m_shrtDeviceCountr += 1;
                                }
                                else
                                    if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("Root-Folder"))
                                    {
                                        PartitionInfo pInfo = new PartitionInfo();
                                        pInfo.PartitionLabel = "Device" + m_shrtDeviceCountr;
                                        m_strPartitionLevel = pInfo.PartitionLabel;
                                        pInfo.PartitionID = LstPartitions[m_shrtDeviceCountr].PartitionID;
                                        if (null != ePartitionFound)
                                            ePartitionFound(pInfo);
                                        m_tmpRootFolderId = objFolder.FolderID.FolderNodeNumber;
                                        m_shrtDeviceCountr += 1;
                                    }
                                if (!m_lstRaisedIds.Contains(objFolder.FolderID.FolderNodeNumber))
                                {
                                    m_lstRaisedIds.Add(objFolder.FolderID.FolderNodeNumber);
                                    objFolder.FolderID.PartitionID = LstPartitions[m_shrtDeviceCountr - 1].PartitionID;
                                    string strImageName = @"\" + Path.GetFileName(this.FilePath);
                                    if (objFolder.FolderPath.Equals(@"\Root-Folder"))
                                    {
                                        objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                        objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                    }
                                    objFolder.FolderPath = m_strPartitionLevel + @"\" + objFolder.FolderPath.TrimStart(new[] { '\\' });
                                    objFolder.FolderPath = strImageName + @"\" + objFolder.FolderPath;

                                    if (null != eFolderFound)
                                        eFolderFound(objFolder);
                                }
                            }
                            else
                            {
                                objFolder.FolderID.PartitionID = LstPartitions[0].PartitionID;
                                string strImageName = @"\" + Path.GetFileName(this.FilePath);
                                if (objFolder.FolderPath.Equals(@"\Root-Folder"))
                                {
                                    objFolder.Name = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                    objFolder.FolderPath = "Root-Folder" + (m_shrtDeviceCountr - 1);
                                }
                                objFolder.FolderPath = m_strPartitionLevel + @"\" + objFolder.FolderPath.TrimStart(new[] { '\\' });
                                objFolder.FolderPath = strImageName + @"\" + objFolder.FolderPath;
                                m_lstWaiting.Add(objFolder);
                                m_lstWaitingIds.Add(objFolder.FolderID.FolderNodeNumber);
                            }
                        }

                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Does nothing unless eFileFound has a subscriber. A file whose first parent folder is
        /// already raised is passed on at once; otherwise it is queued in m_objWatingFileCollection
        /// for ProcessWaitingFiles. In SCAN_GET_PROPERTIES_STREAM mode the file is first saved to
        /// temporary storage, and its folder path is rebuilt under the image name and device label.
        /// </summary>
        private void FileSystemReader_eFileFoundEvent(SysFile objFile)
        {
            ReaderCollection objRdrCollcn = null;
            string strPath = string.Empty;
            string strImageName = string.Empty;
            try
            {
                if (null != eFileFound)
                {
                    TORTEZA.DDStreamReader.DDStreamReader objReader = null;
                    if (null != m_objReaderCollMap && m_objReaderCollMap.Count > 0)
                    {
                        objRdrCollcn = m_objReaderCollMap[LstFileSystRedr[m_i16ReadrIndex].ReaderID];
                        if (objRdrCollcn.m_lstRaisedIds.Contains(objFile.ParentFolderIDs[0].FolderNodeNumber))
                        {
                            if (m_objScanParam.ScanMode == SCAN_MODE.SCAN_GET_PROPERTIES_STREAM)
                            {
                                SaveFileParam objSaveFileParam = new SaveFileParam();
                                objSaveFileParam.m_objFile = objFile;
                                objSaveFileParam.m_strSavedFilePath = string.Empty;
                                // SaveFile fills m_strSavedFilePath, and that value is copied onto
                                // the file before it is raised or queued.
                                this.SaveFile(objSaveFileParam);
                                objFile.SavedFilePath = objSaveFileParam.m_strSavedFilePath;
                                strPath = objFile.FilePath[0];
                                strImageName = @"\" + Path.GetFileName(this.FilePath);
                                strPath = strImageName + @"\" + m_strPartitionLevel + strPath;
                                // Drops the file name from the rebuilt path: with image disk.dd,
                                // label Device0 and first path "\Docs\a.pst", the path
                                // "\disk.dd\Device0\Docs\a.pst" becomes "\disk.dd\Device0\Docs".
                                strPath = strPath.Remove(strPath.LastIndexOf(@"\"), strPath.Length - strPath.LastIndexOf(@"\"));
                                objFile.FolderPath = strPath;
                            }
                            if (null != eFileFound)
                                eFileFound(objFile);
                        }
                        else
                        {
                            if (m_objScanParam.ScanMode == SCAN_MODE.SCAN_GET_PROPERTIES_STREAM)
                            {
                                SaveFileParam objSaveFileParam = new SaveFileParam();
                                objSaveFileParam.m_objFile = objFile;
                                objSaveFileParam.m_strSavedFilePath = string.Empty;
                                this.SaveFile(objSaveFileParam);
                                objFile.SavedFilePath = objSaveFileParam.m_strSavedFilePath;
                                strPath = objFile.FilePath[0];
                                strImageName = @"\" + Path.GetFileName(this.FilePath);
                                strPath = strImageName + @"\" + m_strPartitionLevel + strPath;
                                strPath = strPath.Remove(strPath.LastIndexOf(@"\"), strPath.Length - strPath.LastIndexOf(@"\"));
                                objFile.FolderPath = strPath;
                            }
                            // Dictionary.Add throws on a node number already queued. The catch
                            // logs it, so the second file with that number is not queued.
                            m_objWatingFileCollection.Add(objFile.FileID.FileNodeNumber, objFile);
                        }
                    }
                    else
                        if (null != this.FileSystemReader)
                        {
                            if (this.m_lstRaisedIds.Contains(objFile.ParentFolderIDs[0].FolderNodeNumber))
                            {
                                // Only in the single-reader path, a raised file with known offsets
                                // gets a stream reader over the image that starts at its first
                                // offset.
                                if (null != objFile.Offsets && objFile.Offsets.Count > 0)
                                {
                                    objReader = new TORTEZA.DDStreamReader.DDStreamReader(this.m_strFilePath, objFile.Offsets[0]);
                                    objFile.ReaderStream = objReader;
                                }
                                if (m_objScanParam.ScanMode == SCAN_MODE.SCAN_GET_PROPERTIES_STREAM)
                                {
                                    SaveFileParam objSaveFileParam = new SaveFileParam();
                                    objSaveFileParam.m_objFile = objFile;
                                    objSaveFileParam.m_strSavedFilePath = string.Empty;
                                    this.SaveFile(objSaveFileParam);
                                    objFile.SavedFilePath = objSaveFileParam.m_strSavedFilePath;
                                    strPath = objFile.FilePath[0];
                                    strImageName = @"\" + Path.GetFileName(this.FilePath);
                                    strPath = strImageName + @"\" + m_strPartitionLevel + strPath;
                                    strPath = strPath.Remove(strPath.LastIndexOf(@"\"), strPath.Length - strPath.LastIndexOf(@"\"));
                                    objFile.FolderPath = strPath;
                                }
                                if (null != eFileFound)
                                    eFileFound(objFile);
                            }
                            else
                            {
                                if (m_objScanParam.ScanMode == SCAN_MODE.SCAN_GET_PROPERTIES_STREAM)
                                {
                                    SaveFileParam objSaveFileParam = new SaveFileParam();
                                    objSaveFileParam.m_objFile = objFile;
                                    objSaveFileParam.m_strSavedFilePath = string.Empty;
                                    this.SaveFile(objSaveFileParam);
                                    objFile.SavedFilePath = objSaveFileParam.m_strSavedFilePath;

                                    strPath = objFile.FilePath[0];
                                    strImageName = @"\" + Path.GetFileName(this.FilePath);
                                    strPath = strImageName + @"\" + m_strPartitionLevel + strPath;
                                    strPath = strPath.Remove(strPath.LastIndexOf(@"\"), strPath.Length - strPath.LastIndexOf(@"\"));
                                    objFile.FolderPath = strPath;
                                }
                                this.m_objWatingFileCollection.Add(objFile.FileID.FileNodeNumber, objFile);
                            }
                        }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Saves through the single reader, or else through the reader at m_i16ReadrIndex. The
        /// scan's temp path is filled in first. Exceptions are logged, not rethrown.
        /// </summary>
        internal void SaveFile(object p_objParam)
        {
            // The cast comes before the null test; casting null succeeds, so a null argument
            // returns at once without signalling m_objDone.
            SaveFileParam objParams = (SaveFileParam)p_objParam;
            if (null == p_objParam)
            {
                return;
            }
            try
            {
                objParams.m_strTmpStoragePath = m_objScanParam.TmpStoragePath;
                if (null != FileSystemReader)
                    FileSystemReader.SaveFile(objParams);
                else
                    LstFileSystRedr[m_i16ReadrIndex].SaveFile(objParams);
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                // Set is called in finally, so it runs even when the save threw.
                if (null != objParams.m_objDone)
                    objParams.m_objDone.Set();
            }
        }

        /// <summary>
        /// For each folder in FoldersToSearch, fetches its objects and raises eFileFound for the
        /// SysFile and EDBFile items that match. The type test is exact, so other types are
        /// skipped. Exceptions, including a non-SysFolder item in the list, are logged and end the
        /// search.
        /// </summary>
        public void Search(SearchReaderParams p_objSearchParams)
        {
            List<object> foldersToSearch = null;
            object[] arrObjects = null;
            DateTime srchtm = DateTime.MinValue;
            SysFile objFile = null;
            EDBFile objEDBFile = null;

            try
            {
				if (null == p_objSearchParams || null == (List<object>)p_objSearchParams.FoldersToSearch)
				{
					return;
				}
				foldersToSearch = p_objSearchParams.FoldersToSearch;

                foreach (SysFolder objFolder in foldersToSearch)
                {
                    if (null != this.FileSystemReader)
                        arrObjects = this.FileSystemReader.GetFolderObjects(objFolder.FolderID);
                    else if (null != LstFileSystRedr && LstFileSystRedr.Count > 0)
                    {
                        IFileSystemReader reader = null;
                        Int32 cntr = 0;
                        // As in GetFolderFiles, the reader is the one at the position of the
                        // partition whose ID matches the folder's. With no match, the folder
                        // yields nothing.
                        foreach (PartitionInfo pInfo in LstPartitions)
                        {
                            if (pInfo.PartitionID.PartitionIdOrOffset == objFolder.FolderID.PartitionID.PartitionIdOrOffset)
                            {
                                reader = LstFileSystRedr[cntr];
                                break;
                            }
                            cntr++;
                        }
                        arrObjects = null != reader ? reader.GetFolderObjects(objFolder.FolderID) : null;
                    }

                    if (null != arrObjects && arrObjects.Length > 0)
                    {
                        foreach (object objNode in arrObjects)
                        {
                            if (null != objNode && objNode.GetType() == typeof(SysFile))
                            {
                                objFile = (SysFile)objNode;

                                // FilterType is compared by its lowercased name. With a date
                                // filter, the chosen time must lie between From and To, both ends
                                // included. A name that contains TextToSearch, ignoring case,
                                // matches, and an empty TextToSearch matches every file in range.
                                if (!p_objSearchParams.FilterType.ToString().ToLower().Equals("none"))
                                {
                                    if (p_objSearchParams.FilterType.ToString().ToLower().Equals("created"))
                                        srchtm = objFile.Created;
                                    else if (p_objSearchParams.FilterType.ToString().ToLower().Equals("modified"))
                                        srchtm = objFile.Modified;
                                    else if (p_objSearchParams.FilterType.ToString().ToLower().Equals("lastaccess"))
                                        srchtm = objFile.LastAccess;

                                    if (srchtm >= p_objSearchParams.From && srchtm <= p_objSearchParams.To)
                                    {
                                        if (!string.IsNullOrEmpty(objFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) &&
                                            objFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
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
                                    // Without a date filter, only a name match counts, so an empty
                                    // TextToSearch raises nothing.
                                    if (!string.IsNullOrEmpty(objFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) &&
                                        objFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
                                    {
                                        if (null != eFileFound)
                                            eFileFound(objFile);
                                    }
                                }
                            }
                            else if (null != objNode && objNode.GetType() == typeof(EDBFile))
                            {
                                objEDBFile = (EDBFile)objNode;

                                if (!p_objSearchParams.FilterType.ToString().ToLower().Equals("none"))
                                {
                                    if (p_objSearchParams.FilterType.ToString().ToLower().Equals("created"))
                                        srchtm = objEDBFile.Created;
                                    else if (p_objSearchParams.FilterType.ToString().ToLower().Equals("modified"))
                                        srchtm = objEDBFile.Modified;
                                    else if (p_objSearchParams.FilterType.ToString().ToLower().Equals("lastaccess"))
                                        srchtm = objEDBFile.LastAccess;

                                    if (srchtm >= p_objSearchParams.From && srchtm <= p_objSearchParams.To)
                                    {
                                        if (!string.IsNullOrEmpty(objEDBFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) &&
                                            objEDBFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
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
                                    if (!string.IsNullOrEmpty(objEDBFile.Name) && !string.IsNullOrEmpty(p_objSearchParams.TextToSearch) &&
                                        objEDBFile.Name.ToLower().Contains(p_objSearchParams.TextToSearch.ToLower()))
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
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
        }
        public bool Serialize(string p_filePath)
        {
            return false;
        }

        /// <summary>
        /// Forwards the stop request to the single reader or, when there is none, to every reader
        /// in the list.
        /// </summary>
        public void StopScan()
        {
            if (null != this.FileSystemReader)
                this.FileSystemReader.StopScan();
            else if (null != LstFileSystRedr)
                foreach (IFileSystemReader objFSReader in LstFileSystRedr)
                    objFSReader.StopScan();
        }

        #region Event Raise
        /// <summary>
        /// Every raise site in the class checks for null first, so a reader with no subscribers is
        /// valid.
        /// </summary>
        public event FileFound eFileFound = null;
        public event FolderFound eFolderFound = null;
        public event UpdateProgress eUpdatePercent = null;
        public event PartitionFound ePartitionFound = null;
        #endregion Event Raise

        #region Constructors

        /// <summary>
        /// Sets only ReaderID and leaves FilePath null; no stream, logger or collection is created.
        /// </summary>
        public DDReader()
        {
            this.ReaderID = System.Guid.NewGuid().ToString();
            this.FilePath = null;
        }

        /// <summary>
        /// Opens every segment and the main image, reads the first sector, and builds the
        /// partitions and readers from it. A new ReaderID is written back into the params so the
        /// readers created from them share it.
        /// </summary>
        public DDReader(FileSystemItems.FileSystemReaderParams p_objFSReaderParams)
        {
            int filesCount = 0;
            m_objLogFile = LogManager.GetLogger("DDReader");
            var m_objFSReaderManager = new TORTEZA.FileSystemReaderManager.FileSystemReaderManager();
            this.FilePath = p_objFSReaderParams.DriveFilePath;
            this.ReaderID = Guid.NewGuid().ToString();
            p_objFSReaderParams.ReaderID = this.ReaderID;
            // The array is sized to every returned name, but only names not ending in .txt are
            // opened. Skipped names therefore leave null slots at the end of the array.
            string[] arrSegmentFiles = TORTEZA.DDStreamReader.DDStreamReader.GetSegmentFiles(this.m_strFilePath);
            filesCount = arrSegmentFiles.Length;
            m_arrFileStream = new FileStream[filesCount];
            int indx = 0;

            foreach (string file in arrSegmentFiles)
            {
                if (!file.EndsWith(".txt"))
                {
                    m_arrFileStream[indx] = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                    indx++;
                }
            }

            this.FileStream = new FileStream(this.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            this.m_objReader = new BinaryReader(FileStream);
            // The image stream is at position 0 here, so this is the first 512 bytes of the image.
            p_objFSReaderParams.BootSectorBlock = GetBootSectorBlock(m_objReader);

            // The sector is turned into an uppercase hex string without separators and searched
            // for a fixed byte sequence. When the sequence is present, the partition table is
            // walked; otherwise the whole image goes to one reader.
            string strMasterBootRecord = BitConverter.ToString(p_objFSReaderParams.BootSectorBlock).Replace("-", "");

            if (strMasterBootRecord.Contains("4D697373696E67206F7065726174696E672073797374656D"))
            {
                ReadAllPartitions(p_objFSReaderParams, m_objFSReaderManager);
            }
            else
            {
                // Single-volume setup: one partition whose ID comes from Random.Next, a
                // non-negative int, labelled Device0. The one reader is also placed in
                // LstFileSystRedr and m_objReaderCollMap, so the list-based code paths find it.
                var rnd = new Random();
                m_objWatingFileCollection = new Dictionary<long, SysFile>();
                LstPartitions = new List<PartitionInfo>();
                PartitionInfo pInfo = new PartitionInfo();
                PartitionId objPtId = new PartitionId();
                objPtId.ReaderId = this.ReaderID;
                objPtId.PartitionIdOrOffset = Convert.ToInt64(rnd.Next());
                pInfo.PartitionID = objPtId;
                pInfo.PartitionLabel = "Device" + m_shrtDeviceCountr++;
                LstPartitions.Add(pInfo);

                p_objFSReaderParams.PartitionInfo = pInfo;
                this.FileSystemReader = m_objFSReaderManager.GetFileSystemReader(p_objFSReaderParams);
                m_objReaderCollMap = new Dictionary<string, ReaderCollection>();
                ReaderCollection objRdrCollcn = new ReaderCollection();
                m_objReaderCollMap.Add(this.FileSystemReader.ReaderID, objRdrCollcn);
                LstFileSystRedr = new List<IFileSystemReader>();
                LstFileSystRedr.Add(FileSystemReader);
            }

            // The class's own bookkeeping lists are created on both paths. The device counter is
            // reset because labelling during construction advanced it, and the scan counts devices
            // again from 0.
            m_lstRaisedIds = new List<long>();
            m_lstWaiting = new List<SysFolder>();
            m_lstWaitingIds = new List<long>();
            m_objFSReaderManager = null;
            m_shrtDeviceCountr = 0;
            m_partitionCounter = 0;
        }

        /// <summary>
        /// Resets the partition, reader and bookkeeping collections, then walks the partition table
        /// starting from the first sector. Offset 0 is marked visited first, so no extended link
        /// can make the walk read the first sector again.
        /// </summary>
        private void ReadAllPartitions(FileSystemItems.FileSystemReaderParams p_objFSReaderParams, TORTEZA.FileSystemReaderManager.FileSystemReaderManager p_objFSReaderManager)
        {
            this.LstPartitions = new List<PartitionInfo>();
            this.m_objReaderCollMap = new Dictionary<string, ReaderCollection>();
            this.m_objWatingFileCollection = new Dictionary<long, SysFile>();
            this.LstFileSystRedr = new List<IFileSystemReader>();
            this.m_lstVisitedMbrOffsets = new List<long>();
            this.m_lstVisitedMbrOffsets.Add(0);

            ReadMBR(p_objFSReaderParams.BootSectorBlock, p_objFSReaderParams, p_objFSReaderManager, 0);
        }

        /// <summary>
        /// Read Master boot record (first sector).
        /// </summary>
        private void ReadMBR(byte[] p_btMBR, FileSystemItems.FileSystemReaderParams p_objFSReaderParams, TORTEZA.FileSystemReaderManager.FileSystemReaderManager p_objFSReaderManager, long p_lngOffset)
        {
            MemoryStream strmInstance = null;
            BinaryReader binReader = null;
            long lngChsLength = 0;
            long lngOffBytes = 0;
            byte[] chsInformation = new byte[64];
            byte bytPartitionType = 0;
            byte[] btSect = null;
            TORTEZA.DDStreamReader.DDStreamReader objStreamReader = null;
            int bytesRead = 0;

            try
            {
                // The partition table sits at byte 446 of the sector and holds four 16-byte
                // entries; those 64 bytes are copied into a stream of their own.
                strmInstance = new MemoryStream(p_btMBR);
                strmInstance.Seek(446, SeekOrigin.Begin);
                strmInstance.Read(chsInformation, 0, chsInformation.Length);
                strmInstance.Flush();
                strmInstance.Close(); ;
                strmInstance = new MemoryStream(chsInformation);
                binReader = new BinaryReader(strmInstance);
                if (null == objStreamReader)
                    objStreamReader = new TORTEZA.DDStreamReader.DDStreamReader(this.FilePath, p_lngOffset);
                // Each entry is read as type byte at +4, start sector at +8 and sector count at
                // +12. After the count, skipping 4 bytes lands on the next entry's type byte, 16
                // bytes further on.
                strmInstance.Seek(0x04, SeekOrigin.Begin);

                for (int i = 0; i < 4; i++)
                {
                    var pInfo = new PartitionInfo();
                    var ptInfo = new PartitionId();
                    IFileSystemReader fsReader = null;
                    byte[] btPartSec = new byte[512];
                    //Currently 4 partitions are supported, so stop found by 4.
                    bytPartitionType = binReader.ReadByte();

                    // An empty entry ends the whole table at this level, so entries after it are
                    // never read.
                    if (0 == bytPartitionType)
                        return;

                    strmInstance.Seek(0x3, SeekOrigin.Current);

                    lngOffBytes = binReader.ReadUInt32();

                    lngOffBytes *= 512;

                    //A logical partition counts from its own extended record, a link to the next record from the extended partition's start
                    bool blnExtended = 0x05 == bytPartitionType || 0x0F == bytPartitionType;
                    // In the first sector p_lngOffset is 0, so an entry at sector 2048 gives
                    // 1048576, and an extended entry stores that value as m_lngExtendedStart. In a
                    // record read at 1048576, a logical entry at sector 63 gives 1080832, and a
                    // link entry at sector 40000 gives 21528576.
                    lngOffBytes += blnExtended && 0 != p_lngOffset ? m_lngExtendedStart : p_lngOffset;
                    if (blnExtended && 0 == p_lngOffset)
                        m_lngExtendedStart = lngOffBytes;

                    ptInfo.PartitionIdOrOffset = lngOffBytes;
                    ptInfo.ReaderId = this.ReaderID;
                    pInfo.PartitionID = ptInfo;

                    // Size
                    lngChsLength = binReader.ReadUInt32();
                    lngChsLength *= 512;

                    pInfo.Offset = lngOffBytes;
                    pInfo.OffsetInSectors = lngOffBytes / 512;
                    pInfo.TotalSpace = lngChsLength;
                    strmInstance.Seek(0x4, SeekOrigin.Current);
                    m_objLogFile.Debug("File System Id found : " + bytPartitionType);
                    // Only FAT32, FAT32 LBA and NTFS set a FileSystemType here. Other non-extended
                    // types are only logged, yet are still offered to the reader manager below.
                    switch (bytPartitionType)
                    {
                        case 0x01:
                            m_objLogFile.Debug("File System detected : " + FileSystemType.FAT_12);
                            break;

                        case 0x04:
                            m_objLogFile.Debug("File System detected : " + FileSystemType.FAT_16);
                            break;

                        case 0x0B:
                            pInfo.FileSystemType = FileSystemType.FAT_32;
                            m_objLogFile.Debug("File System detected : " + FileSystemType.FAT_32);
                            break;

                        case 0x0C:
                            pInfo.FileSystemType = FileSystemType.FAT_32_LBA;
                            m_objLogFile.Debug("File System detected : " + FileSystemType.FAT_32_LBA);
                            break;

                        case 0x05:
                            // An extended entry is followed before the next entry of this table.
                            // Logical partitions inside it are therefore labelled before any
                            // primary entry listed after it.
                            if (!m_lstVisitedMbrOffsets.Contains(lngOffBytes))
                            {
                                m_lstVisitedMbrOffsets.Add(lngOffBytes);
                                btSect = new byte[512];
                                objStreamReader.Read(out btSect, lngOffBytes, 512);
                                ReadMBR(btSect, p_objFSReaderParams, p_objFSReaderManager, lngOffBytes);
                            }
                            m_objLogFile.Debug("File System detected : " + FileSystemType.Extended);
                            break;

                        case 0x0F:
                            if (!m_lstVisitedMbrOffsets.Contains(lngOffBytes))
                            {
                                m_lstVisitedMbrOffsets.Add(lngOffBytes);
                                btSect = new byte[512];
                                bytesRead = objStreamReader.Read(out btSect, lngOffBytes, 512);
                                ReadMBR(btSect, p_objFSReaderParams, p_objFSReaderManager, lngOffBytes);
                            }
                            m_objLogFile.Debug("File System detected : " + FileSystemType.Extended_Win95);
                            break;

                        case 0x12:
                            m_objLogFile.Debug("File System detected : " + FileSystemType.Compaq_Diagnostics);
                            break;

                        case 0x42:
                            m_objLogFile.Debug("File System detected : " + FileSystemType.LDM);
                            break;

                        case 0x07:
                            pInfo.FileSystemType = FileSystemType.NTFS;
                            m_objLogFile.Debug("File System detected : " + FileSystemType.NTFS);
                            break;

                        default:
                            m_objLogFile.Debug("No File System detected..!!");
                            break;
                    }
                    // For a non-extended entry, the partition's own first sector is read and
                    // offered to the manager together with pInfo.
                    if (bytPartitionType != 0x05 && bytPartitionType != 0x0F)
                    {
                        bytesRead = objStreamReader.Read(out btPartSec, lngOffBytes, 512);
                        if (bytesRead > 0)
                        {
                            p_objFSReaderParams.PartitionInfo = pInfo;
                            p_objFSReaderParams.BootSectorBlock = (byte[])btPartSec.Clone();
                            fsReader = p_objFSReaderManager.GetFileSystemReader(p_objFSReaderParams);
                            // With no reader for this partition, it is left out of all three
                            // collections and takes no label, so the collections stay aligned.
                            if (null == fsReader)
                                continue;
                            pInfo.PartitionLabel = "Device" + m_shrtDeviceCountr++;
                            // The partition, its reader and its bookkeeping are added together.
                            // Index i in LstPartitions and index i in LstFileSystRedr describe the
                            // same partition.
                            LstPartitions.Add(pInfo);
                            ReaderCollection objRdrCollcn = new ReaderCollection();
                            m_objReaderCollMap.Add(fsReader.ReaderID, objRdrCollcn);
                            LstFileSystRedr.Add(fsReader);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            finally
            {
                objStreamReader = null;
            }
        }

        #endregion Constructors

        /// <summary>
        /// Reads 512 bytes from the reader's current position. Returns null when the reader is null
        /// or the allocation failed; a short read leaves the rest of the block zero.
        /// </summary>
        private byte[] GetBootSectorBlock(BinaryReader p_objReader)
        {
            byte[] btSectors = null;
            try
            {
                if (null != p_objReader)
                {
                    btSectors = new byte[512];
                    p_objReader.Read(btSectors, 0, 512);
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(e.Message);
                m_objLogFile.Error(e.StackTrace);
            }
            return btSectors;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

//!  This namespace is meant for complete management of files, folders and meta-data from disk image.
/*! It contains class, exception handling.
 * \n\n \sa
 * TORTEZA.FileSystemItems , TORTEZA.FileSystemReader
 * \n\n
 * */

namespace TORTEZA.FAT32Reader
{
    /// <summary>
    /// Serialize and DeSerialize do not rely on this attribute. They write and read only the
    /// FAT32AppVariables object, so the events, the reader details and the file-name list that
    /// SaveFile builds are never persisted.
    /// </summary>
    [Serializable] //! Class meant for reading the data stored in a volume or partition formatted using FAT 32 file System. 
    /*! It reads the data stored in a volume or partition and gives the following details:
     *  File Name
     *  Created Date
     *  Last Modified Date
     *  Last Accessed Date
     *  File Path
     *  Physically Deleted or Not
     *  File Size
     * \n\n \sa
     * TORTEZA.FAT32Reader.FAT32Helper , TORTEZA.FileSystemReader.IFileSystemReader
     * \n\n
     */

    public class FAT32Reader : TORTEZA.FileSystemReader.IFileSystemReader
    {
        //!Member variable of Type FAT32AppVariables.

        private FAT32AppVariables m_objAppVar;

        //!Member variable of Type FAT32Helper.

        private FAT32Helper m_objHelper;

        //!Member variable of Type List<ReaderDetails>.

        private List<TORTEZA.FileSystemItems.ReaderDetails> m_lstReaderDetails;


        //! Class properties
        /*! This class contains the following properties. These are all Public in nature.
         * \n\n \sa
         * PartitionName \n
         * PartitionOffset \n
         * BootSectorBlock \n
         * ReaderID \n
         * ScanFilter \n
         * FileIDToFileObjMap \n
         * FolderIDToFolderObjMap \n
         * SubDirectories \n
         * FolderToSubObjectsMap \n
         * BytesPerSector \n
         * DataExceedInNextCluster \n
         * RootDirFirstCluster \n
         * SectorsPerFAT \n
         * NoOfFATs \n
         * NoOfReservedSectors \n
         * SectorsPerCluster \n
         * BytesPerCluster \n
         * RootDirOffset
         * \n\n
         */


        //!Member variable of Type List<String>.
        public List<string> m_objListFilename;


        //!Event of Type UpdatePercent.
        /*! It is an Event meant for raising 'Scan' percentage
         */

        public event TORTEZA.FileSystemReader.UpdatePercent eUpdatePercent;


        //!Variable of PartitionName.

        /*! Used to get or set the Partition Indentification Name
         */
        public string PartitionName
        {
            // Like every property of this class, this one reads and writes a field of m_objAppVar.
            // A DeSerialize call that replaces that object therefore changes what all the
            // properties return, in one step.
            get
            {
                return this.m_objAppVar.m_strPartitionName;
            }
            set
            {
                this.m_objAppVar.m_strPartitionName = value;
            }
        }

        //!Variable of PartitionOffset.

        /*! Used to get or set the Partition Offset
         */

        public long PartitionOffset
        {
            // Byte offset of the partition inside the image. ReadNode, Read and the FAT lookup add
            // it to partition-relative offsets before they call eGetBufferEvent. The run offsets
            // that CalculateFileInfo stores already include it.
            get
            {
                return this.m_objAppVar.m_intPartitionOffset;
            }
            set
            {
                this.m_objAppVar.m_intPartitionOffset = value;
            }
        }


        //!Variable of BootSectorBlock.

        /*! Used to get or set the Boot Sector data
         */

        public byte[] BootSectorBlock
        {
            // Raw boot sector bytes. ReadMetaData parses the geometry from this block, so the
            // block has to be assigned before that parse runs, as the constructor that takes
            // parameters does.
            get
            {
                return this.m_objAppVar.m_btBootSectorBlock;
            }
            set
            {
                this.m_objAppVar.m_btBootSectorBlock = value;
            }
        }


        //!Variable of ReaderID.

        /*! Used to get or set the Reader Indentification
         */

        public string ReaderID
        {
            get
            {
                return this.m_objAppVar.m_strReaderID;
            }
            set
            {
                this.m_objAppVar.m_strReaderID = value;
            }
        }


        //!Variable of ScanFilter.

        /*! Used to get or set the Scan Filter data
         */

        public TORTEZA.FileSystemItems.SCAN_FILTER ScanFilter
        {
            // NormalScan replaces this from its scan parameters. ReadNode and GetAllFiles test its
            // ALL flag first and then the per-extension flags such as EDB, PST and OST.
            get
            {
                return this.m_objAppVar.m_stScanFilter;
            }
            set
            {
                this.m_objAppVar.m_stScanFilter = value;
            }
        }


        //!Variable of FileIDToFileObjMap.

        /*! Used to get or set the File Identifications to File Objects
         */

        public Dictionary<string, object> FileIDToFileObjMap
        {
            // Keys are the decimal text of a file's FileNodeNumber, which is the
            // partition-relative byte offset of its directory entry. Values are SysFile or EDBFile
            // objects, and AddFileInCollection keeps the first object stored for each key.
            get
            {
                return this.m_objAppVar.m_dictFileIDToFileObjMap;
            }
            set
            {
                this.m_objAppVar.m_dictFileIDToFileObjMap = value;
            }
        }


        //!Variable of FolderIDToFolderObjMap.

        /*! Used to get or set the Folder Identifications to Folder Objects
         */

        public Dictionary<int, TORTEZA.FileSystemItems.SysFolder> FolderIDToFolderObjMap
        {
            // Keys are a folder's node number cast to int. GetParentName walks this map upward to
            // build paths, and NormalScan looks up the root folder here.
            get
            {
                return this.m_objAppVar.m_dictFolderIDToFolderObjMap;
            }
            set
            {
                this.m_objAppVar.m_dictFolderIDToFolderObjMap = value;
            }
        }


        //!Variable of SubDirectories.

        /*! It Holds the information about Sub-Directories
         */

        public Queue<TORTEZA.FileSystemItems.SysFolder> SubDirectories
        {
            // Holds live folders that still have to be read. The ReadNode overloads enqueue them,
            // ProcessChildNodes dequeues them, and a stop request empties the queue.
            get
            {
                return this.m_objAppVar.m_objSubDirectories;
            }
            set
            {
                this.m_objAppVar.m_objSubDirectories = value;
            }
        }


        //!Variable of FolderToSubObjectsMap.

        /*! Used to get or set the Folder to Directories Objects
         */

        public Dictionary<long, List<object>> FolderToSubObjectsMap
        {
            // Maps a folder key, or the partition id in the case of the root folder, to the
            // folders and files found directly under it. AddObjectInCollection gives each newly
            // stored folder an empty list, so a known folder never maps to null.
            get
            {
                return this.m_objAppVar.m_dictFolderToSubObjectsMap;
            }
            set
            {
                this.m_objAppVar.m_dictFolderToSubObjectsMap = value;
            }
        }


        //!Variable of BytesPerSector.

        /*! Used to get or set the Bytes per Sector
         */

        public short BytesPerSector
        {
            // Read from boot sector offset 11. It is the divisor that turns byte offsets into
            // sector numbers, and those sector numbers serve as folder keys throughout the class.
            get
            {
                return this.m_objAppVar.m_shrtBytesPerSector;
            }
            set
            {
                this.m_objAppVar.m_shrtBytesPerSector = value;
            }
        }


        //!Variable of DataExceedInNextCluster.

        /*! It Holds the information that the Data Exceeds to Next Cluster
         */

        public bool DataExceedInNextCluster
        {
            // True while a ReadNode call is decoding a continuation cluster of a directory.
            // CalculateFolderInfo reads it: while it is true, the parent id passed in is used as
            // it is, even when it is 0.
            get
            {
                return this.m_objAppVar.m_blDataExceedInNextCluster;
            }
            set
            {
                this.m_objAppVar.m_blDataExceedInNextCluster = value;
            }
        }


        //!Variable of RootDirFirstCluster.

        /*! It Holds the information about First Cluster of a Root Directory
         */

        public int RootDirFirstCluster
        {
            // Read from boot sector offset 44. NormalScan starts the directory walk with this
            // cluster as the start cluster.
            get
            {
                return this.m_objAppVar.m_intRootDirFirstCluster;
            }
            set
            {
                this.m_objAppVar.m_intRootDirFirstCluster = value;
            }
        }


        //!Variable of SectorsPerFAT.

        /*! Used to get or set the Sector Per File Allocation Table
         */

        public int SectorsPerFAT
        {
            // Read from boot sector offset 36. It is used only to place the data region after all
            // the FAT copies.
            get
            {
                return this.m_objAppVar.m_intSectorsPerFAT;
            }
            set
            {
                this.m_objAppVar.m_intSectorsPerFAT = value;
            }
        }


        //!Variable of NoOfFATs.

        /*! Used to get or set the No of File  Allocation Tables
         */


        public byte NoOfFATs
        {
            // Number of FAT copies, read from boot sector offset 16. It is multiplied by
            // SectorsPerFAT to skip all the copies when the data-region start is computed.
            get
            {
                return this.m_objAppVar.m_btNoOfFATs;
            }
            set
            {
                this.m_objAppVar.m_btNoOfFATs = value;
            }
        }

        //!Variable of NoOfReservedSectors.

        /*! Used to get or set the No of Reserved Sectors
         */

        public int NoOfReservedSectors
        {
            // Read from boot sector offset 14. The first FAT begins right after the reserved
            // sectors, so the FAT lookups start at this count times BytesPerSector.
            get
            {
                return this.m_objAppVar.m_intNoOfReservedSectors;
            }
            set
            {
                this.m_objAppVar.m_intNoOfReservedSectors = value;
            }
        }


        //!Variable of SectorsPerCluster.

        /*! Used to get or set the Sectors Per Cluster
         */

        public byte SectorsPerCluster
        {
            // Read from boot sector offset 13. CalculateFolderInfo uses it to turn a cluster
            // number into a sector-based folder key.
            get
            {
                return this.m_objAppVar.m_btSectorsPerCluster;
            }
            set
            {
                this.m_objAppVar.m_btSectorsPerCluster = value;
            }
        }


        //!Variable of BytesPerCluster.

        /*! Used to get or set the Bytes Per Cluster
         */

        public int BytesPerCluster
        {
            // Bytes per sector times sectors per cluster, for example 512 × 8 = 4096. It is the
            // size of every directory read and the step of every cluster offset.
            get
            {
                return this.m_objAppVar.m_intBytesPerCluster;
            }
            set
            {
                this.m_objAppVar.m_intBytesPerCluster = value;
            }
        }


        //!Variable of RootDirOffset.

        /*! Used to get or set the Offset of Root Directory
         */

        public long RootDirOffset
        {
            // Holds the partition-relative byte offset of the data region, where cluster 2 begins.
            // Cluster n lies at RootDirOffset + (n − 2) × BytesPerCluster, and RootDirOffset /
            // BytesPerSector is the key of the root folder.
            get
            {
                return this.m_objAppVar.m_lngRootDirOffset;
            }
            set
            {
                this.m_objAppVar.m_lngRootDirOffset = value;
            }
        }

        
        //!Variable of MFTStartOffset.

        /*! Holds information about MFT Start Offset
         * 
         */
        public int MFTStartOffset
        {
            get
            {
                return this.m_objAppVar.m_intMFTStartOffset;
            }
            set
            {
                this.m_objAppVar.m_intMFTStartOffset = value;
            }
        }


        //!Variable of TotalMFTEntries.

        /*! Holds information about Total MFT Entries
         * 
         */
        public int TotalMFTEntries
        {
            get
            {
                return this.m_objAppVar.m_intTotalMFTEntries;
            }
            set
            {
                this.m_objAppVar.m_intTotalMFTEntries = value;
            }
        }


        //!Variable of NoOfMFTEntries.

        /*! Holds information about No of MFT Entries
         * 
         */
        public int NoOfMFTEntries
        {
            get
            {
                return this.m_objAppVar.m_intNoOfMFTEntries;
            }
            set
            {
                this.m_objAppVar.m_intNoOfMFTEntries = value;
            }
        }


        //! Constructor that takes no arguments. 
        /*! Class that reads the data stored in a volume or partition formatted using FAT 32 file System. 
         * \n\n \sa
         * FAT32Reader.FAT32Reader(TORTEZA.FileSystemItems.FileSystemReaderParams)
         * \n\n
         */

        public FAT32Reader()
        {
            
            //Initialize member variables

            this.m_lstReaderDetails = null;
            
            // No boot sector is parsed in this constructor. BytesPerSector and BytesPerCluster are
            // set to −1 below, and the other geometry properties keep whatever FAT32AppVariables
            // starts with, so they have to be assigned before any scan or read divides by them.
            this.m_objListFilename = null;

            // The shared helper object is used in this class only for LogError and LogDebug calls.
            this.m_objHelper = FAT32Helper.GetInstance();

            // The state object must exist before the first property assignment below, because
            // every property writes into it.
            this.m_objAppVar = new FAT32AppVariables();

            this.BootSectorBlock = null;

            // −1 marks that no sector size is known yet, since no boot sector has been read.
            this.BytesPerSector = -1;

            this.BytesPerCluster = -1;

            this.FolderToSubObjectsMap = new Dictionary<long, List<object>>();

            this.FileIDToFileObjMap = new Dictionary<string, object>();

            this.ReaderID = string.Empty;

            this.m_objListFilename = new List<string>();

            // Clears the stop flag that ReadNode polls, so a new instance does not start out
            // stopped.
            this.m_objAppVar.m_blStopScan = false;
        }


        //!Constructor that takes one arguments of type FileSystemReaderParams.
        /*! Class that reads the data stored in a volume or partition formatted using FAT 32 file System. 
         * \n\n \sa
         * FAT32Reader.IFileSystemReader.FileSystemReaderParams
         * \n\n
         */

        public FAT32Reader(TORTEZA.FileSystemItems.FileSystemReaderParams p_objFSReaderParams)
        {   
            //Initialize member variables

            this.m_lstReaderDetails = null;

            // Same member setup as the parameterless constructor, but the geometry then comes from
            // the boot sector passed in the parameters.
            this.m_objListFilename = null;

            this.m_objHelper = FAT32Helper.GetInstance();

            // Created before BootSectorBlock is assigned, because that assignment and the parse
            // that follows both write into this object.
            this.m_objAppVar = new FAT32AppVariables();

            this.BootSectorBlock = p_objFSReaderParams.BootSectorBlock;

            // The parse must follow the boot-sector assignment directly. Every later offset, key
            // and FAT lookup depends on the sizes it sets.
            this.ReadMetaData(); //Reads the meta data

            this.FolderToSubObjectsMap = new Dictionary<long, List<object>>();

            this.FileIDToFileObjMap = new Dictionary<string, object>();

            // Unlike the parameterless constructor, this one also creates the queue that ReadNode
            // fills and ProcessChildNodes drains.
            this.SubDirectories = new Queue<TORTEZA.FileSystemItems.SysFolder>();

            m_objListFilename = new List<string>();

            //Assign the partition offset

            if (null != p_objFSReaderParams.PartitionInfo)

                this.PartitionOffset = p_objFSReaderParams.PartitionInfo.Offset;


            // The name given here becomes the first segment of every path that GetCorrectPath
            // produces.
            this.PartitionName = p_objFSReaderParams.PartitionName; //Assigns the partition name

            // Each instance gets a fresh GUID. The ReaderID carried in the parameters is only
            // copied into the partition id built below when no partition info was supplied.
            this.ReaderID = System.Guid.NewGuid().ToString(); //Generate Reader ID

            this.m_objAppVar.m_blStopScan = false;

            // NormalScan and CalculateFileInfo read m_objAppVar.m_objPartition.PartitionID. When
            // no partition info is supplied, a new PartitionInfo with id 0 and the parameters'
            // reader id is built, and PartitionOffset is left unassigned.
            if (null != p_objFSReaderParams.PartitionInfo)
                this.m_objAppVar.m_objPartition = p_objFSReaderParams.PartitionInfo;

            else
            {
                // PartitionIdOrOffset 0 becomes the root folder's parent id in NormalScan.
                this.m_objAppVar.m_objPartition = new TORTEZA.FileSystemItems.PartitionInfo();

                m_objAppVar.m_objPartition.PartitionID = new TORTEZA.FileSystemItems.PartitionId();

                this.m_objAppVar.m_objPartition.PartitionID.PartitionIdOrOffset = 0;

                this.m_objAppVar.m_objPartition.PartitionID.ReaderId = p_objFSReaderParams.ReaderID;
            }
        }


        //! Method that reads the all files from Root Directory
        /*! Method used to get all files that are available in the Root Directory
         *  \returns List of files in the Root Directory
         * \n\n
         */
        public List<TORTEZA.FileSystemItems.SysFile> GetRootDirectoryFiles()
        {
            // Returns the plain files listed directly under the root folder key, or null when
            // there are none.
            List<TORTEZA.FileSystemItems.SysFile> lstSysFiles = null;

            List<object> lstObjFolder = null;

            TORTEZA.FileSystemItems.SysFile objFile = null;

            // The root's children are stored under RootDirOffset / BytesPerSector, for example
            // 1,040,384 / 512 = 2032. NormalScan gives the root folder this key, and root entries
            // use it as their parent.
            if (this.FolderToSubObjectsMap.TryGetValue(this.RootDirOffset / this.BytesPerSector, out lstObjFolder))
            {
                foreach (object objSubNode in lstObjFolder)
                {
                    if (null != objSubNode)
                    {
                        // The test is an exact type comparison, so EDBFile objects stored for .edb
                        // names are not returned here.
                        if (objSubNode.GetType() == typeof(TORTEZA.FileSystemItems.SysFile))
                        {
                            objFile = (TORTEZA.FileSystemItems.SysFile)objSubNode;

                            if (null != objFile)
                            {
                                // Names that are empty or start with '$' are left out.
                                if (!string.IsNullOrEmpty(objFile.Name) && !objFile.Name.StartsWith("$"))
                                {
                                    // The list is created on the first hit, so the result is null
                                    // rather than an empty list when nothing qualifies.
                                    if (null == lstSysFiles)

                                        lstSysFiles = new List<TORTEZA.FileSystemItems.SysFile>();

                                    lstSysFiles.Add(objFile);
                                }
                            }
                        }
                    }
                }
            }

            return lstSysFiles;
        }


        //! Method that returns the scanned deleted file & folder details.
        /*! Method used to get the scanned items details such as the Files which are deleted, overwritten, corrupted, 
         * Lost and physically deleted & their respective Folders information.
         * \n\n
         *  \param p_objScanParams Type FSReaderScanParams
         *  \returns True Or False
         * \n\n
         */

        public bool NormalScan(TORTEZA.FileSystemItems.FSReaderScanParams p_objScanParams)
        {
            // Adds the two folders that other entries hang under, then walks the volume from the
            // root cluster. Any exception is logged and turns the result into false.
            bool blStatus = false;
            
            FAT32CommonStructures.FAT32FolderID objFolderId = null;
            
            try
            {
                // A null parameter object keeps the previous ScanFilter and reader details.
                if (null != p_objScanParams)
                {
                    ScanFilter = p_objScanParams.ScanFilter;

                    this.m_lstReaderDetails = p_objScanParams.ReaderDetails;
                }

                #region Adding Root Folder & Orphan Folder
                
                TORTEZA.FileSystemItems.SysFolder objRootFolder = new TORTEZA.FileSystemItems.SysFolder(); //Root Folder for all the Child Objects

                // The path is set directly here because AddObjectInCollection does not compute
                // paths; CalculateFolderInfo does that through SetPath for folders read from disk.
                objRootFolder.FolderPath = "\\Root-Folder";

                objRootFolder.Name = "Root-Folder";

                objRootFolder.FolderType = TORTEZA.FileSystemItems.SysFolderType.NONE;

                objFolderId = new FAT32CommonStructures.FAT32FolderID();

                objFolderId.ClusterNo = this.RootDirFirstCluster;

                // The root key is the sector number of the data region. GetRootDirectoryFiles and
                // the parent id of root entries use the same number.
                objFolderId.FolderNodeNumber = this.RootDirOffset / this.BytesPerSector;

                objRootFolder.FolderID = objFolderId;

                // Its parent is the partition id, so GetParentName stops at the root when it
                // builds a path, unless that id is itself a folder key.
                objRootFolder.ParentFolderID = this.m_objAppVar.m_objPartition.PartitionID.PartitionIdOrOffset;

                // Stores the folder in FolderIDToFolderObjMap under its key and in the partition
                // id's child list, and gives it an empty child list of its own.
                this.AddObjectInCollection(objRootFolder); //Add Root Folder to Directory Tree

                // Listeners see the root before any folder read from disk.
                if (this.eFolderFoundEvent != null)
                    this.eFolderFoundEvent(objRootFolder);

                // The orphan folder gets a fixed node number and the root as its parent, instead
                // of a key derived from a cluster.
                TORTEZA.FileSystemItems.SysFolder objOrphanFolder = new TORTEZA.FileSystemItems.SysFolder();

                
                
                TORTEZA.FileSystemItems.SysFolder objRootDirFolder = null;

                int intKey;

                if (null != FolderIDToFolderObjMap)
                {
                    // Same key as the root folder just stored, converted to int to match the map's
                    // key type.
                    intKey = Convert.ToInt32(this.RootDirOffset / this.BytesPerSector); //Root Directory Folder Id

                    // The indexer throws KeyNotFoundException for a missing key, which would end
                    // the scan through the catch below with false. The root folder stored above
                    // supplies this key.
                    objRootDirFolder = FolderIDToFolderObjMap[intKey];

                    // Only the orphan folder's path is built here, from the root's name, giving
                    // "\Root-Folder\Orphan".
                    if (null != objRootDirFolder)

                        objOrphanFolder.FolderPath = "\\" + objRootDirFolder.Name + "\\Orphan"; //Assign the Orphan Folder
                }

                objOrphanFolder.Name = "Orphan";

                objOrphanFolder.FolderType = TORTEZA.FileSystemItems.SysFolderType.NONE;

                FAT32CommonStructures.FAT32FolderID objRootFolderId = new FAT32CommonStructures.FAT32FolderID();

                objRootFolderId.ClusterNo = this.RootDirFirstCluster;

                // A fixed number is used as the key here; it does not come from a cluster the way
                // other folder keys do.
                objRootFolderId.FolderNodeNumber = 12345;

                objOrphanFolder.FolderID = objRootFolderId;

                // Parent is the root's key, so the orphan folder is listed among the root's
                // children.
                objOrphanFolder.ParentFolderID = this.RootDirOffset / this.BytesPerSector;

                // Stored the same way as the root, with an empty child list of its own.
                this.AddObjectInCollection(objOrphanFolder); //Add Orphan Folder to Directory Tree

                if (this.eFolderFoundEvent != null)
                    this.eFolderFoundEvent(objOrphanFolder);

                #endregion

                // Starts at RootDirOffset, the offset of cluster 2, with RootDirFirstCluster as
                // the start cluster. ReadDirEntry then drains the subdirectory queue, and its
                // result is the status of the first read only.
                blStatus = this.ReadDirEntry((uint)this.RootDirFirstCluster, this.RootDirOffset); //Call Read Directory Entry
            }

            catch (Exception objException)
            {
                // Any failure during setup or the walk is reported as false after it is logged.
                blStatus = false;

                this.m_objHelper.LogError(objException);
            }

            return blStatus;
        }


        //! Method that returns the file objects for the given file IDs.
        /*! 
         */

        public TORTEZA.FileSystemItems.SysFile[] ReadFileNodes(TORTEZA.FileSystemItems.FileID[] p_objFileIDs)
        {
            // The result array is aligned with the input: slot i holds the file for
            // p_objFileIDs[i], or null when that id is unknown. A null or empty input, or no file
            // map, gives null.
            TORTEZA.FileSystemItems.SysFile[] lstSysFiles = null;

            int intCount = 0;

            // All three guards must hold before an array is allocated.
            if ((p_objFileIDs != null) && p_objFileIDs.Length > 0 && (null != this.FileIDToFileObjMap))
            {
                lstSysFiles = new TORTEZA.FileSystemItems.SysFile[p_objFileIDs.Length];

                foreach (TORTEZA.FileSystemItems.FileID objFileID in p_objFileIDs)
                {
                    // The lookup uses the decimal text of FileNodeNumber, which is how
                    // AddFileInCollection stores the keys.
                    if (this.FileIDToFileObjMap.ContainsKey(objFileID.FileNodeNumber.ToString()))

                        lstSysFiles[intCount] = (TORTEZA.FileSystemItems.SysFile)this.FileIDToFileObjMap[objFileID.FileNodeNumber.ToString()];

                    // Advances on misses too, so each result stays at its input's position.
                    intCount++;
                }
            }

            return lstSysFiles;
        }


        //! Method that stops the scanning process.
        /*!
         */

        public void StopScan()
        {
            // Only sets a flag. ReadNode checks it before each 32-byte entry, empties the queue
            // and resets the flag, so the stop takes effect at the next entry and the following
            // scan starts unstopped.
            if (null != m_objAppVar)

                this.m_objAppVar.m_blStopScan = true;
        }


        //! Method that Provides Folder Object.
        /*!
         */

        public object[] GetFolderObjects(TORTEZA.FileSystemItems.FolderID p_objFolderID)
        {
            // Looks up the children of one folder by its node number. A known folder with no
            // children gives an empty array, and an unknown folder or a null id gives null.
            object[] objFolderObjects = null;

            List<object> lstObject = null;

            if (null != p_objFolderID)
            {
                if (null != this.FolderToSubObjectsMap)
                {
                    // The key is the same sector-based number AddObjectInCollection used as the
                    // parent id.
                    if (this.FolderToSubObjectsMap.ContainsKey(p_objFolderID.FolderNodeNumber))
                    {
                        lstObject = this.FolderToSubObjectsMap[p_objFolderID.FolderNodeNumber];

                        // ToArray makes a copy, so callers cannot change the stored list through
                        // the result.
                        if (null != lstObject)

                            objFolderObjects = lstObject.ToArray();
                    }
                }
            }

            lstObject = null;

            return objFolderObjects;
        }



        public bool SaveFile(object p_objParam)
        {
            // Chooses a target name in the temporary storage path, then, if that name is free,
            // copies the file's bytes run by run from Offsets and Sizes through eGetBufferEvent.
            // Returns true and sets m_strSavedFilePath only when a file was created.
            string fileName = string.Empty;
            System.IO.FileStream objFileStream = null;
            long numberOfBytes = 0;
            int bytesRead = 0;
            long bytesRemaining = 0;
            bool blStatus = false;
            bool blIsFileCopied = false;
            // The cast runs before the null check and outside the try. A null parameter casts to
            // null and returns false below; an object of another type throws InvalidCastException
            // to the caller.
            TORTEZA.FileSystemItems.SaveFileParam objSaveFileParam = (TORTEZA.FileSystemItems.SaveFileParam)p_objParam;

            // Nothing is written for a null parameter.
            if (null == p_objParam)

                return blStatus;


            try
            {
                #region Actual File Reco

                // With reader details, the name depends on which detail matches first. Without
                // them, the else branch below keeps the original name only for mail-store
                // extensions.
                if (m_lstReaderDetails != null && m_lstReaderDetails.Count > 0)
                {
                    foreach (TORTEZA.FileSystemItems.ReaderDetails objReaderDetails in m_lstReaderDetails)
                    {
                        // The extension includes its dot, for example ".pst", and is empty when
                        // the name has none.
                        string strExtension = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                        if (!string.IsNullOrEmpty(objReaderDetails.strFileExtension))
                        {
                            // Extensions come as comma-separated patterns. For example
                            // "*.pst,*.ost" becomes ".PST" and ".OST" after upper-casing and
                            // trimming the leading '*'.
                            string[] arrExtensions = objReaderDetails.strFileExtension.Split(',');

                            List<string> lstFileExtensions = new List<string>();

                            foreach (string strExt in arrExtensions)
                            {
                                string s = strExt;

                                // Upper case lets the Contains tests below compare against the
                                // upper-cased file extension.
                                lstFileExtensions.Add(s.ToUpper().TrimStart('*'));
                            }

                            // Records the base names of numbered segment files. ".E01" leaves
                            // "01", which is 1, so "disk" is recorded; ".EDB" leaves "DB", which
                            // Convert.ToInt16 rejects, and the empty catch ignores that.
                            try
                            {
                                string strFileExt = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                                // Any extension starting with ".E", in any case, reaches the
                                // number parse.
                                if (strFileExt.ToUpper().StartsWith(".E"))
                                {
                                    string sa = strFileExt.ToUpper().Replace(".E", "");

                                    // The text after ".E" must be a decimal Int16; anything else
                                    // throws into the empty catch.
                                    Int16 intNo = Convert.ToInt16(sa);

                                    // Only numbers above 0 count, so ".E00" is not recorded.
                                    // m_objListFilename keeps its names across calls, so later
                                    // files with the same base name match the test below even if
                                    // their extension is not in the list.
                                    if (intNo > 0)
                                        m_objListFilename.Add(Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name));
                                }
                            }
                            catch (Exception)
                            {
                            }

                            string objFilename = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                            // A base name recorded as a segment set wins over the extension rules,
                            // and such a file is saved straight into the temporary path.
                            if (null != m_objListFilename && m_objListFilename.Contains(objFilename))
                            {
                                #region Executing if file name contains tmp value.

                                fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;

                                // On a name clash a counter is put before the extension. If
                                // "disk.E02" exists, "disk1.E02", "disk2.E02" and so on are tried
                                // until one is free.
                                if (File.Exists(fileName))
                                {
                                    int intCount = 1;

                                    string strFileExt = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                                    string strFileName = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                                    //*** Checking if file exists in temporary storage path and if exists then it changes the name.

                                    do
                                    {
                                        // intCount++ uses the current value and then increments
                                        // it, so after the loop intCount is one past the free
                                        // name.
                                        fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFileName + intCount++.ToString() + strFileExt;

                                    } while (File.Exists(fileName));


                                    // Rebuilds exactly the name the loop last produced, the first
                                    // free one.
                                    fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFileName +
                                        (intCount - 1).ToString() + strFileExt;
                                }

                                #endregion

                                // Marks that a rule chose the name. The break stops at the first
                                // matching detail, so later details are not consulted.
                                blIsFileCopied = true;

                                break;
                            }
                            //*** If the Extension is present and Folder name not specified.

                            if (!string.IsNullOrEmpty(strExtension) && lstFileExtensions != null &&
                                lstFileExtensions.Contains(strExtension.ToUpper()) && objReaderDetails.Ftype == TORTEZA.FileSystemItems.FileType.NONE)
                            {
                                #region Executing if Extension is Present and Folder names not specified.

                                fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;

                                // The same counter scheme as above is applied inside the temporary
                                // path.
                                if (File.Exists(fileName))
                                {
                                    int intCount = 1;

                                    string strFileExt = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                                    string strFileName = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                                    //*** Checking if file exists in temporary storage path and if exists then it changes the name.

                                    do
                                    {
                                        fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFileName + intCount++.ToString() + strFileExt;

                                    } while (File.Exists(fileName));


                                    fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFileName +
                                        (intCount - 1).ToString() + strFileExt;
                                }

                                #endregion

                                // This rule applies only when the detail's file type is NONE; a
                                // FOLDER detail falls to the next block.
                                blIsFileCopied = true;

                                break;
                            }
                            //*** If the Extension is present and Folder names also specified
                            if (!string.IsNullOrEmpty(strExtension) && lstFileExtensions != null &&
                                lstFileExtensions.Contains(strExtension.ToUpper()) && objReaderDetails.Ftype == TORTEZA.FileSystemItems.FileType.FOLDER)
                            {
                                #region Executing if Extension is Present and Folder names is also specified.

                                // Files matched by a FOLDER detail go into a subfolder named after
                                // the reader. '/' is replaced by '_' so the reader name forms a
                                // single folder name.
                                string strFolderName = objReaderDetails.strReaderName.Replace('/', '_');

                                // The subfolder lives directly under the temporary storage path
                                // and is created when missing.
                                string strFolderPath = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFolderName;

                                //*** Creating Folder if not exists.

                                if (!string.IsNullOrEmpty(strFolderPath) && !Directory.Exists(strFolderPath))
                                    Directory.CreateDirectory(strFolderPath);

                                //*** Appending the File Name to Folder Path.

                                fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFolderName + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;

                                // The same counter scheme, but the numbered names are tried inside
                                // the reader's subfolder.
                                if (File.Exists(fileName))
                                {
                                    int intCount = 1;

                                    string strFileExt = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                                    string strFileName = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                                    //*** Checking if file exists in temporary storage path and if exists then it changes the name.

                                    do
                                    {
                                        // Built from strFolderPath, which already holds the
                                        // temporary path and the subfolder name.
                                        fileName = strFolderPath + Path.DirectorySeparatorChar + strFileName + intCount++.ToString() + strFileExt;

                                    } while (File.Exists(fileName));


                                    fileName = strFolderPath + Path.DirectorySeparatorChar + strFileName +
                                        (intCount - 1).ToString() + strFileExt;
                                }

                                #endregion

                                // As with the other rules, the first matching detail decides.
                                blIsFileCopied = true;

                                break;
                            }
                        }
                    }

                    try
                    {
                        // If the chosen name is taken at this point, a GUID is inserted between
                        // the base name and the extension, in the same folder. An empty name is
                        // not an existing file and passes unchanged.
                        if (File.Exists(fileName))
                        {
                            string strTmpFileExt = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                            string strTmpFileName = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                            string strFilePath = Path.GetDirectoryName(fileName);

                            string strGuid = System.Guid.NewGuid().ToString();

                            // For example "a.pst" becomes "a" + GUID + ".pst".
                            fileName = strFilePath + Path.DirectorySeparatorChar + strTmpFileName + strGuid + strTmpFileExt;
                        }
                    }

                    catch (Exception objException)
                    {
                        this.m_objHelper.LogError(objException);
                    }

                    // When no rule matched, the file gets a GUID name with its own extension
                    // directly in the temporary path.
                    if (!blIsFileCopied)
                    {
                        fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString()
                                         + Path.GetExtension(objSaveFileParam.m_objFile.Name);
                    }
                }
                #endregion

                #region File Recovery if No Reade Details List

                else
                {
                    // Without reader details, .edb, .pst, .ost and .stm files keep their names,
                    // numbered on clashes, and everything else gets a GUID name.
                    if (!string.IsNullOrEmpty(objSaveFileParam.m_objFile.Name) &&
                        (objSaveFileParam.m_objFile.Name.EndsWith(".edb", StringComparison.OrdinalIgnoreCase) ||
                        objSaveFileParam.m_objFile.Name.EndsWith(".pst", StringComparison.OrdinalIgnoreCase) ||
                        objSaveFileParam.m_objFile.Name.EndsWith(".ost", StringComparison.OrdinalIgnoreCase) ||
                        objSaveFileParam.m_objFile.Name.EndsWith(".stm", StringComparison.OrdinalIgnoreCase)))
                    {
                        // The name is used as is in the temporary path unless the check below
                        // finds a clash.
                        fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + objSaveFileParam.m_objFile.Name;

                        if (File.Exists(fileName))
                        {
                            int intCount = 1;

                            string strFileExt = Path.GetExtension(objSaveFileParam.m_objFile.Name);

                            string strFileName = Path.GetFileNameWithoutExtension(objSaveFileParam.m_objFile.Name);

                            //*** Checking if file exists in temporary storage path and if exists then it changes the name.

                            do
                            {
                                fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFileName + intCount++.ToString() + strFileExt;

                            } while (File.Exists(fileName));


                            fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + strFileName +
                                (intCount - 1).ToString() + strFileExt;
                        }
                    }
                    else
                    {
                        // The GUID name keeps only the original extension, which may be empty.
                        fileName = objSaveFileParam.m_strTmpStoragePath + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString()
                                      + Path.GetExtension(objSaveFileParam.m_objFile.Name);
                    }
                }

                #endregion

                // An existing target is never overwritten or appended to; in that case the method
                // returns false.
                if (!File.Exists(fileName))
                {
                    // Files without recorded runs, where Offsets is null or empty, produce no
                    // output and false.
                    if (null != objSaveFileParam.m_objFile && null != objSaveFileParam.m_objFile.Offsets && objSaveFileParam.m_objFile.Offsets.Count > 0)
                    {
                        bytesRemaining = 0;

                        // Chunk size is 25 MiB, that is 26,214,400 bytes per eGetBufferEvent call.
                        numberOfBytes = 1024 * 25 * 1024;

                        // Append mode on a file just found to be absent behaves like create.
                        objFileStream = new FileStream(fileName, FileMode.Append, FileAccess.Write);

                        // Without a buffer callback the stream is still created and closed,
                        // leaving an empty file that is reported as saved.
                        if (null != this.eGetBufferEvent)
                        {
                            long intLen = 0;

                            int iCount = 0;

                            // Sizes and Offsets are parallel lists: run iCount starts at
                            // Offsets[iCount] and spans Sizes[iCount] bytes.
                            foreach (long i in objSaveFileParam.m_objFile.Sizes)
                            {
                                intLen = 0;

                                // Reset for each run, because the previous run's last chunk may
                                // have shrunk it.
                                numberOfBytes = 1024 * 25 * 1024;

                                while (intLen < i)
                                {
                                    try
                                    {
                                        byte[] byteBuffer = null;

                                        // The last chunk of a run is cut to what the run has left;
                                        // a 30 MiB run reads 25 MiB and then 5 MiB.
                                        if (intLen + numberOfBytes > i)
                                            numberOfBytes = i - intLen;

                                        // The run offsets already include PartitionOffset, so only
                                        // the position within the run is added here.
                                        bytesRead = this.eGetBufferEvent(out byteBuffer, intLen + (objSaveFileParam.m_objFile as TORTEZA.FileSystemItems.SysFile).Offsets[iCount], numberOfBytes); //read the bytes from buffer

                                        // A failed or empty read ends this run only; the next run
                                        // is still tried.
                                        if (-1 == bytesRead || 0 == bytesRead)
                                        {
                                            break;
                                        }


                                        // Output is capped at ActualSize, which cuts off the slack
                                        // of the last cluster. Runs of 8192 and 4096 bytes for a
                                        // 10,000-byte file write 8192 and then 1808 bytes.
                                        int intWrite = (int)Math.Min(bytesRead, objSaveFileParam.m_objFile.ActualSize - objFileStream.Length);
                                        // Once ActualSize is reached, every remaining run stops at
                                        // its first read.
                                        if (intWrite <= 0)
                                            break;
                                        objFileStream.Write(byteBuffer, 0, intWrite);

                                        // Flushing after each chunk keeps at most one chunk
                                        // pending in the stream's buffer.
                                        objFileStream.Flush();

                                        bytesRemaining = bytesRemaining + bytesRead;

                                        intLen += bytesRead;

                                        byteBuffer = null;

                                        // Stops a run once the output passes SizeOnDisk, the
                                        // cluster-rounded size.
                                        if (objFileStream.Length > objSaveFileParam.m_objFile.SizeOnDisk)
                                        {
                                            break;
                                        }
                                    }

                                    catch
                                    {
                                        // Closes the partial output before rethrowing. The outer
                                        // catch logs the error and returns false, and the partial
                                        // file stays on disk.
                                        objFileStream.Close();

                                        throw;
                                    }
                                }

                                iCount++;
                            }
                        }

                        // Reached after all runs, whether they ended normally or early.
                        objFileStream.Close();

                        objFileStream = null;

                        // The caller reads the saved path back from the parameter object.
                        objSaveFileParam.m_strSavedFilePath = fileName;

                        // True means a file was created, not that all bytes were copied.
                        blStatus = true;
                    }
                }
            }

            catch (Exception objException)
            {
                // Errors are logged and the method returns false.
                this.m_objHelper.LogError(objException);
            }

            finally
            {
            }

            return blStatus;
        }


        //! Read Method
        /*! Reads the data stored in a volume or partition and gives the following details:
         *  \param FileID
         *  \param Buffer
         *  \param Offset
         *  \param Size
         *  \return 
         * \n\n \sa
         * SaveFile(\param objFile, p_objOffsets,\param strPartitionPath,\param strTemporaryStoragePath)
         * \n\n
         */

        public int Read(TORTEZA.FileSystemItems.FileID p_objFileID, out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            // Reads the file's 32-byte directory entry again at FileNodeNumber to get its start
            // cluster and size, then copies up to p_intSize bytes from p_lngOffset by following
            // the FAT. Returns the number of bytes copied.
            int intBytesRead = 0;

            long lngOffset = 0;

            byte[] btBuffer = null;

            int intReadBytes = 0;

            MemoryStream objMemStream = null;

            BinaryReader objBinReader = null;

            ushort usHighBit = 0;

            ushort usStartCluster = 0;

            long lngClusterStartOffset = 0;

            uint uiStartClusterNo = 0;

            uint uiNumberOfBytesRead = 0;

            long lngCurrentOffset = 0;

            uint uiClusterNumber = 0;

            int intNewBuffer = 0;

            byte[] btTmpBuffer = null;


            // The out buffer stays null when the entry cannot be read or no callback is set.
            p_btBuffer = null;
            try
            {
                // FileNodeNumber is the partition-relative byte offset of the directory entry, as
                // CalculateFileInfo set it.
                lngOffset = p_objFileID.FileNodeNumber;

                // The entry is read from that offset plus PartitionOffset.
                if (null != this.eGetBufferEvent)

                    intReadBytes = this.eGetBufferEvent(out btBuffer, lngOffset + this.PartitionOffset, 32);

                // Zero or negative counts leave the buffer null and return 0.
                if (intReadBytes > 0)
                {
                    objMemStream = new MemoryStream(btBuffer);

                    objBinReader = new BinaryReader(objMemStream);


                    // Bytes 20 and 21 hold the high 16 bits of the start cluster.
                    objMemStream.Position = 20;

                    usHighBit = objBinReader.ReadUInt16();

                    // Bytes 22 to 25 are skipped to reach the low 16 bits at byte 26.
                    objMemStream.Position += 4;

                    usStartCluster = objBinReader.ReadUInt16();

                    // With no high bits the low word alone is the cluster number.
                    if ((ushort)0 == usHighBit)
                    {
                        uiStartClusterNo = usStartCluster;

                        lngClusterStartOffset = ((usStartCluster) - 2) * (this.BytesPerCluster) + this.RootDirOffset;
                    }

                    else
                    {
                        uint uiTempStartCluster = 0;
                        uiTempStartCluster = (uint)usStartCluster;

                        uint uiTempHighBit = (uint)usHighBit;

                        uiTempHighBit = uiTempHighBit << 16;

                        // For example, high word 0x0001 and low word 0x0005 give cluster
                        // 0x00010005 = 65541.
                        uiTempStartCluster = uiTempStartCluster | uiTempHighBit;

                        uiStartClusterNo = uiTempStartCluster;

                        lngClusterStartOffset = ((uiTempStartCluster) - 2) * (this.BytesPerCluster) + this.RootDirOffset;
                    }


                    // the file's bytes [offset, offset + size), cut at its size, cluster by cluster along the FAT chain;
                    // a deleted file's chain is freed, so its clusters are taken as contiguous
                    objMemStream.Position = 28;
                    // Byte 28 holds the file size as an unsigned 32-bit value.
                    long lngFileSize = objBinReader.ReadUInt32();
                    // Clamps the request to the file end. Size 10,000, offset 8192 and request
                    // 4096 give 1808; an offset past the end gives 0 and an empty buffer.
                    p_intSize = (int)Math.Max(0, Math.Min(p_intSize, lngFileSize - p_lngOffset));
                    p_btBuffer = new byte[p_intSize];

                    // The walk starts at the entry's start cluster.
                    uiClusterNumber = uiStartClusterNo;
                    // Skips whole clusters before the offset. With 4096-byte clusters, offset 5000
                    // skips one cluster.
                    for (long lngSkip = p_lngOffset / this.BytesPerCluster; lngSkip > 0; lngSkip--)
                    {
                        uint uiNextCluster = this.CalculateNextClusterNumberFromFAT(ref uiClusterNumber);
                        // The fallback to the next cluster number also covers a FAT read that
                        // failed.
                        uiClusterNumber = 0 != uiNextCluster ? uiNextCluster : uiClusterNumber + 1;
                    }

                    // Only the first read starts inside a cluster: offset 5000 starts 904 bytes
                    // in, and lngInCluster is 0 for every later cluster.
                    long lngInCluster = p_lngOffset % this.BytesPerCluster;
                    while (intBytesRead < p_intSize && null != this.eGetBufferEvent)
                    {
                        // Each read stays within one cluster, so with 904 bytes in at most 3192
                        // bytes are read first.
                        intNewBuffer = (int)Math.Min(p_intSize - intBytesRead, this.BytesPerCluster - lngInCluster);
                        // Cluster n lies at RootDirOffset + (n − 2) × BytesPerCluster, plus the
                        // position inside it.
                        lngCurrentOffset = this.RootDirOffset + (((long)uiClusterNumber - 2) * this.BytesPerCluster) + lngInCluster;
                        intReadBytes = this.eGetBufferEvent(out btTmpBuffer, lngCurrentOffset + this.PartitionOffset, intNewBuffer);
                        // A failed read ends the copy, and the returned count is then smaller than
                        // the buffer length.
                        if (intReadBytes <= 0)
                            break;
                        // Appends what was read after the bytes already collected.
                        System.Array.Copy(btTmpBuffer, 0, p_btBuffer, intBytesRead, intReadBytes);
                        intBytesRead += intReadBytes;
                        lngInCluster = 0;
                        uint uiNextCluster = this.CalculateNextClusterNumberFromFAT(ref uiClusterNumber);
                        uiClusterNumber = 0 != uiNextCluster ? uiNextCluster : uiClusterNumber + 1;
                    }
                }
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            finally
            {
                btBuffer = null;

                btTmpBuffer = null;

                // Closing the reader and the stream over the entry buffer happens on every path,
                // including after an exception.
                if (null != objBinReader)
                {
                    objBinReader.Close();

                    objBinReader = null;
                }

                if (null != objMemStream)
                {
                    objMemStream.Close();

                    objMemStream = null;
                }
            }

            // Can be less than the length of p_btBuffer when a read stopped early.
            return intBytesRead;
        }


        //! Get Partition Information
        /*! Method that gets the Partition Information
         *  \param p_btBootSector
         *  \param p_lngRelativeOffset
         *  \returns The Partition Information
         */

        public TORTEZA.FileSystemItems.PartitionInfo GetPartitionInfo(byte[] p_btBootSector, long p_lngRelativeOffset)
        {
            // Builds a FAT32 PartitionInfo from a boot sector. Its size is the total sector count
            // times this reader's BytesPerSector, for example 2,000,000 × 512 = 1,024,000,000
            // bytes.
            TORTEZA.FileSystemItems.PartitionInfo objPartitionInfo = null;

            MemoryStream objBootSector = null;

            BinaryReader objBootSectorReader = null;

            uint uiTotalSectors = 0;

            objBootSector = new MemoryStream(p_btBootSector);

            objBootSectorReader = new BinaryReader(objBootSector);

            objPartitionInfo = new TORTEZA.FileSystemItems.PartitionInfo();

            objPartitionInfo.FileSystemType = TORTEZA.FileSystemItems.FileSystemType.FAT32;

            // Every partition gets the same fixed label.
            objPartitionInfo.PartitionLabel = "Partition0";

            objBootSector.Position = 32;

            // Offset 32 holds the 32-bit total sector count.
            uiTotalSectors = objBootSectorReader.ReadUInt32();

            // Multiplies by this instance's sector size, not one read from p_btBootSector, so the
            // geometry must already be known.
            objPartitionInfo.TotalSpace = uiTotalSectors * this.BytesPerSector;

            objPartitionInfo.Offset = p_lngRelativeOffset;

            return objPartitionInfo;
        }


        //! Formatted Scan Method
        /*! Formatted scanning is not supported by this reader
         *  \param objScanParams Type FSReaderScanParams
         *  \returns False
         */

        public bool FormattedScan(TORTEZA.FileSystemItems.FSReaderScanParams p_objScanParams)
        {
            // Always false; no scan takes place.
            bool blStatus = false;

            return blStatus;
        }


        //! Get All Files
        /*! Method that does gets All Files
         */

        public void GetAllFiles()
        {
            // Raises eFileFoundEvent again for stored files that pass ScanFilter. Files whose
            // names have no '.' are never raised, even with ALL set.
            TORTEZA.FileSystemItems.SysFile objFile = null;

            string strFileExtension = null;

            if (null != this.FileIDToFileObjMap)
            {
                foreach (string strKey in this.FileIDToFileObjMap.Keys)
                {
                    // Each value is cast to SysFile before use.
                    objFile = (TORTEZA.FileSystemItems.SysFile)this.FileIDToFileObjMap[strKey];

                    if (null != objFile)
                    {
                        strFileExtension = null;

                        // The extension is the text from the last dot on, for example "a.b.pst"
                        // gives ".pst".
                        if (!string.IsNullOrEmpty(objFile.Name) && objFile.Name.Contains("."))

                            strFileExtension = objFile.Name.Substring(objFile.Name.LastIndexOf("."));

                        // A name without a dot leaves the extension null, and the file is skipped.
                        if (!string.IsNullOrEmpty(strFileExtension))
                        {
                            // With ALL, every file that has an extension is raised.
                            if (this.ScanFilter.ALL)
                            {
                                if (this.eFileFoundEvent != null)
                                    this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objFile);
                            }
                            else
                            {
                                // Otherwise at least one enabled flag must match the extension,
                                // ignoring case.
                                if (
                                    (this.ScanFilter.EDB && strFileExtension.Equals(".edb", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.OST && strFileExtension.Equals(".ost", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.PST && strFileExtension.Equals(".pst", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.BAT && strFileExtension.Equals(".bat", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.DBX && strFileExtension.Equals(".dbx", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.EML && strFileExtension.Equals(".eml", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.MSG && strFileExtension.Equals(".msg", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.NSF && strFileExtension.Equals(".nsf", StringComparison.OrdinalIgnoreCase)) ||
                                    (this.ScanFilter.OLM && strFileExtension.Equals(".olm", StringComparison.OrdinalIgnoreCase)))
                                {
                                    if (this.eFileFoundEvent != null)
                                        this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objFile);
                                }
                            }
                        }
                    }
                }
            }
        }


        //!Event of Type DelFileFound.
        /*! It is an Event meant for raising 'SysFile' Object Handling
         */

        public event TORTEZA.FileSystemReader.DelFileFound eFileFoundEvent;


        //!Event of Type DelFolderFound.
        /*! It is an Event meant for raising 'SysFolder' Object Handling
         */

        public event TORTEZA.FileSystemReader.DelFolderFound eFolderFoundEvent;


        //!Event of Type DelGetBuffer.
        /*! It is an Event meant for raising 'Buffer'
         */

        public event TORTEZA.FileSystemReader.DelGetBuffer eGetBufferEvent;


        //!Event of Type DelGetActualOffset.
        /*! It is an Event meant for raising 'ActualOffset'
         */

        public event TORTEZA.FileSystemReader.DelGetActualOffset eGetActualOffset;


        //! Add File to Collection
        /*! \param p_objGenericFileObj
         * \n\n \sa
         * \Returns List<object>
         * \n
         *  \param p_objList
         */
        private List<object> AddFileInCollection(object p_objGenericFileObj, List<object> p_objList)
        {
            // Stores a SysFile or EDBFile by its FileNodeNumber and appends it to the child list
            // of each parent folder key. Objects of any other type are ignored. Returns the list
            // it touched last.
            TORTEZA.FileSystemItems.EDBFile objEDBGeneric = null;

            TORTEZA.FileSystemItems.SysFile objGeneric = null;

            // With a null object or list nothing is stored and the list is returned unchanged.
            if ((null == p_objGenericFileObj) || (null == p_objList))

                return p_objList;

            // Creates the map if it is missing, so later lookups never hit null.
            if (null == this.FileIDToFileObjMap)

                this.FileIDToFileObjMap = new Dictionary<string, object>();

            // The exact type decides; EDBFile has its own branch below.
            if (p_objGenericFileObj.GetType() == typeof(TORTEZA.FileSystemItems.SysFile))
            {
                //SysFile

                objGeneric = (TORTEZA.FileSystemItems.SysFile)p_objGenericFileObj;

                // The first object with a given id wins. A later one with the same id is not
                // stored in this map but is still added to folder lists below.
                if (!this.FileIDToFileObjMap.ContainsKey(objGeneric.FileID.FileNodeNumber.ToString()))

                    this.FileIDToFileObjMap.Add(objGeneric.FileID.FileNodeNumber.ToString(), objGeneric);

                // A file without parent ids lands in no folder list.
                if (null != objGeneric.ParentFolderIDs)
                {
                    for (int i = 0; i < objGeneric.ParentFolderIDs.Count; i++)
                    {
                        // If the parent already has a list, the file is appended to it.
                        if (this.FolderToSubObjectsMap.ContainsKey(objGeneric.ParentFolderIDs[i].FolderNodeNumber))
                        {
                            p_objList = null;

                            p_objList = this.FolderToSubObjectsMap[objGeneric.ParentFolderIDs[i].FolderNodeNumber];

                            p_objList.Add(objGeneric);

                            this.FolderToSubObjectsMap[objGeneric.ParentFolderIDs[i].FolderNodeNumber] = p_objList;
                        }

                        else
                        {
                            // If the parent has no list yet, the caller's list becomes its list.
                            // When several parents lack lists, they all share that one list
                            // object.
                            p_objList.Add(objGeneric);

                            this.FolderToSubObjectsMap.Add(objGeneric.ParentFolderIDs[i].FolderNodeNumber, p_objList);
                        }
                    }
                }
            }

            else if (p_objGenericFileObj.GetType() == typeof(TORTEZA.FileSystemItems.EDBFile))
            {
                //EDBFile

                objEDBGeneric = (TORTEZA.FileSystemItems.EDBFile)p_objGenericFileObj;

                if (!this.FileIDToFileObjMap.ContainsKey(objEDBGeneric.FileID.FileNodeNumber.ToString()))

                    this.FileIDToFileObjMap.Add(objEDBGeneric.FileID.FileNodeNumber.ToString(), objEDBGeneric);

                if (null != objEDBGeneric.ParentFolderIDs)
                {
                    for (int i = 0; i < objEDBGeneric.ParentFolderIDs.Count; i++)
                    {
                        if (this.FolderToSubObjectsMap.ContainsKey(objEDBGeneric.ParentFolderIDs[i].FolderNodeNumber))
                        {
                            p_objList = null;

                            p_objList = this.FolderToSubObjectsMap[objEDBGeneric.ParentFolderIDs[i].FolderNodeNumber];

                            p_objList.Add(objEDBGeneric);

                            this.FolderToSubObjectsMap[objEDBGeneric.ParentFolderIDs[i].FolderNodeNumber] = p_objList;
                        }

                        else
                        {
                            p_objList.Add(objEDBGeneric);

                            this.FolderToSubObjectsMap.Add(objEDBGeneric.ParentFolderIDs[i].FolderNodeNumber, p_objList);
                        }
                    }
                }
            }

            // AddObjectInCollection discards this result.
            return p_objList;
        }

        //! Read Cluster Entry from FAT Table
        /*! \param p_FATEntryBuffer 
         * \n
         *  \param p_startIndexForClusterNumber
         *  \n
         *  \param p_iCLUSTERSIZE
         *  \returns True or False
         */

        bool ReadClusterEntryFromFATTable(out byte[] p_FATEntryBuffer, ref uint p_uiStartIndexForClusterNumber, int p_iCLUSTERSIZE)
        {
            // Reads p_iCLUSTERSIZE bytes of the first FAT starting at byte index
            // p_uiStartIndexForClusterNumber; the FAT begins right after the reserved sectors.
            long lngOffset = 0;

            int intLength = 0;

            bool blReturnStatus = false;

            p_FATEntryBuffer = null;

            try
            {
                // For example 32 reserved sectors × 512 = 16,384. The long cast keeps the product
                // from overflowing int.
                lngOffset = (long)this.NoOfReservedSectors * this.BytesPerSector;

                intLength = Convert.ToInt32(this.SectorsPerFAT);

                // The entry for cluster 5, at index 20, therefore lies at 16,404, before
                // PartitionOffset is added.
                lngOffset = lngOffset + p_uiStartIndexForClusterNumber;
            }

            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }
            
            // Without a callback the result is false and the buffer stays null.
            if (this.eGetBufferEvent != null)
            {
                // Any non-zero count from the callback counts as success, including a negative
                // one.
                if (Convert.ToBoolean(this.eGetBufferEvent(out p_FATEntryBuffer, lngOffset + PartitionOffset, p_iCLUSTERSIZE)))
                {
                 
                 blReturnStatus = true;
                }

                else
                {
                blReturnStatus = false;
                }
            }

            return blReturnStatus;
        }


        //! Calculate Next Cluster Number
        /*! \param p_uiStartIndexForClusterNumber
         * \n\n \sa
         * \Returns uint
         * \n
         */

        private uint CalculateNextClusterNumberFromFAT(ref uint p_startClusterNumber)
        {
            // Returns the FAT successor of a cluster, or 0 when the chain ends, the entry is free,
            // or the lookup fails. The ref parameter is not changed.
            byte[] btBytesInFAT = null;

            // Each FAT32 entry is 4 bytes long, so cluster n's entry starts at byte n × 4.
            uint uiStartIndexForClusterNumber = p_startClusterNumber * 4;

            byte[] btBytesOfCluster = new byte[4];

            int intClusterSize = btBytesOfCluster.Length;

            uint uiNextClusterNumber = 0;

            try
            {
                // Four bytes are read, one entry.
                if (this.ReadClusterEntryFromFATTable(out btBytesInFAT, ref uiStartIndexForClusterNumber, intClusterSize))
                {
                    // FF FF FF 0F is the little-endian end-of-chain value 0x0FFFFFFF, so it maps
                    // to 0.
                    if (btBytesInFAT[0] == 0xFF && btBytesInFAT[1] == 0xFF && btBytesInFAT[2] == 0xFF && btBytesInFAT[3] == 0x0F)
                    {
                        uiNextClusterNumber = 0;
                    }
                    else
                    {
                        // Copied into a separate 4-byte array before conversion; for example bytes
                        // 06 00 00 00 give 6.
                        btBytesOfCluster[0] = btBytesInFAT[0];
                        btBytesOfCluster[1] = btBytesInFAT[1];
                        btBytesOfCluster[2] = btBytesInFAT[2];
                        btBytesOfCluster[3] = btBytesInFAT[3];

                        uiNextClusterNumber = BitConverter.ToUInt32(btBytesOfCluster, 0) & 0x0FFFFFFF; //FAT32 entries hold 28 bits

                        if (uiNextClusterNumber >= 0x0FFFFFF8) //any end of chain value
                            uiNextClusterNumber = 0;
                    }
                }

                else
                {
                    // A failed read is logged at debug level and gives 0, which callers treat as
                    // the end of the chain.
                    this.m_objHelper.LogDebug("Error In CalCulateNextClusterNumberFromFAT");
                }
            }
            catch(Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            // Callers cannot tell an end of chain from a free entry or a failed read; all three
            // give 0.
            return uiNextClusterNumber;
        }

        //! Read Node
        /*! Method used to read the files.\n
         *  \param P_Offset
         *  \param P_OffsetForRootDirectory
         *  \param P_StartClusterNumber
         *  \param P_OldParentID
         *  \returns True or False
         */

        private bool ReadNode(long p_lngOffset, long p_lngOffsetForRootDirectory, ref uint p_uintStartClusterNumber, long p_lngOldParentID)
        {
            // Reads the directory cluster at p_lngOffset and decodes its 32-byte entries in order.
            // Long-name parts are collected, folders and files are built, stored and reported,
            // live folders are queued, and at the cluster end the chain continues through the
            // six-argument overload. Returns false without a callback or when the first entry's
            // attribute byte is 0 or 0xFF, true after a full pass or a stop request, and false
            // after a logged exception.
            bool blStatus = false;

            GCHandle objHandle; //Handle Object

            // The decoded entry is replaced for every position in the loop.
            FAT32CommonStructures.FATShortEntry objFATShortEntry = new FAT32CommonStructures.FATShortEntry(); //Short Entry Object

            FAT32CommonStructures.FATLongEntry objFATLongEntry = new FAT32CommonStructures.FATLongEntry(); //Long Entry Object

            IntPtr ptrFATEntry; //Pointer to memory Unmanaged Code

            int intPosition = 0;

            int intBytesRead = 0;

            byte[] btClusterBuffer = null;

            TORTEZA.FileSystemItems.SysFile objSysFile = null;

            TORTEZA.FileSystemItems.EDBFile objEDBFile = null;

            TORTEZA.FileSystemItems.SysFolder objSYSFolder = null; //FAT Folder Object

            FAT32CommonStructures.FAT32FolderID objFolderID = null;

            // True while long-name entries have been read but no short entry has used them yet.
            bool blIsLongFileName = false;

            // Collects the long name. Each newly read part is put in front, because FAT stores the
            // parts of a long name last part first.
            string stLongFileName = null;

            string strFolderName = null;

            // Cluster of the directory being read, taken from its "." entry. It stays 0 for a
            // directory without one, such as the root.
            int intClusterNo = 0;


            try
            {
                if (null == (object)this.eGetBufferEvent)

                    return blStatus;

                // By default the parent id is the sector number of this cluster, offset /
                // BytesPerSector.
                if (0 == p_lngOldParentID)
                    p_lngOldParentID = p_lngOffset / this.BytesPerSector;

                // Reads one whole cluster; intBytesRead bounds the entry loop.
                intBytesRead = this.eGetBufferEvent(out btClusterBuffer, p_lngOffset + PartitionOffset, this.BytesPerCluster);

                // A callback that produced no buffer ends the read as a failure.
                if (null == btClusterBuffer)

                    return blStatus;

                if (btClusterBuffer.Length == 0)

                    return blStatus;

                // Every single-bit test fails only when all bits are clear, so this rejects a
                // cluster whose first entry has attribute byte 0, at offset 11.
                if ((btClusterBuffer[11] & 0x01) != 0x01 && (btClusterBuffer[11] & 0x02) != 0x02 && (btClusterBuffer[11] & 0x04) != 0x04
                    && (btClusterBuffer[11] & 0x08) != 0x08 && (btClusterBuffer[11] & 0x10) != 0x10 && (btClusterBuffer[11] & 0x20) != 0x20 &&
                       (btClusterBuffer[11] & 0x40) != 0x40 && (btClusterBuffer[11] & 0x80) != 0x80 && (btClusterBuffer[11] & 0x0F) != 0x0F && (btClusterBuffer[11] & 0x12) != 0x12)

                    return blStatus;

                // An attribute byte 0xFF in the first entry also ends the read with false.
                if (btClusterBuffer[11] == 0xff)
                {
                    return blStatus;
                }


                // Advances 32 bytes per entry, at the branch ends below.
                while (intPosition < intBytesRead) 
                {
                    // On a stop request the flag is reset for the next scan and the queue is
                    // emptied, so ProcessChildNodes ends; the call itself reports success.
                    if (m_objAppVar.m_blStopScan)
                    {
                        m_objAppVar.m_blStopScan = false;

                        this.SubDirectories.Clear();

                        return true;
                    }

                    objSYSFolder = null;//Initialize

                    objSysFile = null; //Initialize

                    // The buffer is pinned only long enough to marshal one entry.
                    objHandle = GCHandle.Alloc(btClusterBuffer, GCHandleType.Pinned); //Copy to Handle Object

                    objFATShortEntry = new FAT32CommonStructures.FATShortEntry();//Initialize

                    ptrFATEntry = objHandle.AddrOfPinnedObject(); //Copy to Unmanaged Memory

                    // The current entry is copied over the first 32 bytes of the pinned buffer
                    // itself and marshalled from there. Entries before it were already decoded, so
                    // only their raw bytes are overwritten.
                    Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32); //Copy to Pointer Node

                    objFATShortEntry = (FAT32CommonStructures.FATShortEntry)Marshal.PtrToStructure(ptrFATEntry, typeof(FAT32CommonStructures.FATShortEntry));

                    // PtrToStructure returned a copy, so the buffer need not stay pinned.
                    objHandle.Free(); //Free Memory

                    // An entry with zero attributes, cluster and size marks the end of the
                    // directory. Reading stops without following the FAT.
                    if (0 == objFATShortEntry.FileAttributes && 0 == objFATShortEntry.Location && 0 == objFATShortEntry.HighBit[0]
                       && 0 == objFATShortEntry.HighBit[1] && 0 == objFATShortEntry.SizeOfFile)
                    {
                        break;
                    }

                    // A "." entry holds the directory's own cluster, which is kept in intClusterNo
                    // for file ids and the FAT walk. AddObjectInCollection ignores folders named
                    // ".", so this one is never stored.
                    if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] != 0x2E)
                    {
                        if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", intClusterNo))

                            this.AddObjectInCollection(objSYSFolder);

                        // A long name collected before the "." entry is dropped.
                        stLongFileName = string.Empty;

                        objFolderID = (FAT32CommonStructures.FAT32FolderID)objSYSFolder.FolderID;

                        // From here on, files use this cluster to compute their entry offsets and
                        // parent keys.
                        intClusterNo = objFolderID.ClusterNo;

                        intPosition += 32;
                    }

                    else if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] == 0x2E)
                    {
                        // ".." entries point at the parent directory and are skipped.
                        intPosition += 32;
                    }

                    else
                    {
                        // Volume-label entry, with attribute 0x08 but not the long-name value
                        // 0x0F. The folder built here is replaced by CalculateFolderInfo's out
                        // value, and this overload neither stores nor reports it.
                        if ((objFATShortEntry.FileAttributes & 0x08) == 0x08 && objFATShortEntry.FileAttributes != 0x0f)
                        {
                            objSYSFolder = new TORTEZA.FileSystemItems.SysFolder();

                            objFolderID = new FAT32CommonStructures.FAT32FolderID();

                            objSYSFolder.Name = ".";

                            if (objFATShortEntry.CreateDate > 0)
                            {
                                objSYSFolder.Created = DateTime.FromFileTime((long)objFATShortEntry.CreateDate);
                            }

                            if (objFATShortEntry.LastAccessDate > 0)
                            {
                                objSYSFolder.LastAccess = DateTime.FromFileTime((long)objFATShortEntry.LastAccessDate);
                            }

                            if (objFATShortEntry.ModifyDate > 0)
                            {
                                objSYSFolder.Modified = DateTime.FromFileTime((long)objFATShortEntry.ModifyDate);
                            }

                            // The result and status are both discarded in this overload.
                            if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", intClusterNo))
                            {
                            }
                        }

                        else if ((objFATShortEntry.FileAttributes & 0x10) == 0x10)
                        {
                            // A directory that follows long-name entries takes the collected name,
                            // or the short name when nothing was collected.
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();

                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    // The hex round trip gives back the same 8 bytes, which are
                                    // read as ASCII; for example "DOCS    " is trimmed to "DOCS".
                                    // Folder short names get no dot before the 3-byte extension.
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;
                            }

                            else
                            {
                                // With no long name and a non-blank extension the name is built as
                                // NAME.EXT; a blank extension leaves the name to the block below.
                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                }

                                else
                                {
                                    // This NAME.EXT value is kept in stLongFileName as well as in
                                    // the folder name.
                                    stLongFileName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));
                                    stLongFileName = stLongFileName.Trim();

                                    stLongFileName += ".";

                                    stLongFileName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));

                                    strFolderName = stLongFileName;
                                }


                                // With a blank extension, three spaces are appended;
                                // RemoveInvalidChars trims them later.
                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }
                            }

                            // The folder's key comes from its start cluster and its parent is
                            // p_lngOldParentID, the sector number of the directory being read.
                            if (this.CalculateFolderInfo(out objSYSFolder, (int)(p_lngOffsetForRootDirectory + intPosition + 32),
                            (int)p_lngOffsetForRootDirectory, objFATShortEntry, strFolderName, p_lngOldParentID))
                            {
                                // Clearing the long name here keeps it out of the next entry's
                                // name.
                                stLongFileName = string.Empty;

                                this.AddObjectInCollection(objSYSFolder);

                                if (this.eFolderFoundEvent != null)

                                    this.eFolderFoundEvent(objSYSFolder);
                            }

                            // Only live folders are queued. Deleted folders are listed, but their
                            // contents are not read.
                            if (!objSYSFolder.Deleted)

                                this.SubDirectories.Enqueue(objSYSFolder);
                        }

                        else if (((objFATShortEntry.FileAttributes & 0x01) == 0x01
                             || (objFATShortEntry.FileAttributes & 0x02) == 0x02
                             || (objFATShortEntry.FileAttributes & 0x04) == 0x04
                             || (objFATShortEntry.FileAttributes & 0x20) == 0x20) && ((objFATShortEntry.FileAttributes & 0x08) != 0x08 && (objFATShortEntry.FileAttributes & 0x10) != 0x10 && (objFATShortEntry.FileAttributes & 0x0f) != 0x0f))

                        {
                            // A file takes the long name if one was collected, else NAME.EXT from
                            // the short entry; for example "REPORT  " and "PST" give "REPORT.PST".
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();
                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    // Unlike folders, files get a dot between the short name and
                                    // the extension.
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += ".";
                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;
                            }

                            else
                            {
                                // Same short-name decoding with a dot when no long-name entries
                                // came before.
                                strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                strFolderName = strFolderName.Trim();

                                strFolderName += ".";

                                strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                            }

                            // Trimming removes the spaces of a blank extension; "MAKEFILE.   "
                            // becomes "MAKEFILE.", keeping the dot.
                            strFolderName = strFolderName.Trim();

                            // Without a "." entry, as in the root, the start cluster passed in is
                            // taken as the directory's cluster.
                            if (0 == intClusterNo)

                                intClusterNo = (int)p_uintStartClusterNumber;

                            // The file id is RootDirOffset + (cluster − 2) × BytesPerCluster +
                            // entry position, the entry's byte offset in the partition. With the
                            // example geometry, cluster 5 and position 64 give 1,052,736, and Read
                            // later finds the entry there again.
                            if (this.CalculateFileInfo(out objSysFile, objFATShortEntry,
                                p_lngOffsetForRootDirectory, intPosition + p_lngOffsetForRootDirectory +
                                ((intClusterNo - 2L) * this.BytesPerCluster), strFolderName, intClusterNo))
                            {
                                stLongFileName = string.Empty;

                                if (null != objSysFile)
                                {
                                    // Without ALL, only files whose extension matches an enabled
                                    // ScanFilter flag are stored and reported; all others are
                                    // dropped completely.
                                    if (!this.ScanFilter.ALL)
                                    {
                                        string strFileExtension = null;

                                        if (!string.IsNullOrEmpty(objSysFile.Name) && objSysFile.Name.Contains("."))

                                            strFileExtension = objSysFile.Name.Substring(objSysFile.Name.LastIndexOf("."));

                                        // Files without a dot in their name never pass this
                                        // filter.
                                        if (!string.IsNullOrEmpty(strFileExtension))
                                        {
                                            if
                                                (
                                                (this.ScanFilter.EDB && strFileExtension.Equals(".edb", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.OST && strFileExtension.Equals(".ost", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.PST && strFileExtension.Equals(".pst", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.BAT && strFileExtension.Equals(".bat", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.DBX && strFileExtension.Equals(".dbx", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.EML && strFileExtension.Equals(".eml", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.MSG && strFileExtension.Equals(".msg", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.NSF && strFileExtension.Equals(".nsf", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.OLM && strFileExtension.Equals(".olm", StringComparison.OrdinalIgnoreCase))
                                                )
                                            {
                                                // Names ending in "edb" are wrapped in EDBFile
                                                // before they are stored and raised.
                                                if (strFileExtension.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                                    this.AddObjectInCollection(objEDBFile);

                                                    if (this.eFileFoundEvent != null)

                                                        this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                                }

                                                else                                                
                                                {
                                                    this.AddObjectInCollection(objSysFile);

                                                    if (this.eFileFoundEvent != null)

                                                        this.eFileFoundEvent(objSysFile);
                                                }
                                            }
                                        }
                                    }
                                    else                                    
                                    {
                                        // With ALL every file is kept, including files without an
                                        // extension. Names ending in "edb", with or without a dot,
                                        // still become EDBFile.
                                        if (objSysFile.Name.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                        {
                                            objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                            this.AddObjectInCollection(objEDBFile);

                                            if (this.eFileFoundEvent != null)

                                                this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                        }

                                        else                                        
                                        {
                                            this.AddObjectInCollection(objSysFile);

                                            if (this.eFileFoundEvent != null)

                                                this.eFileFoundEvent(objSysFile);
                                        }
                                    }
                                }
                            }
                        }

                        else if (objFATShortEntry.FileAttributes == 0x0f)
                        {
                            // Long-name entry: the three name parts are turned into hex, cut at
                            // the first "FFFF" when they end in padding, decoded as UTF-16, and
                            // their NULs are removed.
                            objHandle = GCHandle.Alloc(btClusterBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);

                            ptrFATEntry = objHandle.AddrOfPinnedObject();

                            objFATLongEntry = new FAT32CommonStructures.FATLongEntry();

                            Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32);

                            objFATLongEntry = (FAT32CommonStructures.FATLongEntry)Marshal.PtrToStructure(ptrFATEntry,
                                         typeof(FAT32CommonStructures.FATLongEntry));

                            objHandle.Free();

                            // The next short entry will use the collected name.
                            blIsLongFileName = true;

                            string strLongFileName1 =
                                BitConverter.ToString(objFATLongEntry.FileNameFirstPart).Replace("-", "");
                            string strLongFileName2 =
                                BitConverter.ToString(objFATLongEntry.FileNameSecondPart).Replace("-", "");
                            string strLongFileName3 =
                                BitConverter.ToString(objFATLongEntry.FileNameThirdPart).Replace("-", "");

                            // Padding characters are 0xFFFF, so cutting at the first "FFFF" in the
                            // hex drops them.
                            if (strLongFileName1.EndsWith("ffff", StringComparison.OrdinalIgnoreCase))

                                strLongFileName1 = strLongFileName1.Substring(0, strLongFileName1.IndexOf("FFFF"));

                            if (strLongFileName2.EndsWith("ffff", StringComparison.OrdinalIgnoreCase))

                                strLongFileName2 = strLongFileName2.Substring(0, strLongFileName2.IndexOf("FFFF"));

                            if (strLongFileName3.EndsWith("ffff", StringComparison.OrdinalIgnoreCase))

                                strLongFileName3 = strLongFileName3.Substring(0, strLongFileName3.IndexOf("FFFF"));

                            // Encoding.Unicode decodes UTF-16 little-endian, the byte order of the
                            // stored name characters.
                            string strLongFileName = System.Text.Encoding.Unicode.GetString(
                                                   StringToByteArray(strLongFileName1 + strLongFileName2 + strLongFileName3)).
                                                   Replace("\0", "");

                            // The part read now comes before the parts read earlier, since the
                            // entry nearest the short entry holds the start of the name.
                            stLongFileName = strLongFileName + stLongFileName;

                            strLongFileName = null;
                        }

                        // Every entry handled in this branch advances by 32 bytes here; "." and
                        // ".." entries advanced in their own branches.
                        intPosition = intPosition + 32;

                        // When the cluster is used up, reading continues in the next cluster of
                        // this directory's chain.
                        if (intPosition >= this.BytesPerCluster)
                        {
                            // The chain is followed from the directory's own cluster, or from the
                            // start cluster if no "." entry was seen.
                            uint uiTmpClusterNo = 0 != intClusterNo ? Convert.ToUInt32(intClusterNo) : p_uintStartClusterNumber;

                            // The result is 0 at the end of the chain, at a free entry, or after a
                            // failed read.
                            uint uiClusterNo = this.CalculateNextClusterNumberFromFAT(ref uiTmpClusterNo);

                            if (0 == uiClusterNo) //the directory ends with this cluster
                                break;

                            // Byte offset of the next cluster; for example cluster 6 lies at
                            // 1,040,384 + 4 × 4096 = 1,056,768.
                            long lngOffset = this.RootDirOffset + ((uiClusterNo - 2) * this.BytesPerCluster);

                            // Tells CalculateFolderInfo that a continuation cluster is being read.
                            // The nested call sets the flag back to false when it finishes.
                            this.DataExceedInNextCluster = true;

                            // The collected long name is passed on, so a name split across
                            // clusters stays whole. The recursion goes one level deeper for each
                            // cluster of the directory.
                            this.ReadNode(lngOffset, p_lngOffsetForRootDirectory,
                                ref uiTmpClusterNo, uiClusterNo, p_lngOldParentID, stLongFileName);
                        }
                    }
                }

                // Cleared after the pass, so later folder calculations are not treated as part of
                // a continuation cluster.
                this.DataExceedInNextCluster = false;

                blStatus = true;
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }
            finally
            {
                // Only local references are dropped; the stored objects stay in the maps.
                btClusterBuffer = null;

                objSysFile = null;

                objSYSFolder = null;

                objFolderID = null;

                stLongFileName = null;

                strFolderName = null;
            }

            return blStatus;
        }


        //! Read Node 
        /*! Reads the specified node
         *  \returns True Or False
         */

        private bool ReadNode(long p_lngOffset, long p_lngOffsetForRootDirectory, ref uint p_uintStartClusterNumber, uint p_uintCurrentClusterNumber, long p_lngOldParentID, string p_strPrevName)
        {
            // Reads a continuation cluster of a directory. p_uintCurrentClusterNumber is the
            // cluster that holds these entries, p_strPrevName carries a long name begun in the
            // previous cluster, and when reader details exist they replace ScanFilter for files.
            bool blStatus = false;

            GCHandle objHandle; //Handle Object

            FAT32CommonStructures.FATShortEntry objFATShortEntry = new FAT32CommonStructures.FATShortEntry(); //Short Entry Object

            FAT32CommonStructures.FATLongEntry objFATLongEntry = new FAT32CommonStructures.FATLongEntry(); //Long Entry Object

            IntPtr ptrFATEntry; //Pointer to memory Unmanaged Code

            int intPosition = 0;

            int intBytesRead = 0;

            byte[] btClusterBuffer = null;

            TORTEZA.FileSystemItems.SysFile objSysFile = null;

            TORTEZA.FileSystemItems.EDBFile objEDBFile = null;

            TORTEZA.FileSystemItems.SysFolder objSYSFolder = null; //FAT Folder Object

            FAT32CommonStructures.FAT32FolderID objFolderID = null;

            bool blIsLongFileName = false;

            // Starts with the previous cluster's unfinished long name.
            string stLongFileName = p_strPrevName;

            string strFolderName = null;

            // Stays 0 unless a "." entry appears, so files normally take p_uintStartClusterNumber
            // as their directory cluster.
            int intClusterNo = 0;

            try
            {
                if (null == (object)this.eGetBufferEvent)

                    return blStatus;

                // Callers in this class always pass the parent id of the directory being
                // continued, so folders in every cluster share it.
                if (0 == p_lngOldParentID)
                    p_lngOldParentID = p_lngOffset / this.BytesPerSector;

                // One cluster is read, as in the first cluster of the directory.
                intBytesRead = this.eGetBufferEvent(out btClusterBuffer, p_lngOffset + PartitionOffset, this.BytesPerCluster);

                if (null == btClusterBuffer)

                    return blStatus;

                if (btClusterBuffer.Length == 0)

                    return blStatus;

                // Same first-entry check as the overload taking the start cluster by ref, without
                // the 0x12 test, which adds no case.
                if ((btClusterBuffer[11] & 0x01) != 0x01 && (btClusterBuffer[11] & 0x02) != 0x02 && (btClusterBuffer[11] & 0x04) != 0x04
                    && (btClusterBuffer[11] & 0x08) != 0x08 && (btClusterBuffer[11] & 0x10) != 0x10 && (btClusterBuffer[11] & 0x20) != 0x20 &&
                       (btClusterBuffer[11] & 0x40) != 0x40 && (btClusterBuffer[11] & 0x80) != 0x80 && (btClusterBuffer[11] & 0x0F) != 0x0F)

                    return blStatus;

                if (btClusterBuffer[11] == 0xff)
                {
                    return blStatus;
                }


                // The loop runs over the entries of this cluster only; later clusters are handled
                // by deeper calls.
                while (intPosition < intBytesRead) //Internal Read Loop
                {
                    // Stop handling is the same as for the directory's first cluster.
                    if (m_objAppVar.m_blStopScan)
                    {
                        m_objAppVar.m_blStopScan = false;

                        this.SubDirectories.Clear();

                        return true;
                    }

                    objSYSFolder = null;//Initialize for SysFolder

                    objSysFile = null;//Initialize for Meta Data

                    // Each entry is marshalled through the start of the buffer, as in the other
                    // overloads.
                    objHandle = GCHandle.Alloc(btClusterBuffer, GCHandleType.Pinned); //Copy to Handle Object

                    objFATShortEntry = new FAT32CommonStructures.FATShortEntry();//Initialize

                    ptrFATEntry = objHandle.AddrOfPinnedObject(); //Copy to Unmanaged Memory

                    Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32); //Copy to Pointer Node

                    objFATShortEntry = (FAT32CommonStructures.FATShortEntry)Marshal.PtrToStructure(ptrFATEntry, typeof(FAT32CommonStructures.FATShortEntry));

                    objHandle.Free(); //Free Memory

                    if (0 == objFATShortEntry.FileAttributes && 0 == objFATShortEntry.Location && 0 == objFATShortEntry.HighBit[0]
                       && 0 == objFATShortEntry.HighBit[1] && 0 == objFATShortEntry.SizeOfFile)
                    {
                        break;
                    }

                    // A "." entry in a continuation cluster would set intClusterNo just as in the
                    // first cluster.
                    if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] != 0x2E)
                    {
                        if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", intClusterNo))

                            this.AddObjectInCollection(objSYSFolder);

                        // Throws inside the try if CalculateFolderInfo left the folder null.
                        objFolderID = (FAT32CommonStructures.FAT32FolderID)objSYSFolder.FolderID;

                        intClusterNo = objFolderID.ClusterNo;

                        intPosition = intPosition + 32;
                    }

                    else if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] == 0x2E)
                    {
                        intPosition = intPosition + 32;
                    }

                    else
                    {
                        // Volume-label entries are built the same way as in the first-cluster
                        // overload.
                        if ((objFATShortEntry.FileAttributes & 0x08) == 0x08 && objFATShortEntry.FileAttributes != 0x0f)
                        {
                            objSYSFolder = new TORTEZA.FileSystemItems.SysFolder();

                            objFolderID = new FAT32CommonStructures.FAT32FolderID();

                            objSYSFolder.Name = ".";

                            if (objFATShortEntry.CreateDate > 0)
                            {
                                objSYSFolder.Created = DateTime.FromFileTime((long)objFATShortEntry.CreateDate);
                            }

                            if (objFATShortEntry.LastAccessDate > 0)
                            {
                                objSYSFolder.LastAccess = DateTime.FromFileTime((long)objFATShortEntry.LastAccessDate);
                            }

                            if (objFATShortEntry.ModifyDate > 0)
                            {
                                objSYSFolder.Modified = DateTime.FromFileTime((long)objFATShortEntry.ModifyDate);
                            }

                            // Unlike the first-cluster overload, the folder built here is offered
                            // to AddObjectInCollection, which ignores it because of its "." name,
                            // and is still raised through eFolderFoundEvent.
                            if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                               (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", intClusterNo))
                            {
                                this.AddObjectInCollection(objSYSFolder);

                                // Listeners do receive this volume-label folder.
                                if (this.eFolderFoundEvent != null)

                                    this.eFolderFoundEvent(objSYSFolder);
                            }
                        }

                        else if ((objFATShortEntry.FileAttributes & 0x10) == 0x10)
                        {
                            // Folder naming follows the same rules as in the first cluster.
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();

                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;

                            }

                            else
                            {
                                // Without long-name entries, a non-blank extension gives NAME.EXT.
                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                }

                                else
                                {
                                    stLongFileName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));
                                    stLongFileName = stLongFileName.Trim();

                                    stLongFileName += ".";

                                    stLongFileName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));

                                    strFolderName = stLongFileName;
                                }


                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }
                            }

                            
                            // The parent is p_lngOldParentID, passed on from the first cluster's
                            // call, so folders in every cluster of a directory share the same
                            // parent key.
                            if (this.CalculateFolderInfo(out objSYSFolder, (int)(p_lngOffsetForRootDirectory + intPosition + 32),
                            (int)p_lngOffsetForRootDirectory, objFATShortEntry, strFolderName, p_lngOldParentID))
                            {
                                this.AddObjectInCollection(objSYSFolder);

                                if (this.eFolderFoundEvent != null)

                                    this.eFolderFoundEvent(objSYSFolder);
                            }

                            // Live folders from continuation clusters are queued like the rest.
                            if (!objSYSFolder.Deleted)

                                this.SubDirectories.Enqueue(objSYSFolder);
                        }

                        else if (((objFATShortEntry.FileAttributes & 0x01) == 0x01
                             || (objFATShortEntry.FileAttributes & 0x02) == 0x02
                             || (objFATShortEntry.FileAttributes & 0x04) == 0x04
                             || (objFATShortEntry.FileAttributes & 0x20) == 0x20) && ((objFATShortEntry.FileAttributes & 0x08) != 0x08 && (objFATShortEntry.FileAttributes & 0x10) != 0x10 && (objFATShortEntry.FileAttributes & 0x0f) != 0x0f))
                        {
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();
                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += ".";
                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;
                            }

                            else
                            {
                                strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                strFolderName = strFolderName.Trim();

                                strFolderName += ".";

                                strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                            }

                            strFolderName = strFolderName.Trim();

                            // Files usually fall back to the cluster passed through
                            // p_uintStartClusterNumber, which the caller keeps as the directory's
                            // first cluster.
                            if (0 == intClusterNo)

                                intClusterNo = (int)p_uintStartClusterNumber;

                            // The entry offset uses p_uintCurrentClusterNumber, the cluster that
                            // actually holds this entry, so file ids stay distinct across the
                            // directory's clusters.
                            if (this.CalculateFileInfo(out objSysFile, objFATShortEntry,
                                p_lngOffsetForRootDirectory, intPosition + p_lngOffsetForRootDirectory + ((p_uintCurrentClusterNumber - 2L) * this.BytesPerCluster), strFolderName, intClusterNo))
                            {
                                if (null != objSysFile)
                                {
                                    // When reader details exist they replace ScanFilter. The
                                    // extension must equal a detail's strFileExtension exactly,
                                    // ignoring case, and a file that matches several details is
                                    // added to its folder list and raised once per match.
                                    if (null != m_lstReaderDetails && m_lstReaderDetails.Count > 0)
                                    {
                                        string strFileExtension = null;

                                        if (!string.IsNullOrEmpty(objSysFile.Name) && objSysFile.Name.Contains("."))

                                            strFileExtension = objSysFile.Name.Substring(objSysFile.Name.LastIndexOf("."));

                                        if (!string.IsNullOrEmpty(strFileExtension))
                                        {
                                            // Every detail is tested; there is no break after a
                                            // match.
                                            foreach (TORTEZA.FileSystemItems.ReaderDetails objReaderDetails in m_lstReaderDetails)
                                            {
                                                // The whole strFileExtension text is compared, so a
                                                // detail holding "*.pst,*.ost" matches no extension
                                                // here.
                                                if
                                                (
                                                    null != objReaderDetails.strFileExtension &&
                                                    strFileExtension.Equals(objReaderDetails.strFileExtension, StringComparison.OrdinalIgnoreCase)
                                                )
                                                {
                                                    // Matching .edb files become EDBFile, as with
                                                    // ScanFilter.
                                                    if (strFileExtension.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                                        this.AddObjectInCollection(objEDBFile);

                                                        if (this.eFileFoundEvent != null)

                                                            this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                                    }

                                                    else
                                                    {
                                                        this.AddObjectInCollection(objSysFile);

                                                        if (this.eFileFoundEvent != null)

                                                            this.eFileFoundEvent(objSysFile);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without reader details, ScanFilter decides exactly as in
                                        // the first cluster.
                                        if (!this.ScanFilter.ALL)
                                        {
                                            string strFileExtension = null;

                                            if (!string.IsNullOrEmpty(objSysFile.Name) && objSysFile.Name.Contains("."))

                                                strFileExtension = objSysFile.Name.Substring(objSysFile.Name.LastIndexOf("."));

                                            if (!string.IsNullOrEmpty(strFileExtension))
                                            {
                                                if
                                                    (
                                                    (this.ScanFilter.EDB && strFileExtension.Equals(".edb", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.OST && strFileExtension.Equals(".ost", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.PST && strFileExtension.Equals(".pst", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.BAT && strFileExtension.Equals(".bat", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.DBX && strFileExtension.Equals(".dbx", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.EML && strFileExtension.Equals(".eml", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.MSG && strFileExtension.Equals(".msg", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.NSF && strFileExtension.Equals(".nsf", StringComparison.OrdinalIgnoreCase)) ||
                                                    (this.ScanFilter.OLM && strFileExtension.Equals(".olm", StringComparison.OrdinalIgnoreCase))
                                                    )
                                                {
                                                    if (strFileExtension.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                                        this.AddObjectInCollection(objEDBFile);

                                                        if (this.eFileFoundEvent != null)

                                                            this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                                    }

                                                    else
                                                    {
                                                        this.AddObjectInCollection(objSysFile);

                                                        if (this.eFileFoundEvent != null)

                                                            this.eFileFoundEvent(objSysFile);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With ALL every file is stored and raised.
                                            if (objSysFile.Name.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                            {
                                                objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                                this.AddObjectInCollection(objEDBFile);

                                                if (this.eFileFoundEvent != null)

                                                    this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                            }

                                            else
                                            {
                                                this.AddObjectInCollection(objSysFile);

                                                if (this.eFileFoundEvent != null)

                                                    this.eFileFoundEvent(objSysFile);
                                            }
                                        }
                                    }  
                                }
                            }
                        }

                        else if (objFATShortEntry.FileAttributes == 0x0f)
                        {
                            // Long-name entry in a continuation cluster.
                            blIsLongFileName = true;

                            objHandle = GCHandle.Alloc(btClusterBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);

                            ptrFATEntry = objHandle.AddrOfPinnedObject();

                            objFATLongEntry = new FAT32CommonStructures.FATLongEntry();

                            Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32);

                            objFATLongEntry = (FAT32CommonStructures.FATLongEntry)Marshal.PtrToStructure(ptrFATEntry,
                                         typeof(FAT32CommonStructures.FATLongEntry));

                            objHandle.Free();

                            // Padding is removed by deleting every "FF" pair from the hex text
                            // before decoding.
                            string strLongFileName = System.Text.Encoding.Unicode.GetString(
                                                    StringToByteArray(
                                                    BitConverter.ToString(objFATLongEntry.FileNameFirstPart).Replace("-", "").Replace("FF","")+
                                                    BitConverter.ToString(objFATLongEntry.FileNameSecondPart).Replace("-", "").Replace("FF", "")+
                                                    BitConverter.ToString(objFATLongEntry.FileNameThirdPart).Replace("-", "").Replace("FF", ""))).Replace("\0", "");

                            // The part read now goes in front, continuing the name carried in from
                            // p_strPrevName.
                            stLongFileName = strLongFileName + stLongFileName;

                            strLongFileName = null;
                        }

                        intPosition = intPosition + 32;

                        // When this cluster is used up, the chain continues from the current
                        // cluster.
                        if (intPosition >= this.BytesPerCluster)
                        {
                            // The FAT is looked up for the cluster that was just read.
                            uint uiTmpClusterNo = p_uintCurrentClusterNumber;

                            // A result of 0 ends the directory.
                            uint uiNextClusterNo = this.CalculateNextClusterNumberFromFAT(ref uiTmpClusterNo);

                            if (0 == uiNextClusterNo) //the directory ends with this cluster
                                break;

                            // Offset of the next cluster in the chain.
                            long lngOffset = this.RootDirOffset + ((uiNextClusterNo - 2) * this.BytesPerCluster);

                            this.DataExceedInNextCluster = true;

                            // p_uintStartClusterNumber is passed on unchanged, so files in deeper
                            // clusters keep the directory's first cluster as their parent cluster.
                            this.ReadNode(lngOffset, p_lngOffsetForRootDirectory,
                                ref p_uintStartClusterNumber, uiNextClusterNo, p_lngOldParentID, stLongFileName);
                        }
                    }
                }

                // Reset after this cluster's pass; the caller has already finished its own entries
                // at this point.
                this.DataExceedInNextCluster = false;

                blStatus = true;
            }

                catch (Exception objException)
                {
                    this.m_objHelper.LogError(objException);
                }

                finally
                {
                    btClusterBuffer = null;

                    objSysFile = null;

                    objSYSFolder = null;

                    objFolderID = null;

                    stLongFileName = null;

                    strFolderName = null;
                }

          return blStatus;
        }


        //! Reads the Node
        /*!Method used to read the Node
         * \param P_Offset
         * \n
         *  \param P_OffsetForRootDirectory
         * \n
         *  \param P_ParentClusterNumber
         * \n
         *  \param P_ParentID
         * \returns True or False
         */

        private bool ReadNode(long p_lngOffset, long p_lngOffsetForRootDirectory, uint p_uiParentClstrNumber, long p_lngParentID)
        {
            // Reads a directory starting with uiClusterNo set to p_uiParentClstrNumber; a "."
            // entry replaces that value. Files use the seven-argument CalculateFileInfo with
            // p_lngParentID, continuation clusters go through the overload that takes the start
            // cluster by ref, and the queue is drained before returning.
            bool blStatus = false;

            GCHandle objHandle; //Handle Object

            FAT32CommonStructures.FATShortEntry objFATShortEntry = new FAT32CommonStructures.FATShortEntry(); //Short Entry Object

            FAT32CommonStructures.FATLongEntry objFATLongEntry = new FAT32CommonStructures.FATLongEntry(); //Long Entry Object

            IntPtr ptrFATEntry; //Pointer to memory Unmanaged Code

            int intPosition = 0;

            int intBytesRead = 0;

            byte[] btClusterBuffer = null;

            TORTEZA.FileSystemItems.SysFile objSysFile = null;

            TORTEZA.FileSystemItems.EDBFile objEDBFile = null;

            TORTEZA.FileSystemItems.SysFolder objSYSFolder = null; //FAT Folder Object

            FAT32CommonStructures.FAT32FolderID objFolderID = null;

            bool blIsLongFileName = false;

            string stLongFileName = null;

            string strFolderName = null;

            // The caller's cluster stands in for the directory's cluster until a "." entry is
            // seen.
            uint uiClusterNo = p_uiParentClstrNumber;


            try
            {
                // Without a callback nothing can be read and false is returned.
                if (null == (object)this.eGetBufferEvent)

                    return blStatus;

                // A zero parent id falls back to this cluster's sector number.
                if (0 == p_lngParentID)
                    p_lngParentID = p_lngOffset / this.BytesPerSector;

                // Reads one cluster.
                intBytesRead = this.eGetBufferEvent(out btClusterBuffer, p_lngOffset + PartitionOffset, this.BytesPerCluster);

                if (null == btClusterBuffer)

                    return blStatus;

                if (btClusterBuffer.Length == 0)

                    return blStatus;

                // Rejects a cluster whose first entry has attribute byte 0.
                if ((btClusterBuffer[11] & 0x01) != 0x01 && (btClusterBuffer[11] & 0x02) != 0x02 && (btClusterBuffer[11] & 0x04) != 0x04
                    && (btClusterBuffer[11] & 0x08) != 0x08 && (btClusterBuffer[11] & 0x10) != 0x10 && (btClusterBuffer[11] & 0x20) != 0x20 &&
                       (btClusterBuffer[11] & 0x40) != 0x40 && (btClusterBuffer[11] & 0x80) != 0x80 && (btClusterBuffer[11] & 0x0F) != 0x0F)

                    return blStatus;

 
                if (btClusterBuffer[11] == 0xff)
                {
                    return blStatus;
                }


                while (intPosition < intBytesRead) //Internal Read Loop
                {
                    if (m_objAppVar.m_blStopScan)
                    {
                        m_objAppVar.m_blStopScan = false;

                        this.SubDirectories.Clear();

                        return true;
                    }

                    objSYSFolder = null;//Initialize for SysFolder

                    objSysFile = null;//Initialize for Meta Data

                    objHandle = GCHandle.Alloc(btClusterBuffer, GCHandleType.Pinned); //Copy to Handle Object

                    objFATShortEntry = new FAT32CommonStructures.FATShortEntry();//Initialize

                    ptrFATEntry = objHandle.AddrOfPinnedObject(); //Copy to Unmanaged Memory

                    Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32); //Copy to Pointer Node

                    objFATShortEntry = (FAT32CommonStructures.FATShortEntry)Marshal.PtrToStructure(ptrFATEntry, typeof(FAT32CommonStructures.FATShortEntry));

                    objHandle.Free(); //Free Memory

                    if (0 == objFATShortEntry.FileAttributes && 0 == objFATShortEntry.Location && 0 == objFATShortEntry.HighBit[0]
                       && 0 == objFATShortEntry.HighBit[1] && 0 == objFATShortEntry.SizeOfFile)
                    {
                        break;
                    }

                    // The "." entry sets the directory's cluster for files and the FAT walk.
                    if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] != 0x2E)
                    {
                        if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", uiClusterNo))

                            this.AddObjectInCollection(objSYSFolder);

                        objFolderID = (FAT32CommonStructures.FAT32FolderID)objSYSFolder.FolderID;

                        // From here on the directory's own cluster replaces the one passed in.
                        uiClusterNo = (uint)objFolderID.ClusterNo;

                        intPosition = intPosition + 32;
                    }

                    else if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] == 0x2E)
                    {
                        intPosition = intPosition + 32;
                    }

                    else
                    {
                        // Volume-label entries are offered to AddObjectInCollection, which ignores
                        // the "." name, and are raised.
                        if ((objFATShortEntry.FileAttributes & 0x08) == 0x08 && objFATShortEntry.FileAttributes != 0x0f)
                        {
                            objSYSFolder = new TORTEZA.FileSystemItems.SysFolder();

                            objFolderID = new FAT32CommonStructures.FAT32FolderID();

                            objSYSFolder.Name = ".";

                            if (objFATShortEntry.CreateDate > 0)
                            {
                                objSYSFolder.Created = DateTime.FromFileTime((long)objFATShortEntry.CreateDate);
                            }

                            if (objFATShortEntry.LastAccessDate > 0)
                            {
                                objSYSFolder.LastAccess = DateTime.FromFileTime((long)objFATShortEntry.LastAccessDate);
                            }

                            if (objFATShortEntry.ModifyDate > 0)
                            {
                                objSYSFolder.Modified = DateTime.FromFileTime((long)objFATShortEntry.ModifyDate);
                            }

                            // Built with the current uiClusterNo as parent value.
                            if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                               (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", uiClusterNo))
                            {
                                this.AddObjectInCollection(objSYSFolder);

                                if (this.eFolderFoundEvent != null)

                                    this.eFolderFoundEvent(objSYSFolder);
                            }
                        }

                        else if ((objFATShortEntry.FileAttributes & 0x10) == 0x10)
                        {
                            // Folder naming matches the other overloads.
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();

                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;

                            }

                            else
                            {
                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                }

                                else
                                {
                                    stLongFileName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));
                                    stLongFileName = stLongFileName.Trim();

                                    stLongFileName += ".";

                                    stLongFileName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));

                                    strFolderName = stLongFileName;
                                }


                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }
                            }


                            // The parent key is p_lngParentID.
                            if (this.CalculateFolderInfo(out objSYSFolder, (int)(p_lngOffsetForRootDirectory + intPosition + 32),
                            (int)p_lngOffsetForRootDirectory, objFATShortEntry, strFolderName, p_lngParentID))
                            {
                                this.AddObjectInCollection(objSYSFolder);

                                if (this.eFolderFoundEvent != null)

                                    this.eFolderFoundEvent(objSYSFolder);
                            }

                            // Queued live folders are read when ProcessChildNodes runs at the end
                            // of this call.
                            if (!objSYSFolder.Deleted)

                                this.SubDirectories.Enqueue(objSYSFolder);
                        }

                        else if (((objFATShortEntry.FileAttributes & 0x01) == 0x01
                             || (objFATShortEntry.FileAttributes & 0x02) == 0x02
                             || (objFATShortEntry.FileAttributes & 0x04) == 0x04
                             || (objFATShortEntry.FileAttributes & 0x20) == 0x20) && ((objFATShortEntry.FileAttributes & 0x08) != 0x08 && (objFATShortEntry.FileAttributes & 0x10) != 0x10 && (objFATShortEntry.FileAttributes & 0x0f) != 0x0f))
                        {
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();
                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += ".";
                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;
                            }

                            else
                            {
                                strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                strFolderName = strFolderName.Trim();

                                strFolderName += ".";

                                strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                            }

                            strFolderName = strFolderName.Trim();

                            // The seven-argument CalculateFileInfo is used, so with a positive
                            // cluster the file's parent key is p_lngParentID rather than one
                            // computed from the cluster.
                            if (this.CalculateFileInfo(out objSysFile, objFATShortEntry,
                                p_lngOffsetForRootDirectory, intPosition + p_lngOffsetForRootDirectory +
                                ((uiClusterNo - 2L) * this.BytesPerCluster), strFolderName, (int)uiClusterNo, p_lngParentID))
                            {
                                if (null != objSysFile)
                                {
                                    // File filtering follows ScanFilter only; reader details are
                                    // not consulted in this overload.
                                    if (!this.ScanFilter.ALL)
                                    {
                                        string strFileExtension = null;

                                        if (!string.IsNullOrEmpty(objSysFile.Name) && objSysFile.Name.Contains("."))

                                            strFileExtension = objSysFile.Name.Substring(objSysFile.Name.LastIndexOf("."));

                                        if (!string.IsNullOrEmpty(strFileExtension))
                                        {
                                            if
                                                (
                                                (this.ScanFilter.EDB && strFileExtension.Equals(".edb", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.OST && strFileExtension.Equals(".ost", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.PST && strFileExtension.Equals(".pst", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.BAT && strFileExtension.Equals(".bat", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.DBX && strFileExtension.Equals(".dbx", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.EML && strFileExtension.Equals(".eml", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.MSG && strFileExtension.Equals(".msg", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.NSF && strFileExtension.Equals(".nsf", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.OLM && strFileExtension.Equals(".olm", StringComparison.OrdinalIgnoreCase))
                                                )
                                            {
                                                if (strFileExtension.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                                    this.AddObjectInCollection(objEDBFile);

                                                    if (this.eFileFoundEvent != null)

                                                        this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                                }

                                                else
                                                {
                                                    this.AddObjectInCollection(objSysFile);

                                                    if (this.eFileFoundEvent != null)

                                                        this.eFileFoundEvent(objSysFile);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (objSysFile.Name.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                        {
                                            objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                            this.AddObjectInCollection(objEDBFile);

                                            if (this.eFileFoundEvent != null)

                                                this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                        }

                                        else
                                        {
                                            this.AddObjectInCollection(objSysFile);

                                            if (this.eFileFoundEvent != null)

                                                this.eFileFoundEvent(objSysFile);
                                        }
                                    }    
                                }
                            }
                        }

                        else if (objFATShortEntry.FileAttributes == 0x0f)
                        {
                            objHandle = GCHandle.Alloc(btClusterBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);

                            ptrFATEntry = objHandle.AddrOfPinnedObject();

                            objFATLongEntry = new FAT32CommonStructures.FATLongEntry();

                            Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32);

                            objFATLongEntry = (FAT32CommonStructures.FATLongEntry)Marshal.PtrToStructure(ptrFATEntry,
                                         typeof(FAT32CommonStructures.FATLongEntry));

                            objHandle.Free();

                            // Same long-name handling as the continuation-cluster overload,
                            // deleting "FF" pairs.
                            blIsLongFileName = true;

                            // Decoded as UTF-16 with NULs removed.
                            string strLongFileName = System.Text.Encoding.Unicode.GetString(
                                                   StringToByteArray(BitConverter.ToString(objFATLongEntry.FileNameFirstPart).Replace("-", "").Replace("FF","")+
                                                   BitConverter.ToString(objFATLongEntry.FileNameSecondPart).Replace("-", "").Replace("FF","")+
                                                   BitConverter.ToString(objFATLongEntry.FileNameThirdPart).Replace("-", "").Replace("FF",""))).Replace("\0", "");

                            stLongFileName = strLongFileName + stLongFileName;

                            strLongFileName = null;
                        }

                        intPosition = intPosition + 32;

                        // When this cluster is used up, reading continues in the next cluster of
                        // the chain.
                        if (intPosition >= this.BytesPerCluster)
                        {
                            // The FAT is looked up for the directory's current cluster value.
                            uint uiTmpClusterNo = uiClusterNo;

                            // Unlike the other overloads, no test for 0 follows before the next
                            // offset is computed.
                            uint uiNextClusterNo = this.CalculateNextClusterNumberFromFAT(ref uiTmpClusterNo);

                            // Offset of the next cluster.
                            long lngOffset = this.RootDirOffset + ((uiNextClusterNo - 2) * this.BytesPerCluster);

                            this.DataExceedInNextCluster = true;

                            // The continuation goes through the overload that takes the start
                            // cluster by ref, so an unfinished long name is not carried over.
                            this.ReadNode(lngOffset, p_lngOffsetForRootDirectory,
                                ref uiNextClusterNo, p_lngParentID);
                        }
                    }
                }

                // Reset after this pass.
                this.DataExceedInNextCluster = false;

                // Drains the subdirectory queue before returning, so one call to this overload
                // walks the whole subtree below it.
                ProcessChildNodes();

                // Set after the queue has been drained.
                blStatus = true;
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            finally
            {
                btClusterBuffer = null;

                objSysFile = null;

                objSYSFolder = null;

                objFolderID = null;

                stLongFileName = null;

                strFolderName = null;
            }

            return blStatus;
        }


        //! Read Node
        /*! Method that Reads the nodes
         * \param Offset
         * \n
         *  \param RootDirOffset
         * \n
         *  \param CurClusterNumber
         * \n
         *  \param ParentID
         * \returns True or False
         */

        private bool ReadNode(long p_lngOffset, long p_lngOffsetForRootDirectory, uint p_uiParentClstrNumber, uint p_uiCurrentClstrNumber, long p_lngParentID)
        {
            // Works like the overload that takes the parent cluster by value, but
            // p_uiCurrentClstrNumber places entries for file ids. Folders found here are moved
            // under the partition id and tagged with the partition's PartitionID before they are
            // stored, and the queue is drained at the end.
            bool blStatus = false;

            GCHandle objHandle; //Handle Object

            FAT32CommonStructures.FATShortEntry objFATShortEntry = new FAT32CommonStructures.FATShortEntry(); //Short Entry Object

            FAT32CommonStructures.FATLongEntry objFATLongEntry = new FAT32CommonStructures.FATLongEntry(); //Long Entry Object

            IntPtr ptrFATEntry; //Pointer to memory Unmanaged Code

            int intPosition = 0;

            int intBytesRead = 0;

            byte[] btClusterBuffer = null;

            TORTEZA.FileSystemItems.SysFile objSysFile = null;

            TORTEZA.FileSystemItems.EDBFile objEDBFile = null;

            TORTEZA.FileSystemItems.SysFolder objSYSFolder = null; //FAT Folder Object

            FAT32CommonStructures.FAT32FolderID objFolderID = null;

            bool blIsLongFileName = false;

            string stLongFileName = null;

            string strFolderName = null;

            // Starts from the caller's parent cluster until a "." entry is found.
            uint uiClusterNo = p_uiParentClstrNumber;


            try
            {
                if (null == (object)this.eGetBufferEvent)

                    return blStatus;

                if (0 == p_lngParentID)
                    p_lngParentID = p_lngOffset / this.BytesPerSector;

                intBytesRead = this.eGetBufferEvent(out btClusterBuffer, p_lngOffset + PartitionOffset, this.BytesPerCluster);

                if (null == btClusterBuffer)

                    return blStatus;

                if (btClusterBuffer.Length == 0)

                    return blStatus;

                if ((btClusterBuffer[11] & 0x01) != 0x01 && (btClusterBuffer[11] & 0x02) != 0x02 && (btClusterBuffer[11] & 0x04) != 0x04
                    && (btClusterBuffer[11] & 0x08) != 0x08 && (btClusterBuffer[11] & 0x10) != 0x10 && (btClusterBuffer[11] & 0x20) != 0x20 &&
                       (btClusterBuffer[11] & 0x40) != 0x40 && (btClusterBuffer[11] & 0x80) != 0x80 && (btClusterBuffer[11] & 0x0F) != 0x0F)

                    return blStatus;

                if (btClusterBuffer[11] == 0xff)
                {
                    return blStatus;
                }


                while (intPosition < intBytesRead) //Internal Read Loop
                {
                    if (m_objAppVar.m_blStopScan)
                    {
                        m_objAppVar.m_blStopScan = false;

                        this.SubDirectories.Clear();

                        return true;
                    }

                    objSYSFolder = null;//Initialize for SysFolder

                    objSysFile = null;//Initialize for Meta Data

                    objHandle = GCHandle.Alloc(btClusterBuffer, GCHandleType.Pinned); //Copy to Handle Object

                    objFATShortEntry = new FAT32CommonStructures.FATShortEntry();//Initialize

                    ptrFATEntry = objHandle.AddrOfPinnedObject(); //Copy to Unmanaged Memory

                    Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32); //Copy to Pointer Node

                    objFATShortEntry = (FAT32CommonStructures.FATShortEntry)Marshal.PtrToStructure(ptrFATEntry, typeof(FAT32CommonStructures.FATShortEntry));

                    objHandle.Free(); //Free Memory

                    if (0 == objFATShortEntry.FileAttributes && 0 == objFATShortEntry.Location && 0 == objFATShortEntry.HighBit[0]
                       && 0 == objFATShortEntry.HighBit[1] && 0 == objFATShortEntry.SizeOfFile)
                    {
                        break;
                    }

                    // The "." entry gives the directory's own cluster.
                    if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] != 0x2E)
                    {
                        if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", uiClusterNo))

                            this.AddObjectInCollection(objSYSFolder);

                        objFolderID = (FAT32CommonStructures.FAT32FolderID)objSYSFolder.FolderID;

                        uiClusterNo = (uint)objFolderID.ClusterNo;

                        intPosition = intPosition + 32;
                    }

                    else if (objFATShortEntry.FileName[0] == 0x2E && objFATShortEntry.FileName[1] == 0x2E)
                    {
                        intPosition = intPosition + 32;
                    }

                    else
                    {
                        // Volume-label entries are also re-parented below before the store
                        // attempt.
                        if ((objFATShortEntry.FileAttributes & 0x08) == 0x08 && objFATShortEntry.FileAttributes != 0x0f)
                        {
                            objSYSFolder = new TORTEZA.FileSystemItems.SysFolder();

                            objFolderID = new FAT32CommonStructures.FAT32FolderID();

                            objSYSFolder.Name = ".";

                            if (objFATShortEntry.CreateDate > 0)
                            {
                                objSYSFolder.Created = DateTime.FromFileTime((long)objFATShortEntry.CreateDate);
                            }

                            if (objFATShortEntry.LastAccessDate > 0)
                            {
                                objSYSFolder.LastAccess = DateTime.FromFileTime((long)objFATShortEntry.LastAccessDate);
                            }

                            if (objFATShortEntry.ModifyDate > 0)
                            {
                                objSYSFolder.Modified = DateTime.FromFileTime((long)objFATShortEntry.ModifyDate);
                            }

                            // Volume-label folder built with the current cluster as parent value.
                            if (this.CalculateFolderInfo(out objSYSFolder, intPosition + 32,
                                (int)p_lngOffsetForRootDirectory, objFATShortEntry, ".", uiClusterNo))
                            {
                                // The partition's PartitionID is guarded against null before its
                                // fields are used.
                                if (null != this.m_objAppVar.m_objPartition.PartitionID)
                                {
                                    objSYSFolder.ParentFolderID = this.m_objAppVar.m_objPartition.PartitionID.PartitionIdOrOffset;

                                    // The partition id on FolderID ties the folder to its
                                    // partition.
                                    objSYSFolder.FolderID.PartitionID = this.m_objAppVar.m_objPartition.PartitionID;
                                }

                                this.AddObjectInCollection(objSYSFolder);

                                if (this.eFolderFoundEvent != null)

                                    this.eFolderFoundEvent(objSYSFolder);
                            }
                        }

                        else if ((objFATShortEntry.FileAttributes & 0x10) == 0x10)
                        {
                            // Folder naming matches the other overloads.
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();

                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;

                            }

                            else
                            {
                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                }

                                else
                                {
                                    stLongFileName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));
                                    stLongFileName = stLongFileName.Trim();

                                    stLongFileName += ".";

                                    stLongFileName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));

                                    strFolderName = stLongFileName;
                                }


                                if ((0x20 == objFATShortEntry.FileExtension[0]) && (0x20 == objFATShortEntry.FileExtension[1]) && (0x20 == objFATShortEntry.FileExtension[2]))
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }
                            }


                            // FolderPath was already set from p_lngParentID inside
                            // CalculateFolderInfo, before the parent is changed below.
                            if (this.CalculateFolderInfo(out objSYSFolder, (int)(p_lngOffsetForRootDirectory + intPosition + 32),
                            (int)p_lngOffsetForRootDirectory, objFATShortEntry, strFolderName, p_lngParentID))
                            {
                                // Folders found here become children of the partition id instead
                                // of the directory being read.
                                if (null != this.m_objAppVar.m_objPartition.PartitionID)
                                {
                                    objSYSFolder.ParentFolderID = this.m_objAppVar.m_objPartition.PartitionID.PartitionIdOrOffset;

                                    // Tags the folder's id with the partition.
                                    objSYSFolder.FolderID.PartitionID = this.m_objAppVar.m_objPartition.PartitionID;
                                }

                                this.AddObjectInCollection(objSYSFolder);

                                if (this.eFolderFoundEvent != null)

                                    this.eFolderFoundEvent(objSYSFolder);
                            }

                            // Live folders are queued for ProcessChildNodes.
                            if (!objSYSFolder.Deleted)

                                this.SubDirectories.Enqueue(objSYSFolder);
                        }

                        else if (((objFATShortEntry.FileAttributes & 0x01) == 0x01
                             || (objFATShortEntry.FileAttributes & 0x02) == 0x02
                             || (objFATShortEntry.FileAttributes & 0x04) == 0x04
                             || (objFATShortEntry.FileAttributes & 0x20) == 0x20) && ((objFATShortEntry.FileAttributes & 0x08) != 0x08 && (objFATShortEntry.FileAttributes & 0x10) != 0x10 && (objFATShortEntry.FileAttributes & 0x0f) != 0x0f))

                        {
                            if (blIsLongFileName)
                            {
                                strFolderName = string.Empty;

                                if (!string.IsNullOrEmpty(stLongFileName))
                                {
                                    strFolderName = strFolderName.Trim();
                                    strFolderName = stLongFileName;
                                }

                                else
                                {
                                    strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                    strFolderName = strFolderName.Trim();

                                    strFolderName += ".";
                                    strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                                }

                                stLongFileName = "";

                                blIsLongFileName = false;
                            }

                            else
                            {
                                strFolderName = System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileName, 0, 8).Replace("-", "")));

                                strFolderName = strFolderName.Trim();

                                strFolderName += ".";

                                strFolderName += System.Text.Encoding.ASCII.GetString(StringToByteArray(BitConverter.ToString(objFATShortEntry.FileExtension, 0, 3).Replace("-", "")));
                            }

                            strFolderName = strFolderName.Trim();

                            // The file id uses p_uiCurrentClstrNumber for the entry's position,
                            // while uiClusterNo goes in as the parent cluster and p_lngParentID
                            // supplies the parent key.
                            if (this.CalculateFileInfo(out objSysFile, objFATShortEntry,
                                p_lngOffsetForRootDirectory, intPosition + p_lngOffsetForRootDirectory +
                                ((p_uiCurrentClstrNumber - 2L) * this.BytesPerCluster), strFolderName, (int)uiClusterNo, p_lngParentID))
                            {
                                if (null != objSysFile)
                                {
                                    if (!this.ScanFilter.ALL)
                                    {
                                        string strFileExtension = null;

                                        if (!string.IsNullOrEmpty(objSysFile.Name) && objSysFile.Name.Contains("."))

                                            strFileExtension = objSysFile.Name.Substring(objSysFile.Name.LastIndexOf("."));

                                        if (!string.IsNullOrEmpty(strFileExtension))
                                        {
                                            if
                                                (
                                                (this.ScanFilter.EDB && strFileExtension.Equals(".edb", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.OST && strFileExtension.Equals(".ost", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.PST && strFileExtension.Equals(".pst", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.BAT && strFileExtension.Equals(".bat", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.DBX && strFileExtension.Equals(".dbx", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.EML && strFileExtension.Equals(".eml", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.MSG && strFileExtension.Equals(".msg", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.NSF && strFileExtension.Equals(".nsf", StringComparison.OrdinalIgnoreCase)) ||
                                                (this.ScanFilter.OLM && strFileExtension.Equals(".olm", StringComparison.OrdinalIgnoreCase))
                                                )
                                            {
                                                if (strFileExtension.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                                {
                                                    objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                                    this.AddObjectInCollection(objEDBFile);

                                                    if (this.eFileFoundEvent != null)

                                                        this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                                }

                                                else
                                                {
                                                    this.AddObjectInCollection(objSysFile);

                                                    if (this.eFileFoundEvent != null)

                                                        this.eFileFoundEvent(objSysFile);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (objSysFile.Name.EndsWith("edb", StringComparison.OrdinalIgnoreCase))
                                        {
                                            objEDBFile = new TORTEZA.FileSystemItems.EDBFile(objSysFile);

                                            this.AddObjectInCollection(objEDBFile);

                                            if (this.eFileFoundEvent != null)

                                                this.eFileFoundEvent((TORTEZA.FileSystemItems.SysFile)objEDBFile);
                                        }

                                        else
                                        {
                                            this.AddObjectInCollection(objSysFile);

                                            if (this.eFileFoundEvent != null)

                                                this.eFileFoundEvent(objSysFile);
                                        }
                                    }    
                                }
                            }
                        }

                        else if (objFATShortEntry.FileAttributes == 0x0f)
                        {
                            // Long-name entry, handled the same way as in the overload that takes
                            // the parent cluster by value.
                            objHandle = GCHandle.Alloc(btClusterBuffer, System.Runtime.InteropServices.GCHandleType.Pinned);

                            ptrFATEntry = objHandle.AddrOfPinnedObject();

                            objFATLongEntry = new FAT32CommonStructures.FATLongEntry();

                            Marshal.Copy(btClusterBuffer, intPosition, ptrFATEntry, 32);

                            objFATLongEntry = (FAT32CommonStructures.FATLongEntry)Marshal.PtrToStructure(ptrFATEntry,
                                         typeof(FAT32CommonStructures.FATLongEntry));

                            objHandle.Free();

                            blIsLongFileName = true;

                            // Deletes "FF" pairs from the hex text and decodes the rest as UTF-16.
                            string strLongFileName = System.Text.Encoding.Unicode.GetString(
                                                   StringToByteArray(BitConverter.ToString(objFATLongEntry.FileNameFirstPart).Replace("-", "").Replace("FF","")+
                                                   BitConverter.ToString(objFATLongEntry.FileNameSecondPart).Replace("-", "").Replace("FF","")+
                                                   BitConverter.ToString(objFATLongEntry.FileNameThirdPart).Replace("-", "").Replace("FF",""))).Replace("\0", "");

                            stLongFileName = strLongFileName + stLongFileName;

                            strLongFileName = null;
                        }

                        intPosition = intPosition + 32;

                        // When the cluster is used up, reading continues in the next cluster.
                        if (intPosition >= this.BytesPerCluster)
                        {
                            uint uiTmpClusterNo = uiClusterNo;

                            uint uiNextClusterNo = this.CalculateNextClusterNumberFromFAT(ref uiTmpClusterNo);

                            long lngOffset = this.RootDirOffset + ((uiNextClusterNo - 2) * this.BytesPerCluster);

                            this.DataExceedInNextCluster = true;

                            // The continuation goes through the overload that takes the start
                            // cluster by ref, without the collected long name.
                            this.ReadNode(lngOffset, p_lngOffsetForRootDirectory,
                                ref uiNextClusterNo, p_lngParentID);
                        }
                    }
                }

                this.DataExceedInNextCluster = false;

                // Drains the queue, so the whole subtree is read before returning.
                ProcessChildNodes();

                blStatus = true;
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            finally
            {
                btClusterBuffer = null;

                objSysFile = null;

                objSYSFolder = null;

                objFolderID = null;

                stLongFileName = null;

                strFolderName = null;
            }

            return blStatus;
        }


        //! Add Higher Byte to Start Cluster
        /*! Method used to add the High Byte to Start Cluster.
         * \param HighByte
         * \n
         *  \param StartCluster
         * \n\n \sa
         * \Returns uint
         * \n
         */

        private uint AddHigherByteToStartCluster(byte[] p_HighByte, ushort p_StartCluster)
        {
            // Joins the 16-bit Location with the two high bytes into a 32-bit cluster number,
            // little-endian: Location 0x0005 with high bytes 01 00 gives 0x00010005 = 65541.
            // Errors, such as a high-byte array shorter than 2, are logged and give 0.
            byte[] bytebuffer = null;

            uint uiValue = 0;

            try
            {
                // The low word becomes the first two bytes, low byte first.
                byte[] StartClusterbuffer = BitConverter.GetBytes(p_StartCluster);

                bytebuffer = new byte[StartClusterbuffer.Length + 2];

                for (int i = 0; i < StartClusterbuffer.Length; i++)
                    bytebuffer[i] = StartClusterbuffer[i];

                // The third byte holds bits 16 to 23.
                bytebuffer[StartClusterbuffer.Length] = p_HighByte[0];

                // Both branches leave the same value in the fourth byte, because the new array
                // already holds 0 there.
                if (p_HighByte[1] != 0)

                    bytebuffer[StartClusterbuffer.Length + 1] = p_HighByte[1];

                else if (p_HighByte[0] != 0)

                    bytebuffer[StartClusterbuffer.Length + 1] = 0x0;

                // Reads the four bytes back as one little-endian number.
                uiValue = BitConverter.ToUInt32(bytebuffer, 0);
            }
            catch(Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            return uiValue;
        }

        //! To Calculate Folder Info
        /*! \param p_objFolder
         * \n\n \sa
         * \Returns True or False
         * \n
         *  \param p_intOffset
         *  \n
         *  \param p_offsetforRootDirectory
         *  \n
         *  \param FAT32CommonStructures.FATShortEntry p_objShortFileEntry 
         * \n
         *  \param p_strFolderName
         *  \n
         *  \param p_lngParentClustorNo
         */

        internal bool CalculateFolderInfo(out TORTEZA.FileSystemItems.SysFolder p_objFolder, int p_intOffset, int p_offsetforRootDirectory, 
                           FAT32CommonStructures.FATShortEntry p_objShortFileEntry, string p_strFolderName, long p_lngParentClustorNo)
        {
            // Builds a SysFolder from a short entry. Its key is the sector where its start cluster
            // begins, its parent is p_lngParentClustorNo, which callers fill with a parent folder
            // key, deleted folders get a random number added to the key, and the path is set
            // through SetPath. Returns false and logs on exception.
            string strcluster = string.Empty;

            FAT32CommonStructures.FAT32FolderID objFolderId = null;

            bool blstatus = false;

            object objGeneric = null;

            // A new Random is made on each call, so the numbers added to deleted folders' keys are
            // not repeatable from one scan to the next.
            System.Random random = new Random();

            p_objFolder = null;

            try
            {
                p_objFolder = new TORTEZA.FileSystemItems.SysFolder();

                // A high word is present when either high byte is non-zero.
                if (p_objShortFileEntry.HighBit[0] != 0 || p_objShortFileEntry.HighBit[1] != 0)

                    strcluster = this.AddHigherByteToStartCluster(p_objShortFileEntry.HighBit, p_objShortFileEntry.Location).ToString();

                else

                    strcluster = Convert.ToUInt32(p_objShortFileEntry.Location).ToString();

                // The cluster number travels as text here and is parsed back to a number below.
                objFolderId = new FAT32CommonStructures.FAT32FolderID();

                // Convert.ToInt32 throws for clusters above int range, which ends the call with
                // false.
                objFolderId.ClusterNo = Convert.ToInt32(strcluster);

                // Cluster 0 maps to the data-region sector number, used for both the key and the
                // parent.
                if (strcluster.Equals("0"))
                {
                    p_objFolder.ParentFolderID = Convert.ToInt32(p_offsetforRootDirectory / this.BytesPerSector);

                    objFolderId.FolderNodeNumber = Convert.ToUInt32(p_offsetforRootDirectory / this.BytesPerSector);
                }

                else
                {
                    // Outside continuation clusters a zero parent falls back to the root key.
                    if (!this.DataExceedInNextCluster)
                    {
                        // A non-zero parent is taken as given.
                        if (0 != p_lngParentClustorNo)

                            p_objFolder.ParentFolderID = p_lngParentClustorNo;

                        else

                            p_objFolder.ParentFolderID = Convert.ToInt32(p_offsetforRootDirectory / this.BytesPerSector);

                        // Key = data-region sector + (cluster − 2) × SectorsPerCluster. Cluster 5
                        // with 8 sectors per cluster gives 2032 + 24 = 2056, the same number
                        // CalculateFileInfo derives for files inside that folder.
                        objFolderId.FolderNodeNumber = (Convert.ToUInt32(p_offsetforRootDirectory / this.BytesPerSector)
                            + ((Convert.ToUInt32(strcluster) - 2) * this.SectorsPerCluster));
                    }

                    else
                    {
                        // In a continuation cluster the given parent is used even if it is 0.
                        p_objFolder.ParentFolderID = p_lngParentClustorNo;

                        objFolderId.FolderNodeNumber = (Convert.ToUInt32(p_offsetforRootDirectory / this.BytesPerSector)
                           + ((Convert.ToUInt32(strcluster) - 2) * this.SectorsPerCluster));
                    }
                }

                // A first name byte of 0xE5 marks a deleted entry.
                if (p_objShortFileEntry.FileName[0] == 0xE5)
                {
                    p_objFolder.Deleted = true;

                    // The random addition gives each deleted folder its own key, so two deleted
                    // entries that reuse cluster 5 no longer share 2056.
                    objFolderId.FolderNodeNumber = Convert.ToUInt32(p_offsetforRootDirectory / this.BytesPerSector)
                      + ((Convert.ToUInt32(strcluster) - 2) * this.SectorsPerCluster) + random.Next();
                }
                else
                    p_objFolder.Deleted = false;

                // Characters invalid in file names become '_' and the name is trimmed.
                p_strFolderName = this.RemoveInvalidChars(p_strFolderName);

                p_objFolder.FolderID = objFolderId;

                p_objFolder.Name = p_strFolderName;

                // Last access has no time field, so time 0 is used.
                p_objFolder.LastAccess = GetDateTime(p_objShortFileEntry.LastAccessDate, 0);

                // Creation date and time decode the same way as the modify values.
                p_objFolder.Created = GetDateTime(p_objShortFileEntry.CreateDate, p_objShortFileEntry.CreateTime);

                p_objFolder.Modified = GetDateTime(p_objShortFileEntry.ModifyDate, p_objShortFileEntry.ModifyTime);

                objGeneric = p_objFolder;

                // SetPath reads this folder's ParentFolderID and FolderIDToFolderObjMap as it is
                // now, so ancestors must be stored before their children for full paths.
                this.SetPath(ref objGeneric);

                blstatus = true;
            }
            catch (Exception objException)
            {
                blstatus = false;

                this.m_objHelper.LogError(objException);
            }

            return blstatus;

        }


        //! To Calculate Folder Info
        /*! \param p_objFolder
         * \n\n \sa
         * \Returns True or False
         * \n
         *  \param p_intOffset
         *  \n
         *  \param p_offsetforRootDirectory
         *  \n
         *  \param FAT32CommonStructures.FATShortEntry p_objShortFileEntry 
         * \n
         *  \param p_strFolderName
         *  \n
         *  \param p_lngParentClustorNo
         *  \n
         *  \param p_lngParentId
         */

        internal bool CalculateFolderInfo(out TORTEZA.FileSystemItems.SysFolder p_objFolder, int p_intOffset, int p_offsetforRootDirectory, 
                           FAT32CommonStructures.FATShortEntry p_objShortFileEntry, string p_strFolderName, long p_lngParentClustorNo, long p_lngParentId)
        {
            // Same as the six-argument form, except that every folder with a non-zero cluster gets
            // a random number added to its key, not only deleted ones.
            string strcluster = string.Empty;

            FAT32CommonStructures.FAT32FolderID objFolderId = null;

            bool blstatus = false;

            object objGeneric = null;

            // Fresh Random per call, as in the six-argument form.
            System.Random random = new Random();

            p_objFolder = null;

            try
            {
                p_objFolder = new TORTEZA.FileSystemItems.SysFolder();

                if (p_objShortFileEntry.HighBit[0] != 0 || p_objShortFileEntry.HighBit[1] != 0)

                    strcluster = this.AddHigherByteToStartCluster(p_objShortFileEntry.HighBit, p_objShortFileEntry.Location).ToString();

                else

                    strcluster = Convert.ToUInt32(p_objShortFileEntry.Location).ToString();

                objFolderId = new FAT32CommonStructures.FAT32FolderID();

                objFolderId.ClusterNo = Convert.ToInt32(strcluster);

                // Cluster 0 still maps to the data-region sector without a random part.
                if (strcluster.Equals("0"))
                {
                    p_objFolder.ParentFolderID = Convert.ToInt32(p_offsetforRootDirectory / this.BytesPerSector);

                    objFolderId.FolderNodeNumber = Convert.ToUInt32(p_offsetforRootDirectory / this.BytesPerSector);
                }

                else
                {
                    if (!this.DataExceedInNextCluster)
                    {
                        if (0 != p_lngParentClustorNo)

                            p_objFolder.ParentFolderID = p_lngParentClustorNo;

                        else

                            p_objFolder.ParentFolderID = Convert.ToInt32(p_offsetforRootDirectory / this.BytesPerSector);

                        // Live folders get a random addition here too, so their keys no longer
                        // equal the sector of their cluster.
                        objFolderId.FolderNodeNumber = (Convert.ToUInt32(p_offsetforRootDirectory / this.BytesPerSector)
                            + ((Convert.ToUInt32(strcluster) - 2) * this.SectorsPerCluster)) + random.Next();
                    }

                    else
                    {
                        p_objFolder.ParentFolderID = p_lngParentClustorNo;

                        objFolderId.FolderNodeNumber = (Convert.ToUInt32(p_offsetforRootDirectory / this.BytesPerSector)
                           + ((Convert.ToUInt32(strcluster) - 2) * this.SectorsPerCluster)) + random.Next();
                    }
                }

                // Deletion only sets the flag here, because the key already has its random part.
                if (p_objShortFileEntry.FileName[0] == 0xE5)

                    p_objFolder.Deleted = true;

                else
                    p_objFolder.Deleted = false;

                p_strFolderName = this.RemoveInvalidChars(p_strFolderName);

                p_objFolder.FolderID = objFolderId;

                p_objFolder.Name = p_strFolderName;

                p_objFolder.LastAccess = GetDateTime(p_objShortFileEntry.LastAccessDate, 0);

                p_objFolder.Created = GetDateTime(p_objShortFileEntry.CreateDate, p_objShortFileEntry.CreateTime);

                p_objFolder.Modified = GetDateTime(p_objShortFileEntry.ModifyDate, p_objShortFileEntry.ModifyTime);

                objGeneric = p_objFolder;

                this.SetPath(ref objGeneric);

                blstatus = true;
            }
            catch (Exception objException)
            {
                blstatus = false;

                this.m_objHelper.LogError(objException);
            }

            return blstatus;

        }


        //! Method that converts String to Byte Array
        /*! Method that returns Byte Array from the string
         *  \params p_strhexString
         *  \returns The Byte Array
         */

        protected byte[] StringToByteArray(string p_strhexString)
        {
            // Turns a hex string into bytes, two digits at a time: "4142" gives 0x41 0x42. An odd
            // length makes the last Substring throw, and non-hex digits throw FormatException.
            int intNumberChars = p_strhexString.Length;

            // One byte per two characters; an odd last character has no slot.
            byte[] bytes = new byte[intNumberChars / 2];

            // Each pair is parsed in base 16.
            for (int i = 0; i < intNumberChars; i += 2)

                bytes[i / 2] = Convert.ToByte(p_strhexString.Substring(i, 2), 16);

            return bytes;
        }


        //! Get Date and Time
        /*! \param p_uiDate
         * \n\n \sa
         * \Returns System.DateTime object
         * \n
         *  \param p_uiTime
         */

        protected System.DateTime GetDateTime(uint p_uiDate, uint p_uiTime)
        {
            // Decodes FAT packed date and time words. Date bits 15 to 9 are years since 1980, bits
            // 8 to 5 the month and bits 4 to 0 the day; time bits 15 to 11 are the hour, bits 10
            // to 5 the minute and bits 4 to 0 the seconds divided by two.
            ushort usDay = 0;

            ushort usMonth = 0;

            ushort usYear = 0;

            ushort usMin = 0;

            ushort usHour = 0;

            ushort usSec = 0;

            System.DateTime objTime;

            objTime = new DateTime();


            try
            {
                // Date 0 means no date and gives DateTime.MinValue, whatever the time word holds.
                if (0 == p_uiDate)
                    return DateTime.MinValue;

                // The top 7 bits are the year offset.
                usYear = (ushort)(p_uiDate >> 9);

                usYear += 1980;

                // Shifting left by 7 and truncating to 16 bits drops the year; the right shift by
                // 12 then keeps bits 8 to 5.
                usMonth = (ushort)(p_uiDate << 7);

                usMonth >>= 12;

                // Shifting left by 11 and truncating keeps only bits 4 to 0, which the right shift
                // moves back down.
                usDay = (ushort)(p_uiDate << 11);

                usDay >>= 11;

                // Example: time 29,642 (0x73CA) gives hour 14, minute 30 and seconds field 10,
                // that is 20 seconds.
                usHour = (ushort)(p_uiTime >> 11);

                // Drops the hour, then bits 10 to 5 remain after shifting right by 10.
                usMin = (ushort)(p_uiTime << 5);

                usMin >>= 10;

                // Bits 4 to 0 hold the seconds in 2-second steps.
                usSec = (ushort)(p_uiTime << 11);

                usSec >>= 11;

                // The stored value counts 2-second units, so it is doubled.
                usSec *= 2;

                // Out-of-range fields, such as month 0 or 13 or hour 24, make the constructor
                // throw. The error is logged and the default DateTime, equal to MinValue, is
                // returned.
                objTime = new DateTime(usYear, usMonth, usDay, usHour, usMin, usSec);
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            return objTime;
        }


        //! To Calculate the File Info
        /*! \param out p_objFile
         * \n\n \sa
         * \Returns True or False
         * \n
         *  \param p_objShrotFileEntry
         *  \n
         *  \param p_lngOffsetForRootDirectory
         *  \n
         *  \param p_lngOffset
         * \n
         *  \param p_strFileName
         *  \n
         *  \param p_intParentClusterNo
         */

        private bool CalculateFileInfo(out TORTEZA.FileSystemItems.SysFile p_objFile, FAT32CommonStructures.FATShortEntry p_objShrotFileEntry,
                                       long p_lngOffsetForRootDirectory, long p_lngOffset, string p_strFileName, int p_intParentClusterNo)
        {
            // Builds a SysFile from a short entry: start cluster, id, parent key, flags, dates,
            // sizes and the contiguous data runs found by walking the FAT (Offsets and Sizes, used
            // by SaveFile), followed by paths and parent folder names. Returns false and logs on
            // exception.
            uint uiCluster = 0;

            TORTEZA.FileSystemItems.FileID objID = null;

            TORTEZA.FileSystemItems.FolderID objFolderId = null;

            bool blStatus = false;

            long lngDataSizeFile = 0;

            long lngSizeOfFile = 0;

            ulong ulPrevCluster = 0;

            object objGeneric = null;
            
            string strWithOutSpaceAndExtension = null;

            long lngOffset1 = 0;

            long lngOffset2 = 0;

            p_objFile = null;

            try
            {
                p_objFile = new TORTEZA.FileSystemItems.SysFile();

                objID = new TORTEZA.FileSystemItems.FileID();

                // A high word is present when either high byte is non-zero.
                if (p_objShrotFileEntry.HighBit[0] != 0 || p_objShrotFileEntry.HighBit[1] != 0)
                {
                    uiCluster = this.AddHigherByteToStartCluster(p_objShrotFileEntry.HighBit, p_objShrotFileEntry.Location);
                }

                else
                {
                    uiCluster = Convert.ToUInt32(p_objShrotFileEntry.Location);
                }

                // Characters invalid in file names become '_' and the name is trimmed.
                p_strFileName = this.RemoveInvalidChars(p_strFileName);

                // The id is p_lngOffset, the directory entry's partition-relative byte offset. It
                // keys FileIDToFileObjMap and lets Read find the entry again.
                objID.FileNodeNumber = p_lngOffset;

                if (null == p_objFile.ParentFolderIDs)
                    p_objFile.ParentFolderIDs = new List<TORTEZA.FileSystemItems.FolderID>();

                objFolderId = new TORTEZA.FileSystemItems.FolderID();

                // Parent key = ((cluster − 2) × BytesPerCluster + RootDirOffset) / BytesPerSector.
                // Cluster 5 gives 1,052,672 / 512 = 2056, matching CalculateFolderInfo's key for
                // that folder.
                objFolderId.FolderNodeNumber = ((p_intParentClusterNo - 2L) * this.BytesPerCluster + this.RootDirOffset) / BytesPerSector;

                // Tags the parent id with the partition; this reads m_objPartition.PartitionID
                // without a null check.
                objFolderId.PartitionID = this.m_objAppVar.m_objPartition.PartitionID;

                p_objFile.ParentFolderIDs.Add(objFolderId);

                // A first name byte of 0xE5 marks a deleted entry.
                if (p_objShrotFileEntry.FileName[0] == 0xE5)

                    p_objFile.Deleted = true;

                else
                    p_objFile.Deleted = false;


                p_objFile.Name = p_strFileName;

                p_objFile.LastAccess = GetDateTime(p_objShrotFileEntry.LastAccessDate, 0);

                p_objFile.Modified = GetDateTime(p_objShrotFileEntry.ModifyDate, p_objShrotFileEntry.ModifyTime);

                p_objFile.Created = GetDateTime(p_objShrotFileEntry.CreateDate, p_objShrotFileEntry.CreateTime);

                // ActualSize is the exact byte count from the entry.
                p_objFile.ActualSize = p_objShrotFileEntry.SizeOfFile;

                // SizeOnDisk is the size rounded down to whole clusters plus one cluster. 10,000
                // bytes with 4096-byte clusters gives 2 × 4096 + 4096 = 12,288, an exact 8192 also
                // gives 12,288, and an empty file gives 0.
                if (0 == p_objShrotFileEntry.SizeOfFile)

                    p_objFile.SizeOnDisk = p_objShrotFileEntry.SizeOfFile;

                else
                    p_objFile.SizeOnDisk = (((uint)p_objShrotFileEntry.SizeOfFile / (uint)BytesPerCluster) * BytesPerCluster) +
                                                BytesPerCluster;

                if (null == p_objFile.Offsets)

                    p_objFile.Offsets = new List<long>();

                if (null == p_objFile.Sizes)

                    p_objFile.Sizes = new List<long>();

                p_objFile.IsDataResident = false;

                // The first run starts at the start cluster's offset, including PartitionOffset.
                lngOffset1 = Convert.ToInt64((uiCluster - 2) * this.BytesPerCluster + this.RootDirOffset) + this.PartitionOffset;

                // eGetActualOffset may map the offset elsewhere; its result is used only when it
                // is positive.
                if (null != this.eGetActualOffset)

                    lngOffset2 = this.eGetActualOffset(lngOffset1);

                // The first run's offset is always recorded, even for an empty file.
                if (lngOffset2 > 0)

                    p_objFile.Offsets.Add(lngOffset2);

                else

                    p_objFile.Offsets.Add(lngOffset1);

                // Each step adds one cluster to lngDataSizeFile until the file size is reached.
                // Clusters 5, 6 and 9 for a 10,000-byte file give Offsets for clusters 5 and 9 and
                // Sizes 8192 and 4096.
                while (lngDataSizeFile < (long)p_objShrotFileEntry.SizeOfFile)
                {
                    // The previous cluster is kept to tell whether the next one is adjacent.
                    ulPrevCluster = uiCluster;

                    // The ref argument is not changed by the lookup.
                    ulong ulNextCluster = this.CalculateNextClusterNumberFromFAT(ref uiCluster);

                    // An end of chain, a free entry (as for a deleted file) or a cluster that
                    // links to itself stops the walk. A deleted file therefore keeps one run of
                    // its recorded size.
                    if (ulNextCluster == 268435455 || ulNextCluster == 0 || uiCluster == ulNextCluster)
                    {
                        break;
                    }

                    // A next cluster that is not adjacent closes the current run at lngSizeOfFile
                    // plus one cluster and starts a new run at the next cluster.
                    if (Convert.ToBoolean(ulNextCluster) && (ulNextCluster - ulPrevCluster != 1))
                    {
                        lngOffset1 = Convert.ToInt64((((long)(ulNextCluster) - 2) * this.BytesPerCluster + this.RootDirOffset)) + this.PartitionOffset;

                        if (null != this.eGetActualOffset)

                            lngOffset2 = this.eGetActualOffset(lngOffset1);

                        if (lngOffset2 > 0)

                            p_objFile.Offsets.Add(lngOffset2);

                        else

                            p_objFile.Offsets.Add(lngOffset1);

                        // The closed run includes the cluster that was current when the gap was
                        // found.
                        p_objFile.Sizes.Add(lngSizeOfFile + BytesPerCluster);

                        lngSizeOfFile = 0;

                        lngDataSizeFile = lngDataSizeFile + BytesPerCluster;

                        uiCluster = (uint)ulNextCluster;
                    }

                    else
                    {
                        // An adjacent cluster extends the current run by one cluster.
                        uiCluster = (uint)ulNextCluster;

                        lngSizeOfFile = lngSizeOfFile + BytesPerCluster;

                        lngDataSizeFile = lngDataSizeFile + BytesPerCluster;
                    }
                }

                // The last run is rounded to clusters when the chain was split; otherwise the
                // single run is the file's exact size.
                if (0 != p_objFile.Sizes.Count)

                    p_objFile.Sizes.Add(lngSizeOfFile + BytesPerCluster);

                else

                    p_objFile.Sizes.Add(p_objShrotFileEntry.SizeOfFile);

                // The id is attached only after the walk has finished.
                p_objFile.FileID = objID;

                // The FileID also carries the parent key.
                p_objFile.FileID.ParentFolderID = objFolderId;

                objGeneric = p_objFile;

                // SetPath builds one path per parent id, using the folders already in
                // FolderIDToFolderObjMap.
                this.SetPath(ref objGeneric);

                if (null != p_objFile.FilePath)
                {
                    if (null == p_objFile.ParentFolderNames)

                        p_objFile.ParentFolderNames = new List<string>();

                    // Each path yields one parent folder name.
                    foreach (string strFilePath in p_objFile.FilePath)
                    {
                        if (!string.IsNullOrEmpty(strFilePath))
                        {
                            strWithOutSpaceAndExtension = strFilePath;

                            // Drops the file name: "P\Root-Folder\Mail\a.pst" becomes
                            // "P\Root-Folder\Mail".
                            strWithOutSpaceAndExtension = strWithOutSpaceAndExtension.Substring(0, strWithOutSpaceAndExtension.LastIndexOf('\\'));

                            // Keeps the last remaining segment, here "Mail".
                            strWithOutSpaceAndExtension = strWithOutSpaceAndExtension.Substring(strWithOutSpaceAndExtension.LastIndexOf('\\') + 1);

                            p_objFile.ParentFolderNames.Add(strWithOutSpaceAndExtension);

                            strWithOutSpaceAndExtension = string.Empty;
                        }
                    }
                }

                blStatus = true;
            }
            catch (Exception objException)
            {
                blStatus = false;

                this.m_objHelper.LogError(objException);
            }

            return blStatus;
        }

        //! To Calculate the File Info
        /*! \param out p_objFile
         * \n\n \sa
         * \Returns True or False
         * \n
         *  \param p_objShrotFileEntry
         *  \n
         *  \param p_lngOffsetForRootDirectory
         *  \n
         *  \param p_lngOffset
         * \n
         *  \param p_strFileName
         *  \n
         *  \param p_intParentClusterNo
         *  \n
         *  \param p_lngParentId
         */

        private bool CalculateFileInfo(out TORTEZA.FileSystemItems.SysFile p_objFile, FAT32CommonStructures.FATShortEntry p_objShrotFileEntry,
                                       long p_lngOffsetForRootDirectory, long p_lngOffset, string p_strFileName, int p_intParentClusterNo, long p_lngParentId)
        {
            // Same as the six-argument form except for the parent key: p_lngParentId is used
            // whenever the parent cluster is positive, and the cluster-based formula only for zero
            // or negative values.
            uint uiCluster = 0;

            TORTEZA.FileSystemItems.FileID objID = null;

            TORTEZA.FileSystemItems.FolderID objFolderId = null;

            bool blStatus = false;

            long lngDataSizeFile = 0;

            long lngSizeOfFile = 0;

            ulong ulPrevCluster = 0;

            object objGeneric = null;

            string strWithOutSpaceAndExtension = null;

            long lngOffset1 = 0;

            long lngOffset2 = 0;

            p_objFile = null;

            try
            {
                p_objFile = new TORTEZA.FileSystemItems.SysFile();

                objID = new TORTEZA.FileSystemItems.FileID();

                if (p_objShrotFileEntry.HighBit[0] != 0 || p_objShrotFileEntry.HighBit[1] != 0)
                {
                    uiCluster = this.AddHigherByteToStartCluster(p_objShrotFileEntry.HighBit, p_objShrotFileEntry.Location);
                }

                else
                {
                    uiCluster = Convert.ToUInt32(p_objShrotFileEntry.Location);
                }

                // Invalid file-name characters become '_' and the name is trimmed, as in the
                // six-argument form.
                p_strFileName = this.RemoveInvalidChars(p_strFileName);

                objID.FileNodeNumber = p_lngOffset;

                if (null == p_objFile.ParentFolderIDs)
                    p_objFile.ParentFolderIDs = new List<TORTEZA.FileSystemItems.FolderID>();

                objFolderId = new TORTEZA.FileSystemItems.FolderID();

                // Callers in this class pass positive clusters, so the parent key normally comes
                // from p_lngParentId.
                if (0 >= p_intParentClusterNo)

                    objFolderId.FolderNodeNumber = ((p_intParentClusterNo - 2L) * this.BytesPerCluster + this.RootDirOffset) / BytesPerSector;

                else

                    objFolderId.FolderNodeNumber = p_lngParentId;

                // Tags the parent id with the partition, as in the six-argument form.
                objFolderId.PartitionID = this.m_objAppVar.m_objPartition.PartitionID;

                p_objFile.ParentFolderIDs.Add(objFolderId);

                if (p_objShrotFileEntry.FileName[0] == 0xE5)

                    p_objFile.Deleted = true;

                else
                    p_objFile.Deleted = false;

                p_objFile.Name = p_strFileName;

                p_objFile.LastAccess = GetDateTime(p_objShrotFileEntry.LastAccessDate, 0);

                p_objFile.Modified = GetDateTime(p_objShrotFileEntry.ModifyDate, p_objShrotFileEntry.ModifyTime);

                p_objFile.Created = GetDateTime(p_objShrotFileEntry.CreateDate, p_objShrotFileEntry.CreateTime);

                p_objFile.ActualSize = p_objShrotFileEntry.SizeOfFile;

                if (0 == p_objShrotFileEntry.SizeOfFile)

                    p_objFile.SizeOnDisk = p_objShrotFileEntry.SizeOfFile;

                else
                    p_objFile.SizeOnDisk = (((uint)p_objShrotFileEntry.SizeOfFile / (uint)BytesPerCluster) * BytesPerCluster) +
                                                BytesPerCluster;

                if (null == p_objFile.Offsets)

                    p_objFile.Offsets = new List<long>();

                if (null == p_objFile.Sizes)

                    p_objFile.Sizes = new List<long>();

                p_objFile.IsDataResident = false;

                lngOffset1 = Convert.ToInt64((uiCluster - 2) * this.BytesPerCluster + this.RootDirOffset) + this.PartitionOffset;

                if (null != this.eGetActualOffset)

                    lngOffset2 = this.eGetActualOffset(lngOffset1);

                if (lngOffset2 > 0)

                    p_objFile.Offsets.Add(lngOffset2);

                else

                    p_objFile.Offsets.Add(lngOffset1);

                // The run walk is the same as in the six-argument form.
                while (lngDataSizeFile < (long)p_objShrotFileEntry.SizeOfFile)
                {
                    ulPrevCluster = uiCluster;

                    ulong ulNextCluster = this.CalculateNextClusterNumberFromFAT(ref uiCluster);

                    if (ulNextCluster == 268435455 || ulNextCluster == 0 || uiCluster == ulNextCluster)
                    {
                        break;
                    }

                    if (Convert.ToBoolean(ulNextCluster) && (ulNextCluster - ulPrevCluster != 1))
                    {
                        lngOffset1 = Convert.ToInt64((((long)(ulNextCluster) - 2) * this.BytesPerCluster + this.RootDirOffset)) + this.PartitionOffset;

                        if (null != this.eGetActualOffset)

                            lngOffset2 = this.eGetActualOffset(lngOffset1);

                        if (lngOffset2 > 0)

                            p_objFile.Offsets.Add(lngOffset2);

                        else

                            p_objFile.Offsets.Add(lngOffset1);

                        p_objFile.Sizes.Add(lngSizeOfFile + BytesPerCluster);

                        lngSizeOfFile = 0;

                        lngDataSizeFile = lngDataSizeFile + BytesPerCluster;

                        uiCluster = (uint)ulNextCluster;
                    }

                    else
                    {
                        uiCluster = (uint)ulNextCluster;

                        lngSizeOfFile = lngSizeOfFile + BytesPerCluster;

                        lngDataSizeFile = lngDataSizeFile + BytesPerCluster;
                    }
                }

                // The last run is closed the same way as in the six-argument form.
                if (0 != p_objFile.Sizes.Count)

                    p_objFile.Sizes.Add(lngSizeOfFile + BytesPerCluster);

                else

                    p_objFile.Sizes.Add(p_objShrotFileEntry.SizeOfFile);

                p_objFile.FileID = objID;

                p_objFile.FileID.ParentFolderID = objFolderId;

                objGeneric = p_objFile;

                this.SetPath(ref objGeneric);

                if (null != p_objFile.FilePath)
                {
                    if (null == p_objFile.ParentFolderNames)

                        p_objFile.ParentFolderNames = new List<string>();

                    foreach (string strFilePath in p_objFile.FilePath)
                    {
                        if (!string.IsNullOrEmpty(strFilePath))
                        {
                            strWithOutSpaceAndExtension = strFilePath;

                            strWithOutSpaceAndExtension = strWithOutSpaceAndExtension.Substring(0, strWithOutSpaceAndExtension.LastIndexOf('\\'));

                            strWithOutSpaceAndExtension = strWithOutSpaceAndExtension.Substring(strWithOutSpaceAndExtension.LastIndexOf('\\') + 1);

                            p_objFile.ParentFolderNames.Add(strWithOutSpaceAndExtension);

                            strWithOutSpaceAndExtension = string.Empty;
                        }
                    }
                }

                blStatus = true;
            }
            catch (Exception objException)
            {
                blStatus = false;

                this.m_objHelper.LogError(objException);
            }

            return blStatus;
        }



        //! Method used to process Child Node
        /*! Reads the queued sub directories, one after the other, until none is left
         * \n\n
         *  \return True or False
         */

        private bool ProcessChildNodes()
        {
            // Dequeues folders one at a time and reads each through the overload that takes the
            // start cluster by ref, which may queue further folders, so the tree is walked breadth
            // first until the queue is empty. Returns false when the queue starts empty, otherwise
            // true; a null entry ends the walk early.
            bool blStatus = false;

            TORTEZA.FileSystemItems.SysFolder objFolder = null;

            long lngOffset = 0;

            long lcp_ParentID = 0;

            FAT32CommonStructures.FAT32FolderID objFolderID = null;

            bool blRead = true;

            uint uiClusterNo = 0;

            // New folders queued during a read are picked up by this same loop.
            while (0 != SubDirectories.Count) //Check for Length of Subdirectories
            {
                objFolder = SubDirectories.Dequeue(); //Get the Folder Object

                // A null folder ends the walk and leaves the rest of the queue for a later call.
                if (null == (object)objFolder)

                    return blStatus;

                // Queued folders always carry a FAT32FolderID, since CalculateFolderInfo creates
                // one.
                objFolderID = (FAT32CommonStructures.FAT32FolderID)objFolder.FolderID;

                lcp_ParentID = objFolder.ParentFolderID * BytesPerSector;

                // The folder's key is the sector where its first cluster begins.
                uiClusterNo = (uint)objFolderID.FolderNodeNumber;

                // Byte offset = sector × BytesPerSector; for example 2056 × 512 = 1,052,672, the
                // start of cluster 5. The sector number also goes in as the start cluster, and
                // offset / BytesPerSector as the parent id for entries found there.
                lngOffset = Convert.ToInt64(uiClusterNo * BytesPerSector);

                //Read here, not through ReadDirEntry, which would come back here one call deeper for each folder
                blRead = this.ReadNode(lngOffset, this.RootDirOffset, ref uiClusterNo, lngOffset / BytesPerSector);

                blStatus = true;
            }

            return blStatus;
        }


        //! Read MetaData
        /*! Reads MetaData from the Boot Sector and sets the paramters of FAT32 class
         *  \sa
         *  Some of the parameters for which it is provided as input are:
         *  \n BytesPerSector
         *  \n SectorsPerCluster
         *  \n ReservedSectors
         *  \n NoOfFATs
         *  \n SectorsPerFAT
         *  \n RootDirFirstCluster
         *  \n RootDirOffset
         */

        private void ReadMetaData()
        {
            // Parses the FAT32 boot sector fields at fixed offsets: 11 bytes per sector, 13
            // sectors per cluster, 14 reserved sectors, 16 FAT count, 36 sectors per FAT and 44
            // root start cluster. Nothing changes when the block is null or empty.
            MemoryStream objStream = null;

            BinaryReader objBinReader = null;

            try
            {
                // A missing block leaves all the geometry values as they were.
                if (null != this.BootSectorBlock && this.BootSectorBlock.Length > 0)
                {
                    objStream = new MemoryStream(this.BootSectorBlock);

                    objBinReader = new BinaryReader(objStream);

                    if (null != objBinReader && null != objStream)
                    {
                        // Bytes per sector is the first field read, at offset 11.
                        objStream.Position = 11;

                        // Two bytes, little-endian.
                        this.BytesPerSector = objBinReader.ReadInt16();

                        // One byte at offset 13.
                        this.SectorsPerCluster = objBinReader.ReadByte();

                        // Two bytes at offset 14.
                        this.NoOfReservedSectors = objBinReader.ReadInt16();

                        // One byte at offset 16.
                        this.NoOfFATs = objBinReader.ReadByte();

                        // From offset 17, skipping 19 bytes lands on offset 36.
                        objStream.Position += 19;

                        // Four bytes at offset 36.
                        this.SectorsPerFAT = objBinReader.ReadInt32();

                        // After that read the position is 40, and skipping 4 reaches 44.
                        objStream.Position += 4;

                        // Four bytes at offset 44.
                        this.RootDirFirstCluster = objBinReader.ReadInt32();

                        // For example 512 × 8 gives 4096-byte clusters.
                        this.BytesPerCluster = this.BytesPerSector * this.SectorsPerCluster;

                        // The data region starts after the reserved sectors and all FAT copies:
                        // (32 + 2 × 1000) × 512 = 1,040,384. The long cast keeps the product from
                        // overflowing int.
                        this.RootDirOffset = (this.NoOfReservedSectors + this.NoOfFATs * (long)this.SectorsPerFAT) * this.BytesPerSector;
                    }
                }
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            finally
            {
                if (null != objBinReader)
                {
                    objBinReader.Close();

                    objBinReader = null;
                }

                if (null != objStream)
                {
                    objStream.Close();

                    objStream = null;
                }
            }
        }


        //! To Add in Object Collection
        /*! \param p_objReadObject
         * \n\n \sa
         * \Returns Void
         * \n
         */

        private void AddObjectInCollection(object p_objReadObject)
        {
            // Files an object into the shared maps. A folder goes into FolderIDToFolderObjMap and
            // its parent's child list and gets an empty child list of its own; anything else goes
            // to AddFileInCollection. Errors, including a null argument, are logged.
            TORTEZA.FileSystemItems.SysFolder objSysFolder = null;

            List<object> lstObjects = null;

            try
            {
                // A fresh list is used when the parent has no children yet.
                lstObjects = new List<object>();

                if (null == this.FolderToSubObjectsMap)

                    this.FolderToSubObjectsMap = new Dictionary<long, List<object>>();

                // The exact type decides: a SysFolder is stored here, and every other type goes to
                // AddFileInCollection.
                if (p_objReadObject.GetType() == typeof(TORTEZA.FileSystemItems.SysFolder))
                {
                    objSysFolder = (TORTEZA.FileSystemItems.SysFolder)p_objReadObject;

                    // Folders named "." are dropped, so "." entries and volume labels never enter
                    // the maps.
                    if ((null != objSysFolder) && (!string.IsNullOrEmpty(objSysFolder.Name)) && (objSysFolder.Name.Equals(".")))
                        return;

                    if (null == this.FolderIDToFolderObjMap)

                        this.FolderIDToFolderObjMap = new Dictionary<int, TORTEZA.FileSystemItems.SysFolder>();

                    // The first folder with a key wins; a later one with the same key is not
                    // stored in this map but still joins its parent's child list.
                    if ((null != objSysFolder.FolderID) && !this.FolderIDToFolderObjMap.ContainsKey((int)objSysFolder.FolderID.FolderNodeNumber))

                        this.FolderIDToFolderObjMap[(int)objSysFolder.FolderID.FolderNodeNumber] = objSysFolder;

                    if (null == this.FolderToSubObjectsMap)

                        this.FolderToSubObjectsMap = new Dictionary<long, List<object>>();

                    // A parent without a list gets the new list holding this folder.
                    if (!this.FolderToSubObjectsMap.ContainsKey(objSysFolder.ParentFolderID))
                    {
                        lstObjects.Add(objSysFolder);

                        this.FolderToSubObjectsMap.Add(objSysFolder.ParentFolderID, lstObjects);
                    }

                    else
                    {
                        // Otherwise the folder is appended to the parent's existing list.
                        lstObjects = this.FolderToSubObjectsMap[objSysFolder.ParentFolderID];

                        lstObjects.Add(objSysFolder);

                        this.FolderToSubObjectsMap[objSysFolder.ParentFolderID] = lstObjects;
                    }
                    // A new list is needed for this folder's own children, separate from the
                    // parent's list.
                    lstObjects = null;

                    lstObjects = new List<object>();

                    // The empty child list makes GetFolderObjects return an empty array instead of
                    // null; a list that already exists is kept.
                    if (!this.FolderToSubObjectsMap.ContainsKey(objSysFolder.FolderID.FolderNodeNumber))

                        this.FolderToSubObjectsMap.Add(objSysFolder.FolderID.FolderNodeNumber, lstObjects);
                }

                else
                {
                    // The returned list is not used.
                    lstObjects = this.AddFileInCollection(p_objReadObject, lstObjects);
                }
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            finally
            {
                objSysFolder = null;

                lstObjects = null;
            }
        }


        //! Method that Sets the Path to Object
        /*! By specifying the Reference Object
         * \sa
         * \param By Reference Object
         *  \return Void
         */

        private void SetPath(ref object p_objGeneric)
        {
            // Sets FilePath entries for a file, one per parent id, or FolderPath for a folder, by
            // putting ancestor names from FolderIDToFolderObjMap in front and then the partition
            // name. Other types and null are left alone.
            TORTEZA.FileSystemItems.SysFile objFile = null;

            TORTEZA.FileSystemItems.SysFolder objDirectory = null;

            string strFilePath = null;

            try
            {
                if (null != p_objGeneric)
                {
                    // Exact type tests, so EDBFile objects are left unchanged.
                    if (p_objGeneric.GetType() == typeof(TORTEZA.FileSystemItems.SysFile))
                    {
                        objFile = (TORTEZA.FileSystemItems.SysFile)p_objGeneric;

                        // The path is built outward from the file's own name.
                        strFilePath = objFile.Name;

                        if (null == objFile.FilePath)
                            objFile.FilePath = new List<string>();

                        // A file without parent ids gets an empty FilePath list.
                        if (null != objFile.ParentFolderIDs && objFile.ParentFolderIDs.Count > 0)
                        {
                            for (int intCount = 0; intCount < objFile.ParentFolderIDs.Count; intCount++)
                            {
                                // Puts the names of the parent and its ancestors in front of the
                                // path.
                                this.GetParentName((int)objFile.ParentFolderIDs[intCount].FolderNodeNumber, ref strFilePath);

                                // Adds the partition name at the front.
                                strFilePath = this.GetCorrectPath(strFilePath);

                                objFile.FilePath.Add(strFilePath);
                            }
                        }
                    }

                    else if (p_objGeneric.GetType() == typeof(TORTEZA.FileSystemItems.SysFolder))
                    {

                        // A folder gets a single path, built from its ParentFolderID.
                        objDirectory = (TORTEZA.FileSystemItems.SysFolder)p_objGeneric;

                        strFilePath = objDirectory.Name;

                        // The folder's own key is not looked up, only its ancestors.
                        this.GetParentName((int)objDirectory.ParentFolderID, ref strFilePath);

                        strFilePath = this.GetCorrectPath(strFilePath);

                        // With the example folders: "P\Root-Folder\Mail".
                        objDirectory.FolderPath = strFilePath;
                    }
                }
            }
            catch(Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }
        }


        //! Serialize
        /*! This method is used to serialize an entire structure or a subset of the given volume or partition.
         * \n\n
         * It does the following things as well
         * \n\n
         * -# Checks for the File availability
         * -# If available then it opens
         * -# Writes as a binary file
         * -# Returns the status
         * \n\n \sa
         * DeSerialize(p_filePath)
         * \n\n
         */

        public bool Serialize(string p_filePath)
        {
            // Writes only m_objAppVar with BinaryFormatter: the geometry, scan filter, partition
            // and all maps and queues. Events, reader details and the file-name list are not
            // written. Returns false for an empty path or a logged error.
            System.IO.Stream objSerializedFrmaeWork = null;

            try
            {
                // The formatter is created before the path is checked.
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                // An empty path returns before any file is opened.
                if (string.IsNullOrEmpty(p_filePath))
                    return false;

                // FileMode.Create truncates an existing file.
                objSerializedFrmaeWork = File.Open(p_filePath, FileMode.Create);

                // The object graph is written in one call.
                serializer.Serialize(objSerializedFrmaeWork, this.m_objAppVar);
            }

            catch (Exception objException)
            {
                // Errors are logged and reported as false; the finally block still closes a partly
                // written stream.
                this.m_objHelper.LogError(objException);

                return false;
            }
            finally
            {
                if (objSerializedFrmaeWork != null)
                    objSerializedFrmaeWork.Close();
            }

            return true;
        }


        //! DeSerialize
        /*! This method is used to deserialize an already serialized structure of the given volume or partition.
         * \n\n
         * It does the following things as well
         * \n\n
         * -# Checks for the File availability
         * -# If available then it opens
         * -# Reads as a binary file
         * -# Passes the structure to be deserialized
         * -# Returns the status
         * \n\n \sa
         * Serialize(p_filePath)
         * \n\n
         */

        public bool DeSerialize(string p_filePath)
        {
            // Replaces m_objAppVar with the stored object, so every property immediately reflects
            // the loaded state. On any failure the current state is kept and false is returned.
            System.IO.Stream objSerializedFrAMEWORK = null;
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deserializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder is attached before anything is read. Which types it accepts is up to
                // ItemTypeBinder, which is given the assembly that holds FAT32AppVariables.
                deserializer.Binder = new TORTEZA.FileSystemItems.ItemTypeBinder(typeof(FAT32AppVariables).Assembly);

                if (string.IsNullOrEmpty(p_filePath))
                    return false;

                // A missing file returns false without logging.
                if (!File.Exists(p_filePath))
                    return false;

                objSerializedFrAMEWORK = File.Open(p_filePath, FileMode.Open);

                // The assignment happens only after Deserialize and the cast succeed, so a failure
                // leaves the old state in place.
                this.m_objAppVar = (FAT32AppVariables)deserializer.Deserialize(objSerializedFrAMEWORK);
            }

            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);

                // Errors during reading are logged and reported as false.
                return false;
            }

            finally
            {
                if (objSerializedFrAMEWORK != null)

                    objSerializedFrAMEWORK.Close();
            }

            return true;
        }


        //! Get Correct Path
        /*! \param p_strPath
         * \n\n \sa
         * \Returns The Path
         * \n
         */

        private string GetCorrectPath(string p_strPath)
        {

            // Puts the partition name in front: "Root-Folder\Mail\a.pst" becomes
            // "P\Root-Folder\Mail\a.pst" for partition "P". A leading segment starting with "." is
            // removed first, and null stays null.
            if (null != (object)p_strPath)
            {
                // The exact text ".\." becomes the partition name plus a backslash.
                if (p_strPath.Equals(@".\."))

                    p_strPath = this.PartitionName + @"\";

                else
                {
                    // ".\Mail" becomes "Mail". Without a backslash, IndexOf gives −1 and nothing
                    // is removed.
                    if (p_strPath.StartsWith("."))

                        p_strPath = p_strPath.Remove(0, p_strPath.IndexOf(@"\") + 1);

                    // Every other path gets the partition name and a backslash in front.
                    p_strPath = this.PartitionName + @"\" + p_strPath;
                }
            }

            return p_strPath;
        }


        //! Get Parent Name
        /*! \param p_intParentID
         * \n\n \sa
         * \Returns True or False
         * \n
         *  \param p_strName
         */

        private bool GetParentName(int p_intParentID, ref string p_strName)
        {
            // Walks up FolderIDToFolderObjMap from p_intParentID, putting each folder's name and a
            // backslash in front of p_strName, until an id is not a key or a folder is its own
            // parent. "a.pst" under 2056 ("Mail", parent 2032) under 2032 ("Root-Folder", parent
            // 0) gives "Root-Folder\Mail\a.pst". The result is the ref string; the return value
            // stays false.
            bool blStatus = false;

            TORTEZA.FileSystemItems.SysFolder objDir = null;

            try
            {
                // The walk stops at the first id that is not a folder key, such as the partition
                // id above the root.
                while (null != this.FolderIDToFolderObjMap && this.FolderIDToFolderObjMap.ContainsKey(p_intParentID))
                {
                    objDir = this.FolderIDToFolderObjMap[p_intParentID];

                    // Each step adds the folder's name in front of the path.
                    if (null != objDir)

                        p_strName = objDir.Name + @"\" + p_strName;

                    // A folder whose parent is itself ends the walk. A null map value throws here,
                    // and the exception is logged.
                    if ((int)objDir.ParentFolderID != p_intParentID)

                        p_intParentID = (int)objDir.ParentFolderID;

                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            return blStatus;
        }


        //! Decode Data Run Byte
        /*! \param p_bytDataRunInfo
         * \n\n \sa
         * \Returns True or False
         * \n
         *  \param p_allocClusterBytes
         *  \n
         *  \param p_dataClustersBytes
         */

        private bool DecodeDataRunByte(byte p_bytDataRunInfo, out int p_allocClusterBytes, out int p_dataClustersBytes)
        {
            // Splits a byte into its low nibble (p_allocClusterBytes) and high nibble
            // (p_dataClustersBytes): 0x31 gives 1 and 3. Returns true when the low nibble is
            // non-zero.
            bool blStatus = false;

            p_allocClusterBytes = 0;

            p_dataClustersBytes = 0;

            try
            {
                // Low nibble, values 0 to 15.
                p_allocClusterBytes = p_bytDataRunInfo & 0x0F;

                // High nibble, still in place.
                p_dataClustersBytes = p_bytDataRunInfo & 0xF0;

                // Shifted down to 0 to 15.
                p_dataClustersBytes = p_dataClustersBytes >> 4;

                // A zero low nibble gives false.
                if (p_allocClusterBytes > 0)
                    blStatus = true;
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            return blStatus;
        }


        //! Convert to Unsigned Long
        /*! \param binRead
         * \n\n \sa
         * \Returns ulong
         * \n
         *  \param p_ibytesToRead
         */

        private ulong ConvertToUlong(BinaryReader binRead, int p_ibytesToRead)
        {
            // Reads p_ibytesToRead bytes as a little-endian unsigned value, zero-extended to 8
            // bytes, and multiplies it by 0x1000, that is 4096: bytes 10 00 give 16 × 4096 =
            // 65,536. More than 8 bytes make the copy throw; the error is logged and 0 returned.
            ulong vcn = 0;

            try
            {
                byte[] arrdestination = new byte[8];

                // Fewer bytes come back at the end of the stream, and the missing high bytes stay
                // 0.
                byte[] arrsource = binRead.ReadBytes(p_ibytesToRead);

                // Bytes are placed at their own positions in the 8-byte array.
                copyBytesReverse(arrdestination, arrsource);

                // Read as little-endian.
                vcn = (ulong)BitConverter.ToUInt64(arrdestination, 0);

                // Scales the value by 4096.
                vcn = vcn * 0x1000;
            }
            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            return vcn;
        }


        //! Copy Bytes Reverse
        /*! \param dest
         *  \param source
         *  \n\n
         */

        private void copyBytesReverse(byte[] dest, byte[] source)
        {
            // The loop runs from the end, but each byte lands at its own index, so the byte order
            // is kept; dest must be at least as long as source.
            for (int i = source.Length - 1; i >= 0; i--)
                dest[i] = source[i];
        }


        //! Method used to Read Directory Entry
        /*! \param p_lngOffset
         * \n\n \sa
         * \Returns True or False
         * \n
         */

        private bool ReadDirEntry(long p_lngOffset)
        {
            // Reads the directory at p_lngOffset with start cluster 2 and its own sector as parent
            // id, without draining the subdirectory queue.
            bool blStatus = false;

            uint uiClusterNo = 0;

            long lngParentId = 0;

            // Cluster 2 is the first data cluster in FAT32.
            uiClusterNo = 2;

            // The directory's sector number serves as the parent id for what it contains.
            lngParentId = p_lngOffset / BytesPerSector;

            // Folders found here stay queued until ProcessChildNodes runs.
            blStatus = this.ReadNode(p_lngOffset, this.RootDirOffset, ref uiClusterNo, lngParentId);

            return blStatus;
        }


        //! Read Directory Entry
        /*! \param p_uintStartClusterNO
         * \n\n \sa
         * \Return True or False
         * \n
         *  \param p_lngOffset
         */

        private bool ReadDirEntry(uint p_uintStartClusterNO, long p_lngOffset)
        {
            // Used by NormalScan: reads the first directory, then processes the queued subfolders,
            // and returns only the status of the first read.
            bool blStatus = false;

            uint uiClusterNo = 0;

            long lngParentId = 0;

            // The start cluster is used when the directory has no "." entry.
            uiClusterNo = p_uintStartClusterNO;

            // For the root this is the root folder's key.
            lngParentId = p_lngOffset / BytesPerSector;

            // Reads the directory's first cluster and any continuation clusters.
            blStatus = this.ReadNode(p_lngOffset, this.RootDirOffset, ref uiClusterNo, lngParentId);

            // Queued folders are read here; their results do not affect the return value.
            this.ProcessChildNodes();

            return blStatus;
        }


        //! Read Directory Entry
        /*! \param p_lngOffset
         * \n\n \sa
         * \Return True or False
         * \n
         *  \param p_uintClusterNo
         *  \n
         *  \param p_lngParentID
         */

        private bool ReadDirEntry(long p_lngOffset, uint p_uintClusterNo, long p_lngParentID)
        {
            // Passes through to the ReadNode overload that takes the parent cluster by value,
            // which drains the queue itself.
            bool blStatus = false;

            // The data-region offset is always passed as the root offset.
            blStatus = this.ReadNode(p_lngOffset, this.RootDirOffset, p_uintClusterNo, p_lngParentID);

            return blStatus;
        }


        //! Read Directory Entry
        /*! \param p_lngOffset
         * \n\n \sa
         * \Return True or False
         * \n
         *  \param p_uintParentClusterNo
         *  \n
         *  \param p_uintCurClusterNo
         * \n
         *  \param p_lngParentID
         */

        private bool ReadDirEntry(long p_lngOffset, uint p_uintParentClusterNo, uint p_uintCurClusterNo, long p_lngParentID)
        {
            // Passes through to the ReadNode overload that also takes the current cluster and
            // moves the folders it finds under the partition id.
            bool blStatus = false;

            // That overload also drains the queue before returning.
            blStatus = this.ReadNode(p_lngOffset, this.RootDirOffset, p_uintParentClusterNo, p_uintCurClusterNo, p_lngParentID);

            return blStatus;
        }


        //! Method that removes Invalid Path Charactors
        /*! \param p_inputStr
         * \n\n \sa
         * \Returns p_inputStr 
         * \n
         * 
         */

        internal string RemoveInvalidPathChars(string p_inputStr)
        {
            // Replaces each character that is invalid in paths with '_' and does not trim. Errors,
            // such as a null input, are swallowed and the input is returned as it was.
            try
            {
                // The set of characters comes from the running platform.
                char[] InvalidPathChars = Path.GetInvalidPathChars();
                foreach (char c in InvalidPathChars)
                {
                    // Each invalid character is replaced everywhere it occurs.
                    p_inputStr = p_inputStr.Replace(c, '_');
                }
            }
            catch (Exception)
            {
            }
            return p_inputStr;
        }


        //! Method that removes Invalid Chars
        /*! \param p_inputStr
         * \n\n \sa
         * \Returns p_inputStr 
         * \n
         * 
         */

        internal string RemoveInvalidChars(string p_inputStr)
        {
            // Replaces characters that are invalid in file names with '_' and trims, so "a/b "
            // becomes "a_b". A null input is logged and returned as null.
            try
            {
                // The set includes the directory separators, so a name can never add a path level.
                char[] InvalidPathChars = Path.GetInvalidFileNameChars();

                foreach (char c in InvalidPathChars)
                {
                    // Replacement happens before trimming, so spaces are never replaced.
                    p_inputStr = p_inputStr.Replace(c, '_');
                }

                // Trimming removes the spaces left by blank short-name extensions.
                p_inputStr = p_inputStr.Trim();
            }

            catch (Exception objException)
            {
                this.m_objHelper.LogError(objException);
            }

            return p_inputStr;
        }
    }

}

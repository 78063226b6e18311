using System;
using System.Collections.Generic;
using TORTEZA.FileSystemItems;

namespace TORTEZA.FAT32Reader
{
	/// <summary>
	/// <para>
	/// This class contains all the application and information specific variables used by 
	/// the FAT32 file system reader.
	/// </para>
	/// </summary>
	[Serializable]
    internal class FAT32AppVariables
    {
		/// <summary>
		/// Contains the sector 0 of the FAT32 file system
		/// </summary>
		internal byte[] m_btBootSectorBlock = null;
		/// <summary>
		/// Contains the FAT table offsets each sub folder and files
		/// </summary>
		internal Dictionary<long, List<object>> m_dictFolderToSubObjectsMap = null;
        /// <summary>
        /// Contains the Bytes per Sector value
        /// </summary>
        internal short m_shrtBytesPerSector = 0;
        /// <summary>
        /// Contains the Sectors per Cluster value
        /// </summary>
        internal byte m_btSectorsPerCluster = 0;
        /// <summary>
        /// Contains the Bytes Per Cluster value
        /// </summary>
        internal int m_intBytesPerCluster = 0;
		/// <summary>
		/// Contains the number of reserved sectors value
		/// </summary>
		internal int m_intNoOfReservedSectors = 0;
		/// <summary>
		/// Contains the number of FATs value
		/// </summary>
		internal byte m_btNoOfFATs = 0;
		/// <summary>
		/// Contains the number of sectors per FAT
		/// </summary>
		internal int m_intSectorsPerFAT = 0;
		/// <summary>
		/// Contains the root directory's starting cluster number
		/// </summary>
		internal int m_intRootDirFirstCluster = 0;
		/// <summary>
		/// Contains the number of MFT entries
		/// </summary>
		internal int m_intNoOfMFTEntries = 0;
		/// <summary>
		/// Contains the MFT's starting offset
		/// </summary>
		internal int m_intMFTStartOffset = 0;
		/// <summary>
		/// Contains the root dir offset
		/// </summary>
		internal long m_lngRootDirOffset = 0;
		/// <summary>
		/// Total MFT entries
		/// </summary>
		internal int m_intTotalMFTEntries = 0;
		/// <summary>
		/// File ID to File Object map
		/// </summary>
		internal Dictionary<string, object> m_dictFileIDToFileObjMap = null;
		/// <summary>
		/// Folder ID to Folder Object map
		/// </summary>
		internal Dictionary<int, SysFolder> m_dictFolderIDToFolderObjMap = null;
		/// <summary>
		/// Indicates if data exceeds into next cluster
		/// </summary>
		internal bool m_blDataExceedInNextCluster = false;

		/// <summary>
		/// Contains the Sub Directories that are required to be scanned
		/// </summary>
		internal Queue<SysFolder> m_objSubDirectories = null;

		/// <summary>
		/// The Scan Filter object
		/// </summary>
		internal SCAN_FILTER m_stScanFilter;

		/// <summary>
		/// The ID of the current reader
		/// </summary>
		internal string m_strReaderID;

		/// <summary>
		/// Start Offset of the partition
		/// </summary>
		internal long m_intPartitionOffset = 0;

		/// <summary>
		/// The Drive Letter in format X:\ assigned to the partition when windows discovers the partition.
		/// </summary>
		internal string m_strPartitionName;

		/// <summary>
		/// Flag to check if the scanning of the partition should be aborted.
		/// </summary>
		internal bool m_blStopScan = false;

		/// <summary>
		/// The PartitionInfo object
		/// </summary>
		internal PartitionInfo m_objPartition = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public FAT32AppVariables()
		{
		}
    }
}

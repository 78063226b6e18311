/*
 * Holds the state shared while reading one NTFS partition, as plain fields with no logic: the boot
 * sector bytes, sector and cluster sizes, MFT position and entry counts, maps from IDs to file and
 * folder objects, a scan filter and a stop flag.
 */
using System;
using System.Collections.Generic;
using TORTEZA.FileSystemItems;

namespace TORTEZA.NTFSReader
{
    [Serializable]
    internal class NTFSAppVar
    {
        //For Reading Boot Record
        internal byte[] m_btBootSectorBlock;

        /// <summary>
        /// Keyed by a long ID, each value holding that folder's children as untyped objects.
        /// </summary>
        internal Dictionary<long, List<Object>> m_dictFolderToSubObjectsMap;

        internal Int16 m_shrtBytesPerSector;
        internal long m_lngSectorsPerCluster;
        internal Int32 m_intBytesPerCluster;
        internal Int32 m_intNoOfMFTEntries;
        internal uint m_intMFTStartOffset;
        
        internal Int32 m_intTotalMFTEntries;
        internal Dictionary<string, Object> m_dictFileIDToFileObjMap;
        internal Dictionary<int, SysFolder> m_dictFolderIDToFolderObjMap;
        internal SCAN_FILTER m_stScanFilter = null;
        internal string m_strReaderID;

        internal long m_intPartitionOffset = 0;

        internal string m_strPartitionName;
        internal bool m_blStopScan = false;
        internal SysFile m_objMFTFile = null;
        internal PartitionInfo m_objPartition = null;
        internal List<ReaderDetails> m_lstReaderDetails = null;


    }
}

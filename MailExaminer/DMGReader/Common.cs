/*
 * Plain shared data for a disk-image reader: a resolved path to an XML file of supported
 * extensions, list holders for tracking folders and their ids, and types that mirror a partition
 * map entry, an HFS Plus volume header and its fork data. The only behaviour is static field
 * initialization and a constructor; the structures carry values set elsewhere.
 */
using System;
using TORTEZA.FileSystemReaderManager;
using TORTEZA.FileSystemItems;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace DMGReader
{
    internal class Common
    {
        /// <summary>
        /// Static initializers run in declaration order, so this name is set before the path field
        /// below combines it with the assembly directory, giving for example
        /// assemblyDir/XML/SupportedExtention.xml. Moving this field after that one would pass null
        /// to Path.Combine and throw during type initialization.
        /// </summary>
        internal static string XML_File_NAME = "SupportedExtention.xml";
        internal static string TAG_NAME = "Extension";

        // Search Extension from the folder provided 
        internal static string XML_File_PATH = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "XML", XML_File_NAME);
    }

    internal class ReaderCollection
    {
        internal List<long> m_lstRaisedIds;
        internal List<SysFolder> m_lstWaiting;
        internal List<long> m_lstWaitingIds;

        /// <summary>
        /// All three lists start empty rather than null, so callers can add and search without null
        /// checks.
        /// </summary>
        internal ReaderCollection()
        {
            m_lstRaisedIds = new List<long>();
            m_lstWaiting = new List<SysFolder>();
            m_lstWaitingIds = new List<long>();
        }


    }
    
    internal class DMGCommonStructure
    {

        /// <summary>
        /// A run of contiguous blocks: start 100 with count 8 covers blocks 100 through 107.
        /// </summary>
        internal struct BlkInfo
        {
            internal uint m_intStartBlk;
            internal uint m_intBlkCnt;
        }
        internal class PartitionMapInfo
        {
            internal UInt16 m_intSig;
            internal UInt16 m_intReserved1;
            internal uint m_intNoOfPart;
            internal uint m_intStartSect;
            internal uint m_intSizeOfPart;
            internal string m_dtName;
            internal string m_dtType;
        }
        ///HFS Plus Volume Header
        internal struct HFSStruct
        {
            internal UInt16 m_intHFSSig;
            internal UInt16 m_intHFSVersion;

            //volume Attribute
            internal UInt32 m_intAttributes;
            //Last mounted implementer
            internal UInt32 m_intLastMountedVer;

            //blk no for Journal
            internal UInt32 m_intJournalInfoBlk;

            internal DateTime m_dtCreated;
            internal DateTime m_dtModified;
            internal DateTime m_dtBackup;
            internal DateTime m_dtChecked;

            internal uint m_intFileCnt;
            internal uint m_intFoldrCnt;

            //Size of each block
            internal uint m_intBlkSize;

            internal uint m_intTotalBlk;
            internal uint m_intFreeBlks;

            internal uint m_intNextAlloc;
            internal uint m_intSrcClmpSize;
            internal uint m_intDataClmpSize;

            internal uint m_intNextCatID;

            internal uint m_intWriteCnt;
	        internal UInt64 m_intEncdngBtMp;
	
	        internal uint[] m_intFinderInfo;

            internal HFSPlusForkData[] m_BlkDataInfo;

        }
        ///HFS Plus Fork Struct
        internal struct HFSPlusForkData
        {
	        internal UInt64 m_lngLogicalSize;
	
	        internal uint m_intClmpSize;
            internal uint m_intTotalBlk;
	        /// <summary>
	        /// Each entry is one block run of the fork, read as start plus count.
	        /// </summary>
	        internal BlkInfo[] m_DataBlks;
        }

    }

}

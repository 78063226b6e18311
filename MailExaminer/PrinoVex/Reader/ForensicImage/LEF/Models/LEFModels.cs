using System;
using TORTEZA.FileSystemItems;

namespace PrinoVex.Reader.ForensicImage.LEF.Models
{
    /// <summary>a file of a logical evidence set</summary>
    [Serializable]
    internal class LefFile : SysFile
    {
        /// <summary>
        /// -1 means no duplicate; the readers look this value up among the first offsets of files
        /// already handled.
        /// </summary>
        private long m_lngDuplicateOffset = -1;
        private bool m_blIsDataSpare;

        /// <summary>where in the logical data stream an earlier file holds the same data ("du"); -1 when none</summary>
        public long DuplicateOffset
        {
            get { return m_lngDuplicateOffset; }
            set { m_lngDuplicateOffset = value; }
        }
        public bool IsDataSpare
        {
            get { return m_blIsDataSpare; }
            set { m_blIsDataSpare = value; }
        }
    }

    /// <summary>
    /// The values read from a segment's first 32 bytes; the subclass tells which format they came
    /// from.
    /// </summary>
    internal class FILE_HEADER
    {
        internal COMPRESSION_METHOD COMPRESS_ALGO;
        internal int SegmentNumber;
    }

    /// <summary>EWF1 (L01): every compressed chunk is zlib</summary>
    internal class FILE_HEADER_TYPE1 : FILE_HEADER
    {
    }

    /// <summary>EWF2 (Lx01): the compression method is in the header</summary>
    internal class FILE_HEADER_TYPE2 : FILE_HEADER
    {
    }

    internal class SectionDescriptor
    {
        internal SECTION_TYPE SectionType;
        internal SECTION_NAMES SectionName;
        internal DataFlags Flag;
        internal long PreviousSectionOffset;
        internal long NextSectionOffset;
        internal long DataSize;
        internal int SectionDescriptorSize;
        internal int PaddingSize;
        internal byte[] MD5hashOfData;
        internal byte[] Padding;
        internal byte[] Checksum;
        /// <summary>where the descriptor stands in its segment file</summary>
        internal long Offset;
    }

    /// <summary>an EWF2 chunk: where it is stored, its stored size and flags</summary>
    internal class SectorTableEntry
    {
        /// <summary>
        /// Powers of two, so each is one bit of ChunkFlag and they combine: 3 is compressed and
        /// checksummed.
        /// </summary>
        internal const int FLAG_COMPRESSED = 1;
        internal const int FLAG_CHECKSUMED = 2;
        internal const int FLAG_PATTERNFILL = 4;

        internal long Offset;
        internal int DataSize;
        internal int ChunkFlag;
    }

    /// <summary>an EWF1 chunk: where it starts and whether it is compressed</summary>
    internal class TableEntry
    {
        internal long Offset;
        internal bool IsCompressed;
        internal bool TableBaseOffsetFound;
    }

    internal class LTreeTableEntry
    {
        internal byte[] MD5hashOfData;
        internal long DataSize;
        internal byte[] Checksum;
        internal long Offset;
    }

    /// <summary>
    /// A chunk holds NumberOfSectorPerChunk * BytesPerSectorSize bytes, e.g. 64 * 512 = 32768.
    /// </summary>
    internal class VolumeTableEntry
    {
        internal long VolumeSectionOffset;
        internal int TotalNumberOfChunkInAllSegment;
        internal int NumberOfSectorPerChunk;
        internal int BytesPerSectorSize;
        internal int SectorCount;
    }
}

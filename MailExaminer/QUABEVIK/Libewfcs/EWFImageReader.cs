using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using QUABEVIK.Libewfcs.StreamService;

namespace QUABEVIK.Libewfcs
{
    /// <summary>
    /// Reads the media of an EWF (E01) segment-file set: walks the sections of every segment (header, volume/disk/data,
    /// sectors, table/table2, next, done), builds the chunk list from the tables and inflates chunks on demand.
    /// </summary>
    public class EWFImageReader
    {
        #region Members
        private static readonly byte[] s_btSignature = { 0x45, 0x56, 0x46, 0x09, 0x0D, 0x0A, 0xFF, 0x00 };
        private const int SectionDescriptorSize = 76;
        private const int CachedChunks = 64;

        private EWFSegmentFileStreamProvider m_objProvider;
        private readonly string m_strFirstSegmentPath;
        private readonly List<TableEntry> m_lstChunks = new List<TableEntry>();
        private readonly Dictionary<int, byte[]> m_dictCache = new Dictionary<int, byte[]>();
        private int m_intBytesPerSector;
        private int m_intChunkSize;
        private long m_lngMediaSize;
        #endregion

        /// <summary>one chunk: where its stored bytes are and whether they are zlib-compressed</summary>
        internal class TableEntry
        {
            internal int SegmentNumber;
            internal long Offset;
            internal bool IsCompressed;
            internal int StoredSize;
        }

        #region Properties
        public long MediaSize { get { return m_lngMediaSize; } }
        public int ChunkSize { get { return m_intChunkSize; } }
        public int BytesPerSector { get { return m_intBytesPerSector; } }
        public long ChunkCount { get { return m_lstChunks.Count; } }
        #endregion

        public EWFImageReader(EWFSegmentFileStreamProvider p_objProvider, string p_strFirstSegmentPath)
        {
            m_objProvider = p_objProvider;
            m_strFirstSegmentPath = p_strFirstSegmentPath;
            if (m_objProvider.GetSegment(m_strFirstSegmentPath, 1) == null)
                throw new FileNotFoundException("No EWF segment file", p_strFirstSegmentPath);

            bool blnDone = false;
            // Segments are numbered from 1, and the walk ends at "done" or at the first missing
            // segment.
            for (int intSegment = 1; !blnDone; intSegment++)
            {
                Stream objSegment = m_objProvider.GetSegment(m_strFirstSegmentPath, intSegment);
                if (objSegment == null)
                    break;
                blnDone = ReadSegment(objSegment, intSegment);
            }
            // A chunk size of 0 means no geometry was read, and Read divides by it.
            if (m_intChunkSize <= 0)
                throw new InvalidDataException("No volume section in " + p_strFirstSegmentPath);
        }

        /// <summary>walks one segment's sections; true when its last section is "done"</summary>
        private bool ReadSegment(Stream p_objSegment, int p_intSegment)
        {
            BinaryReader objReader = new BinaryReader(p_objSegment);
            p_objSegment.Position = 0;
            byte[] btSignature = objReader.ReadBytes(8);
            // A signature shorter than 8 bytes also throws.
            for (int i = 0; i < s_btSignature.Length; i++)
                if (btSignature.Length < 8 || btSignature[i] != s_btSignature[i])
                    throw new InvalidDataException("Not an EWF (E01) segment file: segment " + p_intSegment);

            long lngOffset = 13;
            long lngSectorsEnd = 0;
            // Only a descriptor that fits wholly inside the segment is read.
            while (lngOffset + SectionDescriptorSize <= p_objSegment.Length)
            {
                p_objSegment.Position = lngOffset;
                SectionTypeValue enmType = GetSectionType(objReader.ReadBytes(16));
                long lngNext = objReader.ReadInt64();
                long lngSize = objReader.ReadInt64();
                long lngData = lngOffset + SectionDescriptorSize;
                switch (enmType)
                {
                    case SectionTypeValue.Volume:
                    case SectionTypeValue.Disk:
                    case SectionTypeValue.Data:
                        // Only the first volume, disk or data section sets the geometry. For
                        // example, 64 sectors per chunk at 512 bytes give a chunk size of 32768.
                        if (m_intChunkSize == 0)
                        {
                            p_objSegment.Position = lngData + 8;
                            long lngSectorsPerChunk = objReader.ReadUInt32();
                            m_intBytesPerSector = (int)objReader.ReadUInt32();
                            m_lngMediaSize = (long)objReader.ReadUInt64() * m_intBytesPerSector;
                            m_intChunkSize = (int)(lngSectorsPerChunk * m_intBytesPerSector);
                        }
                        break;
                    case SectionTypeValue.Sectors:
                        lngSectorsEnd = lngOffset + lngSize;
                        break;
                    case SectionTypeValue.Table:
                        // Chunk data ends where the last sectors section ends, or else at this
                        // table section's end. "table2" has no case here, so its entries are never
                        // added a second time.
                        ReadTable(objReader, lngData, lngSectorsEnd > 0 ? lngSectorsEnd : lngOffset + lngSize, p_intSegment);
                        break;
                    case SectionTypeValue.Next:
                        // The chunk data continues in the next segment.
                        return false;
                    case SectionTypeValue.Done:
                        // The image ends here, so the constructor stops asking for further
                        // segments.
                        return true;
                }
                // An offset that does not move forward would repeat sections forever, so the walk
                // stops there.
                if (lngNext <= lngOffset)
                    break;
                lngOffset = lngNext;
            }
            return false;
        }

        /// <summary>adds a table's chunks; the last one ends where the chunk data ends</summary>
        private void ReadTable(BinaryReader p_objReader, long p_lngData, long p_lngChunksEnd, int p_intSegment)
        {
            p_objReader.BaseStream.Position = p_lngData;
            uint uiEntries = p_objReader.ReadUInt32();
            // The entry count is at offset 0, the base at 8 and the entries from 24.
            p_objReader.BaseStream.Position = p_lngData + 8;
            long lngBase = p_objReader.ReadInt64();
            p_objReader.BaseStream.Position = p_lngData + 24;
            int intFirst = m_lstChunks.Count;
            for (uint i = 0; i < uiEntries; i++)
            {
                uint uiEntry = p_objReader.ReadUInt32();
                m_lstChunks.Add(new TableEntry
                {
                    SegmentNumber = p_intSegment,
                    Offset = lngBase + (uiEntry & 0x7FFFFFFF),
                    IsCompressed = (uiEntry & 0x80000000) != 0
                });
            }
            for (int i = intFirst; i < m_lstChunks.Count; i++)
            {
                // A chunk's stored size runs up to the next entry's offset; only this table's
                // entries follow intFirst, so the last one ends at p_lngChunksEnd. Offsets 100 and
                // 300 with an end of 450 give sizes 200 and 150.
                long lngEnd = i + 1 < m_lstChunks.Count ? m_lstChunks[i + 1].Offset : p_lngChunksEnd;
                m_lstChunks[i].StoredSize = (int)(lngEnd - m_lstChunks[i].Offset);
            }
        }

        private static SectionTypeValue GetSectionType(byte[] p_btType)
        {
            // Section names are NUL-padded and compared case-insensitively.
            string strType = Encoding.ASCII.GetString(p_btType).TrimEnd('\0').ToLowerInvariant();
            switch (strType)
            {
                case "header": return SectionTypeValue.Header;
                case "header2": return SectionTypeValue.Header2;
                case "volume": return SectionTypeValue.Volume;
                case "disk": return SectionTypeValue.Disk;
                case "data": return SectionTypeValue.Data;
                case "sectors": return SectionTypeValue.Sectors;
                case "table": return SectionTypeValue.Table;
                case "table2": return SectionTypeValue.Table2;
                case "next": return SectionTypeValue.Next;
                case "done": return SectionTypeValue.Done;
                case "ltree": return SectionTypeValue.LTree;
                case "digest": return SectionTypeValue.Digest;
                case "hash": return SectionTypeValue.Hash;
                default: return SectionTypeValue.NotValid;
            }
        }

        /// <summary>
        /// copies up to p_intCount media bytes from p_lngPosition into p_btBuffer, across chunks and segments; 0 at the end of the media
        /// </summary>
        public int Read(long p_lngPosition, byte[] p_btBuffer, int p_intOffset, int p_intCount)
        {
            int intRead = 0;
            while (intRead < p_intCount && p_lngPosition + intRead < m_lngMediaSize)
            {
                long lngPosition = p_lngPosition + intRead;
                // Position 100000 with a chunk size of 32768 falls in chunk 3, at offset 1696.
                int intChunk = (int)(lngPosition / m_intChunkSize);
                if (intChunk >= m_lstChunks.Count)
                    break;
                byte[] btChunk = GetChunk(intChunk);
                int intInChunk = (int)(lngPosition % m_intChunkSize);
                // The count is limited by the bytes still wanted, the bytes left in the chunk and
                // the bytes left in the media.
                int intCount = (int)Math.Min(Math.Min(p_intCount - intRead, btChunk.Length - intInChunk), m_lngMediaSize - lngPosition);
                if (intCount <= 0)
                    break;
                Array.Copy(btChunk, intInChunk, p_btBuffer, p_intOffset + intRead, intCount);
                intRead += intCount;
            }
            return intRead;
        }

        /// <summary>a chunk's media bytes: inflated when compressed, without the checksum when stored</summary>
        private byte[] GetChunk(int p_intChunk)
        {
            byte[] btChunk;
            if (m_dictCache.TryGetValue(p_intChunk, out btChunk))
                return btChunk;

            TableEntry objEntry = m_lstChunks[p_intChunk];
            Stream objSegment = m_objProvider.GetSegment(m_strFirstSegmentPath, objEntry.SegmentNumber);
            byte[] btStored = new byte[objEntry.StoredSize];
            objSegment.Position = objEntry.Offset;
            int intStored = 0, intCount;
            // Stream.Read may return fewer bytes than asked, so it is called until the buffer is
            // full or the stream ends.
            while (intStored < btStored.Length && (intCount = objSegment.Read(btStored, intStored, btStored.Length - intStored)) > 0)
                intStored += intCount;

            if (objEntry.IsCompressed)
            {
                // a zlib stream: 2 header bytes, then raw deflate data
                btChunk = new byte[m_intChunkSize];
                int intInflated = 0;
                using (DeflateStream objInflater = new DeflateStream(new MemoryStream(btStored, 2, intStored - 2), CompressionMode.Decompress))
                    while (intInflated < btChunk.Length && (intCount = objInflater.Read(btChunk, intInflated, btChunk.Length - intInflated)) > 0)
                        intInflated += intCount;
                // Trims to the bytes actually inflated, so a short final chunk has its real length
                // and Read copies no bytes past it.
                Array.Resize(ref btChunk, intInflated);
            }
            else
            {
                // A stored chunk ends with a 4-byte checksum, which is dropped, and its length is
                // capped at the chunk size; Max(0) keeps a short read from giving a negative
                // length.
                btChunk = new byte[Math.Max(0, Math.Min(intStored - 4, m_intChunkSize))];
                Array.Copy(btStored, btChunk, btChunk.Length);
            }

            // The whole cache is dropped once it holds 64 chunks, which keeps memory bounded.
            if (m_dictCache.Count >= CachedChunks)
                m_dictCache.Clear();
            m_dictCache[p_intChunk] = btChunk;
            return btChunk;
        }

        public void Close()
        {
            m_dictCache.Clear();
            // Close also closes the provider's segment streams.
            if (m_objProvider != null)
                m_objProvider.Close();
        }
    }
}

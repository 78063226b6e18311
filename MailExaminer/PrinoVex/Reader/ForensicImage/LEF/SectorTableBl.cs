/*
 * Parses one sector table of an open segment file into a dictionary of entries keyed by their
 * index. The constructor fixes where the table starts. ReadSectorTable seeks there and reads a
 * 32-byte header whose first 12 bytes hold a base offset and an entry count. It then decodes
 * 16-byte entries from 8192-byte buffers until the count or the section's data size runs out.
 */
using PrinoVex.Reader.ForensicImage.LEF.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PrinoVex.Reader.ForensicImage.LEF
{
    internal class SectorTableBl
    {
        /// <summary>
        /// Keyed by position in the table, from 0; Dictionary.Add throws on a repeated key, so a
        /// second ReadSectorTable call on the same instance would fail.
        /// </summary>
        Dictionary<int, SectorTableEntry> Enteries;
        /// <summary>
        /// Stays -1 only until the constructor stores the caller's offset.
        /// </summary>
        long sectorTableOffset = -1;
        
        internal SectorTableBl(long pSectorTableOffset)
        {
            Enteries = new Dictionary<int, SectorTableEntry>();
            sectorTableOffset = pSectorTableOffset;
        }

        /// <summary>
        /// Read the EnCase Sector table from the Single Segment File
        /// </summary>
        /// <param name="sectionDescriptor"></param>
        internal void ReadSectorTable(SectionDescriptor sectionDescriptor, BinaryReader binReader)
        {
            binReader.BaseStream.Position = sectorTableOffset;

            BinaryReader headerBinReader = new BinaryReader(new MemoryStream(binReader.ReadBytes(32)));
            long baseOffset    = headerBinReader.ReadInt64();
            int totalEnteries = headerBinReader.ReadInt32();

            byte[] bytes = null;
            BinaryReader currentBinReader = null;

            // enteryDataSize drops by 16 per entry. For example, a DataSize of 20000 gives buffers
            // of 8192, 8192 and 3616 bytes, that is 512, 512 and 226 entries, unless the header
            // count ends the loop first.
            for (int enteryDataSize = (int)sectionDescriptor.DataSize, i = 0; i < totalEnteries && enteryDataSize > 0; i++)
            {
                // A new buffer is loaded before the first entry and whenever the current one is
                // used up; 8192 bytes hold exactly 512 entries, so Position reaches 8192 only at a
                // buffer boundary.
                if (currentBinReader == null || currentBinReader.BaseStream.Position == 8192)
                {
                    if (enteryDataSize > 8192)
                        bytes = binReader.ReadBytes(8192);
                    else
                        bytes = binReader.ReadBytes(enteryDataSize);

                    if (currentBinReader != null)
                        currentBinReader.Close();

                    currentBinReader = new BinaryReader(new MemoryStream(bytes));
                }

                SectorTableEntry entry = new SectorTableEntry();
                entry.Offset    = currentBinReader.ReadInt64();
                entry.DataSize  = currentBinReader.ReadInt32();
                entry.ChunkFlag = currentBinReader.ReadInt32();
                Enteries.Add(i, entry);

                enteryDataSize -= 16;
            }
        }
    }  
}

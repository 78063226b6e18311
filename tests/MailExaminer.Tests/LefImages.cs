/*
 * Builds logical evidence set files for the reader tests from a tree of Node objects. Tree walks
 * the tree with Append, which writes each file's bytes once into one logical stream and records
 * each file's offset and size in the tree text. Chunks cuts that stream into chunk records.
 * WriteL01 or WriteLx01 then lays out the chunks, their tables and the tree text as sections,
 * using Section or Descriptor. Append sets each Node's Offset as it goes, and a duplicate takes
 * its original's offset, so the original must come earlier in the walk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MailExaminer.Tests
{
    /// <summary>
    /// Writes logical evidence sets byte by byte in the layout the readers read: L01 (EWF1: "LVF" header, 76-byte section
    /// descriptors before their data: volume, sectors, table, table2, ltree, next/done) and Lx01 (EWF2: "LEF2" header,
    /// 64-byte descriptors after their data: sector data, sector table, single files tree, done). The files' contents
    /// make one logical stream, cut into 32 KiB chunks, zlib-compressed and stored in turn.
    /// </summary>
    internal static class LefImages
    {
        /// <summary>
        /// 64 sectors of 512 bytes, the same two numbers WriteL01 writes into the volume section.
        /// </summary>
        internal const int ChunkSize = 64 * 512;

        /// <summary>a folder (Data null) or a file of the set</summary>
        internal class Node
        {
            internal string Name;
            internal byte[] Data;
            internal List<Node> Children = new List<Node>();
            /// <summary>an earlier file whose data this one shares ("du"), stored once</summary>
            internal Node DuplicateOf;
            /// <summary>
            /// The file's start in the logical stream, set by Append; for a duplicate, this is the
            /// original's start.
            /// </summary>
            internal long Offset;
        }

        /// <summary>Root: a.txt, big.pst (70 KB), Mail\ (b.eml, Deep\c.msg), z.txt</summary>
        internal static Node SampleTree()
        {
            // c.msg is 900 bytes inside Deep, two levels below the root.
            Node objDeep = new Node { Name = "Deep", Children = { new Node { Name = "c.msg", Data = DiskImages.Bytes(900, 31) } } };
            Node objMail = new Node { Name = "Mail", Children = { new Node { Name = "b.eml", Data = Encoding.ASCII.GetBytes("Subject: b\r\n\r\nbody\r\n") }, objDeep } };
            // Tests index Children[0] to [3], so child order matters. big.pst's bytes are mapped
            // onto 16 letters so that they compress.
            return new Node
            {
                Name = "Root",
                Children =
                {
                    new Node { Name = "a.txt", Data = Encoding.ASCII.GetBytes("first file of the stream") },
                    new Node { Name = "big.pst", Data = DiskImages.Bytes(70000, 32).Select(b => (byte)('a' + b % 16)).ToArray() },
                    objMail,
                    new Node { Name = "z.txt", Data = DiskImages.Bytes(40000, 33) }
                }
            };
        }

        /// <summary>every file of the tree with its in-set path below the root ("Mail\b.eml")</summary>
        internal static IEnumerable<KeyValuePair<string, Node>> Files(Node p_objNode, string p_strPath = null)
        {
            // Children are walked in order, so files come out depth-first in the order they appear
            // in the tree.
            foreach (Node objChild in p_objNode.Children)
            {
                // Paths are joined with a backslash and start below the node passed in.
                string strPath = p_strPath == null ? objChild.Name : p_strPath + "\\" + objChild.Name;
                if (objChild.Data != null)
                    yield return new KeyValuePair<string, Node>(strPath, objChild);
                else
                    foreach (KeyValuePair<string, Node> objFile in Files(objChild, strPath))
                        yield return objFile;
            }
        }

        /// <summary>the logical stream and the tree text ("entry" category) that places each file in it</summary>
        private static string Tree(Node p_objRoot, out byte[] p_arrStream)
        {
            MemoryStream objStream = new MemoryStream();
            // Fixed header lines come first; Append then adds one record per node, starting with
            // the root.
            StringBuilder objText = new StringBuilder("5\nrec\ntb\n1\n\nentry\n0\t1\np\tn\tls\tbe\tcr\tac\twr\tdu\n");
            Append(p_objRoot, objStream, objText);
            p_arrStream = objStream.ToArray();
            // One more line break closes the text.
            return objText.Append("\n").ToString();
        }

        private static void Append(Node p_objNode, MemoryStream p_objStream, StringBuilder p_objText)
        {
            const string strTime = "1700000000";
            // Every record opens with a line giving the node's child count, 0 for a file.
            p_objText.Append("0\t" + p_objNode.Children.Count + "\n");
            if (p_objNode.Data == null)
            {
                // Folder line: a leading 1, the name, empty size and extent fields, and three
                // equal times.
                p_objText.Append("1\t" + p_objNode.Name + "\t\t\t" + strTime + "\t" + strTime + "\t" + strTime + "\t\n");
                foreach (Node objChild in p_objNode.Children)
                    Append(objChild, p_objStream, p_objText);
            }
            else
            {
                // New data goes at the stream's end. A duplicate reuses its original's offset,
                // which is only set once the original has been appended.
                p_objNode.Offset = p_objNode.DuplicateOf == null ? p_objStream.Length : p_objNode.DuplicateOf.Offset;
                // File line: name, size, an extent of '1 offset size' in hex, three times, then
                // the decimal offset for a duplicate only. For example, a.txt at offset 0 with 24
                // bytes gives '1 0 18', and big.pst right after it gives '1 18 11170' for its
                // 70000 bytes.
                p_objText.Append("\t" + p_objNode.Name + "\t" + p_objNode.Data.Length + "\t1 " + p_objNode.Offset.ToString("x") + " "
                    + p_objNode.Data.Length.ToString("x") + "\t" + strTime + "\t" + strTime + "\t" + strTime + "\t"
                    + (p_objNode.DuplicateOf == null ? "" : p_objNode.Offset.ToString()) + "\n");
                // A duplicate adds no bytes to the stream.
                if (p_objNode.DuplicateOf == null)
                    p_objStream.Write(p_objNode.Data, 0, p_objNode.Data.Length);
            }
        }

        /// <summary>the stream cut into chunks: even ones zlib-compressed where that makes them smaller, the others stored with an Adler-32</summary>
        private static List<Tuple<byte[], bool>> Chunks(byte[] p_arrStream)
        {
            List<Tuple<byte[], bool>> lstChunks = new List<Tuple<byte[], bool>>();
            // Each pass takes up to ChunkSize bytes, so the last chunk may be shorter. With 110944
            // bytes, chunk 3 holds 110944 − 3 × 32768 = 12640.
            for (int intStart = 0, i = 0; intStart < p_arrStream.Length; intStart += ChunkSize, i++)
            {
                byte[] arrChunk = p_arrStream.Skip(intStart).Take(ChunkSize).ToArray();
                byte[] arrCompressed = DmgImages.Zlib(arrChunk);
                // Only even-numbered chunks may be compressed, and only if that shrinks them, so
                // odd chunks are always stored.
                bool blnCompressed = i % 2 == 0 && arrCompressed.Length < arrChunk.Length;
                // Stored chunks get a 4-byte Adler-32 of their data appended; the flag says which
                // form was kept.
                lstChunks.Add(Tuple.Create(blnCompressed ? arrCompressed : arrChunk.Concat(BitConverter.GetBytes(DmgImages.Adler32(arrChunk))).ToArray(), blnCompressed));
            }
            return lstChunks;
        }

        /// <summary>an L01 set of p_intSegments segments: name.L01, name.L02 ...; p_intDropChunks leaves the last chunks out of the tables</summary>
        internal static void WriteL01(string p_strFirstSegment, Node p_objRoot, int p_intSegments, int p_intDropChunks = 0)
        {
            byte[] arrStream;
            string strTree = Tree(p_objRoot, out arrStream);
            List<Tuple<byte[], bool>> lstChunks = Chunks(arrStream);
            // Ceiling division: 4 chunks over 2 segments gives 2 each, and 3 chunks over 2 gives 2
            // and 1.
            int intPerSegment = (lstChunks.Count + p_intSegments - 1) / p_intSegments;
            for (int intSegment = 1; intSegment <= p_intSegments; intSegment++)
            {
                MemoryStream objFile = new MemoryStream();
                objFile.Write(new byte[] { 0x4C, 0x56, 0x46, 0x09, 0x0D, 0x0A, 0xFF, 0x00, 0x01 }, 0, 9);
                // After the 9 fixed bytes come the segment number, 1 for the first file, and two
                // zero bytes, 13 bytes in all.
                objFile.Write(BitConverter.GetBytes((ushort)intSegment), 0, 2);
                objFile.Write(new byte[2], 0, 2);
                if (intSegment == 1)
                {
                    // The volume section goes only in the first segment. It holds the chunk count
                    // at 4, sectors per chunk at 8, bytes per sector at 12 and the sector count at
                    // 16.
                    byte[] arrVolume = new byte[94];
                    BitConverter.GetBytes(lstChunks.Count).CopyTo(arrVolume, 4);
                    BitConverter.GetBytes(64).CopyTo(arrVolume, 8);
                    BitConverter.GetBytes(512).CopyTo(arrVolume, 12);
                    // The sector count is rounded up: 110944 bytes give (110944 + 511) / 512 =
                    // 217.
                    BitConverter.GetBytes((arrStream.Length + 511) / 512).CopyTo(arrVolume, 16);
                    Section(objFile, "volume", arrVolume);
                }
                List<Tuple<byte[], bool>> lstMine = lstChunks.Skip((intSegment - 1) * intPerSegment).Take(intPerSegment).ToList();
                if (intSegment == p_intSegments)
                    lstMine = lstMine.Take(Math.Max(0, lstMine.Count - p_intDropChunks)).ToList();
                // Chunk data starts after the sectors section's 76-byte descriptor, so entries
                // hold absolute file offsets. In the first segment, 13 header bytes + 170 volume
                // bytes put the data at 183 + 76 = 259.
                long lngSectors = objFile.Length + 76;
                List<uint> lstEntries = new List<uint>();
                MemoryStream objData = new MemoryStream();
                foreach (Tuple<byte[], bool> objChunk in lstMine)
                {
                    // The top bit of each entry marks a compressed chunk, so offsets must stay
                    // below 2^31 for the entry to hold them.
                    lstEntries.Add((uint)(lngSectors + objData.Length) | (objChunk.Item2 ? 0x80000000 : 0));
                    objData.Write(objChunk.Item1, 0, objChunk.Item1.Length);
                }
                Section(objFile, "sectors", objData.ToArray());
                MemoryStream objTable = new MemoryStream();
                // Table layout: entry count, 20 zero bytes, one 4-byte entry per chunk, then 4
                // zero bytes.
                objTable.Write(BitConverter.GetBytes(lstEntries.Count), 0, 4);
                objTable.Write(new byte[20], 0, 20);
                foreach (uint uiEntry in lstEntries)
                    objTable.Write(BitConverter.GetBytes(uiEntry), 0, 4);
                objTable.Write(new byte[4], 0, 4);
                Section(objFile, "table", objTable.ToArray());
                // The same table bytes are written a second time as table2.
                Section(objFile, "table2", objTable.ToArray());
                if (intSegment == p_intSegments)
                {
                    // The tree text goes only into the last segment, as UTF-16 little-endian.
                    byte[] arrText = Encoding.Unicode.GetBytes(strTree);
                    // A 48-byte header holds the text's byte length at offset 16.
                    byte[] arrHeader = new byte[48];
                    BitConverter.GetBytes((long)arrText.Length).CopyTo(arrHeader, 16);
                    Section(objFile, "ltree", arrHeader.Concat(arrText).ToArray());
                }
                // Every segment but the last ends with next; the last ends with done.
                Section(objFile, intSegment == p_intSegments ? "done" : "next", null);
                // Segment 1 is written as .L01, segment 2 as .L02.
                File.WriteAllBytes(Path.ChangeExtension(p_strFirstSegment, ".L" + intSegment.ToString("00")), objFile.ToArray());
            }
        }

        /// <summary>an EWF1 section: its 76-byte descriptor, then its data; next/done point at themselves</summary>
        private static void Section(MemoryStream p_objFile, string p_strType, byte[] p_arrData)
        {
            // The descriptor sits at the current end of the file, ahead of its data.
            long lngOffset = p_objFile.Length;
            byte[] arrDescriptor = new byte[76];
            Encoding.ASCII.GetBytes(p_strType).CopyTo(arrDescriptor, 0);
            long lngSize = 76 + (p_arrData == null ? 0 : p_arrData.Length);
            // The field at 16 points past the section; for example, the volume section at 13 with
            // 170 bytes points at 183. next and done have no data and point at their own start.
            BitConverter.GetBytes(p_arrData == null ? lngOffset : lngOffset + lngSize).CopyTo(arrDescriptor, 16);
            // Section size counts the 76 descriptor bytes plus the data.
            BitConverter.GetBytes(lngSize).CopyTo(arrDescriptor, 24);
            // Adler-32 over the first 72 descriptor bytes, stored in the last four.
            BitConverter.GetBytes(DmgImages.Adler32(arrDescriptor.Take(72).ToArray())).CopyTo(arrDescriptor, 72);
            p_objFile.Write(arrDescriptor, 0, 76);
            if (p_arrData != null)
                p_objFile.Write(p_arrData, 0, p_arrData.Length);
        }

        /// <summary>an Lx01 file whose chunks are split over p_intTables sector data + sector table pairs;
        /// with p_blnSegments each pair stands in a segment of its own (name.Lx01, name.Lx02 ...)</summary>
        internal static void WriteLx01(string p_strPath, Node p_objRoot, int p_intTables, bool p_blnSegments = false)
        {
            byte[] arrStream;
            string strTree = Tree(p_objRoot, out arrStream);
            List<Tuple<byte[], bool>> lstChunks = Chunks(arrStream);
            // One random 16-byte id, written into every segment of the set.
            byte[] arrSetId = Guid.NewGuid().ToByteArray();
            MemoryStream objFile = null;
            long lngPrevious = 0;
            // Ceiling division, as in WriteL01, so the last table may hold fewer chunks.
            int intPerTable = (lstChunks.Count + p_intTables - 1) / p_intTables;
            for (int t = 0; t < p_intTables; t++)
            {
                if (objFile == null)
                {
                    objFile = new MemoryStream();
                    // A new segment starts with 10 fixed bytes, a 1, the segment number t + 1 and
                    // the set id, 32 bytes in all. Starting a segment also resets the descriptor
                    // chain.
                    objFile.Write(new byte[] { 0x4C, 0x45, 0x46, 0x32, 0x0D, 0x0A, 0x81, 0x00, 0x02, 0x01 }, 0, 10);
                    objFile.Write(BitConverter.GetBytes((ushort)1), 0, 2);
                    objFile.Write(BitConverter.GetBytes((uint)t + 1), 0, 4);
                    objFile.Write(arrSetId, 0, 16);
                    lngPrevious = 0;
                }
                MemoryStream objTable = new MemoryStream();
                // Table header: the index of its first chunk in the whole stream, the chunk count,
                // then 20 zero bytes.
                objTable.Write(BitConverter.GetBytes((long)(t * intPerTable)), 0, 8);
                List<Tuple<byte[], bool>> lstMine = lstChunks.Skip(t * intPerTable).Take(intPerTable).ToList();
                objTable.Write(BitConverter.GetBytes(lstMine.Count), 0, 4);
                objTable.Write(new byte[20], 0, 20);
                long lngData = objFile.Length;
                foreach (Tuple<byte[], bool> objChunk in lstMine)
                {
                    // Each 16-byte entry gives the chunk's absolute offset in this file, its
                    // length and a flag: 1 for compressed, 2 for stored.
                    objTable.Write(BitConverter.GetBytes(objFile.Length), 0, 8);
                    objTable.Write(BitConverter.GetBytes(objChunk.Item1.Length), 0, 4);
                    objTable.Write(BitConverter.GetBytes(objChunk.Item2 ? 1 : 2), 0, 4);
                    objFile.Write(objChunk.Item1, 0, objChunk.Item1.Length);
                }
                // The descriptor after the chunk data records how many bytes it covers and the
                // previous descriptor's offset, which is 0 for the first in a file.
                lngPrevious = Descriptor(objFile, 0x03, objFile.Length - lngData, lngPrevious);
                objFile.Write(objTable.ToArray(), 0, (int)objTable.Length);
                // The table's descriptor follows the table bytes.
                lngPrevious = Descriptor(objFile, 0x04, objTable.Length, lngPrevious);
                // With segments, every pair but the last closes its file with a size-0 descriptor,
                // and the next pass opens a new file.
                if (p_blnSegments && t < p_intTables - 1)
                {
                    Descriptor(objFile, 0x0D, 0, lngPrevious);
                    File.WriteAllBytes(Path.ChangeExtension(p_strPath, ".Lx" + (t + 1).ToString("00")), objFile.ToArray());
                    objFile = null;
                }
            }
            // The tree text is UTF-16 little-endian behind a two-byte prefix, placed after the
            // last table in the last file.
            byte[] arrText = new byte[] { 0xFF, 0xFE }.Concat(Encoding.Unicode.GetBytes(strTree)).ToArray();
            objFile.Write(arrText, 0, arrText.Length);
            lngPrevious = Descriptor(objFile, 0x20, arrText.Length, lngPrevious);
            Descriptor(objFile, 0x0F, 0, lngPrevious);
            // With segments, the last file is named after the table count, .Lx02 for two;
            // otherwise everything goes into p_strPath.
            File.WriteAllBytes(p_blnSegments ? Path.ChangeExtension(p_strPath, ".Lx" + p_intTables.ToString("00")) : p_strPath, objFile.ToArray());
        }

        /// <summary>an EWF2 section descriptor after its data; returns where it stands</summary>
        private static long Descriptor(MemoryStream p_objFile, int p_intType, long p_lngDataSize, long p_lngPrevious)
        {
            // Written at the file's end, after the data it describes.
            long lngOffset = p_objFile.Length;
            byte[] arrDescriptor = new byte[64];
            BitConverter.GetBytes(p_intType).CopyTo(arrDescriptor, 0);
            // Each descriptor stores the previous descriptor's offset, which links the descriptors
            // back from the end of the file.
            BitConverter.GetBytes(p_lngPrevious).CopyTo(arrDescriptor, 8);
            BitConverter.GetBytes(p_lngDataSize).CopyTo(arrDescriptor, 16);
            BitConverter.GetBytes(64).CopyTo(arrDescriptor, 24);
            // Adler-32 over the first 60 bytes, stored in the last four.
            BitConverter.GetBytes(DmgImages.Adler32(arrDescriptor.Take(60).ToArray())).CopyTo(arrDescriptor, 60);
            p_objFile.Write(arrDescriptor, 0, 64);
            // This descriptor's own offset becomes the next descriptor's previous link.
            return lngOffset;
        }
    }
}

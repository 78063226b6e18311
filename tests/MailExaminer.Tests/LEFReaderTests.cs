/*
 * Writes small L01 and Lx01 evidence sets with LefImages, opens them with the reader from
 * LEFReaderFactory and checks what the reader raises and writes. Scan wires the reader's
 * partition, folder and file events into a ScanResult and runs the scan. The extraction calls then
 * go through IStorageReader2, each with a fresh output folder from Extract. Tests compare saved
 * files with the bytes the tree was built from. File and folder ids come from earlier events, so a
 * scan or GetAllFiles must run before GetFiles or GetFolderFiles. The tests with broken sets
 * either edit the written bytes or leave chunks out of the tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PrinoVex.Reader.ForensicImage.LEF;
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using Xunit;

namespace MailExaminer.Tests
{
    public class LEFReaderTests
    {
        /// <summary>
        /// The default tree. Tests index its children as a.txt, big.pst, Mail and z.txt, in that
        /// order.
        /// </summary>
        private readonly LefImages.Node m_objTree = LefImages.SampleTree();

        /// <summary>writes the set kind asked for: "L01" (one segment), "L01x2" (two), "Lx01" (one table), "Lx01x2" (two tables),
        /// "Lx01+Lx02" (two segments)</summary>
        private string Write(string p_strKind, int p_intDropChunks = 0, LefImages.Node p_objTree = null)
        {
            string strFolder = TestFolder.Create();
            // Both L01 kinds start with 'L01'; any other kind becomes an Lx01 set.
            if (p_strKind.StartsWith("L01"))
            {
                // L01x2 splits the chunks over two segment files, and p_intDropChunks takes chunks
                // out of the last segment's tables only.
                LefImages.WriteL01(Path.Combine(strFolder, "evidence.L01"), p_objTree ?? m_objTree, p_strKind == "L01x2" ? 2 : 1, p_intDropChunks);
                return Path.Combine(strFolder, "evidence.L01");
            }
            // Lx01 writes one table, while Lx01x2 and Lx01+Lx02 write two. Only Lx01+Lx02 puts
            // each table in a segment file of its own.
            LefImages.WriteLx01(Path.Combine(strFolder, "evidence.Lx01"), p_objTree ?? m_objTree, p_strKind == "Lx01" ? 1 : 2, p_strKind == "Lx01+Lx02");
            // The first segment's path names the whole set for the reader.
            return Path.Combine(strFolder, "evidence.Lx01");
        }

        private static ScanResult Scan(string p_strSet, FSReaderScanParams p_objParams = null)
        {
            ScanResult objResult = new ScanResult();
            objResult.Reader = new LEFReaderFactory().CreateInstance(new StorageParams { FileSystemReaderParams = new FileSystemReaderParams { DriveFilePath = p_strSet } });
            // Handlers are attached before Scan, which raises the events while it runs.
            objResult.Reader.ePartitionFound += p => objResult.Partitions.Add(p);
            objResult.Reader.eFolderFound += f => objResult.Folders.Add(f);
            objResult.Reader.eFileFound += f => objResult.Files.Add(f);
            objResult.TmpStoragePath = TestFolder.Create();
            // Scan's own temporary folder is used unless the test passes parameters of its own.
            objResult.Scanned = objResult.Reader.Scan(p_objParams ?? new FSReaderScanParams { TmpStoragePath = objResult.TmpStoragePath });
            return objResult;
        }

        private static StorageParams2 Extract()
        {
            // Each call gets a new folder, so files written by one extraction never satisfy the
            // checks of another.
            return new StorageParams2 { Extraction_Path = TestFolder.Create(), ScanMode = SCAN_MODE.IMAGE };
        }

        [Theory]
        [InlineData("L01")]
        [InlineData("L01x2")]
        [InlineData("Lx01")]
        [InlineData("Lx01+Lx02")]
        public void Scan_ReportsThePartitionAndEveryFolder(string p_strKind)
        {
            string strSet = Write(p_strKind);
            ScanResult objScan = Scan(strSet);

            Assert.True(objScan.Scanned);
            Assert.Single(objScan.Partitions);
            // Folders come in tree order, each parent before its child.
            Assert.Equal(new[] { "Root", "Mail", "Deep" }, objScan.Folders.Select(f => f.Name));
            // The folder path starts with the set's file name and a device part, joined with
            // backslashes.
            Assert.Equal(Path.GetFileName(strSet) + @"\Device0\Root\Mail\Deep", objScan.Folder("Deep").FolderPath);
            // A normal scan reports folders only; files come from the extraction calls.
            Assert.Empty(objScan.Files);
        }

        [Theory]
        [InlineData("L01")]
        [InlineData("L01x2")]
        [InlineData("Lx01")]
        [InlineData("Lx01x2")]
        [InlineData("Lx01+Lx02")]
        public void GetAllFiles_WritesEveryFileWithItsBytes(string p_strKind)
        {
            ScanResult objScan = Scan(Write(p_strKind));

            ((IStorageReader2)objScan.Reader).GetAllFiles(Extract());

            // Five files: a.txt, big.pst, b.eml, c.msg and z.txt.
            Assert.Equal(5, objScan.Files.Count);
            foreach (KeyValuePair<string, LefImages.Node> objFile in LefImages.Files(m_objTree))
                Assert.Equal(objFile.Value.Data, File.ReadAllBytes(objScan.File(objFile.Value.Name).SavedFilePath));
        }

        [Fact]
        public void GetFolderFiles_RaisesAndWritesThatFoldersFiles()
        {
            ScanResult objScan = Scan(Write("L01x2"));

            Assert.True(((IStorageReader2)objScan.Reader).GetFolderFiles(objScan.Folder("Mail").FolderID, Extract()));

            // Only Mail's direct file is raised, not c.msg in Deep below it.
            Assert.Equal("b.eml", objScan.Files.Single().Name);
            Assert.Equal(m_objTree.Children[2].Children[0].Data, File.ReadAllBytes(objScan.Files.Single().SavedFilePath));
        }

        [Theory]
        [InlineData("L01")]
        [InlineData("Lx01")]
        public void GetFiles_KeepsEachResultInItsSlot(string p_strKind)
        {
            ScanResult objScan = Scan(Write(p_strKind));
            IStorageReader2 objReader = (IStorageReader2)objScan.Reader;
            objReader.GetAllFiles(Extract());
            // The file id is known only from the GetAllFiles events, so that call comes first.
            FileID objZ = objScan.File("z.txt").FileID;

            // Node number 999 matches no file, and the results keep the order of the ids passed
            // in.
            SysFile[] arrFiles = objReader.GetFiles(new[] { new FileID { FileNodeNumber = 999 }, objZ }, Extract());

            Assert.Null(arrFiles[0]);
            Assert.Equal("z.txt", arrFiles[1].Name);
            Assert.Equal(m_objTree.Children[3].Data, File.ReadAllBytes(arrFiles[1].SavedFilePath));
        }

        [Theory]
        [InlineData("L01")]
        [InlineData("Lx01")]
        public void AdvanceScan_SavesTheChosenKindsWhileScanning(string p_strKind)
        {
            string strTmp = TestFolder.Create();
            // An advance scan with a PST reader raises every file but saves only those that match
            // the reader's extension.
            ScanResult objScan = Scan(Write(p_strKind), new FSReaderScanParams
            {
                TmpStoragePath = strTmp,
                ScanType = ScanType.ADVANCE,
                ReaderDetails = new List<ReaderDetails> { new ReaderDetails { strReaderName = "PST", strFileExtension = "*.pst" } }
            });

            Assert.Equal(5, objScan.Files.Count);
            Assert.Equal(m_objTree.Children[1].Data, File.ReadAllBytes(objScan.File("big.pst").SavedFilePath));
            Assert.True(string.IsNullOrEmpty(objScan.File("a.txt").SavedFilePath));
        }

        [Fact]
        public void GetAllFiles_OfASetThatEndsEarly_Returns()
        {
            // The sample stream is 24 + 70000 + 20 + 900 + 40000 = 110944 bytes, four 32 KiB
            // chunks. Dropping the last chunk from the tables leaves 98304 bytes, which cuts z.txt
            // short.
            ScanResult objScan = Scan(Write("L01", 1));

            // Run on a task so a reader that never returns fails the 30-second wait instead of
            // hanging the test run.
            Task objTask = Task.Run(() => ((IStorageReader2)objScan.Reader).GetAllFiles(Extract()));

            Assert.True(objTask.Wait(TimeSpan.FromSeconds(30)));
            // a.txt lies in the first chunk, so it is still written in full.
            Assert.Equal(m_objTree.Children[0].Data, File.ReadAllBytes(objScan.File("a.txt").SavedFilePath));
        }

        [Theory]
        [InlineData("L01")]
        [InlineData("Lx01")]
        public void GetAllFiles_WithAChunkThatDoesNotInflate_RaisesOnlyTheFilesItCouldRead(string p_strKind)
        {
            // first.pst fills the stored chunks 0 and 1, last.eml the compressed chunk 2, whose deflate data is made invalid
            LefImages.Node objLast = new LefImages.Node { Name = "last.eml", Data = Encoding.ASCII.GetBytes(new string('m', 500)) };
            // 65536 bytes, exactly two chunks, so last.eml alone fills chunk 2.
            LefImages.Node objFirst = new LefImages.Node { Name = "first.pst", Data = DiskImages.Bytes(2 * LefImages.ChunkSize, 41) };
            string strSet = Write(p_strKind, 0, new LefImages.Node { Name = "Root", Children = { objFirst, objLast } });
            byte[] arrSet = File.ReadAllBytes(strSet);
            // Chunk 2 holds only last.eml's bytes, so its compressed form equals this zlib output
            // and can be found in the set file.
            byte[] arrChunk = DmgImages.Zlib(objLast.Data);
            int intAt = 0;
            // Searches byte by byte for the chunk. ArraySegment throws if the search runs past the
            // end without a match.
            while (!arrChunk.SequenceEqual(new ArraySegment<byte>(arrSet, intAt, arrChunk.Length)))
                intAt++;
            // Overwrites the first byte after the two-byte zlib header, which breaks the deflate
            // data.
            arrSet[intAt + 2] = 0xFF;
            File.WriteAllBytes(strSet, arrSet);
            ScanResult objScan = Scan(strSet);

            ((IStorageReader2)objScan.Reader).GetAllFiles(Extract());

            // Only first.pst is raised; last.eml, whose data could not be inflated, is left out.
            Assert.Equal(new[] { "first.pst" }, objScan.Files.Select(f => f.Name));
            Assert.Equal(objFirst.Data, File.ReadAllBytes(objScan.Files.Single().SavedFilePath));
        }

        [Theory]
        [InlineData("L01")]
        [InlineData("Lx01")]
        public void GetAllFiles_WithoutWriting_RaisesADuplicateEntryToo(string p_strKind)
        {
            LefImages.Node objTree = LefImages.SampleTree();
            // A copy that shares a.txt's data and its offset in the stream, so its bytes are
            // stored once.
            objTree.Children.Add(new LefImages.Node { Name = "copy.txt", Data = objTree.Children[0].Data, DuplicateOf = objTree.Children[0] });
            ScanResult objScan = Scan(Write(p_strKind, 0, objTree));

            ((IStorageReader2)objScan.Reader).GetAllFiles(new StorageParams2 { Extraction_Path = TestFolder.Create(), ScanMode = SCAN_MODE.NORMAL });

            Assert.Contains("copy.txt", objScan.Files.Select(f => f.Name));
            // Six files: the five sample files and the copy.
            Assert.Equal(6, objScan.Files.Count);
        }
    }
}

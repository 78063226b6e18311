/*
 * Tests a disk-image reader made by DMGReaderFactory against images written once per test class:
 * an uncompressed and a zlib-compressed DMG built from DmgImages' sample items, and an ISO made
 * with genisoimage. Every test goes through Scan, which hooks the reader's partition, folder and
 * file events into a ScanResult before scanning. Later handlers on the same reader then catch only
 * what GetFolderFiles or Search raise. Tests that patch image bytes to damage a catalog or a file
 * record scan through ScanWithin, so a scan that never ends fails the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DMGReader;
using TORTEZA.FileSystemItems;
using Xunit;

namespace MailExaminer.Tests
{
    /// <summary>
    /// xUnit builds this fixture once for DMGReaderTests and shares it, so tests that change an
    /// image copy its bytes instead of touching these files.
    /// </summary>
    public class DmgFiles
    {
        /// <summary>
        /// Data looks items up here by name with Single, so each name a test reads must appear
        /// exactly once in the list.
        /// </summary>
        internal readonly List<DmgImages.Item> Items = DmgImages.SampleItems();
        /// <summary>
        /// The tests check times as offsets from this value: the created time as is, the modified
        /// time one hour later and the last access three hours later.
        /// </summary>
        public readonly DateTime Time = new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc);
        public readonly string Uncompressed;
        public readonly string Compressed;
        public readonly string Iso;

        public DmgFiles()
        {
            Uncompressed = Path.Combine(TestFolder.Create(), "raw.dmg");
            File.WriteAllBytes(Uncompressed, DmgImages.MakeUncompressed(Items, Time));
            Compressed = Path.Combine(TestFolder.Create(), "zlib.dmg");
            File.WriteAllBytes(Compressed, DmgImages.MakeCompressed(Items, Time));

            // The ISO holds Mail\archive.pst, Mail\test.eml and readme.txt, the three names
            // Scan_OfAnIso_GoesThroughSevenZip expects.
            string strSource = TestFolder.Create();
            Directory.CreateDirectory(Path.Combine(strSource, "Mail"));
            File.WriteAllBytes(Path.Combine(strSource, "Mail", "archive.pst"), Data("archive.pst"));
            File.WriteAllBytes(Path.Combine(strSource, "Mail", "test.eml"), Data("test.eml"));
            File.WriteAllText(Path.Combine(strSource, "readme.txt"), "read me first");
            Iso = Path.Combine(TestFolder.Create(), "disc.iso");
            DiskImages.Shell("genisoimage -quiet -R -J -V DISC -o '" + Iso + "' '" + strSource + "'");
        }

        internal byte[] Data(string p_strName)
        {
            return Items.Single(i => i.Name == p_strName).Data;
        }
    }

    public class DMGReaderTests : IClassFixture<DmgFiles>
    {
        private readonly DmgFiles m_objFiles;

        public DMGReaderTests(DmgFiles p_objFiles)
        {
            m_objFiles = p_objFiles;
        }

        /// <summary>
        /// The handlers are added before Reader.Scan, so the lists hold everything raised during
        /// the scan. p_onFile runs after each file is added, which lets a callback stop the reader.
        /// Each scan gets its own TmpStoragePath, where RECOVER mode saves files.
        /// </summary>
        private static ScanResult Scan(string p_strImage, SCAN_FILTER p_objFilter, SCAN_MODE p_enmMode = SCAN_MODE.NORMAL, Action<ScanResult> p_onFile = null)
        {
            ScanResult objResult = new ScanResult();
            objResult.Reader = new DMGReaderFactory().CreateInstance(new TORTEZA.Storage.StorageParams { FileSystemReaderParams = new FileSystemReaderParams { DriveFilePath = p_strImage } });
            objResult.Reader.ePartitionFound += p => objResult.Partitions.Add(p);
            objResult.Reader.eFolderFound += f => objResult.Folders.Add(f);
            objResult.Reader.eFileFound += f => { objResult.Files.Add(f); if (p_onFile != null) p_onFile(objResult); };
            objResult.TmpStoragePath = TestFolder.Create();
            objResult.Scanned = objResult.Reader.Scan(new FSReaderScanParams { ScanFilter = p_objFilter, ScanMode = p_enmMode, TmpStoragePath = objResult.TmpStoragePath });
            return objResult;
        }

        [Fact]
        public void Scan_OfAnUncompressedImage_ReadsTheHfsPlusCatalog()
        {
            ScanResult objScan = Scan(m_objFiles.Uncompressed, new SCAN_FILTER { ALL = true });

            Assert.True(objScan.Scanned);
            Assert.Equal(new[] { "Device0" }, objScan.Partitions.Select(p => p.PartitionLabel));
            Assert.Contains(@"\raw.dmg\Device0\Root-Folder0\TESTVOL\Mail\Sub", objScan.Folders.Select(f => f.FolderPath));
            SysFile objPst = objScan.File("archive.pst");
            Assert.Equal(@"TESTVOL\Mail\Sub\archive.pst", objPst.FilePath[0]);
            Assert.Equal(5004, objPst.ActualSize);
            Assert.Equal(m_objFiles.Time.AddHours(1), objPst.Modified);
            Assert.Equal(m_objFiles.Time.AddHours(3), objPst.LastAccess);
            Assert.Equal(m_objFiles.Time, objScan.Folder("Mail").Created);
            Assert.Equal(m_objFiles.Time.AddHours(3), objScan.Folder("Mail").LastAccess);
            Assert.Equal("TESTVOL\\cafe\u0301.txt", objScan.File("cafe\u0301.txt").FilePath[0]);
            Assert.Equal(m_objFiles.Data("archive.pst"), objScan.ReadAll(objPst, 4096));
        }

        /// <summary>scans on another thread; fails when the scan does not end within a minute</summary>
        private static ScanResult ScanWithin(string p_strImage, SCAN_MODE p_enmMode)
        {
            Task<ScanResult> objTask = Task.Run(() => Scan(p_strImage, new SCAN_FILTER { ALL = true }, p_enmMode));
            // Wait returns false on timeout, failing the assert, but the task itself is not
            // cancelled.
            Assert.True(objTask.Wait(TimeSpan.FromMinutes(1)), "the scan did not end");
            return objTask.Result;
        }

        [Fact]
        public void Scan_OfAnImageWithNoEmptyNodeAfterItsCatalog_EndsWithItsFiles()
        {
            // every 8 KiB node after the catalog's three, up to the image's end, starts as a used one
            byte[] arrImage = DmgImages.MakeUncompressed(m_objFiles.Items, m_objFiles.Time);
            // The first patched byte is at 32768 + 16384 + 24576 + 16 = 73744, and the others
            // follow every 8192 bytes up to the end of the image.
            for (int intAt = 32768 + 4 * 4096 + 3 * 8192 + 16; intAt < arrImage.Length; intAt += 8192)
                arrImage[intAt] = 1;
            string strImage = Path.Combine(TestFolder.Create(), "full.dmg");
            File.WriteAllBytes(strImage, arrImage);

            // The test passes only when the scan still reaches test.eml and ends within the
            // minute.
            Assert.Contains("test.eml", ScanWithin(strImage, SCAN_MODE.NORMAL).Files.Select(f => f.Name));
        }

        [Fact]
        public void RecoverMode_OfAFileLongerThanItsExtents_SavesWhatTheExtentsHold()
        {
            byte[] arrImage = DmgImages.MakeUncompressed(m_objFiles.Items, m_objFiles.Time);
            // archive.pst's record: its size, 5004, then the block size; the size made 20000, more than its two blocks
            byte[] arrRecord = { 0, 0, 0, 0, 0, 0, 0x13, 0x8C, 0, 0, 0x10, 0 };
            int intAt = 0;
            // The search goes byte by byte. If the pattern were absent, ArraySegment would throw
            // once intAt + 12 passed the image's length.
            while (!arrRecord.SequenceEqual(new ArraySegment<byte>(arrImage, intAt, arrRecord.Length)))
                intAt++;
            // 0x138C is 5004 and 0x1000 is 4096; writing 0x4E20 into the size's low bytes makes it
            // 20000.
            arrImage[intAt + 6] = 0x4E;
            arrImage[intAt + 7] = 0x20;
            string strImage = Path.Combine(TestFolder.Create(), "short.dmg");
            File.WriteAllBytes(strImage, arrImage);

            byte[] arrSaved = File.ReadAllBytes(ScanWithin(strImage, SCAN_MODE.RECOVER).File("archive.pst").SavedFilePath);
            // Two 4096-byte blocks give 8192 saved bytes. Only the first 5004 are the file's real
            // data; the rest is whatever the second block held past it.
            Assert.Equal(8192, arrSaved.Length);
            Assert.Equal(m_objFiles.Data("archive.pst"), arrSaved.Take(5004));
        }

        [Fact]
        public void Read_AtAnOffset_ReturnsThoseBytes()
        {
            ScanResult objScan = Scan(m_objFiles.Uncompressed, new SCAN_FILTER { ALL = true });
            byte[] arrBuffer;

            // Bytes 4090 to 4189 span the boundary at 4096, so the read must join the first
            // block's tail to the second block's head.
            Assert.Equal(100, objScan.Reader.Read(objScan.File("archive.pst").FileID, out arrBuffer, 4090, 100));
            Assert.Equal(m_objFiles.Data("archive.pst").Skip(4090).Take(100), arrBuffer.Take(100));
        }

        [Fact]
        public void MailFilter_ReportsAndSavesOnlyThatKind()
        {
            // With only PST set, the .eml, .msg and other files are neither reported nor saved.
            ScanResult objScan = Scan(m_objFiles.Uncompressed, new SCAN_FILTER { PST = true }, SCAN_MODE.RECOVER);

            Assert.Equal(new[] { "archive.pst" }, objScan.Files.Select(f => f.Name));
            Assert.Equal(m_objFiles.Data("archive.pst"), File.ReadAllBytes(objScan.Files.Single().SavedFilePath));
        }

        [Fact]
        public void StopScan_AtTheFirstFile_EndsTheScan()
        {
            // The callback stops the reader while it raises the first file, so exactly one file
            // must have been reported.
            ScanResult objScan = Scan(m_objFiles.Uncompressed, new SCAN_FILTER { ALL = true }, SCAN_MODE.NORMAL, r => r.Reader.StopScan());

            Assert.Single(objScan.Files);
        }

        [Fact]
        public void FolderFiles_AndSearch_FindTheirFiles()
        {
            ScanResult objScan = Scan(m_objFiles.Uncompressed, new SCAN_FILTER { ALL = true });
            SysFolder objSub = objScan.Folder("Sub");
            List<SysFile> lstRaised = new List<SysFile>();
            // This handler is added after the scan, so it sees only files raised by the calls
            // below. The Scan helper's own handler still adds them to objScan.Files too.
            objScan.Reader.eFileFound += f => lstRaised.Add(f);

            Assert.True(objScan.Reader.GetFolderFiles(objSub.FolderID));
            Assert.Equal(new[] { "archive.pst", "notes.msg" }, lstRaised.Select(f => f.Name).OrderBy(n => n));

            lstRaised.Clear();
            // Every folder from the scan is searched. The upper-case text still finds test.eml, as
            // the assert expects.
            objScan.Reader.Search(new SearchReaderParams { FoldersToSearch = objScan.Folders.Cast<object>().ToList(), TextToSearch = "EML", FilterType = SearchFilterType.None });
            Assert.Equal(new[] { "test.eml" }, lstRaised.Select(f => f.Name));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RecoverMode_SavesEveryFile_FromTheRawImageAndThroughSevenZip(bool p_blnCompressed)
        {
            ScanResult objScan = Scan(p_blnCompressed ? m_objFiles.Compressed : m_objFiles.Uncompressed, new SCAN_FILTER { ALL = true }, SCAN_MODE.RECOVER);

            // The sample set has four files. Each one is compared by its name with the bytes it
            // was built from.
            Assert.Equal(4, objScan.Files.Count);
            foreach (SysFile objFile in objScan.Files)
                Assert.Equal(m_objFiles.Data(objFile.Name), File.ReadAllBytes(objFile.SavedFilePath));
            // The folder path starts with the image's own file name, so the expected value changes
            // with the image used.
            Assert.Equal(@"\" + Path.GetFileName(p_blnCompressed ? m_objFiles.Compressed : m_objFiles.Uncompressed) + @"\Device0\Root-Folder0\TESTVOL\Mail",
                objScan.File("test.eml").FolderPath);
        }

        [Fact]
        public void Scan_OfAnIso_GoesThroughSevenZip()
        {
            ScanResult objScan = Scan(m_objFiles.Iso, new SCAN_FILTER { ALL = true }, SCAN_MODE.RECOVER);

            Assert.Equal(new[] { "archive.pst", "readme.txt", "test.eml" }, objScan.Files.Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(m_objFiles.Data("archive.pst"), File.ReadAllBytes(objScan.File("archive.pst").SavedFilePath));

            List<SysFile> lstRaised = new List<SysFile>();
            objScan.Reader.eFileFound += f => lstRaised.Add(f);
            // Only readme.txt lies directly in the ISO's root folder; the other two are inside
            // Mail.
            Assert.True(objScan.Reader.GetFolderFiles(objScan.Folder("Root-Folder0").FolderID));
            Assert.Equal(new[] { "readme.txt" }, lstRaised.Select(f => f.Name));
            // A folder's ParentFolderID is compared with its parent's FolderNodeNumber, not with
            // the whole FolderID.
            Assert.Equal(objScan.Folder("Root-Folder0").FolderID.FolderNodeNumber, objScan.Folder("Mail").ParentFolderID);
            lstRaised.Clear();
            objScan.Reader.Search(new SearchReaderParams { FoldersToSearch = objScan.Folders.Cast<object>().ToList(), TextToSearch = "readme", FilterType = SearchFilterType.None });
            Assert.Equal(new[] { "readme.txt" }, lstRaised.Select(f => f.Name));
        }

        [Fact]
        public void OlkMode_ExtractsOnlyTheSupportedIdentityFiles()
        {
            List<DmgImages.Item> lstItems = DmgImages.SampleItems();
            // The new item's ParentId of 18 places it in the folder that the test expects at
            // TESTVOL\Mail\Sub.
            lstItems.Add(new DmgImages.Item { Id = 22, ParentId = 18, Name = "Message.olk15Message", Data = DiskImages.Bytes(900, 23) });
            string strImage = Path.Combine(TestFolder.Create(), "identity.dmg");
            File.WriteAllBytes(strImage, DmgImages.MakeCompressed(lstItems, m_objFiles.Time));

            ScanResult objScan = Scan(strImage, new SCAN_FILTER { OLK = true });

            // OLK mode extracts into TmpStoragePath under the reader's ReaderID, keeping the
            // volume's folder path. The test checks that the .olk15Message is there with its bytes
            // and that archive.pst from the same folder is not.
            string strIdentity = Path.Combine(objScan.TmpStoragePath, objScan.Reader.ReaderID, "TESTVOL", "Mail", "Sub");
            Assert.Equal(lstItems.Last().Data, File.ReadAllBytes(Path.Combine(strIdentity, "Message.olk15Message")));
            Assert.False(File.Exists(Path.Combine(strIdentity, "archive.pst")));
        }
    }
}

/*
 * Tests the raw image reader (DDReader) against FAT32 images built with Linux tools. A shared
 * fixture makes one bare volume from a source tree and an MBR disk that holds it. ScanResult opens
 * an image through a factory as a host does, records every event the scan raises, and reads files
 * back in pieces. The tests compare names, in-image paths, sizes, times and bytes with the source
 * files. They also cover offset reads, saving during a scan, folder and root listings, search,
 * partitions, stopping, deep and large layouts, segment choice and the FAT32 reader's stored
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using TORTEZA.DDReader;
using TORTEZA.FAT32Reader;
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using Xunit;

namespace MailExaminer.Tests
{
    /// <summary>
    /// Used through IClassFixture, so xUnit builds the images once and shares them across all
    /// DDReaderTests tests.
    /// </summary>
    public class Fat32Images
    {
        /// <summary>
        /// Source is the folder MakeFat32Volume returns; the tests read the original file bytes
        /// from it.
        /// </summary>
        public readonly string Source;
        public readonly string Volume;
        public readonly string Disk;

        public Fat32Images()
        {
            Volume = Path.Combine(TestFolder.Create(), "fat32.img");
            Source = DiskImages.MakeFat32Volume(Volume);
            Disk = Path.Combine(TestFolder.Create(), "disk.dd");
            // 48L << 20 is 50,331,648 bytes. The tuple pairs the volume with the MBR partition
            // type "c", as the sfdisk line further down also uses.
            DiskImages.MakeMbrDisk(Disk, 48L << 20, Tuple.Create(Volume, "c"));
        }
    }

    /// <summary>what a host sees of one scan</summary>
    internal class ScanResult
    {
        /// <summary>
        /// This is the reader the scan ran on, kept so tests can call it again after Scan returns.
        /// </summary>
        internal IStorageReader Reader;
        internal bool Scanned;
        internal string TmpStoragePath;
        /// <summary>
        /// These lists fill in the order the reader raises its events.
        /// </summary>
        internal List<PartitionInfo> Partitions = new List<PartitionInfo>();
        internal List<SysFolder> Folders = new List<SysFolder>();
        internal List<SysFile> Files = new List<SysFile>();
        internal List<int> Percents = new List<int>();

        /// <summary>
        /// Single throws when no file, or more than one, has the name; where a name repeats, tests
        /// count with Where instead.
        /// </summary>
        internal SysFile File(string p_strName)
        {
            return Files.Single(f => f.Name == p_strName);
        }

        internal SysFolder Folder(string p_strName)
        {
            return Folders.Single(f => f.Name == p_strName);
        }

        /// <summary>opens an image through the factory the host uses, and scans it with every file let through</summary>
        internal static ScanResult Scan(IStorageFactory p_objFactory, string p_strImage, SCAN_MODE p_enmMode = SCAN_MODE.NORMAL, Action<ScanResult> p_onFolder = null, Action<ScanResult> p_onFile = null)
        {
            // All handlers are attached before Scan, since the events fire while Scan runs.
            ScanResult objResult = new ScanResult();
            // CreateInstance's result is used without a null check, so a factory that rejects the
            // image makes the test fail with a null reference.
            objResult.Reader = p_objFactory.CreateInstance(new StorageParams { FileSystemReaderParams = new FileSystemReaderParams { DriveFilePath = p_strImage } });
            objResult.Reader.ePartitionFound += p => objResult.Partitions.Add(p);
            // The callback runs after the item is added, so it sees the folder in the list. The
            // stop test uses this hook to call StopScan from inside the scan.
            objResult.Reader.eFolderFound += f => { objResult.Folders.Add(f); if (p_onFolder != null) p_onFolder(objResult); };
            objResult.Reader.eFileFound += f => { objResult.Files.Add(f); if (p_onFile != null) p_onFile(objResult); };
            objResult.Reader.eUpdatePercent += p => objResult.Percents.Add(p);
            // Every scan gets its own temporary storage folder, so files saved by one scan never
            // meet another's.
            objResult.Scanned = objResult.Reader.Scan(new FSReaderScanParams { ScanFilter = new SCAN_FILTER { ALL = true }, ScanMode = p_enmMode, TmpStoragePath = TestFolder.Create() });
            return objResult;
        }

        /// <summary>the whole content of a file, read through the reader in pieces of p_intPiece bytes</summary>
        internal byte[] ReadAll(SysFile p_objFile, int p_intPiece)
        {
            // Bytes gather in a list because the buffer Read returns may be longer than the count
            // it reports.
            List<byte> lstBytes = new List<byte>();
            // The offset steps by p_intPiece, not by intRead, so this relies on every read but the
            // last filling its piece. For example, 20000 bytes in 4096-byte pieces read at 0,
            // 4096, 8192, 12288 and 16384, and the last call returns 3616.
            for (long lngOffset = 0; lngOffset < p_objFile.ActualSize; lngOffset += p_intPiece)
            {
                byte[] arrBuffer;
                int intRead = Reader.Read(p_objFile.FileID, out arrBuffer, lngOffset, p_intPiece);
                // Take(intRead) trims what the buffer holds beyond the bytes actually read.
                lstBytes.AddRange(arrBuffer.Take(intRead));
            }
            return lstBytes.ToArray();
        }
    }

    /// <summary>
    /// The fixture instance is passed to the constructor and kept for all tests.
    /// </summary>
    public class DDReaderTests : IClassFixture<Fat32Images>
    {
        private readonly Fat32Images m_objImages;

        public DDReaderTests(Fat32Images p_objImages)
        {
            m_objImages = p_objImages;
        }

        /// <summary>
        /// The same expectations hold whether the file system sits bare in the image or inside an
        /// MBR partition.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Scan_ReportsThePartitionFoldersAndFilesWithInImagePaths(bool p_blnMbrDisk)
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), p_blnMbrDisk ? m_objImages.Disk : m_objImages.Volume);

            Assert.True(objScan.Scanned);
            Assert.Equal(new[] { "Device0" }, objScan.Partitions.Select(p => p.PartitionLabel));
            string strImage = p_blnMbrDisk ? "disk.dd" : "fat32.img";
            // FolderPath starts with a backslash, then the image's file name, the partition label
            // and Root-Folder0.
            Assert.Contains(@"\" + strImage + @"\Device0\Root-Folder0\Mail\Inner Folder", objScan.Folders.Select(f => f.FolderPath));
            // Ordinal order puts '?' (0x3F) before capital letters, so "?ONE.MSG" comes first and
            // "Long File Name.eml" precedes "Outlook Archive.pst".
            Assert.Equal(new[] { "?ONE.MSG", "B.BIN", "DEEP.TXT", "Long File Name.eml", "Outlook Archive.pst" },
                objScan.Files.Where(f => f.Name != "?.BIN").Select(f => f.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.True(objScan.File("?ONE.MSG").Deleted);
            // Unlike FolderPath, FilePath[0] carries neither the image name nor the partition
            // label.
            Assert.Equal(@"\Root-Folder0\Mail\Inner Folder\DEEP.TXT", objScan.File("DEEP.TXT").FilePath[0]);
            Assert.Equal(20000, objScan.File("Outlook Archive.pst").ActualSize);
            // More than one offset run means the file's clusters are not contiguous, so reads must
            // follow the chain.
            Assert.True(objScan.File("Outlook Archive.pst").Offsets.Count > 1, "the .pst should be fragmented");
            // The image is built during the test run, so the last access date is expected to be
            // today.
            Assert.Equal(DateTime.Today, objScan.File("B.BIN").LastAccess.Date);
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.Source, "Outlook Archive.pst")), objScan.ReadAll(objScan.File("Outlook Archive.pst"), 4096));
        }

        [Fact]
        public void Read_AtAnyOffset_FollowsTheFragmentsAndStopsAtTheEnd()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk);
            SysFile objPst = objScan.File("Outlook Archive.pst");
            byte[] arrSource = File.ReadAllBytes(Path.Combine(m_objImages.Source, "Outlook Archive.pst"));

            // Pieces of 700 bytes are not a power of two, so most reads start and end inside a
            // sector. 20000 bytes take 29 reads, the last returning 400 bytes.
            Assert.Equal(arrSource, objScan.ReadAll(objPst, 700));
            byte[] arrBuffer;
            // A read from 2900 to 3899 lies wholly inside the file, so the full 1000 bytes come
            // back.
            Assert.Equal(1000, objScan.Reader.Read(objPst.FileID, out arrBuffer, 2900, 1000));
            Assert.Equal(arrSource.Skip(2900).Take(1000), arrBuffer);
            // Only 100 bytes remain after offset 19900 of 20000, so the count is capped at 100
            // even though 1000 were asked for.
            Assert.Equal(100, objScan.Reader.Read(objPst.FileID, out arrBuffer, 19900, 1000));
            Assert.Equal(arrSource.Skip(19900), arrBuffer.Take(100));

            // The overload of Read without a FileID reads from FileToPreview, so that property
            // must be set first.
            objScan.Reader.FileToPreview = objScan.File("DEEP.TXT");
            objScan.Reader.Read(out arrBuffer, 5, 4);
            Assert.Equal("text", System.Text.Encoding.ASCII.GetString(arrBuffer));
        }

        [Fact]
        public void ScanWithSaving_WritesEachFileWholeAndSetsItsFolderPath()
        {
            // In this mode, each file is saved during the scan and its SavedFilePath points to the
            // copy.
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk, SCAN_MODE.SCAN_GET_PROPERTIES_STREAM);

            SysFile objPst = objScan.File("Outlook Archive.pst");
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.Source, "Outlook Archive.pst")), File.ReadAllBytes(objPst.SavedFilePath));
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.Source, "Mail", "Inner Folder", "deep.txt")), File.ReadAllBytes(objScan.File("DEEP.TXT").SavedFilePath));
            // A file's FolderPath is its parent folder's path, including the image and partition
            // prefix.
            Assert.Equal(@"\disk.dd\Device0\Root-Folder0\Mail", objScan.File("Long File Name.eml").FolderPath);

            SaveFileParam objParam = new SaveFileParam { m_objFile = objPst, m_strTmpStoragePath = TestFolder.Create() };
            // SaveFile is called on the first file-system reader that DDReader holds; it reports
            // where the copy went in m_strSavedFilePath.
            Assert.True(((DDReader)objScan.Reader).LstFileSystRedr[0].SaveFile(objParam));
            Assert.Equal(File.ReadAllBytes(objPst.SavedFilePath), File.ReadAllBytes(objParam.m_strSavedFilePath));
        }

        [Fact]
        public void GetFolderFiles_GetFiles_AndRootFiles_ReturnWhatTheScanFound()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            List<SysFile> lstRaised = new List<SysFile>();
            // This handler is attached after the scan, so it records only the events raised by the
            // calls below.
            objScan.Reader.eFileFound += f => lstRaised.Add(f);

            Assert.True(objScan.Reader.GetFolderFiles(objScan.Folder("Mail").FolderID));
            // Only files directly in Mail are raised; DEEP.TXT, in Mail's subfolder, is not.
            Assert.Equal(new[] { "Long File Name.eml" }, lstRaised.Select(f => f.Name));

            SysFile[] arrFiles = objScan.Reader.GetFiles(new[] { objScan.File("DEEP.TXT").FileID, objScan.File("B.BIN").FileID });
            // The files are expected in the order their IDs were given.
            Assert.Equal(new[] { "DEEP.TXT", "B.BIN" }, arrFiles.Select(f => f.Name));

            lstRaised.Clear();
            objScan.Reader.GetRootDirectoryFiles();
            Assert.Contains("Outlook Archive.pst", lstRaised.Select(f => f.Name));
            // Root files are listed without descending into subfolders.
            Assert.DoesNotContain("DEEP.TXT", lstRaised.Select(f => f.Name));
        }

        [Fact]
        public void Search_ByNameAndByDate_RaisesTheMatchingFiles()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            List<SysFile> lstRaised = new List<SysFile>();
            objScan.Reader.eFileFound += f => lstRaised.Add(f);
            List<object> lstFolders = objScan.Folders.Cast<object>().ToList();

            // The lower-case text is expected to match the mixed-case name "Long File Name.eml"
            // and nothing else.
            objScan.Reader.Search(new SearchReaderParams { FoldersToSearch = lstFolders, TextToSearch = "file name", FilterType = SearchFilterType.None });
            Assert.Equal(new[] { "Long File Name.eml" }, lstRaised.Select(f => f.Name));

            lstRaised.Clear();
            // A window of one day either side of now holds files made during this run.
            objScan.Reader.Search(new SearchReaderParams { FoldersToSearch = lstFolders, TextToSearch = "", FilterType = SearchFilterType.Modified, From = DateTime.Now.AddDays(-1), To = DateTime.Now.AddDays(1) });
            Assert.Contains("DEEP.TXT", lstRaised.Select(f => f.Name));
            lstRaised.Clear();
            // A window in the year 2000 is expected to match nothing, since every file was created
            // at test time.
            objScan.Reader.Search(new SearchReaderParams { FoldersToSearch = lstFolders, TextToSearch = "", FilterType = SearchFilterType.Created, From = new DateTime(2000, 1, 1), To = new DateTime(2001, 1, 1) });
            Assert.Empty(lstRaised);
        }

        [Fact]
        public void GetPartitions_OfAnMbrDiskAndOfAVolume_ListsTheScannedPartition()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk);

            PartitionInfo objPartition = objScan.Reader.GetPartitions().Single();
            // 1048576 is 2048 sectors of 512 bytes, the partition's start on the disk.
            Assert.Equal(1048576, objPartition.Offset);
            Assert.Equal(FileSystemType.FAT32X, objPartition.FileSystemType);
            Assert.Equal(new FileInfo(m_objImages.Volume).Length, objPartition.TotalSpace);

            ScanResult objVolume = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            PartitionInfo objDevice = objVolume.Reader.GetPartitions().Single();
            Assert.Equal("Device0", objDevice.PartitionLabel);
            // For a bare volume, the listed partition carries the same ID that the scanned
            // folders' IDs refer to.
            Assert.Equal(objVolume.Folder("Mail").FolderID.PartitionID.PartitionIdOrOffset, objDevice.PartitionID.PartitionIdOrOffset);
            Assert.Equal(new FileInfo(m_objImages.Volume).Length, objDevice.TotalSpace);
        }

        [Fact]
        public void StopScan_OnAnMbrDisk_EndsTheScanAtTheFirstFolder()
        {
            // StopScan is called from inside the first folder event.
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk, SCAN_MODE.NORMAL, r => r.Reader.StopScan());

            // The scan finds at least five files when it runs to the end, so a count below five
            // shows it stopped early.
            Assert.True(objScan.Files.Count < 5);
        }

        [Fact]
        public void Scan_OfTenThousandFoldersOnAWorkerThreadsStack_ReachesTheLastFolder()
        {
            string strVolume = Path.Combine(TestFolder.Create(), "folders.img");
            // This builds 100 top folders (P001 to P100), each holding 100 subfolders (C001 to
            // C100), on a FAT32 volume with 512-byte sectors and one sector per cluster. The `||
            // exit 1` ends the loop at the first failed mmd.
            DiskImages.Shell("truncate -s 64M '" + strVolume + "' && mkfs.vfat -F 32 -S 512 -s 1 '" + strVolume + "' >/dev/null"
                + " && mmd -i '" + strVolume + "' $(seq -f '::/P%03g' 1 100)"
                + " && for p in $(seq -f 'P%03g' 1 100); do mmd -i '" + strVolume + "' $(seq -f \"::/$p/C%03g\" 1 100) || exit 1; done");
            ScanResult objScan = null;
            // a host scans on a worker thread, which has a 1 MiB stack
            Thread objThread = new Thread(() => objScan = ScanResult.Scan(new DDReaderFactory(), strVolume), 1 << 20);
            objThread.Start();
            objThread.Join();

            Assert.Contains(@"\folders.img\Device0\Root-Folder0\P100\C100", objScan.Folders.Select(f => f.FolderPath));
        }

        [Fact]
        public void Scan_OfAVolumeWith4096ByteSectors_FindsAndReadsItsFiles()
        {
            string strFolder = TestFolder.Create();
            string strVolume = Path.Combine(strFolder, "sectors.img");
            File.WriteAllBytes(Path.Combine(strFolder, "big.pst"), DiskImages.Bytes(30000, 5));
            // This builds a volume with 4096-byte sectors, one per cluster, and copies the
            // 30000-byte file into /Mail.
            DiskImages.Shell("cd '" + strFolder + "' && truncate -s 300M sectors.img && mkfs.vfat -F 32 -S 4096 -s 1 sectors.img >/dev/null"
                + " && mmd -i sectors.img ::/Mail && mcopy -i sectors.img big.pst ::/Mail/");
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), strVolume);

            // The file is looked up under its upper-case name, and is read in six 5000-byte
            // pieces.
            Assert.Equal(File.ReadAllBytes(Path.Combine(strFolder, "big.pst")), objScan.ReadAll(objScan.File("BIG.PST"), 5000));
        }

        [Fact]
        public void ScanAgain_OnTheSameReader_RaisesEachFileOnceMore()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk);
            int intFirst = objScan.Files.Count;
            objScan.Files.Clear();

            // No ScanMode is set this time. The second scan on the same reader must raise as many
            // files as the first, neither none nor double.
            Assert.True(objScan.Reader.Scan(new FSReaderScanParams { ScanFilter = new SCAN_FILTER { ALL = true }, TmpStoragePath = TestFolder.Create() }));
            Assert.Equal(intFirst, objScan.Files.Count);
        }

        [Fact]
        public void Scan_OfThreeLogicalPartitions_FindsEachOfThem()
        {
            string strDisk = Path.Combine(TestFolder.Create(), "logical.dd");
            DiskImages.MakeLogicalDisk(strDisk, m_objImages.Volume, 3);
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), strDisk);

            // Each of the three logical partitions gets its own label in order.
            Assert.Equal(new[] { "Device0", "Device1", "Device2" }, objScan.Partitions.Select(p => p.PartitionLabel));
            // Each partition holds a copy of the volume, so DEEP.TXT appears three times; counting
            // avoids File(), which would throw.
            Assert.Equal(3, objScan.Files.Count(f => f.Name == "DEEP.TXT"));
        }

        [Fact]
        public void Scan_OfAPartitionBeyondOneTebibyte_FindsItsFiles()
        {
            string strDisk = Path.Combine(TestFolder.Create(), "large.dd");
            // 2^31 sectors of 512 bytes is 2^40 bytes, so this partition starts at
            // 1,099,512,676,352 bytes, one tebibyte plus one mebibyte in. Its sector number
            // exceeds the range of a signed 32-bit integer.
            long lngStart = (1L << 31) + 2048;
            long lngSectors = new FileInfo(m_objImages.Volume).Length / 512;
            // truncate makes the large file sparse, so only the MBR and the copied volume take
            // disk space.
            DiskImages.Shell("truncate -s " + (lngStart + lngSectors) * 512 + " '" + strDisk + "' && printf 'start=" + lngStart + ",size=" + lngSectors + ",type=c\\n' | sfdisk -q '" + strDisk + "'"
                + " && dd if='" + m_objImages.Volume + "' of='" + strDisk + "' bs=512 seek=" + lngStart + " conv=notrunc status=none"
                + " && printf 'Missing operating system' | dd of='" + strDisk + "' bs=1 seek=256 conv=notrunc status=none");
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), strDisk);

            Assert.Equal(lngStart * 512, objScan.Reader.GetPartitions().Single().Offset);
            Assert.Contains("DEEP.TXT", objScan.Files.Select(f => f.Name));
        }

        [Fact]
        public void Open_TakesOnlyTheImagesOwnSegments()
        {
            string strFolder = TestFolder.Create();
            // The folder is seeded with the image plus unrelated files whose names share its stem
            // or extension.
            string strImage = Path.Combine(strFolder, "evidence.001");
            File.Copy(m_objImages.Volume, strImage);
            File.WriteAllText(Path.Combine(strFolder, "notes.md"), "acquired by hand");
            File.WriteAllText(Path.Combine(strFolder, "evidence.001.txt"), "imager log");
            File.WriteAllText(Path.Combine(strFolder, "evidence.md5"), "d41d8cd98f00b204e9800998ecf8427e");
            string strAlone = Path.Combine(strFolder, "disk.img");
            File.Copy(m_objImages.Volume, strAlone);
            File.WriteAllText(Path.Combine(strFolder, "disk.bak"), "an older copy");

            foreach (string strPath in new[] { strImage, strAlone })
            {
                Assert.Contains("DEEP.TXT", ScanResult.Scan(new DDReaderFactory(), strPath).Files.Select(f => f.Name));
                byte[] arrTail;
                // Asking for 70000 bytes at 300 bytes before the end must yield just 300, so no
                // neighbouring file's bytes are read as further segments.
                Assert.Equal(300, new TORTEZA.DDStreamReader.DDStreamReader(strPath, 0).Read(out arrTail, new FileInfo(strPath).Length - 300, 70000));
            }
        }

        [Fact]
        public void Fat32ScanState_SurvivesSerializeAndDeSerialize()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            string strState = Path.Combine(TestFolder.Create(), "fat32.state");
            // This stores the state of the first file-system reader that DDReader holds.
            Assert.True(((DDReader)objScan.Reader).LstFileSystRedr[0].Serialize(strState));

            FAT32Reader objRestored = new FAT32Reader();
            Assert.True(objRestored.DeSerialize(strState));

            // The folder ID comes from the original scan and is used on a fresh reader built only
            // from the stored state.
            object[] arrObjects = objRestored.GetFolderObjects(objScan.Folder("Mail").FolderID);
            Assert.Contains("Long File Name.eml", arrObjects.OfType<SysFile>().Select(f => f.Name));
            // The folder's objects include both files and subfolders.
            Assert.Contains("Inner Folder", arrObjects.OfType<SysFolder>().Select(f => f.Name));
        }

        /// <summary>a type that is no file system item nor plain value; notes when a stream builds it</summary>
        [Serializable]
        public class ForeignState
        {
            /// <summary>
            /// This flag is static because deserialization builds its own instance; it turns true
            /// only if such an instance is built.
            /// </summary>
            internal static bool Built;

            /// <summary>
            /// BinaryFormatter calls an [OnDeserialized] method once it has finished building the
            /// object.
            /// </summary>
            [OnDeserialized]
            private void OnBuilt(StreamingContext p_objContext)
            {
                Built = true;
            }
        }

        [Fact]
        public void StoredStateAndObjectStrings_BuildOnlyItemTypes()
        {
            ObjectConverter objConverter = new ObjectConverter();
            // A SysFile survives the round trip through ObjectToString and StringToObject with its
            // Name intact.
            Assert.Equal("Long File Name.eml", ((SysFile)objConverter.StringToObject(objConverter.ObjectToString("x", new SysFile { Name = "Long File Name.eml" }))).Name);

            // The flag is reset once here; both the string round trip and the stored file below
            // must leave it false.
            ForeignState.Built = false;
            Assert.Null(objConverter.StringToObject(objConverter.ObjectToString("x", new ForeignState())));
            string strState = Path.Combine(TestFolder.Create(), "foreign.state");
            using (FileStream objStream = File.Create(strState))
                new BinaryFormatter().Serialize(objStream, new ForeignState());
            // A state file written by BinaryFormatter that holds a ForeignState must be rejected.
            Assert.False(new FAT32Reader().DeSerialize(strState));
            // Built still being false shows the object was never built, not merely thrown away
            // after being built.
            Assert.False(ForeignState.Built);
        }
    }
}

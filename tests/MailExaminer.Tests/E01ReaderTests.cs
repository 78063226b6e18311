using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QUABEVIK.Libewfcs;
using QUABEVIK.Libewfcs.StreamService;
using TORTEZA.E01Reader;
using TORTEZA.FileSystemItems;
using Xunit;

namespace MailExaminer.Tests
{
    /// <summary>E01 sets made with ewfacquire from a FAT32 volume and from an MBR disk with a FAT32 and an NTFS partition</summary>
    public class E01Images
    {
        /// <summary>
        /// The paths of the raw sources; the set fields below hold paths of acquired .E01 files.
        /// </summary>
        public readonly string FatSource;
        public readonly string NtfsSource;
        public readonly string TwoPartitionDisk;
        public readonly string VolumeCompressed;
        public readonly string VolumeSegmented;
        public readonly string DiskCompressed;
        public readonly string LogicalDisk;

        public E01Images()
        {
            // Each image goes into a fresh folder of its own, so file names never collide.
            string strVolume = Path.Combine(TestFolder.Create(), "fat32.img");
            FatSource = DiskImages.MakeFat32Volume(strVolume);
            string strNtfs = Path.Combine(TestFolder.Create(), "ntfs.img");
            NtfsSource = DiskImages.MakeNtfsVolume(strNtfs);
            TwoPartitionDisk = Path.Combine(TestFolder.Create(), "two.img");
            // A 64 MiB disk gets the FAT32 volume and then the NTFS volume as its two partitions,
            // each with the given partition type. The scan test expects them at 1 MiB and 41 MiB,
            // 40 MiB and 20 MiB long.
            DiskImages.MakeMbrDisk(TwoPartitionDisk, 64L << 20, Tuple.Create(strVolume, "c"), Tuple.Create(strNtfs, "7"));

            // Three partitions are made from the same FAT32 volume, so each of its files appears
            // three times.
            LogicalDisk = Path.Combine(TestFolder.Create(), "logical.img");
            DiskImages.MakeLogicalDisk(LogicalDisk, strVolume, 3);
            // The field first holds the raw image and then the path of the set acquired from it.
            LogicalDisk = Acquire(LogicalDisk, "-c fast");

            VolumeCompressed = Acquire(strVolume, "-c best");
            // 8 MiB segments split the volume over .E01, .E02 and so on.
            VolumeSegmented = Acquire(strVolume, "-c none -S 8MiB");
            DiskCompressed = Acquire(TwoPartitionDisk, "-c fast -S 1MiB");
        }

        private static string Acquire(string p_strRaw, string p_strOptions)
        {
            // Every set is named "evidence", so each one needs its own folder. The scans expect
            // paths under \evidence.E01.
            string strTarget = Path.Combine(TestFolder.Create(), "evidence");
            // -u runs without prompts and -q keeps output quiet. Paths are single-quoted for the
            // shell, so they must not contain a quote.
            DiskImages.Shell("ewfacquire -u -q " + p_strOptions + " -t '" + strTarget + "' '" + p_strRaw + "'");
            // ewfacquire adds .E01 to the target name for the first segment.
            return strTarget + ".E01";
        }
    }

    public class E01ReaderTests : IClassFixture<E01Images>
    {
        private readonly E01Images m_objImages;

        public E01ReaderTests(E01Images p_objImages)
        {
            m_objImages = p_objImages;
        }

        [Fact]
        public void ImageStream_GivesTheAcquiredMediaByteForByte_AcrossChunksAndSegments()
        {
            // Without a second segment, the reads below would never cross a segment boundary.
            Assert.True(File.Exists(Path.ChangeExtension(m_objImages.VolumeSegmented, ".E02")));
            byte[] arrRaw = File.ReadAllBytes(m_objImages.TwoPartitionDisk);
            foreach (string strSet in new[] { m_objImages.DiskCompressed, m_objImages.VolumeSegmented })
            {
                EWFSegmentFileStreamProvider objProvider = new EWFSegmentFileStreamProvider();
                using (EWFImageStream objStream = new EWFImageStream(new EWFImageReader(objProvider, strSet)))
                {
                    byte[] arrMedia = new byte[objStream.Length];
                    objStream.Seek(0, SeekOrigin.Begin);
                    Assert.Equal(arrMedia.Length, objStream.Read(arrMedia, 0, arrMedia.Length));
                    // Only the disk set comes from the two-partition raw image. The segmented set
                    // holds the FAT32 volume, so comparing it with arrRaw would fail.
                    if (strSet == m_objImages.DiskCompressed)
                        Assert.True(arrRaw.SequenceEqual(arrMedia));
                    // A read that runs past the end must return just the 10 bytes left, without
                    // failing or padding.
                    objStream.Seek(arrMedia.Length - 10, SeekOrigin.Begin);
                    Assert.Equal(10, objStream.Read(new byte[100], 0, 100));
                }
                objProvider.Close();
            }
        }

        [Fact]
        public void ImageReader_RefusesAFileThatIsNoEwfSet()
        {
            string strFake = Path.Combine(TestFolder.Create(), "fake.E01");
            File.WriteAllBytes(strFake, DiskImages.Bytes(4096, 5));

            // A file that exists but is not an EWF set must be told apart from a path that does
            // not exist.
            Assert.Throws<InvalidDataException>(() => new EWFImageReader(new EWFSegmentFileStreamProvider(), strFake));
            Assert.Throws<FileNotFoundException>(() => new EWFImageReader(new EWFSegmentFileStreamProvider(), Path.Combine(TestFolder.Create(), "none.E01")));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Scan_OfAVolumeSet_ReportsItsFilesAndReadsThemWhole(bool p_blnCompressed)
        {
            ScanResult objScan = ScanResult.Scan(new E01ReaderFactory(), p_blnCompressed ? m_objImages.VolumeCompressed : m_objImages.VolumeSegmented);

            Assert.True(objScan.Scanned);
            Assert.Equal(new[] { "Device0" }, objScan.Partitions.Select(p => p.PartitionLabel));
            // A path starts with the set's file name, then the device label, then Root-Folder with
            // the device index.
            Assert.Contains(@"\evidence.E01\Device0\Root-Folder0\Mail\Inner Folder", objScan.Folders.Select(f => f.FolderPath));
            PartitionInfo objDevice = objScan.Reader.GetPartitions().Single();
            Assert.Equal("Device0", objDevice.PartitionLabel);
            Assert.Equal(objScan.Folder("Mail").FolderID.PartitionID.PartitionIdOrOffset, objDevice.PartitionID.PartitionIdOrOffset);
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.FatSource, "Outlook Archive.pst")), objScan.ReadAll(objScan.File("Outlook Archive.pst"), 3000));
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.FatSource, "Mail", "Inner Folder", "deep.txt")), objScan.ReadAll(objScan.File("DEEP.TXT"), 3000));
        }

        [Fact]
        public void Scan_OfAPartitionedDisk_ReportsBothFileSystems_AndSavesTheirFiles()
        {
            ScanResult objScan = ScanResult.Scan(new E01ReaderFactory(), m_objImages.DiskCompressed, SCAN_MODE.DUMP);

            Assert.Equal(new[] { "Device0", "Device1" }, objScan.Partitions.Select(p => p.PartitionLabel));
            // Offsets are in bytes: the FAT32 partition starts at 1 MiB and the NTFS partition 40
            // MiB after it.
            Assert.Equal(new long[] { 1048576, 1048576 + 40L * 1024 * 1024 }, objScan.Reader.GetPartitions().Select(p => p.Offset));
            Assert.Equal(new long[] { 40L << 20, 20L << 20 }, objScan.Reader.GetPartitions().Select(p => p.TotalSpace));
            // Progress must reach exactly 100 and report some value between 50 and 100, so it
            // advances across both partitions instead of jumping to the end.
            Assert.Equal(100, objScan.Percents.Last());
            Assert.Contains(objScan.Percents, p => p > 50 && p < 100);
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.FatSource, "Outlook Archive.pst")), File.ReadAllBytes(objScan.File("Outlook Archive.pst").SavedFilePath));
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.NtfsSource, "Mail", "big.pst")), File.ReadAllBytes(objScan.File("big.pst").SavedFilePath));
            Assert.Equal(File.ReadAllBytes(Path.Combine(m_objImages.NtfsSource, "Mail", "small.eml")), objScan.ReadAll(objScan.File("small.eml"), 100));
            Assert.Equal(@"\evidence.E01\Device1\Root-Folder1\Mail", objScan.File("small.eml").FolderPath);
        }

        [Fact]
        public void FolderFiles_FilesById_RootFiles_AndSearch()
        {
            ScanResult objScan = ScanResult.Scan(new E01ReaderFactory(), m_objImages.VolumeCompressed);
            SysFile objDeep = objScan.File("DEEP.TXT");
            List<SysFile> lstRaised = new List<SysFile>();
            // This is subscribed after the scan, so only the calls below add to lstRaised.
            objScan.Reader.eFileFound += f => lstRaised.Add(f);

            Assert.True(objScan.Reader.GetFolderFiles(objScan.Folder("Inner Folder").FolderID));
            Assert.Equal(new[] { "DEEP.TXT" }, lstRaised.Select(f => f.Name));
            Assert.Equal("DEEP.TXT", objScan.Reader.GetFiles(new[] { objDeep.FileID }).Single().Name);

            lstRaised.Clear();
            objScan.Reader.GetRootDirectoryFiles();
            Assert.Contains("B.BIN", lstRaised.Select(f => f.Name));

            lstRaised.Clear();
            // "archive" must match "Outlook Archive.pst" whatever the case. The date range runs to
            // tomorrow so that files made by the fixture fall inside it.
            objScan.Reader.Search(new SearchReaderParams { FoldersToSearch = objScan.Folders.Cast<object>().ToList(), TextToSearch = "archive", FilterType = SearchFilterType.None, From = new DateTime(2000, 1, 1), To = DateTime.Now.AddDays(1) });
            Assert.Equal(new[] { "Outlook Archive.pst" }, lstRaised.Select(f => f.Name));
        }

        [Fact]
        public void StopScan_OnAPartitionedDisk_EndsTheScan()
        {
            // big.pst is on the second partition, the NTFS one, so a stopped scan must not reach
            // it.
            ScanResult objScan = ScanResult.Scan(new E01ReaderFactory(), m_objImages.DiskCompressed, SCAN_MODE.NORMAL, r => r.Reader.StopScan());

            Assert.DoesNotContain("big.pst", objScan.Files.Select(f => f.Name));
        }

        [Fact]
        public void Scan_OfThreeLogicalPartitions_FindsEachOfThem()
        {
            ScanResult objScan = ScanResult.Scan(new E01ReaderFactory(), m_objImages.LogicalDisk);

            Assert.Equal(new[] { "Device0", "Device1", "Device2" }, objScan.Partitions.Select(p => p.PartitionLabel));
            Assert.Equal(3, objScan.Files.Count(f => f.Name == "DEEP.TXT"));
        }

        [Fact]
        public void ScanAgain_OnTheSameReader_RaisesEachFileOnceMore()
        {
            ScanResult objScan = ScanResult.Scan(new E01ReaderFactory(), m_objImages.VolumeCompressed);
            int intFirst = objScan.Files.Count;
            // The list is cleared so the second count holds only what the repeated scan raises.
            // The reader must not skip files it has already reported.
            objScan.Files.Clear();

            Assert.True(objScan.Reader.Scan(new FSReaderScanParams { ScanFilter = new SCAN_FILTER { ALL = true }, TmpStoragePath = TestFolder.Create() }));
            Assert.Equal(intFirst, objScan.Files.Count);
        }

        [Fact]
        public void Scan_OfAFileWrittenBeforeItsFolder_GivesItItsFolderPath()
        {
            string strFolder = TestFolder.Create();
            string strMount = TestFolder.Create();
            // The file is made in the root and then moved into a folder created after it, so the
            // file is older than its parent. Its path must still resolve to Later.
            DiskImages.Shell("cd '" + strFolder + "' && truncate -s 8M moved.img && mkntfs -F -q -Q moved.img 2>/dev/null && ntfs-3g moved.img '" + strMount + "'"
                + " && echo mail > '" + strMount + "/moved.eml' && mkdir '" + strMount + "/Later' && mv '" + strMount + "/moved.eml' '" + strMount + "/Later/'"
                + " && umount '" + strMount + "' && ewfacquire -u -q -c fast -t evidence moved.img >/dev/null");

            ScanResult objScan = ScanResult.Scan(new E01ReaderFactory(), Path.Combine(strFolder, "evidence.E01"));

            Assert.Equal(@"\evidence.E01\Device0\Root-Folder0\Later", objScan.File("moved.eml").FolderPath);
        }
    }
}

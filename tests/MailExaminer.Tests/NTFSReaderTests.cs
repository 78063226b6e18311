/*
 * Checks the NTFS reader against generated images: a bare NTFS volume and an MBR disk built around
 * that volume. The NtfsImages fixture builds both once per test class. It keeps the source folder
 * whose files went into the volume, so tests can compare bytes read from the image with the
 * originals. ScanResult.Scan runs a full scan through a DDReaderFactory and gathers the found
 * files and folders. Tests then read files at offsets, list folders, query partitions, stop a scan
 * early or save and restore the reader state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORTEZA.DDReader;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemReader;
using TORTEZA.NTFSReader;
using Xunit;

namespace MailExaminer.Tests
{
    /// <summary>
    /// used through IClassFixture, so xUnit makes the images once and hands the same instance to
    /// every test in the class.
    /// </summary>
    public class NtfsImages
    {
        public readonly string Source;
        public readonly string Volume;
        public readonly string Disk;

        public NtfsImages()
        {
            Volume = Path.Combine(TestFolder.Create(), "ntfs.img");
            // MakeNtfsVolume returns the folder whose contents were written into the volume;
            // SourceBytes reads the originals from it.
            Source = DiskImages.MakeNtfsVolume(Volume);
            Disk = Path.Combine(TestFolder.Create(), "disk.img");
            // a disk of 24 << 20 bytes, i.e. 24 MiB, holding the volume image as a partition; the
            // partition test expects that partition at offset 1048576.
            DiskImages.MakeMbrDisk(Disk, 24L << 20, Tuple.Create(Volume, "7"));
        }

        internal byte[] SourceBytes(string p_strPath)
        {
            return File.ReadAllBytes(Path.Combine(Source, p_strPath));
        }
    }

    public class NTFSReaderTests : IClassFixture<NtfsImages>
    {
        private readonly NtfsImages m_objImages;

        public NTFSReaderTests(NtfsImages p_objImages)
        {
            m_objImages = p_objImages;
        }

        private static SysFile FileAt(ScanResult p_objScan, string p_strPath)
        {
            // FilePath holds one path per hard link (the last assertions of the folder test show
            // two), so this finds the single file having a path equal to the given one.
            return p_objScan.Files.Single(f => f.FilePath.Contains(p_strPath));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Scan_ReportsTheTreeWithBackslashPaths_AndEveryFileReadsWhole(bool p_blnMbrDisk)
        {
            // the theory runs once on the bare volume and once on the MBR disk; in both cases the
            // folder path starts with the image file name and Device0.
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), p_blnMbrDisk ? m_objImages.Disk : m_objImages.Volume);

            Assert.True(objScan.Scanned);
            Assert.Equal(@"\" + Path.GetFileName(p_blnMbrDisk ? m_objImages.Disk : m_objImages.Volume) + @"\Device0\Root-Folder0\Mail\Sub Folder",
                objScan.Folder("Sub Folder").FolderPath);
            // entries the scan finds although they are deleted are reported with Deleted set,
            // while live ones are not.
            Assert.True(objScan.Folder("OldDir").Deleted);
            Assert.False(objScan.Folder("Mail").Deleted);
            Assert.True(objScan.File("gone.eml").Deleted);
            // exactly one big.pst, so the scan must not report a file twice.
            Assert.Equal(1, objScan.Files.Count(f => f.Name == "big.pst"));
            // small.eml's data sits inside its MFT record, while big.pst must have more than one
            // run in Offsets.
            Assert.True(objScan.File("small.eml").IsDataResident);
            Assert.True(objScan.File("big.pst").Offsets.Count > 1, "big.pst should be fragmented");
            // each file is read whole in 65536-byte chunks and compared with its source, whose
            // path uses forward slashes.
            foreach (string strPath in new[] { @"Mail\big.pst", @"Mail\small.eml", @"Mail\Sub Folder\deep.msg", @"Mail\Sub Folder\Outlook.pst", "noext", "b.bin" })
                Assert.Equal(m_objImages.SourceBytes(strPath.Replace('\\', '/')), objScan.ReadAll(FileAt(objScan, @"\Root-Folder0\" + strPath), 65536));
        }

        [Fact]
        public void Read_AtAnyOffset_AcrossRunsAndInsideResidentData()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk);
            byte[] arrBig = m_objImages.SourceBytes("Mail/big.pst");
            SysFile objBig = objScan.File("big.pst");
            // Sizes[0] is the byte length of the first run, so the offsets below fall inside it,
            // straddle its end and lie beyond it.
            long lngFirstRun = objBig.Sizes[0];
            byte[] arrBuffer;

            foreach (long lngOffset in new[] { 100, lngFirstRun - 50, lngFirstRun + 4000, 299990 })
            {
                int intRead = objScan.Reader.Read(objBig.FileID, out arrBuffer, lngOffset, 5000);
                // only intRead bytes are compared, so a short read near the end of the file still
                // has to match the source.
                Assert.Equal(arrBig.Skip((int)lngOffset).Take(5000), arrBuffer.Take(intRead));
            }
            // seven bytes from offset 6 of the resident small.eml come back whole from the
            // record's data.
            Assert.Equal(7, objScan.Reader.Read(objScan.File("small.eml").FileID, out arrBuffer, 6, 7));
            Assert.Equal("residen", System.Text.Encoding.ASCII.GetString(arrBuffer));
        }

        [Fact]
        public void ScanWithSaving_SavesEveryFile_EvenThreeOfTheSameName()
        {
            // in this mode each file is saved to SavedFilePath; the three files named Outlook.pst
            // in different folders must each keep their own bytes.
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk, SCAN_MODE.SCAN_GET_PROPERTIES_STREAM);

            foreach (string strPath in new[] { @"Outlook.pst", @"Mail\Outlook.pst", @"Mail\Sub Folder\Outlook.pst", @"Mail\big.pst", @"Mail\small.eml" })
            {
                SysFile objFile = FileAt(objScan, @"\Root-Folder0\" + strPath);
                Assert.Equal(m_objImages.SourceBytes(strPath.Replace('\\', '/')), File.ReadAllBytes(objFile.SavedFilePath));
            }
        }

        [Fact]
        public void FolderFiles_FilesById_AndHardLinkPaths()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            SysFile objSmall = objScan.File("small.eml");
            SysFile objLinked = objScan.File("deep.msg");
            List<SysFile> lstRaised = new List<SysFile>();
            // eFileFound collects the files that each GetFolderFiles call raises.
            objScan.Reader.eFileFound += f => lstRaised.Add(f);

            Assert.True(objScan.Reader.GetFolderFiles(objScan.Folder("Sub Folder").FolderID));
            Assert.Equal(new[] { "Outlook.pst", "deep.msg" }, lstRaised.Select(f => f.Name).OrderBy(n => n, StringComparer.Ordinal));
            long lngSubOutlook = lstRaised.Single(f => f.Name == "Outlook.pst").FileID.FileNodeNumber;
            lstRaised.Clear();
            Assert.True(objScan.Reader.GetFolderFiles(objScan.Folder("Mail").FolderID));
            Assert.Equal(4, lstRaised.Count);
            // Mail's listing has four files and none of them is the Outlook.pst of Sub Folder, so
            // a folder does not list its subfolder's files.
            Assert.DoesNotContain(lngSubOutlook, lstRaised.Select(f => f.FileID.FileNodeNumber));

            SysFile[] arrFiles = objScan.Reader.GetFiles(new[] { objSmall.FileID });
            Assert.Equal("small.eml", arrFiles.Single().Name);

            // deep.msg is hard-linked into both folders, so the one file carries both paths.
            Assert.Equal(new[] { @"\Root-Folder0\Mail\deep.msg", @"\Root-Folder0\Mail\Sub Folder\deep.msg" }, objLinked.FilePath.OrderBy(p => p));
            // the root lists its subfolder, though its system files came first
            Assert.Contains("Mail", ((DDReader)objScan.Reader).LstFileSystRedr[0].GetFolderObjects(objScan.Folder("Root-Folder0").FolderID).OfType<SysFolder>().Select(f => f.Name));
        }

        [Fact]
        public void PartitionInfo_OfTheVolume_AndOfTheDisk()
        {
            ScanResult objVolume = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            PartitionInfo objInfo = objVolume.Reader.GetPartitions().Single();
            Assert.Equal(FileSystemType.NTFS, objInfo.FileSystemType);
            // the volume's total space is expected to be its file length less 512 bytes.
            Assert.Equal(new FileInfo(m_objImages.Volume).Length - 512, objInfo.TotalSpace);

            ScanResult objDisk = ScanResult.Scan(new DDReaderFactory(), m_objImages.Disk);
            // on the disk, the single partition begins at 1 MiB.
            Assert.Equal(1048576, objDisk.Reader.GetPartitions().Single().Offset);
        }

        [Fact]
        public void StopScan_AtAFileInThePassOverTheMft_EndsIt()
        {
            // the callback given to Scan stops the reader once two files have been gathered, and
            // fewer than five files shows the pass ended early.
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume, SCAN_MODE.NORMAL, null, r => { if (r.Files.Count == 2) r.Reader.StopScan(); });

            Assert.True(objScan.Files.Count < 5);
        }

        [Fact]
        public void GetAllFiles_GoesPastNamesWithoutADot()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            // the DDReader holds a list of file-system readers, and the bare volume yields exactly
            // one.
            IFileSystemReader objNtfs = ((DDReader)objScan.Reader).LstFileSystRedr.Single();
            List<SysFile> lstRaised = new List<SysFile>();
            objNtfs.eFileFoundEvent += f => lstRaised.Add(f);

            objNtfs.GetAllFiles();

            // big.pst must still be raised, although a name without a dot (noext) is also on the
            // volume.
            Assert.Contains("big.pst", lstRaised.Select(f => f.Name));
        }

        [Fact]
        public void ScanState_SurvivesSerializeAndDeSerialize()
        {
            ScanResult objScan = ScanResult.Scan(new DDReaderFactory(), m_objImages.Volume);
            string strState = Path.Combine(TestFolder.Create(), "ntfs.state");
            // Serialize writes the reader's state to a file; a new NTFSReader restored from it
            // answers a folder query using a folder ID from the first scan, without scanning
            // again.
            Assert.True(((DDReader)objScan.Reader).LstFileSystRedr[0].Serialize(strState));

            NTFSReader objRestored = new NTFSReader();
            Assert.True(objRestored.DeSerialize(strState));

            Assert.Contains("big.pst", objRestored.GetFolderObjects(objScan.Folder("Mail").FolderID).OfType<SysFile>().Select(f => f.Name));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;

namespace ExtractImage
{
    /// <summary>
    /// The host's part for a disk image: ExtractImage &lt;image&gt; &lt;out-folder&gt; scans the image, prints its partitions,
    /// folders and files, saves every file into the out-folder through the reader and shows the Export Report.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Main shows a Windows Forms report window, which needs a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Exit codes are 2 for bad usage or an unsupported image, 1 if any file failed to
            // save, and 0 if all were saved.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ExtractImage <image> <out-folder>");
                return 2;
            }
            log4net.Config.XmlConfigurator.Configure();
            // Full paths keep the reader, the report and the target paths from depending on the
            // current directory.
            string strImage = Path.GetFullPath(args[0]);
            string strOutFolder = Path.GetFullPath(args[1]);
            IStorageFactory objFactory = PickFactory(strImage);
            if (objFactory == null)
            {
                Console.Error.WriteLine("not a supported image: " + strImage);
                return 2;
            }

            FileSystemReaderParams objParams = new FileSystemReaderParams { DriveFilePath = strImage };
            IStorageReader objReader = objFactory.CreateInstance(new StorageParams { FileSystemReaderParams = objParams });
            if (objReader == null)
            {
                Console.Error.WriteLine("not a supported image: " + strImage);
                return 2;
            }
            // The handlers are attached before Scan so no event raised during it is missed.
            // lstFiles is filled only by eFileFound.
            List<SysFile> lstFiles = new List<SysFile>();
            objReader.ePartitionFound += p => Console.WriteLine("partition " + p.PartitionLabel);
            objReader.eFolderFound += f => Console.WriteLine("folder    " + f.FolderPath);
            objReader.eFileFound += f =>
            {
                lstFiles.Add(f);
                Console.WriteLine("file      " + InImagePath(f) + " (" + f.ActualSize + " bytes" + (f.Deleted ? ", deleted" : "") + ")");
            };
            // A new GUID folder per run keeps runs from sharing saved copies.
            string strTmp = Path.Combine(Path.GetTempPath(), "ExtractImage-" + Guid.NewGuid().ToString("N"));
            // the readers save each file into the temporary folder as they scan (SavedFilePath)
            bool blnScanned = objReader.Scan(new FSReaderScanParams { ScanFilter = new SCAN_FILTER { ALL = true }, ScanMode = SCAN_MODE.DUMP, TmpStoragePath = strTmp });
            // a logical evidence set hands its files out on request: all of them, written into the temporary folder
            IStorageReader2 objReader2 = objReader as IStorageReader2;
            if (objReader2 != null)
                objReader2.GetAllFiles(new StorageParams2 { Extraction_Path = strTmp, ScanMode = SCAN_MODE.IMAGE });
            Console.WriteLine("scan " + (blnScanned ? "done" : "failed") + ": " + lstFiles.Count + " files");

            Dictionary<SysFile, string> dictFailed = new Dictionary<SysFile, string>();
            HashSet<string> setTargets = new HashSet<string>();
            // For the in-image path \Docs\..\a.txt, the parts kept are Docs and a.txt, giving
            // <out-folder>\Docs\a.txt. A second file of that path with FileNodeNumber 12 becomes
            // <out-folder>\Docs\12_a.txt.
            foreach (SysFile objFile in lstFiles)
            {
                // the in-image path below the out-folder, without steps that would leave it
                string strTarget = Path.Combine(new[] { strOutFolder }.Concat(InImagePath(objFile).Split('\\', '/').Where(p => p.Length > 0 && p != "." && p != "..")).ToArray());
                // a second file of the same path (a deleted one beside a live one) gets its own name
                if (!setTargets.Add(strTarget))
                    strTarget = Path.Combine(Path.GetDirectoryName(strTarget), objFile.FileID.FileNodeNumber + "_" + Path.GetFileName(strTarget));
                if (!Save(objReader, objFile, strTarget))
                    dictFailed[objFile] = strTarget;
            }
            // The temporary folder must outlive the loop. Save uses a saved copy only while it
            // exists on disk, and otherwise reads the bytes through the reader.
            Console.WriteLine("saved " + (lstFiles.Count - dictFailed.Count) + ", failed " + dictFailed.Count + " into " + strOutFolder);
            // the copies the reader saved while scanning are in the out-folder now
            if (Directory.Exists(strTmp))
                Directory.Delete(strTmp, true);

            ExportModule.ExportReport objReport = new ExportModule.ExportReport();
            objReport.GetData(strImage, lstFiles.Count - dictFailed.Count, dictFailed.Count, strOutFolder);
            foreach (KeyValuePair<SysFile, string> objFailed in dictFailed)
                objReport.FailReport(InImagePath(objFailed.Key), objFailed.Value);
            // This blocks until the report window is closed, so the exit code is returned after
            // that.
            Application.Run(objReport);
            return dictFailed.Count == 0 ? 0 : 1;
        }

        private static IStorageFactory PickFactory(string p_strImage)
        {
            // The factory is chosen by extension alone, ignoring case. A path with no extension
            // gives an empty string and so null.
            switch (Path.GetExtension(p_strImage).ToLowerInvariant())
            {
                case ".dd":
                case ".img":
                case ".raw":
                case ".001":
                    return new TORTEZA.DDReader.DDReaderFactory();
                case ".e01":
                    return new TORTEZA.E01Reader.E01ReaderFactory();
                case ".dmg":
                case ".iso":
                    return new DMGReader.DMGReaderFactory();
                case ".l01":
                case ".lx01":
                    return new PrinoVex.Reader.ForensicImage.LEF.LEFReaderFactory();
                default:
                    return null;
            }
        }

        /// <summary>the file's path inside the image, folders joined with '\'</summary>
        private static string InImagePath(SysFile p_objFile)
        {
            // Uses the first entry of FilePath, and the bare name when that list is null or empty.
            return p_objFile.FilePath != null && p_objFile.FilePath.Count > 0 ? p_objFile.FilePath[0] : p_objFile.Name;
        }

        /// <summary>copies the file the reader saved while scanning, or else reads its bytes through the reader</summary>
        private static bool Save(IStorageReader p_objReader, SysFile p_objFile, string p_strTarget)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(p_strTarget));
                // The saved copy is preferred over reading, and an existing target is overwritten.
                if (!string.IsNullOrEmpty(p_objFile.SavedFilePath) && File.Exists(p_objFile.SavedFilePath))
                {
                    File.Copy(p_objFile.SavedFilePath, p_strTarget, true);
                    return true;
                }
                using (FileStream objOut = new FileStream(p_strTarget, FileMode.Create))
                {
                    long lngOffset = 0;
                    // A zero-size file skips the loop and ends up as an empty file.
                    while (lngOffset < p_objFile.ActualSize)
                    {
                        byte[] btBuffer;
                        // Reads at most 1 MiB at a time: 2,500,000 bytes come as 1,048,576 +
                        // 1,048,576 + 402,848. The value never exceeds 1 << 20, so it fits in an
                        // int.
                        int intWant = (int)Math.Min(1 << 20, p_objFile.ActualSize - lngOffset);
                        int intRead = p_objReader.Read(p_objFile.FileID, out btBuffer, lngOffset, intWant);
                        if (intRead <= 0)
                            return false;
                        objOut.Write(btBuffer, 0, intRead);
                        lngOffset += intRead;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("cannot save " + InImagePath(p_objFile) + ": " + ex.Message);
                return false;
            }
        }
    }
}

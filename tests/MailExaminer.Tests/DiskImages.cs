using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace MailExaminer.Tests
{
    /// <summary>
    /// Builds the disk images the reader tests read, from files it writes, with Debian's dosfstools, mtools and sfdisk.
    /// </summary>
    internal static class DiskImages
    {
        /// <summary>runs a shell command line; throws with its output when it fails</summary>
        internal static string Shell(string p_strCommand)
        {
            ProcessStartInfo objInfo = new ProcessStartInfo("bash", "-c \"" + p_strCommand.Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            objInfo.EnvironmentVariables["MTOOLS_SKIP_CHECK"] = "1";
            objInfo.EnvironmentVariables["PATH"] = "/usr/sbin:/sbin:" + Environment.GetEnvironmentVariable("PATH");
            using (Process objProcess = Process.Start(objInfo))
            {
                string strError = objProcess.StandardError.ReadToEndAsync().Result;
                string strOutput = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                if (objProcess.ExitCode != 0)
                    throw new InvalidOperationException(p_strCommand + " failed: " + strOutput + strError);
                return strOutput;
            }
        }

        /// <summary>random bytes of a given length, the same for the same seed</summary>
        internal static byte[] Bytes(int p_intLength, int p_intSeed)
        {
            byte[] arrBytes = new byte[p_intLength];
            new Random(p_intSeed).NextBytes(arrBytes);
            return arrBytes;
        }

        /// <summary>
        /// A FAT32 volume (512-byte clusters) with, in its root, B.BIN, "Outlook Archive.pst" (fragmented around B.BIN) and a
        /// deleted GONE.MSG; in Mail\ "Long File Name.eml"; in "Mail\Inner Folder\" deep.txt. Returns the source folder of
        /// those files (named as in the volume) and writes the volume to p_strImage.
        /// </summary>
        internal static string MakeFat32Volume(string p_strImage)
        {
            string strSource = TestFolder.Create();
            Directory.CreateDirectory(Path.Combine(strSource, "Mail", "Inner Folder"));
            File.WriteAllBytes(Path.Combine(strSource, "A.BIN"), Bytes(3000, 1));
            File.WriteAllBytes(Path.Combine(strSource, "B.BIN"), Bytes(5000, 2));
            File.WriteAllBytes(Path.Combine(strSource, "GONE.MSG"), Bytes(700, 3));
            File.WriteAllBytes(Path.Combine(strSource, "Outlook Archive.pst"), Bytes(20000, 4));
            File.WriteAllText(Path.Combine(strSource, "Mail", "Long File Name.eml"), "Subject: hello\r\n\r\nbody\r\n");
            File.WriteAllText(Path.Combine(strSource, "Mail", "Inner Folder", "deep.txt"), "deep text\n");
            string i = "-i '" + p_strImage + "' ";
            Shell("cd '" + strSource + "' && truncate -s 40M '" + p_strImage + "' && mkfs.vfat -F 32 -S 512 -s 1 -n TESTVOL '" + p_strImage + "'"
                + " && mcopy " + i + "A.BIN B.BIN GONE.MSG ::/ && mdel " + i + "::/A.BIN"
                // FSInfo's next-free hint set to unknown, so that the .pst fills A.BIN's hole first and goes on after B.BIN
                + " && printf '\\xff\\xff\\xff\\xff' | dd of='" + p_strImage + "' bs=1 seek=1004 conv=notrunc status=none"
                + " && mcopy " + i + "'Outlook Archive.pst' ::/"
                + " && mmd " + i + "::/Mail '::/Mail/Inner Folder' && mcopy " + i + "'Mail/Long File Name.eml' ::/Mail/"
                + " && mcopy " + i + "'Mail/Inner Folder/deep.txt' '::/Mail/Inner Folder/' && mdel " + i + "::/GONE.MSG");
            File.Delete(Path.Combine(strSource, "A.BIN"));
            return strSource;
        }

        /// <summary>
        /// An MBR disk image holding p_strVolume as its first partition at 1 MiB, of the given MBR type, with the boot-code
        /// text of a Windows MBR.
        /// </summary>
        internal static void MakeMbrDisk(string p_strDisk, long p_lngSize, params Tuple<string, string>[] p_arrVolumesAndTypes)
        {
            StringBuilder objTable = new StringBuilder();
            StringBuilder objCopy = new StringBuilder();
            long lngStart = 2048;
            foreach (Tuple<string, string> objVolume in p_arrVolumesAndTypes)
            {
                long lngSectors = new FileInfo(objVolume.Item1).Length / 512;
                objTable.Append("start=" + lngStart + ",size=" + lngSectors + ",type=" + objVolume.Item2 + "\\n");
                objCopy.Append(" && dd if='" + objVolume.Item1 + "' of='" + p_strDisk + "' bs=512 seek=" + lngStart + " conv=notrunc status=none");
                lngStart += lngSectors;
            }
            Shell("truncate -s " + p_lngSize + " '" + p_strDisk + "' && printf '" + objTable + "' | sfdisk -q '" + p_strDisk + "'" + objCopy
                + " && printf 'Missing operating system' | dd of='" + p_strDisk + "' bs=1 seek=256 conv=notrunc status=none");
        }

        /// <summary>an MBR disk image whose one extended partition holds p_intCount logical partitions, each a copy of p_strVolume</summary>
        internal static void MakeLogicalDisk(string p_strDisk, string p_strVolume, int p_intCount)
        {
            long lngSectors = new FileInfo(p_strVolume).Length / 512;
            string strTable = "start=2048,size=" + (p_intCount * (lngSectors + 2048)) + ",type=5\\n";
            string strCopy = "";
            for (long lngStart = 4096, i = 0; i < p_intCount; i++, lngStart += lngSectors + 2048)
            {
                strTable += "start=" + lngStart + ",size=" + lngSectors + ",type=c\\n";
                strCopy += " && dd if='" + p_strVolume + "' of='" + p_strDisk + "' bs=512 seek=" + lngStart + " conv=notrunc status=none";
            }
            Shell("truncate -s " + (4096 + p_intCount * (lngSectors + 2048)) * 512 + " '" + p_strDisk + "' && printf '" + strTable + "' | sfdisk -q '" + p_strDisk + "'" + strCopy
                + " && printf 'Missing operating system' | dd of='" + p_strDisk + "' bs=1 seek=256 conv=notrunc status=none");
        }

        /// <summary>
        /// An NTFS volume (mkntfs, filled through an ntfs-3g mount): in its root b.bin, noext, Outlook.pst, a deleted gone.eml
        /// and a deleted folder OldDir; in Mail\ a fragmented big.pst, a resident small.eml, Outlook.pst and link.eml, a
        /// hard link of "Sub Folder\deep.msg"; in "Mail\Sub Folder\" deep.msg and Outlook.pst. Returns the source folder
        /// of those files (named as in the volume) and writes the volume to p_strImage.
        /// </summary>
        internal static string MakeNtfsVolume(string p_strImage)
        {
            string strSource = TestFolder.Create();
            string strMount = TestFolder.Create();
            Directory.CreateDirectory(Path.Combine(strSource, "Mail", "Sub Folder"));
            File.WriteAllBytes(Path.Combine(strSource, "b.bin"), Bytes(20000, 12));
            File.WriteAllBytes(Path.Combine(strSource, "noext"), Bytes(3000, 13));
            File.WriteAllBytes(Path.Combine(strSource, "Outlook.pst"), Bytes(9000, 14));
            File.WriteAllBytes(Path.Combine(strSource, "gone.eml"), Bytes(5000, 15));
            File.WriteAllBytes(Path.Combine(strSource, "Mail", "big.pst"), Bytes(300000, 16));
            File.WriteAllText(Path.Combine(strSource, "Mail", "small.eml"), "small resident mail\n");
            File.WriteAllBytes(Path.Combine(strSource, "Mail", "Outlook.pst"), Bytes(7000, 17));
            File.WriteAllText(Path.Combine(strSource, "Mail", "Sub Folder", "deep.msg"), "deep message\n");
            File.WriteAllBytes(Path.Combine(strSource, "Mail", "Sub Folder", "Outlook.pst"), Bytes(8000, 18));
            File.Copy(Path.Combine(strSource, "Mail", "Sub Folder", "deep.msg"), Path.Combine(strSource, "Mail", "link.eml"));
            Shell("cd '" + strSource + "' && truncate -s 20M '" + p_strImage + "' && mkntfs -F -q -Q '" + p_strImage + "' 2>/dev/null"
                + " && ntfs-3g '" + p_strImage + "' '" + strMount + "' && cd '" + strMount + "' && mkdir -p 'Mail/Sub Folder' OldDir"
                // big.pst and b.bin written a piece of each in turn, so that both come out fragmented
                + " && for i in 0 1 2 3 4 5 6 7 8 9; do dd if='" + strSource + "/Mail/big.pst' of=Mail/big.pst bs=30000 skip=$i count=1 oflag=append conv=notrunc status=none && sync"
                + " && dd if='" + strSource + "/b.bin' of=b.bin bs=2000 skip=$i count=1 oflag=append conv=notrunc status=none && sync; done"
                + " && cp '" + strSource + "/noext' '" + strSource + "/Outlook.pst' '" + strSource + "/gone.eml' ."
                + " && cp '" + strSource + "/Mail/small.eml' '" + strSource + "/Mail/Outlook.pst' Mail/"
                + " && cp '" + strSource + "/Mail/Sub Folder/deep.msg' '" + strSource + "/Mail/Sub Folder/Outlook.pst' 'Mail/Sub Folder/'"
                + " && ln 'Mail/Sub Folder/deep.msg' Mail/link.eml && rm gone.eml && rmdir OldDir && cd / && umount '" + strMount + "'");
            return strSource;
        }
    }
}

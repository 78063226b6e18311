using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PrinoVex.Reader.ForensicImage.LEF.Models;
using TORTEZA.FileSystemItems;

namespace PrinoVex.Reader.ForensicImage.LEF
{
    internal static class Helper
    {
        /// <summary>
        /// The signatures are compared against the first 8 bytes of a segment; ReadFileHeader picks
        /// the header type by which one matches.
        /// </summary>
        private static readonly byte[] s_btSignatureL01 = { 0x4C, 0x56, 0x46, 0x09, 0x0D, 0x0A, 0xFF, 0x00 };
        private static readonly byte[] s_btSignatureLx01 = { 0x4C, 0x45, 0x46, 0x32, 0x0D, 0x0A, 0x81, 0x00 };

        /// <summary>
        /// the segments of the set that p_strFirstSegment starts, in order: .L01-.L99, .LAA ... (.Lx01-.Lx99, .LxAA ... );
        /// names are matched without regard to case
        /// </summary>
        internal static string[] GetAllSegmentFiles(string p_strFirstSegment)
        {
            // A null, empty or missing path gives an empty array, never null.
            if (string.IsNullOrEmpty(p_strFirstSegment) || !File.Exists(p_strFirstSegment))
                return new string[0];
            string strExt = Path.GetExtension(p_strFirstSegment);
            // The extension without its two-digit number: ".L01" gives ".L", ".Lx01" gives ".Lx".
            // An extension shorter than two characters makes Substring throw.
            string strPrefix = strExt.Substring(0, strExt.Length - 2);
            string strFolder = Path.GetDirectoryName(Path.GetFullPath(p_strFirstSegment));
            // Names are keyed in upper case so the lookup ignores case; GroupBy keeps the first of
            // names that differ only in case.
            Dictionary<string, string> dictFiles = Directory.GetFiles(strFolder).GroupBy(f => Path.GetFileName(f).ToUpperInvariant()).ToDictionary(g => g.Key, g => g.First());
            string strBase = Path.GetFileNameWithoutExtension(p_strFirstSegment);
            List<string> lstSegments = new List<string>();
            for (int intNumber = 1; ; intNumber++)
            {
                string strSuffix;
                if (intNumber <= 99)
                    strSuffix = intNumber.ToString("00");
                else
                {
                    // After 99 come letter pairs: 100 gives "AA", 101 "AB", 126 "BA"; 26 * 26 =
                    // 676 pairs, so at most 99 + 676 = 775 segments.
                    int i = intNumber - 100;
                    if (i >= 26 * 26)
                        break;
                    strSuffix = new string(new[] { (char)('A' + i / 26), (char)('A' + i % 26) });
                }
                string strFile;
                // The first missing number ends the set: with .L01, .L02 and .L04 present only the
                // first two are returned.
                if (!dictFiles.TryGetValue((strBase + strPrefix + strSuffix).ToUpperInvariant(), out strFile))
                    break;
                lstSegments.Add(strFile);
            }
            return lstSegments.ToArray();
        }

        /// <summary>FILE_HEADER_TYPE1 for an L01 segment (zlib chunks), FILE_HEADER_TYPE2 for an Lx01 one; null otherwise</summary>
        internal static void ReadFileHeader(string p_strPath, out FILE_HEADER p_objHeader)
        {
            p_objHeader = null;
            // Bytes past the end of a file shorter than 32 bytes stay zero.
            byte[] btHeader = new byte[32];
            using (FileStream objStream = new FileStream(p_strPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                objStream.Read(btHeader, 0, btHeader.Length);
            // Values are read in machine byte order: for L01 a 16-bit segment number at byte 9;
            // for Lx01 a 16-bit method at byte 10 and a 32-bit segment number at byte 12.
            if (btHeader.Take(8).SequenceEqual(s_btSignatureL01))
                p_objHeader = new FILE_HEADER_TYPE1 { COMPRESS_ALGO = COMPRESSION_METHOD.COMPRESSION_LZ, SegmentNumber = BitConverter.ToUInt16(btHeader, 9) };
            else if (btHeader.Take(8).SequenceEqual(s_btSignatureLx01))
                p_objHeader = new FILE_HEADER_TYPE2 { COMPRESS_ALGO = (COMPRESSION_METHOD)BitConverter.ToUInt16(btHeader, 10), SegmentNumber = (int)BitConverter.ToUInt32(btHeader, 12) };
        }

        /// <summary>which kind of set a file starts (LEF_TYPE1 L01, LEF_TYPE2 Lx01)</summary>
        internal static LEF_TYPE GetLefType(string p_strPath)
        {
            FILE_HEADER objHeader;
            ReadFileHeader(p_strPath, out objHeader);
            // A file with neither signature gives LEF_UNKNOWN; a missing file throws from the
            // FileStream instead.
            return objHeader is FILE_HEADER_TYPE1 ? LEF_TYPE.LEF_TYPE1 : objHeader is FILE_HEADER_TYPE2 ? LEF_TYPE.LEF_TYPE2 : LEF_TYPE.LEF_UNKNOWN;
        }

        /// <summary>the one partition a logical evidence set has</summary>
        internal static PartitionInfo CreateDummyPartition(string p_strReaderId)
        {
            return new PartitionInfo
            {
                PartitionID = new PartitionId { ReaderId = p_strReaderId, PartitionIdOrOffset = 0 },
                PartitionLabel = "Device0"
            };
        }

        /// <summary>the reader details by extension: "*.pst,*.ost" gives ".pst" and ".ost"</summary>
        internal static Dictionary<string, ReaderDetails> PrepareListofFilesToProcess(List<ReaderDetails> p_lstReaderDetails)
        {
            // Extensions match without regard to case; when two details list the same extension,
            // the later one wins.
            Dictionary<string, ReaderDetails> dictByExtension = new Dictionary<string, ReaderDetails>(StringComparer.OrdinalIgnoreCase);
            if (p_lstReaderDetails != null)
                foreach (ReaderDetails objDetails in p_lstReaderDetails.Where(d => d != null && !string.IsNullOrEmpty(d.strFileExtension)))
                    foreach (string strExtension in objDetails.strFileExtension.Split(','))
                        if (!string.IsNullOrEmpty(strExtension.Trim().TrimStart('*')))
                            dictByExtension[strExtension.Trim().TrimStart('*')] = objDetails;
            return dictByExtension;
        }

        /// <summary>
        /// where a file is written: its in-set path below p_strBaseDir (another name when that is taken); with a filter,
        /// null for a file whose extension is not in it
        /// </summary>
        internal static string GetFilePath(Dictionary<string, ReaderDetails> p_dictFilter, string p_strBaseDir, LefFile p_objFile)
        {
            // The key is the extension with its dot; a name without extension gives "", which
            // PrepareListofFilesToProcess never adds, so such a file is always filtered out.
            if (p_dictFilter != null && !p_dictFilter.ContainsKey(Path.GetExtension(p_objFile.Name)))
                return null;
            string strFolder = p_strBaseDir;
            if (!string.IsNullOrEmpty(p_objFile.FolderPath))
                foreach (string strPart in p_objFile.FolderPath.Split('\\', '/').Where(p => p.Length > 0 && p != "." && p != ".." && !Path.IsPathRooted(p)))
                    strFolder = Path.Combine(strFolder, strPart);
            // The folder is created even when nothing is written to it later.
            Directory.CreateDirectory(strFolder);
            // the name alone, so that the file stays below p_strBaseDir
            string strName = Path.GetFileName(p_objFile.Name.Replace('\\', '/'));
            string strPath = Path.Combine(strFolder, strName);
            // A taken name gets the file node number in front, e.g. "12_report.txt".
            if (File.Exists(strPath))
                strPath = Path.Combine(strFolder, p_objFile.FileID.FileNodeNumber + "_" + strName);
            return strPath;
        }

        internal static SECTION_TYPE GetSectionType(int p_intType)
        {
            // Values not in SECTION_TYPE become UNKNOWN rather than an undefined enum value.
            return Enum.IsDefined(typeof(SECTION_TYPE), p_intType) ? (SECTION_TYPE)p_intType : SECTION_TYPE.UNKNOWN;
        }

        internal static DateTime UnixTimeStampToDateTime(double p_dblUnixTime)
        {
            // Seconds since the Unix epoch, as UTC: 86400 gives one day after it. A result outside
            // the DateTime range throws ArgumentOutOfRangeException.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(p_dblUnixTime);
        }
    }
}

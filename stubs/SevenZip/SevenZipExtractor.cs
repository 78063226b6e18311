// Stand-in for the SevenZip wrapper (SevenZipSharp, as the maker built it), which loads a Windows 7z.dll.
// It hands on to the 7-Zip command line (`7z`, Debian's p7zip-full): it lists and extracts for real, one archive
// level at a time, and gives entry names with '\' as the wrapper does on Windows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace SevenZip
{
    /// <summary>the archive formats the readers tell apart</summary>
    public enum InArchiveFormat
    {
        Unknown,
        Iso,
        Dmg,
        Hfs
    }

    /// <summary>one entry of an archive</summary>
    public struct ArchiveFileInfo
    {
        public int Index { get; set; }
        public string FileName { get; set; }
        public bool IsDirectory { get; set; }
        public ulong Size { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastWriteTime { get; set; }
        public DateTime LastAccessTime { get; set; }
        /// <summary>where an entry went when its own target was taken; 7z overwrites here (-y), so it stays null</summary>
        public string DuplicateFilePath { get; set; }
    }

    public class FileInfoEventArgs : EventArgs
    {
        public FileInfoEventArgs(ArchiveFileInfo p_objFileInfo)
        {
            FileInfo = p_objFileInfo;
        }

        public ArchiveFileInfo FileInfo { get; private set; }
    }

    public class SevenZipExtractor : IDisposable
    {
        private readonly string m_strArchive;
        private readonly string m_strType;
        private readonly List<ArchiveFileInfo> m_lstEntries = new List<ArchiveFileInfo>();

        public event EventHandler<FileInfoEventArgs> FileExtractionFinished;

        /// <summary>opens the archive at its outer level (a DMG as a DMG, not as the file system inside it)</summary>
        public SevenZipExtractor(string p_strArchiveFullName)
        {
            if (p_strArchiveFullName == null)
                throw new ArgumentNullException("p_strArchiveFullName");
            m_strArchive = p_strArchiveFullName;
            // the first "Type = " names the outer level; 7z goes on into the file system inside a DMG on its own
            m_strType = Run("l -slt \"" + m_strArchive + "\"").Split('\n').First(l => l.StartsWith("Type = ", StringComparison.Ordinal)).Substring(7);

            string strListing = Run("l -slt -t" + m_strType + " \"" + m_strArchive + "\"");
            int intEntries = strListing.IndexOf("\n----------\n", StringComparison.Ordinal);
            foreach (Dictionary<string, string> objFields in Fields(intEntries < 0 ? "" : strListing.Substring(intEntries + 12)))
            {
                string strPath = Value(objFields, "Path");
                if (strPath == null)
                    continue;
                ulong ulSize;
                ulong.TryParse(Value(objFields, "Size"), out ulSize);
                m_lstEntries.Add(new ArchiveFileInfo
                {
                    Index = m_lstEntries.Count,
                    FileName = strPath.Replace('/', '\\'),
                    IsDirectory = Value(objFields, "Folder") == "+",
                    Size = ulSize,
                    CreationTime = Time(Value(objFields, "Created")),
                    LastWriteTime = Time(Value(objFields, "Modified")),
                    LastAccessTime = Time(Value(objFields, "Accessed"))
                });
            }
        }

        public InArchiveFormat Format
        {
            get
            {
                InArchiveFormat enmFormat;
                return Enum.TryParse(m_strType, true, out enmFormat) ? enmFormat : InArchiveFormat.Unknown;
            }
        }

        public ReadOnlyCollection<string> ArchiveFileNames
        {
            get { return m_lstEntries.Select(e => e.FileName).ToList().AsReadOnly(); }
        }

        public uint FilesCount
        {
            get { return (uint)m_lstEntries.Count; }
        }

        /// <summary>extracts every entry into the folder</summary>
        public void ExtractArchive(string p_strDirectory)
        {
            Extract(p_strDirectory, m_lstEntries);
        }

        /// <summary>extracts the named entries (names as ArchiveFileNames gives them) into the folder</summary>
        public void ExtractFiles(string p_strDirectory, params string[] p_arrFileNames)
        {
            HashSet<string> setNames = new HashSet<string>(p_arrFileNames.Where(n => n != null));
            Extract(p_strDirectory, m_lstEntries.Where(e => setNames.Contains(e.FileName)).ToList());
        }

        private void Extract(string p_strDirectory, List<ArchiveFileInfo> p_lstEntries)
        {
            Directory.CreateDirectory(p_strDirectory);
            if (p_lstEntries.Count == 0)
                return;
            string strList = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(strList, p_lstEntries.Select(e => e.FileName.Replace('\\', '/')), new UTF8Encoding(false));
                Run("x -y -scsUTF-8 -t" + m_strType + " -o\"" + p_strDirectory + "\" \"" + m_strArchive + "\" @\"" + strList + "\"");
            }
            finally
            {
                File.Delete(strList);
            }
            foreach (ArchiveFileInfo objEntry in p_lstEntries)
                if (FileExtractionFinished != null)
                    FileExtractionFinished(this, new FileInfoEventArgs(objEntry));
        }

        public void Dispose()
        {
        }

        #region 7z command line

        private static string Run(string p_strArguments)
        {
            ProcessStartInfo objInfo = new ProcessStartInfo("7z", p_strArguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (Process objProcess = Process.Start(objInfo))
            {
                string strError = objProcess.StandardError.ReadToEndAsync().Result;
                string strOutput = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                if (objProcess.ExitCode != 0)
                    throw new IOException("7z " + p_strArguments + ": " + strError.Trim());
                return strOutput.Replace("\r\n", "\n");
            }
        }

        /// <summary>the "Name = value" blocks of a -slt listing, split at blank lines</summary>
        private static IEnumerable<Dictionary<string, string>> Fields(string p_strListing)
        {
            Dictionary<string, string> objBlock = new Dictionary<string, string>();
            foreach (string strLine in p_strListing.Split('\n'))
            {
                int intEquals = strLine.IndexOf(" = ", StringComparison.Ordinal);
                if (intEquals > 0)
                    objBlock[strLine.Substring(0, intEquals)] = strLine.Substring(intEquals + 3);
                else if (strLine.Length == 0 && objBlock.Count > 0)
                {
                    yield return objBlock;
                    objBlock = new Dictionary<string, string>();
                }
            }
            if (objBlock.Count > 0)
                yield return objBlock;
        }

        private static string Value(Dictionary<string, string> p_objFields, string p_strName)
        {
            string strValue;
            return p_objFields.TryGetValue(p_strName, out strValue) ? strValue : null;
        }

        private static DateTime Time(string p_strValue)
        {
            DateTime dtValue;
            return DateTime.TryParse(p_strValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dtValue) ? dtValue : DateTime.MinValue;
        }

        #endregion
    }
}

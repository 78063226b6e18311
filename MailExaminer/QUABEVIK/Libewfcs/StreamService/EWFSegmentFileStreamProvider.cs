using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QUABEVIK.Libewfcs.StreamService
{
    /// <summary>
    /// Opens and keeps the segment files of one EWF set: name.E01, name.E02 ... name.E99, name.EAA ... name.EZZ, name.FAA ...
    /// </summary>
    public class EWFSegmentFileStreamProvider
    {
        private readonly Dictionary<string, FileStream> m_dictStreams = new Dictionary<string, FileStream>();

        /// <summary>
        /// the stream of segment p_intNumber of the set that p_strFirstSegmentPath starts; null when the set has no such segment
        /// </summary>
        internal Stream GetSegment(string p_strFirstSegmentPath, int p_intNumber)
        {
            string strPath = FindFile(GetSegmentPath(p_strFirstSegmentPath, p_intNumber));
            if (strPath == null)
                return null;
            FileStream objStream;
            if (!m_dictStreams.TryGetValue(strPath, out objStream))
            {
                objStream = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                m_dictStreams[strPath] = objStream;
            }
            return objStream;
        }

        /// <summary>
        /// the name of segment p_intNumber: the first letter of the extension stays, then 01-99, then AA-ZZ, letters in the case of the first file
        /// </summary>
        internal static string GetSegmentPath(string p_strFirstSegmentPath, int p_intNumber)
        {
            string strExt = Path.GetExtension(p_strFirstSegmentPath);
            char chFirst = strExt.Length > 1 ? strExt[1] : 'E';
            char chA = char.IsLower(chFirst) ? 'a' : 'A';
            string strNewExt;
            if (p_intNumber <= 99)
                strNewExt = chFirst + p_intNumber.ToString("00");
            else
            {
                int i = p_intNumber - 100;
                strNewExt = new string(new[] { (char)(chFirst + i / 676), (char)(chA + (i / 26) % 26), (char)(chA + i % 26) });
            }
            return Path.ChangeExtension(p_strFirstSegmentPath, strNewExt);
        }

        /// <summary>the file itself, or one whose name differs only in case (file names are case-sensitive here)</summary>
        private static string FindFile(string p_strPath)
        {
            if (File.Exists(p_strPath))
                return p_strPath;
            string strFolder = Path.GetDirectoryName(Path.GetFullPath(p_strPath));
            string strName = Path.GetFileName(p_strPath);
            return Directory.Exists(strFolder)
                ? Directory.GetFiles(strFolder).FirstOrDefault(f => string.Equals(Path.GetFileName(f), strName, StringComparison.OrdinalIgnoreCase))
                : null;
        }

        public void Close()
        {
            foreach (FileStream objStream in m_dictStreams.Values)
                objStream.Dispose();
            m_dictStreams.Clear();
        }
    }
}

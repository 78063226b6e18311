using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;

namespace TORTEZA.DDStreamReader
{
    /// <summary>
    /// Reads a raw (dd) image, split or not, at absolute offsets from the start of the image.
    /// </summary>
    public class DDStreamReader
    {
        private ILog m_objLogFile;
        private string m_strFilePath;
        private long m_lngOffset;

        public DDStreamReader(string p_strFilePath, long p_lngOffset)
        {
            m_objLogFile = LogManager.GetLogger("DDStreamReader");
            m_strFilePath = p_strFilePath;
            m_lngOffset = p_lngOffset;
        }

        /// <summary>
        /// the segment files of an image: the image alone, or, when its extension is a number (image.001), the files beside it
        /// of the same base name whose extension is a number, in name order
        /// </summary>
        public static string[] GetSegmentFiles(string p_strFilePath)
        {
            string strFolder = Path.GetDirectoryName(Path.GetFullPath(p_strFilePath));
            string strBaseName = Path.GetFileNameWithoutExtension(p_strFilePath);
            // Only an extension made wholly of digits counts: ".001" does, while ".E01" and a lone
            // "." do not.
            Func<string, bool> IsNumbered = f => Path.GetExtension(f).Length > 1 && Path.GetExtension(f).Substring(1).All(char.IsDigit);
            if (!IsNumbered(p_strFilePath))
                return new string[] { p_strFilePath };
            // Ordinal order matches numeric order only while the numbers have the same width:
            // "img.10" sorts before "img.9".
            return Directory.GetFiles(strFolder, strBaseName + ".*")
                .Where(f => Path.GetFileNameWithoutExtension(f) == strBaseName && IsNumbered(f))
                .OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// reads p_intSize bytes at the absolute image offset p_lngOffset into a new buffer; returns the count read
        /// </summary>
        public int Read(out byte[] p_btBuffer, long p_lngOffset, int p_intSize)
        {
            int intRead = 0;
            p_btBuffer = new byte[p_intSize];
            try
            {
                long lngSegmentStart = 0;
                foreach (string strSegment in GetSegmentFiles(m_strFilePath))
                {
                    using (FileStream objStream = new FileStream(strSegment, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // This is the requested position inside this segment. With 100-byte
                        // segments, offset 150 gives 150 - 100 = 50 in the second segment. Offset
                        // 50 with 80 bytes takes 50 bytes from the first segment, then reads at 50
                        // + 50 - 100 = 0 in the second.
                        long lngPosition = p_lngOffset + intRead - lngSegmentStart;
                        if (lngPosition < objStream.Length && intRead < p_intSize)
                        {
                            objStream.Seek(lngPosition, SeekOrigin.Begin);
                            int intCount;
                            while (intRead < p_intSize && (intCount = objStream.Read(p_btBuffer, intRead, p_intSize - intRead)) > 0)
                                intRead += intCount;
                        }
                        // Every segment's length is added whether it was read or not, so later
                        // segments keep their absolute start.
                        lngSegmentStart += objStream.Length;
                    }
                }
            }
            catch (Exception ex)
            {
                // On error the bytes read so far are kept. The buffer is always p_intSize long, so
                // only the returned count tells how much of it is valid.
                m_objLogFile.Error("Class Name:DDStreamReader Function Name:Read " + ex);
            }
            return intRead;
        }
    }
}

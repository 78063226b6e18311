// Stand-in for ZLibNet's ZLibCompressor, whose real build calls the Windows zlib DLLs (zlib32.dll, zlib64.dll).
// It hands on to the framework's DeflateStream: a zlib stream is a 2-byte header, deflate data and an Adler-32.
using System.IO;

namespace ZLibNet
{
    public static class ZLibCompressor
    {
        /// <summary>inflates a zlib stream; bytes after its end are left alone</summary>
        public static byte[] DeCompress(byte[] p_arrSource)
        {
            using (MemoryStream objOut = new MemoryStream())
            using (System.IO.Compression.DeflateStream objInflater = new System.IO.Compression.DeflateStream(
                new MemoryStream(p_arrSource, 2, p_arrSource.Length - 2), System.IO.Compression.CompressionMode.Decompress))
            {
                objInflater.CopyTo(objOut);
                return objOut.ToArray();
            }
        }
    }
}

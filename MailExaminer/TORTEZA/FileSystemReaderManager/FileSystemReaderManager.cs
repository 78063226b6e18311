using System;
using System.Text;
using TORTEZA.FileSystemItems;
using TORTEZA.FileSystemReader;
using log4net;

namespace TORTEZA.FileSystemReaderManager
{
    /// <summary>
    /// Picks the file system reader of a partition from its boot sector.
    /// </summary>
    public class FileSystemReaderManager
    {
        private ILog m_objLogFile;

        public FileSystemReaderManager()
        {
            m_objLogFile = LogManager.GetLogger("FileSystemReaderManager");
        }

        /// <summary>
        /// a FAT32Reader for a boot sector with "FAT32   " at 82, an NTFSReader for one with "NTFS    " at 3; null otherwise
        /// </summary>
        public IFileSystemReader GetFileSystemReader(FileSystemReaderParams p_objFSReaderParams)
        {
            IFileSystemReader objReader = null;
            try
            {
                byte[] btBootSector = p_objFSReaderParams == null ? null : p_objFSReaderParams.BootSectorBlock;
                // The FAT32 test reads bytes 82 to 89, so shorter or missing boot sectors get no
                // reader.
                if (btBootSector == null || btBootSector.Length < 90)
                    return null;

                // FAT32 is tested first; both labels are ASCII and space-padded to eight bytes.
                if (Encoding.ASCII.GetString(btBootSector, 82, 8) == "FAT32   ")
                    objReader = new TORTEZA.FAT32Reader.FAT32Reader(p_objFSReaderParams);
                else if (Encoding.ASCII.GetString(btBootSector, 3, 8) == "NTFS    ")
                    objReader = new TORTEZA.NTFSReader.NTFSReader(p_objFSReaderParams);
                else
                    m_objLogFile.Debug("No file system reader for this boot sector");
            }
            catch (Exception ex)
            {
                // A reader whose constructor throws is logged here, and null is returned as for an
                // unknown file system.
                m_objLogFile.Error("Class Name:FileSystemReaderManager Function Name:GetFileSystemReader " + ex);
            }
            return objReader;
        }
    }
}

/*
 * Groups a file, its archive entry info, a completion event and the saved file path into one
 * object.
 */
namespace DMGReader
{
    using TORTEZA.FileSystemItems;
    using SevenZip;
    using System.Threading;

    internal class SaveFileParam
    {
        internal SysFile m_objFile;
        internal ArchiveFileInfo m_objFileInfo;
        internal ManualResetEvent m_objDone;
        internal string m_strSavedFilePath = null;
    }
}

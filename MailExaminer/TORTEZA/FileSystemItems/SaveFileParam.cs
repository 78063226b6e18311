/*
 * Bundles a file, a reset event and two paths for one save operation.
 */
using System.Threading;

namespace TORTEZA.FileSystemItems
{
    public class SaveFileParam
    {
        public SysFile m_objFile;
        public ManualResetEvent m_objDone;
        public string m_strSavedFilePath;
        public string m_strTmpStoragePath;
    }
}

using System.IO;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Reads the program's protected XML lists. The lists ship as plain XML here, so their text is returned as it is.
    /// </summary>
    public class FileProtection
    {
        public string DecryptXMLFile(string p_strFilePath)
        {
            // A missing or unreadable file throws, and the exception reaches the caller.
            return File.ReadAllText(p_strFilePath);
        }
    }
}

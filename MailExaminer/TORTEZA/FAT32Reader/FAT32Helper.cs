using System;
using TORTEZA.FileSystemItems;
using log4net;

namespace TORTEZA.FAT32Reader
{
    /// <summary>
    /// This class contains all the commonly used methods and objects.
    /// </summary>
    [Serializable]
    internal class FAT32Helper
    {
        // The Log file object
        private static ILog m_objLogFile = null;
        
        // The Helper object
        private static FAT32Helper m_objHelper = null;

        /// <summary>
        /// Constructor
        /// </summary>
        private FAT32Helper()
				{
					// The logger is stored in a static field but assigned only here. It exists
					// only after GetInstance has created the helper, and LogError and LogDebug
					// depend on that.
					m_objLogFile = LogManager.GetLogger("FAT32 Reader");
				}
					
				
        /// <summary>
        /// Get the static FAT32Helper object
        /// </summary>
        /// <returns>FAT32Helper - if successful, null - if not</returns>
        internal static FAT32Helper GetInstance()
        {
            // The helper is created on the first call, and every later call returns that same
            // instance.
            if (null == m_objHelper)
            {
                m_objHelper = new FAT32Helper();
            }
            return m_objHelper;
        }

        /// <summary>
        /// Logs an exception
        /// </summary>
        /// <param name="ex">the exception to be logged</param>
        internal void LogError(Exception ex)
        {
            // The message and the stack trace go into two separate Error entries.
            m_objLogFile.Error(ex.Message);
            m_objLogFile.Error(ex.StackTrace);
        }

        /// <summary>
        /// Logs the given message
        /// </summary>
        /// <param name="p_strMessage">message to be logged</param>
        internal void LogDebug(string p_strMessage)
        {
            m_objLogFile.Debug(p_strMessage);
        }
    }
}

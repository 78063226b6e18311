using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// Writes a reader's errors and notes to its log4net logger; never throws.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly ILog m_objLog;

        public ExceptionLogger(string p_strName)
        {
            // A null or empty name falls back to the "ExceptionLogger" logger, so GetLogger always
            // gets a name.
            m_objLog = LogManager.GetLogger(string.IsNullOrEmpty(p_strName) ? "ExceptionLogger" : p_strName);
        }

        public void LogError(string p_strClassName, string p_strMethod, Exception p_objException)
        {
            m_objLog.Error("Class Name:" + p_strClassName + " Function Name:" + p_strMethod, p_objException);
        }

        public void LogError(string p_strClassName, string p_strMethod, string p_strMessage)
        {
            m_objLog.Error("Class Name:" + p_strClassName + " Function Name:" + p_strMethod + " " + p_strMessage);
        }

        public void LogInformation(string p_strMessage)
        {
            // Checks IsInfoEnabled first so nothing is logged when Info is off.
            if (m_objLog.IsInfoEnabled)
                m_objLog.Info(p_strMessage);
        }
    }
}

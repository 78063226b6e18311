/*
 * Writes the preview controls' errors and notes to the log4net logger named MailPreview, each
 * prefixed with the calling class and method names.
 */
using System;
using log4net;

namespace SysFramework.Widgets.BriroNex
{
    /// <summary>
    /// Logging of the preview controls, through log4net.
    /// </summary>
    public static class MainUserControl
    {
        private static readonly ILog m_objLogFile = LogManager.GetLogger("MailPreview");

        public static void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            // The exception is passed as log4net's separate argument, so its details are logged
            // with the message.
            m_objLogFile.Error("Class Name:" + p_strClassName + " Function Name:" + p_strMethodName, p_objException);
        }

        public static void LogInfo(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            m_objLogFile.Info("Class Name:" + p_strClassName + " Function Name:" + p_strMethodName + " " + p_strMessage);
        }
    }
}

/*
 * Starts the WinForms application on the ExportReport form and logs any exception that escapes the
 * message loop.
 */
using System;
using System.Windows.Forms;

namespace ExportModule
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ExportReport());
            }
            catch (Exception exp)
            {
                // A fresh logger is taken here because no presenter logger may exist at this
                // point.
                log4net.LogManager.GetLogger("ExportModule").Error("Class Name:Program Function Name:Main" + exp);
            }
        }
    }
}

using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace ExportModule
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)][STAThread]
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
                log4net.LogManager.GetLogger("ExportModule").Error("Class Name:Program Function Name:Main" + exp);
            }
        }
    }
}

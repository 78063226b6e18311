namespace ExportModule.Classes
{
    /// <summary>
    /// Shared captions and messages. COMPANY and ProductName are overwritten from appSettings when
    /// ExportReport is constructed.
    /// </summary>
    public class Common
    {
        public static string COMPANY = "PrinoVex";
        public static string ProductName = "";
        public static string INITIAL_ACTION = "";
        public static string APPTITLE = "";
        public static string AboutUS = "";
        public static string APPVERSION = "";
        public static string ExportReportClose = "Are you sure you want to close the export report window?";
        public static string SaveExportReport = "Export report saved at: ";
    }
}

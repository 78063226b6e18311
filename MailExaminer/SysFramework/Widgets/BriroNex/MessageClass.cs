using System.Drawing;
using System.IO;

namespace SysFramework.Widgets.BriroNex
{
    /// <summary>
    /// Settings that every preview control and the attachment preview dialog share.
    /// </summary>
    public static class MessageClass
    {
        public static Color m_tabPageBackColor = Color.White;
        public static string CompanyName = string.Empty;
        public static string ProductName = string.Empty;
        public static string ProductVersion = string.Empty;
        /// <summary>the picture shown where there is nothing to preview: where the attachment preview writes NoPreviewAvailableBytes</summary>
        public static string str_Image_NoPreviewAvailableFilePath = Path.Combine(Path.GetDirectoryName(typeof(MessageClass).Assembly.Location), "NoPreviewAvailable.gif");
        /// <summary>the "no preview available" picture (a GIF) that ships with the library</summary>
        public static byte[] NoPreviewAvailableBytes = ReadResource("SysFramework.Widgets.BriroNex.NoPreviewAvailable.gif");
        /// <summary>false while an attachment preview copies its file</summary>
        public static bool obj_isCopyDone = true;
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("MailPreview");
        public static string str_Image_HomePageFilePath = null;
        public static Bitmap bit_Image_HomePage = null;
        /// <summary>show the start picture (bit_Image_HomePage) while no item is shown</summary>
        public static bool IsSatrtImage = false;
        public static bool ShowTagListInContrl = false;
        public static bool ShowMAPContrl = false;
        public static string str_DSOFramerDllPath = null;
        /// <summary>where attachments are written to be previewed</summary>
        public static string str_AppFilePreviewPath = null;
        public static string str_AppDestinationPath = null;

        private static byte[] ReadResource(string p_strName)
        {
            // GetManifestResourceStream gives null when no resource has this name. CopyTo then
            // throws, and MessageClass fails to initialise. A renamed GIF or one not embedded
            // breaks every use of this class.
            using (Stream objStream = typeof(MessageClass).Assembly.GetManifestResourceStream(p_strName))
            using (MemoryStream objBytes = new MemoryStream())
            {
                objStream.CopyTo(objBytes);
                // The stream is disposed before this returns, so only this byte copy stays with
                // the class.
                return objBytes.ToArray();
            }
        }

        public static class constants
        {
            /// <summary>the columns of the attachment grid</summary>
            public static class AttachmentsDTCols
            {
                public const string ATTACHMENT_ICON = "ATTACHMENT_ICON";
                public const string ATTACHMENT_NAME = "ATTACHMENT_NAME";
                public const string SOURCE_FILE_NAME = "SOURCE_FILE_NAME";
                public const string MAIL_SUBJECT = "MAIL_SUBJECT";
                public const string ATTACHMENT_SIZE = "ATTACHMENT_SIZE";
                public const string ATTACHMENT_ID_CLASS_OBJECT = "ATTACHMENT_ID_CLASS_OBJECT";
            }
        }
    }
}

using System.Drawing;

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
        /// <summary>the picture shown where there is nothing to preview</summary>
        public static string str_Image_NoPreviewAvailableFilePath = null;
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

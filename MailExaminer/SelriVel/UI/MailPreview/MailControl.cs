using System.Collections.Generic;

namespace SelriVel.UI.MailPreview
{
    /// <summary>
    /// The mail preview's settings for attachments: where they are previewed and which kinds can be.
    /// </summary>
    public class MailControl
    {
        /// <summary>how an attachment is previewed: in a web browser, or in a preview handler (an ActiveX control)</summary>
        public enum PreviewAttachmentInControl
        {
            WebBrowser,
            ActivexControl
        }

        /// <summary>the extensions that can be previewed, in capitals with their dot (".PDF")</summary>
        public static List<string> m_objSupportedExtention = new List<string>();

        /// <summary>where attachments are written to be previewed</summary>
        public static string m_strPreViewFolderPath = null;
    }

    /// <summary>what the attachment preview dialog is to show: an attachment's name and the item itself</summary>
    public class attachmentPreviewParams
    {
        public string _SelectedAttachmentName;
        /// <summary>
        /// Typed as object, so whoever fills this in and whoever reads it must agree on what is
        /// stored here; nothing in this class checks it.
        /// </summary>
        public object _PreviewAttchmentObject;
    }

    /// <summary>what an attachment preview hands back to its caller</summary>
    public class Event_Attachment_ReturnParams
    {
    }
}

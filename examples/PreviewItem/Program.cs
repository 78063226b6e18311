using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MimeKit;
using SysFramework.Widgets.BriroNex.TabControls;
using TORTEZA.DalvoNix;

namespace PreviewItem
{
    /// <summary>
    /// The host's part for one item: PreviewItem &lt;file&gt; shows an .eml file as a mail in the mail preview control.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: PreviewItem <file>");
                return 2;
            }
            log4net.Config.XmlConfigurator.Configure();
            string strFile = Path.GetFullPath(args[0]);
            Application.EnableVisualStyles();

            string strComments = string.Empty;
            SysMailPreviewTabControl objControl = new SysMailPreviewTabControl();
            objControl.OnGetComments += () => strComments;
            objControl.OnSubmitComments += c => strComments = c;
            object objItem = ReadMail(strFile);

            Form objForm = new Form { Text = Path.GetFileName(strFile), Width = 900, Height = 650 };
            objForm.Controls.Add(objControl);
            objForm.Shown += (s, e) => objControl.SetObjectToView(objItem);
            Application.Run(objForm);
            return 0;
        }

        /// <summary>a Mail made of an .eml file: header, bodies, attachments</summary>
        internal static Mail ReadMail(string p_strFile)
        {
            MimeMessage objMessage = MimeMessage.Load(p_strFile);
            MailboxAddress objFrom = objMessage.From.Mailboxes.FirstOrDefault();
            Mail objMail = new Mail
            {
                m_objMail_ID = new MailID(p_strFile),
                Subject = objMessage.Subject,
                Body = objMessage.TextBody,
                HTMLBody = objMessage.HtmlBody,
                SenderName = objFrom == null ? null : (string.IsNullOrEmpty(objFrom.Name) ? objFrom.Address : objFrom.Name),
                SenderEmailAddress = objFrom == null ? null : objFrom.Address,
                To = objMessage.To.ToString(),
                CC = objMessage.Cc.ToString(),
                BCC = objMessage.Bcc.ToString(),
                ReceivedDateTime = objMessage.Date.LocalDateTime,
                SentOn = objMessage.Date.LocalDateTime,
                Header = string.Join("\r\n", objMessage.Headers.Select(h => h.Field + ": " + h.Value)),
                m_strEMLFilePath = p_strFile,
                m_strFolderPath = Path.GetDirectoryName(p_strFile),
                Attachments = new ArrayList()
            };
            int intIndex = 0;
            foreach (MimePart objPart in objMessage.Attachments.OfType<MimePart>())
            {
                using (MemoryStream objData = new MemoryStream())
                {
                    objPart.Content.DecodeTo(objData);
                    string strName = objPart.FileName ?? "attachment" + intIndex;
                    objMail.Attachments.Add(new TORTEZA.DalvoNix.Attachment
                    {
                        Attachment_ID = new AttachmentID(p_strFile, "0", "0", intIndex.ToString(), strName),
                        FileName = strName,
                        DisplayName = strName,
                        Extension = Path.GetExtension(strName),
                        FileSize = objData.Length,
                        AsArray = objData.ToArray()
                    });
                }
                intIndex++;
            }
            return objMail;
        }
    }
}

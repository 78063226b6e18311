/*
 * Previews one mail attachment. LoadView writes the bytes to a new file, reports the path, and
 * then picks how to show the content from the lower-cased extension. Pictures are decoded into the
 * picture box. Known text types are decoded as UTF-8 into the text box. Any other type goes into
 * the same box as a monospaced hex dump. ResetControl runs before each load, so only one of the
 * two controls is visible at a time and any earlier image is disposed.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TORTEZA.DalvoNix;

namespace SysFramework.Widgets.BriroNex.TabPages.View
{
    /// <summary>
    /// One attachment: written out under the preview folder, then shown as a picture, as text, or else as hex.
    /// </summary>
    public class NormalAttachmentView : ViewUserControl
    {
        /// <summary>
        /// Each entry is lower case with its leading dot, to match the lower-cased extension in
        /// LoadView.
        /// </summary>
        private static readonly string[] s_arrPictures = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tif", ".tiff", ".ico" };
        private static readonly string[] s_arrTexts = { ".txt", ".csv", ".log", ".xml", ".htm", ".html", ".eml", ".ics", ".vcf", ".json", ".ini", ".rtf" };

        /// <summary>
        /// The picture box and the text box both fill the control; Visible decides which one shows.
        /// </summary>
        private readonly PictureBox m_objPicture = new PictureBox { Name = "m_objPicture", Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly TextBox m_txtContent = new TextBox { Name = "m_txtContent", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        public NormalAttachmentView()
        {
            Controls.Add(m_objPicture);
            Controls.Add(m_txtContent);
            ResetControl();
        }

        /// <summary>the file the attachment was written to</summary>
        public string PreviewFilePath { get; private set; }

        /// <summary>how the attachment is shown: "picture", "text" or "hex"</summary>
        public string ShownAs { get; private set; }

        /// <summary>shows a document handed to the tab (an attachment of its own)</summary>
        internal override bool LoadViewDetails(object p_viewDetails)
        {
            // Anything other than an Attachment clears the view and reports that nothing is shown.
            Attachment objAttachment = p_viewDetails as Attachment;
            if (objAttachment == null)
            {
                ResetControl();
                return false;
            }
            LoadView(objAttachment);
            return true;
        }

        internal void LoadView(Attachment p_objAttachment)
        {
            m_ShowProcessing();
            try
            {
                ResetControl();
                // A null content array still writes a file, of 0 bytes.
                byte[] arrContent = p_objAttachment.AsArray ?? new byte[0];
                // Path.GetFileName keeps only the last part of the name, so the file lands in the
                // new folder. The fallbacks run FileName, then DisplayName, then "attachment".
                string strName = Path.GetFileName(p_objAttachment.FileName ?? p_objAttachment.DisplayName ?? "attachment");
                // The base folder is the configured preview path, or "MailPreview" under the temp
                // folder when that path is empty. A fresh GUID subfolder keeps two attachments
                // with the same name from overwriting each other.
                string strFolder = Path.Combine(string.IsNullOrEmpty(MessageClass.str_AppFilePreviewPath) ? Path.Combine(Path.GetTempPath(), "MailPreview") : MessageClass.str_AppFilePreviewPath,
                    Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(strFolder);
                PreviewFilePath = Path.Combine(strFolder, strName);
                File.WriteAllBytes(PreviewFilePath, arrContent);
                ObjViewPresenter_OnFileCreated(PreviewFilePath);

                // The attachment's own Extension comes first, else the one from the name. For
                // example, "Photo.JPG" with no Extension gives ".jpg" and shows as a picture.
                string strExtension = (p_objAttachment.Extension ?? Path.GetExtension(strName) ?? string.Empty).ToLowerInvariant();
                if (s_arrPictures.Contains(strExtension))
                {
                    // Copying into a new Bitmap lets the stream and the decoded image be disposed
                    // at once. Image.FromStream needs its stream kept open for as long as the
                    // image lives.
                    using (MemoryStream objStream = new MemoryStream(arrContent))
                    using (Image objImage = Image.FromStream(objStream))
                        m_objPicture.Image = new Bitmap(objImage);
                    m_objPicture.Visible = true;
                    ShownAs = "picture";
                }
                else
                {
                    // Hex dumps use a monospaced 9-point font so the columns line up. Text uses
                    // the control's own font.
                    m_txtContent.Font = s_arrTexts.Contains(strExtension) ? Font : new Font(FontFamily.GenericMonospace, 9F);
                    m_txtContent.Text = s_arrTexts.Contains(strExtension) ? Encoding.UTF8.GetString(arrContent) : HexView.HexDump(arrContent);
                    m_txtContent.Visible = true;
                    ShownAs = s_arrTexts.Contains(strExtension) ? "text" : "hex";
                }
            }
            catch (Exception exp)
            {
                // A decode or write failure is logged only. The view stays reset, but a file
                // written before the failure stays on disk.
                MainUserControl.LogError(GetType().Name, "LoadView", exp);
            }
            finally
            {
                m_HideProcessing();
            }
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            // The image shown is disposed before it is dropped, so its GDI+ handle is freed.
            if (m_objPicture.Image != null)
                m_objPicture.Image.Dispose();
            m_objPicture.Image = null;
            m_objPicture.Visible = false;
            m_txtContent.Text = string.Empty;
            m_txtContent.Visible = false;
            ShownAs = null;
        }
    }
}

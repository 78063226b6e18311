/*
 * Tests the attachment preview dialog. Each test writes a file into a fresh folder, or passes a
 * mail object, then shows the dialog as a host would. It then reads the private pnlBack panel by
 * reflection to see which viewer the dialog placed there. xUnit builds a new instance of this
 * class for each test, so the constructor resets MailControl's static extension list and preview
 * folder before every case.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MailExaminer.UserControls;
using PreviewHandlers;
using SelriVel.UI.MailPreview;
using SelriVel.UI.MailPreview.Forms;
using Xunit;

namespace MailExaminer.Tests
{
    public class AttachmentPreviewTests
    {
        public AttachmentPreviewTests()
        {
            // The list is static and shared by every test, so it is cleared first; otherwise each
            // test would add .TXT and .PDF again.
            MailControl.m_objSupportedExtention.Clear();
            MailControl.m_objSupportedExtention.AddRange(new[] { ".TXT", ".PDF" });
            // The PDF test below expects the viewer's file to land in exactly this folder.
            MailControl.m_strPreViewFolderPath = TestFolder.Create();
        }

        /// <summary>shows the dialog as a host does, and hands back what its panel holds</summary>
        private static Panel Show(AttachmentPreview p_objDialog)
        {
            // Showing the form comes first, so that its load work has run before the panel is
            // inspected.
            p_objDialog.Show();
            // This pumps pending window messages, so any work the dialog queued to the message
            // loop is done before the panel is read.
            Application.DoEvents();
            // This reads the private field "pnlBack" by name; renaming that field makes every test
            // here throw.
            return (Panel)typeof(AttachmentPreview).GetField("pnlBack", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p_objDialog);
        }

        private static string Write(string p_strName, byte[] p_arrContent)
        {
            // Each file goes into the folder that this call of TestFolder.Create returns.
            string strPath = Path.Combine(TestFolder.Create(), p_strName);
            File.WriteAllBytes(strPath, p_arrContent);
            return strPath;
        }

        /// <summary>
        /// There are two routes to the fallback. data.xyz carries bytes but its extension is not in
        /// the list; notes.txt has a listed extension but is given no bytes (null).
        /// </summary>
        [Theory]
        [InlineData("data.xyz", true)]
        [InlineData("notes.txt", false)]
        public void UnsupportedOrEmpty_ShowsTheNoPreviewPicture(string p_strName, bool p_blnWithBytes)
        {
            byte[] arrContent = Encoding.ASCII.GetBytes("content");
            using (AttachmentPreview objDialog = new AttachmentPreview(p_strName, Write(p_strName, arrContent), MailControl.PreviewAttachmentInControl.ActivexControl, p_blnWithBytes ? arrContent : null))
            {
                Panel objPanel = Show(objDialog);

                Assert.Equal("Attachment Preview(" + p_strName + ")", objDialog.Text);
                // The test expects the fallback to be a background picture on the panel, with no
                // child viewer added.
                Assert.NotNull(objPanel.BackgroundImage);
                Assert.Empty(objPanel.Controls);
            }
        }

        [Fact]
        public void SupportedFile_GoesToThePreviewHandler()
        {
            byte[] arrContent = Encoding.ASCII.GetBytes("just some text");
            using (AttachmentPreview objDialog = new AttachmentPreview("notes.txt", Write("notes.txt", arrContent), MailControl.PreviewAttachmentInControl.ActivexControl, arrContent))
            {
                // Single() also checks that exactly one handler was added.
                MainPreviewControl objHandler = Show(objDialog).Controls.OfType<MainPreviewControl>().Single();

                Assert.True(objHandler.Visible);
                // MainPreviewControl reads .txt files whole with File.ReadAllText, so ShownText is
                // the written content.
                Assert.Equal("just some text", objHandler.ShownText);
            }
        }

        [Fact]
        public void Pdf_GoesToThePdfViewer_WrittenIntoThePreviewFolder()
        {
            // The bytes open with a PDF header; the viewer here only stores them and shows their
            // name and size.
            byte[] arrContent = Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");
            using (AttachmentPreview objDialog = new AttachmentPreview("doc.pdf", Write("doc.pdf", arrContent), MailControl.PreviewAttachmentInControl.ActivexControl, arrContent))
            {
                SysPDFPreview objViewer = Show(objDialog).Controls.OfType<SysPDFPreview>().Single();

                Assert.Same(objViewer, objDialog.m_objPdfPreviewControl);
                // SysPDFPreview writes its bytes to PreviewFolderPath joined with FullPath's file
                // name, giving <preview folder>\doc.pdf.
                Assert.Equal(Path.Combine(MailControl.m_strPreViewFolderPath, "doc.pdf"), objViewer.ShownFilePath);
                Assert.Equal(arrContent, File.ReadAllBytes(objViewer.ShownFilePath));
            }
        }

        [Fact]
        public void MailObject_IsPreviewedByTheHandler()
        {
            // Here no file path is given, only the item object. Preview_Object writes each public
            // string, primitive or DateTime member as a "Name: value" line, which is why a Subject
            // member yields the line checked below.
            attachmentPreviewParams objParams = new attachmentPreviewParams { _SelectedAttachmentName = "mail.eml", _PreviewAttchmentObject = PreviewTabControlTests.SampleMail("Embedded mail") };
            using (AttachmentPreview objDialog = new AttachmentPreview(objParams))
            {
                MainPreviewControl objHandler = Show(objDialog).Controls.OfType<MainPreviewControl>().Single();

                Assert.Equal("Attachment Preview(mail.eml)", objDialog.Text);
                Assert.Contains("Subject: Embedded mail", objHandler.ShownText);
            }
        }
    }
}

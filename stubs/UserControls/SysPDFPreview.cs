// Stand-in for MailExaminer.UserControls.SysPDFPreview, a PDF viewer built on an ActiveX control. No PDF renderer
// can be had here: when given the file's bytes it writes the file into the preview folder, and shows its name and size.
using System.IO;
using System.Windows.Forms;

namespace MailExaminer.UserControls
{
    public class SysPDFPreview : UserControl
    {
        private readonly Label m_lblFile = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

        public SysPDFPreview()
        {
            Controls.Add(m_lblFile);
        }

        /// <summary>the PDF's path (its name is kept)</summary>
        public string FullPath { get; set; }

        /// <summary>where the PDF is written to be shown</summary>
        public string PreviewFolderPath { get; set; }

        /// <summary>the file that is shown</summary>
        public string ShownFilePath { get; private set; }

        /// <summary>the PDF's bytes: setting them shows the file</summary>
        public byte[] FileByteArray
        {
            set
            {
                ShownFilePath = FullPath;
                if (value != null && !string.IsNullOrEmpty(PreviewFolderPath) && !string.IsNullOrEmpty(FullPath))
                {
                    Directory.CreateDirectory(PreviewFolderPath);
                    ShownFilePath = Path.Combine(PreviewFolderPath, Path.GetFileName(FullPath));
                    File.WriteAllBytes(ShownFilePath, value);
                }
                m_lblFile.Text = Path.GetFileName(FullPath) + "\r\n" + (value == null ? 0 : value.Length) + " bytes";
            }
        }
    }
}

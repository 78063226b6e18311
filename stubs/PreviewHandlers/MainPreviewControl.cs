// Stand-in for the PreviewHandlers library, which hosts the Windows shell preview handlers (COM IPreviewHandler) of
// Office, PDF and mail files. There are none here: this control shows what it plainly can - text files as text,
// pictures as pictures, an item object's public fields as text, else the file's name and size.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace PreviewHandlers
{
    /// <summary>what Preview_Object shows: an item, and the kind of file it is to be shown as (".eml")</summary>
    public class PreviewParam
    {
        public object m_Preview_object;
        public string m_preview_extension;
    }

    public class MainPreviewControl : UserControl
    {
        private static readonly string[] s_arrTexts = { ".txt", ".csv", ".log", ".xml", ".htm", ".html", ".eml", ".ics", ".vcf", ".json", ".ini" };
        private static readonly string[] s_arrPictures = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tif", ".tiff", ".ico" };

        /// <summary>the text shown, or null when a picture is</summary>
        public string ShownText { get; private set; }

        /// <summary>the picture shown, or null</summary>
        public Image ShownImage { get; private set; }

        /// <summary>shows a file; false when there is no such file</summary>
        public bool Preview_File(string p_strFilePath)
        {
            if (string.IsNullOrEmpty(p_strFilePath) || !File.Exists(p_strFilePath))
                return false;
            string strExtension = Path.GetExtension(p_strFilePath).ToLowerInvariant();
            if (s_arrPictures.Contains(strExtension))
            {
                using (FileStream objStream = File.OpenRead(p_strFilePath))
                    ShowImage(new Bitmap(Image.FromStream(objStream)));
            }
            else if (s_arrTexts.Contains(strExtension))
                ShowText(File.ReadAllText(p_strFilePath));
            else
                ShowText(Path.GetFileName(p_strFilePath) + "\r\n" + new FileInfo(p_strFilePath).Length + " bytes");
            return true;
        }

        /// <summary>shows an item object as text: its public fields and properties; false for no object</summary>
        public bool Preview_Object(PreviewParam p_objParam)
        {
            if (p_objParam == null || p_objParam.m_Preview_object == null)
                return false;
            object objItem = p_objParam.m_Preview_object;
            StringBuilder objText = new StringBuilder();
            foreach (MemberInfo objMember in objItem.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m is FieldInfo || (m is PropertyInfo && ((PropertyInfo)m).GetIndexParameters().Length == 0)))
            {
                object objValue = objMember is FieldInfo ? ((FieldInfo)objMember).GetValue(objItem) : ((PropertyInfo)objMember).GetValue(objItem, null);
                if (objValue is string || (objValue != null && objValue.GetType().IsPrimitive) || objValue is DateTime)
                    objText.Append(objMember.Name).Append(": ").Append(objValue).Append("\r\n");
            }
            ShowText(objText.ToString());
            return true;
        }

        private void ShowText(string p_strText)
        {
            Controls.Clear();
            ShownImage = null;
            ShownText = p_strText;
            Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = p_strText });
        }

        private void ShowImage(Image p_objImage)
        {
            Controls.Clear();
            ShownText = null;
            ShownImage = p_objImage;
            Controls.Add(new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, Image = p_objImage });
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TORTEZA.DalvoNix;

namespace SysFramework.Widgets.BriroNex.TabPages.View
{
    /// <summary>
    /// A mail as it is read: the header (From, To, CC, BCC, Subject, Date) above the body, the search hits marked by the host.
    /// </summary>
    public class NormalMailView : FieldsView
    {
        /// <summary>
        /// The prefix and the field names are passed to FieldsView; the same names are the keys
        /// given to ShowFields below.
        /// </summary>
        public NormalMailView()
            : base("MAILVIEW_", "FROM", "TO", "CC", "BCC", "SUBJECT", "DATE")
        {
        }

        /// <summary>shows or hides the BCC line of the header</summary>
        public bool Visiblity_MailHeaderBCC
        {
            set { SetFieldVisible("BCC", value); }
        }

        /// <summary>the body as shown: the highlighted HTML of an HTML mail, else the plain text</summary>
        public string BodyShown { get; private set; }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            Mail objMail = p_viewDetails as Mail;
            if (objMail == null)
            {
                ResetControl();
                return false;
            }
            // An HTML body wins over the plain one and is passed to the host for marking. Only a
            // plain body raises the non-HTML event.
            if (!string.IsNullOrEmpty(objMail.HTMLBody))
                BodyShown = m_GetHighlightedHtmlBody(objMail.HTMLBody);
            else
            {
                BodyShown = objMail.Body;
                m_NonHtmlBodyFound(objMail.Body);
            }
            ShowFields(new Dictionary<string, string>
            {
                { "FROM", string.IsNullOrEmpty(objMail.SenderEmailAddress) ? objMail.SenderName : objMail.SenderName + " <" + objMail.SenderEmailAddress + ">" },
                { "TO", objMail.To }, { "CC", objMail.CC }, { "BCC", objMail.BCC }, { "SUBJECT", objMail.Subject }, { "DATE", Date(objMail.ReceivedDateTime) }
            }, string.IsNullOrEmpty(objMail.HTMLBody) ? objMail.Body : HtmlToText(BodyShown));
            return true;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            BodyShown = null;
        }

        /// <summary>the text of an HTML body, for a text box: line breaks kept, tags dropped, entities decoded</summary>
        internal static string HtmlToText(string p_strHtml)
        {
            // Script and style go first, with their content, because the tag strip at 223 would
            // leave their text behind. The \1 requires the closing tag to have the same name.
            string strText = Regex.Replace(p_strHtml ?? string.Empty, @"<(script|style)[^>]*>.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // Breaks are set before tags are dropped, so "<p>a</p><br>b &amp; c" gives "a", two
            // line breaks, then "b & c".
            strText = Regex.Replace(strText, @"<(br|/p|/div|/tr|/h[1-6]|/li)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            strText = Regex.Replace(strText, "<[^>]*>", string.Empty);
            // Decoding comes last, so an encoded "&lt;" in the text is never stripped as a tag.
            return WebUtility.HtmlDecode(strText).Trim();
        }
    }

    /// <summary>
    /// The raw bytes of an item (a mail's .eml, an attachment) as offset, hex and text.
    /// </summary>
    public class HexView : ViewUserControl
    {
        /// <summary>
        /// 1,048,576 bytes; input beyond that is cut off without any marker.
        /// </summary>
        private const int MaxBytesShown = 1 << 20;
        private readonly TextBox m_txtHex = new TextBox();

        public HexView()
        {
            m_txtHex.Name = "m_txtHex";
            m_txtHex.Multiline = true;
            m_txtHex.ReadOnly = true;
            m_txtHex.WordWrap = false;
            m_txtHex.ScrollBars = ScrollBars.Both;
            m_txtHex.Font = new Font(FontFamily.GenericMonospace, 9F);
            m_txtHex.Dock = DockStyle.Fill;
            Controls.Add(m_txtHex);
            ResetControl();
        }

        /// <summary>shows bytes, or the raw message of a mail</summary>
        internal override bool LoadViewDetails(object p_viewDetails)
        {
            byte[] arrBytes = p_viewDetails as byte[];
            Mail objMail = p_viewDetails as Mail;
            // A byte array wins over a mail. A mail's .eml file is read whole, though only the
            // first MaxBytesShown bytes are shown.
            if (arrBytes == null && objMail != null && !string.IsNullOrEmpty(objMail.m_strEMLFilePath) && File.Exists(objMail.m_strEMLFilePath))
                arrBytes = File.ReadAllBytes(objMail.m_strEMLFilePath);
            if (arrBytes == null)
            {
                ResetControl();
                return false;
            }
            m_txtHex.Text = HexDump(arrBytes);
            m_txtHex.Visible = true;
            return true;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            m_txtHex.Text = string.Empty;
            m_txtHex.Visible = false;
        }

        /// <summary>16 bytes a line: the offset, the bytes in hex, and the printable ones as text</summary>
        internal static string HexDump(byte[] p_arrBytes)
        {
            StringBuilder objDump = new StringBuilder();
            int intLength = Math.Min(p_arrBytes.Length, MaxBytesShown);
            for (int intLine = 0; intLine < intLength; intLine += 16)
            {
                // The offset is 8 hex digits: the line at 32 begins "00000020".
                objDump.Append(intLine.ToString("X8")).Append("  ");
                StringBuilder objText = new StringBuilder();
                for (int i = intLine; i < intLine + 16; i++)
                {
                    if (i < intLength)
                    {
                        objDump.Append(p_arrBytes[i].ToString("X2")).Append(' ');
                        // Only bytes 0x20 to 0x7E are printed; all others show as '.'.
                        objText.Append(p_arrBytes[i] >= 0x20 && p_arrBytes[i] < 0x7F ? (char)p_arrBytes[i] : '.');
                    }
                    else
                        objDump.Append("   ");
                }
                objDump.Append(' ').Append(objText).Append("\r\n");
            }
            return objDump.ToString();
        }
    }

    /// <summary>
    /// The properties of an item in a property grid (rows from the view's presenter).
    /// </summary>
    public class PropertiesView : ViewUserControl
    {
        private readonly PropertyGrid m_objPropertyGrid = new PropertyGrid();

        public PropertiesView()
        {
            m_objPropertyGrid.Name = "m_objPropertyGrid";
            m_objPropertyGrid.Dock = DockStyle.Fill;
            m_objPropertyGrid.ToolbarVisible = false;
            m_objPropertyGrid.HelpVisible = true;
            Controls.Add(m_objPropertyGrid);
            ResetControl();
        }

        /// <summary>what the grid shows</summary>
        public object SelectedObject
        {
            get { return m_objPropertyGrid.SelectedObject; }
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            m_objPropertyGrid.SelectedObject = p_viewDetails;
            // A null item hides the grid and reports false.
            m_objPropertyGrid.Visible = p_viewDetails != null;
            return p_viewDetails != null;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            m_objPropertyGrid.SelectedObject = null;
            m_objPropertyGrid.Visible = false;
        }
    }

    /// <summary>
    /// The examiner's comments on an item: read from and submitted to the host.
    /// </summary>
    public class CommentsView : ViewUserControl
    {
        public delegate string GetComments();
        public delegate void SubmitComments(string p_strComment);

        public event GetComments OnGetComments;
        public event SubmitComments OnSubmitComments;

        private readonly TextBox m_txtComments = new TextBox();
        private readonly Button m_btnSubmit = new Button();

        public CommentsView()
        {
            m_txtComments.Name = "m_txtComments";
            m_txtComments.Multiline = true;
            m_txtComments.ScrollBars = ScrollBars.Vertical;
            m_txtComments.Dock = DockStyle.Fill;
            m_btnSubmit.Name = "m_btnSubmit";
            m_btnSubmit.Dock = DockStyle.Bottom;
            m_btnSubmit.Click += (s, e) => Submit();
            Controls.Add(m_txtComments);
            Controls.Add(m_btnSubmit);
            // Sets the button's label, which is empty until then.
            OnLanguageChanged();
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            // The load always reports true, even when no host listens and the box is left empty.
            m_txtComments.Text = OnGetComments != null ? OnGetComments() : string.Empty;
            return true;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            m_txtComments.Text = string.Empty;
        }

        /// <summary>hands the comment typed in to the host</summary>
        internal void Submit()
        {
            // Without a listener the comment is dropped.
            if (OnSubmitComments != null)
                OnSubmitComments(m_txtComments.Text);
        }

        internal override void OnLanguageChanged()
        {
            m_btnSubmit.Text = ResourceFetcher.GetString("COMMENTSVIEW_SUBMIT");
        }
    }
}

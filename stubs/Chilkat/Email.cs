// Stand-in for Chilkat's Email class (a commercial mail library, not served here), which a test helper of the mail
// preview control uses. It hands on to MimeKit: the members that helper calls, read from a parsed message.
using System;
using System.IO;
using System.Linq;
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        private MimeMessage m_objMessage = new MimeMessage();

        /// <summary>reads a message from an .eml file; false when it cannot be read</summary>
        public bool LoadEml(string p_strPath)
        {
            try
            {
                m_objMessage = MimeMessage.Load(p_strPath);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public string Subject
        {
            get { return m_objMessage.Subject; }
        }

        /// <summary>the text body, else the HTML body</summary>
        public string Body
        {
            get { return m_objMessage.TextBody ?? m_objMessage.HtmlBody; }
        }

        public DateTime EmailDate
        {
            get { return m_objMessage.Date.LocalDateTime; }
        }

        public int NumAttachments
        {
            get { return m_objMessage.Attachments.Count(); }
        }

        public string GetAttachmentFilename(int p_intIndex)
        {
            MimePart objPart = m_objMessage.Attachments.ElementAt(p_intIndex) as MimePart;
            return objPart == null ? null : objPart.FileName;
        }

        public byte[] GetAttachmentData(int p_intIndex)
        {
            MimePart objPart = m_objMessage.Attachments.ElementAt(p_intIndex) as MimePart;
            if (objPart == null)
                return null;
            using (MemoryStream objData = new MemoryStream())
            {
                objPart.Content.DecodeTo(objData);
                return objData.ToArray();
            }
        }

        public int GetAttachmentSize(int p_intIndex)
        {
            byte[] arrData = GetAttachmentData(p_intIndex);
            return arrData == null ? 0 : arrData.Length;
        }
    }
}

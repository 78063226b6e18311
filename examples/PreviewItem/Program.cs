/*
 * Opens one file given on the command line in a Windows Forms window. An optional leading --dialog
 * shows the file in an AttachmentPreview dialog instead. Without it, the file extension picks one
 * preview tab control and one reader, and the reader turns the file into the item object that
 * control shows. ReadMail parses mail with MimeKit. ReadAppointment and ReadContact work from the
 * unfolded content lines that ReadLines returns, using the Key, Parameter and Date helpers.
 * Comments typed into the control live only in a local string for as long as the process runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MimeKit;
using SelriVel.UI.MailPreview;
using SelriVel.UI.MailPreview.Forms;
using SysFramework.Widgets.BriroNex.TabControls;
using TORTEZA.DalvoNix;

namespace PreviewItem
{
    /// <summary>
    /// The host's part for one item: PreviewItem &lt;file&gt; shows an .eml file as a mail in the mail preview control, an
    /// .ics file as an appointment in the calendar control, a .vcf file as a contact in the contact control, and any
    /// other file as a document in the document control.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // --dialog counts only when there are exactly two arguments and it comes first; a
            // single argument is always taken as the file name, even if it is "--dialog".
            bool blnDialog = args.Length == 2 && args[0] == "--dialog";
            // Only one argument, or the two-argument dialog form, is accepted, and the last
            // argument must name an existing file. Anything else, such as three arguments or a
            // missing file, prints the usage line and exits with code 2.
            if (!(args.Length == 1 || blnDialog) || !File.Exists(args[args.Length - 1]))
            {
                Console.Error.WriteLine("usage: PreviewItem [--dialog] <file>");
                return 2;
            }
            // Logging is configured from the application configuration before any control is built
            // or any file is parsed.
            log4net.Config.XmlConfigurator.Configure();
            // The absolute path is used from here on, so the IDs and folder paths the readers
            // derive from it are absolute as well.
            string strFile = Path.GetFullPath(args[args.Length - 1]);
            Application.EnableVisualStyles();
            if (blnDialog)
            {
                Application.Run(PreviewDialog(strFile));
                return 0;
            }

            string strComments = string.Empty;
            SysPreviewTabControl objControl;
            object objItem;
            // The extension is lower-cased, so ".EML" and ".eml" both reach the mail branch; a
            // file with no extension or an unlisted one goes to the document control.
            switch (Path.GetExtension(strFile).ToLowerInvariant())
            {
                case ".eml":
                    objControl = new SysMailPreviewTabControl();
                    objItem = ReadMail(strFile);
                    break;
                case ".ics":
                    objControl = new SysCalendarPreviewTabControl();
                    objItem = ReadAppointment(strFile);
                    break;
                case ".vcf":
                    objControl = new SysContactPreviewTabControl();
                    objItem = ReadContact(strFile);
                    break;
                default:
                    objControl = new SysDocumentPreviewTabControl();
                    objItem = ReadDocument(strFile);
                    break;
            }
            // The getter returns whatever was last submitted, starting from the empty string;
            // nothing is written back to the file.
            objControl.OnGetComments += () => strComments;
            objControl.OnSubmitComments += c => strComments = c;

            Form objForm = new Form { Text = Path.GetFileName(strFile), Width = 900, Height = 650 };
            objForm.Controls.Add(objControl);
            // The item is handed to the control only once the form has been shown, by which time
            // the control is already on a displayed form.
            objForm.Shown += (s, e) => objControl.SetObjectToView(objItem);
            Application.Run(objForm);
            return 0;
        }

        /// <summary>
        /// the attachment preview dialog for a file, in the preview-handler mode, the way the mail preview opens it for an
        /// attachment; an .eml file is shown as the mail object it holds
        /// </summary>
        internal static Form PreviewDialog(string p_strFile)
        {
            // These static settings are set before either AttachmentPreview is constructed below.
            // The extensions are upper case with a leading dot, and the list is appended to on
            // each call.
            MailControl.m_objSupportedExtention.AddRange(new[] { ".TXT", ".CSV", ".LOG", ".XML", ".HTM", ".HTML", ".PNG", ".JPG", ".JPEG", ".GIF", ".BMP", ".PDF", ".EML" });
            MailControl.m_strPreViewFolderPath = Path.Combine(Path.GetTempPath(), "PreviewItem");
            // A mail file is passed to the dialog as the parsed Mail object inside a params
            // object; any other file is passed by name, path and raw bytes in the ActivexControl
            // mode.
            if (Path.GetExtension(p_strFile).ToLowerInvariant() == ".eml")
                return new AttachmentPreview(new attachmentPreviewParams { _SelectedAttachmentName = Path.GetFileName(p_strFile), _PreviewAttchmentObject = ReadMail(p_strFile) });
            return new AttachmentPreview(Path.GetFileName(p_strFile), p_strFile, MailControl.PreviewAttachmentInControl.ActivexControl, File.ReadAllBytes(p_strFile));
        }

        /// <summary>a Mail made of an .eml file: header, bodies, attachments</summary>
        internal static Mail ReadMail(string p_strFile)
        {
            // There is no catch here, so a file MimeKit cannot read makes the exception propagate
            // out through Main.
            MimeMessage objMessage = MimeMessage.Load(p_strFile);
            // Only the first From mailbox is used. SenderName falls back to the address when the
            // display name is empty, and both stay null when there is no mailbox.
            MailboxAddress objFrom = objMessage.From.Mailboxes.FirstOrDefault();
            // ReceivedDateTime and SentOn both come from the single Date header, converted to
            // local time; Header is every header field on its own line as "Field: value".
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
            // intIndex counts only the parts kept below and goes into each AttachmentID; an
            // unnamed third kept part is named "attachment2".
            int intIndex = 0;
            // Attachments that are not a MimePart, such as attached messages, are skipped and do
            // not advance the index.
            foreach (MimePart objPart in objMessage.Attachments.OfType<MimePart>())
            {
                using (MemoryStream objData = new MemoryStream())
                {
                    // Decoding removes the transfer encoding, so FileSize and AsArray hold the
                    // decoded bytes rather than the base64 text.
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

        /// <summary>
        /// the content lines of an iCalendar or vCard file, unfolded, as (name with parameters, value); read directly:
        /// Ical.Net, the served iCalendar parser, needs a package that is not served here
        /// </summary>
        internal static List<KeyValuePair<string, string>> ReadLines(string p_strFile)
        {
            // Folded lines are joined first, by removing a line break followed by a space (or CRLF
            // followed by a tab). The text is then split per line, and lines whose first colon is
            // at position zero or missing are dropped. Everything before the first colon becomes
            // the key. For example, "SUMMARY;LANGUAGE=en:Team\, lunch" gives the key
            // "SUMMARY;LANGUAGE=en" and the value "Team, lunch", and an escaped \n becomes CRLF.
            return File.ReadAllText(p_strFile).Replace("\r\n ", string.Empty).Replace("\n ", string.Empty).Replace("\r\n\t", string.Empty)
                .Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.IndexOf(':') > 0)
                .Select(l => new KeyValuePair<string, string>(l.Substring(0, l.IndexOf(':')),
                    l.Substring(l.IndexOf(':') + 1).Replace("\\n", "\r\n").Replace("\\N", "\r\n").Replace("\\,", ",").Replace("\\;", ";")))
                .ToList();
        }

        /// <summary>the name of a content line without its parameters, in upper case</summary>
        private static string Key(KeyValuePair<string, string> p_objLine)
        {
            // "ATTENDEE;ROLE=OPT-PARTICIPANT;CN=Ann" gives "ATTENDEE".
            return p_objLine.Key.Split(';')[0].ToUpperInvariant();
        }

        /// <summary>a parameter of a content line ("CN", "ROLE"), or null</summary>
        private static string Parameter(KeyValuePair<string, string> p_objLine, string p_strName)
        {
            // Only the parts after the name are searched, and the first one that starts with the
            // name and "=" in any case wins. Surrounding quotes are trimmed, so CN="Ann B" gives
            // Ann B.
            string strParameter = p_objLine.Key.Split(';').Skip(1).FirstOrDefault(p => p.StartsWith(p_strName + "=", StringComparison.OrdinalIgnoreCase));
            return strParameter == null ? null : strParameter.Substring(p_strName.Length + 1).Trim('"');
        }

        /// <summary>
        /// Accepts a UTC date-time ending in Z, which is converted to local time, a date-time
        /// without a zone, read as local, or a bare date, which gives local midnight. A TZID
        /// parameter is not consulted, and null or any other form gives DateTime.MinValue.
        /// </summary>
        private static DateTime Date(string p_strValue)
        {
            DateTime dtValue;
            string strValue = (p_strValue ?? string.Empty).Trim();
            if (DateTime.TryParseExact(strValue, new[] { "yyyyMMdd'T'HHmmss'Z'", "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, CultureInfo.InvariantCulture,
                strValue.EndsWith("Z") ? DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal : DateTimeStyles.AssumeLocal, out dtValue))
                return strValue.EndsWith("Z") ? dtValue.ToLocalTime() : dtValue;
            return DateTime.MinValue;
        }

        /// <summary>the first event (VEVENT) of an .ics file as an appointment</summary>
        internal static AppointmentItem ReadAppointment(string p_strFile)
        {
            // Keeps the lines from the first BEGIN:VEVENT up to, but not including, its
            // END:VEVENT. With no event in the file the list is empty, and every value below comes
            // out null or at its default.
            List<KeyValuePair<string, string>> lstLines = ReadLines(p_strFile).SkipWhile(l => !(Key(l) == "BEGIN" && l.Value == "VEVENT"))
                .TakeWhile(l => !(Key(l) == "END" && l.Value == "VEVENT")).ToList();
            Func<string, string> fnValue = n => lstLines.Where(l => Key(l) == n).Select(l => l.Value).FirstOrDefault();
            // Attendees without a ROLE count as required. Each is written as its CN, or its
            // address without "mailto:", followed by the given word, and the results are joined
            // with "; ", e.g. "Ann Required; Bob Required".
            Func<string, string, string> fnAttendees = (r, w) => string.Join("; ", lstLines.Where(l => Key(l) == "ATTENDEE" && string.Equals(Parameter(l, "ROLE") ?? "REQ-PARTICIPANT", r, StringComparison.OrdinalIgnoreCase))
                .Select(l => (Parameter(l, "CN") ?? l.Value.Replace("mailto:", string.Empty)) + " " + w));
            // Without an ORGANIZER line this yields a default pair whose Key is null, which
            // SenderName tests for.
            KeyValuePair<string, string> objOrganizer = lstLines.FirstOrDefault(l => Key(l) == "ORGANIZER");
            // The Microsoft CDO busy status wins when present; otherwise TRANSP:TRANSPARENT means
            // FREE and anything else means BUSY.
            string strBusy = (fnValue("X-MICROSOFT-CDO-BUSYSTATUS") ?? (fnValue("TRANSP") == "TRANSPARENT" ? "FREE" : "BUSY")).ToUpperInvariant();
            int intPriority;
            // A missing or non-numeric PRIORITY leaves intPriority at 0.
            int.TryParse(fnValue("PRIORITY"), out intPriority);
            DateTime dtStart = Date(fnValue("DTSTART"));
            // Without DTEND the end equals the start, so Duration is 0. Duration is truncated to
            // whole minutes, so 90.5 minutes gives 90. AllDayEvent below tests for an
            // eight-character DTSTART, which is a bare date.
            DateTime dtEnd = fnValue("DTEND") == null ? dtStart : Date(fnValue("DTEND"));
            // Importance maps PRIORITY 0 or 5 to 1, values below 5 (such as 1) to 2, and 6 to 9 to
            // 0.
            return new AppointmentItem
            {
                Appointment_ID = new AppointmentID(p_strFile, fnValue("UID")),
                Subject = fnValue("SUMMARY"),
                Location = fnValue("LOCATION"),
                Body = fnValue("DESCRIPTION"),
                HTMLBody = fnValue("X-ALT-DESC"),
                SenderName = objOrganizer.Key == null ? null : Parameter(objOrganizer, "CN") ?? objOrganizer.Value.Replace("mailto:", string.Empty),
                RequiredAttendees = fnAttendees("REQ-PARTICIPANT", "Required"),
                To = fnAttendees("REQ-PARTICIPANT", "Required"),
                CC = fnAttendees("OPT-PARTICIPANT", "optional"),
                OptionalAttendees = fnAttendees("OPT-PARTICIPANT", "optional"),
                Start = dtStart,
                End = dtEnd,
                Duration = (int)(dtEnd - dtStart).TotalMinutes,
                AllDayEvent = (fnValue("DTSTART") ?? string.Empty).Length == 8,
                IsRecurring = fnValue("RRULE") != null,
                RecurrenceString = fnValue("RRULE"),
                Importance = intPriority == 0 || intPriority == 5 ? 1 : intPriority < 5 ? 2 : 0,
                BusyStatus = strBusy == "FREE" ? (int)BusyStatus.Free : strBusy == "TENTATIVE" ? (int)BusyStatus.Tentative : strBusy == "OOF" ? (int)BusyStatus.OutOfOffice : (int)BusyStatus.Busy,
                Categories = fnValue("CATEGORIES"),
                CreationTime = Date(fnValue("CREATED")),
                m_strFolderPath = Path.GetDirectoryName(p_strFile),
                Attachments = new ArrayList()
            };
        }

        /// <summary>a vCard as a contact: FN, ORG, TITLE, EMAIL, TEL, ADR, URL, BDAY, NOTE</summary>
        internal static TORTEZA.DalvoNix.Contact.ContactItem ReadContact(string p_strFile)
        {
            TORTEZA.DalvoNix.Contact.ContactItem objContact = new TORTEZA.DalvoNix.Contact.ContactItem { Attachments = new ArrayList(), m_strFolderPath = Path.GetDirectoryName(p_strFile), Contact_ID = new ItemID(p_strFile) };
            // Lines are applied in file order, so a later line overwrites an earlier one for the
            // same field. The exception is EMAIL: the first one fills Email1Address, and each
            // later one overwrites Email2Address, so the last one wins.
            foreach (KeyValuePair<string, string> objLine in ReadLines(p_strFile))
            {
                // strLine is the whole upper-cased name with its parameters, so TYPE values such
                // as CELL or HOME are matched anywhere in it. CELL is tested before HOME, so
                // "TEL;TYPE=HOME,CELL" becomes the mobile number.
                string strKey = Key(objLine), strLine = objLine.Key.ToUpperInvariant(), strValue = objLine.Value;
                // Address components are joined with empty ones dropped, so ";;Street;Town;;;"
                // gives "Street, Town".
                Func<string> fnAddress = () => string.Join(", ", strValue.Split(';').Where(p => p.Length > 0));
                // ORG loses only leading and trailing semicolons, keeping inner ones. BDAY has its
                // hyphens removed so a yyyy-MM-dd value fits the bare-date format, and an
                // unreadable value gives DateTime.MinValue.
                if (strKey == "FN") objContact.FullName = strValue;
                else if (strKey == "ORG") objContact.CompanyName = strValue.Trim(';');
                else if (strKey == "TITLE") objContact.JobTitle = strValue;
                else if (strKey == "EMAIL" && objContact.Email1Address == null) objContact.Email1Address = strValue;
                else if (strKey == "EMAIL") objContact.Email2Address = strValue;
                else if (strKey == "TEL" && strLine.Contains("CELL")) objContact.MobileTelephoneNumber = strValue;
                else if (strKey == "TEL" && strLine.Contains("HOME")) objContact.HomeTelephoneNumber = strValue;
                else if (strKey == "TEL") objContact.BusinessTelephoneNumber = strValue;
                else if (strKey == "ADR" && strLine.Contains("HOME")) objContact.HomeAddress = fnAddress();
                else if (strKey == "ADR") objContact.BusinessAddress = fnAddress();
                else if (strKey == "URL") objContact.WebPage = strValue;
                else if (strKey == "NOTE") objContact.Body = strValue;
                else if (strKey == "BDAY") objContact.Birthday = Date(strValue.Replace("-", string.Empty));
            }
            // Subject copies FullName, so it stays null when the vCard has no FN line.
            objContact.Subject = objContact.FullName;
            return objContact;
        }

        /// <summary>any file as a document (an attachment of its own)</summary>
        internal static TORTEZA.DalvoNix.Attachment ReadDocument(string p_strFile)
        {
            // FileName holds the full path while DisplayName holds just the name, and the whole
            // file is read into memory for AsArray.
            FileInfo objInfo = new FileInfo(p_strFile);
            return new TORTEZA.DalvoNix.Attachment
            {
                Attachment_ID = new AttachmentID(p_strFile, "0", "0", "0", objInfo.Name),
                FileName = objInfo.FullName,
                DisplayName = objInfo.Name,
                Extension = objInfo.Extension,
                FileSize = objInfo.Length,
                AsArray = File.ReadAllBytes(p_strFile),
                CreationTime = objInfo.CreationTime,
                LastModificationTime = objInfo.LastWriteTime
            };
        }
    }
}

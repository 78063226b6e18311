using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.DalvoNix
{
    /// <summary>
    /// Identifies an item by the parts of its origin (reader, partition, file, item index ...).
    /// </summary>
    [Serializable]
    public class ItemID
    {
        private readonly string[] m_arrParts;

        public ItemID(params string[] p_arrParts)
        {
            // A null array becomes an empty one, so GetUniqueID never fails on a missing part
            // list.
            m_arrParts = p_arrParts ?? new string[0];
        }

        /// <summary>the parts joined with '_': one text per item</summary>
        public string GetUniqueID()
        {
            // Parts are joined as they stand, so a '_' inside a part can give two part lists the
            // same text: ("a_b", "c") and ("a", "b_c") both give "a_b_c".
            return string.Join("_", m_arrParts);
        }
    }

    /// <summary>
    /// The attribute is not inherited, so each derived ID type carries it itself.
    /// </summary>
    [Serializable]
    public class MailID : ItemID
    {
        public MailID(params string[] p_arrParts)
            : base(p_arrParts)
        { }
    }

    [Serializable]
    public class AttachmentID : ItemID
    {
        /// <summary>
        /// The parts appear in the unique ID in this order, so changing the order changes every
        /// attachment's ID text.
        /// </summary>
        public AttachmentID(string p_strReaderID, string p_strSourceID, string p_strItemID, string p_strAttachmentIndex, string p_strFileName)
            : base(p_strReaderID, p_strSourceID, p_strItemID, p_strAttachmentIndex, p_strFileName)
        { }
    }

    /// <summary>
    /// What a mail, an appointment and the other message items have in common.
    /// </summary>
    [Serializable]
    public class GenericMessageItem
    {
        /// <summary>the item's attachments (Attachment)</summary>
        public ArrayList Attachments;
        /// <summary>the examiner's tags on the item</summary>
        public List<string> m_TagList;
        public string Subject;
        public string Body;
        public string HTMLBody;
        public string SenderName;
        public string SenderEmailAddress;
        public string To;
        public string CC;
        public string BCC;
        /// <summary>the item's internet headers, as they stand in the raw message</summary>
        public string Header;
        /// <summary>the folder of the mail store the item was found in</summary>
        public string m_strFolderPath;
    }

    /// <summary>
    /// A mail message.
    /// </summary>
    [Serializable]
    public class Mail : GenericMessageItem
    {
        public MailID m_objMail_ID;
        public DateTime ReceivedDateTime;
        public DateTime SentOn;
        /// <summary>the raw message (.eml) on this machine</summary>
        public string m_strEMLFilePath;
    }

    /// <summary>
    /// A file attached to an item.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        public AttachmentID Attachment_ID;
        public string FileName;
        public string DisplayName;
        /// <summary>the extension, with its dot</summary>
        public string Extension;
        public long FileSize;
        public byte[] AsArray;
        public bool IsEmbeded;
        public DateTime CreationTime;
        public DateTime LastModificationTime;
    }

    [Serializable]
    public class AppointmentID : ItemID
    {
        public AppointmentID(params string[] p_arrParts)
            : base(p_arrParts)
        { }
    }

    /// <summary>how an appointment shows its time (Outlook's values)</summary>
    public enum BusyStatus
    {
        /// <summary>
        /// These numbers are stored as a plain int in AppointmentItem.BusyStatus, so renumbering
        /// changes what stored items mean.
        /// </summary>
        Free = 0,
        Tentative = 1,
        Busy = 2,
        OutOfOffice = 3
    }

    /// <summary>
    /// A calendar entry: a meeting or an appointment.
    /// </summary>
    [Serializable]
    public class AppointmentItem : GenericMessageItem
    {
        public AppointmentID Appointment_ID;
        public string Location;
        public string RTFBody;
        public int InternetCodepage;
        public string MessageClass;
        public string MD5;
        public string SHA1;
        /// <summary>each name followed by its role, as the calendar store writes them ("Ann Required; Bob Required")</summary>
        public string RequiredAttendees;
        public string OptionalAttendees;
        /// <summary>minutes</summary>
        public int Duration;
        public bool IsRecurring;
        public bool AllDayEvent;
        public bool Sent;
        /// <summary>0 Low, 1 Normal, 2 High</summary>
        public int Importance;
        public string RecurrenceString;
        /// <summary>a BusyStatus value</summary>
        public int BusyStatus;
        public string Categories;
        public DateTime ReminderTime;
        public DateTime CreationTime;
        public DateTime Start;
        public DateTime End;
        public DateTime SentOn;
        public DateTime ClipStart;
        public DateTime ClipEnd;
    }
}

namespace TORTEZA.DalvoNix.Contact
{
    /// <summary>
    /// An address-book entry: what a contact card shows.
    /// </summary>
    [Serializable]
    public class ContactItem : GenericMessageItem
    {
        public ItemID Contact_ID;
        public string FullName;
        public string CompanyName;
        public string JobTitle;
        public string Email1Address;
        public string Email2Address;
        public string BusinessTelephoneNumber;
        public string MobileTelephoneNumber;
        public string HomeTelephoneNumber;
        public string BusinessAddress;
        public string HomeAddress;
        public string WebPage;
        public DateTime Birthday;
        public DateTime CreationTime;
    }
}

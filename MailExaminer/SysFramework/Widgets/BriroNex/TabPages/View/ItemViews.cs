/*
 * Views that show an item as labelled fields above a read-only text. FieldsView builds one caption
 * label and one value label per field name given by a subclass. It keys the values by field name
 * and takes caption texts from resources named prefix plus field. Each subclass casts its input
 * and maps the item's properties to those field names, then calls ShowFields; wrong input resets
 * the view. The calendar, contact and GPS views differ only in their fields, presenter and the way
 * each value is formatted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MapControl.Classes;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;
using TORTEZA.DalvoNix;
using TORTEZA.DalvoNix.Contact;

namespace SysFramework.Widgets.BriroNex.TabPages.View
{
    /// <summary>
    /// Labelled fields above a text: the layout of the mail, calendar and contact views.
    /// </summary>
    public class FieldsView : ViewUserControl
    {
        /// <summary>
        /// This prefix is joined to each field name to form the caption's resource key, for example
        /// "ITEMVIEW_" + "SUBJECT" gives "ITEMVIEW_SUBJECT".
        /// </summary>
        private readonly string m_strCaptionPrefix;
        /// <summary>
        /// The first column sizes to the captions and the second takes all remaining width for the
        /// values.
        /// </summary>
        private readonly TableLayoutPanel m_tblFields = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Top };
        /// <summary>
        /// This maps each field name to its value label; ShowFields and SetFieldVisible look labels
        /// up here.
        /// </summary>
        private readonly Dictionary<string, Label> m_dictValues = new Dictionary<string, Label>();
        private readonly TextBox m_txtBody = new TextBox { Name = "m_txtBody", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };

        protected FieldsView(string p_strCaptionPrefix, params string[] p_arrFields)
        {
            m_strCaptionPrefix = p_strCaptionPrefix;
            m_tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            m_tblFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            foreach (string strField in p_arrFields)
            {
                // The field name in Tag marks this label as a caption. OnLanguageChanged uses it
                // to find captions and to build their keys.
                m_tblFields.Controls.Add(new Label { AutoSize = true, Font = new Font(Font, FontStyle.Bold), Name = "m_lblCaption" + strField, Tag = strField });
                // With UseMnemonic off, an '&' in a value such as "Smith & Co" shows as typed.
                m_dictValues[strField] = new Label { AutoSize = true, UseMnemonic = false, Name = "m_lbl" + strField };
                m_tblFields.Controls.Add(m_dictValues[strField]);
            }
            // The Fill body is added before the Top table. The table then claims the top and the
            // body fills what remains.
            Controls.Add(m_txtBody);
            Controls.Add(m_tblFields);
            OnLanguageChanged();
            ResetControl();
        }

        /// <summary>
        /// Fields missing from the dictionary are shown empty, and keys that are not fields are
        /// ignored.
        /// </summary>
        protected void ShowFields(Dictionary<string, string> p_dictValues, string p_strBody)
        {
            foreach (KeyValuePair<string, Label> objValue in m_dictValues)
                objValue.Value.Text = p_dictValues.ContainsKey(objValue.Key) ? p_dictValues[objValue.Key] : string.Empty;
            m_txtBody.Text = p_strBody;
            m_tblFields.Visible = true;
            m_txtBody.Visible = true;
        }

        /// <summary>shows or hides the line of one field</summary>
        protected void SetFieldVisible(string p_strField, bool p_blnVisible)
        {
            // The field name must be one given to the constructor; an unknown name throws.
            m_tblFields.Controls["m_lblCaption" + p_strField].Visible = p_blnVisible;
            m_dictValues[p_strField].Visible = p_blnVisible;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            foreach (Label lblValue in m_dictValues.Values)
                lblValue.Text = string.Empty;
            m_txtBody.Text = string.Empty;
            m_tblFields.Visible = false;
            m_txtBody.Visible = false;
        }

        internal override void OnLanguageChanged()
        {
            // Only caption labels carry a string Tag, so value labels keep their text.
            foreach (Control objCaption in m_tblFields.Controls)
                if (objCaption.Tag is string)
                    objCaption.Text = ResourceFetcher.GetString(m_strCaptionPrefix + objCaption.Tag);
        }

        /// <summary>
        /// DateTime.MinValue counts as unset and shows empty. Other dates use the current culture's
        /// general format with long time.
        /// </summary>
        protected static string Date(DateTime p_dtValue)
        {
            return p_dtValue == DateTime.MinValue ? string.Empty : p_dtValue.ToString("G");
        }
    }

    /// <summary>
    /// A calendar entry as it is read: subject, location, start, end, attendees, and the body (HTML, else RTF, else text).
    /// </summary>
    public class NormalCalendarView : FieldsView
    {
        public NormalCalendarView()
            : base("ITEMVIEW_", "SUBJECT", "LOCATION", "START", "END", "REQUIRED", "OPTIONAL")
        {
        }

        protected override void createPresenter()
        {
            ObjViewPresenter = new NormalCalendarViewPresenter();
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            AppointmentItem objItem = p_viewDetails as AppointmentItem;
            if (objItem == null)
            {
                ResetControl();
                return false;
            }
            // The body is taken from HTML when present, else from RTF, else from plain text. The
            // RTF path needs ObjViewPresenter to be a NormalCalendarViewPresenter.
            string strBody = !string.IsNullOrEmpty(objItem.HTMLBody) ? NormalMailView.HtmlToText(objItem.HTMLBody)
                : !string.IsNullOrEmpty(objItem.RTFBody) ? ((NormalCalendarViewPresenter)ObjViewPresenter).GetPlainTextFromRtfScript(objItem.RTFBody)
                : objItem.Body;
            ShowFields(new Dictionary<string, string>
            {
                { "SUBJECT", objItem.Subject }, { "LOCATION", objItem.Location }, { "START", Date(objItem.Start) }, { "END", Date(objItem.End) },
                { "REQUIRED", objItem.RequiredAttendees }, { "OPTIONAL", objItem.OptionalAttendees }
            }, strBody);
            return true;
        }
    }

    /// <summary>
    /// A contact card: name, company, title, e-mail addresses, telephone numbers, addresses and notes.
    /// </summary>
    public class NormalContactView : FieldsView
    {
        public NormalContactView()
            : base("ITEMVIEW_", "FULLNAME", "COMPANY", "JOBTITLE", "EMAIL", "BUSINESSPHONE", "MOBILEPHONE", "HOMEPHONE", "BUSINESSADDRESS", "HOMEADDRESS", "WEBPAGE", "BIRTHDAY")
        {
        }

        protected override void createPresenter()
        {
            ObjViewPresenter = new NormalContactViewPresenter();
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            ContactItem objContact = p_viewDetails as ContactItem;
            if (objContact == null)
            {
                ResetControl();
                return false;
            }
            // A null value for a field shows as an empty label.
            ShowFields(new Dictionary<string, string>
            {
                { "FULLNAME", objContact.FullName }, { "COMPANY", objContact.CompanyName }, { "JOBTITLE", objContact.JobTitle },
                { "EMAIL", string.Join("; ", new[] { objContact.Email1Address, objContact.Email2Address }) .Trim(' ', ';') },
                { "BUSINESSPHONE", objContact.BusinessTelephoneNumber }, { "MOBILEPHONE", objContact.MobileTelephoneNumber },
                { "HOMEPHONE", objContact.HomeTelephoneNumber }, { "BUSINESSADDRESS", objContact.BusinessAddress }, { "HOMEADDRESS", objContact.HomeAddress },
                { "WEBPAGE", objContact.WebPage }, { "BIRTHDAY", objContact.Birthday == DateTime.MinValue ? string.Empty : objContact.Birthday.ToString("d") }
            }, objContact.Body);
            return true;
        }
    }

    /// <summary>
    /// Where a picture was taken: the EXIF GPS position of a picture document, as a map marker and as latitude and longitude.
    /// </summary>
    public class GPSLocation : FieldsView
    {
        public GPSLocation()
            : base("ITEMVIEW_", "LATITUDE", "LONGITUDE")
        {
        }

        /// <summary>the position shown, as the map data of MapControl.Classes</summary>
        public Marker GpsMarker { get; private set; }

        protected override void createPresenter()
        {
            ObjViewPresenter = new GpsLocationPresenter();
        }

        internal override bool LoadViewDetails(object p_viewDetails)
        {
            // Input that is not an Attachment becomes null here and takes the no-position path.
            Points objPosition = ReadPosition(p_viewDetails as Attachment);
            if (objPosition == null)
            {
                ResetControl();
                // The view shows the no-preview image in place of the fields, and GpsMarker stays
                // null.
                SetNoPreviewImage();
                return false;
            }
            // Tag keeps the attachment, so a user of the marker can get back to the picture.
            GpsMarker = new Marker { MarkerPoint = objPosition, Tag = p_viewDetails };
            ShowFields(new Dictionary<string, string>
            {
                { "LATITUDE", objPosition.Latitude.ToString("0.000000", System.Globalization.CultureInfo.InvariantCulture) },
                { "LONGITUDE", objPosition.Longitude.ToString("0.000000", System.Globalization.CultureInfo.InvariantCulture) }
            }, string.Empty);
            return true;
        }

        internal override void ResetControl()
        {
            base.ResetControl();
            GpsMarker = null;
        }

        /// <summary>the GPS position in a picture's EXIF data, or null</summary>
        private static Points ReadPosition(Attachment p_objAttachment)
        {
            if (p_objAttachment == null || p_objAttachment.AsArray == null)
                return null;
            try
            {
                // Only the first GPS directory in the picture's metadata is used.
                GpsDirectory objGps = ImageMetadataReader.ReadMetadata(new MemoryStream(p_objAttachment.AsArray)).OfType<GpsDirectory>().FirstOrDefault();
                // GetGeoLocation gives null when the directory lacks a usable position, and then
                // no position is returned.
                GeoLocation objLocation = objGps == null ? null : objGps.GetGeoLocation();
                return objLocation == null ? null : new Points(objLocation.Latitude, objLocation.Longitude);
            }
            catch (ImageProcessingException)
            {
                return null;
            }
        }
    }
}

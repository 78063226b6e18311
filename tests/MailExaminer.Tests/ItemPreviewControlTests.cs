/*
 * Hosts the calendar, contact and document preview controls in one test form and checks their tabs
 * and the values their views show after SetObjectToView. Show adds a control to the form and shows
 * it, so the control's load work runs. View finds the tab page holding the wanted view and selects
 * it before it is read. Rows turns the property grid's selected object into a map from name to
 * value. Appointment supplies one calendar item with HTML, RTF and plain bodies, which tests
 * change one field at a time. JpegWithGps builds a small JPEG with a known position for the
 * document control's GPS tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SysFramework.Widgets.BriroNex;
using SysFramework.Widgets.BriroNex.TabControls;
using SysFramework.Widgets.BriroNex.TabPages.View;
using TORTEZA.DalvoNix;
using TORTEZA.DalvoNix.Contact;
using Xunit;

namespace MailExaminer.Tests
{
    /// <summary>the calendar, contact and document preview controls, each in a form of its own as a host shows them</summary>
    public class ItemPreviewControlTests : IDisposable
    {
        /// <summary>
        /// One form per test instance. Each control under test is added to it, and the form is
        /// disposed with the test.
        /// </summary>
        private readonly Form m_objForm = new Form();

        public void Dispose()
        {
            m_objForm.Dispose();
        }

        private T Show<T>(T p_objControl) where T : SysPreviewTabControl
        {
            m_objForm.Controls.Add(p_objControl);
            // Showing the form is what runs the control's load, which the tabs test depends on.
            m_objForm.Show();
            return p_objControl;
        }

        private static string[] Tabs(SysPreviewTabControl p_objControl)
        {
            return p_objControl.m_tabControl.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray();
        }

        private static V View<V>(SysPreviewTabControl p_objControl) where V : ViewUserControl
        {
            // The first page holding a V control; First throws if no page holds one.
            V objView = p_objControl.m_tabControl.TabPages.Cast<TabPage>().SelectMany(p => p.Controls.OfType<V>()).First();
            // Selecting the page makes that view the one shown before its text is read.
            p_objControl.m_tabControl.SelectedTab = (TabPage)objView.Parent;
            return objView;
        }

        private static Dictionary<string, object> Rows(PropertiesView p_objView)
        {
            // ToDictionary throws when two rows share a name, so each property name in the grid
            // must be unique.
            return ((CustomPropertyGridClass)p_objView.SelectedObject).Cast<CustomProperty>().ToDictionary(p => p.Name, p => p.Value);
        }

        internal static AppointmentItem Appointment()
        {
            // The body is set as HTML, RTF and plain text, so the body test can clear them in
            // turn.
            return new AppointmentItem
            {
                Appointment_ID = new AppointmentID("cal", "1"),
                Subject = "Budget review",
                Location = "Room 4",
                To = "Ann Required; Bob Required",
                RequiredAttendees = "Ann Required; Bob Required",
                OptionalAttendees = "Carol optional",
                Start = new DateTime(2023, 11, 14, 9, 0, 0),
                End = new DateTime(2023, 11, 14, 10, 30, 0),
                HTMLBody = "<p>The <b>agenda</b> follows</p>",
                RTFBody = @"{\rtf1\ansi Rich agenda}",
                Body = "Plain agenda",
                Importance = 2,
                BusyStatus = (int)BusyStatus.OutOfOffice,
                SHA1 = "ab12",
                Attachments = new ArrayList()
            };
        }

        [Fact]
        public void EachControl_ShowsItsTabsAfterLoad()
        {
            Assert.Equal(new[] { "Calendar", "Properties", "Attachments", "Folder" }, Tabs(Show(new SysCalendarPreviewTabControl())));
            // Cleared between controls so each Tabs call sees only the control just shown.
            m_objForm.Controls.Clear();
            Assert.Equal(new[] { "Contact", "Properties", "Attachments" }, Tabs(Show(new SysContactPreviewTabControl())));
            m_objForm.Controls.Clear();
            Assert.Equal(new[] { "Properties", "Document", "Hex", "Folder", "GPS Location" }, Tabs(Show(new SysDocumentPreviewTabControl())));
        }

        [Fact]
        public void Calendar_PropertyRows_NameAttendeesImportanceAndBusyStatus()
        {
            SysCalendarPreviewTabControl objControl = Show(new SysCalendarPreviewTabControl());
            objControl.SetObjectToView(Appointment());

            Dictionary<string, object> dictRows = Rows(View<PropertiesView>(objControl));
            // To holds each attendee followed by a role word. The row is expected with that word
            // removed from each name, while the separator and spaces stay.
            Assert.Equal("Ann ; Bob ", dictRows["To"]);
            // Importance 2 is expected to read as High, and the busy status as its enum name.
            Assert.Equal("High", dictRows["Importance"]);
            Assert.Equal("OutOfOffice", dictRows["Show as"]);
            // Each row also carries a description, checked here for SHA1.
            Assert.Equal("The SHA1 of the item", ((CustomPropertyGridClass)View<PropertiesView>(objControl).SelectedObject).Cast<CustomProperty>().Single(p => p.Name == "SHA1").Description);

            string strIcs = Path.Combine(TestFolder.Create(), "meeting.ics");
            // A minimal calendar file with one event and one attendee that has a common name and a
            // required role. Its lines end in CRLF.
            File.WriteAllText(strIcs, "BEGIN:VCALENDAR\r\nBEGIN:VEVENT\r\nUID:2\r\nSUMMARY:Budget\r\nATTENDEE;CN=Bob Builder;ROLE=REQ-PARTICIPANT:mailto:bob@example.com\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            objControl.SetObjectToView(PreviewItem.Program.ReadAppointment(strIcs));
            // The attendee's common name becomes the To row, and the required-attendee label adds
            // the role after it.
            Assert.Equal("Bob Builder ", Rows(View<PropertiesView>(objControl))["To"]);
            Assert.Equal("Bob Builder Required", PreviewTabControlTests.Text(View<NormalCalendarView>(objControl), "m_lblREQUIRED"));
        }

        [Fact]
        public void Calendar_Body_IsTheHighlightedHtml_ThenTheRtf_ThenTheText()
        {
            SysCalendarPreviewTabControl objControl = Show(new SysCalendarPreviewTabControl());
            // The host's highlighter wraps every occurrence of the word in mark tags.
            objControl.OnGetHighlightedHtmlBody += h => h.Replace("agenda", "<mark>agenda</mark>");
            AppointmentItem objItem = Appointment();
            objControl.SetObjectToView(objItem);
            NormalCalendarView objView = View<NormalCalendarView>(objControl);
            // The body text box shows the HTML as plain text, without its tags.
            Assert.Equal("The agenda follows", PreviewTabControlTests.Text(objView, "m_txtBody"));
            // The control writes the highlighted HTML back into the item it was given.
            Assert.Contains("<mark>agenda</mark>", objItem.HTMLBody);
            Assert.Equal("Carol optional", PreviewTabControlTests.Text(objView, "m_lblOPTIONAL"));

            AppointmentItem objRtf = Appointment();
            // A new ID keeps this item distinct from the one already shown.
            objRtf.Appointment_ID = new AppointmentID("cal", "2");
            objRtf.HTMLBody = null;
            objControl.SetObjectToView(objRtf);
            // With HTML null the body falls back to the RTF, shown as its text; Trim allows for
            // surrounding whitespace.
            Assert.Equal("Rich agenda", PreviewTabControlTests.Text(objView, "m_txtBody").Trim());
        }

        [Fact]
        public void Calendar_HtmlBodyStays_WhenTheHostsHighlightingFails()
        {
            SysCalendarPreviewTabControl objControl = Show(new SysCalendarPreviewTabControl());
            // The highlighter throws. SetObjectToView must not let that exception through, or the
            // test fails on the next line.
            objControl.OnGetHighlightedHtmlBody += h => { throw new InvalidOperationException("no index"); };
            AppointmentItem objItem = Appointment();
            objControl.SetObjectToView(objItem);

            // The item's HTML is left exactly as it came in.
            Assert.Equal("<p>The <b>agenda</b> follows</p>", objItem.HTMLBody);
        }

        [Fact]
        public void Calendar_SameItemWithAnotherTagList_IsShownAgain()
        {
            SysCalendarPreviewTabControl objControl = Show(new SysCalendarPreviewTabControl());
            // A static switch shared by every test in the process, so it is turned off again in
            // finally.
            MessageClass.ShowTagListInContrl = true;
            try
            {
                objControl.SetObjectToView(Appointment());
                // Same ID as the item just shown; only the tag list and the subject differ.
                AppointmentItem objTagged = Appointment();
                objTagged.m_TagList = new List<string> { "relevant" };
                objTagged.Subject = "Budget review (tagged)";
                objControl.SetObjectToView(objTagged);

                // The subject label shows the tagged item, so the differing tag list made the
                // control show it again.
                Assert.Equal("Budget review (tagged)", PreviewTabControlTests.Text(View<NormalCalendarView>(objControl), "m_lblSUBJECT"));
            }
            finally
            {
                MessageClass.ShowTagListInContrl = false;
            }
        }

        [Fact]
        public void Contact_ShowsItsCardAndProperties()
        {
            SysContactPreviewTabControl objControl = Show(new SysContactPreviewTabControl());
            objControl.SetObjectToView(new ContactItem
            {
                FullName = "Bob Builder", CompanyName = "Builder & Sons Ltd", Email1Address = "bob@example.org", MobileTelephoneNumber = "+1 555 0100",
                Body = "Met at the conference", CreationTime = new DateTime(2020, 1, 2), Attachments = new ArrayList()
            });

            NormalContactView objCard = View<NormalContactView>(objControl);
            Assert.Equal("Bob Builder", PreviewTabControlTests.Text(objCard, "m_lblFULLNAME"));
            Assert.Equal("+1 555 0100", PreviewTabControlTests.Text(objCard, "m_lblMOBILEPHONE"));
            Assert.Equal("Met at the conference", PreviewTabControlTests.Text(objCard, "m_txtBody"));
            // UseMnemonic false makes the label show an ampersand literally instead of treating it
            // as an access-key prefix, which matters for this company name.
            Assert.False(((Label)objCard.Controls.Find("m_lblCOMPANY", true).Single()).UseMnemonic);
            Assert.Equal("Builder & Sons Ltd", Rows(View<PropertiesView>(objControl))["Company"]);
        }

        [Fact]
        public void Document_PropertiesHexAndGpsPosition_OfAPicture()
        {
            // 48° 51′ 24″ north is 48 + 51/60 + 24/3600 = 48.856667, and 2° 21′ 3″ east is 2 +
            // 21/60 + 3/3600 = 2.350833. The asserts below use these values.
            byte[] arrJpeg = JpegWithGps(48, 51, 24, 2, 21, 3);
            SysDocumentPreviewTabControl objControl = Show(new SysDocumentPreviewTabControl());
            int intRequests = 0;
            // Counts requests; the handler returns null, as if no item were found.
            objControl.OnRequestItem += id => { intRequests++; return null; };
            objControl.SetObjectToView(new TORTEZA.DalvoNix.Attachment { Attachment_ID = new AttachmentID("d", "0", "0", "0", "gps.jpg"), FileName = "gps.jpg", DisplayName = "gps.jpg", Extension = ".jpg", FileSize = arrJpeg.Length, AsArray = arrJpeg });

            Dictionary<string, object> dictRows = Rows(View<PropertiesView>(objControl));
            Assert.Equal("gps.jpg", dictRows["Name"]);
            // The SHA1 row is the lowercase hex digest of the attachment bytes, without
            // separators.
            Assert.Equal(BitConverter.ToString(System.Security.Cryptography.SHA1.Create().ComputeHash(arrJpeg)).Replace("-", "").ToLowerInvariant(), dictRows["SHA1"]);
            // The hex dump's first line starts at offset zero, with the JPEG's first two bytes
            // followed by the inserted segment's marker.
            Assert.StartsWith("00000000  FF D8 FF E1", PreviewTabControlTests.Text(View<HexView>(objControl), "m_txtHex"));
            GPSLocation objGps = View<GPSLocation>(objControl);
            // Compared to five decimal places, while the label shows six.
            Assert.Equal(48.856667, objGps.GpsMarker.MarkerPoint.Latitude, 5);
            Assert.Equal(2.350833, objGps.GpsMarker.MarkerPoint.Longitude, 5);
            Assert.Equal("48.856667", PreviewTabControlTests.Text(objGps, "m_lblLATITUDE"));

            // Calls the presenter's non-public m_RequestItem, declared on its base type, to check
            // that a request reaches the control's OnRequestItem event exactly once.
            objControl.ObjTabControlPresenter.GetType().BaseType.GetMethod("m_RequestItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(objControl.ObjTabControlPresenter, new object[] { "x" });
            Assert.Equal(1, intRequests);
        }

        /// <summary>a JPEG whose EXIF holds a GPS position, north and east, in degrees, minutes and seconds</summary>
        internal static byte[] JpegWithGps(uint p_uiLatDeg, uint p_uiLatMin, uint p_uiLatSec, uint p_uiLonDeg, uint p_uiLonMin, uint p_uiLonSec)
        {
            // A plain 16×12 JPEG into which the position segment is spliced.
            MemoryStream objJpeg = new MemoryStream();
            new Bitmap(16, 12).Save(objJpeg, ImageFormat.Jpeg);
            MemoryStream objTiff = new MemoryStream();
            // Writes the low n bytes of v with the most significant byte first, so every TIFF
            // field is big-endian.
            Action<uint, int> fnWrite = (v, n) => { for (int i = n - 1; i >= 0; i--) objTiff.WriteByte((byte)(v >> (8 * i))); };
            objTiff.Write(new byte[] { 0x4D, 0x4D, 0, 0x2A }, 0, 4);
            // The first directory starts at offset 8, right after the 8-byte TIFF header; all
            // offsets count from the start of the header.
            fnWrite(8, 4);
            // A one-entry directory whose entry points at offset 26, where the second directory
            // starts. That is 8 header bytes + 2 count bytes + 12 entry bytes + 4 bytes for the
            // next-directory offset, which is 0.
            fnWrite(1, 2); fnWrite(0x8825, 2); fnWrite(4, 2); fnWrite(1, 4); fnWrite(26, 4); fnWrite(0, 4);
            // The second directory has four 12-byte entries. Two hold their value inline and two
            // point at rational data.
            fnWrite(4, 2);
            fnWrite(1, 2); fnWrite(2, 2); fnWrite(2, 4); fnWrite(0x4E000000, 4);
            // Points at offset 80: 26 + 2 count bytes + 4 × 12 entry bytes + 4 next-directory
            // bytes.
            fnWrite(2, 2); fnWrite(5, 2); fnWrite(3, 4); fnWrite(80, 4);
            fnWrite(3, 2); fnWrite(2, 2); fnWrite(2, 4); fnWrite(0x45000000, 4);
            // Points at offset 104: the three 8-byte pairs for latitude fill 80 to 103.
            fnWrite(4, 2); fnWrite(5, 2); fnWrite(3, 4); fnWrite(104, 4);
            fnWrite(0, 4);
            // Each part is a rational with denominator 1, in the order degrees, minutes, seconds,
            // latitude first.
            foreach (uint uiPart in new[] { p_uiLatDeg, p_uiLatMin, p_uiLatSec, p_uiLonDeg, p_uiLonMin, p_uiLonSec })
            {
                fnWrite(uiPart, 4);
                fnWrite(1, 4);
            }
            byte[] arrExif = new byte[] { 0x45, 0x78, 0x69, 0x66, 0, 0 }.Concat(objTiff.ToArray()).ToArray();
            // The segment length is big-endian and counts its own two bytes, hence + 2.
            byte[] arrSegment = new byte[] { 0xFF, 0xE1, (byte)((arrExif.Length + 2) >> 8), (byte)(arrExif.Length + 2) }.Concat(arrExif).ToArray();
            byte[] arrPlain = objJpeg.ToArray();
            // Spliced in after the image's first two bytes, ahead of everything the encoder wrote.
            return arrPlain.Take(2).Concat(arrSegment).Concat(arrPlain.Skip(2)).ToArray();
        }
    }
}

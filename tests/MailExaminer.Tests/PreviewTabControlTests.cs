/*
 * Exercises the general preview tab control in a shown form with sample mails. SampleMail writes a
 * small raw message to an .eml file and returns a Mail pointing at it; the mail tab tests reuse
 * it. The control reports loading through OnShowProcessing and OnHideProcessing. The constructor
 * records these in m_lstBusy as "show" or "hide" plus the tab title, so tests can count how often
 * a view loaded. Other tests cover hiding tabs, the comments round trip through host callbacks, a
 * language change, and the content each view shows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SysFramework.Widgets.BriroNex;
using SysFramework.Widgets.BriroNex.TabControls;
using SysFramework.Widgets.BriroNex.TabPages.View;
using TORTEZA.DalvoNix;
using Xunit;

namespace MailExaminer.Tests
{
    public class PreviewTabControlTests : IDisposable
    {
        private readonly SysPreviewTabControl m_objControl = new SysPreviewTabControl();
        private readonly Form m_objForm = new Form();
        /// <summary>
        /// each entry is "show " or "hide " followed by the tab title the control passes.
        /// </summary>
        private readonly List<string> m_lstBusy = new List<string>();

        public PreviewTabControlTests()
        {
            m_objForm.Controls.Add(m_objControl);
            m_objForm.Show();
            m_objControl.OnShowProcessing += t => m_lstBusy.Add("show " + t);
            m_objControl.OnHideProcessing += t => m_lstBusy.Add("hide " + t);
        }

        public void Dispose()
        {
            m_objForm.Dispose();
        }

        /// <summary>a mail as a host hands it over, with its raw message written out</summary>
        internal static Mail SampleMail(string p_strSubject = "Quarterly report")
        {
            string strEml = Path.Combine(TestFolder.Create(), "mail.eml");
            // this header and body are the bytes the hex view dumps.
            File.WriteAllText(strEml, "From: Alice <alice@example.org>\r\nSubject: " + p_strSubject + "\r\n\r\nHello Bob\r\n");
            return new Mail
            {
                m_objMail_ID = new MailID(strEml),
                Subject = p_strSubject,
                SenderName = "Alice",
                SenderEmailAddress = "alice@example.org",
                To = "Bob <bob@example.org>",
                CC = "Carol <carol@example.org>",
                BCC = "Dave <dave@example.org>",
                HTMLBody = "<html><body><p>Hello <b>Bob</b></p></body></html>",
                ReceivedDateTime = new DateTime(2023, 11, 14, 22, 13, 20),
                m_strEMLFilePath = strEml,
                m_strFolderPath = @"\Inbox",
                Attachments = new ArrayList()
            };
        }

        private void Select(ViewUserControl p_objView)
        {
            // pages are keyed by the view control's Name, as in the mail tab tests.
            m_objControl.m_tabControl.SelectedTab = m_objControl.m_tabControl.TabPages[p_objView.Name];
        }

        internal static string Text(Control p_objView, string p_strName)
        {
            // Single makes a missing or duplicated child control fail the test.
            return p_objView.Controls.Find(p_strName, true).Single().Text;
        }

        [Fact]
        public void SetObjectToView_LoadsTheSelectedTabOnce_AndNullResets()
        {
            Mail objMail = SampleMail();

            // the mail tab is selected by default, so only that view loads, wrapped in one show
            // and hide pair.
            m_objControl.SetObjectToView(objMail);
            Assert.Equal("Quarterly report", Text(m_objControl.m_normalMailView, "m_lblSUBJECT"));
            Assert.True(m_objControl.m_normalMailView.IsViewAlreadyLoaded);
            Assert.False(m_objControl.m_hexView.IsViewAlreadyLoaded);
            Assert.Equal(new[] { "show Mail", "hide Mail" }, m_lstBusy);

            m_lstBusy.Clear();
            // the same mail again does not reload a view that is already loaded.
            m_objControl.SetObjectToView(objMail);
            Assert.DoesNotContain("show Mail", m_lstBusy);

            // null clears the view, leaving the subject label empty.
            m_objControl.SetObjectToView(null);
            Assert.Equal("", Text(m_objControl.m_normalMailView, "m_lblSUBJECT"));
        }

        [Fact]
        public void SwitchingTabs_LoadsEachViewOncePerItem()
        {
            m_objControl.SetObjectToView(SampleMail());
            m_lstBusy.Clear();

            // switching away and back loads each view only the first time for this item, so "show
            // Mail" is counted once.
            Select(m_objControl.m_hexView);
            Select(m_objControl.m_normalMailView);
            Select(m_objControl.m_hexView);

            Assert.Equal(1, m_lstBusy.Count(b => b == "show Mail"));
            // the dump lines start with an eight-digit offset followed by the bytes of the raw
            // message file.
            Assert.StartsWith("00000000  46 72 6F 6D 3A 20 41 6C", Text(m_objControl.m_hexView, "m_txtHex"));

            // a new item keeps the current tab: the hex view, still selected, loads at once, while
            // the mail view waits until it is selected again.
            m_objControl.SetObjectToView(SampleMail("Second"));
            Assert.True(m_objControl.m_hexView.IsViewAlreadyLoaded);
            Assert.False(m_objControl.m_normalMailView.IsViewAlreadyLoaded);
        }

        [Fact]
        public void ShowAndHideATab_AddsAndRemovesItsPage()
        {
            // the property removes the page or adds it back with its title, and reading it follows
            // the page.
            m_objControl.ShowHexView = false;
            Assert.False(m_objControl.m_tabControl.TabPages.ContainsKey(m_objControl.m_hexView.Name));
            Assert.False(m_objControl.ShowHexView);

            m_objControl.ShowHexView = true;
            Assert.True(m_objControl.m_tabControl.TabPages.ContainsKey(m_objControl.m_hexView.Name));
            Assert.Equal("Hex", m_objControl.m_tabControl.TabPages[m_objControl.m_hexView.Name].Text);
        }

        [Fact]
        public void Comments_ComeFromTheHost_AndGoBackToIt()
        {
            string strSubmitted = null;
            // the comments view asks the host for its text when shown and passes back what the
            // submit button sends.
            m_objControl.OnGetComments += () => "seen by the examiner";
            m_objControl.OnSubmitComments += c => strSubmitted = c;
            m_objControl.SetObjectToView(SampleMail());

            m_objControl.SelectCommentsView();
            Assert.Equal("seen by the examiner", Text(m_objControl.m_commentsView, "m_txtComments"));

            m_objControl.m_commentsView.Controls.Find("m_txtComments", true).Single().Text = "relevant";
            ((Button)m_objControl.m_commentsView.Controls.Find("m_btnSubmit", true).Single()).PerformClick();
            Assert.Equal("relevant", strSubmitted);
        }

        [Fact]
        public void LanguageChange_ReloadsTheLoadedPropertiesAndRetitlesTheTabs()
        {
            m_objControl.SetObjectToView(SampleMail());
            Select(m_objControl.m_mailPropertiesView);
            object objBefore = m_objControl.m_mailPropertiesView.SelectedObject;

            // the language change rebuilds the properties object of a loaded view and sets the tab
            // titles again.
            m_objControl.OnLanguageChanged("en");

            Assert.NotNull(objBefore);
            Assert.NotSame(objBefore, m_objControl.m_mailPropertiesView.SelectedObject);
            Assert.Equal("Properties", m_objControl.m_tabControl.TabPages[m_objControl.m_mailPropertiesView.Name].Text);

            // with another tab selected, the next item still goes to that tab
            Select(m_objControl.m_hexView);
            m_objControl.OnLanguageChanged("en");
            m_objControl.SetObjectToView(SampleMail("Second"));
            Assert.True(m_objControl.m_hexView.IsViewAlreadyLoaded);
            Assert.False(m_objControl.m_mailPropertiesView.IsViewAlreadyLoaded);
        }

        [Fact]
        public void Views_ShowTheMailsHeaderHighlightedBodyHexAndProperties()
        {
            // the host may rewrite the HTML body and the view shows the result, while m_txtBody
            // holds the plain text.
            m_objControl.OnGetHighlightedHtmlBody += h => h.Replace("Bob", "<mark>Bob</mark>");
            Mail objMail = SampleMail();
            m_objControl.SetObjectToView(objMail);

            Assert.Equal("Alice <alice@example.org>", Text(m_objControl.m_normalMailView, "m_lblFROM"));
            Assert.Equal("Carol <carol@example.org>", Text(m_objControl.m_normalMailView, "m_lblCC"));
            Assert.Contains("<mark>Bob</mark>", m_objControl.m_normalMailView.BodyShown);
            Assert.Equal("Hello Bob", Text(m_objControl.m_normalMailView, "m_txtBody"));
            Assert.True(m_objControl.m_normalMailView.Controls.Find("m_lblBCC", true).Single().Visible);
            // switching the flag hides the BCC label on the view already loaded.
            m_objControl.Visiblity_MailHeaderBCC = false;
            Assert.False(m_objControl.m_normalMailView.Controls.Find("m_lblBCC", true).Single().Visible);

            Select(m_objControl.m_mailPropertiesView);
            CustomPropertyGridClass objRows = (CustomPropertyGridClass)m_objControl.m_mailPropertiesView.SelectedObject;
            // the grid's object enumerates CustomProperty rows, turned here into a name-to-value
            // map.
            Dictionary<string, object> dictRows = objRows.Cast<CustomProperty>().ToDictionary(p => p.Name, p => p.Value);
            Assert.Equal("Bob <bob@example.org>", dictRows["To"]);
            Assert.Equal(objMail.m_strEMLFilePath, dictRows["Message file"]);
        }
    }
}

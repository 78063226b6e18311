/*
 * Drives the mail version of the preview tab control inside a shown form, feeding it sample mails
 * and checking what its tabs display. Each test gets a fresh control and form; the constructor
 * turns on the importance tab before anything is loaded, and Dispose closes the form. Helpers find
 * views by name anywhere in the control tree and select tabs by page key. They also call protected
 * event methods or stored KeyDown handlers through reflection, so clicks and arrow keys run
 * without real input. The sample mails come from PreviewTabControlTests.SampleMail, with
 * attachments or Received headers added by each test.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SelriVel.UI.Framework;
using SysFramework.Widgets.BriroNex;
using SysFramework.Widgets.BriroNex.TabControls;
using SysFramework.Widgets.BriroNex.TabPages.View;
using TORTEZA.DalvoNix;
using Xunit;

namespace MailExaminer.Tests
{
    public class MailTabControlTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for every test, so each test starts with
        /// its own untouched control and form.
        /// </summary>
        private readonly SysMailPreviewTabControl m_objControl = new SysMailPreviewTabControl();
        private readonly Form m_objForm = new Form();

        public MailTabControlTests()
        {
            // only ImportanceView is set here; the other flags keep their defaults, which the
            // first test expects to show every other mail tab as well.
            m_objControl.TabsVisibility = new SysPreviewTabControl.TabsVisibilityDetails { ImportanceView = true };
            m_objForm.Controls.Add(m_objControl);
            // showing the form creates the window handles of the control and its tab pages before
            // any view is loaded.
            m_objForm.Show();
        }

        public void Dispose()
        {
            m_objForm.Dispose();
        }

        /// <summary>
        /// searches all nested controls for the name and keeps those of type T; Single throws on
        /// none or several, so a missing or duplicated view fails the test.
        /// </summary>
        private T View<T>(string p_strName) where T : Control
        {
            return m_objControl.Controls.Find(p_strName, true).OfType<T>().Single();
        }

        private void Select(string p_strViewName)
        {
            // pages are keyed by the view's control name; the TabPages string indexer returns null
            // for a key it does not hold.
            m_objControl.m_tabControl.SelectedTab = m_objControl.m_tabControl.TabPages[p_strViewName];
        }

        private static void Raise(Control p_objControl, string p_strMethod, EventArgs p_objArgs)
        {
            // finds a non-public instance method whose single parameter has the exact runtime type
            // of the arguments, e.g. OnCellClick(DataGridViewCellEventArgs), and invokes it as if
            // the event had happened; GetMethod returns null when no such overload exists, and the
            // Invoke call then throws.
            p_objControl.GetType().GetMethod(p_strMethod, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { p_objArgs.GetType() }, null)
                .Invoke(p_objControl, new object[] { p_objArgs });
        }

        /// <summary>the grid's KeyDown handlers, as a key press runs them (without the grid's own moving, which Mono does after them)</summary>
        private static void PressKey(Control p_objControl, Keys p_enmKey)
        {
            // the static key under which Control stores KeyDown handlers is a private field whose
            // name differs between framework implementations, so either name is accepted; Single
            // fails if neither or both are present.
            object objKey = typeof(Control).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Single(f => f.Name == "KeyDownEvent" || f.Name == "EventKeyDown").GetValue(null);
            // Component.Events is protected, so the handler list is read by reflection and the
            // combined delegate stored under the key is invoked directly; with no handler attached
            // the cast gives null and the call throws.
            EventHandlerList objEvents = (EventHandlerList)typeof(System.ComponentModel.Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p_objControl);
            ((KeyEventHandler)objEvents[objKey]).Invoke(p_objControl, new KeyEventArgs(p_enmKey));
        }

        /// <summary>
        /// three attachments whose extensions lead to different previews: a real 8 by 6 PNG, ten
        /// ASCII bytes of text and three raw bytes.
        /// </summary>
        private static Mail MailWithAttachments()
        {
            Mail objMail = PreviewTabControlTests.SampleMail();
            MemoryStream objPng = new MemoryStream();
            // the bitmap is encoded into memory so that AsArray and FileSize describe the same PNG
            // bytes.
            new Bitmap(8, 6).Save(objPng, ImageFormat.Png);
            objMail.Attachments.Add(new TORTEZA.DalvoNix.Attachment { Attachment_ID = new AttachmentID("r", "0", "1", "0", "chart.png"), FileName = "chart.png", Extension = ".png", AsArray = objPng.ToArray(), FileSize = objPng.Length });
            // FileSize 10 is the length of "some notes", so the stated size matches the bytes.
            objMail.Attachments.Add(new TORTEZA.DalvoNix.Attachment { Attachment_ID = new AttachmentID("r", "0", "1", "1", "notes.txt"), FileName = "notes.txt", Extension = ".txt", AsArray = Encoding.ASCII.GetBytes("some notes"), FileSize = 10 });
            objMail.Attachments.Add(new TORTEZA.DalvoNix.Attachment { Attachment_ID = new AttachmentID("r", "0", "1", "2", "data.bin"), FileName = "data.bin", Extension = ".bin", AsArray = new byte[] { 1, 2, 3 }, FileSize = 3 });
            return objMail;
        }

        [Fact]
        public void Load_ShowsTheMailTabsThatTheVisibilitySays()
        {
            // with ImportanceView switched on in the constructor, all eight mail tabs appear in
            // this fixed order.
            Assert.Equal(new[] { "Mail", "Hex", "Properties", "Attachments", "E-mail Hops", "Importance", "Folder", "Comments" },
                m_objControl.m_tabControl.TabPages.Cast<TabPage>().Select(p => p.Text));

            // the new details leave ImportanceView at its default, so Importance disappears too,
            // along with the hex and hops tabs that are switched off here.
            m_objControl.ShowTabs(new SysPreviewTabControl.TabsVisibilityDetails { HexView = false, EmailHopView = false });
            Assert.Equal(new[] { "Mail", "Properties", "Attachments", "Folder", "Comments" }, m_objControl.m_tabControl.TabPages.Cast<TabPage>().Select(p => p.Text));
        }

        [Fact]
        public void Attachments_ListedInTheGrid_PreviewedByClickAndByArrowKeys()
        {
            // preview files are written under this folder, which lets the assertions below check
            // where each preview landed.
            string strFolder = TestFolder.Create();
            MessageClass.str_AppFilePreviewPath = strFolder;
            string strCreated = null;
            m_objControl.SetObjectToView(MailWithAttachments());
            // selecting the attachments tab loads the mail's attachments and previews the first
            // row straight away, as the picture assertion shows.
            Select("m_mailAttachmentView");

            // the grid is the only DataGridView in the first panel of the attachment view's split
            // container.
            DataGridView objGrid = View<AttachmentView>("m_mailAttachmentView").m_nonFlickerSplitContainer.Panel1.Controls.OfType<DataGridView>().Single();
            NormalAttachmentView objPreview = View<NormalAttachmentView>("NormalAttachmentViewObj");
            Assert.Equal(new[] { "chart.png", "notes.txt", "data.bin" }, objGrid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[MessageClass.constants.AttachmentsDTCols.ATTACHMENT_NAME].Value));
            Assert.Equal("picture", objPreview.ShownAs);
            Assert.StartsWith(strFolder, objPreview.PreviewFilePath);
            // the presenter keeps a list of the preview files it writes, and the file shown must
            // be in it.
            Assert.Contains(objPreview.PreviewFilePath, m_objControl.ObjTabControlPresenter.CreatedFiles);

            // column 1, row 1 is the notes.txt row; the click switches the preview to text, and
            // the written file holds the attachment's ten bytes.
            Raise(objGrid, "OnCellClick", new DataGridViewCellEventArgs(1, 1));
            Assert.Equal("text", objPreview.ShownAs);
            Assert.Equal("some notes", File.ReadAllText(objPreview.PreviewFilePath));

            // the current cell goes back to row 0 and the view reloads its details from the grid,
            // so the arrow keys start from the PNG.
            objGrid.CurrentCell = objGrid.Rows[0].Cells[1];
            View<AttachmentView>("m_mailAttachmentView").LoadViewDetails(objGrid);
            // PressKey runs only the KeyDown handlers, yet the current row becomes 1, so the
            // handler moves the selection itself and previews notes.txt.
            PressKey(objGrid, Keys.Down);
            Assert.Equal(1, objGrid.CurrentCell.RowIndex);
            Assert.Equal("notes.txt", Path.GetFileName(objPreview.PreviewFilePath));
            // Up from row 1 returns to the PNG and its picture preview.
            PressKey(objGrid, Keys.Up);
            Assert.Equal("picture", objPreview.ShownAs);
        }

        [Fact]
        public void EmailHops_FromTheReceivedLines_InTimeOrder_WithTheHostsIPDetails()
        {
            // the host lookup gives a country only to addresses starting with 198, so just the
            // rows whose first address is the sender's carry Examplia.
            m_objControl.OnGetIPDetails += ip => new IPDetails { IP = ip, Country = ip.StartsWith("198") ? "Examplia" : null };
            Mail objMail = PreviewTabControlTests.SampleMail();
            // three Received lines, with the newest at the top, plus an X-Originating-IP line; the
            // grid is expected to list the hops oldest first.
            objMail.Header = "Received: from relay.example.net ([203.0.113.5]) by mx.example.org with ESMTP; Tue, 14 Nov 2023 22:13:30 +0000\n"
                + "Received: from mail.example.org ([192.0.2.10]) by relay.example.net with ESMTP; Tue, 14 Nov 2023 22:13:25 +0000\n"
                + "Received: from alice-pc ([198.51.100.7]) by mail.example.org with SMTP; Tue,  5 Nov 2023 22:13:21 +0000\n"
                + "X-Originating-IP: [198.51.100.7]\nSubject: route\n";
            m_objControl.SetObjectToView(objMail);
            Select("m_emailHopView");

            DataGridView objGrid = (DataGridView)View<EmailHopView>("m_emailHopView").Controls.Find("m_objHopGrid", true).Single();
            Assert.Equal(new[]
            {
                "198.51.100.7|198.51.100.7||Examplia",
                "198.51.100.7|192.0.2.10|TUE, 14 NOV 2023 22:13:25 +0000|Examplia",
                "192.0.2.10|203.0.113.5|TUE, 14 NOV 2023 22:13:30 +0000|"
            }, objGrid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "|" + r.Cells[1].Value + "|" + r.Cells[2].Value + "|" + r.Cells[4].Value));
        }

        [Fact]
        public void EmailHops_OfASingleReceivedLine_GoToItsHost_OnAOneDigitDay()
        {
            Mail objMail = PreviewTabControlTests.SampleMail();
            // a one-digit day comes with two spaces and a trailing (UTC); the expected date keeps
            // both spaces and drops the comment, and with a single line the hop goes to the
            // upper-cased by-host.
            objMail.Header = "Received: from alice-pc ([198.51.100.7]) by mx.example.org with SMTP; Tue,  5 Mar 2019 18:00:00 +0000 (UTC)\nSubject: one hop\n";
            m_objControl.SetObjectToView(objMail);
            Select("m_emailHopView");

            DataGridViewRow objRow = ((DataGridView)View<EmailHopView>("m_emailHopView").Controls.Find("m_objHopGrid", true).Single()).Rows[0];
            Assert.Equal("MX.EXAMPLE.ORG", objRow.Cells[1].Value);
            Assert.Equal("TUE,  5 MAR 2019 18:00:00 +0000", objRow.Cells[2].Value);
        }

        [Fact]
        public void Importance_ShowsTheHostsTable_AndFolder_ShowsTheMailsPath()
        {
            object objAskedFor = null;
            // the handler records the id it was asked for and returns a two-column table, whose
            // columns the grid must take as its headers.
            m_objControl.onGetMailImportanceDT += id =>
            {
                objAskedFor = id;
                DataTable objTable = new DataTable();
                objTable.Columns.Add("Keyword");
                objTable.Columns.Add("Score");
                objTable.Rows.Add("invoice", "7");
                return objTable;
            };
            Mail objMail = PreviewTabControlTests.SampleMail();
            m_objControl.SetObjectToView(objMail);

            Select("m_mailImportanceView");
            DataGridView objGrid = (DataGridView)View<MailImportanceView>("m_mailImportanceView").Controls.Find("m_objImportanceGrid", true).Single();
            // the request carries the very MailID object of the loaded mail.
            Assert.Same(objMail.m_objMail_ID, objAskedFor);
            Assert.Equal(new[] { "Keyword", "Score" }, objGrid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            Assert.Equal("invoice", objGrid.Rows[0].Cells[0].Value);

            Select("m_hierarchicalView");
            // the folder tab shows the m_strFolderPath that SampleMail sets.
            Assert.Equal(@"\Inbox", View<HierarchicalView>("m_hierarchicalView").Controls.Find("m_txtFolderPath", true).Single().Text);
        }
    }
}

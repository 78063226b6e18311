/*
 * Drives the export report window through its public grids and buttons as a user would, after the
 * constructor fills it with two sources and three failures. Cell clicks go through the grid's
 * protected content-click handler. ModalAnswer answers the modal dialogs a button opens: its timer
 * closes each one from inside that dialog's own message loop. One test puts a shell script on PATH
 * in place of the file manager, and the script records its arguments. That test needs a Unix-like
 * host, as the chmod call and the colon separator in PATH show. Each test gets a fresh report and
 * disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExportModule;
using Xunit;

namespace MailExaminer.Tests
{
    /// <summary>
    /// The Export Report as a host fills it: two sources (3/1 and 0/2) and three failed items.
    /// </summary>
    public class ExportReportJobTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own report and grid
        /// switches never carry over between tests.
        /// </summary>
        private readonly ExportReport m_objReport = new ExportReport();

        public ExportReportJobTests()
        {
            // Shown before use because a control only reports Visible as true when its form is
            // shown; without this every Visible assert would read false.
            m_objReport.Show();
            // Source a has 3 successes and 1 failure. Source b has 0 and 2, and that zero is what
            // the first test expects as a plain text cell.
            m_objReport.GetData("/evidence/a.pst", 3, 1, "/out/a");
            m_objReport.GetData("/evidence/b.pst", 0, 2, "/out/b");
            // Three failures, one for a and two for b, matching the fail counts above. The failed
            // list later shows all three, whichever fail link opened it.
            m_objReport.FailReport("/evidence/a.pst/x.msg", "/out/a/x.msg");
            m_objReport.FailReport("/evidence/b.pst/y.msg", "/out/b/y.msg");
            m_objReport.FailReport("/evidence/b.pst/z.msg", "/out/b/z.msg");
        }

        public void Dispose()
        {
            m_objReport.Dispose();
        }

        [Fact]
        public void GetData_AddsARowPerSource_WithLinksOnlyOnCountsAboveZero()
        {
            DataGridView l_objGrid = m_objReport.sysDataGridViewReport;
            // One row per GetData call, in call order.
            Assert.Equal(2, l_objGrid.Rows.Count);
            Assert.Equal("/evidence/b.pst", l_objGrid.Rows[1].Cells[0].Value);
            Assert.IsType<DataGridViewLinkCell>(l_objGrid.Rows[0].Cells[1]);
            Assert.IsType<DataGridViewLinkCell>(l_objGrid.Rows[0].Cells[2]);
            // Row b's success count is 0, so it stays a text cell, while its fail count of 2
            // becomes a link.
            Assert.IsType<DataGridViewTextBoxCell>(l_objGrid.Rows[1].Cells[1]);
            Assert.IsType<DataGridViewLinkCell>(l_objGrid.Rows[1].Cells[2]);
        }

        [Fact]
        public void CountLinks_ShowThatRowsSuccessesOrTheFailures_AndBackReturns()
        {
            // Row 0, column 1 is source a's success count.
            ClickCell(m_objReport.sysDataGridViewReport, 0, 1);
            Assert.False(m_objReport.sysDataGridViewReport.Visible);
            Assert.True(m_objReport.sysDataGridViewSuccessPath.Visible);
            // The success grid holds only row a's source and destination, joined with a bar by
            // Rows.
            Assert.Equal(new[] { "/evidence/a.pst|/out/a" }, Rows(m_objReport.sysDataGridViewSuccessPath));

            Button("sysBtnBack").PerformClick();
            Assert.True(m_objReport.sysDataGridViewReport.Visible);
            Assert.False(m_objReport.sysDataGridViewSuccessPath.Visible);

            // Row 1, column 2 is b's fail count of 2, yet the failed grid lists all three recorded
            // failures.
            ClickCell(m_objReport.sysDataGridViewReport, 1, 2);
            Assert.True(m_objReport.sysDataGridViewFailedPath.Visible);
            Assert.Equal(3, Rows(m_objReport.sysDataGridViewFailedPath).Count);
        }

        [Fact]
        public void Save_WritesTheListOnScreenIntoTheChosenFolder_AndNothingOnCancel()
        {
            string l_strFolder = TestFolder.Create();
            // The folder dialog is answered with the test folder, so exactly one file lands there,
            // which Single checks.
            ModalAnswer.Run(() => Button("sysBtnSave").PerformClick(), l_strFolder);
            string l_strReport = Directory.GetFiles(l_strFolder).Single();
            Assert.EndsWith("_Report.csv", l_strReport);
            // A header, then one line per source with the counts fed in by the constructor.
            Assert.Equal(new[] { "Source Path,Success Count,Fail Count", "/evidence/a.pst,3,1", "/evidence/b.pst,0,2" }, File.ReadAllLines(l_strReport));

            // With the success grid showing, Save writes that list instead, under a different
            // suffix.
            ClickCell(m_objReport.sysDataGridViewReport, 0, 1);
            ModalAnswer.Run(() => Button("sysBtnSave").PerformClick(), l_strFolder);
            string l_strSuccess = Directory.GetFiles(l_strFolder, "*_SuccessReport.csv").Single();
            Assert.Equal(new[] { "Source Path,Destination Path", "/evidence/a.pst,/out/a" }, File.ReadAllLines(l_strSuccess));

            // A null folder makes ModalAnswer cancel the dialog, and the folder must still hold
            // only the two earlier files.
            ModalAnswer.Run(() => Button("sysBtnSave").PerformClick(), null);
            Assert.Equal(2, Directory.GetFiles(l_strFolder).Length);
        }

        [Fact]
        public void DestinationClick_StartsTheFileManagerWithThatPath()
        {
            string l_strBin = TestFolder.Create();
            string l_strRecord = Path.Combine(l_strBin, "args");
            // The script writes its arguments to the record file, so the test can read which path
            // the click passed on.
            File.WriteAllText(Path.Combine(l_strBin, "explorer.exe"), "#!/bin/sh\necho \"$@\" > " + l_strRecord + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(l_strBin, "explorer.exe")).WaitForExit();
            string l_strPath = Environment.GetEnvironmentVariable("PATH");
            // Prepended so this script is found first. The old value is restored in finally
            // because PATH is shared by the whole process.
            Environment.SetEnvironmentVariable("PATH", l_strBin + ":" + l_strPath);
            try
            {
                ClickCell(m_objReport.sysDataGridViewReport, 0, 1);
                ClickCell(m_objReport.sysDataGridViewSuccessPath, 0, 1);
                // The program is started without being waited for, so the test polls for the
                // record file for up to 50 × 100 ms, five seconds.
                for (int i = 0; i < 50 && !File.Exists(l_strRecord); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal("/out/a", File.ReadAllText(l_strRecord).Trim());

                // Deleted so the second poll waits for the new click rather than finding the first
                // result.
                File.Delete(l_strRecord);
                Button("sysBtnBack").PerformClick();
                ClickCell(m_objReport.sysDataGridViewReport, 1, 2);
                // Row 2, column 1 of the failed grid is the destination of the third failure, the
                // last one added in the constructor.
                ClickCell(m_objReport.sysDataGridViewFailedPath, 2, 1);
                for (int i = 0; i < 50 && !File.Exists(l_strRecord); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal("/out/b/z.msg", File.ReadAllText(l_strRecord).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", l_strPath);
            }
        }

        private Button Button(string p_strName)
        {
            // Searches all nested controls; Single throws unless exactly one control has that
            // name.
            return (Button)m_objReport.Controls.Find(p_strName, true).Single();
        }

        /// <summary>a click on a cell's content, as the grid raises it</summary>
        internal static void ClickCell(DataGridView p_objGrid, int p_iRow, int p_iColumn)
        {
            // A real click also moves the current cell, so it is set before the event is raised.
            p_objGrid.CurrentCell = p_objGrid.Rows[p_iRow].Cells[p_iColumn];
            // OnCellContentClick is protected, so reflection calls it to run every
            // CellContentClick handler. The event arguments take the column before the row.
            typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(p_objGrid, new object[] { new DataGridViewCellEventArgs(p_iColumn, p_iRow) });
        }

        private static List<string> Rows(DataGridView p_objGrid)
        {
            // Each row becomes its cell values joined by '|', so a two-column row reads as
            // 'source|destination'.
            return p_objGrid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToList();
        }
    }

    /// <summary>
    /// answers the modal dialogs that open while an action runs: a folder dialog with the given folder (Cancel when null),
    /// a message box with its first button
    /// </summary>
    internal static class ModalAnswer
    {
        /// <summary>
        /// Runs the action synchronously. The timer only gets to tick while a modal dialog's
        /// message loop is pumping on this thread, so each dialog the action opens is closed from
        /// within. Returns a line of title and control texts for every non-folder dialog it closed.
        /// </summary>
        internal static List<string> Run(Action p_action, string p_strFolder)
        {
            List<string> l_lstAlerts = new List<string>();
            // A Windows Forms timer ticks on the UI thread every 100 ms, which is why it fires
            // inside ShowDialog.
            Timer l_objTimer = new Timer { Interval = 100 };
            l_objTimer.Tick += (s, e) =>
            {
                foreach (Form l_objForm in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // A modal form counts as the folder dialog only when its non-public instance
                    // field named owner holds a FolderBrowserDialog. Any other modal form is
                    // treated as a message box.
                    FieldInfo l_objOwner = l_objForm.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
                    FolderBrowserDialog l_objFolderDialog = l_objOwner == null ? null : l_objOwner.GetValue(l_objForm) as FolderBrowserDialog;
                    if (l_objFolderDialog != null)
                    {
                        if (p_strFolder != null)
                            l_objFolderDialog.SelectedPath = p_strFolder;
                        // Setting DialogResult on a modal form closes it and makes ShowDialog
                        // return that result.
                        l_objForm.DialogResult = p_strFolder != null ? DialogResult.OK : DialogResult.Cancel;
                    }
                    else
                    {
                        l_lstAlerts.Add(l_objForm.Text + ": " + string.Join(" ", l_objForm.Controls.Cast<Control>().Select(c => c.Text)));
                        l_objForm.DialogResult = DialogResult.OK;
                    }
                }
            };
            l_objTimer.Start();
            try
            {
                p_action();
            }
            finally
            {
                // Disposed even when the action throws, so no ticking timer answers the dialogs of
                // a later test.
                l_objTimer.Dispose();
            }
            return l_lstAlerts;
        }
    }
}

using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExportModule;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MailExaminer.Tests
{
    public class ExportModuleTests
    {
        [Fact]
        public void CreateCSVfile_WritesHeaderAndEveryRow_AndNumbersAnExistingName()
        {
            string l_strFolder = TestFolder.Create();
            DataTable l_objTable = new DataTable();
            l_objTable.Columns.Add("Source Path", typeof(string));
            l_objTable.Columns.Add("Success Count", typeof(int));
            l_objTable.Rows.Add("C:\\a,b.pst", 3);
            l_objTable.Rows.Add(DBNull.Value, 0);
            string l_strPath = Path.Combine(l_strFolder, "report.csv");

            // The second call finds report.csv already there and must write report(0).csv instead
            // of overwriting it.
            new ExportInCsv().CreateCSVfile(l_objTable, l_strPath, true);
            new ExportInCsv().CreateCSVfile(l_objTable, l_strPath, true);

            // A comma inside a value becomes an underscore, so the row keeps two columns. DBNull
            // gives an empty field.
            string[] l_arrExpected = { "Source Path,Success Count", "C:\\a_b.pst,3", ",0" };
            Assert.Equal(l_arrExpected, File.ReadAllLines(l_strPath));
            Assert.Equal(l_arrExpected, File.ReadAllLines(Path.Combine(l_strFolder, "report(0).csv")));
        }

        [Fact]
        public void ExportReport_BuildsTheReportColumnsAndItsPresenter()
        {
            using (ExportReport l_objReport = new ExportReport())
            {
                Assert.NotNull(l_objReport.m_objPresenterClass);
                Assert.Equal(new[] { "Source Path", "Success Count", "Fail Count" },
                    l_objReport.sysDataGridViewReport.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.Equal(2, l_objReport.sysDataGridViewSuccessPath.Columns.Count);
            }
        }

        [Fact]
        public void Program_StartsTheWindow_AndCancelAsksUnderTheConfiguredTitle()
        {
            string l_strExe = Path.Combine(Path.GetDirectoryName(typeof(ExportReport).Assembly.Location), "ExportModule.exe");
            // The window takes its title from this config, so the config must sit beside the exe.
            Assert.True(File.Exists(l_strExe + ".config"));
            using (Process l_objProcess = Process.Start(new ProcessStartInfo("mono", "\"" + l_strExe + "\"") { UseShellExecute = false }))
            {
                try
                {
                    // --sync waits until the window exists, and Xdo's 20 second timeout bounds
                    // that wait.
                    string l_strWindow = Xdo("search --sync --onlyvisible --name \"^Export Report$\"").Split('\n')[0];
                    string l_strClick = "mousemove --window " + l_strWindow + " " + CancelPosition(l_strWindow) + " click 1";

                    Xdo(l_strClick);
                    // An empty result means no confirmation box appeared before the timeout.
                    Assert.NotEqual("", Xdo("search --sync --onlyvisible --name \"^PrinoVex Mail Examiner$\""));
                    // Tab then Return picks the second button, which must leave the program
                    // running for 2 seconds.
                    Xdo("key Tab Return");
                    Assert.False(l_objProcess.WaitForExit(2000));

                    Xdo(l_strClick);
                    Xdo("search --sync --onlyvisible --name \"^PrinoVex Mail Examiner$\"");
                    // Return alone picks the default button, which must end the program.
                    Xdo("key Return");
                    Assert.True(l_objProcess.WaitForExit(10000));
                }
                finally
                {
                    // The process is killed so a failed assertion does not leave a window that a
                    // later search would find.
                    if (!l_objProcess.HasExited)
                        l_objProcess.Kill();
                }
            }
            Assert.Contains("<add key=\"Company\"", File.ReadAllText(l_strExe + ".config"));
        }

        /// <summary>the Cancel button sits 72 by 24 pixels from the window's lower right corner</summary>
        private static string CancelPosition(string p_strWindow)
        {
            // xdotool prints a line "Geometry: WIDTHxHEIGHT". For 400x300 the click goes to "328
            // 276".
            string[] l_arrSize = Xdo("getwindowgeometry " + p_strWindow).Split('\n').First(l => l.Contains("Geometry:")).Split(':')[1].Trim().Split('x');
            return (int.Parse(l_arrSize[0]) - 72) + " " + (int.Parse(l_arrSize[1]) - 24);
        }

        internal static string Xdo(string p_strArguments)
        {
            // timeout ends xdotool after 20 seconds, so a search that never matches returns empty
            // output instead of hanging.
            using (Process l_objProcess = Process.Start(new ProcessStartInfo("timeout", "20 xdotool " + p_strArguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string l_strOutput = l_objProcess.StandardOutput.ReadToEnd();
                l_objProcess.WaitForExit();
                return l_strOutput.Trim();
            }
        }
    }

    internal static class TestFolder
    {
        internal static string Create()
        {
            // A new GUID per call gives each test its own empty folder. Nothing here deletes it.
            string l_strPath = Path.Combine(Path.GetTempPath(), "mailexaminer-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(l_strPath);
            return l_strPath;
        }
    }
}

/*
 * Fills the three grids on the export report form and keeps a DataTable behind each one, which
 * CSVExport can later write out. AddData is called once for each source. On its first call it
 * builds the columns; each call then records the source and destination paths in a path table,
 * tagged with a running row index, and adds a count row to the report grid.
 * AddRowsTosysDataGridViewSuccess later filters the path table by that index into the success
 * grid. CallForFailReportDataGrid gathers failed paths into a data-bound grid. Every method logs
 * exceptions instead of rethrowing them.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using log4net;
using SysFramework.Tools;
using ExportModule.Classes;

namespace ExportModule
{
    public class PresenterClass
    {
        private string m_strClassName;
        private DataTable m_ReportDataTable;
        private DataTable m_SuccessDataTable;
        private DataTable m_FailDataTable;
        private DataTable m_objDataTable;
        private ExportReport m_objExportReport;
        private string m_strFolderPath;
        /// <summary>
        /// The first-call flags and the row counter are static, so all instances share them. Each
        /// constructor resets them, and a second presenter therefore restarts the column setup and
        /// the row numbering of the first.
        /// </summary>
        private static int m_failReportCount = 1;
        private static int m_count = 1;
        /// <summary>
        /// Next value stored in the "Row Index" column of the path table; it starts at 0 and rises
        /// by one for each row added.
        /// </summary>
        private static int m_rowCount = 0;
        /// <summary>
        /// Static logger, which each constructor reassigns; every catch block in the class writes
        /// through it.
        /// </summary>
        private static ILog m_objLogFile;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_objExportReport"></param>
        public PresenterClass(ExportReport p_objExportReport)
        {
            m_strClassName = "Presenter";

            m_ReportDataTable = null;
            m_SuccessDataTable = null;
            m_FailDataTable = null;
            m_objDataTable = null;
            m_objExportReport = null;
            m_strFolderPath = null;
            string strFnName = "Default Constructor";

            try
            {
                // The logger is taken before the rest of the setup so that the catch below can use
                // it to record a failure.
                m_objLogFile = LogManager.GetLogger("PresenterClass");
                log4net.Config.XmlConfigurator.Configure();

                m_objExportReport = p_objExportReport;

                m_ReportDataTable = new DataTable();
                m_SuccessDataTable = new DataTable();
                m_FailDataTable = new DataTable();
                m_objDataTable = new DataTable();

                // Returning the shared flags to their start values makes the first AddData and the
                // first CallForFailReportDataGrid of this instance build their columns again.
                m_count = 1;
                m_failReportCount = 1;
                m_rowCount = 0;
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        /// <summary>
        /// Data Parameters for DataGridView 
        /// </summary>
        /// <param name="p_sourcePath"></param>
        /// <param name="p_successCount"></param>
        /// <param name="p_Failcount"></param>
        public void AddData(string p_sourcePath, int p_successCount, int p_Failcount, string p_destinationPath)
        {
            string strFnName = "AddData";

            try
            {
                // Columns are built only on the first call after construction. Later calls append
                // rows to the existing tables, whose column order the row-adding methods rely on.
                if (m_count == 1)
                {
                    AddColumnTosysDataGridViewReport();
                    AddColumnTosysDataGridViewSuccess();
                    AddColumnToDataTable();
                    m_count = m_count + 1;
                }

                // The path row and the report row are added in the same call, which keeps them in
                // step. For example, the third AddData call stores Row Index 2 and adds the third
                // report row.
                AddRowsToDataGrid(p_sourcePath, p_destinationPath);

                AddRowsTosysDataGridViewReport(p_sourcePath, p_successCount, p_Failcount);
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        /// <summary>
        /// Call this function for filling the data into Fail Report DataGrid
        /// </summary>
        /// <param name="p_strSourcePath"></param>
        /// <param name="p_strDestinationPath"></param>
        public void CallForFailReportDataGrid(string p_strSourcePath, string p_strDestinationPath)
        {
            string strFnName = "CallForFailReportDataGrid";

            try
            {
                // On the first call the fail table loses any old rows and then gets its two
                // columns. Later calls only append rows.
                if (m_failReportCount == 1)
                {
                    //To clear rows
                    m_FailDataTable.Rows.Clear();
                    AddColumnTosysDataGridViewFail();
                    m_failReportCount = m_failReportCount + 1;
                }

                AddRowsTosysDataGridViewFail(p_strSourcePath, p_strDestinationPath);
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        /// <summary>
        /// Create CSV export feature
        /// </summary>
        public void CSVExport()
        {
            string strFnName = "CSVExport";
            string strFilePath = null;

            try
            {
                // The table to export is chosen by which grid is visible, in this order: the
                // report grid, then the success grid. If neither is visible, the fail table is
                // written.
                ExportInCsv objCsv = new ExportInCsv();

                //To validate which gridview is filled
                if (m_objExportReport.sysDataGridViewReport.Visible == true)
                {
                    // If the user cancels the folder dialog, nothing is written and the method
                    // returns.
                    if (!LoadCSVSaveFolderPath())
                        return;
                    // The name is built from the current day, month and year with no zero padding;
                    // day 5 of month 3 gives a name that starts "5_3_". Exporting the same report
                    // twice on the same day uses the same path.
                    strFilePath = Path.Combine(m_strFolderPath, System.DateTime.Now.Day.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Year + "_Report.csv");
                    objCsv.CreateCSVfile(m_ReportDataTable, strFilePath, true);
                }
                else if (m_objExportReport.sysDataGridViewSuccessPath.Visible == true)
                {
                    if (!LoadCSVSaveFolderPath())
                        return;
                    strFilePath = Path.Combine(m_strFolderPath, System.DateTime.Now.Day.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Year + "_SuccessReport.csv");
                    objCsv.CreateCSVfile(m_SuccessDataTable, strFilePath, true);
                }
                else
                {
                    if (!LoadCSVSaveFolderPath())
                        return;
                    strFilePath = Path.Combine(m_strFolderPath, System.DateTime.Now.Day.ToString() + "_" + System.DateTime.Now.Month.ToString() + "_" + System.DateTime.Now.Year + "_FailReport.csv");
                    objCsv.CreateCSVfile(m_FailDataTable, strFilePath, true);
                }
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        /// <summary>
        /// Load the Folder Path for CSV Export
        /// </summary>
        private bool LoadCSVSaveFolderPath()
        {
            string strFnName = "LoadCSVSaveFolderPath";
            bool blnChosen = false;

            try
            {
                using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
                {
                    // The dialog is modal, so this call blocks until the user picks a folder or
                    // cancels.
                    DialogResult objResult = objDialog.ShowDialog();

                    // Only an OK result stores the chosen folder and shows the confirmation alert.
                    // On any other result, m_strFolderPath keeps its earlier value and the method
                    // returns false.
                    if (objResult == DialogResult.OK)
                    {
                        m_strFolderPath = objDialog.SelectedPath;
                        blnChosen = true;

                        if (SysUtil.ShowAlert(Common.COMPANY + " " + Common.ProductName, Common.SaveExportReport + m_strFolderPath + @".", Choice.OK, IconType.Asterisk) == DialogResult.OK)
                        {

                        }
                    }
                }
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
            // True once a folder has been chosen, even if the alert after it throws. False on
            // cancel, or if the dialog fails before a folder is chosen.
            return blnChosen;
        }


        /// <summary>
        /// Adding Columns to the DataTable holding source and destination paths
        /// </summary>
        public void AddColumnToDataTable()
        {
            string strFnName = "AddColumnToDataTable";
        try
        {
            // Clearing first lets a repeated call rebuild the columns instead of adding them
            // twice.
            m_objDataTable.Columns.Clear();
            
            m_objDataTable.Columns.Add("Source Path", typeof(string));
            m_objDataTable.Columns.Add("Destination Path", typeof(string));
            m_objDataTable.Columns.Add("Row Index", typeof(Int32));
            
        }
        catch (Exception p_error)
        {
            m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
        }
        }

        public void AddRowsToDataGrid(string p_sourcePath, string p_destinationPath)
        {
            string strFnName = "AddRowsToDataGrid";

            try
            {
                DataRow newRow = m_objDataTable.NewRow();

                newRow[0] = p_sourcePath;
                newRow[1] = p_destinationPath;
                // This index links a path row to its source's row in the report grid.
                // AddRowsTosysDataGridViewSuccess takes it as p_rowIndex.
                newRow[2] = m_rowCount;

                m_objDataTable.Rows.Add(newRow);

                // The counter is raised only after the row has been added. If adding the row
                // throws, the next row reuses the same index.
                m_rowCount++;
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        public void AddColumnTosysDataGridViewReport()
        {
            string strFnName = "AddColumnTosysDataGridViewReport";

            try
            {
                // Column order matters: the row methods write by position (0 = source, 1 = success
                // count, 2 = fail count).
                m_ReportDataTable.Columns.Clear();
                m_ReportDataTable.Columns.Add("Source Path", typeof(string));
                m_ReportDataTable.Columns.Add("Success Count", typeof(Int32));
                m_ReportDataTable.Columns.Add("Fail Count", typeof(Int32));
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        public void AddColumnTosysDataGridViewSuccess()
        {
            string strFnName = "AddColumnTosysDataGridViewSuccess";

            try
            {
                m_SuccessDataTable.Columns.Clear();

                m_SuccessDataTable.Columns.Add("Source Path", typeof(string));
                m_SuccessDataTable.Columns.Add("Destination Path", typeof(string));
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        public void AddColumnTosysDataGridViewFail()
        {
            string strFnName = "AddColumnTosysDataGridViewFail";

            try
            {
                m_FailDataTable.Columns.Clear();

                m_FailDataTable.Columns.Add("Source Path", typeof(string));
                m_FailDataTable.Columns.Add("Destination Path", typeof(string));
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }

        public void AddRowsTosysDataGridViewReport(string p_sourcePath, int p_successCount, int p_FailCount)
        {
            string strFnName = "AddRowsTosysDataGridViewReport";

            try
            {
                DataRow newRow = m_ReportDataTable.NewRow();

                newRow[0] = p_sourcePath;
                newRow[1] = p_successCount;
                newRow[2] = p_FailCount;

                m_ReportDataTable.Rows.Add(newRow);

                // The report grid is filled cell by cell instead of being bound to the table, so
                // each count can become either a plain cell or a link cell.
                if (m_ReportDataTable.Rows.Count > 0)
                {
                    DataRow currentRow = newRow;
                    {
                        DataGridViewRow row = new DataGridViewRow();
                        DataGridViewCell cell = new DataGridViewTextBoxCell();
                        cell.Value = currentRow["Source Path"];
                        row.Cells.Add(cell);

                        // Each count is read back from the row and parsed as an int, which chooses
                        // the cell type. A count of 0 becomes plain text; any other value,
                        // including a negative one, becomes a link.
                        int cnt = int.Parse(currentRow["Success Count"].ToString());
                        AddCellCheckingCnt(currentRow["Success Count"], row, cnt);

                          int cnt1 = int.Parse(currentRow["Fail Count"].ToString());

                       AddCellCheckingCnt(currentRow["Fail Count"], row, cnt1);


                       m_objExportReport.sysDataGridViewReport.Rows.Add(row);

                   }
               }

                m_objExportReport.sysDataGridViewReport.Refresh();
             }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }
        /// <summary>
        /// description:check the failure count condition
        /// </summary>
        /// <param name="p_objValue"></param>
        /// <param name="p_RowData"></param>
        /// <param name="p_lItemCnt"></param>
        /// <returns></returns>
        private bool AddCellCheckingCnt(object p_objValue, DataGridViewRow p_RowData, long p_lItemCnt)
        {
            bool blnProcessed = false;
            DataGridViewLinkCell cell = null;
            DataGridViewCell cell1 = null;
            try
            {
                // A zero count gets a plain text cell. Any other count gets a link cell, so only
                // non-empty counts can be clicked.
                if (p_lItemCnt == 0)
                {
                     cell1 = new DataGridViewTextBoxCell();
                     cell1.Value = p_objValue;
                     p_RowData.Cells.Add(cell1);
                     blnProcessed = true;
                }
                else
                {
                    cell = new DataGridViewLinkCell();
                    cell.Value = p_objValue;
                    cell.ActiveLinkColor = System.Drawing.Color.Blue;
                    p_RowData.Cells.Add(cell);
                    blnProcessed = true;

                }
             }
            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:AddCellCheckingCnt" + ex);
            }
            // True once a cell has been appended to the row; false if creating or adding it threw.
            return blnProcessed;
        }




        public void AddRowsTosysDataGridViewSuccess(int p_rowIndex)
        {
            string strFnName = "AddRowsTosysDataGridViewSuccess";

            try
            {
                // The table and the grid are both cleared first, so each call shows only the paths
                // for the requested index. If no path row matches, both stay empty.
                m_SuccessDataTable.Rows.Clear();
                m_objExportReport.sysDataGridViewSuccessPath.Rows.Clear();


                for (int i = 0; i < (m_objDataTable.Rows.Count); i++)
                {
                    // The cast relies on the "Row Index" column being typed Int32 in
                    // AddColumnToDataTable. Rows for other indexes are skipped.
                    if ((int)m_objDataTable.Rows[i]["Row Index"] != p_rowIndex)
                        continue;

                    DataRow newRow = m_SuccessDataTable.NewRow();

                    newRow[0] = m_objDataTable.Rows[i].ItemArray[0];
                    newRow[1] = m_objDataTable.Rows[i].ItemArray[1];

                    m_SuccessDataTable.Rows.Add(newRow);


                    if (m_SuccessDataTable.Rows.Count > 0)
                    {
                        DataRow currentRow = newRow;
                        {
                            DataGridViewRow row = new DataGridViewRow();
                            DataGridViewCell cell = new DataGridViewTextBoxCell();
                            cell.Value = currentRow["Source Path"];
                            row.Cells.Add(cell);
                            // The count passed is 1, which forces a link cell, so every
                            // destination path in this grid can be clicked.
                            AddCellCheckingCnt( currentRow["Destination Path"], row, 1);

                            m_objExportReport.sysDataGridViewSuccessPath.Rows.Add(row);
                        }

                    }
                    // The grid is refreshed once for each matching row, because this call sits
                    // inside the loop.
                    m_objExportReport.sysDataGridViewSuccessPath.Refresh();
                }
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }


        public void AddRowsTosysDataGridViewFail(string p_strSourcePath, string p_strDestinationPath)
        {
            string strFnName = "AddRowsTosysDataGridViewFail";

            try
            {
                DataRow newRow = m_FailDataTable.NewRow();

                newRow[0] = p_strSourcePath;
                newRow[1] = p_strDestinationPath;

                m_FailDataTable.Rows.Add(newRow);


                // Unlike the other two grids, the fail grid is bound to its table. Setting
                // DataSource after every added row makes the grid show the whole table.
                m_objExportReport.sysDataGridViewFailedPath.DataSource = m_FailDataTable;

                m_objExportReport.sysDataGridViewFailedPath.Refresh();
            }
            catch (Exception p_error)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + p_error);
            }
        }
    }

}

/*
 * Shows the results of an export in three grids docked on top of one another in one panel: a
 * summary grid with source path, success-count and fail-count columns, a success grid with source
 * and destination paths, and a failed grid. Callers feed results through GetData and FailReport.
 * Both store the values and pass them to the presenter that the constructor creates with this
 * form. Clicking a positive count in the summary hides the summary, shows the matching detail grid
 * and reveals Back, which restores the summary. Save hands CSV export to the presenter, Cancel
 * closes only after confirmation, and most methods log any exception with the class and function
 * name.
 */
using System;
using System.IO;

using System.Windows.Forms;


using System.Data.SqlClient;
using System.Data;

using SysFramework.Tools;

using ExportModule.Classes;
using SysFramework.Tools.SysDataGridView;


namespace ExportModule
{
    public partial class ExportReport : Form
    {
        /// <summary>
        /// Written into every log entry so the entries from this form can be told apart.
        /// </summary>
        private string m_strClassName = "ExportReport";
        /// <summary>
        /// This field and the next three hold only the values from the latest GetData or FailReport
        /// call; each call overwrites them.
        /// </summary>
        private string m_sourcePath = null;
        private int m_successCount = 0;
        private int m_failCount = 0;
        private string m_destinationPath = null;
        /// <summary>
        /// Static, so it is shared by every instance; each constructor assigns the same named
        /// logger to it again.
        /// </summary>
        private static log4net.ILog m_objLogFile = null;
        private DataTable m_FailDataTable = null;
        private static int m_failReportCount = 1;
        

        /// <summary>
        /// to add objPresenterClass1 instance
        /// </summary>
        public PresenterClass m_objPresenterClass { get; set; }


        /// <summary>
        /// to set up the report grids and read the settings
        /// </summary>
        public ExportReport()
        {
            const string strFnName = "Default Constructor";
            try
            {
                // Sets up the logger before anything else, so a failure later in the constructor
                // can still reach the catch block's Error call.
                m_objLogFile = log4net.LogManager.GetLogger("ExportReport");
                log4net.Config.XmlConfigurator.Configure();

                // Must run before the presenter is given this form and before columns are added,
                // because the grids are created here.
                InitializeComponent();
                m_objPresenterClass = new PresenterClass(this);
                m_FailDataTable = new DataTable();
                // Column order matters, because the click handlers test positions: here Source
                // Path is 0, Success Count is 1 and Fail Count is 2.
                addTextBoxColumn(this.sysDataGridViewReport, "Source Path", true, 30);                
                AddLinkColumn(this.sysDataGridViewReport, "Success Count");
                AddLinkColumn(this.sysDataGridViewReport, "Fail Count");                               
                // In the success grid, Source Path is 0 and Destination Path is 1; the
                // success-grid click handler checks for column 1.
                addTextBoxColumn(this.sysDataGridViewSuccessPath, "Source Path", true, 30);                
                AddLinkColumn(this.sysDataGridViewSuccessPath, "Destination Path");

                // Runs last, so the company and product names used in the Cancel alert title are
                // loaded once the grids are built.
                readConfigFile();
            }

            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
        }

        /// <summary>
        /// to read the values from app.config
        /// </summary>
        private void readConfigFile()
        {
            const string strFnName = "readConfigFile";
            try
            {
                // Stored in static Common members, so the rest of the module can read them; if
                // reading fails, the error is logged and the old values stay.
                Common.COMPANY = Classes.Settings.GetSettingValue("Company");
                Common.ProductName = Classes.Settings.GetSettingValue("Product");

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
            
        }

        /// <summary>
        /// to add a link column with the given name to the datagrid
        /// </summary>
        /// <param name="p_dataGrid"></param>
        /// <param name="p_ColName"></param>
        private void AddLinkColumn(DataGridView p_dataGrid, string p_ColName)
        {

            try
            {
                DataGridViewLinkColumn l_linkCol = null;

                // Returns early when a column with this name already exists, so calling this twice
                // with the same name adds only one column.
                if (p_dataGrid.Columns.Contains(p_ColName))
                    return;
                l_linkCol = new DataGridViewLinkColumn();
                l_linkCol.Name = p_ColName;
                l_linkCol.HeaderText = p_ColName;
                p_dataGrid.Columns.Add(l_linkCol);
                // With column text used as the link value, every cell in this column shows the
                // column name as its link text.
                l_linkCol.UseColumnTextForLinkValue = true;

                l_linkCol.Text = p_ColName;
                l_linkCol.ActiveLinkColor = System.Drawing.Color.White;
                l_linkCol.LinkBehavior = System.Windows.Forms.LinkBehavior.SystemDefault;
                l_linkCol.LinkColor = System.Drawing.Color.Blue;
                l_linkCol.TrackVisitedState = true;
                l_linkCol.VisitedLinkColor = System.Drawing.Color.YellowGreen;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// to addl textboxcolumns to the datagrid as per given parameters
        /// </summary>
        /// <param name="p_dataGrid"></param>
        /// <param name="ColumnName"></param>
        /// <param name="visible"></param>
        /// <param name="p_iWidth"></param>
        internal void addTextBoxColumn(DataGridView p_dataGrid, string ColumnName, bool visible, int p_iWidth)
        {
            try
            {
                DataGridViewTextBoxColumn textColumn = new DataGridViewTextBoxColumn();
                textColumn.Name = ColumnName;
                textColumn.Visible = visible;
                // The data property name equals the column name, so when the grid is bound to a
                // table, a source column with the same name fills this one.
                textColumn.DataPropertyName = ColumnName;
                textColumn.HeaderText = ColumnName;
                textColumn.Name = ColumnName;
                textColumn.Width = p_iWidth;

                // The new column is built first and then simply dropped if the name is already
                // taken, so a repeat call changes nothing.
                if (!p_dataGrid.Columns.Contains(ColumnName))
                    p_dataGrid.Columns.Add(textColumn);

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// to Get the values from ExportReport class
        /// </summary>
        /// <param name="p_sourcePath"></param>
        /// <param name="p_successCount"></param>
        /// <param name="p_failCount"></param>
        /// <param name="p_destinationPath"></param>
        public void GetData(string p_sourcePath, int p_successCount, int p_failCount, string p_destinationPath)
        {

            const string strFnName = "GetData";
            try
            {
                m_sourcePath = p_sourcePath;
                m_successCount = p_successCount;
                m_failCount = p_failCount;
                m_destinationPath = p_destinationPath;

                // Row building is left to the presenter; this form only records the values and
                // forwards them.
                m_objPresenterClass.AddData(m_sourcePath, p_successCount, p_failCount, m_destinationPath);


            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
               
        }
        public void FailReport(string p_sourcePath, string p_destinationPath)
        {
            const string strFnName = "FailReport";
            try
            {
                m_sourcePath = p_sourcePath;
                m_destinationPath = p_destinationPath;
                // Failed entries go through a separate presenter call, so the failed grid is
                // filled here rather than when its count is clicked.
                m_objPresenterClass.CallForFailReportDataGrid(m_sourcePath, p_destinationPath);
            }
            catch(Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
        }

        /// <summary>
        /// to open the destination path of the clicked row in Explorer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysDataGridViewSuccessPath_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            const string strFnName = "sysDataGridViewSuccessPath_CellContentClick";
            try
            {
                // Under full-row selection, a click selects the whole row, so index 1 of the
                // selected cells is read as the destination path.
                DataGridViewSelectedCellCollection l_selectedCells = this.sysDataGridViewSuccessPath.SelectedCells;
                // Only the Destination Path column opens anything; clicks on Source Path (column
                // 0) are ignored.
                if (this.sysDataGridViewSuccessPath.CurrentCell.ColumnIndex == 1)
                {
                    string destinationPath = l_selectedCells[1].Value.ToString();
                    // Hands the path to Explorer as its argument; for example, clicking row 2's
                    // link opens that row's destination folder.
                    System.Diagnostics.Process.Start("explorer.exe", destinationPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
        }

        private void sysDataGridViewFailedPath_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            const string strFnName = "sysDataGridViewFailedPath_CellContentClick";
            try
            {
                // The row check ignores clicks on the header row, whose index is -1, before any
                // selected cell is read.
                if (this.sysDataGridViewFailedPath.CurrentCell.ColumnIndex == 1 && e.RowIndex != -1)
                {
                    DataGridViewSelectedCellCollection l_selectedCells = this.sysDataGridViewFailedPath.SelectedCells;
                    string destinationPath = l_selectedCells[1].Value.ToString();
                    System.Diagnostics.Process.Start("explorer.exe", destinationPath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
        }
       
        /// <summary>
        /// to open success/fail datagrid to respective clicks in report datagrid 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysDataGridViewReport_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            const string strFnName = "sysDataGridViewReport_CellContentClick";
            try
            {
                // No current cell means nothing to act on, so the handler exits silently.
                if (this.sysDataGridViewReport.CurrentCell != null)
                {
                    // Acts only on an int value above zero; for example, a Fail Count of 0 does
                    // nothing, while 3 switches to the failed grid.
                    if (this.sysDataGridViewReport.CurrentCell.Value is int && (int)this.sysDataGridViewReport.CurrentCell.Value > 0)
                    {

                        // For column 1 (Success Count), the summary and failed grids are hidden
                        // before the presenter fills the success grid for the clicked row index.
                        if (this.sysDataGridViewReport.CurrentCell.ColumnIndex == 1 && e.RowIndex != -1)
                        {
                            this.sysDataGridViewReport.Enabled = false;
                            this.sysDataGridViewReport.Visible = false;
                            this.sysDataGridViewFailedPath.Enabled = false;
                            this.sysDataGridViewFailedPath.Visible = false;
                            m_objPresenterClass.AddRowsTosysDataGridViewSuccess(e.RowIndex);
                            this.sysDataGridViewSuccessPath.Enabled = true;
                            this.sysDataGridViewSuccessPath.Visible = true;
                            // Back is shown only while a detail grid is on screen;
                            // sysBtnBack_Click hides it again.
                            this.sysBtnBack.Visible = true;
                        }
                        else if (this.sysDataGridViewReport.CurrentCell.ColumnIndex == 2 && e.RowIndex != -1)
                        {
                            // For column 2 (Fail Count), no presenter call is made: the failed
                            // grid is shown with whatever rows FailReport already supplied.
                            this.sysDataGridViewReport.Enabled = false;
                            this.sysDataGridViewReport.Visible = false;
                            this.sysDataGridViewSuccessPath.Enabled = false;
                            this.sysDataGridViewSuccessPath.Visible = false;
                            this.sysDataGridViewFailedPath.Enabled = true;
                            this.sysDataGridViewFailedPath.Visible = true;
                            this.sysBtnBack.Visible = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
        }


        /// <summary>
        /// to close the success/fail datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysBtnBack_Click(object sender, EventArgs e)
        {
            const string strFnName = "sysBtnBack_Click";
            try
            {
                // Hides and disables both detail grids, whichever one was open, so that only the
                // summary grid is visible in the shared panel.
                this.sysDataGridViewFailedPath.Enabled = false;
                this.sysDataGridViewFailedPath.Visible = false;
                this.sysDataGridViewSuccessPath.Enabled = false;
                this.sysDataGridViewSuccessPath.Visible = false;
                this.sysDataGridViewReport.Enabled = true;
                this.sysDataGridViewReport.Visible = true;
                this.sysBtnBack.Visible = false;
            }
            catch(Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }

        }

        /// <summary>
        /// to export the datagrid to CSV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysBtnSave_Click(object sender, EventArgs e)
        {
            const string strFnName = "sysBtnSave_Click";
            try
            {
                // Which grid or data is written to CSV is decided by the presenter, not by this
                // form.
                m_objPresenterClass.CSVExport();
            }
            catch(Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
        }


        /// <summary>
        /// to close the form window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysBtnCancel_Click(object sender, EventArgs e)
        {
            const string strFnName = "sysBtnCancel_Click";
            try
            {
                // The alert title joins the company and product names loaded by readConfigFile;
                // only a Yes answer closes the form.
                if (SysUtil.ShowAlert(Common.COMPANY + " " + Common.ProductName, Common.ExportReportClose, Choice.YesNo, IconType.Warning) == DialogResult.Yes)
                {
                    this.Close();
                }
                else
                {
                    // Answering No leaves the form open as it was.
                    return;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Class Name:" + m_strClassName + "Function Name:" + strFnName + ex);
                
            }
        }

       
    }
}

/*
 * Shows a list of mail attachments in a grid in the left pane of a split container, and a preview
 * of the chosen attachment in the right pane. LoadViewDetails takes a grid built elsewhere,
 * restyles it, hooks its click, key and tooltip events, puts it in Panel1 and previews row 0.
 * Clicks and Up/Down keys both go through GetAttachmentObjForPrev, which reads the AttachmentID
 * stored in the row, gets the item from the AttachmentViewPresenter and hands it to CallLoadView.
 * CallLoadView moves to the UI thread and then loads or resets the NormalAttachmentView. The
 * preview control's processing events turn the grid's Enabled state on and off, and its
 * file-created event is passed on.
 */
using System;
using System.Windows.Forms;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;
using SysFramework.Tools.SysDataGridView;
using SysFramework.Tools;
using TORTEZA.DalvoNix;
using System.Linq;

namespace SysFramework.Widgets.BriroNex.TabPages.View
{
    public class AttachmentView : ViewUserControl
    {
        /// <summary>
        /// The constructor replaces this with the runtime type name, so a derived class logs under
        /// its own name.
        /// </summary>
        private string CLASS_NAME = "AttachmentView";
        /// <summary>
        /// Same signature as CallLoadView, so CallLoadView can pass itself to Invoke when it is
        /// called off the UI thread.
        /// </summary>
        internal delegate void OnLoadAttachPreview(object p_itemID);
        /// <summary>
        /// Null until LoadViewDetails is given a grid. Once loaded, this control disposes the grid
        /// in DisposeMembers.
        /// </summary>
        private SysDataGridView m_objAttachGridView = null;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Panel1 holds the attachment grid and Panel2 holds the preview control. The container
        /// stays hidden until a grid is loaded.
        /// </summary>
        internal NonFlickerSplitContainer m_nonFlickerSplitContainer;
        /// <summary>
        /// Created in InitializeComponent, which also subscribes to its show, hide and file-created
        /// events.
        /// </summary>
        private NormalAttachmentView NormalAttachmentViewObj = null;
        /// <summary>
        /// Constructor of attachment view class
        /// </summary>
        public AttachmentView()
        {
            // Errors are logged and not rethrown, so a failed InitializeComponent leaves a partly
            // built control instead of throwing to the caller.
            try
            {
                CLASS_NAME = Convert.ToString(GetType().Name);
                InitializeComponent();
                Dock = DockStyle.Fill; 
            }
            catch (Exception objExp)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", objExp);
            }
        }
        /// <summary>
        /// Create the object of presenter.
        /// </summary>
        protected override void createPresenter()
        {
            try
            {
                // GetAttachmentObjForPrev casts ObjViewPresenter to AttachmentViewPresenter. Any
                // other presenter type here would make that cast throw, and the exception would
                // only be logged.
                ObjViewPresenter = new AttachmentViewPresenter();
            }
            catch (Exception objExp)
            {

                MainUserControl.LogError(CLASS_NAME, "createPresenter", objExp);
            }
        }
        /// <summary>
        /// Reset Start Preview as well as Attachment Preview
        /// </summary>
       internal override void ResetControl()
        {
            string phase = "";
            try
            {
                base.ResetControl();
                // Hiding the container hides the grid and the preview together. LoadViewDetails
                // makes it visible again when it gets a non-null grid.
                m_nonFlickerSplitContainer.Visible = false;
            }
            catch (Exception objExp)
            {
                MainUserControl.LogError(CLASS_NAME, phase, objExp);
            }
        }
        /// <summary>
        /// This function loads the necessary control for Viewing 
        /// the Attachment Preview
        /// </summary>
        /// <param name="p_viewDetails">Datagrid view</param>
        internal override bool LoadViewDetails(object p_viewDetails)
        {
            bool isPreviewed = false;
            try
            {
                // Runs before the null check, so it happens on every call, including the one that
                // only hides the view.
                SetNoPreviewImage();
                
                // A null grid hides the whole split container and returns false without touching
                // the previous grid's handlers.
                if (p_viewDetails == null)
                {
                    m_nonFlickerSplitContainer.Visible = false;
                    return isPreviewed;
                }

                // A value that is not a SysDataGridView throws InvalidCastException here. The
                // exception is caught below and logged, and the rest of the setup is skipped.
                m_objAttachGridView = (SysDataGridView)p_viewDetails;

                m_objAttachGridView.Dock = DockStyle.Fill; 
                m_objAttachGridView.BorderStyle = BorderStyle.None;
                m_objAttachGridView.MultiSelect = false;
                m_objAttachGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                // The icon column is fixed at 15 pixels and the name column fills the remaining
                // width, so the name column takes up the space when the pane is resized.
                m_objAttachGridView.Columns[MessageClass.constants.AttachmentsDTCols.ATTACHMENT_ICON].Width = 15;
                m_objAttachGridView.Columns[MessageClass.constants.AttachmentsDTCols.ATTACHMENT_NAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                
                // Every column is locked against user resizing, so the fixed icon width and the
                // filled name column keep this layout.
                for (int i = 0; i < m_objAttachGridView.Columns.Count ; i++)
                {
                    m_objAttachGridView.Columns[i].Resizable = DataGridViewTriState.False;

                }

                // Removing before adding keeps exactly one handler when the same grid is loaded
                // again. Without the removal, each reload would add another handler, and one click
                // would load the preview several times.
                m_objAttachGridView.CellClick -= m_objAttachGridView_CellClick;
                m_objAttachGridView.CellClick += m_objAttachGridView_CellClick;
                // Drops any earlier grid from the pane before the new one is added. The earlier
                // grid is only removed here, not disposed.
                m_nonFlickerSplitContainer.Panel1.Controls.Clear();
                m_nonFlickerSplitContainer.Panel1.Controls.Add(m_objAttachGridView);                
                m_nonFlickerSplitContainer.Visible = true;
                // Lets the newly shown container and grid lay out and paint before the first
                // preview is loaded.
                Application.DoEvents();
                // Previews the first row, with a null sender. If the grid has no rows, indexing
                // row 0 throws inside GetAttachmentObjForPrev and is logged there, so the
                // remaining setup below still runs.
                GetAttachmentObjForPrev(null, new DataGridViewCellEventArgs(0, 0));               
                Enabled = true;
                m_objAttachGridView.ShowCellToolTips = true;
                m_objAttachGridView.CellToolTipTextNeeded -= m_objAttachGridView_CellToolTipTextNeeded;
                m_objAttachGridView.CellToolTipTextNeeded += m_objAttachGridView_CellToolTipTextNeeded;
                m_objAttachGridView.KeyDown -= m_objAttachGridView_KeyDown;
                m_objAttachGridView.KeyDown += m_objAttachGridView_KeyDown;
                m_objAttachGridView.AllowUserToAddRows = false;           
            }
            catch (Exception objExp)
            {
                MainUserControl.LogError(CLASS_NAME, "LoadViewDetails", objExp);
            }
            return isPreviewed;
        }

        /// <summary>
        /// This function will deal with keydown keyboard event.
        /// </summary>
        private void m_objAttachGridView_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // When nothing is selected, rowIndex stays 0, so Up or Down acts as if the first
                // row were selected.
                var rowIndex = 0;
                DataGridViewCellEventArgs pE = null;
                if (m_objAttachGridView.SelectedRows.Count > 0)
                {
                    // Getting the selected row index from row collection.
                    rowIndex = m_objAttachGridView.SelectedRows[0].Index;
                }
                    // Down arrow key.
                if (e.KeyData == Keys.Down)
                {
                    // Moves down only when a next row exists; otherwise the current row is
                    // selected again. Example: with 3 rows and row 2 selected, 2 < 2 is false, so
                    // row 2 stays current. The compound assignment also updates rowIndex for the
                    // click arguments built below.
                    if (rowIndex < m_objAttachGridView.Rows.Count - 1 && m_objAttachGridView.Rows[rowIndex + 1] != null)
                    {
                        // Setting CurrentCell to column 1 moves the full-row selection, which
                        // needs the grid to have at least two columns.
                        m_objAttachGridView.CurrentCell = m_objAttachGridView.Rows[(rowIndex += 1)].Cells[1];
                    }
                    else
                    {
                        m_objAttachGridView.CurrentCell = m_objAttachGridView.Rows[rowIndex].Cells[1];
                    }
                    // Created the object of DataGridViewCellEventArgs
                    pE = new DataGridViewCellEventArgs(0, rowIndex);
                    // Reuses the click path with a made-up column 0 and the new row, so the
                    // preview follows the keyboard the same way it follows the mouse.
                    m_objAttachGridView_CellClick(m_objAttachGridView, pE);
                    e.SuppressKeyPress = true;  // Supress the down arrow.  Otherwise viewer will scroll up & down.
                }
                // Up arrow key.
                if (e.KeyData == Keys.Up)
                {
                    // Mirrors the Down case: at row 0, rowIndex > 0 is false, so row 0 is selected
                    // again and previewed again.
                    if (rowIndex > 0 && m_objAttachGridView.Rows[rowIndex - 1] != null)
                    {
                        m_objAttachGridView.CurrentCell = m_objAttachGridView.Rows[(rowIndex -= 1)].Cells[1];
                    }
                    else
                    {
                        m_objAttachGridView.CurrentCell = m_objAttachGridView.Rows[rowIndex].Cells[1];
                    }
                    // Created the object of DataGridViewCellEventArgs
                    pE = new DataGridViewCellEventArgs(0, rowIndex);
                    m_objAttachGridView_CellClick(m_objAttachGridView, pE);
                    e.SuppressKeyPress = true;   // Supress the up arrow.  Otherwise viewer will scroll up & down.
                }
                
            }
            catch (Exception objEx)
            {
                MainUserControl.LogError(CLASS_NAME, " m_objAttachGridView_KeyDown", objEx);
            }
        }

        /// <summary>
        /// show tool tip for grid view row
        /// </summary>
        private void m_objAttachGridView_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            // Header cells report -1 for the row or column index, so only data cells get a
            // tooltip. The tooltip shows the whole cell text, which a narrow or filled column may
            // cut off.
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                e.ToolTipText = Convert.ToString(m_objAttachGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            }
        }

        /// <summary>
        /// Method which will do all the actions required while switching the language
        /// </summary>
        internal override void OnLanguageChanged()
        {
            var phase = string.Empty;
            try
            {
                // Before any grid is loaded there are no columns to relabel, so the method returns
                // quietly.
                if (m_objAttachGridView == null)
                    return;

                //Sorting columns Header Names based on the Language Changed
                m_objAttachGridView.Columns[MessageClass.constants.AttachmentsDTCols.SOURCE_FILE_NAME].HeaderText = ResourceFetcher.AttachmentsGridColDispNames.SOURCE_FILE_NAME;
                // Only these four columns get new header text; all other columns keep the headers
                // they already have.
                m_objAttachGridView.Columns[MessageClass.constants.AttachmentsDTCols.ATTACHMENT_NAME].HeaderText = ResourceFetcher.AttachmentsGridColDispNames.ATTACHMENT_NAME;
                m_objAttachGridView.Columns[MessageClass.constants.AttachmentsDTCols.MAIL_SUBJECT].HeaderText = ResourceFetcher.AttachmentsGridColDispNames.MAIL_SUBJECT;
                m_objAttachGridView.Columns[MessageClass.constants.AttachmentsDTCols.ATTACHMENT_SIZE].HeaderText = ResourceFetcher.AttachmentsGridColDispNames.ATTACHMENT_SIZE;
            }
            catch (Exception objExp)
            {
                MainUserControl.LogError(CLASS_NAME, "OnLanguageChanged", objExp);
            }
        }

        /// <summary>
        /// Request an item from a view(parent),
        /// </summary>
        object AttachmentView_OnRequestItem(object p_itemID)
        {
            string module = "AttachmentView_OnRequestItem";
            object objItem = null;

            try
            {
                // Passes the request to the inherited m_OnRequestItem delegate. If that call
                // throws, the error is logged and null is returned.
                objItem = m_OnRequestItem(p_itemID);
            }
            catch (Exception objExp)
            {
                MainUserControl.LogError(CLASS_NAME, module, objExp);
            }
            return objItem;
        }

        /// <summary>
        /// Event occurrs when we click on a row in the datagrid view
        /// </summary>
        void m_objAttachGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            string module = "m_objAttachGridView_CellClick";
            try
            {
                // Loads the preview first, then gives focus back to the grid so the next arrow key
                // reaches its KeyDown handler.
                GetAttachmentObjForPrev(sender, e);
                m_objAttachGridView.Focus();
            }
            catch (Exception objExcep)
            { MainUserControl.LogError(CLASS_NAME, module, objExcep); }
        }

        /// <summary>
        /// Fetches the attachment of the given row and loads it into the preview
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="p_e">cell event arguments holding the row index</param>
        internal void GetAttachmentObjForPrev(object sender, DataGridViewCellEventArgs p_e)
        {
            AttachmentID objAttachID = null;
            AttachmentViewPresenter objPresenter = null;
            Object objMessageItem = null;
            try
            {
                // A row index of -1 comes from a column header click and is ignored.
                if (-1 == p_e.RowIndex)
                    return;

                // An index outside the row collection throws here, and the catch below logs it.
                DataGridViewRow objRowForSelectedIndex = m_objAttachGridView.Rows[p_e.RowIndex];
                // A hidden column holds the AttachmentID object. When it is null, objMessageItem
                // stays null and CallLoadView resets the preview instead of loading one.
                objAttachID = (AttachmentID)objRowForSelectedIndex.Cells[MessageClass.constants.AttachmentsDTCols.ATTACHMENT_ID_CLASS_OBJECT].Value;
                objPresenter = (AttachmentViewPresenter)ObjViewPresenter;
                if (objAttachID != null)
                {
                    objMessageItem = objPresenter.GetItems(objAttachID);
                }
                CallLoadView(objMessageItem);
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "m_objBgWorkerFilePreviewThread_DoWork", exception);
            }
            finally
            {
                objAttachID = null;
            }
        }
        /// <summary>
        /// This method is thread safe method for loading attachment
        /// </summary>
        /// <param name="p_objItem">p_objItem</param>
        internal void CallLoadView(Object p_objItem)
        {
            string module = "CallLoadView";
           
            TORTEZA.DalvoNix.Attachment objAttachClassObj = null;

            try
            {              

                // Off the UI thread, the method runs itself again through a synchronous Invoke and
                // then returns, so the loading code below only ever runs on the UI thread.
                if (InvokeRequired == true)
                {
                    OnLoadAttachPreview dlg = new OnLoadAttachPreview(CallLoadView);
                    object[] args = new object[1] { p_objItem };
                    Invoke(dlg, args);
                    return;
                }
                if (p_objItem!=null)
                { 
                // The item must be a TORTEZA.DalvoNix.Attachment; any other type throws
                // InvalidCastException, which is logged.
                objAttachClassObj = (TORTEZA.DalvoNix.Attachment)p_objItem;
                NormalAttachmentViewObj.LoadView(objAttachClassObj);
                }
                else
                {
                    // A null item clears the preview, for example when the selected row has no
                    // AttachmentID.
                    NormalAttachmentViewObj.ResetControl();
                }
            }
            catch (Exception objEx)
            {
                MainUserControl.LogError(CLASS_NAME, module, objEx);
            }
        }

        /// <summary>
        /// Method called when hide processing event raised from normal attachment view user control
        /// </summary>
        private void NormalAttachmentViewObj_OnHideProcessing()
        {
            string f_module = "NormalAttachmentViewObj_OnHideProcessing";
            try
            {
                // Turns the grid back on once the preview control reports that its processing has
                // ended, so the user can select rows again.
                m_HideProcessing();
                m_objAttachGridView.Enabled = true;
            }
            catch (Exception f_objEx)
            {
                MainUserControl.LogError(CLASS_NAME, f_module, f_objEx);
            }
        }

        /// <summary>
        /// Method called when show processing event raised from normal attachment view user control
        /// </summary>
        private void NormalAttachmentViewObj_OnShowProcessing()
        {
            string f_module = "NormalAttachmentViewObj_OnShowProcessing";
            try
            {
                m_ShowProcessing();
                // Turns the grid off while the preview control is processing, so clicks and arrow
                // keys cannot start another load in the meantime.
                m_objAttachGridView.Enabled = false;
            }
            catch (Exception f_objEx)
            {
                MainUserControl.LogError(CLASS_NAME, f_module, f_objEx);
            }
        }

        /// <summary>
        /// Method called when file created event raised.Delegate is bubbled up to message view
        /// </summary>
        private void NormalAttachmentViewObj_OnFileCreated(string p_filePath)
        {
            string f_module = "NormalAttachmentViewObj_OnFileCreated";
            try
            {
                // Passes the created file path on through the inherited
                // ObjViewPresenter_OnFileCreated handler.
                ObjViewPresenter_OnFileCreated(p_filePath);
            }
            catch (Exception f_objEx)
            {
                MainUserControl.LogError(CLASS_NAME, f_module, f_objEx);
            }
        }

        /// <summary>
        /// Dispose all controls created inside attachment view
        /// </summary>
        protected void DisposeMembers()
        {
            try
            {
                // Each field is set to null after it is disposed, so calling this method again
                // skips the members that are already gone.
                if (m_objAttachGridView != null)
                {
                    m_objAttachGridView.Dispose();
                    m_objAttachGridView = null;
                }

                if (m_nonFlickerSplitContainer != null)
                {
                    m_nonFlickerSplitContainer.Dispose();
                    m_nonFlickerSplitContainer = null;
                }
           
                if (NormalAttachmentViewObj != null)
                {
                    NormalAttachmentViewObj.Dispose();
                    NormalAttachmentViewObj = null;
                }            
                
            }
            catch (Exception objEx)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", objEx);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer components are disposed only when disposing is true. DisposeMembers
            // below runs whatever the value of disposing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                DisposeMembers();
            }
            catch (Exception objEx)
            {
                MainUserControl.LogError(CLASS_NAME, "  Dispose", objEx);
            }
            // Runs after this control's own members are released, including when DisposeMembers
            // logged an error.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_nonFlickerSplitContainer = new NonFlickerSplitContainer();
            NormalAttachmentViewObj = new NormalAttachmentView();
            m_nonFlickerSplitContainer.Panel2.SuspendLayout();
            m_nonFlickerSplitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // m_nonFlickerSplitContainer
            // 
            m_nonFlickerSplitContainer.Dock = DockStyle.Fill;
            m_nonFlickerSplitContainer.Location = new System.Drawing.Point(0, 0);
            m_nonFlickerSplitContainer.Margin = new Padding(0);
            m_nonFlickerSplitContainer.Name = "m_nonFlickerSplitContainer";
            // 
            // m_nonFlickerSplitContainer.Panel2
            // 
            m_nonFlickerSplitContainer.Panel2.Controls.Add(NormalAttachmentViewObj);
            m_nonFlickerSplitContainer.Size = new System.Drawing.Size(866, 579);
            m_nonFlickerSplitContainer.SplitterDistance = 350;
            m_nonFlickerSplitContainer.TabIndex = 0;
            m_nonFlickerSplitContainer.Visible = false;
            // 
            // NormalAttachmentViewObj
            // 
            NormalAttachmentViewObj.BackgroundImageLayout = ImageLayout.Stretch;
            NormalAttachmentViewObj.Dock = DockStyle.Fill;
            NormalAttachmentViewObj.IsViewAlreadyLoaded = false;
            NormalAttachmentViewObj.Location = new System.Drawing.Point(0, 0);
            NormalAttachmentViewObj.Margin = new Padding(0);
            NormalAttachmentViewObj.Name = "NormalAttachmentViewObj";
            NormalAttachmentViewObj.Size = new System.Drawing.Size(512, 579);
            NormalAttachmentViewObj.TabIndex = 0;
            NormalAttachmentViewObj.ViewContainer = null;
            NormalAttachmentViewObj.ViewParent = null;
            NormalAttachmentViewObj.OnHideProcessing += NormalAttachmentViewObj_OnHideProcessing;
            NormalAttachmentViewObj.OnFileCreated += NormalAttachmentViewObj_OnFileCreated;
            NormalAttachmentViewObj.OnShowProcessing += NormalAttachmentViewObj_OnShowProcessing;
            // 
            // AttachmentView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(190, 218, 255);
            Controls.Add(m_nonFlickerSplitContainer);
            Name = "AttachmentView";
            Size = new System.Drawing.Size(866, 579);
            m_nonFlickerSplitContainer.Panel2.ResumeLayout(false);
            m_nonFlickerSplitContainer.ResumeLayout(false);
            ResumeLayout(false);
          
        }

        #endregion
    }
}

/*
 * Shows a calendar item as a set of preview tabs, building on the inherited SysPreviewTabControl
 * and its m_tabControl. Construction runs init, which lays out four tab pages (calendar preview,
 * properties, attachments, hierarchical view), attaches presenters and calls initTabPages. When
 * the control loads, ShowTabs clears every tab and turns each one back on from a
 * TabsVisibilityDetails. That object is the argument, else the stored TabsVisibility, else a fixed
 * default set. Exceptions in construction, init, tab display, Load and DisposeMembers are caught
 * and logged through MainUserControl.LogError instead of being rethrown.
 */
using System;
using System.Windows.Forms;
using SysFramework.Tools.SysMVPCommon;
using SysFramework.Widgets.BriroNex.TabPages.View;
using System.Reflection;
using Logger;
using System.ComponentModel;
using SysFramework.Widgets.BriroNex.TabControls.Presenter;
using SysFramework.Widgets.BriroNex.TabPages.Presenter;
using System.Drawing;
using log4net;

namespace SysFramework.Widgets.BriroNex.TabControls
{
    /// <summary>
    /// <para>Module: BriroNex : TabPage</para>
    /// 
    /// <para>Description: SysCalendarPreviewTabControl </para>
    /// </summary>
    public class SysCalendarPreviewTabControl : SysPreviewTabControl
    {
        #region Class Members
        private TabPage m_normalCalendarView;
        /// <summary>
        /// Used as the class name in every LogError call; each constructor assigns a literal first
        /// so a failure inside init still logs under a name.
        /// </summary>
        string CLASS_NAME;
        private NormalCalendarView normalCalendarView1;

        #region Properties

        /// <summary>
        /// Property Added: To Save Tab visiblity Detail
        /// </summary>
        private TabsVisibilityDetails m_TabsVisibility = null;

        /// <summary>
        /// Read by the Load handler; ShowTabs also falls back to it when given null.
        /// </summary>
        public TabsVisibilityDetails TabsVisibility
        {
            get
            {
                return m_TabsVisibility;
            }
            set
            {
                m_TabsVisibility = value;
            }
        }

        [Category("ShowAttachmentView")]
        [Description("Select true if you want to show the ShowAttachmentView View")]
        public bool ShowAttachmentView
        {
            get
            {
                // The attachment view's control Name is the key for GetTabVisiblity and
                // SetTabVisiblity, the same key ShowTabs uses, so this property and ShowTabs act
                // on the same tab.
                string l_currentMethodStr = Convert.ToString(((Control)m_CalendarAttachmentView).Name);

                return GetTabVisiblity(l_currentMethodStr);
            }
            set
            {
                string l_currentMethodStr = Convert.ToString(((Control)m_CalendarAttachmentView).Name);

                SetTabVisiblity(l_currentMethodStr, value);
            }
        }

        [Category("AttachmentView")]
        [Description("Determines if splitter is vertical or horizontal.")]
        public System.Windows.Forms.Orientation SplitterOrientation
        {
            get
            {
                // Not stored here; reads and writes go straight to the attachment view's split
                // container, so a value set before InitializeComponent has run would fail.
                return m_CalendarAttachmentView.m_nonFlickerSplitContainer.Orientation;
            }
            set
            {
                m_CalendarAttachmentView.m_nonFlickerSplitContainer.Orientation = value;
            }
        }
        
        #endregion
       

        private TabPage tabPageProperties;
        private PropertiesView m_CalendarPropertiesView;
        private TabPage tabPageAttachment;
        private AttachmentView m_CalendarAttachmentView;
        private TabPage tpHierarchicalView;
        private HierarchicalView m_hierarchicalView;

        #endregion

        /// <summary>
        /// Shows the calendar tabs according to the given visibility details
        /// </summary>
        public void ShowTabs(TabsVisibilityDetails p_TabsVisibility)
        {
            try
            {
                // Clearing first means the calls below only have to switch tabs on or off from an
                // empty state.
                ClearAllTabs();

                // An explicit argument wins; null falls back to the stored details.
                if (p_TabsVisibility == null)
                    p_TabsVisibility = TabsVisibility;

                if (p_TabsVisibility != null)
                {
                    // Each visibility flag is applied to the tab keyed by that control's Name,
                    // including the inherited hex and comments views.
                    SetTabVisiblity(m_normalCalendarView.Name, p_TabsVisibility.CalendarView);
                    SetTabVisiblity(m_CalendarPropertiesView.Name, p_TabsVisibility.CalendarPropertiesView);
                    SetTabVisiblity(m_CalendarAttachmentView.Name, p_TabsVisibility.AttachmentView);
                    SetTabVisiblity(m_hexView.Name, p_TabsVisibility.HexView);
                    SetTabVisiblity(m_commentsView.Name, p_TabsVisibility.CommentsView);
                    SetTabVisiblity(m_hierarchicalView.Name, p_TabsVisibility.HierarchicalView);
                }
                else
                {
                    SetTabVisiblity(m_normalCalendarView.Name, true);
                    SetTabVisiblity(m_CalendarPropertiesView.Name, true);
                    SetTabVisiblity(m_CalendarAttachmentView.Name, true);
                    SetTabVisiblity(m_hexView.Name, false);
                    SetTabVisiblity(m_commentsView.Name, false);
                    SetTabVisiblity(m_hierarchicalView.Name, true);
                }

                // Runs the inherited selection handler directly, with null sender and args, so the
                // newly visible tab set is handled as if the selection had changed.
                m_tabControl_SelectedIndexChanged(null, null);
            }
            catch (Exception e)
            {
                MainUserControl.LogError(CLASS_NAME, "ShowTabs", e);
            }
        }

        
        protected override void Dispose(bool disposing)
        {
            // True only on an explicit Dispose call, the one path where it is valid to dispose
            // managed child controls.
            if (disposing) //not from the finalizer's thread
            {
                DisposeTabs();
                DisposeAll(this.Controls);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Drops the references to the visibility details and the presenter, and disposes the hex,
        /// hierarchical and calendar-page controls. The first exception is logged and the remaining
        /// steps are skipped.
        /// </summary>
        protected void DisposeMembers()
        {
            try
            {
                if (m_TabsVisibility != null)
                {
                    m_TabsVisibility = null;
                }

                if (m_hexView != null)
                {
                    m_hexView.Dispose();
                }
                if (ObjTabControlPresenter != null)
                {
                    ObjTabControlPresenter = null;
                }
                if (m_hierarchicalView != null)
                {
                    m_hierarchicalView.Dispose();
                }
                if (m_normalCalendarView != null)
                {
                    m_normalCalendarView.Dispose();
                }
            }
            catch (Exception e)
            {
                MainUserControl.LogError(CLASS_NAME, "  DisposeMembers", e);
            }
        }

        public void ClearAllPreviewTabs()
        {
            ClearAllTabs();
        }

        /// <summary>
        ///  SysCalendarPreviewTabControl
        /// </summary>
        public SysCalendarPreviewTabControl()
        {
            // Set before init so that errors from init are logged with a class name.
            CLASS_NAME = "SysCalendarPreviewTabControl";
            try
            {
                init();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", ex);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_AppDestinationPath"></param>
        /// <param name="p_PreviewFolderPath"></param>
        public SysCalendarPreviewTabControl(string p_AppDestinationPath, string p_PreviewFolderPath)
            : base(p_AppDestinationPath, p_PreviewFolderPath)
        {
            CLASS_NAME = "SysCalendarPreviewTabControl";
            try
            {
                init();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "Constructor", ex);
            }
        }

        private void init()
        {
            try
            {
                // Replaces the literal with the runtime type name, so a subclass logs under its
                // own name.
                CLASS_NAME = Convert.ToString(this.GetType().Name);
                // Must run before the lines below, because it creates m_CalendarPropertiesView;
                // assigning its presenter earlier would throw a NullReferenceException, which
                // would be caught and logged and would leave the control without tabs.
                InitializeComponent();
                ObjTabControlPresenter = new TabControls.Presenter.SysCalendarPreviewTabControlPresenter();

                m_CalendarPropertiesView.ObjViewPresenter = new CalendarPropertiesPresenter();

                // Runs last so that it sees the tab pages that have just been added.
                initTabPages();
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, "init", ex);
            }
        }

        /// <summary>
        /// Init Forms
        /// </summary>
        private void InitializeComponent()
        {
            m_normalCalendarView = new System.Windows.Forms.TabPage();
            normalCalendarView1 = new NormalCalendarView();
            tabPageProperties = new System.Windows.Forms.TabPage();
            m_CalendarPropertiesView = new PropertiesView();
            tabPageAttachment = new System.Windows.Forms.TabPage();
            m_CalendarAttachmentView = new AttachmentView();
            tpHierarchicalView = new System.Windows.Forms.TabPage();
            m_hierarchicalView = new HierarchicalView();
            m_tabControl.SuspendLayout();
            m_normalCalendarView.SuspendLayout();
            tabPageProperties.SuspendLayout();
            tabPageAttachment.SuspendLayout();
            tpHierarchicalView.SuspendLayout();
            this.SuspendLayout();
            // m_tabControl
            // 
            m_tabControl.Controls.Add(this.m_normalCalendarView);
            m_tabControl.Controls.Add(this.tabPageProperties);
            m_tabControl.Controls.Add(this.tabPageAttachment);
            m_tabControl.Controls.Add(this.tpHierarchicalView);
            m_tabControl.Size = new System.Drawing.Size(1454, 669);
            m_tabControl.Controls.SetChildIndex(this.tpHierarchicalView, 0);
            m_tabControl.Controls.SetChildIndex(this.tabPageAttachment, 0);
            m_tabControl.Controls.SetChildIndex(this.tabPageProperties, 0);
            m_tabControl.Controls.SetChildIndex(this.m_normalCalendarView, 0);
            // 
            // m_normalCalendarView
            // 
            m_normalCalendarView.Controls.Add(this.normalCalendarView1);
            m_normalCalendarView.Location = new System.Drawing.Point(4, 34);
            m_normalCalendarView.Name = "m_normalCalendarView";
            m_normalCalendarView.Padding = new System.Windows.Forms.Padding(3);
            m_normalCalendarView.Size = new System.Drawing.Size(0, 0);
            m_normalCalendarView.TabIndex = 4;
            m_normalCalendarView.Text = "Calendar Preview";
            m_normalCalendarView.UseVisualStyleBackColor = true;
            // 
            // normalCalendarView1
            // 
            normalCalendarView1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            normalCalendarView1.Dock = System.Windows.Forms.DockStyle.Fill;
            normalCalendarView1.IsDisplayed = false;
            normalCalendarView1.IsViewAlreadyLoaded = false;
            normalCalendarView1.Location = new System.Drawing.Point(3, 3);
            normalCalendarView1.Margin = new System.Windows.Forms.Padding(0);
            normalCalendarView1.Name = "normalCalendarView1";
            normalCalendarView1.Size = new System.Drawing.Size(0, 0);
            normalCalendarView1.TabIndex = 0;
            normalCalendarView1.ViewContainer = null;
            normalCalendarView1.ViewParent = null;
            // 
            // tabPageProperties
            // 
            tabPageProperties.Controls.Add(this.m_CalendarPropertiesView);
            tabPageProperties.Location = new System.Drawing.Point(4, 34);
            tabPageProperties.Name = "tabPageProperties";
            tabPageProperties.Padding = new System.Windows.Forms.Padding(3);
            tabPageProperties.Size = new System.Drawing.Size(0, 0);
            tabPageProperties.TabIndex = 5;
            tabPageProperties.Text = "Calendar Properties";
            tabPageProperties.UseVisualStyleBackColor = true;
            // 
            // m_CalendarPropertiesView
            // 
            m_CalendarPropertiesView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            m_CalendarPropertiesView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            m_CalendarPropertiesView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_CalendarPropertiesView.IsDisplayed = false;
            m_CalendarPropertiesView.IsViewAlreadyLoaded = false;
            m_CalendarPropertiesView.Location = new System.Drawing.Point(3, 3);
            m_CalendarPropertiesView.Margin = new System.Windows.Forms.Padding(0);
            m_CalendarPropertiesView.Name = "m_CalendarPropertiesView";
            m_CalendarPropertiesView.Size = new System.Drawing.Size(0, 0);
            m_CalendarPropertiesView.TabIndex = 0;
            m_CalendarPropertiesView.ViewContainer = null;
            m_CalendarPropertiesView.ViewParent = null;
            // 
            // tabPageAttachment
            // 
            tabPageAttachment.Controls.Add(this.m_CalendarAttachmentView);
            tabPageAttachment.Location = new System.Drawing.Point(4, 34);
            tabPageAttachment.Name = "tabPageAttachment";
            tabPageAttachment.Padding = new System.Windows.Forms.Padding(3);
            tabPageAttachment.Size = new System.Drawing.Size(0, 0);
            tabPageAttachment.TabIndex = 6;
            tabPageAttachment.Text = "Attachments";
            tabPageAttachment.UseVisualStyleBackColor = true;
            // 
            // m_CalendarAttachmentView
            // 
            m_CalendarAttachmentView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            m_CalendarAttachmentView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            m_CalendarAttachmentView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_CalendarAttachmentView.IsDisplayed = false;
            m_CalendarAttachmentView.IsViewAlreadyLoaded = false;
            m_CalendarAttachmentView.Location = new System.Drawing.Point(3, 3);
            m_CalendarAttachmentView.Margin = new System.Windows.Forms.Padding(0);
            m_CalendarAttachmentView.Name = "m_CalendarAttachmentView";
            m_CalendarAttachmentView.Size = new System.Drawing.Size(0, 0);
            m_CalendarAttachmentView.TabIndex = 0;
            m_CalendarAttachmentView.ViewContainer = null;
            m_CalendarAttachmentView.ViewParent = null;
            // 
            // tpHierarchicalView
            // 
            tpHierarchicalView.Controls.Add(this.m_hierarchicalView);
            tpHierarchicalView.Location = new System.Drawing.Point(4, 34);
            tpHierarchicalView.Name = "tpHierarchicalView";
            tpHierarchicalView.Padding = new System.Windows.Forms.Padding(3);
            tpHierarchicalView.Size = new System.Drawing.Size(0, 0);
            tpHierarchicalView.TabIndex = 7;
            tpHierarchicalView.Text = "Hierachical View";
            tpHierarchicalView.UseVisualStyleBackColor = true;
            // 
            // m_hierarchicalView
            // 
            m_hierarchicalView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            m_hierarchicalView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_hierarchicalView.IsDisplayed = false;
            m_hierarchicalView.IsViewAlreadyLoaded = false;
            m_hierarchicalView.Location = new System.Drawing.Point(3, 3);
            m_hierarchicalView.Margin = new System.Windows.Forms.Padding(0);
            m_hierarchicalView.Name = "m_hierarchicalView";
            m_hierarchicalView.Size = new System.Drawing.Size(0, 0);
            m_hierarchicalView.TabIndex = 1;
            m_hierarchicalView.ViewContainer = null;
            m_hierarchicalView.ViewParent = null;
            // 
            // SysCalendarPreviewTabControl
            // 
            Name = "SysCalendarPreviewTabControl";
            Size = new System.Drawing.Size(1454, 669);
            this.Load += new EventHandler(SysCalendarPreviewTabControl_Load);
            m_tabControl.ResumeLayout(false);
            m_normalCalendarView.ResumeLayout(false);
            tabPageProperties.ResumeLayout(false);
            tabPageAttachment.ResumeLayout(false);
            tpHierarchicalView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the configured tabs when the control loads
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SysCalendarPreviewTabControl_Load(object sender, EventArgs e)
        {
            string l_currentMethod = "SysCalendarPreviewTabControl_Load";
            try
            {
                // Hides the tab control while tabs are cleared and re-added. ShowTabs catches its
                // own exceptions, so the next line is reached and the control is shown again even
                // if ShowTabs fails.
                this.m_tabControl.Visible = false;
                ShowTabs(m_TabsVisibility);
                this.m_tabControl.Visible = true;
            }
            catch (Exception ex)
            {
                MainUserControl.LogError(CLASS_NAME, l_currentMethod, ex);
            }
        }
    }
}
